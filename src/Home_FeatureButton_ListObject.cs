/*
 * Draws one feature button in the home list from its data item. Reset sets the title text key, the
 * icon sprite and the badge from the item's type and badge count. The title label and badge button
 * are created on first use and reused after that, so Reset can run many times on the same object.
 * walkInOut fades the sprites, the title and the badge together.
 */
using UnityEngine;

public class Home_FeatureButton_ListObject : ListAreaItemObject
{
		public Transform labelContainer;
		Label titleLabel;
		public Transform badgeJoint_T;
	GrowButton badgeButton;
		public tk2dSprite iconSprite;




		public override void Reset ()
		{
				Home_FeatureButton_ListData data = (Home_FeatureButton_ListData)listData;

				SetTitle (data.type);
				SetIcon (data.type);
				SetBadge (data.badgeCount);
		}

		/// <summary>
		/// Uses titleLabel and badgeButton, so it only works after Reset has created them. The
		/// value is an alpha from 0 to 1, and the title keeps its dark grey color.
		/// </summary>
		public float walkInOut {
				set {
						this.spritesAlpha = value;
						titleLabel.SetColor (new Color (0.2f, 0.2f, 0.2f, value)).Commit ();
						badgeButton.alpha = value;
				}
		}

		/// <summary>
		/// The badge is built once and drawn one step above the icon's sorting order.
		/// </summary>
		public void SetBadge (int badgeCount)
		{
				if (badgeButton == null) {
						badgeButton = GrowButton.Create (badgeJoint_T);
					badgeButton
							.SetSize(0f, 35f)
							.SetTextSize (6.5f)
							.SetWarpWidth (true)
						.SetDrawOrder(iconSprite.SortingOrder + 1,DrawLayerIds.DEFAULT)
						.SetTextColor(new Color(1f,1f,1f))
						.SetAnchor(AnchorIds.MIDDLE_CENTER)
						.SetBackgroundSprite("GrowButton_Red", "GrowButton_Red");
					badgeButton.isEnable = false;
					badgeButton.isPenetrable = true;
				}
		
				// A count of zero hides the badge, counts above 99 show "99+" and negative counts
				// show "!!". For example, 150 shows "99+" and 7 shows "7".
				if (badgeCount == 0) {
						badgeButton.SetActive (false);

				} else {
						badgeButton.SetActive (true);
						string text = (badgeCount > 99) ? "99+" : (badgeCount < 0) ? "!!" : badgeCount.ToString ();
						badgeButton.SetText (text).Commit ();
				}
		}

		void SetTitle (Home_FeatureButton_ListData.Type type)
		{
				if (titleLabel == null) {
						titleLabel = AddLabel (labelContainer);
						titleLabel.SetSize (6.5f).SetColor (new Color (0.2f, 0.2f, 0.2f)).SetTextAnchor (TextAnchor.MiddleCenter).SetDrawOrder (60, DrawLayerIds.DEFAULT).SetBold (true);
				}

				// Stays empty if the type matches no case.
				string textKey = string.Empty;

				switch (type) {
				case Home_FeatureButton_ListData.Type.ACHIEVEMENT:
						textKey = "@feature.achievement";
						break;
				case Home_FeatureButton_ListData.Type.CHARACTER:
						textKey = "@feature.character";
						break;
				case Home_FeatureButton_ListData.Type.ITEM:
						textKey = "@feature.item";
						break;
				case Home_FeatureButton_ListData.Type.SOCIAL:
						textKey = "@feature.social";
						break;
				case Home_FeatureButton_ListData.Type.TALENT:
						textKey = "@feature.talent";
						break;
				case Home_FeatureButton_ListData.Type.FAIRY:
						textKey = "@feature.fairyEgg";
						break;
				case Home_FeatureButton_ListData.Type.OUTLOOK:
						textKey = "@feature.outlook";
						break;
				}

				titleLabel.SetText (textKey).Commit ();

		}

		void SetIcon (Home_FeatureButton_ListData.Type type)
		{
				// The CHARACTER icon follows the user's current character. A character id with no
				// case leaves spriteKey empty.
				string spriteKey = string.Empty; 
				switch (type) {
				case Home_FeatureButton_ListData.Type.CHARACTER:
						switch(Game.runtimeData.user.currentCharacter.characterId){
						case CharacterId.DESMOND:
						spriteKey = "FeatureButton_Character_Desmond";
								break;
						case CharacterId.LIZ:
						spriteKey = "FeatureButton_Character_Liz";
								break;
						case CharacterId.KAPU:
						spriteKey = "FeatureButton_Character_Kapu";
								break;
						case CharacterId.PAGO:
						spriteKey = "FeatureButton_Character_Pago";
								break;
						}
						break;
				case Home_FeatureButton_ListData.Type.ACHIEVEMENT:
						spriteKey = "FeatureButton_Achievement";
						break;
				case Home_FeatureButton_ListData.Type.ITEM:
						spriteKey = "FeatureButton_Item";
						break;
				case Home_FeatureButton_ListData.Type.SOCIAL:
						spriteKey = "FeatureButton_Social";
						break;
				case Home_FeatureButton_ListData.Type.TALENT:
						spriteKey = "FeatureButton_Talent";
						break;
				case Home_FeatureButton_ListData.Type.FAIRY:
						spriteKey = "FeatureButton_FairyDraw";
						break;
				case Home_FeatureButton_ListData.Type.OUTLOOK:
						spriteKey = "FeatureButton_Outlook";
						break;

				}

				this.iconSprite.SetSprite(spriteKey);
		}
}
