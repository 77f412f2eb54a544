/*
 * Wraps host-supplied delegates for wait dialogs, confirmations and messages, so plugins call
 * fixed methods instead of raw delegates. The constructor stores the five delegates without null
 * checks. Each method forwards its arguments to one of them.
 */
using System;

namespace ServiceStudio.PluginAPI.Commands
{
	public class Dialogs
	{
		/// <summary>
		/// Info is 0, Warning is 1 and Error is 2. ShowMessage sends any value other than Info or
		/// Warning to the error delegate, including undefined values cast to this enum.
		/// </summary>
		public enum MessageType
		{
			Info = 0,
			Warning,
			Error
		};

		private Action<string, Action> showWaitDialog;
		private Func<string, string, bool> showConfirmation;
		/// <summary>
		/// The last two strings carry the help reference and the extra information. The shorter
		/// ShowMessage overload passes null for both.
		/// </summary>
		private Action<string, string, string, string> showInfoMessage;
		private Action<string, string, string, string> showWarningMessage;
		private Action<string, string, string, string> showErrorMessage;

		public Dialogs(Action<string, Action> showWaitDialog, 
		               Func<string, string, bool> showConfirmation,
		               Action<string, string, string, string> showInfoMessage,
		               Action<string, string, string, string> showWarningMessage,
		               Action<string, string, string, string> showErrorMessage)
		{
			this.showWaitDialog = showWaitDialog;
			this.showConfirmation = showConfirmation;
			this.showInfoMessage = showInfoMessage;
			this.showWarningMessage = showWarningMessage;
			this.showErrorMessage = showErrorMessage;
		}

		public void ShowWaitDialog(string title, Action operation)
		{
			// The operation is handed to the host delegate together with the title, and that
			// delegate decides whether and when it runs.
			this.showWaitDialog(title, operation);
		}

		public bool ShowConfirmation(string title, string message)
		{
			return this.showConfirmation(title, message);
		}

		public void ShowMessage(string title, string message, MessageType type)
		{
			if (type == MessageType.Info)
            {
                this.showInfoMessage(title, message, null, null);

            }
            else if (type == MessageType.Warning)
            {
                this.showWarningMessage(title, message, null, null);
            }
            else
            {
                this.showErrorMessage(title, message, null, null);
            }
		}

        public void ShowMessage(string title, string message, string helpRef, string extraInfo, MessageType type)
        {
            if (type == MessageType.Info)
            {
                this.showInfoMessage(title, message, helpRef, extraInfo);

            }
            else if (type == MessageType.Warning)
            {
                this.showWarningMessage(title, message, helpRef, extraInfo);
            }
            else
            {
                this.showErrorMessage(title, message, helpRef, extraInfo);
            }
        }
	}
}
