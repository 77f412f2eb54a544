using System.Net.Mail;

using static BridaNia.RuntimeCommon.CollectionsExtensions;

namespace ServiceStudio.Common
{
	public static class EmailValidationHelper
	{
		[System.Diagnostics.DebuggerNonUserCode]
		public static bool IsValid(string text)
		{
			var splitParts = text?.Split('@');

			// Requires exactly one '@' and a '.' after it before any parsing, so "a@b" is rejected
			// here.
			if (text.IsNullOrEmpty() || splitParts.Length != 2 || (splitParts.Length > 1 && !splitParts[1].Contains(".")))
			{
				return false;
			}

			try
			{
				// This solution is being used here https://stackoverflow.com/a/1374644
				// According to one of the comments this is the most adequate way to validate an email
				var email = new MailAddress(text);
				// Any exception from the MailAddress constructor counts as an invalid address.
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
