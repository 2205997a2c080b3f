/*
 * Shows one fairy option row. Its icon is created on first use under mainJoint and set up again
 * from the row's fairy id on each Reset.
 */
using UnityEngine;
using Data;

public class Lobby_FairyOption_ListObject : ListAreaItemObject {
	public Transform mainJoint;
	private FairyIcon _fairyIcon;
	
	FairyIcon fairyIcon { get {
			if (_fairyIcon == null) {
				_fairyIcon = FairyIcon.Create(mainJoint);
			}
			return _fairyIcon;
		}
	}

	public override void Reset () {
		Lobby_FairyOption_ListData listData = (Lobby_FairyOption_ListData) this.listData;
		fairyIcon.Setup(new Fairy(listData.fairyId), 500, true);
		fairyIcon.isPenetrable = true;
	}

	public float walkInOut { set {
			fairyIcon.alpha = value;
		}
	}
}
