/*
 * Draws a full-screen log viewer with Unity's immediate-mode GUI and sorts captured log entries
 * into groups for it. DebuggerLogRecord is a component that Create attaches under the debugger's
 * GameObject. Each OnGUI pass rescales the shared skin, then draws the background, a header with
 * close and filter buttons, and a scroll view of the filtered records. The filtered list is cached
 * in _currentLogs and rebuilt from debugger.logRecords only after a filter button clears it.
 * LogRecord holds one message with its stack trace, type, creation time and expanded state, and
 * supplies the group and colored title used when drawing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DebuggerLogRecord : DebuggerInterface
{

    public enum LogGroup
    {
        NONE, ALL, INFO, WARNING, ERROR
    }

    /* ----------------------------------------

        VARIABLE

     ---------------------------------------- */

    private LogGroup currentLogGroup = LogGroup.INFO;

    private float headerWeight = 1.5f;

    private float contentWeight = 10f;

    private float totalWeight { get { return headerWeight + contentWeight; } }

    private string markStyle = string.Empty;

    private string inputText = string.Empty;

    private Vector2 contentScrollPosition = Vector2.zero;

    /* ----------------------------------------

        COMPONENTS

     ---------------------------------------- */


    private int logCount = 0;

    /// <summary>
    /// Cache behind currentLogs; null means the list is rebuilt for currentLogGroup on the next
    /// read.
    /// </summary>
    private List<LogRecord> _currentLogs;

    public DebuggerLogRecord() { }

    /// <summary>
    /// The component comes from AddComponent rather than a constructor, so the debugger is set
    /// afterwards; until it is set, OnGUI draws nothing.
    /// </summary>
    public static DebuggerLogRecord Create(Debugger debugger)
    {
        GameObject gameObject = new GameObject();
        
        gameObject.transform.parent = debugger.transform;

        DebuggerLogRecord instance = gameObject.AddComponent<DebuggerLogRecord>();

        instance.debugger = debugger;

        return instance;
    }

    /* ----------------------------------------

        METHOD

     ---------------------------------------- */

    /* OnGUI */


    private void OnGUI()
    {
        if (debugger != null)
        {
            // Scaling runs on every GUI pass before the skin is applied, so style sizes track the
            // current screen size.
            debugger.layout.UpdateScale();

            GUI.skin = debugger.skin;

            DrawBackground();

            DrawHeaderPanel();
        }
    }
    private void DrawBackground()
    {

        GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GetStyle("background"));
    }

    private void DrawHeaderPanel()
    {
        GUI.Box(GetLayout().headerBottomRect, string.Empty, GetStyle("headerBottom"));

        GUI.Box(GetLayout().headerRect, string.Empty, GetStyle("header"));

        if (GUI.Button(GetLayout().headerCloseButtonRect, string.Empty, GetStyle("headerCloseButton")))
        {
            Dismiss();
        }

        // Each filter button clears the cache, so DrawLogs, later in this same pass, reads a list
        // rebuilt for the new group.
        if (GUI.Button(GetLayout().headerActionButton01Rect, string.Empty, GetStyle("headerLogAllButton")))
        {
            _currentLogs = null;
            currentLogGroup = LogGroup.ALL;
        }

        if (GUI.Button(GetLayout().headerActionButton02Rect, string.Empty, GetStyle("headerLogErrorButton")))
        {
            _currentLogs = null;
            currentLogGroup = LogGroup.ERROR;
        }

        if (GUI.Button(GetLayout().headerActionButton03Rect, string.Empty, GetStyle("headerLogWarningButton")))
        {
            _currentLogs = null;
            currentLogGroup = LogGroup.WARNING;
        }

        if (GUI.Button(GetLayout().headerActionButton04Rect, string.Empty, GetStyle("headerLogInfoButton")))
        {
            _currentLogs = null;
            currentLogGroup = LogGroup.INFO;
        }

        GetLayout().DrawStroke(GetLayout().headerRect.height, 0, GetLayout().headerRect.height);

        GetLayout().DrawStroke(GetLayout().headerActionButton01Rect.x, 0, GetLayout().headerRect.height);
        GetLayout().DrawStroke(GetLayout().headerActionButton02Rect.x, 0, GetLayout().headerRect.height);
        GetLayout().DrawStroke(GetLayout().headerActionButton03Rect.x, 0, GetLayout().headerRect.height);
        GetLayout().DrawStroke(GetLayout().headerActionButton04Rect.x, 0, GetLayout().headerRect.height);

        GUI.Button(GetLayout().headerCommandBarRect, "Activity Log", GetStyle("headerTitleBox"));

        if (currentLogGroup != LogGroup.NONE)
        {
            // Begin and End calls pair in nested order: area, scroll view, rows, then the scroll
            // view and area close in reverse.
            GUILayout.BeginArea(GetLayout().contentRect, GetStyle("contentArea"));

            // The vertical bar is always shown and the horizontal one is not; storing the returned
            // position keeps scrolling between passes.
            contentScrollPosition = GUILayout.BeginScrollView(contentScrollPosition, false, true);

            DrawLogs();

            GUILayout.EndScrollView();

            GUILayout.EndArea();

            GUI.Box(GetLayout().bottomMarkWithScroll, string.Empty, GetStyle(GetMarkStyleName(currentLogGroup)));
        }
    }

    /// <summary>
    /// NONE and INFO both fall to the default info mark.
    /// </summary>
    private string GetMarkStyleName(LogGroup logGroug) {
        switch (logGroug) {
            case LogGroup.ALL: {
                    return "markLogAll";
                }
            case LogGroup.ERROR: {
                    return "markLogError";
                }
            case LogGroup.WARNING: {
                    return "markLogWarning";
                }
            default: {
                    return "markLogInfo";
                }
        }
    }

    private void DrawLogs()
    {
        // Reset each pass so row striping starts with the plain logRecord style at the top entry.
        logCount = 0;
        currentLogs.ForEach(delegate(LogRecord log)
        {
            if (this.logCount % 2 == 0 )
            {
                GUILayout.BeginVertical(GetStyle("logRecord"));
            }
            else
            {
                GUILayout.BeginVertical(GetStyle("logRecordAlt"));
            }

            GUILayout.BeginHorizontal();

            float size = GetStyle("logRecordTitle").fontSize * 2;

            GUILayout.Button(string.Empty, GetStyle(GetMarkStyleName(log.logGroup)) , GUILayout.Width(size), GUILayout.Height(size));

            // Clicking the title toggles collapsed, and records start collapsed, so the first
            // click expands the stack trace.
            if (GUILayout.Button(log.ToString(), GetStyle("logRecordTitle")))
            {
                log.collapsed = !log.collapsed;
            }

            GUILayout.EndHorizontal();

            // The stack shows only when the record is expanded and has text, and clicking it
            // collapses the record again.
            if (log.collapsed == false && log.haveStackTrace)
            {
                if (GUILayout.Button(log.stackTrace, GetStyle("logRecordStack")))
                {
                    log.collapsed = !log.collapsed;
                }
            }

            GUILayout.EndVertical();

            
            this.logCount++;
            
        });

    }

    private List<LogRecord> currentLogs
    {
        get
        {
            if (_currentLogs == null)
            {
                _currentLogs = new List<LogRecord>();

                switch (currentLogGroup)
                {
                    case LogGroup.ALL:
                        {
                            // ALL copies every record into a new list, so the Reverse below leaves
                            // debugger.logRecords untouched.
                            _currentLogs = debugger.logRecords.Select(delegate(LogRecord logRecord) { return logRecord; }).ToList();
                            break;
                        }
                    case LogGroup.INFO:
                        {
                            // INFO keeps only LogType.Log, so Assert records, which logGroup maps
                            // to INFO, are listed only under ALL.
                            _currentLogs = debugger.logRecords.Where(delegate(LogRecord logRecord) { return logRecord.type == LogType.Log; }).ToList();
                            break;
                        }
                    case LogGroup.WARNING:
                        {
                            _currentLogs = debugger.logRecords.Where(delegate(LogRecord logRecord) { return logRecord.type == LogType.Warning; }).ToList();
                            break;
                        }
                    case LogGroup.ERROR:
                        {
                            _currentLogs = debugger.logRecords.Where(delegate(LogRecord logRecord) { return (logRecord.type == LogType.Error) || (logRecord.type == LogType.Exception); }).ToList();
                            break;
                        }
                }

                // Reversed so the last entry of debugger.logRecords is drawn first. The list is a
                // snapshot, so records added later appear only after a filter button clears the
                // cache.
                _currentLogs.Reverse();
            }

            return _currentLogs;
        }
    }

}

