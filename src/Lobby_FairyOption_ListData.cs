/*
 * List row data for one fairy option: a fixed 120 by 120 cell holding its list index and fairy id.
 */
using UnityEngine;
using Data;

public class Lobby_FairyOption_ListData : ListAreaItemData {
	public int fairyId;

	public Lobby_FairyOption_ListData (int index, int fairyId) {
		this.index = index;
		this.fairyId = fairyId;
	}

	public override float GetWidth () {	return 120.0f; }

	public override float GetHeight () { return 120.0f; }
}
