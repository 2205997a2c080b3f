/*
 * Computes screen-relative rectangles for the debugger overlay and resizes the shared GUI skin to
 * match. Each rect is a property recomputed from Screen.width and Screen.height on every read, so
 * results follow resolution changes with no caching. Most values derive from headerHeight, which
 * splits the screen height by the header and content weights. UpdateScale writes font sizes,
 * paddings and fixed sizes into debugger.skin from those same values, and DebuggerLogRecord.OnGUI
 * calls it before drawing.
 */
using UnityEngine;

public class DebuggerLayout
{
    private Debugger debugger;

    public DebuggerLayout(Debugger debugger)
    {
        this.debugger = debugger;
    }

    /* ----------------------------------------

        HEADER

     ---------------------------------------- */

    private float headerWeight = 1.8f;

    private float contentWeight = 10f;

    private float totalWeight { get { return headerWeight + contentWeight; } }

    /// <summary>
    /// Header and content split the full screen height in the ratio 1.8 : 10, so on a 1180-high
    /// screen headerHeight is 1180 * 1.8 / 11.8 = 180 and contentHeight is 1000.
    /// </summary>
    public float headerHeight { get { return Screen.height * (headerWeight / totalWeight); } }

    public float contentHeight { get { return Screen.height * (contentWeight / totalWeight); } }

    public Rect headerRect { get { return new Rect(0, 0, Screen.width, headerHeight); } }

    /// <summary>
    /// A strip 3% of the header height sits right under the header, and contentRect starts below
    /// it, shortened by the same amount. With a 180 header the strip is 5.4 high and the content
    /// runs from 185.4 to 1180.
    /// </summary>
    public Rect headerBottomRect { get { return new Rect(0, headerHeight, Screen.width, headerRect.height * 0.03f); } }

    public Rect contentRect { get { return new Rect(0, headerHeight + headerBottomRect.height, Screen.width, contentHeight - headerBottomRect.height); } }

    public Rect headerCloseButtonRect { get { return new Rect(0, 0, headerRect.height, headerRect.height); } }

    /// <summary>
    /// Action buttons are header-height squares placed right to left. On a 1920-wide screen with a
    /// 180 header, button 01 starts at x 1740, 02 at 1560, 03 at 1380 and 04 at 1200.
    /// </summary>
    public Rect headerActionButton01Rect { get { return new Rect(Screen.width - headerRect.height, 0, headerRect.height, headerRect.height); } }

    public Rect headerActionButton02Rect { get { return new Rect(headerActionButton01Rect.x - headerRect.height, 0, headerRect.height, headerRect.height); } }

    public Rect headerActionButton03Rect { get { return new Rect(headerActionButton02Rect.x - headerRect.height, 0, headerRect.height, headerRect.height); } }

    public Rect headerActionButton04Rect { get { return new Rect(headerActionButton03Rect.x - headerRect.height, 0, headerRect.height, headerRect.height); } }

    public float headerCommandBarPadding { get { return headerRect.height * 0.15f; } }

    /// <summary>
    /// Starts after the close button plus a padding of 15% of the header height, and is inset by
    /// that padding top and bottom. With a 180 header the padding is 27, giving x 207, y 27, height
    /// 126 and width Screen.width - 54 - 540.
    /// </summary>
    public Rect headerCommandBarRect { get { return new Rect(headerCloseButtonRect.width + headerCommandBarPadding, headerCommandBarPadding, Screen.width - (headerCommandBarPadding * 2) - (headerRect.height * 3), headerRect.height - (headerCommandBarPadding * 2)); } }
	
    /* ----------------------------------------

        BottomMark

     ---------------------------------------- */

    private float bottomMarkSize { get { return headerRect.height * 1.1f;} }

    /// <summary>
    /// Square of 1.1 header heights, anchored bottom-right with a margin of 0.2 header heights and
    /// shifted left by slideBarWidth so it clears the vertical scrollbar. On 1920 x 1180 with a 180
    /// header it sits at (1590, 946) with side 198.
    /// </summary>
    public Rect bottomMarkWithScroll { get { return new Rect(Screen.width - bottomMarkSize - (headerHeight * 0.2f) - slideBarWidth, Screen.height - bottomMarkSize - (headerHeight * 0.2f), bottomMarkSize, bottomMarkSize); } }

    /* ----------------------------------------

        SIDE BAR

     ---------------------------------------- */

    public float slideBarWidth { get { return Screen.width * 0.05f; } }

    /* ----------------------------------------

        INFOMATION BOX

     ---------------------------------------- */

    public Vector2 fpsBoxVect { get { return new Vector2(Mathf.Max(headerHeight * 1.3f, Screen.width * 0.15f), headerHeight * 0.8f); } }

    /// <summary>
    /// Width is the larger of 1.3 header heights and 15% of the screen width, and height is 0.8
    /// header heights, placed bottom-left with a 0.2-header margin. For example, it is 288 x 144 at
    /// (36, 1000) on 1920 x 1180.
    /// </summary>
    public Rect fpsBoxRect { get { return new Rect(headerHeight * 0.2f, Screen.height - fpsBoxVect.y - (headerHeight * 0.2f), fpsBoxVect.x, fpsBoxVect.y); } }

    /* ----------------------------------------

        COMPONENT STROKE

     ---------------------------------------- */

    private float strokeSize { get { return Screen.width * 0.002f; } }

