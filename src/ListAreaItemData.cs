/// <summary>
/// Item data giving layout size, list index and any loaded view.
/// </summary>
public abstract class ListAreaItemData {
	public ListAreaItemObject listObject;
	public int index;

	public abstract float GetHeight();
	public abstract float GetWidth();
}
