/*
 * Keeps the state of a send-email node: its flags, its custom name, its reference to an email
 * screen, its expression slots and its owned child collections. The scalar and reference setters
 * share one sequence: compare with the current value, take the write lock, record an undo field
 * change, assign, then raise a property update. The EmailScreen reference is tracked in both
 * directions. The node registers as a referer on the screen, and when the screen is cleared by a
 * replacement, a PreviousValue is kept and registered as a named reference on the owning ESpace.
 * Child collections (arguments, ordered metadata, a single attachments type conversion and the
 * single-valued expression slots) are resolved by CollectionIndex for loading, emptiness checks,
 * kind acceptance, merging and the IParent add, remove and update callbacks.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.CopyPaste;


namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class SendEmail
            : AbstractNode,
            ServiceStudio.Model.Interfaces.IReferer, IParent<AbstractMetadata>, IParent<Argument>, IParent<TypeConversion>
        {
            private bool _storeContent;
            private EmailScreen _emailScreen;
            /// <summary>
            /// Holds the last email screen seen before the reference was cleared through a
            /// replacement. While it is non-null it is registered as a named reference on
            /// OwnerESpace, and it is reset to null whenever a non-null screen is assigned.
            /// </summary>
            private PreviousValue _previousEmailScreenValue;
            private string _customName;
            private bool _customNameIsSuffix;
            /// <summary>
            /// Starts as a shared empty placeholder rather than null. It is swapped for a real
            /// collection bound to this node either on the first IParent&lt;Argument&gt;.AddChild
            /// or in InitializeCollectionDuringLoad.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            private TypeConversion _attachmentsTypeConversion;
            private string _name;
            /// <summary>
            /// Like the arguments, starts as an empty placeholder sequence and is replaced on first
            /// add or during load. Because it is a sequence, its order is merged in
            /// MergeSequencesOrder.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            private AbstractExpression _from;
            private AbstractExpression _to;
            /// <summary>
            /// Cache for the Properties getter, filled on first access and returned unchanged
            /// afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region StoreContent

            /// <summary>
            /// An equal value returns at once, so no undo entry, lock or notification is produced.
            /// Otherwise the undo record is created before the field changes, so that undo can read
            /// the old value through the getter and setter pair.
            /// </summary>
            private void SetStoreContent(bool value, SetReason reason)
            {
                if (this._storeContent != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The undo operation is recorded while the old value is still in the
                        // field. Assigning first would make undo capture the new value and restore
                        // nothing.
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, bool>(this, _storeContentGetter, _storeContentSetter,
                            StoreContentPropertyDescriptor.PropertyCSharpType);
                        this._storeContent = value;
                        this.OnPropertyUpdate(NRNodes.SendEmail.StoreContentPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region EmailScreen

            /// <summary>
            /// Keeps three things consistent with the new screen: the referer list on the old and
            /// new screens, the previous-value record, and the property notification. All of this
            /// happens under the write lock, and the undo entry is recorded before the field
            /// changes.
            /// </summary>
            private void SetEmailScreen(NRNodes.EmailScreen value, SetReason reason)
            {
                // Comparison is by reference. Assigning the same screen instance again skips all
                // referer and previous-value bookkeeping, even when the reason differs.
                if (!object.ReferenceEquals(this._emailScreen, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old screen is captured before the overwrite. It is needed both to
                        // detach this node as a referer and to build the PreviousValue when the
                        // reference is cleared.
                        NRNodes.EmailScreen oldValue = this._emailScreen;
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, NRNodes.EmailScreen>(this, _emailScreenGetter, _emailScreenSetter,
                            EmailScreenPropertyDescriptor.PropertyCSharpType);
                        this._emailScreen = value;
                        // The new screen gains this node as a referer before the old screen loses
                        // it. The two calls never refer to the same instance here, because the
                        // reference-equality check above already ruled that out.
                        if (this._emailScreen != null)
                        {
                            this._emailScreen.AddReferer(this);
                        }
                        
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        
                        // A non-null screen always clears any remembered previous value. A null
                        // screen records one only under ReferenceReplaced on a non-zombie node. A
                        // null set through the public setter uses PropertyChanged and leaves
                        // PreviousEmailScreenValue as it was.
                        if (value != null)
                        {
                            this.PreviousEmailScreenValue = null;
                        }
                        else if (reason == SetReason.ReferenceReplaced && this.IsZombie == false)
                        {
                            // Reaching this branch means value is null and differs by reference
                            // from the old field, so oldValue is non-null here. For example,
                            // replacing screen S with null under ReferenceReplaced stores new
                            // PreviousValue(this, S).
                            IReferedByName referedObject = oldValue;
                            this.PreviousEmailScreenValue = new PreviousValue(this, referedObject);
                        }
                        
                        this.OnPropertyUpdate(NRNodes.SendEmail.EmailScreenPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region PreviousEmailScreenValue

            /// <summary>
            /// Changing the previous value also moves the ESpace named-reference registration. The
            /// old value is unregistered before the undo record is taken, and the new one is
            /// registered after the assignment, so only the current non-null value stays registered
            /// for this node.
            /// </summary>
            private void SetPreviousEmailScreenValue(PreviousValue value, SetReason reason)
            {
                if (!object.ReferenceEquals(this._previousEmailScreenValue, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        if (this._previousEmailScreenValue != null)
                        {
                            // Unregistering must use the value that is still stored. If the field
                            // were overwritten first, the old registration could no longer be
                            // found and would remain on the ESpace.
                            this.OwnerESpace.UnregisterNamedReference(this, this._previousEmailScreenValue);
                        }
                        
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, PreviousValue>(this, _previousEmailScreenValueGetter, _previousEmailScreenValueSetter,
                            PreviousEmailScreenValuePropertyDescriptor.PropertyCSharpType);
                        this._previousEmailScreenValue = value;
                        
                        if (this._previousEmailScreenValue != null)
                        {
                            this.OwnerESpace.RegisterNamedReference(this,  this._previousEmailScreenValue);
                        }
                        
                        this.OnPropertyUpdate(NRNodes.SendEmail.PreviousEmailScreenValuePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Attachments

            /// <summary>
            /// Follows the same compare, undo and assign steps as the other setters. The property
            /// notification is skipped when SkipPropertyUpdate(value) returns true, but the field
            /// and the undo record are still updated in that case.
            /// </summary>
            private void SetAttachments(AbstractExpression value, SetReason reason)
            {
                if (!object.ReferenceEquals(this._attachments, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, AbstractExpression>(this, _attachmentsGetter, _attachmentsSetter,
                            AttachmentsPropertyDescriptor.PropertyCSharpType);
                        this._attachments = value;
                        
                        // Whether notification is suppressed depends only on the new expression
                        // passed to SkipPropertyUpdate, not on the old one.
                        if (!this.SkipPropertyUpdate(value))
                        {
                            this.OnPropertyUpdate(NRNodes.SendEmail.AttachmentsPropertyMetadata);
                        }
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion
            #region CustomName

            private void SetCustomName(string value, SetReason reason)
            {
                // The value is normalized before the comparison. Both the equality test and the
                // stored field therefore use the normalized form, and an input that normalizes to
                // the current name produces no undo entry or notification.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._customName != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, System.String>(this, _customNameGetter, _customNameSetter,
                            CustomNamePropertyDescriptor.PropertyCSharpType);
                        this._customName = value;
                        this.OnPropertyUpdate(NRNodes.SendEmail.CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region CustomNameIsSuffix

            /// <summary>
            /// Same pattern as SetStoreContent: an unchanged flag is a no-op, and a changed flag is
            /// recorded for undo, stored and announced under the write lock.
            /// </summary>
            private void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                if (this._customNameIsSuffix != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, bool>(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter,
                            CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                        this._customNameIsSuffix = value;
                        this.OnPropertyUpdate(NRNodes.SendEmail.CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Name

            /// <summary>
            /// Returns the name of the object.
            /// </summary>
            public sealed override string Name
            {
                // The name is computed lazily. Only a null field triggers work:
                // TryCalculateNameWhileLoading is tried first, and RefreshName runs only when that
                // returns false. The getter then returns whatever _name holds afterwards.
                get
                {
                    // Refresh the name if needed
                    if (this._name == null && !this.TryCalculateNameWhileLoading())
                    {
                        this.RefreshName();
                    }

                    return this._name;
                }
            }


            /// <summary>
            /// Sets the name of the object.
            /// </summary>
            /// <param name="value">The new value for the name.</param>
            public void SetName(System.String value)
            {
                // SetReason is PropertyChanged because in this case Name property
                // is the main property and not other related property changed.
                // For instance, in complex properties or IReferedByName.
                this.SetName(value, SetReason.PropertyChanged);
            }

            #endregion

            #region StoreContent

            /// <summary>
            /// Gets or sets the value of the StoreContent property.
            /// </summary>
            public bool StoreContent
            {
                get { return this._storeContent; }
                // The public setter always passes PropertyChanged. SetReason-specific behaviour,
                // such as the previous-value record for EmailScreen, never applies to StoreContent
                // anyway.
                set { this.SetStoreContent(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region EmailScreen

            /// <summary>
            /// Gets or sets the value of the EmailScreen property.
            /// </summary>
            /// <remarks>
            ///   This property is exposed and it is automatically updated when the referenced item is updated or deleted.
            /// </remarks>
            public NRNodes.EmailScreen EmailScreen
            {
                get { return this._emailScreen; }
                // Because this setter passes PropertyChanged, clearing the screen here does not
                // create a PreviousValue. Only a set made with ReferenceReplaced does that.
                set { this.SetEmailScreen(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region PreviousEmailScreenValue

            /// <summary>
            /// Gets the value of the PreviousEmailScreenValue property.
            /// </summary>
            /// <remarks>
            ///   This property is internal and it SHOULD NOT be updated directly.
            /// </remarks>
            public PreviousValue PreviousEmailScreenValue
            {
                get { return this._previousEmailScreenValue; }
                // The private setter lets SetEmailScreen change the previous value while still
                // going through the registration, undo and notification steps in
                // SetPreviousEmailScreenValue.
                private set { this.SetPreviousEmailScreenValue(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region CustomName

            /// <summary>
            /// Gets or sets the value of the CustomName property.
            /// </summary>
            public System.String CustomName
            {
                get { return this._customName; }
                // Assignments are normalized by SetCustomName, so reading the property back can
                // return a different string than the one assigned.
                set { this.SetCustomName(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region CustomNameIsSuffix

            /// <summary>
            /// Gets or sets the value of the CustomNameIsSuffix property.
            /// </summary>
            public bool CustomNameIsSuffix
            {
                get { return this._customNameIsSuffix; }
                // Routes through SetCustomNameIsSuffix, which ignores assignments that do not
                // change the flag.
                set { this.SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region Visitor support
        
            /// <summary>
            /// Double dispatch: the visitor's overload for SendEmail is selected at compile time
            /// from the static type of this.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Entry hook for recursive traversal. The VisitorResult returned by the visitor
            /// decides how the base traversal continues into this node's children.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Exit hook, called by the base recursive traversal after the node's children have
            /// been handled.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            #region Property Descriptors
            /// <summary>
            /// The List<PropertyDescriptor> containing the PropertyDescriptor of the Model class.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                // The base descriptors come first, followed by this node's own descriptors in a
                // fixed order. ToArray materializes the concatenation, so later calls neither
                // re-enumerate base.Properties nor build the list again.
                get
                {
                    if (this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            NRNodes.SendEmail.NamePropertyDescriptor,
                            NRNodes.SendEmail.FromPropertyDescriptor,
                            NRNodes.SendEmail.ToPropertyDescriptor,
                            NRNodes.SendEmail.CCPropertyDescriptor,
                            NRNodes.SendEmail.BCCPropertyDescriptor,
                            NRNodes.SendEmail.StoreContentPropertyDescriptor,
                            NRNodes.SendEmail.EmailScreenPropertyDescriptor,
                            NRNodes.SendEmail.PreviousEmailScreenValuePropertyDescriptor,
                            NRNodes.SendEmail.AttachmentsPropertyDescriptor,
                            NRNodes.SendEmail.CustomNamePropertyDescriptor,
                            NRNodes.SendEmail.CustomNameIsSuffixPropertyDescriptor,
                        }).ToArray();
                    }
                    return this.properties;
                }
            }

            /// <summary>
            /// Returns the PropertyDescriptor with the given name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The names are checked one after another with string equality, and this node's
                // descriptors are tried before the base. A name that matches none of them falls
                // through to base.GetPropertyByName at the end.
                if (name == NRNodes.SendEmail.NamePropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.NamePropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.FromPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.FromPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.ToPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.ToPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.CCPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.CCPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.BCCPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.BCCPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.StoreContentPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.StoreContentPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.EmailScreenPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.EmailScreenPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.PreviousEmailScreenValuePropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.PreviousEmailScreenValuePropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.AttachmentsPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.AttachmentsPropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.CustomNamePropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.CustomNamePropertyDescriptor;
                }
                if (name == NRNodes.SendEmail.CustomNameIsSuffixPropertyDescriptor.Name)
                {
                    return NRNodes.SendEmail.CustomNameIsSuffixPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }
        
            /// <summary>
            /// Validates the properties of the NRNodes.SendEmail object.
            /// </summary>
            /// <param name="addMessage"> Action to be called to add messages.</param>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validation runs first, so base messages are passed to addMessage before
                // this node's messages.
                base.ValidateProperties(addMessage);
        
                NRNodes.SendEmail.FromPropertyDescriptor.Validate(this, addMessage);
                NRNodes.SendEmail.ToPropertyDescriptor.Validate(this, addMessage);
                NRNodes.SendEmail.CCPropertyDescriptor.Validate(this, addMessage);
                NRNodes.SendEmail.BCCPropertyDescriptor.Validate(this, addMessage);
                // Only the mandatory check is run for EmailScreen, while the expression
                // descriptors get full validation. StoreContent, CustomName and CustomNameIsSuffix
                // add no validation messages here.
                NRNodes.SendEmail.EmailScreenPropertyDescriptor.ValidateMandatory(this, addMessage);
                NRNodes.SendEmail.AttachmentsPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region Collections support

            /// <summary>
            /// Maps a requested marker type to the child collections that may hold matching
            /// objects. Because this is an iterator, nothing runs until it is enumerated. An
            /// unlisted type yields nothing and instead calls
            /// CheckIfTypeIsInTypesForESpaceElementSelector when enumeration starts.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    // The links collection is included for IIntermediateObject here, but not in
                    // the Directly variant below.
                    yield return AbstractNode.LinksCollectionMetadata;

                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                }
                else if (typeof(Type) == typeof( Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    // Yields no collection. The only effect for an unlisted type is this check,
                    // which runs lazily on enumeration.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            
            /// <summary>
            /// Same mapping as the method above, except for IIntermediateObject, where the links
            /// collection is left out. Every other branch yields the same collections in the same
            /// order.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                    yield return MetadataCollectionMetadata;

                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                }
                else if (typeof(Type) == typeof( Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #region Arguments

            /// <summary>
            /// The private setter records an undo field change but takes no write lock and raises
            /// no update. The IParent callbacks that assign it wrap the change and send the
            /// collection update themselves.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get { return this._arguments; }
                private set
                {
                    if (!object.ReferenceEquals(this._arguments, value))
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, ISSCollection<Argument>>(this, _argumentsGetter, _argumentsSetter);
                        this._arguments = value;
                    }
                }
            }
            
            #endregion
            
            #region AttachmentsTypeConversion
            
            /// <summary>
            /// A single child slot exposed as a property. It is set and cleared only through the
            /// IParent&lt;TypeConversion&gt; callbacks, which enforce that at most one conversion
            /// is present.
            /// </summary>
            public TypeConversion AttachmentsTypeConversion
            {
                get { return this._attachmentsTypeConversion; }
                private set
                {
                    if (!object.ReferenceEquals(this._attachmentsTypeConversion, value))
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, TypeConversion>(this, _attachmentsTypeConversionGetter, _attachmentsTypeConversionSetter);
                        this._attachmentsTypeConversion = value;
                    }
                }
            }
            
            #endregion
            
            #region Metadata
            
            /// <summary>
            /// Same pattern as Arguments, for the ordered metadata sequence.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return this._metadata; }
                private set
                {
                    if (!object.ReferenceEquals(this._metadata, value))
                    {
                        Undo.Operations.CreateChangeField<NRNodes.SendEmail, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        this._metadata = value;
                    }
                }
            }
            /// <summary>
            /// After the base merge, the metadata order is aligned with the matched foreign node.
            /// The cast assumes Match.ForeignObject is a SendEmail and throws InvalidCastException
            /// otherwise.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                
                NRNodes.SendEmail Candidate = (NRNodes.SendEmail) this.Match.ForeignObject;

                // The merge is skipped when the match excludes the Metadata collection. A
                // ChildMoved update is raised only when MergeOrderWith returns true.
                if (!this.Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(Candidate.Metadata))
                {
                    this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            
            #endregion
            
            /// <summary>
            /// Lists every child collection in a fixed order: text resources, the owned
            /// collections, links, and then the single-valued expression slots.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AttachmentsTypeConversionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return FromCollectionMetadata;
                    yield return ToCollectionMetadata;
                    yield return CCCollectionMetadata;
                    yield return BCCCollectionMetadata;
                    yield return AttachmentsCollectionMetadata;
                }
            }
            /// <summary>
            /// Fixed collection indices are handled by the switch. The expression slots use indices
            /// held on their descriptors, which are not constants, so they are tested with if
            /// statements. Every accepted case also requires childKind.IsAllowedIn(this).
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Arguments and type conversions are matched against a singleton kind
                        // instance by equality, while metadata accepts any AbstractMetadataKind
                        // subtype.
                        return childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.AttachmentsTypeConversion:
                        return childKind == AbstractObjectKind<TypeConversion.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }
                // All five expression slots accept any AbstractExpressionKind. An index not
                // covered here or in the switch is answered by the base class.
                if(collectionIndex == NRNodes.SendEmail.FromPropertyDescriptor.CollectionIndex)
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                if(collectionIndex == NRNodes.SendEmail.ToPropertyDescriptor.CollectionIndex)
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                if(collectionIndex == NRNodes.SendEmail.CCPropertyDescriptor.CollectionIndex)
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                if(collectionIndex == NRNodes.SendEmail.BCCPropertyDescriptor.CollectionIndex)
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                if(collectionIndex == NRNodes.SendEmail.AttachmentsPropertyDescriptor.CollectionIndex)
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            
            /// <summary>
            /// List collections are returned as they are. The single-valued slots are wrapped with
            /// ToSSSequence, so callers see every child holder through one collection interface.
            /// skipUnloadedObjects is used only by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return this._arguments;
                    case CollectionIndex.AttachmentsTypeConversion:
                        return this._attachmentsTypeConversion.ToSSSequence();
                    case CollectionIndex.Metadata:
                        return this._metadata;
                }
                if (collectionIndex == NRNodes.SendEmail.FromPropertyDescriptor.CollectionIndex)
                {
                    return this.From.ToSSSequence();
                }
                if (collectionIndex == NRNodes.SendEmail.ToPropertyDescriptor.CollectionIndex)
                {
                    return this.To.ToSSSequence();
                }
                if (collectionIndex == NRNodes.SendEmail.CCPropertyDescriptor.CollectionIndex)
                {
                    return this.CC.ToSSSequence();
                }
                if (collectionIndex == NRNodes.SendEmail.BCCPropertyDescriptor.CollectionIndex)
                {
                    return this.BCC.ToSSSequence();
                }
                if (collectionIndex == NRNodes.SendEmail.AttachmentsPropertyDescriptor.CollectionIndex)
                {
                    return this.Attachments.ToSSSequence();
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }


            /// <summary>
            ///   Initializes the object collection with the specified capacity.
            /// </summary>
            /// <param name="collectionIndex">The <see cref="CollectionIndex"/> of the collection.</param>
            /// <param name="capacity">The capacity that the collection object should support initially.</param>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // When a collection is empty, a fresh one is created with the given capacity.
                // Otherwise the existing items must all come from the system structure, and they
                // are copied into a larger collection. For example, capacity 3 with two system
                // arguments creates a collection sized 5 that holds those two first.
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Debug-only assertion about the existing collection. Without the feature
                        // flag it must be read-only. With the flag it may also be writable when
                        // this collection index may contain system objects.
                        DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? this._arguments.IsReadOnly || collectionIndex.MayContainSystemObjects() : this._arguments.IsReadOnly);
                        if (this._arguments.IsEmpty())
                        {
                            this._arguments = this.CreateSSCollection<Argument>(NRNodes.SendEmail.ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Debug-only assertion that every item already present came from the
                            // system structure before the items loaded later are added.
                            DebugExtensions.MustBeTrue(this._arguments.All(x => x.FromSystemStructure));
                            var oldValue = this._arguments;
                            this._arguments = this.CreateSSCollection<Argument>(NRNodes.SendEmail.ArgumentsCollectionMetadata, capacity + oldValue.Count);
                            this._arguments.AddAll(oldValue);
                        }
                        break;
                    case CollectionIndex.Metadata:
                        // Same load-time check for metadata as for arguments, using
                        // CreateSSSequence so that metadata keeps its order.
                        DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects() : this._metadata.IsReadOnly);
                        if (this._metadata.IsEmpty())
                        {
                            this._metadata = this.CreateSSSequence<AbstractMetadata>(NRNodes.SendEmail.MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));
                            var oldValue = this._metadata;
                            this._metadata = this.CreateSSSequence<AbstractMetadata>(NRNodes.SendEmail.MetadataCollectionMetadata, capacity + oldValue.Count);
                            this._metadata.AddAll(oldValue);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// List collections report emptiness through IsEmpty. The single-valued slots count as
            /// empty exactly when their value is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return this.Arguments.IsEmpty();
                    case CollectionIndex.AttachmentsTypeConversion:
                        return this.AttachmentsTypeConversion == null;
                    case CollectionIndex.Metadata:
                        return this.Metadata.IsEmpty();
                }
                if (collectionIndex == NRNodes.SendEmail.FromPropertyDescriptor.CollectionIndex)
                {
                    return this.From == null;
                }
                if (collectionIndex == NRNodes.SendEmail.ToPropertyDescriptor.CollectionIndex)
                {
                    return this.To == null;
                }
                if (collectionIndex == NRNodes.SendEmail.CCPropertyDescriptor.CollectionIndex)
                {
                    return this.CC == null;
                }
                if (collectionIndex == NRNodes.SendEmail.BCCPropertyDescriptor.CollectionIndex)
                {
                    return this.BCC == null;
                }
                if (collectionIndex == NRNodes.SendEmail.AttachmentsPropertyDescriptor.CollectionIndex)
                {
                    return this.Attachments == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region IParent<ChildType> Arguments support

            /// <summary>
            /// Inside the scope-cache change, Initialize returns a collection bound to this node,
            /// and it is assigned through the private setter so that the swap is recorded for undo.
            /// OnAfterChildAdded runs before the ChildCreated collection update.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        this.Arguments = this.Arguments.Initialize(this, NRNodes.SendEmail.ArgumentsCollectionMetadata);
                        (this.Arguments).Add(child).AndCheckResult();
                    });
        
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(NRNodes.SendEmail.ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removal always passes false for lazy loading. Its notifications run in the reverse
            /// order to adding: the ChildDeleted collection update comes before
            /// OnAfterChildRemoved.
            /// </summary>
            void IParent<Argument>.RemoveChild(Argument child)
            {
                int index = -1;
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(false, () => (this.Arguments).Remove(child).AndCheckResult());
        
                this.OnCollectionUpdate(NRNodes.SendEmail.ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, index);
            }

            /// <summary>
            /// Forwards a child's change upward as a ChildUpdated collection update, passing the
            /// original change metadata and its owner along unchanged.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(NRNodes.SendEmail.ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every argument belongs to the same collection, so the child parameter is not
            /// consulted.
            /// </summary>
            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return NRNodes.SendEmail.ArgumentsCollectionMetadata;
            }
            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return this.Arguments;
            }
            
            #endregion
            #region IParent<ChildType> AttachmentsTypeConversion support

            /// <summary>
            /// The slot holds one conversion at most. MustNotBeSet asserts that it is empty before
            /// the child is stored, so adding a second conversion while one is present is treated
            /// as an error.
            /// </summary>
            void IParent<TypeConversion>.AddChild(TypeConversion child, bool isLazyLoading)
            {
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        this.AttachmentsTypeConversion.MustNotBeSet();
                        this.AttachmentsTypeConversion = child;
                    });
        
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Mirrors AddChild: MustBeSet asserts that a conversion is present before the slot is
            /// cleared, and the deletion is then announced.
            /// </summary>
            void IParent<TypeConversion>.RemoveChild(TypeConversion child)
            {
                int index = -1;
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(false, () =>
                    {
                        this.AttachmentsTypeConversion.MustBeSet();
                        this.AttachmentsTypeConversion = null;
                    });
        
                this.OnCollectionUpdate(NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, index);
            }

            void IParent<TypeConversion>.OnChildUpdate(TypeConversion child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TypeConversion>.GetChildCollectionMetadata(TypeConversion child)
            {
                return NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata;
            }
            ISSCollection<TypeConversion> IParent<TypeConversion>.GetChildCollection(TypeConversion child)
            {
                // The single conversion is wrapped as a sequence to satisfy the collection-based
                // IParent contract.
                return this.AttachmentsTypeConversion.ToSSSequence();
            }
            
            #endregion
            #region IParent<ChildType> Metadata support

            /// <summary>
            /// Same steps as adding an argument: initialize the placeholder sequence, add with a
            /// result check, then notify.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        this.Metadata = this.Metadata.Initialize(this, NRNodes.SendEmail.MetadataCollectionMetadata);
                        (this.Metadata).Add(child).AndCheckResult();
                    });
        
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(NRNodes.SendEmail.MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// The child's position is looked up and checked before removal, because RemoveAt needs
            /// it and it is passed on to OnAfterChildRemoved. For example, a child at position 2 is
            /// removed with RemoveAt(2) and reported with index 2.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                int indexInParent = (this.Metadata).IndexOf(child).AndCheckResult();
                (this.OwnerESpace).DoModelChangeAffectingScopeCaches(false, () => (this.Metadata).RemoveAt(indexInParent));
        
                this.OnCollectionUpdate(NRNodes.SendEmail.MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(NRNodes.SendEmail.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return NRNodes.SendEmail.MetadataCollectionMetadata;
            }
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }
            
            #endregion

            /// <summary>
            /// Chooses the owned collection for a child kind. Expression kinds are not mapped here,
            /// so they and any other kinds are resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<Argument.Kind>.Instance) {
                    return NRNodes.SendEmail.ArgumentsCollectionMetadata;
                }
                if (kind == AbstractObjectKind<TypeConversion.Kind>.Instance) {
                    return NRNodes.SendEmail.AttachmentsTypeConversionCollectionMetadata;
                }
                if (kind is AbstractMetadataKind) {
                    return NRNodes.SendEmail.MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #region JumpTo properties
        
            #region From

            /// <summary>
            /// Gets the value of the From property.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression From
            {
                // Read-only accessor. The expression is replaced through SetFrom, which parses
                // text rather than taking an expression object.
                get { return this._from; }
            }

            /// <summary>
            /// Sets the value of the From property.
            /// </summary>
            /// <param name="value">The expression value in string format to be parsed.</param>
            public void SetFrom(System.String value)
            {
                // Parsing and storing the From expression are delegated to
                // AbstractExpression.SetExpression, with the From descriptor identifying the slot.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, NRNodes.SendEmail.FromPropertyDescriptor, value);
            }
            #endregion

            #region To

            /// <summary>
            /// Gets the value of the To property.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression To
            {
                get { return this._to; }
            }

            /// <summary>
            /// Sets the value of the To property.
            /// </summary>
            /// <param name="value">The expression value in string format to be parsed.</param>
            public void SetTo(System.String value)
            {
                // Same delegation as SetFrom, using the To descriptor to identify the slot.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, NRNodes.SendEmail.ToPropertyDescriptor, value);
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
