/*
 * Mediator for I18nFooView. On register it fills the view's references and enables locale-change
 * handling. It then clones the ExampleText child once per string code and binds each copy, binds
 * the view's own elements, and attaches two button handlers.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class I18nFooMediator : I18nSupportedMediator
{

	[Inject]
	public I18nFooView View { get; set; }

	public override void OnRegister()
	{
		// Init must run first, since the bindings below read the fields it fills.
		View.Init();
		this.LocaleChangedSupport = true;
		var codes = new[]
		{
			R.strings.common_collect,
			R.strings.common_collect_ad,
			R.strings.common_oxygen
		};
		var y = 0;
		var x = 0;
		var exampleText = View.transform.Find("ExampleText");
		foreach (var code in codes) {
			var go = UnityEngine.Object.Instantiate(exampleText.gameObject);
			go.transform.SetParent(View.transform);
			var tr = go.GetComponent<RectTransform>();
			// y is increased before use, so the copies sit at y = 100, 200 and 300.
			tr.localPosition = new Vector3(x, y += 100, 0);
			tr.sizeDelta = new Vector2(100, 50);
			var label = go.GetComponent<Text>();
			BindLabelText(label, code);
		}
		BindLabelText(this.View.ExampleText, R.strings.common_oxygen);
		BindLabelText(this.View.ExampleButton, R.strings.common_sec_short);
		BindLabelText(this.View.GameObjectText2, R.strings.common_start);

		this.View.LoginButton.onClick.AddListener(OnLoginButtonClick);
		this.View.BallButton.onClick.AddListener(OnBallButton);
	}

	void OnBallButton()
	{
	}

	void OnLoginButtonClick()
	{
		
	}

	/// <summary>
	/// The base handling runs before the extra steps in this override.
	/// </summary>
	protected override void OnLocaleChanged(string locale) {
		base.OnLocaleChanged(locale);
		Debug.Log("I18nFooMediator.OnLocaleChanged you can do sth.");
		getString(R.strings.common_collect_ad);
	}

}
