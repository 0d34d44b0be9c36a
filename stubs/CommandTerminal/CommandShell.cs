// Stand-in for CommandTerminal (in-game developer console): the command shell, registry, arguments and history.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace CommandTerminal
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterCommandAttribute : Attribute
    {
        public RegisterCommandAttribute(string name)
        {
            Name = name;
        }

        // "name|alias|alias"
        public string Name { get; }
        public string Help { get; set; }
        public string Hint { get; set; }
        public int MinArgCount { get; set; }
        public int MaxArgCount { get; set; } = -1;
        public string AutocompleteMethod { get; set; }
        public bool Secret { get; set; }
        public bool Hidden { get; set; }
    }

    public class CommandInfo
    {
        public string name;
        public Action<CommandArg[]> proc;
        public RegisterCommandAttribute attribute;
    }

    // Thrown by a CommandArg that does not parse; the shell reports it as the command's error.
    internal sealed class CommandArgException : Exception
    {
        public CommandArgException(string message) : base(message)
        {
        }
    }

    public struct CommandArg
    {
        public string String;

        public int Int
        {
            get
            {
                if (TryParseInt32(out int value))
                    return value;
                // CommandTerminal reports a bad argument through the shell's error message and
                // returns 0; this stub throws instead, and Run turns the exception into the logged
                // error.
                throw new CommandArgException(string.Format("\"{0}\" is not a whole number", String));
            }
        }

        public bool Bool
        {
            get
            {
                // This stub also accepts 1/0 and on/off, where CommandTerminal's Bool takes only
                // true or false in any letter case.
                switch ((String ?? "").ToLowerInvariant())
                {
                    case "true": case "1": case "on": return true;
                    case "false": case "0": case "off": return false;
                }
                throw new CommandArgException(string.Format("\"{0}\" is not true or false", String));
            }
        }

        public bool TryParseInt32(out int value)
        {
            return int.TryParse(String, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }

    public class CommandHistory
    {
        readonly List<string> entries = new List<string>();

        public IEnumerable<string> SavedHistory => entries;

        public void Push(string line)
        {
            if (!string.IsNullOrWhiteSpace(line))
                entries.Add(line);
        }
    }

    public struct LogItem
    {
        public TerminalLogType type;
        public string message;
    }

    // The terminal's own commands. They live in this assembly, which the global scan skips, so they are
    // registered only when handed to Shell.AddCommands.
    public class BuiltinCommands
    {
        [RegisterCommand("clear", Help = "Clear the console log", MaxArgCount = 0)]
        static void ClearLog(CommandArg[] args)
        {
            Terminal.Shell.Buffer.Clear();
        }

        [RegisterCommand("history", Help = "List the commands entered so far", MaxArgCount = 0)]
        static void ListHistory(CommandArg[] args)
        {
            Terminal.Shell.Log(TerminalLogType.ShellMessage, string.Join("\n", Terminal.History.SavedHistory));
        }
    }

    public class CommandShell
    {
        // Every log line, oldest first; each is also written to standard output.
        public readonly List<LogItem> Buffer = new List<LogItem>();

        readonly Dictionary<string, CommandInfo> byAlias = new Dictionary<string, CommandInfo>(StringComparer.OrdinalIgnoreCase);
        readonly List<CommandInfo> commands = new List<CommandInfo>();
        readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        ShellRunner runner;

        // Registers the [RegisterCommand] methods of every loaded assembly that references this one and
        // was not scanned yet (the game's); this assembly's own builtins are left out.
        internal void Scan()
        {
            var self = typeof(CommandShell).Assembly;
            string selfName = self.GetName().Name;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == self || asm.IsDynamic || !scanned.Add(asm))
                    continue;
                if (!Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == selfName))
                    continue;
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var type in types)
                {
                    if (type != null)
                        AddCommands(type);
                }
            }
        }

        public void AddCommands(BuiltinCommands builtins)
        {
            AddCommands(builtins.GetType());
        }

        void AddCommands(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            foreach (var method in type.GetMethods(flags))
            {
                var attribute = method.GetCustomAttribute<RegisterCommandAttribute>();
                if (attribute == null)
                    continue;
                var parameters = method.GetParameters();
                if (method.ReturnType != typeof(void) || parameters.Length != 1 || parameters[0].ParameterType != typeof(CommandArg[])
                    || method.ContainsGenericParameters)
                {
                    LogWarning("Command \"{0}\" ({1}.{2}) must be a static void method taking CommandArg[]", attribute.Name, type.Name, method.Name);
                    continue;
                }
                var info = new CommandInfo
                {
                    name = attribute.Name,
                    proc = (Action<CommandArg[]>)method.CreateDelegate(typeof(Action<CommandArg[]>)),
                    attribute = attribute
                };
                commands.RemoveAll(c => c.proc.Method == method);
                commands.Add(info);
                foreach (var alias in attribute.Name.Split('|'))
                    byAlias[alias.Trim()] = info;
            }
        }

        public CommandInfo GetCommandInfo(string name)
        {
            Scan();
            return name != null && byAlias.TryGetValue(name, out var info) ? info : null;
        }

        public IEnumerable<CommandInfo> GetCommands()
        {
            Scan();
            return commands;
        }

        // Runs each ';'-separated command of the line; true when all were found and ran without error.
        public bool RunCommand(string line)
        {
            Scan();
            bool ok = true;
            foreach (var tokens in Parse(line))
                ok &= Run(tokens);
            return ok;
        }

        bool Run(List<string> tokens)
        {
            string name = tokens[0];
            if (!byAlias.TryGetValue(name, out var info))
            {
                LogError("Command \"{0}\" could not be found", name);
                return false;
            }

            var args = new CommandArg[tokens.Count - 1];
            for (int i = 0; i < args.Length; i++)
                args[i] = new CommandArg { String = tokens[i + 1] };

            var a = info.attribute;
            if (args.Length < a.MinArgCount || (a.MaxArgCount >= 0 && args.Length > a.MaxArgCount))
            {
                string expected = a.MaxArgCount < 0 ? "at least " + a.MinArgCount
                    : a.MinArgCount == a.MaxArgCount ? a.MinArgCount.ToString()
                    : a.MinArgCount + " to " + a.MaxArgCount;
                LogError("Command \"{0}\" expects {1} argument(s), got {2}{3}", name, expected, args.Length,
                    a.Hint == null ? "" : "\nUsage:\n" + a.Hint.TrimStart('\n'));
                return false;
            }

            // As under the engine, a failing command is reported and the console carries on.
            try
            {
                info.proc(args);
                return true;
            }
            catch (CommandArgException e)
            {
                LogError("Command \"{0}\": {1}", name, e.Message);
            }
            catch (Exception e)
            {
                LogError("Command \"{0}\" failed: {1}: {2}", name, e.GetType().Name, e.Message);
                Debug.LogError(e.ToString());
            }
            return false;
        }

        // Splits a line into commands on ';' and each command into words on white space; "double quotes"
        // group words (and keep ';').
        static List<List<string>> Parse(string line)
        {
            var result = new List<List<string>>();
            var tokens = new List<string>();
            var token = new StringBuilder();
            bool quoted = false, hasToken = false;

            void EndToken()
            {
                if (hasToken)
                    tokens.Add(token.ToString());
                token.Clear();
                hasToken = false;
            }

            void EndCommand()
            {
                EndToken();
                if (tokens.Count > 0)
                    result.Add(tokens);
                tokens = new List<string>();
            }

            foreach (char c in line ?? "")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    hasToken = true;
                }
                else if (quoted)
                    token.Append(c);
                else if (c == ';')
                    EndCommand();
                else if (char.IsWhiteSpace(c))
                    EndToken();
                else
                {
                    token.Append(c);
                    hasToken = true;
                }
            }
            EndCommand();
            return result;
        }

        // What the console's Tab key offers: the command's AutocompleteMethod(term, results), called for the
        // word being typed (empty after a trailing space).
        public List<string> Autocomplete(string partialLine)
        {
            var results = new List<string>();
            var parsed = Parse(partialLine);
            if (parsed.Count == 0)
                return results;
            var tokens = parsed[parsed.Count - 1];
            var info = GetCommandInfo(tokens[0]);
            if (info == null || string.IsNullOrEmpty(info.attribute.AutocompleteMethod))
                return results;

            bool typingWord = tokens.Count > 1 && !char.IsWhiteSpace(partialLine[partialLine.Length - 1]);
            string term = typingWord ? tokens[tokens.Count - 1] : "";
            var method = info.proc.Method.DeclaringType.GetMethod(info.attribute.AutocompleteMethod,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(string), typeof(List<string>) }, null);
            method?.Invoke(null, new object[] { term, results });
            return results;
        }

        public void Log(string format, params object[] args)
        {
            Log(TerminalLogType.Message, format, args);
        }

        // The format is used as is when no arguments are given.
        public void Log(TerminalLogType type, string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            Buffer.Add(new LogItem { type = type, message = message });
            // This stub also prints every line to standard output, where CommandTerminal keeps it
            // in the terminal's log buffer.
            Console.Out.WriteLine(type == TerminalLogType.Input ? "> " + message : message);
        }

        public void LogWarning(string format, params object[] args)
        {
            Log(TerminalLogType.Warning, format, args);
        }

        public void LogError(string format, params object[] args)
        {
            Log(TerminalLogType.Error, format, args);
        }

        public void SetState(TerminalState state)
        {
            if (Terminal.current != null)
                Terminal.current.SetState(state);
        }

        // Runs on a GameObject of the shell's own, so coroutines go on while the terminal is closed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (runner == null)
                runner = new GameObject("CommandShell").AddComponent<ShellRunner>();
            return runner.StartCoroutine(routine);
        }
    }

    internal sealed class ShellRunner : MonoBehaviour
    {
    }
}
