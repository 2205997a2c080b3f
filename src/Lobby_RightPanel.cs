/*
 * Right side of the lobby, which stacks a character-selection panel above a fairy-selection panel
 * 250 units lower, both built from prefabs under one container. Taps are routed to the character
 * panel and other button events to the fairy panel. The walkInOut setter swings the whole joint
 * around the vertical axis and passes the same offset to both children. Setup must run before
 * Refresh, input or walkInOut, since all of them reach the two children it creates.
 */
using System;
using UnityEngine;

public class Lobby_RightPanel : UIComponent
{
	public Transform mainJoint_T;

	public Transform containerJoint_T;

	public GameObject characterSelection_Prefab;

	private Lobby_CharacterSelectionPanel characterSelection;

	public GameObject fairySelection_Prefab;

	private Lobby_FairyrSelectionPanel fairySelection;

	private Color mainColor = Common.HexToColor("#645645");

	private Color subColor = Common.HexToColor("#837058");
	
	public void Setup(System.Action<Data.Character> onSwitchCharacter, System.Action<int> onSwitchFairy)
	{
		this.characterSelection = this.InstantiateAt<Lobby_CharacterSelectionPanel>(this.characterSelection_Prefab, this.containerJoint_T);
		this.characterSelection.localX = 0f;
		this.characterSelection.localY = 0f;
		this.characterSelection.Setup(onSwitchCharacter);
        
		this.fairySelection = this.InstantiateAt<Lobby_FairyrSelectionPanel>(this.fairySelection_Prefab, this.containerJoint_T);
		this.fairySelection.localX = 0f;
        this.fairySelection.localY = -250f;
		this.fairySelection.Setup(onSwitchFairy);

		// Only the character panel is refreshed here, whereas Refresh updates both panels.
		this.characterSelection.Refresh();

		this.walkInOut = 0f;
	}



	public void Refresh()
	{
		this.characterSelection.Refresh();
		this.fairySelection.Refresh();
	}

	public override void OnButtonTap(Button button)
	{
		// Taps go only to the character panel and, unlike in OnButtonEvent, are not passed on to
		// the base class.
		this.characterSelection.OnButtonTap(button);
	}

    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
    {
        this.fairySelection.OnButtonEvent(button, buttonEventId, touchEvent);
        base.OnButtonEvent(button, buttonEventId, touchEvent);
    }

    public override void OnWalkInOut(float offset)
	{
		this.walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut
	{
		set
		{
			// At offset 0 the joint is turned 89 degrees, nearly edge-on; at 1 it settles at 15
			// degrees; halfway gives 52.
			this.mainJoint_T.localEulerAngles = new Vector3(0f, Mathf.Lerp(89f, 15f, value), 0f);
			this.characterSelection.walkInOut = value;
			this.fairySelection.walkInOut = value;
		}
	}
}
