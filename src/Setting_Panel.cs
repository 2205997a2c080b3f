/*
 * Main settings panel with toggles for music, sound and language, plus two buttons that open the
 * terms and privacy links from runtime config. Each toggle flips a field of PPs.baseData, saves it
 * and refreshes its button; the music and sound toggles also notify AudioManager. The language is
 * only recorded here: Setup notes its value on entry, and isLanguageChanged reports whether the
 * saved setting now differs. walkInOut slides the panel in from the left and fades every child.
 */
using UnityEngine;

public class Setting_Panel : UIComponent
{
	public Transform mainJoint_T;
	public Setting_Panel_ControlButton musicButton;
	public Setting_Panel_ControlButton audioButton;
	public Setting_Panel_ControlButton languageButton;
	public Transform tosButtonContainer_T;
	private GrowButton _tosButton;
	/// <summary>
	/// The button is created lazily on first access. Any getter use creates it, including Commit in
	/// Setup, the comparison in OnButtonTap and the alpha write in walkInOut.
	/// </summary>
	private GrowButton tosButton
	{
		get
        {
            if(_tosButton == null)
            {
				_tosButton = GrowButton.Create(tosButtonContainer_T).SetText("@ui.setting.terms", new Color(76 / 255f, 51 / 255f, 0), 8f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetSize(450, 70).SetAnchor(AnchorIds.MIDDLE_CENTER).SetDrawOrder(20, DrawLayerIds.DEFAULT);
            }
            return _tosButton;
        }
	}

	public Transform ppButtonContainer_T;
	private GrowButton _ppButton;
	private GrowButton ppButton
	{
		get
        {
            if(_ppButton == null)
            {
				_ppButton = GrowButton.Create(ppButtonContainer_T).SetText("@ui.setting.policy", new Color(76 / 255f, 51 / 255f, 0), 8f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetSize(450, 70).SetAnchor(AnchorIds.MIDDLE_CENTER).SetDrawOrder(20, DrawLayerIds.DEFAULT);
            }
            return _ppButton;
        }
	}

    /// <summary>
    /// The EN default only matters until Setup overwrites it with the stored language.
    /// </summary>
    private LanguageId oriLanuage = LanguageId.EN;
    public bool isLanguageChanged
    {
        get
        {
            // This compares against the saved setting, so toggling the language twice back to the
            // original reports no change.
            return oriLanuage != PPs.baseData.playerSetting_Language;
        }
    }

	public void Setup()
	{
        // Setup must run before any toggle so the baseline is the language in effect when the
        // screen opened.
        oriLanuage = PPs.baseData.playerSetting_Language;

		tosButton.Commit();
		ppButton.Commit();

		musicButton.Setup();
		audioButton.Setup();
		languageButton.Setup();

		Update_Music();
		Update_Audio();
		Update_Language();
		walkInOut = 0;
	}

	public override void OnButtonTap(Button button)
	{
		if (button == musicButton)
		{
			PPs.baseData.playerSetting_IsMusicOn = !PPs.baseData.playerSetting_IsMusicOn;
			PPs.SaveBaseData();
			Update_Music();
            AudioManager.UpdateBGMStats();
		}

		if (button == audioButton)
		{
			PPs.baseData.playerSetting_IsAudioOn = !PPs.baseData.playerSetting_IsAudioOn;
			PPs.SaveBaseData();
			Update_Audio();
            AudioManager.UpdateAudioStats();
		}

		if (button == languageButton)
		{
			// Only ZHTW and EN swap with each other. Any other stored language is left unchanged
			// but is still saved and refreshed.
			switch (PPs.baseData.playerSetting_Language)
			{
				case LanguageId.ZHTW:
					PPs.baseData.playerSetting_Language = LanguageId.EN;
					break;
				
				case LanguageId.EN:
					PPs.baseData.playerSetting_Language = LanguageId.ZHTW;
					break;
			}
			PPs.SaveBaseData();
			Update_Language();
		}


		// These are separate ifs, not else-ifs, so every check runs on each tap. Reading tosButton
		// or ppButton here creates it if Setup has not.
		if (button == tosButton)
		{
			Application.OpenURL(Game.runtimeData.config.linkTermOfService);
		}

		if (button == ppButton)
		{
			Application.OpenURL(Game.runtimeData.config.linkPrivacyPolicy);
		}
		base.OnButtonTap(button);
	}

	private void Update_Music()
	{
		if (PPs.baseData.playerSetting_IsMusicOn)
			musicButton.Refresh("@ui.setting.sound.on", R.sprite.UI_Setting_MusicOn.name);
		else
			musicButton.Refresh("@ui.setting.sound.off", R.sprite.UI_Setting_MusicOff.name);
	}

	private void Update_Audio()
	{
		if (PPs.baseData.playerSetting_IsAudioOn)
			audioButton.Refresh("@ui.setting.sound.on", R.sprite.UI_Setting_AudioOn.name);
		else
			audioButton.Refresh("@ui.setting.sound.off", R.sprite.UI_Setting_AudioOff.name);
	}

	private void Update_Language()
	{
		// For any language other than ZHTW or EN the button keeps its previous text.
		switch (PPs.baseData.playerSetting_Language)
		{
			case LanguageId.ZHTW:
				languageButton.Refresh("@ui.setting.language.zhtw");
				break;
			
			case LanguageId.EN:
				languageButton.Refresh("@ui.setting.language.en");
				break;
		}
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}
	public float walkInOut
	{
		set
		{
			// The panel slides from one canvas width left (value 0) to its resting x of 0 (value
			// 1).
			mainJoint_T.transform.localPosition = new Vector3(Mathf.Lerp(-canvasWidth, 0, value), 0, 0);
            spritesAlpha = value;
			musicButton.walkInOut = value;
			audioButton.walkInOut = value;
			languageButton.walkInOut = value;
			tosButton.alpha = value;
			ppButton.alpha = value;
		}
	}
}
