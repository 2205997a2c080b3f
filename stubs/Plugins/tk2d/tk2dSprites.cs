// Stand-in for the 2D Toolkit sprites: components holding sprite name, colour, scale, size, anchor and sorting order; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public string spriteName;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);

	/// <summary>The sorting order of the sprite's renderer.</summary>
	public int SortingOrder {
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	public new Renderer renderer { get { return tk2dRenderer.Of(gameObject); } }

	public void SetSprite(string spriteName) { this.spriteName = spriteName; }
}

public class tk2dSprite : tk2dBaseSprite {}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
	public Anchor anchor = Anchor.LowerLeft;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

/// <summary>Masks nothing; Build does nothing.</summary>
public class tk2dUIMask : MonoBehaviour
{
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;
	public Vector2 size = new Vector2(1f, 1f);

	public new Renderer renderer { get { return tk2dRenderer.Of(gameObject); } }

	public void Build() {}
}

static class tk2dRenderer
{
	/// <summary>The object's Renderer, added when it has none.</summary>
	public static Renderer Of(GameObject go)
	{
		var renderer = go.GetComponent<Renderer>();
		return renderer != null ? renderer : go.AddComponent<Renderer>();
	}
}

namespace tk2dRuntime.TileMap
{
	// Stand-in for 2D Toolkit's tile map namespace, which src/ imports but does not use.
	static class Unused {}
}
