/*
 * Models a password input widget that adds two properties, a password type and an optional maximum
 * length, to the ones inherited from AbstractInput. Both setters take the object's write lock,
 * record an undo change through static field delegates, write the field and then raise a property
 * update. The static constructor builds the metadata and descriptors that every other part reuses:
 * the property lists, lookup by name, validation, binary and XML persistence, and merge.
 * Constructors that receive a parent run the base constructor, then apply defaults and call
 * OnAfterInit under the write lock. The undo deserializing constructor reads the two fields in the
 * same order that Serialize writes them.
 */
#pragma warning disable // Disable all warnings

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class InputPassword : AbstractInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword, global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature{
            /// <summary>
            /// Backing field for PasswordType. It is written through SetPasswordType, and also
            /// directly by the static setter delegate, the undo deserializer and the XML loader,
            /// none of which raise an update.
            /// </summary>
            private PasswordType _passwordType;
            /// <summary>
            /// Backing field for MaxLength. The descriptor's default for it is null.
            /// </summary>
            private int? _maxLength;
            /// <summary>
            /// Assigned once in the static constructor. It is the key passed to undo,
            /// serialization, XML save and load, merge and update events for MaxLength.
            /// </summary>
            public static readonly PropertyMetadata MaxLengthPropertyMetadata;
            /// <summary>
            /// Holds the editor-facing descriptor for MaxLength. It is used by the property lists,
            /// by GetPropertyByName and by the minimum-value check in ValidateProperties.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<InputPassword> MaxLengthPropertyDescriptor;
            /// <summary>
            /// Assigned once in the static constructor. It is the key for PasswordType in
            /// persistence, merge and update events.
            /// </summary>
            public static readonly PropertyMetadata PasswordTypePropertyMetadata;
            /// <summary>
            /// Holds the enum descriptor for PasswordType. Its default-value callback reads
            /// PasswordTypeDefaultValue from the instance.
            /// </summary>
            public static readonly EnumPropertyDescriptor<InputPassword, BridaNia.Model.Implementation.Enumerations.PasswordType> PasswordTypePropertyDescriptor;
            /// <summary>
            /// Per-instance cache for the Properties getter. It stays null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Static, so one list is shared by every InputPassword. It is built only once, inside
            /// the lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            #region Property management

            



            /// <summary>
            /// Explicit interface member: OfType keeps only the extended properties that implement
            /// IExtendedPropertySignature and silently drops any others.
            /// </summary>
            global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.IExtendedPropertySignature> global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.ExtendedProperties => global::System.Linq.Enumerable.OfType<global::BridaNia.Model.IExtendedPropertySignature>(ExtendedProperties);

            /// <summary>
            /// Returns the single shared kind instance for this class, not a new object per widget.
            /// </summary>
            public sealed override AbstractInputKind AbstractInputKind => WebWidgets.AbstractInputKind<Kind>.Instance;

            #region Property PasswordType fields and methods

           



            /// <summary>
            /// Nothing happens when the value is unchanged, so a repeated assignment creates no
            /// undo entry and raises no update. The reason argument does not change the steps
            /// taken.
            /// </summary>
            private void SetPasswordType(global::BridaNia.Model.Implementation.Enumerations.PasswordType value, SetReason reason){
                if (_passwordType != value){
                    EnterWriteLock();
                    try {
                        // The undo record is created before the assignment, while
                        // _passwordTypeGetter still returns the old value. It receives the raw
                        // field delegates, which write the field without going back through this
                        // method.
                        Undo.Operations.CreateChangeField(this, _passwordTypeGetter, _passwordTypeSetter, PasswordTypePropertyDescriptor.PropertyCSharpType);
                                            _passwordType = value;
                        // Raised only after the field holds the new value, still inside the lock,
                        // so listeners see the updated state.
                        OnPropertyUpdate(PasswordTypePropertyMetadata);
                    }
                    finally {
                        // Releasing the lock in finally keeps the object unlocked even if the undo
                        // call or the update handler throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Property MaxLength fields and methods

          


            /// <summary>
            /// The != on int? treats null as a value: null versus 5 counts as a change, null versus
            /// null does not. Past that check it follows the same lock, undo, assign and update
            /// sequence as SetPasswordType.
            /// </summary>
            private void SetMaxLength(int? value, SetReason reason){
                if (_maxLength != value){
                    EnterWriteLock();
                    try {
                        // Called before the assignment, while the getter delegate still returns
                        // the previous length.
                        Undo.Operations.CreateChangeField(this, _maxLengthGetter, _maxLengthSetter, MaxLengthPropertyDescriptor.PropertyCSharpType);
                                            _maxLength = value;
                        OnPropertyUpdate(MaxLengthPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// The getter reads the field directly. The setter routes through SetPasswordType with
            /// PropertyChanged, so edits made here are undoable and raise updates.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.PasswordType PasswordType {
                get {
                   return _passwordType;
                }
                set {
                    SetPasswordType(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The setter goes through SetMaxLength, so assigning the current value, including null
            /// over null, does nothing.
            /// </summary>
            public int? MaxLength {
                get {
                   return _maxLength;
                }
                set {
                    SetMaxLength(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            #region Visitor Pattern

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's Visit overload for
            /// InputPassword.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Model.Visitor visitor){
                visitor . Visit (this);
            }

            /// <summary>
            /// The OnEnter result from the visitor is returned unchanged to the recursive traversal
            /// that called this.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor){
                return visitor . OnEnter (this);
            }


            /// <summary>
            /// Called by the recursive traversal on leaving this node. It mirrors
            /// CallOnEnterOfVisitor.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor){
                visitor . OnExit (this);
            }
            #endregion

            #region Common property accessors

            /// <summary>
            /// Built lazily on the first read: the base descriptors followed by PasswordType and
            /// MaxLength. ToArray materialises the sequence, so later reads return the same array
            /// instead of re-running Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null)
                        properties = base
                            .Properties
                            . Concat (
new PropertyDescriptor[] {
PasswordTypePropertyDescriptor,
MaxLengthPropertyDescriptor
})
                            . ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// The two own descriptors are matched by exact, case-sensitive string equality before
            /// the base lookup. A name that matches neither falls through to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == PasswordTypePropertyDescriptor.Name)
                    return PasswordTypePropertyDescriptor;
                if (name == MaxLengthPropertyDescriptor.Name)
                    return MaxLengthPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base checks run first, then MaxLength is checked against a minimum of 1. Any
            /// messages are reported through addMessage rather than thrown.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) { 
                base.ValidateProperties(addMessage);
                MaxLengthPropertyDescriptor.ValidateMinValue(this,1, addMessage);
            }

            /// <summary>
            /// The branches compare typeof(Type) for exact equality, not assignability, so a
            /// subclass of Argument matches no branch. Each match yields its collections in order
            /// and stops; for example, IObjectWithMetadata yields ExtendedProperties and then
            /// OnChange. Because this is an iterator, nothing runs until the caller enumerates the
            /// result.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
                 {
                // Argument children can only sit in the OnChange collection.
                if (typeof(Type) == typeof(Argument)){
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                // An intermediate object may appear under Metadata, ExtendedProperties or
                // OnChange, so all three are yielded, in that order.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                // Reached only for a type no branch matched. The sequence then ends empty, and
                // this check runs only once enumeration gets this far.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }



            /// <summary>
            /// Direct-children variant. Compared with the method above, it has no Argument or
            /// IObjectWithTypeConversions branch, and for IReferenceableElement it yields only
            /// ExtendedProperties, not OnChange.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
                 {
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // Same three collections, in the same order, as the indirect case for
                    // IIntermediateObject.
                    yield return Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Same fallback as the indirect method: the sequence is empty, and the check runs
                // when enumeration reaches it.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            /// <summary>
            /// Yields the eight child collections in a fixed order, starting with the text
            /// resources and ending with Enabled. A fresh iterator is produced on each read.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections{
                get{
                    yield return TextResourcesCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return WebWidgets.AbstractInput.VariableCollectionMetadata;
                    yield return WebWidgets.AbstractInput.MandatoryCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }
            #endregion

            #region Common properties
            /// <summary>
            /// Default value used both by the PasswordType descriptor's default-value callback and
            /// by InitializeDefaultValues.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.PasswordType PasswordTypeDefaultValue{
                get{
                    return global::BridaNia.Model.Implementation.Enumerations.PasswordType.Default;
                }
            }
            #endregion // Common properties

            #region Static fields / constructor 

            /// <summary>
            /// These four delegates read and write the fields directly, bypassing the Set methods.
            /// Writing through them therefore records no undo entry and raises no update, which is
            /// why they are the ones handed to CreateChangeField.
            /// </summary>
            private static System.Func<InputPassword, global::BridaNia.Model.Implementation.Enumerations.PasswordType> _passwordTypeGetter = (obj => obj._passwordType);
            private static System.Action<InputPassword, global::BridaNia.Model.Implementation.Enumerations.PasswordType> _passwordTypeSetter = ( (obj,  val ) => obj._passwordType = val );
            private static System.Func<InputPassword, int? > _maxLengthGetter = (obj => obj._maxLength);
            private static System.Action<InputPassword, int? > _maxLengthSetter = ( (obj,  val ) => obj._maxLength = val );

            /// <summary>
            /// Builds the metadata first and the descriptors after. The descriptors' metadata
            /// callbacks read the static fields each time they are called.
            /// </summary>
            static InputPassword(){
                // Property PasswordType
                PasswordTypePropertyMetadata = new PropertyMetadata ("PasswordType", "PasswordType", false, "", false, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

                // Property MaxLength
                MaxLengthPropertyMetadata = new PropertyMetadata ("MaxLength", "MaxLength", false, "", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

                // Unlike the field delegates above, these go through the public properties. A
                // change made via a descriptor therefore passes through the Set method, is
                // recorded for undo and raises an update.
                Func<InputPassword, global::BridaNia.Model.Implementation.Enumerations.PasswordType> passwordTypeGetter = ( (obj) => obj.PasswordType);
                Action<InputPassword, global::BridaNia.Model.Implementation.Enumerations.PasswordType> passwordTypeSetter = ( (obj,  val) => obj.PasswordType = val );
Func<InputPassword, int? > maxLengthGetter = ( (obj) => obj.MaxLength);
                Action<InputPassword, int? > maxLengthSetter = ( (obj,  val) => obj.MaxLength = val );

#region Property PasswordType
// The PasswordType descriptor is neither read-only nor private, and it is not ignored by copy and
// paste.
PasswordTypePropertyDescriptor = new EnumPropertyDescriptor<InputPassword, 
BridaNia.Model.Implementation.Enumerations.PasswordType
>
(
new PropertyDescriptorInfo(
     global::BridaNia.MetaModel.Enumerations.PropertyType.TextBox,                 // propertyType
     "PasswordType",                              // name
    "Password Type",                              // displayName
    null,                                    // editorType
    null, // propertyGroup
    false,                             // readOnly
    false,                            // isNotSerializable
    false,                            // isObsolete
    true,                               // isCollection
    true,                            // isFramework
    false,                               // isCopyPasteIgnored
    false,                            // isPrivate
    (ServiceStudio.Model.Interfaces.IObject obj) => {
        // Casts the incoming object to InputPassword. Passing any other IObject makes the cast
        // throw InvalidCastException.
        return (object)((InputPassword) obj). PasswordTypeDefaultValue;
    },                                // defaultValue
    null                                // modelFeature
),
(o) => PasswordTypePropertyMetadata,
passwordTypeGetter,
passwordTypeSetter
);

#endregion // Property PasswordType

#region Property MaxLength
// The MaxLength descriptor differs from PasswordType in its Integer property type and in having
// isCopyPasteIgnored set to true.
MaxLengthPropertyDescriptor = new NullableIntegerPropertyDescriptor<InputPassword>
(
new PropertyDescriptorInfo(
     global::BridaNia.MetaModel.Enumerations.PropertyType.Integer,                 // propertyType
     "MaxLength",                              // name
    "Max. Length",                              // displayName
    null,                                    // editorType
    null, // propertyGroup
    false,                             // readOnly
    false,                            // isNotSerializable
    false,                            // isObsolete
    true,                               // isCollection
    true,                            // isFramework
    true,                               // isCopyPasteIgnored
    false,                            // isPrivate
    (ServiceStudio.Model.Interfaces.IObject obj) => {
        // The default for MaxLength is null, meaning no length is set.
        return null;
    },                                // defaultValue
    null                                // modelFeature
),
(o) => MaxLengthPropertyMetadata,
maxLengthGetter,
maxLengthSetter
);

#endregion // Property MaxLength

            }

            /// <summary>
            /// Applied only while PasswordType still equals Default. The assignment goes through
            /// the property setter, so any value different from the current one would be recorded
            /// for undo and raise an update.
            /// </summary>
            private void InitializeDefaultValues(){
                if (PasswordType == global::BridaNia.Model.Implementation.Enumerations.PasswordType.Default){
                    PasswordType = PasswordTypeDefaultValue;
                }
            }


            /// <summary>
            /// Each typed-parent overload casts its parent to IParent of AbstractTopLevelWidget and
            /// forwards to the main constructor. The cast throws if a parent does not implement
            /// that interface.
            /// </summary>
            public InputPassword(ServiceStudio.Model.Nodes.AbstractWebContentNode parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.AbstractCell parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.AbstractContainer parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.IfBranch parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.ListRecords parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.Link parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.EmailLink parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.Placeholder parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }
            public InputPassword(ServiceStudio.Model.WebWidgets.PlaceholderArgument parent, string name) : this( (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>) parent, name) {

            }

            /// <summary>
            /// The base constructor runs first. Defaults and OnAfterInit then run while holding the
            /// write lock, so the property setters they reach find the lock already held by this
            /// constructor.
            /// </summary>
            public InputPassword(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, string name)
                : base(parent, name) {
			EnterWriteLock();
			try {
                
                // Defaults are applied before OnAfterInit, so the after-init logic sees the
                // initialised PasswordType.
                InitializeDefaultValues();
                OnAfterInit ();
		    } finally{
			    // Releasing the lock in finally keeps it from staying held if initialisation
			    // throws.
			    ExitWriteLock();
            }
            }

            /// <summary>
            /// Key-only constructor: it skips the write lock, the defaults and OnAfterInit, leaving
            /// both fields at their zero values.
            /// </summary>
            private InputPassword(ObjectKey key)
                : base(key) {
            }

            /// <summary>
            /// Same lock, defaults and OnAfterInit sequence as the public parent constructor, but
            /// with an explicit object key passed to the base.
            /// </summary>
            [ModelAPIConstructor]
            internal InputPassword(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, ObjectKey key, string name
            )
                : base(parent, key, name) {
			EnterWriteLock();
			try {
                
                InitializeDefaultValues();
                OnAfterInit ();
		    } finally{
			    ExitWriteLock();
            }
            }

            /// <summary>
            /// The base state is read first, then PasswordType and then MaxLength, directly into
            /// the fields. This matches the order Serialize writes them, and no undo entry or
            /// update is produced.
            /// </summary>
            public InputPassword(IUndoDeserializer reader) : base(reader){
                reader.Read(out _passwordType);
                reader.Read(out _maxLength);
            }


            /// <summary>
            /// Base data goes first. Each field is written only when ShouldSerialize accepts its
            /// metadata, and in the same order the reader consumes them.
            /// </summary>
            public override void Serialize(IBinarySerializer writer){
                base.Serialize(writer);
            if (writer.ShouldSerialize(PasswordTypePropertyMetadata)) {
                writer.Write(_passwordType);
            }
            if (writer.ShouldSerialize(MaxLengthPropertyMetadata)) {
                writer.Write(_maxLength);
            }
            }

            /// <summary>
            /// After the base attributes, both values are loaded straight into the fields,
            /// bypassing the Set methods. Loading therefore produces no undo entries or update
            /// events.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _passwordType = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.PasswordType>(PasswordTypePropertyMetadata);
                _maxLength = loader.GetNullableInteger(MaxLengthPropertyMetadata);
            }

            /// <summary>
            /// Each attribute is added only when ShouldSave allows it for this object and metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver . ShouldSave(this, PasswordTypePropertyMetadata)) {
                    saver.AddAttribute(PasswordTypePropertyMetadata, _passwordType);
                }
                if (saver . ShouldSave(this, MaxLengthPropertyMetadata)) {
                    saver.AddAttribute(MaxLengthPropertyMetadata, _maxLength);
                }
            }

            /// <summary>
            /// Second visitor family: the cast to IInputPassword makes the call resolve to the
            /// visitor's overload for that interface.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor){
                visitor . Visit ((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword) this);
            }

            /// <summary>
            /// Returns the widget visitor's OnEnter result for the IInputPassword overload
            /// unchanged.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor){
                return visitor . OnEnter ((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword) this);
            }


            /// <summary>
            /// The exit counterpart of the widget-visitor enter call above.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor){
                visitor . OnExit ((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword) this);
            }


            /// <summary>
            /// After a merge, an update is raised only for the own properties the merge reports as
            /// set, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet){
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(PasswordTypePropertyMetadata)) {
                	OnPropertyUpdate(PasswordTypePropertyMetadata);
                }
                if (wasSet(MaxLengthPropertyMetadata)) {
                	OnPropertyUpdate(MaxLengthPropertyMetadata);
                }
            }

            /// <summary>
            /// The matched foreign object is cast to InputPassword. A property the match says to
            /// skip is added to skippedProperties; otherwise the foreign value is applied through
            /// the Set method with Merge. That records undo and raises an update only when the
            /// value differs, for example when MaxLength goes from null to 20.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreign = (InputPassword) Match.ForeignObject;
                if (Match.SkipProperty(PasswordTypePropertyMetadata)){
                    skippedProperties.Add(PasswordTypePropertyMetadata);
                }
                else{
                    SetPasswordType(foreign.PasswordType, SetReason.Merge);
                }
                if (Match.SkipProperty(MaxLengthPropertyMetadata)){
                    skippedProperties.Add(MaxLengthPropertyMetadata);
                }
                else{
                    SetMaxLength(foreign.MaxLength, SetReason.Merge);
                }
            }

   



            /// <summary>
            /// Leaves the widget out of scope whenever its Name is empty. The context and the
            /// property being edited do not affect the result.
            /// </summary>
            protected override
                sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Each call builds a new scope entry wrapping this widget under the given parent and
            /// context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) =>
                new InputPasswordScopeEntry(parent, context, this);

            /// <summary>
            /// Creates the scope cache used for this widget's top-level scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() =>
               new InputPasswordScopeCache(this);






            /// <summary>
            /// Lazily built list of this widget's own editor descriptors. Its order, from Variable
            /// to Enabled, is the order appended after the inherited entries in PropertyCollection.
            /// </summary>
            protected List<IPropertyDescriptor> specificProperties = null;
            protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ??
                                                                                       (specificProperties = new System.Collections.Generic.List<IPropertyDescriptor> ()
                                                                                       {
                                                                                       WebWidgets.AbstractInput.VariablePropertyDescriptor
                                                                                       ,WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor
                                                                                       ,WebWidgets.AbstractInput.MandatoryPropertyDescriptor
                                                                                       ,PasswordTypePropertyDescriptor
                                                                                       ,MaxLengthPropertyDescriptor
                                                                                       ,WebWidgets.AbstractInput.WidthPropertyDescriptor
                                                                                       ,WebWidgets.AbstractInput.MarginLeftPropertyDescriptor
                                                                                       ,WebWidgets.AbstractInput.MarginTopPropertyDescriptor
                                                                                       ,WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor
                                                                                       ,WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor
                                                                                       ,WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor
                                                                                        });

            /// <summary>
            /// Per-instance list of the OnChange and ExtendedProperties wrappers and the Name
            /// descriptor. It is filled under the type lock in PropertyCollection.
            /// </summary>
            private List<IPropertyDescriptor> inheritedProperties = null;
            protected override List<IPropertyDescriptor> PropertyCollection {
                get
                {
                    // The lock on the type object serialises building of the shared static
                    // propertyCollection across all instances.
                    lock (typeof(InputPassword))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor> ()
                                                                                           {
                                                                                           new ChildrenWrapperPropertyDescriptor (CollectionIndex.OnChange, "OnChange"),
                                                                                           new ChildrenWrapperPropertyDescriptor (CollectionIndex.ExtendedProperties
                                                                                           , "ExtendedProperties"
                                                                                           ),
                                                                                           WebWidgets.AbstractInput.NamePropertyDescriptor
                                                                                           };
                        }
                        // Only the first caller fills the static list: inherited entries, then the
                        // specific ones, then CustomizePropertiesOrder may reorder it. Every later
                        // call returns that same list.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            

                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }


            #endregion

            /// <summary>
            /// The Style descriptor is inherited from AbstractTopLevelWidgetWithParentEditRecord.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty() {
                return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }

            /// <summary>
            /// Exposes this class's MaxLength descriptor through the base-class hook.
            /// </summary>
            public override PropertyDescriptor GetMaxLengthPropertyDescriptor() {
                return MaxLengthPropertyDescriptor;
            }

            public override int? GetMaxLength() {
                return MaxLength;
            }

            /// <summary>
            /// Goes through the MaxLength property, so the change is undoable and raises an update
            /// when it differs.
            /// </summary>
            public override void SetMaxLength(int? value) {
                MaxLength = value;
            }

            /// <summary>
            /// Delegates to the shared widget helper, passing this widget typed as IInputPassword.
            /// </summary>
            public override String GetHtmlAttributeValue(string attribute) {
                return WidgetExtensions.GetHtmlAttributeValue((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword) this, attribute);
            }

            /// <summary>
            /// Returns the Metadata collection as is.
            /// </summary>
            private IEnumerable<AbstractMetadata> GetMetadataEntries() {
                return Metadata;
            }
        }
    }
}
