using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// Example mediator that binds localized strings to labels so they refresh when the locale changes.
/// </summary>
public class I18nFooMediator : I18nSupportedMediator
{

	[Inject]
	public I18nFooView View { get; set; }

	public override void OnRegister()
	{
		// Init must run before the View fields below are read, since it is what assigns them.
		View.Init();
		// Turned on so that OnLocaleChanged is called for this mediator.
		this.LocaleChangedSupport = true;
		var array = new[]
		{
			R.strings.common_collect,
			R.strings.common_collect_ad,
			R.strings.common_oxygen
		};
		var mY = 0;
		var mX = 0;
		var example1 = View.transform.Find("ExampleText");
		foreach (var m in array) {
			// Each string gets its own copy of the template text, parented under the view.
			var go = UnityEngine.Object.Instantiate(example1.gameObject);
			go.transform.SetParent(View.transform);
			var tr = go.GetComponent<RectTransform>();
			// mY is increased before use, so the copies sit at y = 100, 200 and 300.
			tr.localPosition = new Vector3(mX, mY += 100, 0);
			tr.sizeDelta = new Vector2(100, 50);
			var e = go.GetComponent<Text>();
			BindLabelText(e, m);
		}
		BindLabelText(this.View.ExampleText, R.strings.common_oxygen);
		BindLabelText(this.View.ExampleButton, R.strings.common_sec_short);
		BindLabelText(this.View.GameObjectText2, R.strings.common_start);

		this.View.LoginButton.onClick.AddListener(OnLoginButtonClick);
		var button = this.View.BallButton;
		button.onClick.AddListener(OnBallButton);
	}

	void OnBallButton()
	{
	}

	void OnLoginButtonClick()
	{
		
	}

	/// <summary>
	/// Calls base first so the bound labels are refreshed before any extra work is done here.
	/// </summary>
	protected override void OnLocaleChanged(string locale) {
		base.OnLocaleChanged(locale);
		Debug.Log("I18nFooMediator.OnLocaleChanged you can do sth.");
		getString(R.strings.common_collect_ad);
	}

}
