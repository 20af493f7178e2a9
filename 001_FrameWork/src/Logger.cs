using System;
using System.Collections.Generic;

namespace FrameWork
{
	/// <summary>
	/// Static log front: formats a message and hands it to every registered appender.
	/// </summary>
	public static class Logger
	{
		/// <summary>
		/// The appenders messages go to; none by default.
		/// </summary>
		public static readonly List<ILogAppender> Appenders = new List<ILogAppender>();

		public static void Debug(string _strTag, string _strFmt, params object[] _args) { Log(LogType.DEBUG, _strTag, _strFmt, _args); }

		public static void Info(string _strTag, string _strFmt, params object[] _args) { Log(LogType.INFO, _strTag, _strFmt, _args); }

		public static void Warn(string _strTag, string _strFmt, params object[] _args) { Log(LogType.WARN, _strTag, _strFmt, _args); }

		public static void Error(string _strTag, string _strFmt, params object[] _args) { Log(LogType.ERROR, _strTag, _strFmt, _args); }

		private static void Log(LogType _level, string _strTag, string _strFmt, object[] _args)
		{
			ILogAppender[] appenders;
			lock (Appenders)
			{
				if (Appenders.Count == 0)
					return;
				appenders = Appenders.ToArray();
			}
			string strMsg = _args == null || _args.Length == 0 ? _strFmt : String.Format(_strFmt, _args);
			foreach (ILogAppender appender in appenders)
				appender.Log(_level, _strTag, strMsg);
		}
	}
}
