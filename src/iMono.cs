/*
 * Base MonoBehaviour that adds a lazily created GUID string, a SetActive shortcut and per-axis
 * local position properties.
 */
using System;
using UnityEngine;

public class iMono : MonoBehaviour {
	[HideInInspector]
	public PrefabID prefabId;
	
	string _guid;
	public string guid {
		get {
			// The GUID is generated on the first read and then kept, so it stays the same for the
			// object's lifetime.
			if(string.IsNullOrEmpty(_guid)) {
				_guid = Guid.NewGuid().ToString();
			}
			
			return _guid;
		}
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public float localX {
		get {
			return transform.localPosition.x;
		}

		set {
			// localPosition returns a copy, so changing one axis means assigning a whole new
			// vector that keeps the other two.
			transform.localPosition = new Vector3(
				value,
				transform.localPosition.y,
				transform.localPosition.z
			);
		}
	}

	public float localY {
		get {
			return transform.localPosition.y;
		}
		
		set {
			transform.localPosition = new Vector3(
				transform.localPosition.x,
				value,
				transform.localPosition.z
			);	
		}
	}

	public float localZ {
		get {
			return transform.localPosition.z;
		}
		
		set {
			transform.localPosition = new Vector3(
				transform.localPosition.x,
				transform.localPosition.y,
				value
			);	
		}
	}
}
