using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game debug console: it keeps every message of the engine's log for its screens to list,
/// and draws its bar, whose command button opens the log screen.
/// </summary>
public class Debugger : MonoBehaviour
{
    private static List<LogRecord> records = new List<LogRecord>();

    public GUISkin skin;

    public DebuggerLayout layout;

    /// <summary>
    /// The log screen while it is open; the bar hides until its close button destroys it.
    /// </summary>
    private DebuggerLogRecord logScreen;

    public List<LogRecord> logRecords { get { return records; } }

    private void Awake()
    {
        layout = new DebuggerLayout(this);
        Application.logMessageReceived += OnLogMessageReceived;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string message, string stackTrace, LogType type)
    {
        records.Add(new LogRecord(message, stackTrace, type));
    }

    /// <summary>
    /// Writes to the engine's log, which records the message with the engine's own stack trace.
    /// </summary>
    public static void Log(string message, string stackTrace)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// The bar: the console's title in the command bar and a row of command buttons (three fit a
    /// row) under the header.
    /// </summary>
    private void OnGUI()
    {
        if (logScreen != null)
        {
            return;
        }

        layout.UpdateScale();

        GUI.skin = skin;

        GUI.Box(layout.headerRect, string.Empty, skin.GetStyle("header"));

        GUI.Box(layout.headerCommandBarRect, "Debugger", skin.GetStyle("headerCommandBox"));

        GUILayout.BeginArea(new Rect(0, layout.headerHeight, Screen.width, skin.GetStyle("commandButton").fixedHeight), skin.GetStyle("contentArea"));

        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Log", skin.GetStyle("commandButton")))
        {
            logScreen = DebuggerLogRecord.Create(this);
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
