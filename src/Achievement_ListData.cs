/*
 * Holds one achievement row for the list: its user achievement, a claim callback and a fixed
 * 1160×180 size.
 */
using System;
using Data;

public class Achievement_ListData : ListAreaItemData {
	public Data.UserAchievement userAchievement;
	public Action<int> onClaim;
	public int achievementId {
		get {
			return userAchievement.achievementId;
		}
	}

	public override float GetWidth()
	{
		return 1160f;
	}

	public override float GetHeight()
	{
		return 180f;
	}
}