    /* ----------------------------------------

        FUNCTION

     ---------------------------------------- */

    public void DrawStroke(float x, float y, float height) {
        // Draws a vertical line as an empty box in the stroke style, its width 0.2% of the screen
        // width (3.84 on a 1920-wide screen).
        GUI.Box(new Rect(x, y, strokeSize, height), string.Empty, debugger.skin.GetStyle("stroke"));
    }

    public void UpdateScale()
    {
        if (debugger == null)
        {
            return;
        }

        /* ----------------------------------------

            GUI.STYLE

         ---------------------------------------- */

        int padding = (int)(debugger.layout.headerCommandBarRect.height * 0.11f);

        /* ----------------------------------------

            BOX.HEADER.COMMAND

         ---------------------------------------- */

        // padding
        debugger.skin.GetStyle("headerCommandBox").padding = new RectOffset(padding, padding, padding, padding);

        // font-size
        debugger.skin.GetStyle("headerCommandBox").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.7f);

        /* ----------------------------------------

            BOX.HEADER.TITLE

         ---------------------------------------- */

        // padding
        debugger.skin.GetStyle("headerTitleBox").padding = new RectOffset(padding, padding, padding, padding);

        // font-size
        debugger.skin.GetStyle("headerTitleBox").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.7f);

        /* ----------------------------------------

            SCROLLBAR

         ---------------------------------------- */

        debugger.skin.verticalScrollbar.fixedWidth = debugger.layout.slideBarWidth;

        // Track and thumb both take slideBarWidth. The command button and log record widths below
        // read verticalScrollbar.fixedWidth, so this assignment has to come first.
        debugger.skin.verticalScrollbarThumb.fixedWidth = debugger.layout.slideBarWidth;

        /* ----------------------------------------

            BUTTON.COMMAND

         ---------------------------------------- */

        // font-size 

        debugger.skin.GetStyle("commandButton").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.37f);

        // size
        debugger.skin.GetStyle("commandButton").fixedWidth = ((Screen.width - debugger.skin.verticalScrollbar.fixedWidth) / 3) - 1;

        // Three command buttons fit beside the scrollbar, so on a 1920-wide screen each is (1920 -
        // 96) / 3 - 1 = 607 wide.
        debugger.skin.GetStyle("commandButton").fixedHeight = debugger.layout.headerHeight * 1.25f;

        /* ----------------------------------------

            BOX.FPS

         ---------------------------------------- */
        debugger.skin.GetStyle("fpsBox").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.35f);

        /* ----------------------------------------

            BOX.INFORMATION

         ---------------------------------------- */

        int informationFontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.3f);

        // Padding grows with the font. With a 126-high command bar the info font is (int)(126 *
        // 0.3) = 37 and the padding 16 + 37 = 53 on every side.
        int informationPadding = 16 + informationFontSize;

        // INFORMATION

        debugger.skin.GetStyle("infoBox").fontSize = informationFontSize;

        debugger.skin.GetStyle("infoBox").padding = new RectOffset(informationPadding, informationPadding, informationPadding, informationPadding);

        /* ----------------------------------------

            BOX.LOG RECORD

         ---------------------------------------- */

        // LOG RECORD

        debugger.skin.GetStyle("logRecord").fixedWidth = Screen.width - debugger.skin.verticalScrollbar.fixedWidth - 1;

        debugger.skin.GetStyle("logRecord").padding = new RectOffset(0, 0, 0, 0);

        debugger.skin.GetStyle("logRecord").margin = new RectOffset(0, 0, 0, 0);

        // LOG RECORD ALT

        debugger.skin.GetStyle("logRecordAlt").fixedWidth = Screen.width - debugger.skin.verticalScrollbar.fixedWidth - 1;

        debugger.skin.GetStyle("logRecordAlt").padding = new RectOffset(0, 0, 0, 0);

        debugger.skin.GetStyle("logRecordAlt").margin = new RectOffset(0, 0, 0, 0);

        // LOG RECORD TITLE

        debugger.skin.GetStyle("logRecordTitle").fixedWidth = Screen.width - debugger.skin.verticalScrollbar.fixedWidth - 1;

        debugger.skin.GetStyle("logRecordTitle").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.25f);

        debugger.skin.GetStyle("logRecordTitle").padding = new RectOffset(padding, padding, padding, padding);

        // LOG RECORD STACK

        debugger.skin.GetStyle("logRecordStack").fixedWidth = Screen.width - debugger.skin.verticalScrollbar.fixedWidth - 1;

        debugger.skin.GetStyle("logRecordStack").fontSize = (int)(debugger.layout.headerCommandBarRect.height * 0.22f);

        // The left indent is twice the title font size, the same as the mark icon width in
        // DrawLogs, so stack text lines up under the title. With a 126 command bar the title font
        // is 31 and the indent 62.
        debugger.skin.GetStyle("logRecordStack").padding = new RectOffset((int)(debugger.skin.GetStyle("logRecordTitle").fontSize * 2), padding, 0, padding);
    }

    public Rect GetInfoBoxRect(Vector2 informationSize) {
        // Anchors a box of the given size to the bottom-right with a margin of 0.2 header heights.
        // For example, a 400 x 200 box on 1920 x 1180 with a 180 header lands at (1484, 944).
        return new Rect(Screen.width - informationSize.x - (headerHeight * 0.2f), Screen.height - informationSize.y - (headerHeight * 0.2f), informationSize.x, informationSize.y);
    }
}
