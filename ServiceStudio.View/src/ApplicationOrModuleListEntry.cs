/*
 * Bindable row model for one application or module in a list, holding its identity key,
 * descriptive text, icons, module type and state, and installation progress. Most setters store
 * the value and call Notify so bound views refresh. Some notify only on an actual change, others
 * on every assignment, and the public owner fields and the auto-properties never notify. The
 * overlay image URL is rebuilt from the segmentation kind on each read and, once non-empty,
 * switches the overlay on. Equality and hashing rest only on Key, so entries with the same key
 * match in sets and lookups.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View
{
    public class ApplicationOrModuleListEntry : BindableObject
    {
        public enum Kind
        {
            Application,
            eSpace,
            Extension,
            // chosen: the tree holds no value for this
            ManuallyCreatedModule,
            ModuleFromMetadataResolver
        }

        private string name;
        private string databaseName;
        private string description;
        private decimal forgeBaseVersion;
        private bool isVisible;
        private SegmentationKind? segmentationKind;
        /// <summary>
        /// Starts as an empty string rather than null, so a first assignment of null still counts
        /// as a change and notifies.
        /// </summary>
        private string extraInfo = string.Empty;
        private string nameTag;

        // This is useful for grouping in the view, to have access to the owner of a given eSpace
        public string OwnerApplicationName;
        /// <summary>
        /// Plain public fields: writing them raises no change notification, so a view bound to them
        /// won't learn of later writes.
        /// </summary>
        public ObjectKey OwnerApplicationKey;
        public bool OwnerApplicationIsIsolated;

        private IEnumerable<InteractionItem> actions;
        private Icon icon;
        private ModuleType type;
        private Icon stateIcon;
        private ModuleState state;
        private string stateMessages;
        private double installationProgress;
        private bool isInstalling;
        private string imageOverlayURL;
        private bool showOverlayImage;
        private TimeSpan installationProgressDuration;
        private string status;

        private bool isInstalled;
        private bool isHome;
        private bool doAnimate;
        /// <summary>
        /// Holds DateTime.MinValue until InstallationStart is assigned; assigning the same value
        /// again notifies nothing.
        /// </summary>
        private DateTime installationStart = DateTime.MinValue;
        private ApplicationInfo applicationInfo;

        /// <summary>
        /// Assigns through the property setters, so each notifying setter already raises its
        /// notification during construction. forgeBaseVersion is -1 when the caller omits it, and
        /// every new entry starts with IsValid true.
        /// </summary>
        public ApplicationOrModuleListEntry(ObjectKey key, SegmentationKind? kind, string name, string description, Icon icon, bool isVisible, decimal forgeBaseVersion = -1)
        {
            // Checks the key before anything is stored, since Equals and GetHashCode depend on it.
            key.MustBeSet();

            Key = key;
            Name = name;
            Description = description;
            Icon = icon;
            IsValid = true;
            SegmentationKind = kind;
            ForgeBaseVersion = forgeBaseVersion;
            IsVisible = isVisible;
        }

        /// <summary>
        /// Unlike the change-guarded setters further down, Name notifies on every assignment, even
        /// an unchanged one; DatabaseName, Description, ForgeBaseVersion, IsVisible,
        /// SegmentationKind, NameTag, Actions and ApplicationInfo behave the same way.
        /// </summary>
        public string Name
        {
            get => name;
            set 
            { 
                name = value; 
                Notify(this, o => o.Name); 
            }
        }

        /// <summary>
        /// Plain auto-property, not linked in this class to the OwnerApplicationIsIsolated field
        /// and never notified.
        /// </summary>
        public bool IsIsolated { get; set; }

        public string DatabaseName
        {
            get => databaseName;
            set
            {
                databaseName = value;
                Notify(this, o => o.DatabaseName);
            }
        }

        public string Description
        {
            get => description;
            set 
            { 
                description = value; 
                Notify(this, o => o.Description); 
            }
        }

        public decimal ForgeBaseVersion
        {
            get => forgeBaseVersion;
            set
            {
                forgeBaseVersion = value;
                Notify(this, o => o.forgeBaseVersion);
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                Notify(this, o => o.isVisible);
            }
        }

        public ObjectKey Key { get; private set; }

        public string TryUrl { get; set; }

        public string PackageUrl { get; set; }

        public string FrontOfficeEspaceName { get; set; }

        public string BackOfficeEspaceName { get; set; }

        public int Generation { get; set; }

        /// <summary>
        /// Raises the notification for ImageOverlayURL, whose getter rebuilds the overlay URL from
        /// this kind, so a bound view rereads the URL and picks up the new image.
        /// </summary>
        public SegmentationKind? SegmentationKind
        {
            get { return segmentationKind; }
            set
            {
                segmentationKind = value;
                Notify(this, o => o.ImageOverlayURL);
            }
        }

        public Kind ItemKind { get; set; }

        public string NameTag
        {
            get => nameTag;
            set 
            { 
                nameTag = value; 
                Notify(this, o => o.NameTag); 
            }
        }

        public InteractionItem DefaultAction { get; set; }

        public IEnumerable<InteractionItem> Actions
        {
            get => actions;
            set 
            { 
                actions = value; 
                Notify(this, o => o.Actions); 
            }
        }

        public bool HasFullControl { get; set; }

        public Icon Icon
        {
            get => icon;
            set 
            {
                if (icon != value)
                {
                    icon = value;
                    Notify(this, o => o.Icon); 
                }
            }
        }

        public ModuleType Type
        {
            get => type;
            set 
            {
                if (type != value)
                {
                    type = value;
                    Notify(this, o => o.Type);
                }
            }
        }

        public Icon StateIcon
        {
            get => stateIcon;
            set 
            {
                if (stateIcon != value)
                {
                    stateIcon = value;
                    Notify(this, o => o.StateIcon);
                }
            }
        }

        public ModuleState State
        {
            get => state;
            set 
            {
                if (state != value)
                {
                    state = value;
                    Notify(this, o => o.State);
                }
            }
        }

        public string StateMessages
        {
            get => stateMessages;
            set 
            {
                if (stateMessages != value)
                {
                    stateMessages = value;
                    Notify(this, o => o.StateMessages);
                }
            }
        }

        /// <summary>
        /// A null Actions gives false without calling CountBiggerThan.
        /// </summary>
        public bool HasExtraOptions => Actions != null && Actions.CountBiggerThan(0);

        /// <summary>
        /// Read-only only when the user settings do not allow protected eSpaces and extensions for
        /// this key and Constants marks the key as a read-only eSpace; it is computed on every read
        /// and never notified.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return !Settings.Instance.AllowProtectedESpacesAndExtensions(Key) && Constants.IsReadonlyESpace(Key);
            }
        }

        public double InstallationProgress
        {
            get => installationProgress;
            set 
            {
                if (installationProgress != value)
                {
                    installationProgress = value;
                    Notify(this, o => o.InstallationProgress);
                }
            }
        }

        public bool IsInstalling
        {
            get => isInstalling;
            set 
            {
                if (isInstalling != value)
                {
                    isInstalling = value;
                    Notify(this, o => o.IsInstalling);
                }
            }
        }

        /// <summary>
        /// Reading has a side effect: with a segmentation kind present, the getter rebuilds the
        /// pack URI and pushes it through the setter, so the first read after a kind change
        /// notifies ImageOverlayURL and turns ShowOverlayImage on. The reread that follows finds
        /// the same string, and the setter's guard stops further notifications.
        /// </summary>
        public string ImageOverlayURL
        {
            get
            {
                if (segmentationKind.HasValue)
                {
                    // Example: a kind whose name is K yields .../Images/KOverlay.png in the
                    // ServiceStudio.ViewImplementation assembly; with no kind, the URL is returned
                    // as last set.
                    ImageOverlayURL = "pack://application:,,,/ServiceStudio.ViewImplementation;component/Images/" +
                                      segmentationKind.Value + "Overlay.png";
                }

                return imageOverlayURL;
            }
            set 
            {
                if (imageOverlayURL != value)
                {
                    imageOverlayURL = value;
                    Notify(this, o => o.ImageOverlayURL);

                    // Only a non-empty URL turns the overlay on; assigning null or an empty string
                    // leaves ShowOverlayImage as it was.
                    if (!value.IsNullOrEmpty())
                    {
                        ShowOverlayImage = true;
                    }
                }
            } 
        }

        public bool ShowOverlayImage
        {
            // Even with the flag set, the entry keyed by Constants.OthersApplicationKey never
            // shows an overlay; the stored flag is kept, and only the read is masked.
            get => showOverlayImage && (Key != Constants.OthersApplicationKey);
            set
            {
                if (showOverlayImage != value)
                {
                    showOverlayImage = value;
                    Notify(this, o => o.ShowOverlayImage);
                }
            }
        }

        /// <summary>
        /// Only AnimateInstallationProgress writes this, pairing a duration with each progress
        /// target.
        /// </summary>
        public TimeSpan InstallationProgressDuration
        {
            get => installationProgressDuration;
            private set
            {
                if (installationProgressDuration != value)
                {
                    installationProgressDuration = value;
                    Notify(this, o => o.InstallationProgressDuration);
                }
            }
        }

        public string Status
        {
            get => status;
            set
            {
                if (status != value)
                {
                    status = value;
                    Notify(this, o => o.Status);
                }
            } 
        }

        public string ExtraInfo
        {
            get => extraInfo;
            set
            {
                if (extraInfo != value)
                {
                    extraInfo = value;
                    Notify(this, o => o.ExtraInfo);
                }
            }
        }

        public DateTime InstallationStart
        {
            get => installationStart;
            set
            {
                if (installationStart != value)
                {
                    installationStart = value;
                    Notify(this, o => o.InstallationStart);
                }
            } 
        }

        public bool IsPublished { get; set; }

        /// <summary>
        /// The duration is set before the target progress, so its notification fires first and
        /// anything reacting to the progress change already reads the new duration. If the target
        /// equals the current progress, only the duration can change and no progress notification
        /// is raised.
        /// </summary>
        public void AnimateInstallationProgress(double targetProgress, TimeSpan duration)
        {
            InstallationProgressDuration = duration;
            InstallationProgress = targetProgress;
        }

        /// <summary>
        /// Two entries are equal when their keys match, whatever their names, state or progress.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ApplicationOrModuleListEntry other && other.Key == Key;
        }

        /// <summary>
        /// Hashes only Key, matching Equals; Key has a private setter assigned only in the
        /// constructor, so the hash stays stable for the entry's lifetime.
        /// </summary>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public bool IsInstalled
        {
            get => isInstalled;
            set
            {
                if (isInstalled != value)
                {
                    isInstalled = value;
                    Notify(this, o => o.IsInstalled);
                }
            }
        }

        /// <summary>
        /// Plain flag set to true by the constructor; nothing in this class clears it or notifies
        /// on change.
        /// </summary>
        public bool IsValid { get; set; }
        
        public bool IsHome
        {
            get => isHome;
            set
            {
                if (isHome != value)
                {
                    isHome = value;
                    Notify(this, o => o.IsHome);
                }
            }
        }

        public bool DoAnimate
        {
            get => doAnimate;
            set
            {
                if (doAnimate != value)
                {
                    doAnimate = value;
                    Notify(this, item => item.DoAnimate);
                }
            }
        }

        public ApplicationInfo ApplicationInfo
        {
            get => applicationInfo;
            set
            {
                applicationInfo = value;
                Notify(this, a => a.ApplicationInfo);
            }
        }
    }
}
