namespace BridaNia.HubEdition.OSPTool
{

	using System;
	using System.Text.RegularExpressions;
	
	using BridaNia.RuntimeCommon;

	/// <summary>
	/// This class loads Message Resources and translates them into messages.
	/// 
	/// Note:
	/// This is an automatically generated file. 
	/// All changes will be lost if this file is regenerated.
	/// </summary>
	internal class MR {
		#region Private Members

		internal MR() {}

		static Regex _rwParams = new Regex("\\{([0-9]+)\\}", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
		

		#endregion

		#region Static Methods

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="messageId">Message Id</param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(string messageId) {
		   return GetMessage(null, messageId, null);
	   }

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="id">Message Id</param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(MessageId id) {
		   return GetMessage(null, id.ToString(), null);
	   }


	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="id">Message Enumeration</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format. 
	   /// </param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(MessageId id, params object[] args) {
		   return GetMessage(null, id.ToString(), args);
	   }

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="messageId">Message Id</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format. 
	   /// </param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(string messageId, params object[] args) {
		   return GetMessage(null, messageId, args);
	   }

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="culture">Culture Info</param>
	   /// <param name="id">Message Id</param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(System.Globalization.CultureInfo culture, MessageId id) {
		   return GetMessage(culture, id, null);
	   }

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="culture">Culture Info</param>
	   /// <param name="id">Message Enumeration</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format. 
	   /// </param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(System.Globalization.CultureInfo culture, MessageId id, params object[] args) {
		   return GetMessage(culture, id.ToString(), args);
	   }

	   /// <summary>
	   /// Get Message
	   /// </summary>
	   /// <param name="culture">Culture Info</param>
	   /// <param name="messageId">Message Id</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format.
	   /// </param>
	   /// <returns>HEMessage</returns>
	   public static HEMessage GetMessage(System.Globalization.CultureInfo culture, string messageId, params object[] args) {
		   HEMessage msg = new HEMessage();
		   string message = null;
		   string[] parts = null;
		   Exception exception = null;
		   string addInfo = "";
		   try {
			   try {
				   message = SR.GetString(culture, messageId, null);
				   if (!string.IsNullOrEmpty(message)) {
					   message = BridaNia.RuntimeCommon.StringUtils.ReplaceBranding(message);
				   }
				   // A null or empty resource makes Matches throw here; the catch below turns that
				   // into the "Error loading resources" result.
				   MatchCollection mc = _rwParams.Matches(message);
				   // Starts at -1 so a message with no placeholders needs zero arguments; for "{0}
				   // of {2}" the highest index is 2, so three arguments are expected.
				   int numParams = -1;
				   foreach (Match m in mc) {
					   int ss = int.Parse(m.Groups[1].Value);
					   if (numParams < ss) numParams = ss;
				   }
				   numParams++;
				   // Fewer arguments than placeholders would make string.Format throw, so
				   // unmatched placeholders are cut out of the text first.
				   if ((args == null && numParams > 0) || (args != null && args.Length < numParams)) {
					   //Dirty fix to prevent blowup if string expects more parameters than is sent.
					   addInfo = "\r\nThis message references more parameters than it receives.";
					   // Each removal shifts later matches left, so their stored indexes are
					   // corrected by the running total removed; for "{0} of {2}" with one
					   // argument, only "{2}" is dropped.
					   int totalRemoved = 0;
					   int argLength = args == null ? 0 : args.Length;
					   foreach (Match m in mc) {
						   if (int.Parse(m.Groups[1].Value) >= argLength) {
							   message = message.Remove(m.Index - totalRemoved, m.Length);
							   totalRemoved += m.Length;
						   }
					   }
				   } else if (args != null && args.Length > numParams) {
					   //Dirty fix to prevent blowup if string expects less parameters than is sent, in that case the last are ignored, and a warning is added.
					   addInfo = "\r\nThis message is receiving more parameters than it uses.";
				   }

				   // With no arguments the text is not formatted, so literal braces in a
				   // parameterless message stay as written.
				   if (args != null && args.Length > 0) {
					   message = string.Format(message, args);
				   }
			   } catch (Exception e) {
				   exception = e;
			   }

			   // Any failure while loading or formatting yields a message with an empty Id instead
			   // of throwing to the caller.
			   if (message == null || message.Length == 0 || exception != null) {
				   msg.Id = "";
				   msg.Message = "Error loading resources";
				   msg.Detail = "Unable to find string for message id '" + messageId + "'.";
				   if (exception != null) msg.Detail += "\r\n" + exception.ToString();
				   return msg;
			   }

			   try {
				   // At most eight fields; any '|' after the seventh separator stays inside the
				   // last field. The layout is Id|HelpRef|Type|Submitable|Message|Detail|ExtraInfo
				   // with an optional eighth field, which is never read.
				   parts = message.Split(new char[] { '|' }, 8);
			   } catch (Exception e) {
				   exception = e;
			   }

			   // Fewer than seven fields means the resource does not have the expected layout.
			   if (parts == null || parts.Length < 7 || parts.Length > 8 || exception != null) {
				   msg.Id = "";
				   msg.Message = "Error loading resources";
				   msg.Detail = "Unable to parse string for message id '" + messageId + "'.";
				   if (exception != null) msg.Detail += "\r\n" + exception.ToString();
				   return msg;
			   }

			   msg.Id = parts[0];
			   // Fields that fail to parse keep the HEMessage defaults; only Submitable falls back
			   // to true.
			   try { msg.HelpRef = int.Parse(parts[1]); } catch { }
			   try { msg.Type = (HEMessageType)Enum.Parse(typeof(HEMessageType), parts[2], true); } catch { }
			   try { msg.Submitable = Boolean.Parse(parts[3]); } catch { msg.Submitable = true; }
			   msg.Message = parts[4];
			   try { msg.Detail = MessageDefinition.UnescapeString(parts[5]); } catch { }
			   try { msg.ExtraInfo = parts[6]; } catch { }

			   // addInfo starts as an empty string, so this is always true; the argument-count
			   // note is appended only when one was set.
			   if (addInfo != null) {
				   if (msg.ExtraInfo != null)
					   msg.ExtraInfo += addInfo;
				   else
					   msg.ExtraInfo = addInfo;
			   }
		   } catch (Exception e) {
			   msg = new HEMessage();
			   msg.Id = "";
			   msg.Message = "Error creating message";
			   msg.Detail = "Unable to create message for message id '" + messageId + "'.";
			   // The exception wrapper is used so the returned message carries the original
			   // exception's details.
			   msg = new HEMessageException(msg, e).HEMessage;
		   }
		   return msg;
	   }

	   /// <summary>
	   /// Get a corresponding HE Message Exception
	   /// </summary>
	   /// <param name="id">Message Enumeration</param>
	   /// <returns>a HEMessageException base in the message</returns>
	   public static HEMessageException NewException(MessageId id) {
		   return NewException(null, id, null);
	   }

	   /// <summary>
	   /// Get a corresponding HE Message Exception
	   /// </summary>
	   /// <param name="id">Message Enumeration</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format. 
	   /// </param>
	   /// <returns>a HEMessageException base in the message</returns>
	   public static HEMessageException NewException(MessageId id, params object[] args) {
		   return NewException(null, id, args);
	   }


	   /// <summary>
	   /// Get a corresponding HE Message Exception
	   /// </summary>
	   /// <param name="cultureInfo">Culture Info</param>
	   /// <param name="id">Message Enumeration</param>
	   /// <returns>a HEMessageException base in the message</returns>
	   public static HEMessageException NewException(System.Globalization.CultureInfo cultureInfo, MessageId id) {
		   return NewException(cultureInfo, id, null);
	   }


	   /// <summary>
	   /// Get a corresponding HE Message Exception
	   /// </summary>
	   /// <param name="cultureInfo">Culture Info</param>
	   /// <param name="id">Message Enumeration</param>
	   /// <param name="args">
	   /// an System.Object array containing zero or more objects to format. 
	   /// </param>
	   /// <returns>a HEMessageException base in the message</returns>
	   public static HEMessageException NewException(System.Globalization.CultureInfo cultureInfo, MessageId id, params object[] args) {
		   // Builds the message first, so resource or format failures come back as the
		   // error-message text rather than throwing here.
		   return new HEMessageException(GetMessage(cultureInfo, id, args));
	   }
	   #endregion
   }
} 
