// Stand-in for the Unity engine: Debug log, Screen, SystemInfo, Input and the on-screen keyboard, with fixed plain values.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Prints the message and hands it, with its stack trace, to Application.logMessageReceived.</summary>
        static void Write(LogType type, object message, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.Out.WriteLine(prefix + message);
            Application.CallLogCallback(message is Exception e ? e.GetType().Name + ": " + e.Message : message + "", stackTrace, type);
        }
        static string Caller() { return new System.Diagnostics.StackTrace(2, true).ToString(); }
        public static void Log(object message) { Write(LogType.Log, message, Caller()); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, Caller()); }
        public static void LogError(object message) { Write(LogType.Error, message, Caller()); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace); }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen.width and Screen.height are fixed at 1280 by 720 here, whereas Unity reports the
        /// real size of the window or display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "Stand-in"; } }
        /// <summary>
        /// The device type is always Handheld and the memory size always 2048 here, whereas Unity
        /// reports the actual hardware.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static int systemMemorySize { get { return 2048; } }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>
        /// The touch count is always 0 in this stub, whereas Unity counts the fingers on the
        /// screen.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    /// <summary>Open records the current keyboard; Host.FinishKeyboard finishes it.</summary>
    public sealed class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; internal set; }
        public bool wasCanceled { get; internal set; }

        /// <summary>
        /// This stub ignores keyboardType, autocorrection and multiline, which Unity uses to choose
        /// and set up the on-screen keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false)
        {
            return current = new TouchScreenKeyboard { text = text ?? "", active = true };
        }
    }
}
