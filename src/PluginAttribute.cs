/*
 * Holds a field-marker attribute with no members and a small logger.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class ReadOnlyAttribute : PropertyAttribute
{
}

/// <summary>
/// The logger formats one line and sends it both to the Windows debug output and to the Unity
/// console.
/// </summary>
public class DorteviaLog
{
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public static extern void OutputDebugString(string message);

    public static void Info(string TAG, object message)
    {
        // Example: Info("Net", 5) produces "[Net] : 5"; Error adds " - error" after the tag.
        var text = string.Format("[{0}] : {1}", TAG, message);
        OutputDebugString(text);
        Debug.Log(text);
    }

    public static void Error(string TAG, object message)
    {
        var text = string.Format("[{0}] - error : {1}", TAG, message);
        OutputDebugString(text);
        Debug.LogError(text);
    }
}