public class LogRecord {

    private DateTime createTime;

    public bool collapsed = true;

    public string logString;

    public string stackTrace;

    public LogType type;

    public LogRecord(string logString, string stackTrace, LogType type)
    {
        this.logString = logString;
        this.stackTrace = stackTrace;
        this.type = type;
        // Timestamp taken from the local clock at construction; ToString prints it.
        this.createTime = DateTime.Now;
    }

    private LogRecord() { }

    /// <summary>
    /// Maps Error and Exception to ERROR, Warning to WARNING, and every other type, including Log
    /// and Assert, to INFO; DrawLogs uses it to pick each row's mark.
    /// </summary>
    public DebuggerLogRecord.LogGroup logGroup
    {
        get {
            switch (this.type) {
                case LogType.Error: {
                    return DebuggerLogRecord.LogGroup.ERROR;
                }
                case LogType.Exception: {
                    return DebuggerLogRecord.LogGroup.ERROR;
                }
                case LogType.Warning: {
                    return DebuggerLogRecord.LogGroup.WARNING;
                }
                default: {
                    return DebuggerLogRecord.LogGroup.INFO;
                }
            }
        }
    }

    public bool haveStackTrace
    {
        get
        {
            return string.IsNullOrEmpty(stackTrace) == false;
        }
    }

    public string ToString()
    {
        string titleColor = string.Empty;
        string stackColor = string.Empty;
        string timeColor = "#658d9e";

        string format = string.Empty;
        string type = string.Empty;

        switch (this.type)
        {
            case LogType.Warning:
                {
                    type = "W";

                    titleColor = "#ffe430";
                    stackColor = "#ffe430";
                    break;
                }
            case LogType.Error:
                {
                    type = "E";

                    titleColor = "#ef5151";
                    stackColor = "#ef5151";
                    break;
                }
            case LogType.Exception:
                {
                    type = "EC";

                    titleColor = "#ef5151";
                    stackColor = "#ef5151";
                    break;
                }
            default:
                {
                    type = "L";

                    titleColor = "#dfdfdf";
                    stackColor = "#dfdfdf";
                    break;
                }
        }

        // Only arguments 1, 4 and 6 are placed: the message, the stack color (equal to the title
        // color in every branch) and the time to ten-thousandths of a second. The type letter and
        // stack trace are not printed, giving e.g. a color tag around "[HH:mm:ss.ffff] message".
        format = "<color={4}>[{6}] {1}</color>";

        return string.Format(format, type, logString, stackTrace, titleColor, stackColor, timeColor, this.createTime.ToString("HH:mm:ss.ffff"));
    }
}
