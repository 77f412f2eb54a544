/*
 * Builds, once per type, the static tables through which a reference web flow's fifteen scalar
 * properties and three child collections are read, written and described. Each scalar property
 * gets a getter and setter delegate that touch its private backing field directly, a
 * PropertyMetadata holding its flags, and a descriptor that joins a PropertyType, a label, an
 * optional group and a default value to the public property or setter method. The three
 * collections get field delegates and a CollectionMetadata but no descriptor. The static
 * constructor fills these in a fixed sequence: scalar field delegates, scalar metadata, collection
 * delegates, collection metadata, then descriptors. Every field it assigns is static readonly, so
 * it can only be set there.
 */
namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : AbstractObject, BridaNia.Model.UI.IUIFlowSignature, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.IWebFlowSignature, ServiceStudio.Model.Interfaces.IPassiveTopLevelReferenceElement, ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IObjectWithWritableOriginalName, ServiceStudio.Model.Interfaces.IObjectWithOriginalName, ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IScreenFlow, ServiceStudio.Model.Interfaces.IReferenceWebFlow, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        // Getter delegates, one per backing field, each typed to its field's own type, so a caller
        // holding a ReferenceWebFlow gets the value with no cast and, for bool, DateTime and Guid,
        // no boxing. Each getter is paired by name with a setter delegate below. A new property
        // needs a field of each kind and both assignments in the static constructor, or the
        // readonly delegate stays null.
        private static readonly System.Func<ReferenceWebFlow, string> _nameGetter;
        private static readonly System.Func<ReferenceWebFlow, string> _descriptionGetter;
        private static readonly System.Func<ReferenceWebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates> _httpSecurityGetter;
        private static readonly System.Func<ReferenceWebFlow, bool> _integratedAuthenticationGetter;
        private static readonly System.Func<ReferenceWebFlow, bool> _internalAccessGetter;
        private static readonly System.Func<ReferenceWebFlow, string> _createdByGetter;
        private static readonly System.Func<ReferenceWebFlow, string> _lastModifiedByGetter;
        private static readonly System.Func<ReferenceWebFlow, System.DateTime> _lastModifiedDateGetter;
        private static readonly System.Func<ReferenceWebFlow, string> _lastMergedByGetter;
        private static readonly System.Func<ReferenceWebFlow, System.DateTime> _lastMergedDateGetter;
        private static readonly System.Func<ReferenceWebFlow, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter;
        private static readonly System.Func<ReferenceWebFlow, string> _originalNameGetter;
        private static readonly System.Func<ReferenceWebFlow, System.Guid> _fullSignatureHashGetter;
        private static readonly System.Func<ReferenceWebFlow, System.Guid> _compatibilitySignatureHashGetter;
        private static readonly System.Func<ReferenceWebFlow, AbstractModelFolder> _folderGetter;
        private static readonly System.Func<ReferenceWebFlow, ISSCollection<ReferenceWebScreen>> _referenceWebScreensGetter;
        private static readonly System.Func<ReferenceWebFlow, ISSCollection<ReferenceWebBlock>> _referenceWebBlocksGetter;
        private static readonly System.Func<ReferenceWebFlow, ReferenceFlowExceptionHandlingFlow> _flowExceptionHandlerGetter;
        // Setter delegates match the getters above one for one. They assign the backing field
        // directly and so skip whatever the public property or SetName does. The descriptors, not
        // these delegates, are what route edits through the public members.
        private static readonly System.Action<ReferenceWebFlow, string> _nameSetter;
        private static readonly System.Action<ReferenceWebFlow, string> _descriptionSetter;
        private static readonly System.Action<ReferenceWebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates> _httpSecuritySetter;
        private static readonly System.Action<ReferenceWebFlow, bool> _integratedAuthenticationSetter;
        private static readonly System.Action<ReferenceWebFlow, bool> _internalAccessSetter;
        private static readonly System.Action<ReferenceWebFlow, string> _createdBySetter;
        private static readonly System.Action<ReferenceWebFlow, string> _lastModifiedBySetter;
        private static readonly System.Action<ReferenceWebFlow, System.DateTime> _lastModifiedDateSetter;
        private static readonly System.Action<ReferenceWebFlow, string> _lastMergedBySetter;
        private static readonly System.Action<ReferenceWebFlow, System.DateTime> _lastMergedDateSetter;
        private static readonly System.Action<ReferenceWebFlow, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter;
        private static readonly System.Action<ReferenceWebFlow, string> _originalNameSetter;
        private static readonly System.Action<ReferenceWebFlow, System.Guid> _fullSignatureHashSetter;
        private static readonly System.Action<ReferenceWebFlow, System.Guid> _compatibilitySignatureHashSetter;
        private static readonly System.Action<ReferenceWebFlow, AbstractModelFolder> _folderSetter;
        private static readonly System.Action<ReferenceWebFlow, ISSCollection<ReferenceWebScreen>> _referenceWebScreensSetter;
        private static readonly System.Action<ReferenceWebFlow, ISSCollection<ReferenceWebBlock>> _referenceWebBlocksSetter;
        private static readonly System.Action<ReferenceWebFlow, ReferenceFlowExceptionHandlingFlow> _flowExceptionHandlerSetter;
        // One PropertyMetadata per scalar property, in the same order as the delegate fields. A
        // descriptor reaches its metadata only through a lambda that returns one of these fields,
        // so the two must name the same property or the pairing is wrong.
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly PropertyMetadata HTTPSecurityPropertyMetadata;
        public static readonly PropertyMetadata IntegratedAuthenticationPropertyMetadata;
        public static readonly PropertyMetadata InternalAccessPropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        // Only the three child collections use CollectionMetadata, and this class declares no
        // PropertyDescriptor for any of them.
        public static readonly CollectionMetadata ReferenceWebScreensCollectionMetadata;
        public static readonly CollectionMetadata ReferenceWebBlocksCollectionMetadata;
        public static readonly CollectionMetadata FlowExceptionHandlerCollectionMetadata;
        // The descriptor field types follow the value kind. Strings use StringPropertyDescriptor,
        // booleans BooleanPropertyDescriptor, dates DateTimePropertyDescriptor and the enum
        // EnumPropertyDescriptor. The folder uses ModelObjectPropertyDescriptor, while the
        // ObjectKey and the two Guid hashes use the plain generic PropertyDescriptor. Name and
        // Description each have a dedicated descriptor type.
        public static readonly PropertyDescriptors.NamePropertyDescriptor<ReferenceWebFlow> NamePropertyDescriptor;
        public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceWebFlow> DescriptionPropertyDescriptor;
        public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceWebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates> HTTPSecurityPropertyDescriptor;
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWebFlow> IntegratedAuthenticationPropertyDescriptor;
        public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWebFlow> InternalAccessPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow> CreatedByPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow> LastModifiedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceWebFlow> LastModifiedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow> LastMergedByPropertyDescriptor;
        public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ReferenceWebFlow> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, System.Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, System.Guid> CompatibilitySignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceWebFlow, AbstractModelFolder> FolderPropertyDescriptor;
        // Runs once per type, before first use: every static accessor, metadata and descriptor
        // below is ready before any ReferenceWebFlow instance reads or writes a property.
        static ReferenceWebFlow()
        {
            // Each lambda captures nothing and takes the instance as its parameter, so one
            // delegate serves every ReferenceWebFlow. For example, _nameGetter(flowA) returns
            // flowA._name and _nameGetter(flowB) returns flowB._name. Passing a null instance
            // throws NullReferenceException inside the lambda.
            _nameGetter = (obj) => obj._name;
            _nameSetter = (obj, val) => { obj._name = val; };

            _descriptionGetter = (obj) => obj._description;
            _descriptionSetter = (obj, val) => { obj._description = val; };

            // This field is read and written as HTTPSecurityWithCertificates, the same type the
            // HTTPSecurity descriptor is declared with, so values pass between them without
            // conversion.
            _httpSecurityGetter = (obj) => obj._httpSecurity;
            _httpSecuritySetter = (obj, val) => { obj._httpSecurity = val; };

            _integratedAuthenticationGetter = (obj) => obj._integratedAuthentication;
            _integratedAuthenticationSetter = (obj, val) => { obj._integratedAuthentication = val; };

            _internalAccessGetter = (obj) => obj._internalAccess;
            _internalAccessSetter = (obj, val) => { obj._internalAccess = val; };

            _createdByGetter = (obj) => obj._createdBy;
            _createdBySetter = (obj, val) => { obj._createdBy = val; };

            _lastModifiedByGetter = (obj) => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };

            // The two DateTime fields and the two Guid fields below are value types. Their getters
            // return copies, so the stored value changes only through a setter.
            _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };

            _lastMergedByGetter = (obj) => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };

            _lastMergedDateGetter = (obj) => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };

            // OriginalKey and OriginalName have their own backing fields, so writing _name through
            // _nameSetter leaves both unchanged.
            _originalKeyGetter = (obj) => obj._originalKey;
            _originalKeySetter = (obj, val) => { obj._originalKey = val; };

            _originalNameGetter = (obj) => obj._originalName;
            _originalNameSetter = (obj, val) => { obj._originalName = val; };

            _fullSignatureHashGetter = (obj) => obj._fullSignatureHash;
            _fullSignatureHashSetter = (obj, val) => { obj._fullSignatureHash = val; };

            _compatibilitySignatureHashGetter = (obj) => obj._compatibilitySignatureHash;
            _compatibilitySignatureHashSetter = (obj, val) => { obj._compatibilitySignatureHash = val; };

            // The folder delegates store and return the AbstractModelFolder reference itself. Two
            // flows given the same folder object therefore refer to one shared instance.
            _folderGetter = (obj) => obj._folder;
            _folderSetter = (obj, val) => { obj._folder = val; };





            // The metadata objects are created after the field accessors above but before the
            // descriptors below, because each descriptor captures a lambda that returns one of
            // these static fields.
            NamePropertyMetadata = new PropertyMetadata("Name","Name",true,string.Empty,false,false,false,false,false,true,true,false,false,false,false,true,false,false,null);
            // Description shares Name's third flag but differs from it in the fifth, ninth, tenth,
            // eleventh and sixteenth flags. Copying Name's pattern for a new text property would
            // not give that property Description's flags.
            DescriptionPropertyMetadata = new PropertyMetadata("Description","Description",true,string.Empty,true,false,false,false,true,false,false,false,false,false,false,false,false,false,null);
            // HTTPSecurity, IntegratedAuthentication, InternalAccess, FullSignatureHash and
            // CompatibilitySignatureHash pass an empty second argument where the other properties
            // repeat their own name. Keep that distinction when adding a property with the same
            // role.
            HTTPSecurityPropertyMetadata = new PropertyMetadata("HTTPSecurity","",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,false,null);
            // IntegratedAuthentication and InternalAccess carry exactly HTTPSecurity's flags, with
            // only the fifth set to true. The three entries differ only in their first argument.
            IntegratedAuthenticationPropertyMetadata = new PropertyMetadata("IntegratedAuthentication","",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,false,null);
            InternalAccessPropertyMetadata = new PropertyMetadata("InternalAccess","",false,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,false,null);
            // CreatedBy differs from the LastModified and LastMerged entries only in its third
            // flag (false here, true there). The audit fields otherwise share one flag pattern and
            // should change together.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy","CreatedBy",false,string.Empty,false,false,false,false,true,false,true,false,true,false,false,false,false,true,null);
            // LastModifiedBy, LastModifiedDate, LastMergedBy and LastMergedDate pass identical
            // arguments apart from their two names. A string property and a DateTime property
            // therefore get the same flags here, and only the descriptors tell the value types
            // apart.
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy","LastModifiedBy",true,string.Empty,false,false,false,false,true,false,true,false,true,false,false,false,false,true,null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate","LastModifiedDate",true,string.Empty,false,false,false,false,true,false,true,false,true,false,false,false,false,true,null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy","LastMergedBy",true,string.Empty,false,false,false,false,true,false,true,false,true,false,false,false,false,true,null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate","LastMergedDate",true,string.Empty,false,false,false,false,true,false,true,false,true,false,false,false,false,true,null);
            // OriginalKey and OriginalName are the only metadata entries with the twelfth flag
            // set. OriginalKey also sets the fifth and eighteenth flags, while OriginalName
            // instead shares the sixteenth flag with Name.
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey","OriginalKey",true,string.Empty,true,false,false,false,false,false,false,true,false,false,false,false,false,true,null);
            // Name and OriginalName are the only two entries with the sixteenth flag set to true.
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName","OriginalName",true,string.Empty,false,false,false,false,false,false,false,true,false,false,false,true,false,false,null);
            // The two hash entries match each other and set only the eleventh and eighteenth
            // flags. They share those two flags with the audit entries but lack the audit entries'
            // ninth and thirteenth.
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash","",false,string.Empty,false,false,false,false,false,false,true,false,false,false,false,false,false,true,null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash","",false,string.Empty,false,false,false,false,false,false,true,false,false,false,false,false,false,true,null);
            // Folder sets the third, fifth and eighteenth flags and no others. That is
            // OriginalKey's pattern without its twelfth flag.
            FolderPropertyMetadata = new PropertyMetadata("Folder","Folder",true,string.Empty,true,false,false,false,false,false,false,false,false,false,false,false,false,true,null);



        
            // The child-collection accessors are assigned before the collection metadata and
            // descriptors that follow, so all delegates exist before anything built after them can
            // reach a field.
            _referenceWebScreensGetter = (obj) => obj._referenceWebScreens;
            // The setter replaces the whole collection object held in _referenceWebScreens rather
            // than adding to it. A caller that kept the old collection still holds a reference
            // that is no longer the flow's.
            _referenceWebScreensSetter = (obj, val) => { obj._referenceWebScreens = val; };
        
            // The getter returns the ISSCollection reference stored in the field, so changes made
            // through it act on the flow's own collection object.
            _referenceWebBlocksGetter = (obj) => obj._referenceWebBlocks;
            _referenceWebBlocksSetter = (obj, val) => { obj._referenceWebBlocks = val; };
        
            // The exception handler is a single ReferenceFlowExceptionHandlingFlow, not an
            // ISSCollection. It is still described by a CollectionMetadata below rather than a
            // PropertyMetadata, which groups it with the two list-valued collections.
            _flowExceptionHandlerGetter = (obj) => obj._flowExceptionHandler;
            _flowExceptionHandlerSetter = (obj, val) => { obj._flowExceptionHandler = val; };
        




            // The numeric CollectionIndex values (90, 89, 378) are cast straight into the enum and
            // must match the indexes the rest of the model expects for these collections.
            // Reordering or renumbering them changes which collection a slot resolves to.
            ReferenceWebScreensCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceWebScreens,"WebScreens",true,false,false,false,true,true,false,null,"Interface",false,typeof(ReferenceWebScreen.Kind),false,false,false,true,false,true,false,false,false,false);
            // Screens and blocks pass identical flags and differ only in their CollectionIndex,
            // their string name and the Kind type given to typeof. Changing one of their shared
            // flags means changing both lines.
            ReferenceWebBlocksCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceWebBlocks,"WebBlocks",true,false,false,false,true,true,false,null,"Interface",false,typeof(ReferenceWebBlock.Kind),false,false,false,true,false,true,false,false,false,false);
            // The exception handler collection differs from the screen and block collections in
            // its third, fourth and twenty-first flags. A change to its multiplicity or behavior
            // belongs in those flags, not in the shared pattern of the other two.
            FlowExceptionHandlerCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.FlowExceptionHandler,"ExceptionHandler",true,false,true,true,true,true,false,null,"Interface",false,typeof(ReferenceFlowExceptionHandlingFlow.Kind),false,false,false,true,false,false,false,false,false,false);



            // Name is written through SetName rather than a plain property assignment, so any
            // checks or side effects in SetName also apply to edits made in the property editor.
            NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text,"Name","Name",null,null,false,false,false,true,true,false,false,(obj)=>null,null),(o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName(val));
            // Description is written through its property setter, not a method as Name is. It is
            // the only descriptor here with the LongText PropertyType, and the only one with the
            // ninth, tenth and eleventh info flags all true.
            DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LongText,"Description","Description",null,null,false,false,false,true,true,true,false,(obj)=>null,null),(o) => DescriptionPropertyMetadata, (obj) => obj.Description, (obj, val) => obj.Description = val);
            // The default here is read from the instance's HTTPSecurityDefaultValue rather than a
            // constant, so the value shown as default can differ between flows.
            HTTPSecurityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ReferenceWebFlow, BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum,"HTTPSecurity","HTTP Security",null,"Advanced",false,false,false,true,true,false,false,(obj)=>((ReferenceWebFlow)obj).HTTPSecurityDefaultValue,null),(o) => HTTPSecurityPropertyMetadata, (obj) => obj.HTTPSecurity, (obj, val) => obj.HTTPSecurity = val);
            // IntegratedAuthentication and InternalAccess default to false and appear in the
            // "Advanced" group next to HTTP Security. The label "Internal Access Only" is what
            // developers see, not the property name.
            IntegratedAuthenticationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean,"IntegratedAuthentication","Integrated Authentication",null,"Advanced",false,false,false,true,true,false,false,(obj)=>false,null),(o) => IntegratedAuthenticationPropertyMetadata, (obj) => obj.IntegratedAuthentication, (obj, val) => obj.IntegratedAuthentication = val);
            // Only the third argument, "Internal Access Only", is display text. The second
            // argument, "InternalAccess", matches the name given to
            // InternalAccessPropertyMetadata.
            InternalAccessPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean,"InternalAccess","Internal Access Only",null,"Advanced",false,false,false,true,true,false,false,(obj)=>false,null),(o) => InternalAccessPropertyMetadata, (obj) => obj.InternalAccess, (obj, val) => obj.InternalAccess = val);
            // The audit descriptors (CreatedBy through LastMergedDate) share one flag pattern that
            // differs from the editable entries above. The string variants pass a trailing false
            // that the DateTime variants do not take.
            CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,"CreatedBy","Created By",null,null,false,false,false,false,false,true,false,(obj)=>null,null),(o) => CreatedByPropertyMetadata, (obj) => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            // Like the other audit descriptors, LastModifiedBy uses its own PropertyType value
            // rather than Text. Its ninth to eleventh info flags (false, false, true) are the
            // reverse of Name's (true, true, false).
            LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,"LastModifiedBy","Last Modified By",null,null,false,false,false,false,false,true,false,(obj)=>null,null),(o) => LastModifiedByPropertyMetadata, (obj) => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            // The date defaults are default(DateTime), which is DateTime.MinValue (year 1,
            // midnight), not the current time.
            LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,"LastModifiedDate","Last Modified Date",null,null,false,false,false,false,false,true,false,(obj)=>default(System.DateTime),null),(o) => LastModifiedDatePropertyMetadata, (obj) => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            // The default comes from (obj)=>null, as it does for CreatedBy and LastModifiedBy. So
            // each audit string descriptor reports null as its default, even though the matching
            // metadata passes string.Empty as its fourth argument.
            LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,"LastMergedBy","Last Merged By",null,null,false,false,false,false,false,true,false,(obj)=>null,null),(o) => LastMergedByPropertyMetadata, (obj) => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            // LastMergedDate matches LastModifiedDate argument for argument, apart from its name,
            // label, PropertyType and the property it reads and writes.
            LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,"LastMergedDate","Last Merged Date",null,null,false,false,false,false,false,true,false,(obj)=>default(System.DateTime),null),(o) => LastMergedDatePropertyMetadata, (obj) => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            // OriginalKey is the only property typed as an ObjectKey, and the label shown for it
            // is the raw name "OriginalKey".
            OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, BridaNia.ObjectKeys.ObjectKey>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey,"OriginalKey","OriginalKey",null,null,false,false,false,false,false,false,false,(obj)=>null,null),(o) => OriginalKeyPropertyMetadata, (obj) => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);
            // OriginalName sets the ninth and tenth info flags as Name does. It is the only
            // StringPropertyDescriptor outside the audit group, and it also passes the trailing
            // false.
            OriginalNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceWebFlow>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.OriginalName,"OriginalName","Original Name",null,null,false,false,false,true,true,false,false,(obj)=>null,null),(o) => OriginalNamePropertyMetadata, (obj) => obj.OriginalName, (obj, val) => obj.OriginalName = val, false);
            // The two signature hashes default to default(Guid), the all-zero Guid, and are
            // labelled with their raw property names.
            FullSignatureHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, System.Guid>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid,"FullSignatureHash","FullSignatureHash",null,null,false,false,false,false,false,false,false,(obj)=>default(System.Guid),null),(o) => FullSignatureHashPropertyMetadata, (obj) => obj.FullSignatureHash, (obj, val) => obj.FullSignatureHash = val);
            // Both hash descriptors read and write through the public FullSignatureHash and
            // CompatibilitySignatureHash properties rather than the field delegates. Like
            // OriginalKey, they pass false in every info flag from the sixth to the twelfth.
            CompatibilitySignatureHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceWebFlow, System.Guid>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid,"CompatibilitySignatureHash","CompatibilitySignatureHash",null,null,false,false,false,false,false,false,false,(obj)=>default(System.Guid),null),(o) => CompatibilitySignatureHashPropertyMetadata, (obj) => obj.CompatibilitySignatureHash, (obj, val) => obj.CompatibilitySignatureHash = val);
            // Folder points to another model object (an AbstractModelFolder) rather than holding a
            // value, so setting it places the flow in a folder instead of copying data into it.
            FolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceWebFlow, AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ModelElement,"Folder","Folder",null,null,false,false,false,false,false,true,false,(obj)=>null,null),(o) => FolderPropertyMetadata, (obj) => obj.Folder, (obj, val) => obj.Folder = val);
            
        }
   }
}
