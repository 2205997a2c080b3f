/*
 * A tappable header showing the player's avatar and name together with their current, maximum and
 * online friend counts. Setup creates the avatar and labels, then applies the draw order and an
 * initial fade. Setup must therefore run before drawOrder, Refresh or walkInOut, since those
 * setters use the created objects directly.
 */
using UnityEngine;
using System.Linq;

public class Social_Friends_Header : Button
{
		public Transform mainJoint_T;
		public Transform myAvatarContainer_T;
		UserAvatar myAvatar;

		public Transform nameLabelContainer_T;
		Label nameLabel;

		public Transform friendCountLabelContainer_T;
		Label friendCountLabel;

		public tk2dBaseSprite breakLineSprite;

		Color mainColor = Common.HexToColor("#645645");
		Color subColor = Common.HexToColor("#837058");

		/// <summary>
		/// Gives the avatar, divider sprite and both labels one shared draw order, so it only works
		/// after Setup has created them.
		/// </summary>
		public int drawOrder {
				set {
					myAvatar.drawOrder = value;
					breakLineSprite.SortingOrder = value;
					nameLabel.drawOrder = value;
				friendCountLabel.drawOrder = value;
				}
		}

		public void Setup ()
		{
				myAvatar = UserAvatar.Create (myAvatarContainer_T, 0.75f);
				nameLabel = Label.Create (nameLabelContainer_T).SetSize (8.5f).SetTextAnchor (TextAnchor.LowerLeft).SetColor(mainColor);
				friendCountLabel = Label.Create (friendCountLabelContainer_T).SetSize (6f).SetTextAnchor (TextAnchor.MiddleLeft).SetColor(subColor);		
				drawOrder = 10;
				walkInOut = 0;
		}

		public void Refresh ()
		{
				nameLabel.SetText (Game.runtimeData.user.name).Commit ();
				myAvatar.SetAvatar (Game.runtimeData.user);

				// Three values fill the numbered slots of the translation key: the owned friends
				// count, the configured maximum, and the online friends count.
				friendCountLabel.SetText (string.Format ("@ui.social.friend.list.count#@current#{0}#@max#{1}#@online#{2}", Game.runtimeData.ownedFriends.Count (), Game.runtimeData.config.friendsMax, Game.runtimeData.ownedOnlineFriends.Count ())).Commit ();
		}

		public float walkInOut {
				set {
						spritesAlpha = value;
					// A new Color is built from the stored RGB with the given alpha, so repeated
					// fades never compound.
					nameLabel.SetColor (new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit ();
					friendCountLabel.SetColor (new Color(subColor.r, subColor.g, subColor.b, value)).Commit ();
						myAvatar.alpha = value;
				}
		}
}
