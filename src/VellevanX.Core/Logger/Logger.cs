/*
 * Wraps System.Diagnostics.EventLog.WriteEntry so callers can log a message or an exception under
 * an event source of their choosing, with optional event ID and category.
 */
using System;
using System.Diagnostics;

namespace VellevanX.Core.Logger
{
    public static class Logger
    {
        /// <summary>
        /// Writes entries to the system's event log under the event source it is given.
        /// </summary>
        public static class SystemEventLog
        {
            public static void WriteMessage(string source, string message, EventLogEntryType type, int eventID)
            {
                // Category 0 is used when the caller gives none.
                WriteMessage(source, message, type, eventID, 0);
            }

            public static void WriteMessage(string source, string message, EventLogEntryType type, int eventID, short category)
            {
                EventLog.WriteEntry(source, message, type, eventID, category);
            }

            public static void WriteException(string source, Exception ex, int eventID, short category)
            {
                // The full ToString() text, with type, message and stack trace, becomes one Error
                // entry.
                WriteMessage(source, ex.ToString(), EventLogEntryType.Error, eventID, category);
            }
        }
    }
}
