/*
 * Shows the team match room's title and, for the host, the names of friends who were invited. A
 * non-null invitation list selects the host layout, using the local user's name and showing the
 * host panel. Otherwise the single invitation's owner names the room and the host panel is hidden.
 * The labels are created on first use, and walkInOut fades the sprites and labels together.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamMatch_HeaderPanel : UIComponent
{
	public Transform mainJoint_T;
	public Transform nameLabelJoint_T; Label _nameLabel;
	public Transform subTitleLabelJoint_T; Label _subTitle;
	public Transform hostPanelJoint_T;

	private Color mainColor = Common.HexToColor("#645645");
	private Color subColor = Common.HexToColor("#837058");

	private Label nameLabel
	{
		get
		{
			// Created on first read at draw order 110.
			if (_nameLabel == null)
				_nameLabel = AddLabel(nameLabelJoint_T).SetDrawOrder(110, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter).SetColor(mainColor).SetSize(8f);
			return _nameLabel;
		}
	}
	private Label subTitle
	{
		get
		{
			if (_subTitle == null)
				_subTitle = AddLabel(subTitleLabelJoint_T).SetDrawOrder(110, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter).SetColor(subColor).SetSize(5.5f).SetWordWarp(1000);
			return _subTitle;
		}
	}

	public void Setup(Data.GameInvitation gameInvitation, List<Data.GameInvitation> gameInvitations)
	{
		// Only invitees whose search key is in the owned friends are named; unknown keys are
		// skipped, so the list can be shorter than the invitations or empty.
		if (gameInvitations != null)
		{
			nameLabel.SetText("@ui.teamMatch.room.name#@name#" + Game.runtimeData.user.name + "#").Commit();
			hostPanelJoint_T.gameObject.SetActive(true);
			List<string> names = new List<string>();
			foreach (var invitation in gameInvitations)
			{
				if (Game.runtimeData.ownedFriends.ContainsKey(invitation.targetSearchKey))
					names.Add(Game.runtimeData.ownedFriends[invitation.targetSearchKey].name);
			}
			// The names are joined with a translated separator and passed as the @names parameter.
			subTitle.SetText("@ui.teamMatch.host.description#@names#" + string.Join(Translate.T("ui.teamMatch.host.description.separator"), names.ToArray()) + "#").Commit();
		}
		else
		{
			nameLabel.SetText("@ui.teamMatch.room.name#@name#" + gameInvitation.owner.name + "#").Commit();
			hostPanelJoint_T.gameObject.SetActive(false);
		}


		// Starts fully transparent until the walk-in animation raises the value.
		walkInOut = 0;
	}
	public override void OnWalkInOut(float offset)
	{
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}
	public float walkInOut
	{
		set
		{
			spritesAlpha = value;
			var alpha = new Color(1f, 1f, 1f, value);
			// Multiplying by a white colour whose alpha is value scales only each label colour's
			// alpha.
			nameLabel.SetColor(mainColor * alpha).Commit();
			subTitle.SetColor(subColor * alpha).Commit();
		}
	}
}
