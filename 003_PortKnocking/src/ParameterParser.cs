using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PortKnocking
{
    /// <summary>
    /// Command line parser: <c>-name</c>, <c>--name</c> or <c>/name</c>, optionally with a value after the first
    /// <c>=</c> or <c>:</c>. Names are matched without regard to case and may be shortened to a unique prefix.
    /// An argument without such a prefix is a positional value for the action registered under "".
    /// </summary>
    public class ParameterParser
    {
        private class Parameter
        {
            public string[] Names;
            public Action<string> Action;
            public int MinLength;
        }

        private readonly List<Parameter> parameters = new List<Parameter>();
        private readonly List<string> arguments = new List<string>();

        /// <summary>
        /// The first argument that matched no registered name (null if none)
        /// </summary>
        public string UnknownParameter { get; private set; }

        /// <summary>
        /// Register an action for a name; aliases are separated by '|'
        /// </summary>
        /// <param name="name">Name, e.g. "?|help", or "" for positional values</param>
        /// <param name="action">Called with the value (empty if none given)</param>
        /// <param name="minLength">Fewest characters of a shortened name (0: any unique prefix)</param>
        /// <returns>This parser</returns>
        public ParameterParser Add(string name, Action<string> action, int minLength = 0)
        {
            parameters.Add(new Parameter { Names = name.Split('|'), Action = action, MinLength = minLength });
            return this;
        }

        /// <summary>
        /// Queue each non-empty line of the file as one argument, if the file exists (lines starting with # are skipped)
        /// </summary>
        /// <param name="filePath">Path of the file</param>
        public void AddArgumentsFromFile(string filePath)
        {
            if (!File.Exists(filePath))
                return;
            arguments.AddRange(File.ReadAllLines(filePath).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
        }

        /// <summary>
        /// Queue command line arguments
        /// </summary>
        /// <param name="args">Arguments</param>
        /// <param name="skipFirstArg">Skip first argument, because of start program path</param>
        public void AddArguments(string[] args, bool skipFirstArg = false)
        {
            arguments.AddRange(args.Skip(skipFirstArg ? 1 : 0));
        }

        /// <summary>
        /// Run the actions of the queued arguments in order and empty the queue
        /// </summary>
        /// <returns>False if any argument so far matched no name</returns>
        public bool Parse()
        {
            foreach (string arg in arguments)
            {
                string name = "";
                string value = arg;
                int prefix = arg.StartsWith("--") ? 2 : (arg.StartsWith("-") || arg.StartsWith("/") ? 1 : 0);
                if (prefix > 0)
                {
                    int split = arg.IndexOfAny(new char[] { '=', ':' }, prefix);
                    name = split < 0 ? arg.Substring(prefix) : arg.Substring(prefix, split - prefix);
                    value = split < 0 ? "" : arg.Substring(split + 1);
                }
                Parameter parameter = Find(name);
                if (parameter != null)
                    parameter.Action(value);
                else if (UnknownParameter == null)
                    UnknownParameter = arg;
            }
            arguments.Clear();
            return UnknownParameter == null;
        }

        private Parameter Find(string name)
        {
            Parameter exact = parameters.FirstOrDefault(p => p.Names.Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)));
            if (exact != null || name.Length == 0)
                return exact;
            List<Parameter> found = parameters.Where(p => name.Length >= p.MinLength &&
                p.Names.Any(n => n.StartsWith(name, StringComparison.OrdinalIgnoreCase))).ToList();
            return found.Count == 1 ? found[0] : null;
        }

        /// <summary>
        /// True for an empty value (flag given alone), "1", "true", "yes" or "on"
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Boolean</returns>
        public static bool ValueAsBoolean(string value)
        {
            return string.IsNullOrEmpty(value) || new string[] { "1", "true", "yes", "on" }.Contains(value.ToLower());
        }
    }
}
