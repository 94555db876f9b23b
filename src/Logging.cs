using System;
using System.IO;

namespace IXVEVO.Vision.Utils.Logging
{
    /// <summary>
    /// Log levels of the logging calls.
    /// </summary>
    public enum LogLvl
    {
        /// <summary>
        /// Debug detail, the level that callers pass as 0 or leave off.
        /// </summary>
        Debug,
    }

    /// <summary>
    /// Writes debug entries, each with a log code, a message and a level.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes a debug entry of detail level 2.
        /// </summary>
        void Dbg2(int code, string message, LogLvl level = LogLvl.Debug);

        /// <summary>
        /// Writes a debug entry of detail level 3.
        /// </summary>
        void Dbg3(int code, string message, LogLvl level = LogLvl.Debug);
    }

    /// <summary>
    /// Logger tags.
    /// </summary>
    public static class DPNotes
    {
        /// <summary>
        /// Tag of the SetupDi logger.
        /// </summary>
        public const string HPSureStudioLoggerTag = "SetupDi";
    }

    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Logger that appends one line for each entry to a text file: time, tag, which Dbg, level and
    /// message.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
    public class LoggerEngine : ILogger
    {
        private readonly string tag;
        private readonly string path;

        /// <summary>
        /// Logger whose lines carry <paramref name="tag"/>.
        /// </summary>
        /// <param name="tag">Tag written on every line.</param>
        /// <param name="path">Log file; its folder is created here when missing.</param>
        /// <param name="level">Level of the logger; LogLvl holds Debug alone, so every entry is written.</param>
        public LoggerEngine(string tag, string path, LogLvl level = LogLvl.Debug)
        {
            this.tag = tag;
            this.path = path;
            // A bare file name, as when the application data folder is missing, needs no folder.
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Logger whose lines carry the log code <paramref name="code"/> as their tag.
        /// </summary>
        /// <param name="code">Log code written on every line.</param>
        /// <param name="path">Log file; its folder is created here when missing.</param>
        /// <param name="level">Level of the logger; LogLvl holds Debug alone, so every entry is written.</param>
        public LoggerEngine(int code, string path, LogLvl level = LogLvl.Debug) : this(code.ToString(), path, level)
        {
        }

        /// <inheritdoc/>
        public void Dbg2(int code, string message, LogLvl level = LogLvl.Debug)
        {
            Write(nameof(Dbg2), code, message, level);
        }

        /// <inheritdoc/>
        public void Dbg3(int code, string message, LogLvl level = LogLvl.Debug)
        {
            Write(nameof(Dbg3), code, message, level);
        }

        private void Write(string dbg, int code, string message, LogLvl entryLevel)
        {
            File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {tag} {code} {dbg} {entryLevel} {message}{Environment.NewLine}");
        }
    }
}
