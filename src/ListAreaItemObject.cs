/// <summary>
/// Tappable list view, linked back to the data it shows.
/// </summary>
public class ListAreaItemObject : Button {
	public ListAreaItemData listData;
}
