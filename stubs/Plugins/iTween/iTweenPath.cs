// Stand-in for iTween's path component: a named list of points that iTweenPath.GetPath finds.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> paths = new List<iTweenPath>();

	public string pathName = string.Empty;
	public List<Vector3> nodes = new List<Vector3>();

	void Awake() { paths.Add(this); }
	void OnDestroy() { paths.Remove(this); }

	/// <summary>The points of the path with that name, or null when none has it.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		var path = paths.Find(p => p.pathName == requestedName);
		return path != null ? path.nodes.ToArray() : null;
	}
}
