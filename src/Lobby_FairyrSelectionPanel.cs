/*
 * Lobby panel for choosing a fairy. It shows a title naming the current fairy, that fairy's effect
 * text, a fixed description, and a list of owned fairies. Setup creates the labels and builds the
 * list once, and a tapped row passes its fairy id to onSwitchFairy. Refresh rereads the user's
 * current fairy. walkInOut fades the labels and every list row that currently has an object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class Lobby_FairyrSelectionPanel : UIComponent {
	private Action<Character> onSwitchCharacter;
	/// <summary>UI節點</summary>

	public Transform mainJoint_T;
	public Transform mainTitleLabelContainer_T;
	public Transform fairyEffectLabelContainer_T;
	public Transform fairyDescriptionLabelContainer_T;
	public Transform fairyListJoint_T;
	private Label mainTitleLabel, fairyEffectLabel, fairyDescriptionLabel;
	private ListArea listArea;
	List<Lobby_FairyOption_ListData> listDatas;

	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");
	public void Setup(Action<int> onSwitchFairy) {
		onSwitchCharacter = onSwitchCharacter;
		
		mainTitleLabel = Label.Create(mainTitleLabelContainer_T).SetSize(7f).SetTextAnchor(TextAnchor.LowerLeft)
		                     .SetDrawOrder(10, DrawLayerIds.DEFAULT).SetColor(mainColor);
		mainTitleLabel.Commit();

		fairyEffectLabel = Label.Create(fairyEffectLabelContainer_T).SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft)
		                     .SetDrawOrder(10, DrawLayerIds.DEFAULT).SetColor(mainColor);
		fairyEffectLabel.Commit();
	
		fairyDescriptionLabel = Label.Create(fairyDescriptionLabelContainer_T).SetSize(5.5f).SetTextAnchor(TextAnchor.UpperLeft)
		                             .SetWordWarp(390f).SetDrawOrder(10, DrawLayerIds.DEFAULT).SetColor(subColor);
		fairyDescriptionLabel.SetText("@ui.lobby.fairyDescription");
		fairyDescriptionLabel.Commit();

		ListArea.Setting setting = new ListArea.Setting() {
			canvasSize = new Vector2(410, 130),
			padding = new RectOffset(0, 0, 10, 0),
			itemPrefabId = PrefabID.Lobby_FairyOption_ListObject_Prefab,
			onListItemTapped = delegate(int index, ListAreaItemData itemData, ListAreaItemObject itemObject) {
				// index is the tapped row's index; it matches the row's position in listDatas
				// because rows are numbered in insertion order.
				onSwitchFairy(listDatas[index].fairyId);
				
			},
			sortingOrder = 450,
		};

		listArea = ListArea.Create(setting, fairyListJoint_T);

		// Row 0 is always fairy id 0. After it, only fairies with a positive count in fairyDict
		// are added, in enumeration order; for example, {3:2, 5:0, 7:1} gives fairies 0, 3 and 7
		// at indexes 0, 1 and 2.
		int index = 0;
		listDatas = new List<Lobby_FairyOption_ListData>();
		listDatas.Add(new Lobby_FairyOption_ListData(index, 0));
		foreach(KeyValuePair<int, int> pair in Game.runtimeData.user.fairyDict) {
			if (pair.Value > 0) {
				index ++;
				listDatas.Add(new Lobby_FairyOption_ListData(index, pair.Key));
			}
		}

		listArea.Build(listDatas.ToArray());
		// The panel starts faded out at alpha 0.
		walkInOut = 0;
	}
	
	public void Refresh() {
		User user = Game.runtimeData.user;
		Fairy fairy = new Fairy(user.currentFairyId);
		mainTitleLabel.SetText("@ui.lobby.switchFairy#@FairyName#" + fairy.name + "#").Commit();
		fairyEffectLabel.SetText(fairy.detailText).Commit();
	}
	
	public override void OnWalkInOut (float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}
	
	public float walkInOut { set { 
			spritesAlpha = value;
			// Multiplying by (1,1,1,value) keeps each label's base RGB and scales only alpha.
			Color color = new Color(1,1,1,value);
			mainTitleLabel.SetColor(color * mainColor).Commit();
			fairyEffectLabel.SetColor(color * mainColor).Commit();
			fairyDescriptionLabel.SetColor(color * subColor).Commit();

			if(listDatas != null) {
				foreach(Lobby_FairyOption_ListData data in listDatas) {
					// Rows with no listObject assigned are skipped.
					if (data != null && data.listObject != null) {
						Lobby_FairyOption_ListObject listObject = (Lobby_FairyOption_ListObject) data.listObject;
						if (listObject != null)
							 listObject.walkInOut = value;
					}
				}
			}
		} 
	}


	public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
		// Every button event is forwarded to the list before the base handler runs.
		if (listArea != null) listArea.OnButtonEvent(button, buttonEventId, touchEvent);
		base.OnButtonEvent (button, buttonEventId, touchEvent);
	}
}
