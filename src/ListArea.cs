/*
 * Builds a scrollable list that stacks items in one row or one column and creates item views only
 * while they are on screen. Build numbers the item data, places one container per item (or moves
 * the existing ones on refresh), sizes the edge masks, replaces the ScrollArea and sizes the
 * content collider to the summed item size. OnScrollUpdate moves the content and loads or unloads
 * each container's view by its position against the canvas, pairing containers with data by list
 * position. Touch events go to the scroll area first, then taps reach every loaded view and the
 * setting's callback. Create must run before Build, because every step reads setting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ListArea : UIComponent {
	/// <summary>
	/// Configuration read by layout, masking and scrolling; direction picks the single axis that
	/// items are stacked and scrolled along.
	/// </summary>
	public class Setting {
		public Direction direction;
		public Vector2 canvasSize;
		public ScrollBar scrollBar;
		public RectOffset padding;
		public PrefabID itemPrefabId;
		public System.Action<int, ListAreaItemData, ListAreaItemObject> onListItemTapped;
		public int order;
		public int sortingOrder;
		public bool autoMask = true;
	}

	private Setting setting;
	private List<ListAreaItemData> itemDataList;

	/// <summary>
	/// Cached content sizes, where a negative value means stale; Build resets both so the next read
	/// sums the current items again.
	/// </summary>
	private float _contentHeight = -1f;
	private float _contentWidth = -1f;

	private ScrollArea scrollArea;
	public Transform scrollAreaContainer_T;
	public Transform contentContainer_T;
	public BoxCollider contentCollider;

	public tk2dUIMask topMask;
	public tk2dUIMask rightMask;
	public tk2dUIMask bottomMask;
	public tk2dUIMask leftMask;

	private List<ListAreaItemContainer> listItemContainers = new List<ListAreaItemContainer>();

	public static ListArea Create(Setting setting, Transform parent) {
		ListArea listArea = PrefabLoader.Load<ListArea>(PrefabID.ListArea_Prefab, parent);
		listArea.Setup(setting);
		return listArea;
	}

	private void Setup(Setting setting) {
		this.setting = setting;
	}

	private float contentHeight {
		get {
			// Sums every item height plus top and bottom padding, e.g. heights 40 and 60 with
			// padding 10 and 5 give 115; an empty or null list gives just the padding.
			if (_contentHeight < 0f) {
				float height = 0f;
				if (itemDataList != null && itemDataList.Count() > 0) {
					itemDataList.ForEach(item => height += item.GetHeight());
				}

				_contentHeight = height + setting.padding.top + setting.padding.bottom;
			}
			return _contentHeight;
		}
	}
	private float contentWidth {
		get {
			if (_contentWidth < 0f) {
				float width = 0f;
				if (itemDataList != null && itemDataList.Count() > 0) {
					itemDataList.ForEach(item => width += item.GetWidth());
				}

				_contentWidth = width + setting.padding.left + setting.padding.right;
			}
			return _contentWidth;
		}
	}
	/// <summary>
	/// Only the scroll axis uses the summed item size; the other axis matches the canvas.
	/// </summary>
	private Vector2 contentSize {
		get {
			switch (setting.direction) {
				case Direction.HORIZONTAL: return new Vector2(contentWidth, setting.canvasSize.y);
				case Direction.VERTICAL: return new Vector2(setting.canvasSize.x, contentHeight);
				default: return Vector2.zero;
			}
		}
	}
	/// <summary>
	/// Only the scrolling axis gets the configured scroll bar; the other axis gets null.
	/// </summary>
	private ScrollBar scrollBarX {
		get {
			if (setting.direction == Direction.HORIZONTAL) return setting.scrollBar;
			return null;
		}
	}
	private ScrollBar scrollBarY {
		get {
			if (setting.direction == Direction.VERTICAL) return setting.scrollBar;
			return null;
		}
	}

	public void Build(ListAreaItemData[] itemDataArray) {
		Build(itemDataArray, Vector2.zero);
	}

	/// <summary>
	/// Turns the content's current offset back into the normalised position that OnScrollUpdate
	/// produced, so the rebuilt scroll area opens where the user was, e.g. y -200 over a height of
	/// 1000 gives 0.2. It divides by the collider size from before the rebuild.
	/// </summary>
	public void Refresh(ListAreaItemData[] itemDataArray) {
		Build(itemDataArray, new Vector2(contentContainer_T.localPosition.x/contentCollider.size.x,
			-(contentContainer_T.localPosition.y/contentCollider.size.y)), true);
	}

	public void Build(ListAreaItemData[] itemDataArray, Vector2 position, bool isRefresh = false) {
		// Indexes are written into the caller's data objects, and tap callbacks report them.
		for (int i = 0; i < itemDataArray.Count(); i++) {
			itemDataArray[i].index = i;
		}

		itemDataList = itemDataArray.ToList();
		_contentHeight = -1f;
		_contentWidth = -1f;

		// The old scroll area is destroyed because a new one is created below with the new content
		// size.
		if (scrollArea != null) Object.DestroyObject(scrollArea.gameObject);

		// A refresh keeps the existing containers and their loaded views when the item count is
		// unchanged; a plain build always recreates them.
		if (isRefresh) {
			UpdateContainersPosition();
		} else {
			BuildContainers();
		}

		BuildMask();

		scrollArea = ScrollArea.Create(scrollAreaContainer_T, setting.canvasSize, contentSize, OnScrollUpdate,
			scrollBarX, scrollBarY, position.x, position.y);
		scrollArea.scrollX = (setting.direction == Direction.HORIZONTAL);
		scrollArea.scrollY = (setting.direction == Direction.VERTICAL);

		// The collider spans the content from its top-left corner toward the right and downward,
		// e.g. 300 by 800 gives a centre of (150, -400).
		contentCollider.size = new Vector3(contentSize.x, contentSize.y, 0f);
		contentCollider.center = new Vector3(contentCollider.size.x/2f, -contentCollider.size.y/2f, 0f);

		scrollArea.scrollArea_Button.order = setting.order;
	}

	private void BuildContainers() {
		// Containers are unloaded before their objects are removed, so pooled views go back and
		// the data lose their link to them.
		listItemContainers.ForEach(listItemContainer => listItemContainer.Unload());
		Common.RemoveAllChilds(contentContainer_T);
		listItemContainers = new List<ListAreaItemContainer>();

		// Horizontal lists add item widths to x at a fixed y of -top padding; vertical lists step
		// y down by item heights at x = left padding. E.g. left padding 8, top 10 and heights 40
		// and 60 place items at (8, -10) and (8, -50).
		float totalOffsetX = setting.padding.left;
		float totalOffsetY = -setting.padding.top;
		itemDataList.ForEach(item => {
			ListAreaItemContainer listItemContainer = PrefabLoader.Load<ListAreaItemContainer>(PrefabID.ListAreaItemContainer_Prefab, contentContainer_T);
			listItemContainers.Add(listItemContainer);

			float offsetX = 0f;
			float offsetY = 0f;
			if (setting.direction == Direction.HORIZONTAL) {
				offsetX = totalOffsetX;
				offsetY = -setting.padding.top;
				totalOffsetX += item.GetWidth();
			} else {
				offsetX = setting.padding.left;
				offsetY = totalOffsetY;
				totalOffsetY += -item.GetHeight();
			}

			listItemContainer.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			listItemContainer.boxCollider.size = new Vector3(item.GetWidth(), item.GetHeight(), 0f);
			listItemContainer.boxCollider.center = Common.GetColliderCenter(listItemContainer.boxCollider);
		});
	}

	private void UpdateContainersPosition() {
		// A change in item count falls back to a full rebuild, because containers are matched to
		// data by position.
		if (listItemContainers.Count != itemDataList.Count) {
			BuildContainers();
		} else {
			float totalOffsetX = setting.padding.left;
			float totalOffsetY = -setting.padding.top;
			for (int i = 0; i < itemDataList.Count; i++) {
				float offsetX = 0f;
				float offsetY = 0f;
				if (setting.direction == Direction.HORIZONTAL) {
					offsetX = totalOffsetX;
					offsetY = -setting.padding.top;
					totalOffsetX += itemDataList[i].GetWidth();
				} else {
					offsetX = setting.padding.left;
					offsetY = totalOffsetY;
					totalOffsetY += -itemDataList[i].GetHeight();
				}

				listItemContainers[i].transform.localPosition = new Vector3(offsetX, offsetY, 0f);
				listItemContainers[i].boxCollider.size = new Vector3(itemDataList[i].GetWidth(), itemDataList[i].GetHeight(), 0f);
				listItemContainers[i].boxCollider.center = Common.GetColliderCenter(listItemContainers[i].boxCollider);

				// Loaded views are reset so they redraw in their new spot.
				if (listItemContainers[i].listObject != null) {
					listItemContainers[i].listObject.Reset();
				}
			}
		}
	}

	/// <summary>
	/// Returns only the views that are loaded at the moment, in container order; an empty list
	/// means nothing is on screen.
	/// </summary>
	public List<ListAreaItemObject> GetCurrentListObjects() {
		List<ListAreaItemObject> lists = new List<ListAreaItemObject>();
		if (listItemContainers.Count > 0) {
			listItemContainers.ForEach(listItemContainer => {
				if (listItemContainer.listObject != null) {
					lists.Add(listItemContainer.listObject);
				}
			});
		}
		return lists;
	}

	private void BuildMask() {
		if (setting.autoMask) {
			topMask.renderer.sortingOrder = setting.sortingOrder;
			rightMask.renderer.sortingOrder = setting.sortingOrder;
			bottomMask.renderer.sortingOrder = setting.sortingOrder;
			leftMask.renderer.sortingOrder = setting.sortingOrder;

			// The top and left masks are anchored at the canvas's top-left corner and the right
			// and bottom masks at its bottom-right corner, so each one extends outward beyond one
			// edge.
			topMask.anchor = tk2dBaseSprite.Anchor.LowerLeft;
			rightMask.anchor = tk2dBaseSprite.Anchor.LowerLeft;
			bottomMask.anchor = tk2dBaseSprite.Anchor.UpperRight;
			leftMask.anchor = tk2dBaseSprite.Anchor.UpperRight;

			topMask.size = contentSize;
			rightMask.size = contentSize;
			bottomMask.size = contentSize;
			leftMask.size = contentSize;

			topMask.transform.localPosition = new Vector3(0f, 0f);
			rightMask.transform.localPosition = new Vector3(setting.canvasSize.x, -setting.canvasSize.y);
			bottomMask.transform.localPosition = new Vector3(setting.canvasSize.x, -setting.canvasSize.y);
			leftMask.transform.localPosition = new Vector3(0f, 0f);

			// Only the two masks across the scroll axis are built, which covers where content
			// moves past the canvas.
			if (setting.direction == Direction.HORIZONTAL) {
				leftMask.Build();
				rightMask.Build();
			} else {
				topMask.Build();
				bottomMask.Build();
			}
		}
	}

	private void OnScrollUpdate(Vector2 offsetVect) {
		// The offset is a fraction of the content size; y is negated because the content is laid
		// out downward from its origin.
		contentContainer_T.localPosition = new Vector3(contentCollider.size.x * offsetVect.x,
			-(contentCollider.size.y * offsetVect.y), contentContainer_T.localPosition.z);

		int index = 0;
		listItemContainers.ForEach(listItemContainer => {
			float scale = listItemContainer.transform.lossyScale.x;

			if (setting.direction == Direction.HORIZONTAL) {
				// World positions are divided by the container's x scale to get the container's
				// offset from the list origin in local units; y uses the same x scale.
				float gageX = listItemContainer.transform.position.x/scale;
				gageX = gageX - transform.position.x/scale;

				if (gageX < -itemDataList[index].GetWidth() || gageX > setting.canvasSize.x) {
					listItemContainer.Unload();
				} else {
					listItemContainer.Load(setting.itemPrefabId, itemDataList[index]);
				}
			} else {
				float gageY = listItemContainer.transform.position.y/scale;
				gageY = gageY - transform.position.y/scale;

				// A view loads while the item overlaps the canvas, e.g. canvas height 300 and item
				// height 50: y 20 still overlaps, y 60 is fully above and y -310 is fully below,
				// so both of those unload.
				if (gageY > itemDataList[index].GetHeight() || gageY < -setting.canvasSize.y) {
					listItemContainer.Unload();
				} else {
					listItemContainer.Load(setting.itemPrefabId, itemDataList[index]);
				}
			}
			index++;
		});
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
		// Every event reaches the scroll area so dragging works; only taps go on to the item
		// views.
		scrollArea.OnButtonEvent(button, buttonEventId, touchEvent);

		if (buttonEventId == ButtonEventId.TAP) {
			OnButtonTap(button);
		}
	}

	public override void OnButtonTap(Button button) {
		listItemContainers.ForEach(container => {
			if (container.listObject != null) {
				container.listObject.OnButtonTap(button);

				// The callback fires only for the item view that was itself tapped and still has
				// data, passing the index set in Build.
				if (container.listObject == button && container.listObject.listData != null) {
					if (setting.onListItemTapped != null) {
						setting.onListItemTapped(container.listObject.listData.index,
							container.listObject.listData,
							container.listObject);
					}
				}
			}
		});

		base.OnButtonTap(button);
	}
}
