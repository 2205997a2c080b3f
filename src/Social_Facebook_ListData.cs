using UnityEngine;

/// <summary>
/// Data for one Facebook friend row in a list area: it holds the user and a selection flag and
/// reports a fixed 420×90 cell size.
/// </summary>
public class Social_Facebook_ListData : ListAreaItemData
{
	public bool isSelected;
	public Data.FacebookUser facebookUser;

	public override float GetHeight()
	{
		return 90f;
	}
	public override float GetWidth()
	{
		return 420f;
	}
}
