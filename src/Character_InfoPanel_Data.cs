/*
 * Draws a character's name, title, level and a six-axis stat chart in which each axis shows its
 * rounded value plus any bonus over the base value. Setup creates the labels, lays out the sprites
 * from mainWidth, titleHeight and spacing, and builds six StarChartData entries whose order
 * matches the vertex order of the chart mesh. Refresh rebuilds the mesh from the character's
 * display stats and updates every label. walkInOut drives the swing-in rotation and fade of all
 * parts.
 */
using UnityEngine;
using Data;

public class Character_InfoPanel_Data : UIComponent
{
    public tk2dSprite titleIconSprite;

    public tk2dSlicedSprite breakLineSprite;

    public tk2dSprite starChartPanelSprite;

    Label titleLabel;
    Label subLabel;
	public MeshFilter starChartFilter;

    public tk2dSlicedSprite levelBackground;
    public Transform levelContainer_T;
    Label levelLabel;

    /// <summary>
    /// These are layout sizes in panel units, and the positions set in Setup are derived from them.
    /// </summary>
    float mainWidth = 430;
    float titleHeight = 60;
    float contentHeight = 320;

    Color titleTextColor = Common.HexToColor("#645645");
    Color titleBreakLineColor = Common.HexToColor("#aea395");
    Color contentTextColor = Common.HexToColor("#836644");
    Color starChartPanelColor = Common.HexToColor("#ffa800bb");

    float spacing = 10;

    /// <summary>
    /// Indexes 0 to 5 match the chart mesh vertices clockwise from the top: start speed, speed,
    /// acceleration, power, endurance and body type.
    /// </summary>
    StarChartData[] starChartDatas = new StarChartData[6];

