namespace Torlalor.LorvoRix.Common.Logging
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Log levels. The parts name one level with several spellings; the names of one level share its value.
	/// </summary>
	public enum LoggingLevels
	{
		Debug = 0, DEBUG = Debug, Debugging = Debug, LOG_DEBUG = Debug, LoggingLevel_Debug = Debug, TRACE = Debug, VERBOSE = Debug,
		Console = Debug, DatabaseResultsData = Debug, E_NONPRODUCTION_DATA = Debug, Low = Debug, LEVEL_3 = Debug,

		Information = 1, INFO = Information, LogLevelInfo = Information, Normal = Information, E_NORMAL = Information, LOG = Information,
		RELEASE = Information, RELEASE_LOGGING_LEVEL = Information, MINIMAL_LOGGING = Information, LEVEL_2 = Information, Level_2 = Information,

		Warning = 2, WARNING = Warning, WARN = Warning, LogLevelWarning = Warning,

		Error = 3, ERROR = Error, kError = Error, LOG_ERROR = Error, LogError = Error, LEVEL_ERROR = Error, LoggingLevel_Error = Error,
		ERROR_LEVEL = Error, ERROR_LOG_LEVEL = Error, mpapiLogLevelError = Error, FAILURE = Error, LEVEL_1 = Error, HIGH = Error,
		Exception = Error, EXCEPTION = Error, ExceptionLevel = Error,

		Fatal = 4, FATAL = Fatal, FatalLevel = Fatal, enmFatal = Fatal, SEVERE = Fatal, CriticalIssue = Fatal
	}

	/// <summary>
	/// The log of the program: entries are kept in memory and appended to the log file by WriteLogToFile.
	/// </summary>
	public static class LoggingManager
	{
		/// <summary>The log file; set by the start. Without it the entries are only kept in memory.</summary>
		public static string LogFilePath { get; set; }

		public static class Logger
		{
			private static readonly List<string> m_Entries = new List<string>();

			public static void Log(LoggingLevels level, string message)
			{
				lock (m_Entries)
				{
					m_Entries.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}", DateTime.Now, level, message));
				}
			}

			public static void Log(LoggingLevels level, Exception exception)
			{
				Log(level, exception == null ? string.Empty : exception.ToString());
			}

			public static void Log(LoggingLevels level, Exception exception, string message)
			{
				Log(level, message + (exception == null ? string.Empty : " " + exception));
			}

			public static void WriteLogToFile()
			{
				lock (m_Entries)
				{
					if (string.IsNullOrEmpty(LogFilePath) || m_Entries.Count == 0)
					{
						return;
					}
					File.AppendAllLines(LogFilePath, m_Entries);
					m_Entries.Clear();
				}
			}
		}
	}
}
