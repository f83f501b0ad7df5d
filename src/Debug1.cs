using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// The game's log: messages go to Unity's log, and the last ones are kept for the log panel
    /// that a debug button shows in the main menu.
    /// </summary>
    public static class Debug1
    {
        private const int MAX_KEPT_MESSAGES = 100;

        private static readonly Queue<string> keptMessages = new Queue<string>();

        public static void Log(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Receives every message of Unity's log (Application.logMessageReceivedThreaded), so it
        /// may run on any thread: the kept messages are only touched under a lock.
        /// </summary>
        public static void HandleLog(string logString, string stackTrace, LogType type)
        {
            string entry = logString;
            if (type == LogType.Error || type == LogType.Exception)
            {
                entry = type + ": " + logString + "\n" + stackTrace;
            }
            else if (type != LogType.Log)
            {
                entry = type + ": " + logString;
            }

            lock (keptMessages)
            {
                keptMessages.Enqueue(entry);
                if (keptMessages.Count > MAX_KEPT_MESSAGES)
                {
                    keptMessages.Dequeue();
                }
            }
        }

        /// <summary>
        /// Shows the kept messages, oldest first, in the log panel's text box. Main thread only.
        /// </summary>
        public static void UpdateLogTextbox()
        {
            string text;
            lock (keptMessages)
            {
                text = string.Join("\n", keptMessages.ToArray());
            }
            Cache.LogTextbox.text = text;
        }
    }
}