    public void Setup()
    {
        // Centres the icon in the square title cell: with titleHeight 60 it sits at (30, -30).
        titleIconSprite.transform.localPosition = new Vector3(titleHeight / 2, -titleHeight / 2, 0);
         
        // The break line fills the rest of the title row, 430 - 60 - 10 = 360 units wide, starting
        // at x 70 on the row's bottom edge.
        breakLineSprite.dimensions = new Vector2(mainWidth - titleHeight - spacing, breakLineSprite.dimensions.y);
        breakLineSprite.transform.localPosition = new Vector3(titleHeight + spacing, -titleHeight, 0);

        titleLabel = Label.Create(transform);
        titleLabel
            .SetSize(9)
            .SetColor(titleTextColor)
            .SetTextAnchor(TextAnchor.LowerLeft)
            .SetDrawOrder(10, DrawLayerIds.DEFAULT);
        // With a LowerLeft anchor the text baseline sits 10 units above the title row's bottom, at
        // y -50.
        titleLabel.localY = -titleHeight + spacing;

        subLabel = Label.Create(transform);
        subLabel
            .SetSize(7)
            .SetColor(titleTextColor)
            .SetTextAnchor(TextAnchor.LowerLeft)
            .SetDrawOrder(10, DrawLayerIds.DEFAULT);
        subLabel.localY = -titleHeight + spacing;

        levelLabel = Label.Create(levelContainer_T);
        levelLabel.SetSize(6).SetColor(titleTextColor).SetTextAnchor(TextAnchor.MiddleCenter).SetDrawOrder(15, DrawLayerIds.DEFAULT);

        // Places the level badge at the panel's right edge, just below the title row.
        levelBackground.transform.localPosition = new Vector3(mainWidth, -titleHeight - spacing, 0);

        // The chart centre sits at (215, -250), and both the mesh and the StarChartData labels are
        // placed around this point.
        starChartPanelSprite.transform.localPosition = new Vector3(mainWidth / 2, -250, 0);

        starChartFilter.renderer.sortingOrder = 15;
        // Gives the filter a full-scale mesh so something is drawn before the first Refresh
        // supplies real stats.
        starChartFilter.mesh = CreateStarChartMesh(1, 1, 1, 1, 1, 1);

        // Each label anchor sits about 150 units from the chart centre in the direction of its
        // mesh vertex, outside the polygon drawn for stats up to 100, whose top vertex reaches 96.
        starChartDatas[0] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(0, 150), "@attributePanel.startSpeed");
        starChartDatas[1] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(150, 70), "@attributePanel.speed");
        starChartDatas[2] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(150, -70), "@attributePanel.acceleration");
        starChartDatas[3] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(0, -150), "@attributePanel.power");
        starChartDatas[4] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(-150, -70), "@attributePanel.endurance");
        starChartDatas[5] = new StarChartData(transform, starChartPanelSprite.transform.localPosition + new Vector3(-150, 70), "@attributePanel.bodyType");

        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        titleLabel.SetText(characterData.name).Commit();
        subLabel.SetText(characterData.title).Commit();
        // The subtitle follows the name, so its x is read from the name label's width after the
        // new name is committed.
        subLabel.localX = titleLabel.localX + titleLabel.width + spacing;
        levelLabel.SetText("Lv." + characterData.currentLevel).Commit();

        titleIconSprite.SetSprite(characterData.characterSettingPreset.uiIconSpriteName);

		// Dividing by 100 maps a display stat of 100 to the chart's full scale; for example, 50
		// becomes 0.5 before CreateStarChartMesh rescales it.
		starChartFilter.mesh = CreateStarChartMesh(characterData.displayStartSpeed / 100, characterData.displayMaxSpeed / 100, characterData.displayAcceleration / 100, characterData.displayPower / 100, characterData.displayEndurance / 100, characterData.displayBodySize / 100);

        starChartDatas[0].SetValue(characterData.displayBaseStartSpeed, characterData.displayStartSpeed);
        starChartDatas[1].SetValue(characterData.displayBaseMaxSpeed, characterData.displayMaxSpeed);
        starChartDatas[2].SetValue(characterData.displayBaseAcceleration, characterData.displayAcceleration);
        starChartDatas[3].SetValue(characterData.displayBasePower, characterData.displayPower);
        starChartDatas[4].SetValue(characterData.displayBaseEndurance, characterData.displayEndurance);
        starChartDatas[5].SetValue(characterData.displayBodySize, characterData.displayBodySize);
    }

    public float walkInOut
    {
        set
        {
            // Mathf.Lerp clamps value to 0..1, so at 0 the panel is turned -89 degrees about y,
            // almost edge-on, and at 1 it rests at -15.
            transform.localEulerAngles = new Vector3(0, Mathf.Lerp(-89, -15, value), 0);
            titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            subLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
            // The name starts at 60 + 10 + 10 = 80 and the subtitle is re-placed after it, so the
            // two stay in line on every fade step.
            titleLabel.localX = titleHeight + spacing + spacing;
            subLabel.localX = titleLabel.localX + titleLabel.width + spacing;
            breakLineSprite.color = new Color(titleBreakLineColor.r, titleBreakLineColor.g, titleBreakLineColor.b, value);
            titleIconSprite.color = new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value);
            starChartPanelSprite.color = new Color(1, 1, 1, value);
            // Multiplying by value, rather than replacing the alpha, keeps the chart no more
            // opaque than starChartPanelColor's own alpha.
            starChartFilter.renderer.material.color = new Color(starChartPanelColor.r, starChartPanelColor.g, starChartPanelColor.b, starChartPanelColor.a * value);

            starChartDatas[0].walkInOut = value;
            starChartDatas[1].walkInOut = value;
            starChartDatas[2].walkInOut = value;
            starChartDatas[3].walkInOut = value;
            starChartDatas[4].walkInOut = value;
            starChartDatas[5].walkInOut = value;
            
            // Keeps the level background's own RGB and fades only its alpha.
            levelBackground.color = new Color(levelBackground.color.r, levelBackground.color.g, levelBackground.color.b, value);
            levelLabel.SetColor(new Color(1 ,1, 1, value)).Commit();
        }
    }

    /// <summary>
    /// Builds a flat six-vertex polygon with one vertex per stat, and the Triangulator supplies the
    /// triangle indices.
    /// </summary>
    public Mesh CreateStarChartMesh(float value1, float value2, float value3, float value4, float value5, float value6)
    {
		// Each value v maps to (0.8v + 0.2) * 0.8, so 0 gives 0.16, 0.5 gives 0.48 and 1 gives
		// 0.8. A zero stat still leaves a small polygon, and nothing clamps values above 1: 1.5
		// gives 1.12.
		value1 = (value1 * 0.8f + 0.2f) * (1-0.2f);
		value2 = (value2 * 0.8f + 0.2f) * (1-0.2f);
		value3 = (value3 * 0.8f + 0.2f) * (1-0.2f);
		value4 = (value4 * 0.8f + 0.2f) * (1-0.2f);
		value5 = (value5 * 0.8f + 0.2f) * (1-0.2f);
		value6 = (value6 * 0.8f + 0.2f) * (1-0.2f);
		
        var vectors = new System.Collections.Generic.List<Vector2>();
        // The base directions form a hexagon of radius about 120, so the top vertex lands at (0,
        // 96) when v is 1 and at (0, 57.6) when v is 0.5.
        vectors.Add(new Vector2(0 * value1, 120 * value1));
        vectors.Add(new Vector2(105 * value2, 60 * value2));
        vectors.Add(new Vector2(105 * value3, -60 * value3));
        vectors.Add(new Vector2(0 * value4, -120 * value4));
        vectors.Add(new Vector2(-105 * value5, -60 * value5));
        vectors.Add(new Vector2(-105 * value6, 60 * value6));

        var tri = new Triangulator(vectors.ToArray());
        var indices = tri.Triangulate();

        var vertices = new Vector3[vectors.Count];
        // Mesh vertices must be Vector3, so the 2D points are copied with z set to 0.
        for (var i = 0; i < vertices.Length; i++)
            vertices[i] = new Vector3(vectors[i].x, vectors[i].y, 0);

        var msh = new Mesh();
        msh.vertices = vertices;
        msh.triangles = indices;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        return msh;
    }

    /// <summary>
    /// Holds three labels sharing one anchor point: the axis name above it, the rounded value below
    /// it and the bonus text to the right of the value.
    /// </summary>
    public class StarChartData
    {
        public Vector3 position;
        public string name;

        public Label nameLabel;
        public Label valueLabel;
        public Label powerUpLabel;

        Color titleTextColor = Common.HexToColor("#645645");
        Color contentTextColor = Common.HexToColor("#836644");

        public StarChartData(Transform parent, Vector3 position, string name)
        {
            
            nameLabel = Label.Create(parent);
            nameLabel.transform.localPosition = position;
            // The name text is set only here, so later updates change just the value and the
            // bonus.
            nameLabel.SetSize(6).SetTextAnchor(TextAnchor.LowerCenter).SetText(name).Commit();

            valueLabel = Label.Create(parent);
            valueLabel.transform.localPosition = position;
            valueLabel.SetSize(9).SetTextAnchor(TextAnchor.UpperCenter).SetText(string.Empty).Commit();

            powerUpLabel = Label.Create(parent);
            powerUpLabel.transform.localPosition = position;
            powerUpLabel.SetSize(6).SetTextAnchor(TextAnchor.UpperLeft).SetText(string.Empty).Commit();
        }

        public void SetValue(float baseValue, float value)
        {
            valueLabel.SetText(Mathf.RoundToInt(value).ToString()).Commit();
            
            // Both numbers are rounded before subtracting so the bonus agrees with the displayed
            // value: a value of 52.6 over a base of 49.4 shows 53 and "(+4)".
            var powerUp = Mathf.RoundToInt(value) - Mathf.RoundToInt(baseValue);
            // A zero or negative difference clears the bonus text.
            if(powerUp > 0)
            {
                // The bonus is moved on every update because the value label's width changes with
                // its text, and it sits 10 units right of the value's right edge.
                powerUpLabel.transform.localPosition = valueLabel.transform.localPosition + new Vector3(valueLabel.width / 2 + 10, 0, 0);
                powerUpLabel.SetText("(+" + powerUp + ")").Commit();
            }
            else
            {
                powerUpLabel.SetText(string.Empty).Commit();
            }
        }

        public float walkInOut
        {
            set
            {
                nameLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
                valueLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
                powerUpLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();

                // Re-placed here as well, using the same rule as SetValue.
                powerUpLabel.transform.localPosition = valueLabel.transform.localPosition + new Vector3(valueLabel.width / 2 + 10, 0, 0);
            }
        }
    }
}
