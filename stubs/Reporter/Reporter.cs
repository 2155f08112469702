// Stand-in for the Unity Logs Viewer's Reporter: it keeps every line logged while it is enabled (from any
// thread), and doShow opens its window, here by printing the kept lines to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>Whether the log window is showing.</summary>
    public bool show;

    readonly List<string> lines = new List<string>();

    void OnEnable() => Debug.Logged += Keep;

    void OnDisable() => Debug.Logged -= Keep;

    void Keep(LogType type, string text)
    {
        lock (lines) lines.Add(type == LogType.Log ? text : type + ": " + text);
    }

    public void doShow()
    {
        show = true;
        lock (lines)
        {
            Console.Out.WriteLine("[Reporter] " + lines.Count + " log lines");
            foreach (var line in lines) Console.Out.WriteLine("[Reporter] " + line);
        }
    }
}
