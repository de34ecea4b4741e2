using System;
using System.IO;

namespace MyLogger
{
    /// <summary>
    /// Appends one time-stamped line a call to LogPath\FileName. A logger never throws: a line
    /// that cannot be written is dropped.
    /// </summary>
    public class cLogger
    {
        private string m_LogFile;
        private string m_AppName;
        private static readonly object oLock = new object();

        public cLogger(string logPath, string fileName, string appName)
        {
            m_LogFile = Path.Combine(logPath, fileName);
            m_AppName = appName;
        }

        public void WriteLog(string message, bool bVerbose = false)
        {
            try
            {
                lock (oLock)
                {
                    File.AppendAllText(m_LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}|{1}|{2}{3}", DateTime.Now, m_AppName, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }

        public void WriteLogException(string where, Exception ex, bool bVerbose = false)
        {
            WriteLog(string.Format("{0}{1}", where, ex));
        }

        /// <summary>
        /// The (message, false, true) calls bind here too: a message with no placeholders is
        /// written as it is, and one that does not format is written unformatted.
        /// </summary>
        public void WriteLogVerbose(string format, params object[] args)
        {
            try
            {
                WriteLog(string.Format(format, args));
            }
            catch (Exception)
            {
                WriteLog(format);
            }
        }
    }
}
