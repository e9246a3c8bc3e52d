/*
 * Gated writer to a Windows event log. A caller registers the EventLog with SetEventLog and picks
 * a level in EventLogMode. Each WriteToEventLog overload fills in Warning and non-critical
 * defaults before reaching the four-argument version.
 */
namespace TorviVan
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

	#region Summary
	/// <summary>
	/// Summary description for AvEventLog.
	/// </summary>
	#endregion
	public class AvEventLog 
	{
		#region static methods
		public enum EventLogModes
		{
			Off = 0,
			Minimal = 1,
			Complete = 2
		}

		/// <summary>
		/// Starts Off, so nothing is written until a caller raises the mode, even when a log is
		/// registered.
		/// </summary>
		public static EventLogModes EventLogMode = EventLogModes.Off;

		public static void SetEventLog ( EventLog eventlog)
		{
			m_sEventLog = eventlog;
		}// SetEventLog (...)

		public static void WriteToEventLog(string Text)
		{
			WriteToEventLog(Text, EventLogEntryType.Warning, false);
		}// WriteToEventLog (...)

		public static void WriteToEventLog(string Text, bool Critical)
		{
			WriteToEventLog(Text, EventLogEntryType.Warning, Critical);
		}// WriteToEventLog (...)

		public static void WriteToEventLog(string Text, EventLogEntryType type)
		{
			WriteToEventLog(Text, type, false);
		}// WriteToEventLog (...)

		public static void WriteToEventLog(string Text, EventLogEntryType type, bool Critical)
		{
			if (m_sEventLog != null)
			{
				try
				{
					// Minimal writes only entries flagged Critical, Complete writes all of them,
					// and Off or any unlisted value writes nothing. Any exception thrown by
					// WriteEntry is swallowed.
					switch (EventLogMode)
					{
						default:
						case EventLogModes.Off:
							break;

						case EventLogModes.Minimal:
							if (Critical)
							{
								m_sEventLog.WriteEntry(Text, type);
							}
							break;

						case EventLogModes.Complete:
							m_sEventLog.WriteEntry(Text, type);
							break;
					}
				}
                catch (Exception  )
                {
				}
			}
		}
		#endregion

		protected static EventLog m_sEventLog = null;
	}
}
