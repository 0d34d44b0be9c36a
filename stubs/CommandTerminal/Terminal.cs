// Stand-in for CommandTerminal (in-game developer console): the console component, its input line and states.
using System;
using TMPro;
using UnityEngine;

namespace CommandTerminal
{
    public enum TerminalState
    {
        Close,
        OpenSmall,
        OpenFull
    }

    public enum TerminalLogType
    {
        Message,
        Warning,
        Error,
        Input,
        ShellMessage
    }

    [Serializable]
    public class TerminalInput
    {
        public TMP_InputField InputField;
    }

    // What IssueCommand hands back: the terminal's builtin command set, when the issued line ran without error.
    public class CommandResult
    {
        readonly BuiltinCommands builtins;

        internal CommandResult(BuiltinCommands builtins)
        {
            this.builtins = builtins;
        }

        public bool TryGetBuiltinCommands(out BuiltinCommands commands)
        {
            commands = builtins;
            return commands != null;
        }
    }

    // The console is open while its GameObject is active; OnOpenessChanged follows OnEnable/OnDisable.
    // A line submitted on the input field is pushed to History, echoed, offered to Terminal_OnSubmitText
    // (a handler returning true consumes it) and otherwise run by the shell.
    public class Terminal : MonoBehaviour
    {
        public static CommandShell Shell { get; } = new CommandShell();
        public static CommandHistory History { get; } = new CommandHistory();

        internal static Terminal current;

        public TerminalInput Input = new TerminalInput();

        public event Action<bool> OnOpenessChanged;
        public event Func<string, bool> Terminal_OnSubmitText;

        readonly BuiltinCommands builtins = new BuiltinCommands();

        void Awake()
        {
            current = this;
            if (Input.InputField == null)
                Input.InputField = gameObject.AddComponent<TMP_InputField>();
            Input.InputField.onSubmit.AddListener(Submit);
            Shell.Scan();
        }

        void OnEnable()
        {
            OnOpenessChanged?.Invoke(true);
        }

        void OnDisable()
        {
            OnOpenessChanged?.Invoke(false);
        }

        void OnDestroy()
        {
            if (current == this)
                current = null;
        }

        // Runs a line through the shell from code: no history, no echo, no submit handlers.
        public CommandResult IssueCommand(string line)
        {
            return new CommandResult(Shell.RunCommand(line) ? builtins : null);
        }

        internal void SetState(TerminalState state)
        {
            gameObject.SetActive(state != TerminalState.Close);
        }

        void Submit(string text)
        {
            Input.InputField.text = "";
            string line = text == null ? "" : text.Trim();
            if (line.Length == 0)
                return;

            History.Push(line);
            Shell.Log(TerminalLogType.Input, line);
            if (Terminal_OnSubmitText != null)
            {
                foreach (Func<string, bool> handler in Terminal_OnSubmitText.GetInvocationList())
                {
                    if (handler(line))
                        return;
                }
            }
            Shell.RunCommand(line);
        }
    }
}
