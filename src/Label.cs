using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A line or block of text. Setters only store values and Commit applies them, so call Commit after
/// any change. Texts starting with "@" are translation keys, optionally followed by "#"-separated
/// placeholder pairs: "@key#@name#value#". Width and height are estimated from the font size.
/// </summary>
public class Label : iMono {
	/// <summary>
	/// Glyph height and average glyph width per unit of size, e.g. size 6.5 gives lines 26 high and
	/// characters about 16 wide.
	/// </summary>
	private const float LINE_HEIGHT = 4f;
	private const float CHAR_WIDTH = 2.4f;

	private string rawText = string.Empty;
	private float size = 10f;
	private Color color = Color.white;
	private float _alpha = 1f;
	private TextAnchor textAnchor = TextAnchor.UpperLeft;
	private float warpWidth = 0f;
	private bool isBold = false;
	private bool hasBorder = false;
	private Color borderColor = Color.black;
	private AnchorIds shadowAnchor;
	private Color shadowColor = new Color(0f, 0f, 0f, 0f);
	private int _drawOrder = 0;
	private DrawLayerIds drawLayer = DrawLayerIds.DEFAULT;

	/// <summary>
	/// The text as shown, after translation and wrapping.
	/// </summary>
	public string shownText { get; private set; }
	public float width { get; private set; }
	public float height { get; private set; }

	public static Label Create(Transform parent) {
		var label = PrefabLoader.Load<Label>(PrefabID.Label_Prefab, parent);
		label.shownText = string.Empty;
		return label;
	}

	/// <summary>
	/// The text as given to SetText, before translation.
	/// </summary>
	public string text {
		get { return rawText; }
	}

	public Label SetText(string text) {
		rawText = text ?? string.Empty;
		return this;
	}

	public Label SetSize(float size) {
		this.size = size;
		return this;
	}

	public Label SetColor(Color color) {
		this.color = color;
		return this;
	}

	/// <summary>
	/// Colour in 0..255 channels.
	/// </summary>
	public Label SetColor(int r, int g, int b, int a) {
		return SetColor(new Color(r / 255f, g / 255f, b / 255f, a / 255f));
	}

	public Label SetTextAnchor(TextAnchor textAnchor) {
		this.textAnchor = textAnchor;
		return this;
	}

	/// <summary>
	/// Lines longer than width break onto the next line; 0 keeps one line per paragraph.
	/// </summary>
	public Label SetWordWarp(float width) {
		warpWidth = width;
		return this;
	}

	public Label SetBold(bool isBold) {
		this.isBold = isBold;
		return this;
	}

	public Label SetBorder(bool hasBorder, Color borderColor) {
		this.hasBorder = hasBorder;
		this.borderColor = borderColor;
		return this;
	}

	/// <summary>
	/// Drop shadow on the side given by anchor, colour in 0..255 channels.
	/// </summary>
	public Label SetShadow(AnchorIds anchor, int r, int g, int b, int a) {
		shadowAnchor = anchor;
		shadowColor = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		return this;
	}

	public Label SetDrawOrder(int drawOrder, DrawLayerIds layer = DrawLayerIds.DEFAULT) {
		_drawOrder = drawOrder;
		drawLayer = layer;
		return this;
	}

	public int drawOrder {
		get { return _drawOrder; }
		set { _drawOrder = value; }
	}

	/// <summary>
	/// Multiplies the colour's own alpha, so fades keep the colour set by SetColor.
	/// </summary>
	public float alpha {
		get { return _alpha; }
		set { _alpha = value; }
	}

	/// <summary>
	/// Translates and wraps the text and measures it.
	/// </summary>
	public Label Commit() {
		string translated = rawText.StartsWith("@") ? Translate.T(rawText) : rawText;
		float charWidth = size * CHAR_WIDTH * (isBold ? 1.1f : 1f);
		int charsPerLine = warpWidth > 0f ? Mathf.Max(1, Mathf.FloorToInt(warpWidth / charWidth)) : int.MaxValue;

		var lines = translated.Length == 0 ? new List<string>() : translated.Split('\n').SelectMany(line => Wrap(line, charsPerLine)).ToList();
		shownText = string.Join("\n", lines);
		width = lines.Count == 0 ? 0f : lines.Max(line => line.Length) * charWidth;
		height = lines.Count * size * LINE_HEIGHT;
		return this;
	}

	/// <summary>
	/// Breaks at the last space that fits, or mid-word when a word is longer than a line.
	/// </summary>
	private static string[] Wrap(string line, int charsPerLine) {
		var result = new List<string>();
		while (line.Length > charsPerLine) {
			int cut = line.LastIndexOf(' ', charsPerLine);
			if (cut <= 0) cut = charsPerLine;
			result.Add(line.Substring(0, cut).TrimEnd());
			line = line.Substring(cut).TrimStart();
		}
		result.Add(line);
		return result.ToArray();
	}
}
