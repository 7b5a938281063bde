/*
 * Shows the most recent log messages in an NGUI label that persists across scene loads. It
 * subscribes through DebugLogCallbackCollector and rebuilds the label text after every message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DebugLogWindow : MonoBehaviour
{
    public UILabel label;

    List<string> pastLogs;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The initial capacity of 10 doubles as the history limit used in LogCallback.
        pastLogs = new List<string>(10);

        DebugLogCallbackCollector.AddCallback(LogCallback);
    }

    void LogCallback(string condition, string stackTrace, LogType type)
    {
        StringBuilder sb = new StringBuilder(condition);

        switch (type)
        {
            case LogType.Assert:
            case LogType.Exception:
            case LogType.Error:
                // NGUI colour tags wrap the message, so errors show in red together with their
                // stack trace and warnings show in yellow.
                sb.Insert(0, "[ff0000]");
                sb.Append(stackTrace);
                sb.Append("[-]");
                break;

            case LogType.Warning:
                sb.Insert(0, "[ffd600]");
                sb.Append("[-]");
                break;
        }

        // The oldest entry is dropped before adding, which keeps the count at 10 or below, so the
        // capacity never grows; an 11th message evicts the first.
        if (pastLogs.Count >= pastLogs.Capacity)
        {
            pastLogs.RemoveAt(0);
        }

        pastLogs.Add(sb.ToString());

        label.text = string.Join("\n", pastLogs.ToArray());
    }

    public void ToggleView(GameObject target)
    {
        target.SetActive(!target.activeSelf);
    }
}
