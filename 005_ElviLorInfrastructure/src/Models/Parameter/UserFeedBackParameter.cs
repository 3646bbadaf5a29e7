/*
 * Carries one feedback submission: token, message text, contact info, and optional screenshot and
 * log attachments with their file names. The attachment contents cannot be assigned directly.
 * SetPrintScreen and SetLogData take raw bytes and store the string returned by
 * Utility.GetBase64TrimString. The file-name properties are separate plain setters, so they are
 * not tied to whether an attachment was set.
 */
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Models.Parameter
{
	public class UserFeedBackParameter
	{
		private string token;

		private string content;

		private string contractInfo;

		private string printScreenFileName;

		private string logDataFileName;

		private string printScreen;

		private string logData;

		public string Token
		{
			get
			{
				return token;
			}
			set
			{
				token = value;
			}
		}

		public string Content
		{
			get
			{
				return content;
			}
			set
			{
				content = value;
			}
		}

		public string ContractInfo
		{
			get
			{
				return contractInfo;
			}
			set
			{
				contractInfo = value;
			}
		}

		public string PrintScreenFileName
		{
			get
			{
				return printScreenFileName;
			}
			set
			{
				printScreenFileName = value;
			}
		}

		public string LogDataFileName
		{
			get
			{
				return logDataFileName;
			}
			set
			{
				logDataFileName = value;
			}
		}

		public string PrintScreen
		{
			get
			{
				return printScreen;
			}
			// Private so the stored screenshot text can only come from SetPrintScreen, in the form
			// that conversion produces.
			private set
			{
				printScreen = value;
			}
		}

		public string LogData
		{
			get
			{
				return logData;
			}
			// Private for the same reason as PrintScreen; only SetLogData writes it.
			private set
			{
				logData = value;
			}
		}

		public void SetPrintScreen(byte[] data)
		{
			PrintScreen = Utility.GetBase64TrimString(data);
		}

		/// <summary>
		/// Converts the raw log bytes in the same way as SetPrintScreen and replaces any earlier
		/// value.
		/// </summary>
		public void SetLogData(byte[] data)
		{
			LogData = Utility.GetBase64TrimString(data);
		}
	}
}
