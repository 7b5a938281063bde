/*
 * Lets any number of listeners share Unity's single log callback: the first AddCallback registers
 * one dispatcher, and each log message is forwarded to every added delegate.
 */
using UnityEngine;

public static class DebugLogCallbackCollector
{
    private static bool inited;
    private static System.Action<string, string, LogType> logCallback;

    private static void Init()
    {
        // The guard keeps the dispatcher from being registered with Unity more than once.
        if (inited) return;
        inited = true;
        Application.RegisterLogCallback(LogCallback);
    }

    private static void LogCallback(string condition, string stackTrace, LogType type)
    {
        if (logCallback != null)
        {
            logCallback(condition, stackTrace, type);
        }
    }

    public static void AddCallback(System.Action<string, string, LogType> callback)
    {
        Init();
        // Delegates are combined, so adding the same method twice makes it run twice per message.
        logCallback += callback;
    }
}
