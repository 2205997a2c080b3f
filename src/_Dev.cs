using UnityEngine;

public class _Dev : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Starts loading the scene named Main as soon as this object starts.
        Application.LoadLevelAsync("Main");
    }
}
