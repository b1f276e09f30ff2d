// Stand-in for Yarn Spinner (dialogue engine for Unity): the DialogueRunner, which keeps command
// handlers by name and runs command lines given by the host; no dialogue script is read or shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Yarn.Unity
{
    public class DialogueRunner : MonoBehaviour
    {
        private readonly Dictionary<string, Action<string>> commandHandlers =
            new Dictionary<string, Action<string>>();

        public bool IsDialogueRunning { get; private set; }

        /// <summary>Registers a command that takes one argument, converted from its text.</summary>
        public void AddCommandHandler<T>(string commandName, Action<T> handler)
        {
            commandHandlers[commandName] = argument =>
                handler((T)Convert.ChangeType(argument, typeof(T), CultureInfo.InvariantCulture));
        }

        public void StartDialogue(string startNode)
        {
            IsDialogueRunning = true;
            Debug.Log($"Dialogue started at node '{startNode}'");
        }

        public void Stop()
        {
            IsDialogueRunning = false;
        }

        public void RequestHurryUpLine()
        {
            Debug.Log("Dialogue: hurry up the current line");
        }

        /// <summary>
        /// Stub only: runs a command line such as "choiceMade let_her_go" the way a dialogue option
        /// would, calling the handler named by the first word with the second word. Outside a running
        /// dialogue it only warns, as no option can be chosen then.
        /// </summary>
        public void RunCommand(string line)
        {
            if (!IsDialogueRunning)
            {
                Debug.LogWarning($"Dialogue: no dialogue is running, command '{line}' ignored");
                return;
            }
            string[] words = (line ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !commandHandlers.TryGetValue(words[0], out var handler))
            {
                Debug.LogWarning($"Dialogue: no handler for command '{line}'");
                return;
            }
            if (words.Length != 2)
            {
                Debug.LogWarning($"Dialogue: command '{words[0]}' takes one argument, got '{line}'");
                return;
            }
            handler(words[1]);
        }
    }
}
