using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game debug console: it keeps every logged record for its screens to list, and writes each
/// one to the engine log as well.
/// </summary>
public class Debugger : MonoBehaviour
{
    private static List<LogRecord> records = new List<LogRecord>();

    public GUISkin skin;

    public DebuggerLayout layout;

    public List<LogRecord> logRecords { get { return records; } }

    private void Awake()
    {
        layout = new DebuggerLayout(this);
    }

    public static void Log(string message, string stackTrace)
    {
        records.Add(new LogRecord(message, stackTrace, LogType.Log));
        Debug.Log(message);
    }
}
