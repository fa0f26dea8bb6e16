// Stand-in for the TracerX logger, which no package registry serves. It keeps only the
// members that SQL Data Profiler calls, each appending one timestamped line to a text file
// under the user's local application data folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TracerX
{
    /// <summary>
    /// Writes the application's log lines to a text file.
    /// </summary>
    public class Logger
    {
        #region Data Members

        private static readonly object _sync = new object();
        private readonly string _logFile;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a logger writing to %LOCALAPPDATA%\TracerX\&lt;program name&gt;.log.
        /// </summary>
        public Logger()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string name = entry != null ? entry.GetName().Name : "TracerX";
            _logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TracerX", name + ".log");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Logs an informational line.
        /// </summary>
        public void Info(params object[] messages)
        {
            Write("INFO", messages);
        }

        /// <summary>
        /// Logs an error line.
        /// </summary>
        public void Error(params object[] messages)
        {
            Write("ERROR", messages);
        }

        #endregion

        #region Private Methods

        private void Write(string level, object[] messages)
        {
            string text = string.Join(" ", (messages ?? new object[0]).Select(m => Convert.ToString(m)));
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + text + Environment.NewLine;
            lock (_sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_logFile));
                File.AppendAllText(_logFile, line);
            }
        }

        #endregion
    }
}
