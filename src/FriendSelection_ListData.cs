/*
 * List row data for one friend in the invitation picker. The row's selection state is not stored
 * here; it lives in the shared Game.runtimeData.selectedFriends map, keyed by the friend's
 * searchKey.
 */
using System;
using Data;
using System.Collections.Generic;


public class FriendSelection_ListData : ListAreaItemData {
	public Friend friend;
    public override float GetHeight() { return 110.0f; }
	public override float GetWidth() { return 600.0f; }
	public bool isSelected {
		get { return Game.runtimeData.selectedFriends.ContainsKey(friend.searchKey); }
		// The guards make the setter repeatable: selecting twice, or unselecting a key that is
		// absent, leaves the map unchanged.
		set {
			if (value) {
				if (!Game.runtimeData.selectedFriends.ContainsKey(friend.searchKey)) Game.runtimeData.selectedFriends.Add(friend.searchKey, friend);
			} else {
				if (Game.runtimeData.selectedFriends.ContainsKey(friend.searchKey)) Game.runtimeData.selectedFriends.Remove(friend.searchKey);
			}
		}
	}
	public bool canSelect {
		get { return Game.runtimeData.selectedFriends.Count < 6; }
	}
}
