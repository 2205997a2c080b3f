/*
 * On Start, adds a MeshRenderer and a MeshFilter to its own GameObject.
 */
using UnityEngine;

public class PolygonTester : MonoBehaviour {

    private void Start()
    {
        gameObject.AddComponent(typeof(MeshRenderer));
        MeshFilter filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
    }
}
