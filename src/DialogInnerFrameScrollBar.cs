/*
 * Sizes and positions a sliced-sprite scrollbar thumb in canvas units, keeping it at least 20
 * high.
 */
using UnityEngine;

public class DialogInnerFrameScrollBar:ScrollBar
{
	public tk2dSlicedSprite sprite;
	public float canvasSize = 1.0f;
	
	private float minSize = 20;

    public DialogInnerFrameScrollBar() { }

	public override void OnUpdate(float offset, float size)
	{
		float s = (int)(size * canvasSize);
		float o = (int)(-(canvasSize * offset));

        // E.g. canvasSize 500, size 0.02, offset 0.5 gives s 10, o -250, raised to s 20, o -240.
        if (s < minSize)
        {
            float diff = minSize - s;

            s = Mathf.Max(s, 20);

            o = Mathf.Min(0, o + diff);
        }

		sprite.dimensions = new Vector2(sprite.dimensions.x, s);

		sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x,o,sprite.transform.localPosition.z);
	}
	
	public override void Setup(float canvasSize)
	{
		this.canvasSize = canvasSize;
	}
}
