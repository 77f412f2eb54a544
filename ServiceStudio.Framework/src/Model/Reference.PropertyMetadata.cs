/*
 * Supplies shared static plumbing for every Reference. Delegate pairs read and write each private
 * backing field directly. PropertyMetadata and CollectionMetadata rows describe each scalar member
 * and each child member. Property descriptors join a display definition, a metadata row, and
 * get/set lambdas that work through the public properties. Because the raw field delegates skip
 * the properties and the descriptor setters go through them (or through SetName), the two paths
 * can differ in what runs on a write. Each descriptor reads its metadata through a lambda that
 * ignores the instance, so all Reference objects share one metadata object per member, and the
 * static field is only read when that lambda runs.
 */
namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject,
                                             BridaNia.Model.IReference,
                                             BridaNia.Model.IObject,
                                             BridaNia.Model.IObjectSignature,
                                             ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent,
                                             ServiceStudio.Model.Interfaces.IObject,
                                             ServiceStudio.Undo.ITrackableObject,
                                             ServiceStudio.Serialization.ISSSerializable,
                                             ServiceStudio.WeakReferences.IObjectWithIdentifier,
                                             ServiceStudio.Serialization.IXmlSerializable,
                                             ServiceStudio.Commands.ICommandTarget,
                                             ServiceStudio.Import.IImportTarget,
                                             ServiceStudio.CopyPaste.IPasteTarget,
                                             ServiceStudio.DragDrop.IDropTarget,
                                             ServiceStudio.DragDrop.IDraggableObject,
                                             ServiceStudio.PluginAPI.DragDrop.IDraggableType,
                                             ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
                                             ServiceStudio.Model.Interfaces.IObjectWithDescription,
                                             ServiceStudio.Model.Interfaces.IObjectWithExtendedActions,
                                             ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
                                             ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
                                             ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
                                             ServiceStudio.Model.Interfaces.IObjectWithJsModel,
                                             ServiceStudio.Model.Interfaces.IObjectWithJsModule,
                                             ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
                                             ServiceStudio.Model.Interfaces.IObjectWithJsController,
                                             ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
                                             ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
                                             ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
                                             ServiceStudio.Model.Interfaces.IReferedInScope,
                                             ServiceStudio.Model.Interfaces.IReferedByName,
                                             ServiceStudio.Model.Interfaces.IObjectWithWritableName,
                                             ServiceStudio.Model.Interfaces.IObjectWithEntities,
                                             ServiceStudio.Model.Interfaces.IObjectWithModelFolder,
                                             ServiceStudio.Model.Interfaces.IReferer
    {
        #region IObject members

        // Reads _name as stored, without going through the Name property, so no getter logic runs.
        // One delegate instance serves all Reference objects and takes the target as its argument;
        // a null target throws NullReferenceException when the field is read.
        public static readonly System.Func<ServiceStudio.Model.Reference, string> _nameGetter = (ServiceStudio.Model.Reference obj) => obj._name;
        // Assigns _name directly. NamePropertyDescriptor writes through SetName instead, so this
        // path skips whatever SetName does; callers that need those effects must use the
        // descriptor or SetName.
        public static readonly System.Action<ServiceStudio.Model.Reference, string> _nameSetter = (ServiceStudio.Model.Reference obj, string val) => obj._name = val;

        // Returns _description exactly as held; a null field comes back as null, because nothing
        // here substitutes the empty default text from DescriptionPropertyMetadata.
        public static readonly System.Func<ServiceStudio.Model.Reference, string> _descriptionGetter = (ServiceStudio.Model.Reference obj) => obj._description;
        // Writes the field directly, while DescriptionPropertyDescriptor assigns through the
        // Description property. Which of the two a caller uses decides whether property-side
        // effects happen.
        public static readonly System.Action<ServiceStudio.Model.Reference, string> _descriptionSetter = (ServiceStudio.Model.Reference obj, string val) => obj._description = val;


        #endregion


        #region ReferenceElement members

        // Returns the ObjectKey held in _referenceKey, with no lookup or resolution step between
        // the caller and the field.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.ObjectKeys.ObjectKey> _referenceKeyGetter = (ServiceStudio.Model.Reference obj) => obj._referenceKey;
        // Stores the given key as is, with no null check and no check against keys held by other
        // Reference objects.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.ObjectKeys.ObjectKey> _referenceKeySetter = (ServiceStudio.Model.Reference obj, BridaNia.ObjectKeys.ObjectKey val) => obj._referenceKey = val;

        // Reads the ReferenceKind enum field by value. A field that was never assigned reads as
        // the enum's zero value, which may differ from what ReferenceKindDefaultValue returns for
        // the descriptor.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.ReferenceKind> _referenceKindGetter = (ServiceStudio.Model.Reference obj) => obj._referenceKind;
        // Accepts any ReferenceKind value, including numbers outside the declared members, because
        // an enum field takes any value of its underlying type and nothing here validates it.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.ReferenceKind> _referenceKindSetter = (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.ReferenceKind val) => obj._referenceKind = val;

        // Reads the Guid in _referenceHash. The matching descriptor tags this member as
        // PropertyType.Binary even though the C# type is Guid, so code that switches on
        // PropertyType sees it as binary data.
        public static readonly System.Func<ServiceStudio.Model.Reference, System.Guid> _referenceHashGetter = (ServiceStudio.Model.Reference obj) => obj._referenceHash;
        // Guid is a struct, so the stored value is a copy and is independent of the caller's
        // variable after the assignment.
        public static readonly System.Action<ServiceStudio.Model.Reference, System.Guid> _referenceHashSetter = (ServiceStudio.Model.Reference obj, System.Guid val) => obj._referenceHash = val;

        // Returns the stored byte array reference, not a copy, so a caller that modifies the
        // returned array modifies the icon held by this Reference.
        public static readonly System.Func<ServiceStudio.Model.Reference, byte[]> _imageGetter = (ServiceStudio.Model.Reference obj) => obj._image;
        // Keeps the caller's array reference; later edits to that array appear in the Reference. A
        // null argument is stored as null.
        public static readonly System.Action<ServiceStudio.Model.Reference, byte[]> _imageSetter = (ServiceStudio.Model.Reference obj, byte[] val) => obj._image = val;
        #endregion


        // Reads _jQueryVersion directly. JQueryVersionPropertyMetadata holds its default as the
        // text "JQueryVersion.JQuery142", a member name in string form rather than an enum value.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.RuntimeCommon.JQueryVersion> _jQueryVersionGetter = (ServiceStudio.Model.Reference obj) => obj._jQueryVersion;
        // Direct field write. JQueryVersionPropertyDescriptor instead assigns through the
        // JQueryVersion property.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.RuntimeCommon.JQueryVersion> _jQueryVersionSetter = (ServiceStudio.Model.Reference obj, BridaNia.RuntimeCommon.JQueryVersion val) => obj._jQueryVersion = val;

        // _espaceType and _referenceType both hold SegmentationKind values but are separate fields
        // with separate metadata and descriptors; this getter reads only the first.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> _espaceTypeGetter = (ServiceStudio.Model.Reference obj) => obj._espaceType;
        // Writing here leaves _referenceType untouched; these delegates do not keep the two
        // SegmentationKind fields in step.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> _espaceTypeSetter = (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.SegmentationKind val) => obj._espaceType = val;

        // Reads _referenceType. Its metadata row carries the default text
        // "SegmentationKind.Unknown", whereas EspaceType's row has empty default text.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> _referenceTypeGetter = (ServiceStudio.Model.Reference obj) => obj._referenceType;
        // Direct write of the second SegmentationKind field; _espaceType is not affected.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> _referenceTypeSetter = (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.SegmentationKind val) => obj._referenceType = val;

        // An unassigned bool field reads false, which is the same constant that
        // IsMobilePluginPropertyDescriptor's default lambda returns.
        public static readonly System.Func<ServiceStudio.Model.Reference, bool> _isMobilePluginGetter = (ServiceStudio.Model.Reference obj) => obj._isMobilePlugin;
        // Stores the flag directly, bypassing the IsMobilePlugin property that the descriptor
        // setter uses.
        public static readonly System.Action<ServiceStudio.Model.Reference, bool> _isMobilePluginSetter = (ServiceStudio.Model.Reference obj, bool val) => obj._isMobilePlugin = val;

        // Reads the CreatedByTool enum field. Its descriptor is the only one here whose
        // PropertyDescriptorInfo receives a model feature (ModelFeatures.ReferenceCreatedByTool)
        // instead of null.
        public static readonly System.Func<ServiceStudio.Model.Reference, BridaNia.Model.Implementation.Enumerations.CreatedByTool> _createdByToolGetter = (ServiceStudio.Model.Reference obj) => obj._createdByTool;
        // Writes the enum field without consulting that model feature; any gating tied to the
        // feature applies only to callers that check it.
        public static readonly System.Action<ServiceStudio.Model.Reference, BridaNia.Model.Implementation.Enumerations.CreatedByTool> _createdByToolSetter = (ServiceStudio.Model.Reference obj, BridaNia.Model.Implementation.Enumerations.CreatedByTool val) => obj._createdByTool = val;

        // Reads the CreatedBy string. Its metadata row matches the LastModifiedBy row in every
        // argument except the third, which is false here and true there.
        public static readonly System.Func<ServiceStudio.Model.Reference, string> _createdByGetter = (ServiceStudio.Model.Reference obj) => obj._createdBy;
        // Stores the text as given, including null or empty strings, since no normalisation
        // happens on this path.
        public static readonly System.Action<ServiceStudio.Model.Reference, string> _createdBySetter = (ServiceStudio.Model.Reference obj, string val) => obj._createdBy = val;

        // Reads the LastModifiedBy string as held, with no default substituted for null.
        public static readonly System.Func<ServiceStudio.Model.Reference, string> _lastModifiedByGetter = (ServiceStudio.Model.Reference obj) => obj._lastModifiedBy;
        // Direct write; the descriptor counterpart assigns through the LastModifiedBy property
        // instead.
        public static readonly System.Action<ServiceStudio.Model.Reference, string> _lastModifiedBySetter = (ServiceStudio.Model.Reference obj, string val) => obj._lastModifiedBy = val;

        // DateTime is a struct, so the caller gets a copy. An unset field equals
        // default(DateTime), the same value the descriptor's default lambda returns.
        public static readonly System.Func<ServiceStudio.Model.Reference, System.DateTime> _lastModifiedDateGetter = (ServiceStudio.Model.Reference obj) => obj._lastModifiedDate;
        // Stores the value without adjusting or checking its Kind; whatever DateTimeKind the
        // caller passes is kept.
        public static readonly System.Action<ServiceStudio.Model.Reference, System.DateTime> _lastModifiedDateSetter = (ServiceStudio.Model.Reference obj, System.DateTime val) => obj._lastModifiedDate = val;

        // Reads the LastMergedBy string directly from its field.
        public static readonly System.Func<ServiceStudio.Model.Reference, string> _lastMergedByGetter = (ServiceStudio.Model.Reference obj) => obj._lastMergedBy;
        // Writes the LastMergedBy field directly, bypassing the property.
        public static readonly System.Action<ServiceStudio.Model.Reference, string> _lastMergedBySetter = (ServiceStudio.Model.Reference obj, string val) => obj._lastMergedBy = val;

        // Returns a copy of the stored DateTime; default(DateTime) if never set.
        public static readonly System.Func<ServiceStudio.Model.Reference, System.DateTime> _lastMergedDateGetter = (ServiceStudio.Model.Reference obj) => obj._lastMergedDate;
        // Stores the DateTime as given, bypassing the LastMergedDate property.
        public static readonly System.Action<ServiceStudio.Model.Reference, System.DateTime> _lastMergedDateSetter = (ServiceStudio.Model.Reference obj, System.DateTime val) => obj._lastMergedDate = val;

        // Returns the AbstractModelFolder object held by this Reference, which may be null; the
        // descriptor's default lambda also yields null.
        public static readonly System.Func<ServiceStudio.Model.Reference, ServiceStudio.Model.AbstractModelFolder> _folderGetter = (ServiceStudio.Model.Reference obj) => obj._folder;
        // Only this field changes. Nothing in this lambda touches the folder object itself, so any
        // bookkeeping on the folder side must be done by the caller.
        public static readonly System.Action<ServiceStudio.Model.Reference, ServiceStudio.Model.AbstractModelFolder> _folderSetter = (ServiceStudio.Model.Reference obj, ServiceStudio.Model.AbstractModelFolder val) => obj._folder = val;


        #region Properties

        // The first argument comes from nameof, so a rename of Name updates it, while the second
        // is the literal "Name" and would not change. Among these scalar rows, Name's is the only
        // one with true in the tenth and sixteenth positions.
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(nameof(Name), "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        // Description's row sets the fifth and ninth positions to true and keeps the empty default
        // text; the same fifth flag is true for ReferenceKey, EspaceType, ReferenceType,
        // IsMobilePlugin and Folder.
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(nameof(Description), "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        // Both the first and second arguments use nameof here, so both strings follow a rename of
        // ReferenceKey. The flags set are the third, fifth and eighteenth, the same pattern as
        // FolderPropertyMetadata.
        public static readonly PropertyMetadata ReferenceKeyPropertyMetadata = new PropertyMetadata(nameof(ReferenceKey), nameof(ReferenceKey), true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        // Same as the ReferenceKey row except the fifth position is false, so the two differ in
        // exactly one flag.
        public static readonly PropertyMetadata ReferenceKindPropertyMetadata = new PropertyMetadata(nameof(ReferenceKind), nameof(ReferenceKind), true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        // The label is an empty string, not null, and the third position is false, while the
        // thirteenth and eighteenth are true. The thirteenth is otherwise set only on the four
        // audit rows and CreatedBy.
        public static readonly PropertyMetadata ReferenceHashPropertyMetadata = new PropertyMetadata(nameof(ReferenceHash), string.Empty, false, string.Empty, false, false, false, false, false, false, false, false, true, false, false, false, false, true, null);
        // The second argument "Icon" differs from the property name Image; ImagePropertyDescriptor
        // also displays "Icon", so the two stay consistent only by hand.
        public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata(nameof(Image), "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        // The default is stored as text naming an enum member. A compiler rename of that member
        // would not update this literal, so the two must be kept in sync manually, together with
        // JQueryVersionDefaultValue used by the descriptor.
        public static readonly PropertyMetadata JQueryVersionPropertyMetadata = new PropertyMetadata(nameof(JQueryVersion), "JQueryVersion", false, "JQueryVersion.JQuery142", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        // The label is an empty string. The third flag is false and the fifth and eighteenth are
        // true, as for ReferenceKey apart from the third.
        public static readonly PropertyMetadata EspaceTypePropertyMetadata = new PropertyMetadata(nameof(EspaceType), string.Empty, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        // The same fifth flag as EspaceType, but the eighteenth is false and the default text is
        // the literal "SegmentationKind.Unknown", which the compiler does not tie to the enum.
        public static readonly PropertyMetadata ReferenceTypePropertyMetadata = new PropertyMetadata(nameof(ReferenceType), string.Empty, false, "SegmentationKind.Unknown", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        // The label is null here, whereas some other rows use an empty string; code that reads
        // labels has to treat both cases.
        public static readonly PropertyMetadata IsMobilePluginPropertyMetadata = new PropertyMetadata(nameof(IsMobilePlugin), null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        // Like IsMobilePlugin, the label is null, but only the eighteenth flag is set, matching
        // ReferenceKind's pattern apart from the third and fifth positions.
        public static readonly PropertyMetadata CreatedByToolPropertyMetadata = new PropertyMetadata(nameof(CreatedByTool), null, false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        // The ninth, eleventh, thirteenth and eighteenth positions are true. This set is shared by
        // all five authorship rows; CreatedBy alone has false in the third position.
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(nameof(CreatedBy), nameof(CreatedBy), false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // Identical to CreatedByPropertyMetadata apart from the third argument, which is true.
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(nameof(LastModifiedBy), nameof(LastModifiedBy), true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // The same flag set as LastModifiedBy, although the value type is DateTime rather than
        // string; the default text is still empty.
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(nameof(LastModifiedDate), nameof(LastModifiedDate), true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // The same flag set as the other audit rows with true in the third position.
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(nameof(LastMergedBy), nameof(LastMergedBy), true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // Matches LastMergedBy and LastModifiedDate exactly; changing one audit row without the
        // others would make these members behave differently.
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(nameof(LastMergedDate), nameof(LastMergedDate), true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        // Carries exactly the flags of ReferenceKeyPropertyMetadata (third, fifth and eighteenth),
        // with both name strings from nameof.
        public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(nameof(Folder), nameof(Folder), true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        // Writes through SetName rather than assigning Name, unlike the other descriptors, which
        // use property setters. The default lambda returns null cast as Reference, so the default
        // for this string property is null rather than empty text. The metadata lambda ignores its
        // argument and returns the shared static row.
        public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.Reference> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => NamePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.Name, (ServiceStudio.Model.Reference obj, string val) => obj.SetName(val));
        // Uses PropertyType.Description and sets the eleventh PropertyDescriptorInfo flag to true,
        // as the audit and Folder descriptors do, while Name has false there; the ninth and tenth
        // flags match Name's.
        public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<ServiceStudio.Model.Reference> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => DescriptionPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.Description, (ServiceStudio.Model.Reference obj, string val) => obj.Description = val);
        // A plain generic PropertyDescriptor with all seven PropertyDescriptorInfo flags false.
        // Its default lambda returns null, so no default key is ever produced.
        public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.ObjectKeys.ObjectKey> ReferenceKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.ObjectKeys.ObjectKey>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey, "ReferenceKey", "ReferenceKey", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => ReferenceKeyPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.ReferenceKey, (ServiceStudio.Model.Reference obj, BridaNia.ObjectKeys.ObjectKey val) => obj.ReferenceKey = val);
        // The default lambda casts its IObject argument to Reference and reads
        // ReferenceKindDefaultValue, so the default is computed per instance. Passing any
        // non-Reference object throws InvalidCastException.
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.ReferenceKind> ReferenceKindPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.ReferenceKind>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationSingle, "ReferenceKind", "ReferenceKind", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ServiceStudio.Model.Reference)obj).ReferenceKindDefaultValue, null),
            (ServiceStudio.Model.Reference o) => ReferenceKindPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.ReferenceKind, (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.ReferenceKind val) => obj.ReferenceKind = val);
        // Tagged PropertyType.Binary although the value is a Guid. The default lambda returns
        // default(Guid) without looking at the instance.
        public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ServiceStudio.Model.Reference, System.Guid> ReferenceHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ServiceStudio.Model.Reference, System.Guid>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Binary, "ReferenceHash", "ReferenceHash", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(System.Guid), null),
            (ServiceStudio.Model.Reference o) => ReferenceHashPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.ReferenceHash, (ServiceStudio.Model.Reference obj, System.Guid val) => obj.ReferenceHash = val);
        // IconPropertyDescriptor takes two extra strings after the setter, "Default Icon" and
        // "Custom Icon". The internal name stays "Image" while the display name is "Icon".
        public static readonly ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<ServiceStudio.Model.Reference> ImagePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.IconPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => ImagePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.Image, (ServiceStudio.Model.Reference obj, byte[] val) => obj.Image = val, "Default Icon", "Custom Icon");
        // The display name is "jQuery Version". The default comes from the instance's
        // JQueryVersionDefaultValue, while the metadata row separately stores default text, so two
        // places hold a default for this member.
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.RuntimeCommon.JQueryVersion> JQueryVersionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.RuntimeCommon.JQueryVersion>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationSingle, "JQueryVersion", "jQuery Version", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ServiceStudio.Model.Reference)obj).JQueryVersionDefaultValue, null),
            (ServiceStudio.Model.Reference o) => JQueryVersionPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.JQueryVersion, (ServiceStudio.Model.Reference obj, BridaNia.RuntimeCommon.JQueryVersion val) => obj.JQueryVersion = val);
        // All seven flags are false, matching ReferenceKey and ReferenceKind. The default comes
        // from EspaceTypeDefaultValue on the cast instance.
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> EspaceTypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationSingle, "EspaceType", "EspaceType", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ServiceStudio.Model.Reference)obj).EspaceTypeDefaultValue, null),
            (ServiceStudio.Model.Reference o) => EspaceTypePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.EspaceType, (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.SegmentationKind val) => obj.EspaceType = val);
        // The display name "Module Type" differs from the internal name. This is the only
        // descriptor here with the ninth flag true and the tenth false. Its default comes from
        // ReferenceTypeDefaultValue, not from the metadata's "SegmentationKind.Unknown" text.
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind> ReferenceTypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.MetaModel.Enumerations.SegmentationKind>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationSingle, "ReferenceType", "Module Type", null, null, false, false, false, true, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ServiceStudio.Model.Reference)obj).ReferenceTypeDefaultValue, null),
            (ServiceStudio.Model.Reference o) => ReferenceTypePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.ReferenceType, (ServiceStudio.Model.Reference obj, BridaNia.MetaModel.Enumerations.SegmentationKind val) => obj.ReferenceType = val);
        // The default lambda returns the constant false and never touches its argument, so unlike
        // the enum descriptors it cannot throw on a wrong object type.
        public static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ServiceStudio.Model.Reference> IsMobilePluginPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsMobilePlugin", "Is Mobile Plugin", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => false, null),
            (ServiceStudio.Model.Reference o) => IsMobilePluginPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.IsMobilePlugin, (ServiceStudio.Model.Reference obj, bool val) => obj.IsMobilePlugin = val);
        // The last PropertyDescriptorInfo argument is ModelFeatures.ReferenceCreatedByTool, where
        // every other descriptor in this file passes null.
        public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.Model.Implementation.Enumerations.CreatedByTool> CreatedByToolPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.Reference, BridaNia.Model.Implementation.Enumerations.CreatedByTool>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumerationSingle, "CreatedByTool", "CreatedByTool", null, null, false, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => ((ServiceStudio.Model.Reference)obj).CreatedByToolDefaultValue, ServiceStudio.ModelFeatures.ModelFeatures.ReferenceCreatedByTool),
            (ServiceStudio.Model.Reference o) => CreatedByToolPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.CreatedByTool, (ServiceStudio.Model.Reference obj, BridaNia.Model.Implementation.Enumerations.CreatedByTool val) => obj.CreatedByTool = val);
        // Uses PropertyType.CreatedBy and passes a trailing false to StringPropertyDescriptor
        // after the setter. The eleventh flag is true, as for the other audit descriptors.
        public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference> CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => CreatedByPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.CreatedBy, (ServiceStudio.Model.Reference obj, string val) => obj.CreatedBy = val, false);
        // Shaped like CreatedByPropertyDescriptor, including the trailing false, but with
        // PropertyType.LastModifiedBy and its own metadata row.
        public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference> LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => LastModifiedByPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.LastModifiedBy, (ServiceStudio.Model.Reference obj, string val) => obj.LastModifiedBy = val, false);
        // DateTimePropertyDescriptor takes no trailing argument after the setter. The default
        // lambda yields default(DateTime), which equals an unset field.
        public static readonly ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ServiceStudio.Model.Reference> LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(System.DateTime), null),
            (ServiceStudio.Model.Reference o) => LastModifiedDatePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.LastModifiedDate, (ServiceStudio.Model.Reference obj, System.DateTime val) => obj.LastModifiedDate = val);
        // The same shape as the other string audit descriptors, with PropertyType.LastMergedBy and
        // the trailing false.
        public static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference> LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => LastMergedByPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.LastMergedBy, (ServiceStudio.Model.Reference obj, string val) => obj.LastMergedBy = val, false);
        // Mirrors LastModifiedDatePropertyDescriptor, with PropertyType.LastMergedDate and a
        // default(DateTime) default.
        public static readonly ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ServiceStudio.Model.Reference> LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ServiceStudio.Model.Reference>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(System.DateTime), null),
            (ServiceStudio.Model.Reference o) => LastMergedDatePropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.LastMergedDate, (ServiceStudio.Model.Reference obj, System.DateTime val) => obj.LastMergedDate = val);
        // ModelObjectPropertyDescriptor over AbstractModelFolder, tagged PropertyType.Reference,
        // with the eleventh flag true and a null default.
        public static readonly ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<ServiceStudio.Model.Reference, ServiceStudio.Model.AbstractModelFolder> FolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<ServiceStudio.Model.Reference, ServiceStudio.Model.AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => (ServiceStudio.Model.Reference)null, null),
            (ServiceStudio.Model.Reference o) => FolderPropertyMetadata,
            (ServiceStudio.Model.Reference obj) => obj.Folder, (ServiceStudio.Model.Reference obj, ServiceStudio.Model.AbstractModelFolder val) => obj.Folder = val);

        #endregion


        #region Collections

        // Returns the ISSCollection object itself, so adding or removing items through it changes
        // this Reference's children directly.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceProcess>> _referenceProcessesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceProcesses;
        // Replaces the whole collection object; references to the old collection held elsewhere
        // keep pointing to it and no longer reflect this Reference.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceProcess>> _referenceProcessesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceProcess> val) => obj._referenceProcesses = val;

        // Holds ReferenceWebFlow items from ServiceStudio.Model. A separate field below holds the
        // NewRuntime type of the same name.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceWebFlow>> _referenceWebFlowsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceWebFlows;
        // Swaps in a new collection for the ServiceStudio.Model web flows without touching
        // _referenceNRWebFlows.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceWebFlow>> _referenceWebFlowsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceWebFlow> val) => obj._referenceWebFlows = val;

        // Holds ServiceStudio.Model.NewRuntime.ReferenceWebFlow items, a different element type
        // from _referenceWebFlows even though the class names match.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceWebFlow>> _referenceNRWebFlowsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceNRWebFlows;
        // Writes only the NewRuntime web-flow collection field.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceWebFlow>> _referenceNRWebFlowsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceWebFlow> val) => obj._referenceNRWebFlows = val;

        // Reads the collection of ReferenceAction items; its metadata labels them "Server
        // Actions".
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceAction>> _referenceActionsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceActions;
        // Replaces the ReferenceAction collection field directly.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceAction>> _referenceActionsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceAction> val) => obj._referenceActions = val;

        // Reads the ReferenceServiceAPIMethod collection, which the metadata row names
        // "ServiceActions" rather than anything based on the type name.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceServiceAPIMethod>> _referenceServiceAPIMethodsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceServiceAPIMethods;
        // Direct write of the service API method collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceServiceAPIMethod>> _referenceServiceAPIMethodsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceServiceAPIMethod> val) => obj._referenceServiceAPIMethods = val;

        // Reads the ReferenceClientAction collection, grouped under "Logic" with the server and
        // service actions.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceClientAction>> _referenceClientActionsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceClientActions;
        // Direct write of the client action collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceClientAction>> _referenceClientActionsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceClientAction> val) => obj._referenceClientActions = val;

        // Returns the live ReferenceEntity collection; edits to it change this Reference directly.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceEntity>> _referenceEntitiesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceEntities;
        // Direct write of the entity collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceEntity>> _referenceEntitiesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceEntity> val) => obj._referenceEntities = val;

        // Returns the live ReferenceStructure collection.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceStructure>> _referenceStructuresGetter = (ServiceStudio.Model.Reference obj) => obj._referenceStructures;
        // Direct write of the structure collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceStructure>> _referenceStructuresSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceStructure> val) => obj._referenceStructures = val;

        // Returns the ReferenceRole collection, which its metadata places under "Logic" rather
        // than "Data".
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceRole>> _referenceRolesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceRoles;
        // Direct write of the role collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceRole>> _referenceRolesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceRole> val) => obj._referenceRoles = val;

        // Returns the ReferenceImage collection. It is unrelated to the single byte-array icon
        // held in _image.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceImage>> _referenceImagesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceImages;
        // Direct write of the image collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceImage>> _referenceImagesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceImage> val) => obj._referenceImages = val;

        // Returns a single ReferenceExtensionContent object rather than an ISSCollection, yet it
        // still has a CollectionMetadata row; it may be null.
        public static readonly System.Func<ServiceStudio.Model.Reference, ServiceStudio.Model.ReferenceExtensionContent> _referenceExtensionContentGetter = (ServiceStudio.Model.Reference obj) => obj._referenceExtensionContent;
        // Assigns one child object, not a collection, so any previous content object is simply
        // dropped from this field.
        public static readonly System.Action<ServiceStudio.Model.Reference, ServiceStudio.Model.ReferenceExtensionContent> _referenceExtensionContentSetter = (ServiceStudio.Model.Reference obj, ServiceStudio.Model.ReferenceExtensionContent val) => obj._referenceExtensionContent = val;

        // Holds the ServiceStudio.Model ReferenceTheme items. The field below holds the NewRuntime
        // theme type under the same serialised name.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceTheme>> _referenceThemesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceThemes;
        // Writes only the ServiceStudio.Model theme collection; _nrReferenceThemes is not touched.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceTheme>> _referenceThemesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceTheme> val) => obj._referenceThemes = val;

        // Holds NewRuntime.ReferenceTheme items, kept apart from _referenceThemes by field,
        // collection index and Kind type.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme>> _nrReferenceThemesGetter = (ServiceStudio.Model.Reference obj) => obj._nrReferenceThemes;
        // Direct write of the NewRuntime theme collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme>> _nrReferenceThemesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.NewRuntime.ReferenceTheme> val) => obj._nrReferenceThemes = val;

        // Returns the live ReferenceScript collection.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceScript>> _referenceScriptsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceScripts;
        // Direct write of the script collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceScript>> _referenceScriptsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceScript> val) => obj._referenceScripts = val;

        // Returns the ReferenceResource collection, which its metadata groups under "Data".
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceResource>> _referenceResourcesGetter = (ServiceStudio.Model.Reference obj) => obj._referenceResources;
        // Direct write of the resource collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceResource>> _referenceResourcesSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceResource> val) => obj._referenceResources = val;

        // Returns a single ReferenceSentinel object. Like the extension content, it is a lone
        // child described by a CollectionMetadata row.
        public static readonly System.Func<ServiceStudio.Model.Reference, ServiceStudio.Model.ReferenceSentinel> _sentinelGetter = (ServiceStudio.Model.Reference obj) => obj._sentinel;
        // Replaces the sentinel child reference directly.
        public static readonly System.Action<ServiceStudio.Model.Reference, ServiceStudio.Model.ReferenceSentinel> _sentinelSetter = (ServiceStudio.Model.Reference obj, ServiceStudio.Model.ReferenceSentinel val) => obj._sentinel = val;

        // Holds ReferenceModelFolder items. Individual members point at an AbstractModelFolder
        // through the separate _folder field.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceModelFolder>> _referenceFoldersGetter = (ServiceStudio.Model.Reference obj) => obj._referenceFolders;
        // Direct write of the folder collection field.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceModelFolder>> _referenceFoldersSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceModelFolder> val) => obj._referenceFolders = val;

        // Returns the ReferenceDatabaseView collection, named "Views" in its metadata.
        public static readonly System.Func<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceDatabaseView>> _referenceDatabaseViewsGetter = (ServiceStudio.Model.Reference obj) => obj._referenceDatabaseViews;
        // Direct write of the database view collection.
        public static readonly System.Action<ServiceStudio.Model.Reference, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceDatabaseView>> _referenceDatabaseViewsSetter = (ServiceStudio.Model.Reference obj, global::ServiceStudio.Model.ISSCollection<ServiceStudio.Model.ReferenceDatabaseView> val) => obj._referenceDatabaseViews = val;


        #region CollectionMetadatas

        // The positional pattern here (true in the third, seventh, eighth and seventeenth
        // positions) is shared by every collection row except ExtensionContent, Sentinel and
        // Folders. Label and group are both "Processes".
        public static readonly CollectionMetadata ReferenceProcessesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses, "Processes", true, false, false, false, true, true, false, "Processes", "Processes", false, typeof(ServiceStudio.Model.ReferenceProcess.Kind), false, false, false, true, false, false, false, false, false, false);
        // Its name "WebFlows" is also used by ReferenceNRWebFlowsCollectionMetadata. The two rows
        // differ only in CollectionIndex and Kind type, so code matching collections by name alone
        // cannot tell them apart.
        public static readonly CollectionMetadata ReferenceWebFlowsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows, "WebFlows", true, false, false, false, true, true, false, "UI Flows", "Interface", false, typeof(ServiceStudio.Model.ReferenceWebFlow.Kind), false, false, false, true, false, false, false, false, false, false);
        // The same name, label "UI Flows" and group "Interface" as the row above. Only
        // CollectionIndex.ReferenceNRWebFlows and the NewRuntime Kind type distinguish it.
        public static readonly CollectionMetadata ReferenceNRWebFlowsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceNRWebFlows, "WebFlows", true, false, false, false, true, true, false, "UI Flows", "Interface", false, typeof(ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind), false, false, false, true, false, false, false, false, false, false);
        // The name "Actions" is shown as "Server Actions" in the "Logic" group, with the standard
        // collection flag pattern.
        public static readonly CollectionMetadata ReferenceActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceActions, "Actions", true, false, false, false, true, true, false, "Server Actions", "Logic", false, typeof(ServiceStudio.Model.ReferenceAction.Kind), false, false, false, true, false, false, false, false, false, false);
        // The name "ServiceActions" is shown as "Service Actions" and also grouped under "Logic".
        public static readonly CollectionMetadata ReferenceServiceAPIMethodsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods, "ServiceActions", true, false, false, false, true, true, false, "Service Actions", "Logic", false, typeof(ServiceStudio.Model.ReferenceServiceAPIMethod.Kind), false, false, false, true, false, false, false, false, false, false);
        // The name "ClientActions" is shown as "Client Actions" under "Logic"; flags match the
        // other action rows.
        public static readonly CollectionMetadata ReferenceClientActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions, "ClientActions", true, false, false, false, true, true, false, "Client Actions", "Logic", false, typeof(ServiceStudio.Model.ReferenceClientAction.Kind), false, false, false, true, false, false, false, false, false, false);
        // Entities sit in the "Data" group with label and name both "Entities".
        public static readonly CollectionMetadata ReferenceEntitiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities, "Entities", true, false, false, false, true, true, false, "Entities", "Data", false, typeof(ServiceStudio.Model.ReferenceEntity.Kind), false, false, false, true, false, false, false, false, false, false);
        // Structures sit in the "Data" group alongside entities, resources and views.
        public static readonly CollectionMetadata ReferenceStructuresCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures, "Structures", true, false, false, false, true, true, false, "Structures", "Data", false, typeof(ServiceStudio.Model.ReferenceStructure.Kind), false, false, false, true, false, false, false, false, false, false);
        // Roles are grouped under "Logic" rather than "Data", with the standard flags.
        public static readonly CollectionMetadata ReferenceRolesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles, "Roles", true, false, false, false, true, true, false, "Roles", "Logic", false, typeof(ServiceStudio.Model.ReferenceRole.Kind), false, false, false, true, false, false, false, false, false, false);
        // Images are grouped under "Interface" with flows, themes and scripts.
        public static readonly CollectionMetadata ReferenceImagesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceImages, "Images", true, false, false, false, true, true, false, "Images", "Interface", false, typeof(ServiceStudio.Model.ReferenceImage.Kind), false, false, false, true, false, false, false, false, false, false);
        // For a single object rather than a collection, the fifth and sixth positions are true and
        // the seventh and eighth false, the reverse of the list rows. The label is null and the
        // group is "All".
        public static readonly CollectionMetadata ReferenceExtensionContentCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceExtensionContent, "ExtensionContent", true, false, true, true, false, false, false, null, "All", false, typeof(ServiceStudio.Model.ReferenceExtensionContent.Kind), false, false, false, true, false, false, false, false, false, false);
        // Its name "Themes" is shared with NRReferenceThemesCollectionMetadata; only the index and
        // Kind type separate the two rows.
        public static readonly CollectionMetadata ReferenceThemesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes, "Themes", true, false, false, false, true, true, false, "Themes", "Interface", false, typeof(ServiceStudio.Model.ReferenceTheme.Kind), false, false, false, true, false, false, false, false, false, false);
        // Identical to the row above apart from CollectionIndex.NRReferenceThemes and the
        // NewRuntime Kind type.
        public static readonly CollectionMetadata NRReferenceThemesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes, "Themes", true, false, false, false, true, true, false, "Themes", "Interface", false, typeof(ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind), false, false, false, true, false, false, false, false, false, false);
        // Scripts are grouped under "Interface" with the standard flags.
        public static readonly CollectionMetadata ReferenceScriptsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts, "Scripts", true, false, false, false, true, true, false, "Scripts", "Interface", false, typeof(ServiceStudio.Model.ReferenceScript.Kind), false, false, false, true, false, false, false, false, false, false);
        // Resources are grouped under "Data".
        public static readonly CollectionMetadata ReferenceResourcesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceResources, "Resources", true, false, false, false, true, true, false, "Resources", "Data", false, typeof(ServiceStudio.Model.ReferenceResource.Kind), false, false, false, true, false, false, false, false, false, false);
        // Like ExtensionContent, this describes a single child. Its name and label are null, and
        // it is the only row here with false in both the third and seventeenth positions.
        public static readonly CollectionMetadata SentinelCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Sentinel, null, false, false, true, true, false, false, false, null, "All", false, typeof(ServiceStudio.Model.ReferenceSentinel.Kind), false, false, false, false, false, false, false, false, false, false);
        // Keeps the list pattern in the third to eighth positions, but like the single-object rows
        // it has a null label and the "All" group, and like Sentinel it has false in the
        // seventeenth position.
        public static readonly CollectionMetadata ReferenceFoldersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders, "Folders", true, false, false, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.ReferenceModelFolder.Kind), false, false, false, false, false, false, false, false, false, false);
        // The name and label "Views" sit in the "Data" group with the standard collection flags.
        public static readonly CollectionMetadata ReferenceDatabaseViewsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews, "Views", true, false, false, false, true, true, false, "Views", "Data", false, typeof(ServiceStudio.Model.ReferenceDatabaseView.Kind), false, false, false, true, false, false, false, false, false, false);
        #endregion


        #endregion
    }
}
