using UnityEngine;

/// <summary>
/// The script of the Main scene: it opens the landing view.
/// </summary>
public class Main : MonoBehaviour {

	void Start () {
		ViewController.SwitchView(ViewIndex.LANDING);
	}
}
