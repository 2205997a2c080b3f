using UnityEngine;

/// <summary>
/// Base of the debug console's screens: styles from the console's skin, rectangles from its layout.
/// </summary>
public class DebuggerInterface : MonoBehaviour
{
    public Debugger debugger;

    protected GUIStyle GetStyle(string name)
    {
        return debugger.skin.GetStyle(name);
    }

    protected DebuggerLayout GetLayout()
    {
        return debugger.layout;
    }

    /// <summary>
    /// Closes the screen.
    /// </summary>
    protected void Dismiss()
    {
        Destroy(gameObject);
    }
}
