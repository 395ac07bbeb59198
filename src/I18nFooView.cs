/*
 * Holds the panel's UI references, filled by Init from children named ExampleText, ExampleButton,
 * LoginButton, BallButton and Text2. Init replaces any values assigned in the Inspector, and a
 * missing child makes it throw.
 */
using UnityEngine.UI;
using UnityEngine;

public class I18nFooView : strange.extensions.mediation.impl.View
{
	public Text ExampleText;
	public Button ExampleButton;
	public Button LoginButton;
	public Button BallButton;
	public GameObject GameObjectText2;

	internal void Init()
	{
		ExampleText = transform.Find("ExampleText").GetComponent<Text>();
		ExampleButton = transform.Find("ExampleButton").GetComponent<Button>();
		LoginButton = transform.Find("LoginButton").GetComponent<Button>();
		BallButton = transform.Find("BallButton").GetComponent<Button>();
		GameObjectText2 = transform.Find("Text2").gameObject;
	}
}
