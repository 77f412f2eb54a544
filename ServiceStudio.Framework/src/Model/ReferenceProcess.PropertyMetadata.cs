/*
 * Holds the static per-property tables and the constructors of the process model object. For each
 * stored property there is a pair of field accessor delegates, a PropertyMetadata record and a
 * typed PropertyDescriptor. For each child list there is a pair of field accessor delegates and a
 * CollectionMetadata record. The descriptors read and write through the public properties, or
 * through SetName for the name, while the accessor delegates touch the backing fields directly.
 * Both constructors give the four child collections empty instances. The public constructor then
 * sets the name and original key under the write lock and ends with OnAfterInit.
 */
using System;
using System.Xml.Serialization;
using BridaNia.Model.Plugins;
using BridaNia.FrameworkExtensions;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Telemetry.Events;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using Variables = ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a Process pointed by a Process reference.
    /// </summary>
    public sealed partial class ReferenceProcess : AbstractObject,
        BridaNia.Model.Processes.IProcessSignature, Interfaces.IInputParametersProvider,
        ITopLevelReferenceElement, IUserVisibleReferenceElement, IObjectWithWritableOriginalName,
        IObjectWithDescription, ITopLevelReferenceElementParent, IObjectWithChangeTracking,
        IProcess, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithModelFolder, IReferer
    {
		/// <summary>
		/// Each getter/setter pair reads or assigns one backing field directly and skips the
		/// matching public property. Being static and non-capturing, one delegate instance serves
		/// every ReferenceProcess. A caller must pass a non-null obj, or the lambda throws
		/// NullReferenceException.
		/// </summary>
		private static readonly Func<ReferenceProcess, string> _nameGetter = (ReferenceProcess obj) => obj._name;
		private static readonly Action<ReferenceProcess, string> _nameSetter = (ReferenceProcess obj, string val) => obj._name = val;
		private static readonly Func<ReferenceProcess, string> _descriptionGetter = (ReferenceProcess obj) => obj._description;
		private static readonly Action<ReferenceProcess, string> _descriptionSetter = (ReferenceProcess obj, string val) => obj._description = val;
		private static readonly Func<ReferenceProcess, string> _labelGetter = (ReferenceProcess obj) => obj._label;
		private static readonly Action<ReferenceProcess, string> _labelSetter = (ReferenceProcess obj, string val) => obj._label = val;
		private static readonly Func<ReferenceProcess, bool> _exposeEntityGetter = (ReferenceProcess obj) => obj._exposeEntity;
		private static readonly Action<ReferenceProcess, bool> _exposeEntitySetter = (ReferenceProcess obj, bool val) => obj._exposeEntity = val;
		/// <summary>
		/// The image pair copies the array reference, not its bytes. Anything written through the
		/// returned array changes the value the object holds.
		/// </summary>
		private static readonly Func<ReferenceProcess, byte[]> _imageGetter = (ReferenceProcess obj) => obj._image;
		private static readonly Action<ReferenceProcess, byte[]> _imageSetter = (ReferenceProcess obj, byte[] val) => obj._image = val;
		private static readonly Func<ReferenceProcess, string> _createdByGetter = (ReferenceProcess obj) => obj._createdBy;
		private static readonly Action<ReferenceProcess, string> _createdBySetter = (ReferenceProcess obj, string val) => obj._createdBy = val;
		private static readonly Func<ReferenceProcess, string> _lastModifiedByGetter = (ReferenceProcess obj) => obj._lastModifiedBy;
		private static readonly Action<ReferenceProcess, string> _lastModifiedBySetter = (ReferenceProcess obj, string val) => obj._lastModifiedBy = val;
		/// <summary>
		/// The date pairs carry System.DateTime by value. An unset field reads as
		/// default(DateTime), the same value the date descriptors below return as their default.
		/// </summary>
		private static readonly Func<ReferenceProcess, System.DateTime> _lastModifiedDateGetter = (ReferenceProcess obj) => obj._lastModifiedDate;
		private static readonly Action<ReferenceProcess, System.DateTime> _lastModifiedDateSetter = (ReferenceProcess obj, System.DateTime val) => obj._lastModifiedDate = val;
		private static readonly Func<ReferenceProcess, string> _lastMergedByGetter = (ReferenceProcess obj) => obj._lastMergedBy;
		private static readonly Action<ReferenceProcess, string> _lastMergedBySetter = (ReferenceProcess obj, string val) => obj._lastMergedBy = val;
		private static readonly Func<ReferenceProcess, System.DateTime> _lastMergedDateGetter = (ReferenceProcess obj) => obj._lastMergedDate;
		private static readonly Action<ReferenceProcess, System.DateTime> _lastMergedDateSetter = (ReferenceProcess obj, System.DateTime val) => obj._lastMergedDate = val;
		/// <summary>
		/// The original key pair stores whatever ObjectKey it is handed, null included. The public
		/// constructor sets this value through the OriginalKey property instead.
		/// </summary>
		private static readonly Func<ReferenceProcess, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = (ReferenceProcess obj) => obj._originalKey;
		private static readonly Action<ReferenceProcess, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (ReferenceProcess obj, BridaNia.ObjectKeys.ObjectKey val) => obj._originalKey = val;
		private static readonly Func<ReferenceProcess, string> _originalNameGetter = (ReferenceProcess obj) => obj._originalName;
		private static readonly Action<ReferenceProcess, string> _originalNameSetter = (ReferenceProcess obj, string val) => obj._originalName = val;
		/// <summary>
		/// The two signature hash pairs carry Guid values. An unset hash reads as Guid.Empty, which
		/// matches the default lambda in the hash descriptors.
		/// </summary>
		private static readonly Func<ReferenceProcess, System.Guid> _fullSignatureHashGetter = (ReferenceProcess obj) => obj._fullSignatureHash;
		private static readonly Action<ReferenceProcess, System.Guid> _fullSignatureHashSetter = (ReferenceProcess obj, System.Guid val) => obj._fullSignatureHash = val;
		private static readonly Func<ReferenceProcess, System.Guid> _compatibilitySignatureHashGetter = (ReferenceProcess obj) => obj._compatibilitySignatureHash;
		private static readonly Action<ReferenceProcess, System.Guid> _compatibilitySignatureHashSetter = (ReferenceProcess obj, System.Guid val) => obj._compatibilitySignatureHash = val;
		/// <summary>
		/// The folder pair reads and writes the folder reference field with no checks of its own.
		/// </summary>
		private static readonly Func<ReferenceProcess, AbstractModelFolder> _folderGetter = (ReferenceProcess obj) => obj._folder;
		private static readonly Action<ReferenceProcess, AbstractModelFolder> _folderSetter = (ReferenceProcess obj, AbstractModelFolder val) => obj._folder = val;

        /// <summary>
        /// Each metadata record takes the property name, a second name string, a flag,
        /// String.Empty, a run of flags and a trailing null. The Name record repeats "Name" in both
        /// name slots and sets the third argument to true.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);

        /// <summary>
        /// Description and Label pass the same arguments except for one flag. Description sets the
        /// ninth argument to true, and Label leaves it false.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// ExposeEntity, Image and the two hash records pass an empty second name, where every
        /// other record repeats the property name. They also pass false as the third argument.
        /// </summary>
        public static readonly PropertyMetadata ExposeEntityPropertyMetadata = new PropertyMetadata("ExposeEntity", "", false, String.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, false, null);

        /// <summary>
        /// Image shares its flag pattern with the audit records below in its ninth and last
        /// boolean. Unlike them, it leaves the eleventh and thirteenth flags false.
        /// </summary>
        public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "", false, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// CreatedBy and the four LastModified/LastMerged records pass identical flag runs. The one
        /// difference is the third argument: false here and true for the other four.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// LastModifiedBy, LastModifiedDate, LastMergedBy and LastMergedDate use the same argument
        /// list apart from their names. A change to one usually belongs in all four.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// OriginalKey shares its twelfth flag being true with ExposeEntity. It differs from
        /// ExposeEntity in its second name, its third argument and its last boolean.
        /// </summary>
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, String.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);

        /// <summary>
        /// OriginalName uses the same flag run as Name. Both set the third argument and the
        /// sixteenth flag to true.
        /// </summary>
        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, String.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);

        /// <summary>
        /// FullSignatureHash and CompatibilitySignatureHash are identical apart from the property
        /// name.
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Folder sets the third and fifth arguments to true like OriginalKey. It differs from
        /// OriginalKey only in its second name and its twelfth flag.
        /// </summary>
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

		/// <summary>
		/// Child lists get the same direct field accessors as scalar properties. Inputs and outputs
		/// are typed as ISSSequence, while actions and activities are typed as ISSCollection.
		/// </summary>
		private static readonly Func<ReferenceProcess, ISSSequence<Variables.ReferenceProcessInput>> _inputParametersGetter = (ReferenceProcess obj) => obj._inputParameters;
		private static readonly Action<ReferenceProcess, ISSSequence<Variables.ReferenceProcessInput>> _inputParametersSetter = (ReferenceProcess obj, ISSSequence<Variables.ReferenceProcessInput> val) => obj._inputParameters = val;
		private static readonly Func<ReferenceProcess, ISSSequence<Variables.ReferenceProcessOutput>> _outputParametersGetter = (ReferenceProcess obj) => obj._outputParameters;
		private static readonly Action<ReferenceProcess, ISSSequence<Variables.ReferenceProcessOutput>> _outputParametersSetter = (ReferenceProcess obj, ISSSequence<Variables.ReferenceProcessOutput> val) => obj._outputParameters = val;
		private static readonly Func<ReferenceProcess, ISSCollection<AbstractProcessAction>> _processActionsGetter = (ReferenceProcess obj) => obj._processActions;
		private static readonly Action<ReferenceProcess, ISSCollection<AbstractProcessAction>> _processActionsSetter = (ReferenceProcess obj, ISSCollection<AbstractProcessAction> val) => obj._processActions = val;
		private static readonly Func<ReferenceProcess, ISSCollection<AbstractReferenceActivity>> _referenceActivitiesGetter = (ReferenceProcess obj) => obj._referenceActivities;
		private static readonly Action<ReferenceProcess, ISSCollection<AbstractReferenceActivity>> _referenceActivitiesSetter = (ReferenceProcess obj, ISSCollection<AbstractReferenceActivity> val) => obj._referenceActivities = val;

        /// <summary>
        /// InputParameters and OutputParameters differ only in the first flag after the kind type,
        /// which is false for inputs and true for outputs. Each passes its own Kind type.
        /// </summary>
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceProcessInput.Kind), false, false, false, true, false, true, false, false, false, false);

        public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.ReferenceProcessOutput.Kind), true, false, false, true, false, true, false, false, false, false);

        /// <summary>
        /// ProcessActions differs from the parameter lists in two places: its fifth argument and
        /// the sixth flag after the kind type are both false.
        /// </summary>
        public static readonly CollectionMetadata ProcessActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ProcessActions, "ProcessActions", false, false, false, false, true, true, false, null, "All", false, typeof(AbstractProcessActionKind), false, false, false, true, false, false, false, false, false, false);

        /// <summary>
        /// The field and accessors are named ReferenceActivities, but this record uses
        /// CollectionIndex.Activities and the name "Activities". It is the only collection whose
        /// first flag is true.
        /// </summary>
        public static readonly CollectionMetadata ReferenceActivitiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Activities, "Activities", true, false, false, false, true, true, false, null, "All", false, typeof(AbstractReferenceActivityKind), false, false, false, true, false, true, false, false, false, false);

        /// <summary>
        /// Forwards to the IParent constructor, using the Reference as its parent, so both public
        /// paths share one initialization sequence.
        /// </summary>
        public ReferenceProcess(Reference parent, String name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : this((IParent<ReferenceProcess>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// The base call reads parent.AsAbstractObject before the body runs. A null parent
        /// therefore throws before any field is set.
        /// </summary>
        public ReferenceProcess(ServiceStudio.Model.Interfaces.IParent<ReferenceProcess> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            // All four collections are assigned before any method call. SetName, the OriginalKey
            // setter and OnAfterInit therefore find empty instances rather than null ones.
            _inputParameters = Collections.EmptySequence<Variables.ReferenceProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ReferenceProcessOutput>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _referenceActivities = Collections.EmptyCollection<AbstractReferenceActivity>();
            // The name, the key and OnAfterInit all run while the write lock is held.
            EnterWriteLock();
            try
            {
                // The name goes through SetName, the same path the Name descriptor uses, rather
                // than through the raw field setter.
                SetName(name);
                OriginalKey = originalKey;
                // OnAfterInit runs last, so it sees both the name and the original key already
                // set.
                OnAfterInit();
            }
            finally
            {
                // The lock is released in finally, so a throw from SetName, the OriginalKey setter
                // or OnAfterInit cannot leave it held.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The private key-based constructor calls only base(key) and sets up fields. It sets no
        /// name or original key, takes no lock and does not call OnAfterInit.
        /// </summary>
        private ReferenceProcess(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            _inputParameters = Collections.EmptySequence<Variables.ReferenceProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ReferenceProcessOutput>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _referenceActivities = Collections.EmptyCollection<AbstractReferenceActivity>();
            // Only this constructor assigns icon, setting it to Icon.Empty. The public constructor
            // leaves icon to whatever SetName or OnAfterInit do.
            icon = Icon.Empty;
        }
		
		/// <summary>
		/// Each descriptor reaches its metadata through a lambda such as obj =&gt;
		/// NamePropertyMetadata. The metadata field is read when the lambda runs, not when the
		/// descriptor is built, so field order here does not matter. The Name setter calls SetName.
		/// </summary>
		public static readonly PropertyDescriptors.NamePropertyDescriptor<ReferenceProcess> NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null), obj => NamePropertyMetadata, obj => obj.Name, (ReferenceProcess obj, string val) => obj.SetName(val));

        /// <summary>
        /// Description and Label share one PropertyDescriptorInfo flag run. It differs from Name's
        /// run only in the sixth flag.
        /// </summary>
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceProcess> DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), obj => DescriptionPropertyMetadata, obj => obj.Description, (ReferenceProcess obj, string val) => obj.Description = val);

        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess> LabelPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Label, "Label", "Label", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), obj => LabelPropertyMetadata, obj => obj.Label, (ReferenceProcess obj, string val) => obj.Label = val, false);

        /// <summary>
        /// ExposeEntity displays as "Expose Process Entity" and returns false as its default.
        /// </summary>
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ReferenceProcess> ExposeEntityPropertyDescriptor = new PropertyDescriptors.BooleanPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ExposeEntity, "ExposeEntity", "Expose Process Entity", null, null, false, false, false, true, true, false, false, (IObject obj) => false, null), obj => ExposeEntityPropertyMetadata, obj => obj.ExposeEntity, (ReferenceProcess obj, bool val) => obj.ExposeEntity = val);

        /// <summary>
        /// Image displays as "Icon" and passes "Default Icon" and "Custom Icon" as two extra
        /// labels. Its flag run is the only one with the fourth flag true and the fifth false.
        /// </summary>
        public static readonly PropertyDescriptors.IconPropertyDescriptor<ReferenceProcess> ImagePropertyDescriptor = new PropertyDescriptors.IconPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, (IObject obj) => null, null), obj => ImagePropertyMetadata, obj => obj.Image, (ReferenceProcess obj, byte[] val) => obj.Image = val, "Default Icon", "Custom Icon");

        /// <summary>
        /// The five audit descriptors and Folder share a flag run in which only the sixth flag is
        /// true. For the dates, the default lambda returns default(DateTime); for the others it
        /// returns null.
        /// </summary>
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess> CreatedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null), obj => CreatedByPropertyMetadata, obj => obj.CreatedBy, (ReferenceProcess obj, string val) => obj.CreatedBy = val, false);

        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess> LastModifiedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null), obj => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (ReferenceProcess obj, string val) => obj.LastModifiedBy = val, false);

        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceProcess> LastModifiedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (IObject obj) => default(System.DateTime), null), obj => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (ReferenceProcess obj, System.DateTime val) => obj.LastModifiedDate = val);

        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess> LastMergedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null), obj => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (ReferenceProcess obj, string val) => obj.LastMergedBy = val, false);

        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceProcess> LastMergedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (IObject obj) => default(System.DateTime), null), obj => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (ReferenceProcess obj, System.DateTime val) => obj.LastMergedDate = val);

        /// <summary>
        /// OriginalKey and both hash descriptors set every PropertyDescriptorInfo flag to false.
        /// They keep the raw property name as the display text.
        /// </summary>
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceProcess, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceProcess, BridaNia.ObjectKeys.ObjectKey>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, (IObject obj) => null, null), obj => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (ReferenceProcess obj, BridaNia.ObjectKeys.ObjectKey val) => obj.OriginalKey = val);

        /// <summary>
        /// OriginalName shares Name's flag run. Its setter assigns the OriginalName property
        /// directly, not through SetName.
        /// </summary>
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess> OriginalNamePropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<ReferenceProcess>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null), obj => OriginalNamePropertyMetadata, obj => obj.OriginalName, (ReferenceProcess obj, string val) => obj.OriginalName = val, false);

        /// <summary>
        /// The hash descriptors return default(Guid), that is Guid.Empty, as their default. Their
        /// setters assign through the public properties.
        /// </summary>
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceProcess, System.Guid> FullSignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceProcess, System.Guid>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.FullSignatureHash, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, (IObject obj) => default(System.Guid), null), obj => FullSignatureHashPropertyMetadata, obj => obj.FullSignatureHash, (ReferenceProcess obj, System.Guid val) => obj.FullSignatureHash = val);

        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceProcess, System.Guid> CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptors.PropertyDescriptor<ReferenceProcess, System.Guid>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CompatibilitySignatureHash, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, (IObject obj) => default(System.Guid), null), obj => CompatibilitySignatureHashPropertyMetadata, obj => obj.CompatibilitySignatureHash, (ReferenceProcess obj, System.Guid val) => obj.CompatibilitySignatureHash = val);

        /// <summary>
        /// Folder uses ModelObjectPropertyDescriptor typed to AbstractModelFolder, and its default
        /// lambda returns null.
        /// </summary>
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceProcess, AbstractModelFolder> FolderPropertyDescriptor = new PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceProcess, AbstractModelFolder>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (IObject obj) => null, null), obj => FolderPropertyMetadata, obj => obj.Folder, (ReferenceProcess obj, AbstractModelFolder val) => obj.Folder = val);
    }
}
