/*
 * Runs coroutines and timed callbacks on one hidden GameObject named toolObj, created on first
 * use. Invoke wraps a delegate in an InvokeHandler keyed by that delegate. Each frame,
 * ToolScript.Update feeds Time.deltaTime to every handler, which fires when its accumulated time
 * reaches repeatTime, and then drops handlers whose repeat count has run out. Registering the same
 * delegate again replaces the earlier handler and restarts its count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MethodExeTool
{
	private static ToolScript _script;
	static ToolScript script
	{
		get
		{
			// Unity's == null is also true for a destroyed object, so a new toolObj is built if
			// the old one was destroyed.
			if (_script == null)
			{
				_script = new GameObject("toolObj").AddComponent<ToolScript>();
			}
			return _script;
		}
	}

	/// <summary>
	/// 开启一个协程方法
	/// </summary>
	/// <param name="enumerator">协程方法参数</param>
	public static void StartCoroutine(IEnumerator enumerator)
	{
		script.StartCoroutine(enumerator);
	}
	/// <summary>
	/// 添加一个定时执行的方法
	/// </summary>
	/// <param name="method">要执行的方法</param>
	/// <param name="time">多长时间执行一次</param>
	/// <param name="repeat">执行多少次后停止</param>
	public static void Invoke(InvokeHandler.Handler method, float time, int repeat =1)
	{
		script.AddHandler(new InvokeHandler { method = method, repeatTime = time, repeat = repeat });
	}
	/// <summary>
	/// 取消定时执行一个方法
	/// </summary>
	/// <param name="method">方法的引用</param>
	public static void CancelInvoke(InvokeHandler.Handler method)
	{
		script.RemoveHandler(method);
	}

	public class InvokeHandler
	{
		public delegate void Handler();
		public Handler method;
		public float repeatTime = 1f;
		public int repeat = 1;
		public float curTime;
		public bool IsComplete
		{
			get
			{
				return repeat < 1;
			}
		}
		/// <summary>
		/// 添加时间
		/// </summary>
		/// <param name="time"></param>
		public void AddTime(float time)
		{
			curTime += time;
			// Fires at most once per frame and carries the remainder: with repeatTime 0.5 and
			// frames of 0.2, curTime goes 0.2, 0.4, 0.6, fires, then continues from 0.1.
			if (curTime >= repeatTime)
			{
				curTime -= repeatTime;
				execute();
			}
		}

		void execute()
		{
			if (repeat > 0 && method != null)
			{
				method();
			}
			// Counted down even when method is null; a handler added with repeat 0 never fires and
			// is removed after its first frame.
			repeat--;
		}
	}

}

class ToolScript:MonoBehaviour
{
	/// <summary>
	/// Keyed by delegate, and C# delegates with the same target and method compare equal, so
	/// CancelInvoke works with a freshly made delegate to the same method.
	/// </summary>
	Dictionary<MethodExeTool.InvokeHandler.Handler, MethodExeTool.InvokeHandler> handlerList = new Dictionary<MethodExeTool.InvokeHandler.Handler, MethodExeTool.InvokeHandler>();

	void Update()
	{
		// Runs over a copy, so a callback may add or cancel a handler during this loop.
		foreach (var handler in new List<MethodExeTool.InvokeHandler>(handlerList.Values))
		{
			handler.AddTime(Time.deltaTime);
		}
		DeleteComplete();
	}
	void DeleteComplete()
	{
		var completed = new List<MethodExeTool.InvokeHandler>();
		foreach (var handler in handlerList.Values)
		{
			if (handler.IsComplete)
			{
				completed.Add(handler);
			}
		}
		foreach (var handler in completed)
		{
			handlerList.Remove(handler.method);
		}
	}

	public void AddHandler(MethodExeTool.InvokeHandler handler)
	{
		// Dictionary.Add throws on an existing key, so the old entry is removed first; a null
		// method throws in ContainsKey.
		RemoveHandler(handler.method);
		handlerList.Add(handler.method, handler);
	}
	/// <summary>
	/// 移除指定的方法
	/// </summary>
	/// <param name="method">方法的引用，用于判断</param>
	public void RemoveHandler(MethodExeTool.InvokeHandler.Handler method)
	{
		if (handlerList.ContainsKey(method))
		{
			handlerList.Remove(method);
		}
	}
}
