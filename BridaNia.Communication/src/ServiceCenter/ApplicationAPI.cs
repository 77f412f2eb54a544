/*
 * Data holders that carry application, module and public-element information for the ServiceCenter
 * client code. ApplicationAPI groups an application's modules as ApplicationModuleAPI entries, and
 * each module lists its PublicElement items. ApplicationInfo and ModuleInfo describe applications
 * and their module versions. The only logic here is copying, equality by key, hashing and the
 * conversion of ModuleVersion into the web-service client type, so every list field starts as null
 * until a caller assigns one.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.ServiceCenter
{
    /// <summary>
    /// Public surface of one application: its name and key, its modules and the hashes that
    /// describe its API and content. All members are plain get/set pairs, so nothing is validated
    /// and Modules is null until set.
    /// </summary>
    public sealed class ApplicationAPI
    {
        private string theName;
        private BridaNia.ObjectKeys.ObjectKey theKey;
        private List<ApplicationModuleAPI> theModules;
        private decimal theForgeBaseVersion;
        private bool theHasLocalChanges;
        /// <summary>
        /// Two separate hashes are kept, one for the API and one for the content; they are stored
        /// as given and never computed or compared here.
        /// </summary>
        private string theAPIHash;
        private string theContentHash;
        /// <summary>
        /// ApplicationKind is free text here, while ApplicationInfo keeps the same idea as a
        /// nullable SegmentationKind; these classes do not convert between the two.
        /// </summary>
        private string theApplicationKind;

        public string Name
        {
            get { return theName; }
            set { theName = value; }
        }


        public BridaNia.ObjectKeys.ObjectKey Key
        {
            get { return theKey; }
            set { theKey = value; }
        }

        public List<ApplicationModuleAPI> Modules
        {
            get { return theModules; }
            set { theModules = value; }
        }

        public decimal ForgeBaseVersion
        {
            get { return theForgeBaseVersion; }
            set { theForgeBaseVersion = value; }
        }

        public bool HasLocalChanges
        {
            get { return theHasLocalChanges; }
            set { theHasLocalChanges = value; }
        }

        public string APIHash
        {
            get { return theAPIHash; }
            set { theAPIHash = value; }
        }

        public string ContentHash
        {
            get { return theContentHash; }
            set { theContentHash = value; }
        }
        public string ApplicationKind
        {
            get { return theApplicationKind; }
            set { theApplicationKind = value; }
        }
    }

    /// <summary>
    /// One module inside an ApplicationAPI, identified by its UID and described by its kind and the
    /// elements it exposes.
    /// </summary>
    public sealed class ApplicationModuleAPI
    {
        private Guid theUID;
        private ModuleKind theKind;
        private List<PublicElement> thePublicElements;
        /// <summary>
        /// Backs the ESpaceType property; null means no segmentation kind was set for the module.
        /// </summary>
        private System.Nullable<BridaNia.MetaModel.Enumerations.SegmentationKind> theISpaceType;

        public Guid UID
        {
            get { return theUID; }
            set { theUID = value; }
        }

        public ModuleKind Kind
        {
            get { return theKind; }
            set { theKind = value; }
        }

        public List<PublicElement> PublicElements
        {
            get { return thePublicElements; }
            set { thePublicElements = value; }
        }
        public System.Nullable<BridaNia.MetaModel.Enumerations.SegmentationKind> ESpaceType
        {
            get { return theISpaceType; }
            set { theISpaceType = value; }
        }
    }

    /// <summary>
    /// A single exposed element, together with the module that produced it (name, kind, key) and
    /// its published production version id.
    /// </summary>
    public sealed class PublicElement
    {
        private string theName;
        private string theKind;
        private BridaNia.ObjectKeys.ObjectKey theKey;
        private string theProducerName;
        private ModuleKind theProducerKind;
        private BridaNia.ObjectKeys.ObjectKey theProducerKey;
        private int thePublishedProdVersionId;
        /// <summary>
        /// The compatibility and full signature hashes sit side by side; this class only stores
        /// them and sets no rule on how they relate.
        /// </summary>
        private string theCompatibilitySignatureHash;
        private string theFullSignatureHash;
        private string theDescription;
        /// <summary>
        /// Unlike in ApplicationModuleAPI, the segmentation kind here is not nullable, so an
        /// element that is never assigned one reads as the enum's default value.
        /// </summary>
        private BridaNia.MetaModel.Enumerations.SegmentationKind theESpaceKind;

        public string Name
        {
            get { return theName; }
            set { theName = value; }
        }


        public string Kind
        {
            get { return theKind; }
            set { theKind = value; }
        }

        public BridaNia.ObjectKeys.ObjectKey Key
        {
            get { return theKey; }
            set { theKey = value; }
        }

        public string ProducerName
        {
            get { return theProducerName; }
            set { theProducerName = value; }
        }

        public ModuleKind ProducerKind
        {
            get { return theProducerKind; }
            set { theProducerKind = value; }
        }

        public BridaNia.ObjectKeys.ObjectKey ProducerKey
        {
            get { return theProducerKey; }
            set { theProducerKey = value; }
        }

        public int PublishedProdVersionId
        {
            get { return thePublishedProdVersionId; }
            set { thePublishedProdVersionId = value; }
        }
        public string CompatibilitySignatureHash
        {
            get { return theCompatibilitySignatureHash; }
            set { theCompatibilitySignatureHash = value; }
        }
        public string FullSignatureHash
        {
            get { return theFullSignatureHash; }
            set { theFullSignatureHash = value; }
        }
        public string Description
        {
            get { return theDescription; }
            set { theDescription = value; }
        }
        public BridaNia.MetaModel.Enumerations.SegmentationKind ESpaceKind
        {
            get { return theESpaceKind; }
            set { theESpaceKind = value; }
        }
    }

    /// <summary>
    /// Descriptive and administrative data for one application, including its front-office and
    /// back-office module keys, icon bytes, module list and template key. Only Clone adds
    /// behaviour; every other member is a get/set pair.
    /// </summary>
    public sealed class ApplicationInfo
    {
        private string theName;
        private string theDescription;
        private BridaNia.ObjectKeys.ObjectKey theFrontOfficeEspaceKey;
        private string theFrontOfficeEspaceName;
        private BridaNia.ObjectKeys.ObjectKey theBackOfficeEspaceKey;
        private string theBackOfficeEspaceName;
        private byte[] theIcon;
        private BridaNia.ObjectKeys.ObjectKey theKey;
        private bool theHasFullControl;
        private List<ModuleInfo> theModules;
        private bool theIsActive;
        private bool theIsIsolated;
        private string theDatabaseName;
        private decimal theForgeBaseVersion;
        private bool theHasLocalChanges;
        /// <summary>
        /// Nullable, so an application with no recorded kind reads null rather than a default enum
        /// value.
        /// </summary>
        private System.Nullable<BridaNia.MetaModel.Enumerations.SegmentationKind> theApplicationKind;
        private BridaNia.ObjectKeys.ObjectKey theTemplateKey;
        /// <summary>
        /// Backs the PrimaryColor property even though the names differ.
        /// </summary>
        private string theThemeColor;

        public string Name
        {
            get { return theName; }
            set { theName = value; }
        }

        public string Description
        {
            get { return theDescription; }
            set { theDescription = value; }
        }

        public BridaNia.ObjectKeys.ObjectKey FrontOfficeEspaceKey
        {
            get { return theFrontOfficeEspaceKey; }
            set { theFrontOfficeEspaceKey = value; }
        }

        public string FrontOfficeEspaceName
        {
            get { return theFrontOfficeEspaceName; }
            set { theFrontOfficeEspaceName = value; }
        }

        public BridaNia.ObjectKeys.ObjectKey BackOfficeEspaceKey
        {
            get { return theBackOfficeEspaceKey; }
            set { theBackOfficeEspaceKey = value; }
        }
        public string BackOfficeEspaceName
        {
            get { return theBackOfficeEspaceName; }
            set { theBackOfficeEspaceName = value; }
        }

        public byte[] Icon
        {
            get { return theIcon; }
            set { theIcon = value; }
        }

        public BridaNia.ObjectKeys.ObjectKey Key
        {
            get { return theKey; }
            set { theKey = value; }
        }

        public bool HasFullControl
        {
            get { return theHasFullControl; }
            set { theHasFullControl = value; }
        }

        public List<ModuleInfo> Modules
        {
            get { return theModules; }
            set { theModules = value; }
        }

        public bool IsActive
        {
            get { return theIsActive; }
            set { theIsActive = value; }
        }

        public bool IsIsolated
        {
            get { return theIsIsolated; }
            set { theIsIsolated = value; }
        }

        public string DatabaseName
        {
            get { return theDatabaseName; }
            set { theDatabaseName = value; }
        }

        public decimal ForgeBaseVersion
        {
            get { return theForgeBaseVersion; }
            set { theForgeBaseVersion = value; }
        }

        public bool HasLocalChanges
        {
            get { return theHasLocalChanges; }
            set { theHasLocalChanges = value; }
        }

        public System.Nullable<BridaNia.MetaModel.Enumerations.SegmentationKind> ApplicationKind
        {
            get { return theApplicationKind; }
            set { theApplicationKind = value; }
        }
        public BridaNia.ObjectKeys.ObjectKey TemplateKey
        {
            get { return theTemplateKey; }
            set { theTemplateKey = value; }
        }
        public string PrimaryColor
        {
            get { return theThemeColor; }
            set { theThemeColor = value; }
        }

        /// <summary>
        /// Makes a shallow copy. Each property value is assigned straight across, so the new object
        /// and the original share the same Icon array and Modules list, and a change to either
        /// collection's contents shows through both. Replacing the array or list on one object
        /// leaves the other alone.
        /// </summary>
        public ApplicationInfo Clone()
        {
            return new ApplicationInfo()
            {
                Name = this.Name,
                Description = this.Description,
                FrontOfficeEspaceKey = this.FrontOfficeEspaceKey,
                FrontOfficeEspaceName = this.FrontOfficeEspaceName,
                BackOfficeEspaceKey = this.BackOfficeEspaceKey,
                BackOfficeEspaceName = this.BackOfficeEspaceName,
                Icon = this.Icon,
                Key = this.Key,
                HasFullControl = this.HasFullControl,
                Modules = this.Modules,
                IsActive = this.IsActive,
                IsIsolated = this.IsIsolated,
                DatabaseName = this.DatabaseName,
                ForgeBaseVersion = this.ForgeBaseVersion,
                HasLocalChanges = this.HasLocalChanges,
                ApplicationKind = this.ApplicationKind,
                TemplateKey = this.TemplateKey,
                PrimaryColor = this.PrimaryColor
            };
        }
    }

    /// <summary>
    /// Template description with a byte-array icon and an enum application kind, held in public
    /// fields. The TemplateManager class of the same name keeps these values as strings instead.
    /// </summary>
    public sealed class ApplicationTemplateInfo
    {
        public BridaNia.ObjectKeys.ObjectKey Key;
        public string Label;
        public string Description;
        public bool IsMobile;
        public byte[] Icon;
        public BridaNia.MetaModel.Enumerations.SegmentationKind ApplicationKind;
    }

    /// <summary>
    /// Build and debug status of an assembly: its hash, the hash of a build that was compiled but
    /// not deployed, and debugger details.
    /// </summary>
    public class AssemblyInfo
    {
        /// <summary>
        /// Marker for an assembly with no usable data: both hashes are the invalid hash and
        /// DebuggerVersion is -1. It is one shared static instance with public writable fields, so
        /// any write to it is seen by every holder of the reference.
        /// </summary>
        public static readonly AssemblyInfo Invalid = new AssemblyInfo()
        {
            Hash = BridaNia.FrameworkExtensions.Hash.InvalidHash,
            CompiledButNotDeployedHash = BridaNia.FrameworkExtensions.Hash.InvalidHash,
            DebuggerVersion = -1,
            InDebug = false,
        };
        public BridaNia.FrameworkExtensions.Hash Hash;
        public BridaNia.FrameworkExtensions.Hash CompiledButNotDeployedHash;
        public int DebuggerVersion;
        public bool InDebug;
    }

    /// <summary>
    /// Light identity record for a module: its id, name and key.
    /// </summary>
    public struct BasicESpaceInfo
    {
        public int Id;
        public string Name;
        public BridaNia.ObjectKeys.ObjectKey Key;

        public BasicESpaceInfo(int id, string name, BridaNia.ObjectKeys.ObjectKey key)
        {
            Id = id;
            Name = name;
            Key = key;
        }
        /// <summary>
        /// Equality looks only at Key. Two values with different Id or Name but the same Key are
        /// equal, and any object that is not a BasicESpaceInfo, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is BasicESpaceInfo ? ((BasicESpaceInfo)obj).Key == Key : false;
        }
        /// <summary>
        /// Hashes the Key alone, so values that Equals treats as equal get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Key.GetHashCode();
        }
    }

    /// <summary>
    /// Consumed amount and limit, both kept as strings, so no numeric comparison happens here.
    /// </summary>
    public sealed class LicensingFeatureInfo
    {
        private string theConsumed;
        private string theLimit;

        public string Consumed
        {
            get { return theConsumed; }
            set { theConsumed = value; }
        }

        public string Limit
        {
            get { return theLimit; }
            set { theLimit = value; }
        }
    }
    /// <summary>
    /// Metrics payload returned as a single string, alongside lists of month and week ids.
    /// </summary>
    public struct MetricsFetchResponse
    {
        public string Metrics;
        public int[] ListMonthIDs;
        public int[] ListWeekIDs;

        public MetricsFetchResponse(string metrics, int[] listMonthIDs, int[] listWeekIDs)
        {
            Metrics = metrics;
            ListMonthIDs = listMonthIDs;
            ListWeekIDs = listWeekIDs;
        }
    }

    /// <summary>
    /// Per-version description of a module: ids, upload details, kind, owning application and any
    /// messages attached to it. As a struct it is copied on assignment, but Messages is an array
    /// reference that all copies share.
    /// </summary>
    public struct ModuleInfo
    {
        public int Id;
        public int VersionId;
        public string Name;
        public string Description;
        public BridaNia.ObjectKeys.ObjectKey Key;
        public bool IsMultitenant;
        public bool IsActive;
        public DateTime UploadDate;
        public string UploaderUsername;
        public string UploaderName;
        public string UploaderEmail;
        public string UploaderSkypeName;
        public int Version;
        public string CommitMessage;
        public bool CanDownload;
        public ModuleKind Kind;
        public bool DefaultThemeIsMobile;
        public string ApplicationName;
        public BridaNia.ObjectKeys.ObjectKey ApplicationKey;
        /// <summary>
        /// The getter is marked readonly, so reading it from a readonly ModuleInfo does not force a
        /// defensive copy of the whole struct.
        /// </summary>
        public bool ApplicationIsIsolated { readonly get => theApplicationIsIsolated; set => theApplicationIsIsolated = value; }
        private bool theApplicationIsIsolated;
        public IMessage[] Messages;
        public BridaNia.MetaModel.Enumerations.SegmentationKind ESpaceKind;
    }

    /// <summary>
    /// Pairs a module key with an entity key; both fields are readonly and set only by the
    /// constructor.
    /// </summary>
    public struct ModuleKeyAndEntityKeyPair
    {
        public readonly BridaNia.ObjectKeys.ObjectKey ModuleKey;
        public readonly BridaNia.ObjectKeys.ObjectKey EntityKey;

        public ModuleKeyAndEntityKeyPair(BridaNia.ObjectKeys.ObjectKey moduleKey, BridaNia.ObjectKeys.ObjectKey entityKey)
        {
            ModuleKey = moduleKey;
            EntityKey = entityKey;
        }

        /// <summary>
        /// Combines the two key hashes with XOR, which ignores order. A pair and the same pair with
        /// its keys swapped hash alike, and a pair whose two hashes are equal, say 7 and 7, hashes
        /// to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ModuleKey.GetHashCode() ^ EntityKey.GetHashCode();
        }
    }

    /// <summary>
    /// A module version built in one of three ways: from a kind, an id and a binary; from an eSpace
    /// binary, optionally partial; or from an eSpace version id alone. The setters are private, so
    /// the constructor chosen fixes the contents.
    /// </summary>
    public class ModuleVersion
    {
        private ModuleKind theKind;
        private int theVersionId;
        private Byte[] theBinary;
        private bool theIsPartial;

        public ModuleVersion(ModuleKind kind, int versionId, Byte[] binary, bool isPartial)
        {
            this.Kind = kind;
            this.VersionId = versionId;
            this.Binary = binary;
            this.IsPartial = isPartial;
        }
        // Creates full eSpace version
        public ModuleVersion(Byte[] oml)
            : this(oml, false)
        {
        }
        // Can create Partial eSpace (Optimize deploy)
        public ModuleVersion(Byte[] oml, bool isPartial)
        {
            // VersionId stays at 0 here, because only the binary is known.
            this.Kind = ModuleKind.eSpace;
            this.Binary = oml;
            this.IsPartial = isPartial;
        }
        // Refresh eSpace Version
        public ModuleVersion(int eSpaceVersionId)
        {
            // No binary is set, so Binary stays null and IsPartial stays false; the version id
            // alone identifies the module.
            this.Kind = ModuleKind.eSpace;
            this.VersionId = eSpaceVersionId;
        }

        public ModuleKind Kind
        {
            get { return theKind; }
            private set { theKind = value; }
        }

        public int VersionId
        {
            get { return theVersionId; }
            private set { theVersionId = value; }
        }

        public byte[] Binary
        {
            get { return theBinary; }
            private set { theBinary = value; }
        }

        public bool IsPartial
        {
            get { return theIsPartial; }
            private set { theIsPartial = value; }
        }

        /// <summary>
        /// Maps to the web-service client type. Kind becomes its enum name through ToString, so
        /// ModuleKind.eSpace is sent as the text eSpace, and the same binary array is handed over
        /// without copying.
        /// </summary>
        internal WebServices.ServiceCenter.Client.ModuleVersion toWebServicesModuleVersion()
        {
            return new WebServices.ServiceCenter.Client.ModuleVersion
            {
                Kind = this.Kind.ToString(),
                Binary = this.Binary,
                IsPartial = this.IsPartial,
                VersionId = this.VersionId
            };
        }
    }
}
