using System;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        /// <summary>
        /// A Web content node
        /// </summary>
        /// <qualifier>visible</qualifier>
        public sealed partial class EmailScreen
        {
            /// <summary>
            /// Comment for the OnSend action. Contains link to documentation
            /// </summary>
            public static readonly Lazy<string> CreateSendEmailServerActionComment = new(() =>
            {
                // Built lazily, so the documentation link is read only the first time the text is
                // needed. Line breaks use the platform newline.
                return $"Fetch data for your email within this server action.{Environment.NewLine}" +
                 "You can pass the data to the email screen via input" +
                 $"{Environment.NewLine}parameters.{Environment.NewLine}" +
                 $"<a href=\"{HowToUseDataUri.Value.AbsoluteUri}\">{"Find out how to use data within an email."}</a>";
            });

            /// <summary>
            /// Comment for the OnSend with attachment action. Contains link to the documentation
            /// </summary>
            public static readonly Lazy<string> CreateSendEmailServerActionWithAttachmentComment = new(() =>
            {
                // The attachment text starts with the full base comment, followed by a blank line,
                // so the two stay consistent.
                return $"{CreateSendEmailServerActionComment.Value}{Environment.NewLine}{Environment.NewLine}" +
                $"You can also include attachments in your email within" +
                $"{Environment.NewLine}this server action. If this feature isn't available to you," +
                $"{Environment.NewLine}make sure your platform server version is up to date." +
                $"{Environment.NewLine}<a href=\"{HowToUseAttachmentsUri.Value.AbsoluteUri}\">{"Find out how to add attachments to an email."}</a>";
            });
        }
    }
}
