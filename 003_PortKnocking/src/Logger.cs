using System;
using System.Diagnostics;
using System.IO;

namespace PortKnocking
{
    /// <summary>
    /// Level ranging from Error, Warning to Info and Verbose.
    /// </summary>
    public enum LoggerLevel
    {
        /// <summary>
        /// Write compares levels by their numeric order, so a message passes when its level is at
        /// or below Level.
        /// </summary>
        Off, Error, Warning, Info, Verbose
    }

    /// <summary>
    /// Options for logging: Time, Method, Level and/or CallStack
    /// </summary>
    public enum LoggerOptions
    {
        None = 0,
        /// <summary>
        /// Each option is a single bit, so every value from 0 to 15 is a valid combination.
        /// </summary>
        Time = 0x1,
        Method = 0x2,
        Level = 0x4,
        CallStack = 0x8
    }

    /// <summary>
    /// Writes one line per message at or under <see cref="Level"/> to the log file; nothing is written when Off.
    /// </summary>
    public static class Logger
    {
        private static readonly object lockObj = new object();
        private static string filePath;
        private static StreamWriter writer;
        private static LoggerOptions options;

        public static LoggerLevel Level { get; set; }

        public static bool AutoFlush { get; set; }

        public static void Init(string path, LoggerLevel level, LoggerOptions loggerOptions)
        {
            lock (lockObj)
            {
                // Dropping the writer makes the next Write reopen the file at the new path.
                writer?.Dispose();
                writer = null;
                filePath = path;
                Level = level;
                options = loggerOptions;
            }
        }

        public static void Info(string format, params object[] args)
        {
            Write(LoggerLevel.Info, format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write(LoggerLevel.Warning, format, args);
        }

        private static void Write(LoggerLevel level, string format, object[] args)
        {
            // With Level Warning, an Info message is dropped because Info (3) is greater than
            // Warning (2).
            if (Level == LoggerLevel.Off || level > Level || string.IsNullOrEmpty(filePath))
                return;
            string line = args.Length == 0 ? format : string.Format(format, args);
            if (options.HasFlag(LoggerOptions.Method))
                line = new StackFrame(2).GetMethod().Name + ": " + line;
            if (options.HasFlag(LoggerOptions.Level))
                line = "[" + level + "] " + line;
            if (options.HasFlag(LoggerOptions.Time))
                line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line;
            if (options.HasFlag(LoggerOptions.CallStack))
                line += Environment.NewLine + new StackTrace(2, false);
            lock (lockObj)
            {
                if (writer == null)
                {
                    // The folder and file are created on the first written line, so nothing is
                    // created while logging stays Off.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
                    writer = new StreamWriter(filePath, true);
                }
                writer.AutoFlush = AutoFlush;
                writer.WriteLine(line);
            }
        }

        /// <summary>
        /// A LoggerLevel name (any case) or its number; Off for anything else
        /// </summary>
        public static LoggerLevel StringToLevel(string s)
        {
            // TryParse also accepts numbers outside the enum, such as "7"; IsDefined turns those
            // into Off.
            return Enum.TryParse(s, true, out LoggerLevel level) && Enum.IsDefined(typeof(LoggerLevel), level) ? level : LoggerLevel.Off;
        }

        /// <summary>
        /// A number from 0 to 15, the bitmask of <see cref="LoggerOptions"/>; None for anything else
        /// </summary>
        public static LoggerOptions StringToOptions(string s)
        {
            return int.TryParse(s, out int value) && value >= 0 && value <= 15 ? (LoggerOptions)value : LoggerOptions.None;
        }
    }
}
