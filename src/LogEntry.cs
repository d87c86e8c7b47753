/*
 * Pairs a message with a long time value; the constructor fills both through the properties, which
 * read and write the private fields unchanged.
 */
namespace Tardis
{
	internal class LogEntry
	{
		#region Constructor Methods

		public LogEntry(long timeIndex, string message)
		{
			TimeStamp = timeIndex;
			LogMessage = message;
		}

		#endregion

		#region Internal Definitions

		private long		timeStamp;
		private string	 	logMessage;
		#endregion

		#region Member Properties

		public long TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}
		
		public string LogMessage
		{
			get { return logMessage; }
			set { logMessage = value; }
		}

		#endregion


	}
}
