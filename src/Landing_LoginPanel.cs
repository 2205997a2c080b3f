/*
 * Shows two login buttons that turn into view about the Y axis while fading in, then turn back out
 * while fading and hide the panel. Awake writes their fixed labels and starts the panel inactive,
 * so Show must be called before it can be seen. Show and Dismiss each start two tweens of
 * different lengths on the same game object. In each method only one tween's end runs onComplete:
 * the 0.7-second one in Show and the 0.5-second one in Dismiss.
 */
using UnityEngine;

public class Landing_LoginPanel : UIComponent
{
	public tk2dSlicedSprite facebookLogin_Sprite;
	public tk2dSlicedSprite normalLogin_Sprite;
	public Button facebookLogin_Btn;
	public Button normalLogin_Btn;
	public Transform facebookTextContainer_T;
	public Transform normalTextContainer_T;

	void Awake()
	{
		var label = AddLabel(facebookTextContainer_T);
		label.SetText("Login With Facebook").SetTextAnchor(TextAnchor.MiddleCenter).SetSize(10f).SetColor(255, 255, 255, 255).Commit();

		label = AddLabel(normalTextContainer_T);
		label.SetText("Guest Login. No game data recovery").SetTextAnchor(TextAnchor.MiddleCenter).SetSize(7f).SetColor(255, 255, 255, 255).Commit();

		SetActive(false);
	}

	public void Show(System.Action onComplete)
	{
		// Depth, rotation and sprite alpha are reset before activation, so the buttons begin
		// turned and transparent.
		facebookLogin_Btn.localZ = 0f;
		normalLogin_Btn.localZ = 0f;
		facebookLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseOutBack(-90f, 0f, 0f), 0f);
		normalLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseOutBack(-90f, 0f, 0f), 0f);
		facebookLogin_Sprite.color = new Color(facebookLogin_Sprite.color.r, facebookLogin_Sprite.color.g, facebookLogin_Sprite.color.b, 0f);
		normalLogin_Sprite.color = new Color(normalLogin_Sprite.color.r, normalLogin_Sprite.color.g, normalLogin_Sprite.color.b, 0f);

		SetActive(true);
		Common.iTweenChange(gameObject, 0.5f,
			(float offset) => {
				// Over 0.5 seconds the Facebook button turns from -90 to 0 degrees while its alpha
				// follows offset.
				facebookLogin_Btn.transform.localScale = Vector3.one;
				facebookLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseOutBack(-90f, 0f, offset), 0f);
				facebookLogin_Sprite.color = new Color(facebookLogin_Sprite.color.r, facebookLogin_Sprite.color.g, facebookLogin_Sprite.color.b, offset);
			},
			() => {}
		);
		// The guest tween runs 0.7 seconds, so it ends after the Facebook one and signals
		// completion.
		Common.iTweenChange(gameObject, 0.7f,
			(float offset) => {
				normalLogin_Btn.transform.localScale = Vector3.one;
				normalLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseOutBack(-90f, 0f, offset), 0f);
				normalLogin_Sprite.color = new Color(normalLogin_Sprite.color.r, normalLogin_Sprite.color.g, normalLogin_Sprite.color.b, offset);
			},
			() => {
				onComplete();
			}
		);
	}

	public void Dismiss(System.Action onComplete)
	{
		Common.iTweenChange(gameObject, 0.5f,
			(float offset) => {
				facebookLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseInBack(0f, -90f, offset), 0f);
				facebookLogin_Sprite.color = new Color(facebookLogin_Sprite.color.r, facebookLogin_Sprite.color.g, facebookLogin_Sprite.color.b, 1f - offset);
			},
			() => {
				// The panel is hidden only when this 0.5-second tween ends, after the 0.3-second
				// guest tween.
				SetActive(false);
				onComplete();
			}
		);
		Common.iTweenChange(gameObject, 0.3f,
			(float offset) => {
				normalLogin_Btn.transform.localEulerAngles = new Vector3(0f, Easing.EaseInBack(0f, -90f, offset), 0f);
				normalLogin_Sprite.color = new Color(normalLogin_Sprite.color.r, normalLogin_Sprite.color.g, normalLogin_Sprite.color.b, 1f - offset);
			},
			() => {
			}
		);
	}
}
