/*
 * Bindable data for one uploaded version of a module (version numbers, module info, uploader,
 * date, message, download and extension flags), plus a message wrapper that shows it. Every field
 * except Message is fixed by the constructor, and the display helpers compute their values on each
 * read. CommitMessage hands the info to its Message base and adds a ShowESpaceName toggle that
 * notifies only on change.
 */
using System;
using BridaNia.Communication.ServiceCenter;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    public class CommitMessageInfo : BindableObject, ICommandTarget
    {
        public CommitMessageInfo(int versionId, int version, BasicESpaceInfo eSpace, string eSpaceDescription, string uploaderUsername,
                string uploaderName, DateTime uploadDate, string message, bool canDownload, bool isExtension)
        {
            VersionId = versionId;
            Version = version;
            ESpace = eSpace;
            ESpaceDescription = eSpaceDescription;
            UploaderUsername = uploaderUsername;
            UploaderName = uploaderName;
            UploadDate = uploadDate;
            Message = message;
            CanDownload = canDownload;
            IsExtension = isExtension;
        }

        /// <summary>
        /// Dereferences ESpace, so it throws when the info was built with a null eSpace.
        /// </summary>
        public string ESpaceName => ESpace.Name;

        public int VersionId { get; private set; }

        public int Version { get; private set; }

        public BasicESpaceInfo ESpace { get; private set; }

        public string ESpaceDescription { get; private set; }

        public string UploaderUsername { get; private set; }

        public string UploaderName { get; private set; }

        public DateTime UploadDate { get; private set; }

        public string UploadDateAsString => DateTimeUtils.GetDateTimeString(UploadDate);

        public string Message { get; set; }

        public bool CanDownload { get; private set; }

        public bool IsExtension { get; private set; }

        /// <summary>
        /// Picks the extension icon or the general one by IsExtension, converting the resource path
        /// on each read.
        /// </summary>
        public Icon Icon => IsExtension ? "ServiceStudio.Framework/Images/Extension.ico".ToIcon() : "ServiceStudio.Common/Images/BridaNia.ico".ToIcon();

        /// <summary>
        /// Explicit implementation returning null, visible only through ICommandTarget.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace => null;
    }

    public class CommitMessage : Message<CommitMessageInfo>
    {
        private bool showESpaceName;        

        /// <summary>
        /// Passes an empty icon, nulls, false flags and empty strings to the base, with the info as
        /// the only real argument.
        /// </summary>
        public CommitMessage(CommitMessageInfo commitMessage) : base(Icon.Empty, null, null, null, false, false, commitMessage, false, false, "", "")
        {
        }

        public bool ShowESpaceName
        {
            get => showESpaceName;
            set
            {
                if (showESpaceName != value)
                {
                    showESpaceName = value;
                    Notify(this, msg => msg.ShowESpaceName);
                }
            }
        }
    }
}
