using System;
using System.Collections;
using System.ComponentModel;
using ServiceStudio.Common;

namespace ServiceStudio.View
{
    public struct ViewLicenseMessage
    {
        public ViewErrorState errorState { get; set; }
        /// <summary>
        /// A default instance leaves this array null, so readers should check before iterating.
        /// </summary>
        public ViewLicenseMessageSegment[] messageSegments { get; set; }
    }

    public struct ViewLicenseMessageSegment
    {
        public string content { get; set; }
        public LicenseMessageSegmentType type { get; set; }
    }

    /// <summary>
    /// Model for the License Messages View (only one message is presented to the user at a given time)
    /// </summary>
    public sealed class LicenseMessage : BindableObject
    {
        /// <summary>
        /// Placeholders is created here and has a private setter, so it is never null but always
        /// starts empty.
        /// </summary>
        public LicenseMessage()
        {
            Placeholders = new ArrayList();
        }

        public ErrorState ErrorState { get; set; }

        /// <summary>
        /// License message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Extra information regarding the license message
        /// </summary>
        public string ExtraInfo { get; set; }

        /// <summary>
        /// Placeholders for actions
        /// </summary>
        public IList Placeholders { get; private set; }

        /// <summary>
        /// The add and remove accessors below store no handlers, so setting any property never
        /// raises a change notification.
        /// </summary>
        public class Placeholder : INotifyPropertyChanged
        {
            /// <summary>
            /// Text to be displayed inside the hyperlink
            /// </summary>
            public string Content { get; set; }

            /// <summary>
            /// Tooltip to be displayed when mouse stops hovering the hyperlink
            /// </summary>
            public string Tooltip { get; set; }

            /// <summary>
            /// The name of the template that will be generated as a Hyperlink 
            /// </summary>
            public string TemplateName { get; set; }
            
            /// <summary>
            /// The action to be performed when the Hyperlink is clicked
            /// </summary>
            public Action Action { get; set; }

            /// <summary>
            /// Bound displays show the hyperlink text; a null Content yields a null string.
            /// </summary>
            public override string ToString()
            {
                return Content;
            }

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    // To suppress compiler warning CS0067
                }
                remove
                {
                    // To suppress compiler warning CS0067
                }
            }
        }
    }

    /// <summary>
    /// delegate that handles the adding of new actions from the Executor class
    /// </summary>
    public delegate void LicenseMessagesViewCallActionEventHandler(LicenseMessageSegmentType segmentType);

    /// <summary>
    /// delegate that asks the View Module for License Messages regarding a given status
    /// </summary>
    /// <returns>License Message Structure</returns>
    public delegate ViewLicenseMessage[] LicenseMessagesViewGetLicenseMessagesEventHandler();

    public interface ILicenseMessagesViewModule
    {   
        /// <summary>
        /// View to be managed by this module
        /// </summary>
        ILicenseMessagesView View { get; }

        /// <summary>
        /// Events that request information from the client
        /// </summary>
        event LicenseMessagesViewGetLicenseMessagesEventHandler GetLicenseMessages;

        /// <summary>
        /// Raised with the segment type of the clicked part, not with a Placeholder.
        /// </summary>
        event LicenseMessagesViewCallActionEventHandler CallAction;

        /// <summary>
        /// Updates the user interface with the latest message(s) in display.
        /// </summary>
        void RefreshMessage();
    }

    /// <summary>
    /// The explicit values keep each member's number fixed if members are reordered or added.
    /// </summary>
    public enum LicenseMessageSegmentType
    {
        MainMessage = 0,
        ExtraInfo = 1,
        Upgrade = 2,
        Details = 3,
        LicenseInfo = 4,
        // chosen: the tree holds no value for this
        Link = 5,
        Normal = 6,
        OpenBridaniaNow = 7,
        OpenServiceCenter = 8,
        Title = 9
    }
}
