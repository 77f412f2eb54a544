/*
 * Models an SMS pattern element that lives under an SMS content node or a WaitForMessage node. It
 * holds a pattern text, a reference to an ISMSDestination and three child collections: arguments,
 * pattern tokens and metadata. Writes to Pattern, Destination and PreviousDestinationValue go
 * through private setters that take the write lock, record an undo field change and then raise a
 * property update. Destination also keeps the target's referer list in step and manages the
 * PreviousValue that allows rebinding by name. The same fields flow through binary undo
 * serialization, XML save and load, merge, reference replacement and the post-import refresh,
 * which reconciles a remembered previous value with the current destination.
 */
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
namespace ServiceStudio.Model
{
    public sealed partial class SMSPattern :
        AbstractObject,
        ISMSPropertiesReferer,
        IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName,
        IIntermediateObject, IParent<AbstractMetadata>, IParent<Argument>, IParent<SMSPatternToken>, IInputParametersConsumer
    {
        /// <summary>
        /// Per-instance cache for the Properties getter. It stays null until the first read, then
        /// holds the array built from the base list plus this class's three descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three static lists are shared by every SMSPattern. specificProperties is filled by
        /// SpecificPropertyCollection, and the other two are filled by PropertyCollection under its
        /// lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
/// <summary>
/// Defines the kind of an <see cref="SMSPattern"/> object.
/// </summary>
        public sealed class Kind :
            AbstractObjectKind<SMSPattern.Kind>,
            IIntermediateObjectKind
        {
            #region AbstractObjectKind implementation
            public override string TagName
            {
                get
                {
                    // The tag name and DocName differ in casing ("SMSPattern" and "SmsPattern"),
                    // and each is returned exactly as written.
                    return "SMSPattern";
                }
            }
            public override string DisplayName
            {
                get
                {
                    return "SMS Pattern";
                }
            }
            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    // A constant true, so the kind is excluded from auto documentation for every
                    // instance.
                    return true;
                }
            }
            /// <summary>
            /// The loader and merge factories both use the private key constructor. That
            /// constructor only installs empty placeholder collections and does not call
            /// OnAfterInit, unlike the constructor that takes a parent.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SMSPattern(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SMSPattern(key);
            }
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // An SMS pattern can only live under a non-queue SMS content node or a
                // WaitForMessage node, on top of the base rules.
                return BaseIsAllowedInKind(parentKind) && (parentKind is Nodes.AbstractNonQueueSMSContentNodeKind ||
                    parentKind == Nodes.WaitForMessage.Kind.Instance);
            }
            public override bool IsSoftwareUnit
            {
                get
                {
                    // The kind counts as a software unit, and SoftwareUnitClass below reports its
                    // class as SMSPattern.
                    return true;
                }
            }
            public override string DocName
            {
                get
                {
                    return "SmsPattern";
                }
            }
            /// <summary>
            /// The destination descriptor serves both as this kind's default property and as its
            /// navigation property, so both lead to the same reference.
            /// </summary>
            public override sealed PropertyDescriptor DefaultPropertyForKind
            {
                get
                {
                    return SMSPattern.DestinationPropertyDescriptor;
                }
            }
            public override sealed PropertyDescriptor NavigationProperty
            {
                get
                {
                    return SMSPattern.DestinationPropertyDescriptor;
                }
            }
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.SMSPattern;
                }
            }
            /// <summary>
            /// Only Pattern and Destination are listed with their metadata here. The instance
            /// Properties list also includes PreviousDestinationValue.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSPattern.PatternPropertyDescriptor, SMSPattern.PatternPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSPattern.DestinationPropertyDescriptor, SMSPattern.DestinationPropertyMetadata);
                }
            }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // The kind declares no runtime properties, so callers get an empty sequence
                    // rather than null.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            /// <summary>
            /// The kind lists arguments, tokens and metadata in that order. The instance
            /// ChildCollections additionally puts TextResourcesCollectionMetadata in front of them.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return SMSPattern.ArgumentsCollectionMetadata;
                    yield return SMSPattern.PatternTokensCollectionMetadata;
                    yield return SMSPattern.MetadataCollectionMetadata;
                }
            }
            #endregion AbstractObjectKind implementation
            #region IIntermediateObjectKind implementation
            /// <summary>
            /// The group is the fixed string "SMS Commands" whatever object is passed. Because
            /// GroupIsPartOfName is false, the group is not meant to be part of the element's name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return "SMS Commands";
            }
            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }
            #endregion IIntermediateObjectKind implementation
        }

        #region AbstractObject implementation
        /// <summary>
        /// Both this property and the explicit IIntermediateObject one return the same singleton
        /// kind instance.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractObjectKind<Kind>.Instance;
            }
        }
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractObjectKind<Kind>.Instance;
            }
        }
        #endregion //AbstractObject implementation

        #region Property Pattern

        /// <summary>
        /// Undo receives these static delegates to read and write the raw field. Writing through
        /// them skips normalization, locking and update events.
        /// </summary>
        private string _pattern;
        private static readonly Func<SMSPattern, string> _patternGetter = obj => obj._pattern;
        private static readonly Action<SMSPattern, string> _patternSetter = (obj, val) => obj._pattern = val;
        /// <summary>
        /// This is the single write path for Pattern, used by the public setter and by merge.
        /// ExitWriteLock sits in finally, so a throwing undo or update step still releases the
        /// lock.
        /// </summary>
        private void SetPattern(string value, SetReason reason)
        {
            // The value is normalized before the comparison, so a write that only differs by
            // emptiness or newlines records no undo step and raises no update.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_pattern != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo entry is recorded before the field changes, so the getter captures
                    // the old value for undo to restore.
                    Undo.Operations.CreateChangeField(this, _patternGetter, _patternSetter, PatternPropertyDescriptor.PropertyCSharpType);
                    _pattern = value;
                    // The update is raised inside the lock, after the field already holds the new
                    // value, so handlers read the new pattern.
                    OnPropertyUpdate(PatternPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions()")]
        public string Pattern
        {
            get
            {
                return _pattern;
            }
            set
            {
                // Public writes always pass SetReason.PropertyChanged, and the new value still
                // goes through the normalization in SetPattern.
                SetPattern(value, SetReason.PropertyChanged);
            }
        }
        /// <summary>
        /// Metadata named "Pattern" with an empty-string default. It identifies this property in
        /// update events, ShouldSerialize and ShouldSave checks, merge skip checks and wasSet
        /// callbacks.
        /// </summary>
        private static readonly PropertyMetadata PatternPropertyMetadata = new PropertyMetadata(
            "Pattern",
            "Pattern",
            false,
            string.Empty,
            true,
            false, false, false, false, false, false, false, false, false, false, false, false, false,
            null);
        /// <summary>
        /// A text-typed descriptor whose accessors go through the public Pattern property. Writes
        /// made through it therefore get the same normalization and undo as a direct assignment,
        /// and ValidateProperties calls ValidateMandatory on it.
        /// </summary>
        public static readonly StringPropertyDescriptor<SMSPattern> PatternPropertyDescriptor = new StringPropertyDescriptor<SMSPattern>(
            new PropertyDescriptorInfo(PropertyType.Text, "Pattern", "Pattern", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => PatternPropertyMetadata,
            obj => obj.Pattern,
            (obj, val) => obj.Pattern = val,
            false);
        #endregion

        #region Property Destination

        /// <summary>
        /// The bound destination, or null when unbound. While it is non-null and was set through
        /// SetDestination, the target holds this pattern as a referer.
        /// </summary>
        private ISMSDestination _destination;
        private static readonly Func<SMSPattern, ISMSDestination> _destinationGetter = obj => obj._destination;
        private static readonly Action<SMSPattern, ISMSDestination> _destinationSetter = (obj, val) => obj._destination = val;
        /// <summary>
        /// This is the single write path for Destination, used by the public setter, by
        /// ReplaceReferences with ReferenceReplaced and by merge with Merge. The comparison uses
        /// reference inequality, so assigning the target already held does nothing. Example: A is
        /// bound and gets replaced by an object that is not a destination. The value is then null
        /// with ReferenceReplaced, A drops this referer, and a PreviousValue is built from A.
        /// </summary>
        private void SetDestination(ISMSDestination value, SetReason reason)
        {
            if (_destination != value)
            {
                EnterWriteLock();
                try
                {
                    #region Actions before set
                    // The old value is kept because the field is overwritten below and the old
                    // target still has to drop this object as a referer.
                    var prevValue = _destination;
                    #endregion

                    #region Change Value and create Undo
                    // Undo is recorded through the raw field delegates before the assignment, as
                    // in SetPattern. The referer and previous-value changes below are made through
                    // their own calls.
                    Undo.Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);
                    _destination = value;
                    #endregion Change Value and create Undo

                    #region Change referers
                    // Referer links follow the field. The new target gains this object and the old
                    // one loses it, so each target's referer list matches what actually points at
                    // it.
                    if (_destination != null)
                    {
                        _destination.AsAbstractObject.AddReferer(this);
                    }

                    if (prevValue != null)
                    {
                        ((IObject)prevValue).AsAbstractObject.RemoveReferer(this);
                    }

                    // A null destination keeps a PreviousValue only when it was cleared by
                    // reference replacement on a live object. A later rename can then rebind it by
                    // name. A plain user clear leaves any earlier PreviousValue in place.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // The PreviousValue is built from the target that was just unbound,
                            // held in prevValue, because the field already holds null at this
                            // point.
                            ISMSDestination prevValueRef = prevValue;
                            PreviousDestinationValue = new PreviousValue(this, prevValueRef);
                        }
                    }
                    else
                    {
                        // Any non-null destination makes the remembered previous value obsolete,
                        // so it is dropped. This also unregisters its named reference.
                        PreviousDestinationValue = null;
                    }
                    #endregion Change referers

                    #region Actions after set
                    // The update is raised last, once referers and the previous value agree with
                    // the new field, and still inside the write lock.
                    OnPropertyUpdate(DestinationPropertyMetadata);
                    #endregion Actions after set
                }
                finally
                {
                    ExitWriteLock();
                }

            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions()")]
        public ISMSDestination Destination
        {
            get
            {
                return _destination;
            }
            set
            {
                // The public setter always passes PropertyChanged, so clearing Destination here
                // never creates a new PreviousValue.
                SetDestination(value, SetReason.PropertyChanged);
            }
        }
        /// <summary>
        /// Metadata named "Destination" with an empty-string default. Its final delegate maps any
        /// object to the SMSScreenAction kind instance.
        /// </summary>
        private static readonly PropertyMetadata DestinationPropertyMetadata = new PropertyMetadata(
            "Destination",
            "Destination",
            false,
            string.Empty,
            true,
            false, false, false, false, false, false, false, false, false, false, false, false, false,
            obj => Flows.SMSScreenAction.Kind.Instance);
        /// <summary>
        /// A destination-typed descriptor with the SMSLink image. Its last two accessors let
        /// descriptor-level code read and write PreviousDestinationValue even though that
        /// property's setter is private.
        /// </summary>
        public static readonly DestinationPropertyDescriptor<SMSPattern, ISMSDestination> DestinationPropertyDescriptor = new DestinationPropertyDescriptor<SMSPattern, ISMSDestination>(
            new PropertyDescriptorInfo(PropertyType.Destination, "Destination", "Destination", "ServiceStudio.Framework/Images/SMSLink.ico", null, false, false, false, true, true, false, false, obj => null, null),
            o => DestinationPropertyMetadata,
            obj => obj.Destination,
            (obj, val) => obj.Destination = val,
            obj => obj.PreviousDestinationValue,
            (obj, val) => obj.PreviousDestinationValue = val);
        #endregion Property Destination

        #region Property PreviousDestinationValue

        /// <summary>
        /// Holds the name information of a lost destination. LoadPropertyAttributes and the undo
        /// deserializing constructor assign this field directly, which skips the
        /// RegisterNamedReference call that SetPreviousDestinationValue makes.
        /// </summary>
        private PreviousValue _previousDestinationValue;
        private static readonly Func<SMSPattern, PreviousValue> _previousDestinationValueGetter = obj => obj._previousDestinationValue;
        private static readonly Action<SMSPattern, PreviousValue> _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;

        /// <summary>
        /// Both the private PreviousDestinationValue setter and MergeRegularProperties come here.
        /// Example: replacing P1 with P2 unregisters P1, records undo, stores P2, registers P2 and
        /// raises an update. Setting null only unregisters the old value.
        /// </summary>
        private void SetPreviousDestinationValue(PreviousValue value, SetReason reason)
        {
            if (_previousDestinationValue != value)
            {
                EnterWriteLock();
                try
                {
                    #region Actions before set
                    // The old named reference is unregistered before the swap and the new one
                    // registered after it. The owner space then only tracks the PreviousValue
                    // currently held.
                    if (_previousDestinationValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);
                    }
                    #endregion

                    #region Change Value and create Undo
                    Undo.Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);
                    _previousDestinationValue = value;
                    #endregion Change Value and create Undo

                    #region Actions after set
                    if (_previousDestinationValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);
                    }

                    // The update fires even when the new value is null, so listeners see the
                    // clearing as well.
                    OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                    #endregion Actions after set
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Only this class changes the previous value. It is set when a destination reference is
        /// lost and cleared when a destination is bound again.
        /// </summary>
        public PreviousValue PreviousDestinationValue
        {
            get
            {
                return _previousDestinationValue;
            }
            private set
            {
                SetPreviousDestinationValue(value, SetReason.PropertyChanged);
            }
        }
        /// <summary>
        /// Metadata for the previous value. Its display name is empty, unlike those of Pattern and
        /// Destination.
        /// </summary>
        private static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata = new PropertyMetadata(
            "PreviousDestinationValue",
            "",
            false,
            string.Empty,
            true,
            false, false, false, true, false, true, false, false, false, false, false, false, true,
            null);
        /// <summary>
        /// This descriptor is tied to DestinationPropertyDescriptor and only gets a getter. Writes
        /// go through the destination descriptor's previous-value setter.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<SMSPattern> PreviousDestinationValuePropertyDescriptor = new PreviousValuePropertyDescriptor<SMSPattern>(
            new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, true, false, false, false, false, false, false, obj => null, null),
            o => PreviousDestinationValuePropertyMetadata,
            obj => obj.PreviousDestinationValue,
            DestinationPropertyDescriptor);
        #endregion Property PreviousDestinationValue

        #region Special Stuff

        /// <summary>
        /// Indicates whether the user should be able to see this element or not
        /// </summary>
        public override bool IsUserVisible
        {
            get
            {
                // A constant false, so this element is hidden from the user whatever its state.
                return false;
            }
        }

        public IParent<SMSPattern> Parent
        {
            get
            {
                // The parent from GetParent is cast to IParent<SMSPattern>. A parent that does not
                // implement that interface throws InvalidCastException here.
                return (IParent<SMSPattern>)GetParent();
            }
        }
        public sealed override void Execute(ParentDependentAction action)
        {
            // Parent-dependent actions are dispatched with this object's typed parent and the
            // object itself.
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: each visitor hook calls the overload typed for SMSPattern, so
            // visitors can handle this type specifically.
            visitor.Visit(this);
        }
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion Special Stuff

        #region Property Collection
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The check-then-assign runs without a lock. The array is built from fixed inputs,
                // so each build gives the same contents in the same order: base, Pattern,
                // Destination, PreviousDestinationValue.
                if (properties == null)
                {
                    properties =
                        base.Properties
                        .Concat(new PropertyDescriptor[] {
                            PatternPropertyDescriptor,
                            DestinationPropertyDescriptor,
                            PreviousDestinationValuePropertyDescriptor 
                        })
                        .ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// The names are compared with string ==, which is ordinal and case-sensitive, and they are
        /// checked before the base lookup. A name like "pattern" falls through to
        /// base.GetPropertyByName.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == PatternPropertyDescriptor.Name)
            {
                return PatternPropertyDescriptor;
            }
            if (name == DestinationPropertyDescriptor.Name)
            {
                return DestinationPropertyDescriptor;
            }
            if (name == PreviousDestinationValuePropertyDescriptor.Name)
            {
                return PreviousDestinationValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
    #endregion Property Collection

     #region Properties Validation
        /// <summary>
        /// Base validation runs first, then the mandatory checks for Pattern and Destination report
        /// through the same addMessage callback. PreviousDestinationValue has no mandatory check.
        /// </summary>
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            PatternPropertyDescriptor.ValidateMandatory(this, addMessage);
            DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
#endregion Properties Validation

        #region Children Collection
        /// <summary>
        /// Lists the collections whose subtree may hold children of the given type. Types with no
        /// match fall through to the element-selector check.
        /// </summary>
        [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
     {
         // The types are compared for exact equality, so any other type falls to the last branch.
         // Example: IObjectWithMetadata yields Arguments and PatternTokens but not Metadata. The
         // final branch yields nothing and only calls
         // CheckIfTypeIsInTypesForESpaceElementSelector.
         if (typeof(Type) == typeof(Argument))
         {
             yield return ArgumentsCollectionMetadata;
         }
         else
         if (typeof(Type) == typeof(IIntermediateObject))
         {
             yield return ArgumentsCollectionMetadata;
             yield return MetadataCollectionMetadata;
             yield return PatternTokensCollectionMetadata;
         }
         else
         if (typeof(Type) == typeof(IObjectWithMetadata))
         {
             yield return ArgumentsCollectionMetadata;
             yield return PatternTokensCollectionMetadata;
         }
         else
         if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
         {
             yield return ArgumentsCollectionMetadata;
         }
         else
         if (typeof(Type) == typeof(IObjectWithTypeConversions))
         {
             yield return ArgumentsCollectionMetadata;
         }
         else
         if (typeof(Type) == typeof(IReferenceableElement))
         {
             yield return ArgumentsCollectionMetadata;
         }
         else
         {
             CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
         } 
     }

    #region Pattern
    /// <summary>
    /// These are direct children only. Unlike the recursive variant above, IIntermediateObject does
    /// not include the pattern tokens here.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
        // This mirrors the recursive variant branch for branch, except that IIntermediateObject
        // yields only Arguments and Metadata here.
        if (typeof(Type) == typeof(Argument))
        {
            yield return ArgumentsCollectionMetadata;
        }
        else
        if (typeof(Type) == typeof(IIntermediateObject))
        {
            yield return ArgumentsCollectionMetadata;
            yield return MetadataCollectionMetadata;
        }
        else
        if (typeof(Type) == typeof(IObjectWithMetadata))
        {
            yield return ArgumentsCollectionMetadata;
            yield return PatternTokensCollectionMetadata;
        }
        else
        if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
        {
            yield return ArgumentsCollectionMetadata;
        }
        else
        if (typeof(Type) == typeof(IObjectWithTypeConversions))
        {
            yield return ArgumentsCollectionMetadata;
        }
        else
        if (typeof(Type) == typeof(IReferenceableElement))
        {
            yield return ArgumentsCollectionMetadata;
        }
        else
        {
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        } 
    }

    /// <summary>
    /// Each collection field starts as an empty placeholder. AddChild swaps in a real collection
    /// through Collections.Initialize, and InitializeCollectionDuringLoad swaps one in during load.
    /// </summary>
    private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
    private static readonly Func<SMSPattern, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;
    private static readonly Action<SMSPattern, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
    private ISSSequence<SMSPatternToken> _patternTokens = Collections.EmptySequence<SMSPatternToken>();
    private static readonly Func<SMSPattern, ISSSequence<SMSPatternToken>> _patternTokensGetter = obj => obj._patternTokens;
    private static readonly Action<SMSPattern, ISSSequence<SMSPatternToken>> _patternTokensSetter = (obj, val) => obj._patternTokens = val;
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    private static readonly Func<SMSPattern, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    private static readonly Action<SMSPattern, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

    /// <summary>
    /// The collection for Argument.Kind children is named "Arguments". The token and metadata
    /// collections below pass null for the name.
    /// </summary>
    public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(
        BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments",
        false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind),
        false, false, false, false, false, false, false, false, false, false);
    public static readonly CollectionMetadata PatternTokensCollectionMetadata = new CollectionMetadata(
        BridaNia.Model.Implementation.CollectionIndex.PatternTokens, null,
        false, false, true, false, false, false, false, null, "All", false, typeof(SMSPatternToken.Kind),
        false, false, false, false, false, false, false, false, false, false);
    /// <summary>
    /// Its element kind type is AbstractMetadataKind, which matches the "is AbstractMetadataKind"
    /// tests in AcceptsKindInCollection and GetChildCollectionMetadataForKind.
    /// </summary>
    public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
        BridaNia.Model.Implementation.CollectionIndex.Metadata, null,
        false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind),
        false, true, false, false, true, false, false, false, false, false);

    /// <summary>
    /// The private setter records undo only when the instance actually changes. It takes no lock
    /// and raises no update itself; AddChild calls it inside DoModelChangeAffectingScopeCaches and
    /// raises the collection update afterwards.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions()")]
    public ISSCollection<Argument> Arguments
    {
        get
        {
            return _arguments;
        }
        private set
        {
            if (_arguments != value)
            {
                Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                _arguments = value;
            }
        }
    }
    /// <summary>
    /// The PatternTokens setter follows the same change-check and undo pattern as Arguments.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions()")]
    public ISSSequence<SMSPatternToken> PatternTokens
    {
        get
        {
            return _patternTokens;
        }
        private set
        {
            if (_patternTokens != value)
            {
                Undo.Operations.CreateChangeField(this, _patternTokensGetter, _patternTokensSetter);
                _patternTokens = value;
            }
        }
    }
    /// <summary>
    /// The Metadata setter follows the same change-check and undo pattern as Arguments.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions()")]
    public ISSSequence<AbstractMetadata> Metadata
    {
        get
        {
            return _metadata;
        }
        private set
        {
            if (_metadata != value)
            {
                Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                _metadata = value;
            }
        }
    }
    /// <summary>
    /// The order of the two sequences is merged from the matched foreign object. A ChildMoved
    /// update is raised only when the order actually changed.
    /// </summary>
    internal override void MergeSequencesOrder()
    {
        // Arguments get no order merge, which matches their treatment elsewhere as an unordered
        // collection. Only this side's collection is null-checked before MergeOrderWith is called
        // with the foreign sequence.
        base.MergeSequencesOrder();
        SMSPattern otherAsType = (SMSPattern)Match.ForeignObject;
        // A collection whose index the match marks as skipped keeps its local order.
        if (!MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.PatternTokens))
        {
            if (PatternTokens != null && this.PatternTokens.MergeOrderWith<SMSPatternToken>(otherAsType.PatternTokens))
            {
                OnCollectionUpdate(PatternTokensCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }
        if (!MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.Metadata))
        {
            if (Metadata != null && this.Metadata.MergeOrderWith<AbstractMetadata>(otherAsType.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }
    }
    #endregion Pattern

    public sealed override IEnumerable<CollectionMetadata> ChildCollections
    {
        get
        {
            // TextResourcesCollectionMetadata is listed first, ahead of the three collections
            // declared in this class.
            yield return TextResourcesCollectionMetadata;
            yield return ArgumentsCollectionMetadata;
            yield return PatternTokensCollectionMetadata;
            yield return MetadataCollectionMetadata;
        }
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", MessageId = "collectionIndex")]
    public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        switch (collectionIndex)
        {
            case BridaNia.Model.Implementation.CollectionIndex.Arguments: 
                // Arguments and tokens accept only the exact kind instance. Metadata accepts any
                // metadata kind. All three also require the kind's own placement rules.
                return ReferenceEquals(childKind, AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this);
            case BridaNia.Model.Implementation.CollectionIndex.PatternTokens: 
                return ReferenceEquals(childKind, AbstractObjectKind<SMSPatternToken.Kind>.Instance) && childKind.IsAllowedIn(this);
            case BridaNia.Model.Implementation.CollectionIndex.Metadata: 
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            // Any other collection index is decided by the base class.
            default: 
                return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
    }

    /// <summary>
    /// The raw fields are returned, placeholders included. skipUnloadedObjects only matters for
    /// indexes passed on to the base.
    /// </summary>
    protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        switch (collectionIndex)
        {
            case BridaNia.Model.Implementation.CollectionIndex.Arguments: 
                return _arguments;
            case BridaNia.Model.Implementation.CollectionIndex.PatternTokens: 
                return _patternTokens;
            case BridaNia.Model.Implementation.CollectionIndex.Metadata: 
                return _metadata;
            default: 
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
    }

    /// <summary>
    /// Loading starts from the read-only placeholder collections created in the constructor. An
    /// empty placeholder is replaced by a real collection sized to capacity. Otherwise every child
    /// must come from the system structure, and those children are kept in a collection enlarged to
    /// fit them. For example, capacity 3 with 2 system children gives 5.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
    {
        switch (collectionIndex)
        {
            case BridaNia.Model.Implementation.CollectionIndex.Arguments: 
            {
                // The feature flag chooses the precondition. With it off, the field must still be
                // the read-only placeholder. With it on, a collection that is not read-only is
                // also accepted when the index may contain system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _arguments.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_arguments.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                }
                if (_arguments.IsEmpty<Argument>())
                {
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                    return;
                }
                // A non-empty collection at this point may only hold system-structure children,
                // and MustBeTrue enforces that before they are copied into the enlarged
                // collection.
                _arguments.All((Argument x) => x.FromSystemStructure).MustBeTrue();
                ISSCollection<Argument> children = _arguments;
                _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + children.Count);
                _arguments.AddAll<Argument>(children);
                return;
            }
            // Same steps as Arguments, but a sequence is created, which keeps the positional order
            // that IndexOf and RemoveAt rely on.
            case BridaNia.Model.Implementation.CollectionIndex.PatternTokens: 
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _patternTokens.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_patternTokens.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                }
                if (_patternTokens.IsEmpty<SMSPatternToken>())
                {
                    _patternTokens = Collections.CreateSSSequence<SMSPatternToken>(this, PatternTokensCollectionMetadata, capacity);
                    return;
                }
                _patternTokens.All((SMSPatternToken x) => x.FromSystemStructure).MustBeTrue();
                ISSSequence<SMSPatternToken> children = _patternTokens;
                _patternTokens = Collections.CreateSSSequence<SMSPatternToken>(this, PatternTokensCollectionMetadata, capacity + children.Count);
                _patternTokens.AddAll<SMSPatternToken>(children);
                return;
            }
            // Same steps again for the metadata sequence.
            case BridaNia.Model.Implementation.CollectionIndex.Metadata: 
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                }
                if (_metadata.IsEmpty<AbstractMetadata>())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }
                _metadata.All((AbstractMetadata x) => x.FromSystemStructure).MustBeTrue();
                ISSSequence<AbstractMetadata> children = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + children.Count);
                _metadata.AddAll<AbstractMetadata>(children);
                return;
            }
            default: 
                // Indexes not owned here are initialized by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
        }
    }

    /// <summary>
    /// The checks go through the public properties, so a placeholder collection counts as empty.
    /// </summary>
    public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
    {
        switch (collectionIndex)
        {
            case BridaNia.Model.Implementation.CollectionIndex.Arguments: 
                return Arguments.IsEmpty<Argument>();
            case BridaNia.Model.Implementation.CollectionIndex.PatternTokens: 
                return PatternTokens.IsEmpty<SMSPatternToken>();
            case BridaNia.Model.Implementation.CollectionIndex.Metadata: 
                return Metadata.IsEmpty<AbstractMetadata>();
            default: 
                return base.ChildCollectionIsEmpty(collectionIndex);
        }
    }

    #region IParent<Argument> implementation
    /// <summary>
    /// The order is: mutate under the scope-cache change, then OnAfterChildAdded, then the
    /// ChildCreated collection update. AndCheckResult checks the result of Add, so a failed add
    /// stops there before any notification.
    /// </summary>
    void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            // The placeholder empty collection is swapped for a real one on the first add, inside
            // the scope-cache change.
            this.Arguments = Collections.Initialize<Argument>(this.Arguments, this, ArgumentsCollectionMetadata);
            this.Arguments.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<Argument>.RemoveChild(Argument child)
    {
        // Arguments are an unordered collection, so no position is reported and -1 is passed on.
        int indexInParent = -1;
        // Removal runs under the scope-cache change with isLazyLoading false. The ChildDeleted
        // update is raised before OnAfterChildRemoved, the reverse of the order used when adding.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
            this.Arguments.Remove(child).AndCheckResult();
        });
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// A child's change is reported as a ChildUpdated update on the Arguments collection. The
    /// originating metadata, its owner and the tracking flag are passed along, then
    /// OnAfterChildUpdated runs.
    /// </summary>
    void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    /// <summary>
    /// The child argument is ignored: every Argument maps to the single Arguments collection.
    /// </summary>
    CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
    {
        return ArgumentsCollectionMetadata;
    }

    ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
    {
        return this.Arguments;
    }

    #endregion IParent<Argument> implementation

    #region IParent<SMSPatternToken> implementation
    /// <summary>
    /// Tokens are added the same way as arguments, with the placeholder swapped for a real sequence
    /// on the first add.
    /// </summary>
    void IParent<SMSPatternToken>.AddChild(SMSPatternToken child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            this.PatternTokens = Collections.Initialize<SMSPatternToken>(this.PatternTokens, this, PatternTokensCollectionMetadata);
            this.PatternTokens.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(PatternTokensCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<SMSPatternToken>.RemoveChild(SMSPatternToken child)
    {
        // The index is taken before removal because the child is gone afterwards.
        // OnAfterChildRemoved then reports where it was.
        var indexInParent = this.PatternTokens.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
            this.PatternTokens.RemoveAt(indexInParent);
        });
        // As with arguments, the collection update comes before OnAfterChildRemoved, which gets
        // the index captured before removal.
        OnCollectionUpdate(PatternTokensCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// Token updates are forwarded as ChildUpdated on the PatternTokens collection, passing the
    /// originating change data.
    /// </summary>
    void IParent<SMSPatternToken>.OnChildUpdate(SMSPatternToken child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(PatternTokensCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<SMSPatternToken>.GetChildCollectionMetadata(SMSPatternToken child)
    {
        return PatternTokensCollectionMetadata;
    }

    ISSCollection<SMSPatternToken> IParent<SMSPatternToken>.GetChildCollection(SMSPatternToken child)
    {
        return this.PatternTokens;
    }

    #endregion IParent<SMSPatternToken> implementation

    #region IParent<AbstractMetadata> implementation
    /// <summary>
    /// Metadata children are added through the same swap-then-add steps as tokens.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata);
            this.Metadata.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
    {
        // The index is read before removal, as for tokens, so OnAfterChildRemoved can report the
        // old position.
        var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
            this.Metadata.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// Metadata updates are forwarded as ChildUpdated on the Metadata collection.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
    {
        return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
    {
        return this.Metadata;
    }

    #endregion IParent<AbstractMetadata> implementation

    /// <summary>
    /// Argument and token kinds must be the exact singleton instances, while any
    /// AbstractMetadataKind maps to Metadata. Other kinds are resolved by the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        if (ReferenceEquals(kind, AbstractObjectKind<Argument.Kind>.Instance))
        {
            return ArgumentsCollectionMetadata;
        }
        if (ReferenceEquals(kind, AbstractObjectKind<SMSPatternToken.Kind>.Instance))
        {
            return PatternTokensCollectionMetadata;
        }
        if (kind is AbstractMetadataKind)
        {
            return MetadataCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
    }

    #endregion Children Collection

    #region Creation Methods

    /// <summary>
    /// Creates a new instance of the <see cref="SMSPattern"/> class.
    /// </summary>
    /// <param name="parent">The parent of the new instance.</param>
    /// <remarks>
    /// This is the default constructor. Please note that ownership of the instance is not transferred to <paramref name="parent"/>. 
    /// It must also implement <see cref="IParent{SMSPattern}"/>.
    /// </remarks>
    public SMSPattern(Nodes.AbstractNonQueueSMSContentNode parent) : this((IParent<SMSPattern>)parent)
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="SMSPattern"/> class.
    /// </summary>
    /// <param name="parent">The parent of the new instance.</param>
    /// <remarks>
    /// This is the default constructor. Please note that ownership of the instance is not transferred to <paramref name="parent"/>. 
    /// It must also implement <see cref="IParent{SMSPattern}"/>.
    /// </remarks>
    public SMSPattern(Nodes.WaitForMessage parent) : this((IParent<SMSPattern>)parent)
    {
    }

    /// <summary>
    /// Both typed-parent constructors funnel here. The parent goes to the base as an
    /// AbstractObject, and OnAfterInit runs under the write lock, which is released in finally.
    /// </summary>
    public SMSPattern(IParent<SMSPattern> parent) : base(parent.AsAbstractObject)
    {
        _arguments = Collections.EmptyCollection<Argument>();
        _patternTokens = Collections.EmptySequence<SMSPatternToken>();
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        EnterWriteLock();
        try
        {
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SMSPattern"/> class.
    /// </summary>
    private SMSPattern(ObjectKey key)
        : base(key)
    {
        // The collections start as empty placeholders so that readers never see null before
        // loading or the first add.
        _arguments = Collections.EmptyCollection<Argument>();
        _patternTokens = Collections.EmptySequence<SMSPatternToken>();
        _metadata = Collections.EmptySequence<AbstractMetadata>();

    }

    #endregion

    #region Undo methods
    /// <summary>
    /// Initializes a new instance of the <see cref="SMSPattern"/> class with data read from the <paramref name="reader"/>.
    /// </summary>
    /// <param name="reader">The reader containing serialized data.</param>
    public SMSPattern(Undo.IUndoDeserializer reader) : base(reader)
    {
            // These placeholders are overwritten by the reads below. The null checks after each
            // collection read put a placeholder back.
            _arguments = Collections.EmptyCollection<Argument>();
            _patternTokens = Collections.EmptySequence<SMSPatternToken>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        // Fields are read in the same order Serialize writes them. Any reordering on one side must
        // be matched on the other.
        reader.Read(out _pattern);
        reader.Read(out _destination);
        reader.Read(out _previousDestinationValue);
        reader.Read(out _arguments);
        // A collection read back as null is replaced by an empty placeholder, which keeps the
        // never-null rule for the collection properties.
        if (_arguments == null)
        {
            _arguments = Collections.EmptyCollection<Argument>();
        }
        reader.Read(out _patternTokens);
        if (_patternTokens == null)
        {
            _patternTokens = Collections.EmptySequence<SMSPatternToken>();
        }
        reader.Read(out _metadata);
        if (_metadata == null)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
    }

    /// <summary>
    /// Writes the binary representation of this object in a stream.
    /// </summary>
    public override void Serialize(Serialization.IBinarySerializer writer)
    {
        // Base state is written first, then the six fields in the order the deserializing
        // constructor reads them, each gated by its own metadata. The collections are written
        // through their public properties.
        base.Serialize(writer);

        if (writer.ShouldSerialize(PatternPropertyMetadata))
            writer.Write(_pattern);

        if (writer.ShouldSerialize(DestinationPropertyMetadata))
            writer.Write(_destination);

        if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata))
            writer.Write(_previousDestinationValue);

        if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
            writer.Write(Arguments);

        if (writer.ShouldSerialize(PatternTokensCollectionMetadata))
            writer.Write(PatternTokens);

        if (writer.ShouldSerialize(MetadataCollectionMetadata))
            writer.Write(Metadata);
    }
    #endregion

    #region File Methods
    #region Property Attributes
        /// <summary>
        /// The fields are assigned directly, with no undo entry, referer update or named-reference
        /// registration. The destination is resolved by loader.LoadReference with this object and
        /// the destination metadata.
        /// </summary>
        public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _pattern = loader.GetString(PatternPropertyMetadata);
            _destination = loader.LoadReference<ISMSDestination>(this, DestinationPropertyMetadata);
            _previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
        }
        /// <summary>
        /// SaveReference receives both the destination and the previous-value metadata, plus the
        /// target as an AbstractObject or null when unbound.
        /// </summary>
        public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, PatternPropertyMetadata))
                saver.AddAttribute(PatternPropertyMetadata, _pattern);
            if (saver.ShouldSave(this, DestinationPropertyMetadata))
                saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, _destination == null ? null : ((IObject)_destination).AsAbstractObject);
            // The previous value is written only while no destination is bound, because a bound
            // destination makes it irrelevant.
            if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata) &&
                _previousDestinationValue != null && _destination == null)
                saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
        }
    #endregion Property Attributes
    #region Children 

    /// <summary>
    /// Base children load first, then arguments, tokens and metadata, each only when the loader
    /// accepts that collection.
    /// </summary>
    protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
    {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(ArgumentsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
        }
        if (loader.ShouldLoad(PatternTokensCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.PatternTokens);
        }
        if (loader.ShouldLoad(MetadataCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }
    }

    /// <summary>
    /// Base children are saved first, then the three collections in the same order used when
    /// loading, each passed with its count.
    /// </summary>
    public override void SaveChildren(Serialization.IXmlSerializer saver)
    {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
        {
            // Arguments are saved sorted by key so that the output is stable for an unordered
            // collection. Tokens and metadata keep their sequence order.
            saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
        }
        if (saver.ShouldSave(this, PatternTokensCollectionMetadata))
        {
            saver.SaveChildren(this, PatternTokensCollectionMetadata, PatternTokens, PatternTokens.Count);
        }
        if (saver.ShouldSave(this, MetadataCollectionMetadata))
        {
            saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
    }

    #endregion Children
#endregion File Methods
    #region Reference Handling Methods

    /// <summary>
    /// A replaced target goes through SetDestination with ReferenceReplaced. If newObject is not an
    /// ISMSDestination, the destination becomes null and the old target is remembered as a previous
    /// value.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
    {
        // Base replacement runs first. The match uses reference identity against the destination's
        // AbstractObject. Example: bound to A, with A replaced by B that is an ISMSDestination,
        // SetDestination moves the referer from A to B and clears any previous value.
        base.ReplaceReferences(previousObject, newObject);
        if (_destination != null && ReferenceEquals(previousObject, _destination.AsAbstractObject))
        {
            ISMSDestination other = newObject as ISMSDestination;
            SetDestination(other, SetReason.ReferenceReplaced);
        }
    }

    /// <summary>
    /// Cleanup only touches the field when the object being cleaned up is the current destination.
    /// Other objects leave the destination as it is.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject)
    {
        base.CleanupReferences(previousObject);
        // Cleanup must run with change tracking off. The field is cleared directly, with no undo
        // entry, referer update or previous value.
        OwnerESpace.TrackChanges.MustBeFalse();
        if (_destination != null && ReferenceEquals(previousObject, _destination.AsAbstractObject))
        {
            _destination = null;
        }
    }

    /// <summary>
    /// Base referenced objects come first, then the destination when bound. The previous value is
    /// not yielded because it is not an object reference.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects
    {
        get
        {
            foreach (AbstractObject obj in base.ReferedObjects)
            {
                yield return obj;
            }
            if (_destination != null)
            {
                yield return _destination.AsAbstractObject;
            }
        }
    }

    #endregion Reference Handling methods

    #region IArgumentParameters Implementation

    /// <summary>
    /// The synchronization hooks capture no state before synchronizing and do nothing after it.
    /// </summary>
    object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() 
    { 
        return null;
    }

    void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments (object stateBeforeSynchronization)
    { 
    }

    IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
    {
        get
        {
            // Each Argument is exposed through its IArgument view. The destination acts as the
            // parameter provider.
            return Arguments.Cast<IArgument<IInputParameter>>();
        }
    }

    /// <summary>
    /// The provider is the destination itself, null when unbound. Returning it without a cast means
    /// ISMSDestination converts implicitly to this provider interface.
    /// </summary>
    IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
    {
        get
        {
            return Destination;
        }
    }

    /// <summary>
    /// Synchronization is given the destination descriptor and the current previous value alongside
    /// the provider.
    /// </summary>
    PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
    {
        get
        {
            return DestinationPropertyDescriptor;
        }
    }

    PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
    {
        get
        {
            return PreviousDestinationValue;
        }
    }

    /// <summary>
    /// The new argument is constructed with this pattern as its parent.
    /// </summary>
    IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
    {
        return new Argument(this);
    }

    IInputParametersProvider IInputParametersConsumer.ParametersProvider
    {
        get
        {
            // The non-generic consumer interface exposes the same destination as its provider.
            return Destination;
        }
    }
    #endregion IArgumentParameters Implementation

    #region Rebind

    /// <summary>
    /// Rebinding only applies when the renamed object's name matches the stored previous name,
    /// ignoring case. It succeeds only if the object is an ISMSDestination, the name used in the
    /// reference also matches, and the descriptor accepts it. Any other case under that match
    /// returns false. A name that does not match returns true and changes nothing.
    /// </summary>
    bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
    {
        bool isValid = true;
        // Both names are read from the renamed object before any check, and the name used in the
        // reference is computed relative to this pattern. Example: stored previous name "Confirm"
        // and renamed object "confirm" match ignoring case, so the remaining checks decide.
        var refToRebindName = ((IObject) renamedObj).AsAbstractObject.GetNameUsedInReference(this);
        var renamedObjName = ((IObject) renamedObj).AsAbstractObject.Name;
        if (PreviousDestinationValue != null && renamedObjName.EqualsIgnoreCase(PreviousDestinationValue.PreviousName))
        {
            ISMSDestination refToRebind = renamedObj as ISMSDestination;
            if (refToRebind == null)
            {
                isValid = false;
            }
            else
            if (refToRebindName.EqualsIgnoreCase(PreviousDestinationValue.PreviousNameUsedInReference) &&
                DestinationPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj))
            {
                // Setting Destination to a non-null value already clears the previous value, so
                // the explicit clear below finds nothing left to change.
                this.Destination = refToRebind;
                PreviousDestinationValue = null;
            }
            else
            {
                isValid = false;
            }
        }
        return isValid;
    }

    /// <summary>
    /// Yields at most one name: the previous destination name while the destination is unbound.
    /// </summary>
    IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
    {
        get
        {
            if (PreviousDestinationValue != null)
            {
                yield return PreviousDestinationValue.PreviousName;
            }
        }
    }

    #endregion Rebind

    #region Merge
    /// <summary>
    /// After base events, an update is raised for each of the three properties that wasSet reports,
    /// in the order Pattern, Destination, previous value.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(PatternPropertyMetadata))
        {
            OnPropertyUpdate(PatternPropertyMetadata);
        }

        if (wasSet(DestinationPropertyMetadata))
        {
            OnPropertyUpdate(DestinationPropertyMetadata);
        }

        if (wasSet(PreviousDestinationValuePropertyMetadata))
        {
            OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
        }
    }

    /// <summary>
    /// The previous value is merged before the destination. A destination set last can then
    /// overwrite or clear the previous value that came from the foreign side.
    /// </summary>
    internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
    {
        base.MergeRegularProperties(skippedProperties);
        var otherSMSPattern = (SMSPattern)Match.ForeignObject;

        if (MergeExtensions.SkipProperty(Match, PreviousDestinationValuePropertyMetadata))
        {
            skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
        }
        else
        {
            // The foreign PreviousValue is used as it stands. Unlike the destination, it is not
            // mapped through MatchTree.
            SetPreviousDestinationValue(otherSMSPattern.PreviousDestinationValue, SetReason.Merge);
        }
        if (MergeExtensions.SkipProperty(Match, PatternPropertyMetadata))
        {
            skippedProperties.Add(PatternPropertyMetadata);
        }
        else
        {
            // The merged pattern goes through SetPattern, so it is normalized and an unchanged
            // value records nothing.
            SetPattern(otherSMSPattern.Pattern, SetReason.Merge);
        }
        if (MergeExtensions.SkipProperty(Match, DestinationPropertyMetadata))
        {
            skippedProperties.Add(DestinationPropertyMetadata);
        }
        else
        {
            var foreignpropValue = otherSMSPattern.Destination;
            // The foreign destination is mapped to its local counterpart. A target with no local
            // match ends up null.
            ISMSDestination localPropValue = foreignpropValue == null ? null : (ISMSDestination)MatchTree.ForeignToLocal(foreignpropValue.AsAbstractObject);
            if (localPropValue != null && localPropValue.AsAbstractObject.IsZombie)
            {
                localPropValue = null; //we can't refer a zombie, since it may be deleted later.
            }
            // When the foreign side had a destination that cannot be resolved locally, a previous
            // value is recorded from the foreign object. It is recorded before the destination is
            // set, so the reference can later be rebound by name.
            if (localPropValue == null && foreignpropValue != null)
            {
                ISMSDestination foreignpropValueRef = foreignpropValue;
                PreviousDestinationValue = new PreviousValue(this, foreignpropValueRef);
            }
            // Example: the foreign side points at F with no local counterpart. A previous value is
            // built from F and the destination becomes null, and because the reason is Merge,
            // SetDestination adds no second previous value. With a non-null local value,
            // SetDestination clears the previous value instead.
            SetDestination(localPropValue, SetReason.Merge);
        }

    }

    #endregion Merge

    #region AsScopeEntry
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="object", Justification="Really stands for an 'AbstractObject'.")]
    public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
    {
        // Each call creates a new scope entry wrapping this pattern with the given parent and
        // context.
        return new SMSPatternScopeEntry(parent, context, this);
    }

    protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
    {
        // The top-level scope cache is a new SMSPatternScopeCache owned by this pattern.
        return new SMSPatternScopeCache(this);
    }

    #region ScopeEntry
    /// <summary>
    /// This entry adds nothing to the base entry except an Owner typed as SMSPattern.
    /// </summary>
    private class SMSPatternScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry
    {
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification= "Subclass constructor specifics.")]
        public SMSPatternScopeEntry (ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SMSPattern owner) : base(parent, context, owner)
        {
        }

        private new SMSPattern Owner
        {
            get
            {
                return (SMSPattern)base.OwnerObject;
            }
        }
    }
    #endregion ScopeEntry

    #region ScopeCache
    private class SMSPatternScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache
    {
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification= "Subclass constructor specifics.")]
        public SMSPatternScopeCache(SMSPattern owner)
            : base(owner)
        {
        }

        private new SMSPattern Owner 
        {
            get
            {
                return (SMSPattern)base.owner;
            }
        }

        /// <summary>
        /// Only base entries are added, so the pattern contributes no scope entries of its own.
        /// </summary>
        protected override void AddEntries()
        {
            base.AddEntries();
        
        }

    }
    #endregion ScopeCache

    #endregion AsScopeEntry

    #region Refresh
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
    {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        // A changed destination may expose different input parameters, so the arguments are
        // resynchronized with it.
        if (wasSet(DestinationPropertyMetadata))
        {
            // Argument synchronization runs before the reconciliation below, so it sees the
            // destination as it stood at the start of the refresh.
            this.SynchronizeArguments();
        }

        // After an import or merge, a remembered previous value is reconciled. A still-valid
        // destination drops it. Otherwise the destination is looked up by the previous value. On
        // success the previous value is cleared, and if nothing is found the named reference stays
        // registered for later rebinding.
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
            // Example: after an import, previous value P is held and destination D is invalid. The
            // lookup by P returns D2, so Destination is set to D2, which already clears P, and the
            // explicit clear then finds nothing to change. If the lookup returns null, Destination
            // is cleared with PropertyChanged, P stays, and RegisterNamedReference registers it,
            // which also covers a P loaded straight into the field.
            if (PreviousDestinationValue != null && !IsZombie)
            {
                if (Destination != null)
                {
                    if (DestinationPropertyDescriptor.IsValid(this, Destination))
                    {
                        PreviousDestinationValue = null;
                    }
                    else
                    {
                        Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
                        if (Destination == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                        }
                        else
                        {
                            PreviousDestinationValue = null;
                        }
                    }
                }
                else
                {
                    Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);

                    if (Destination == null)
                    {
                        OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                    }
                    else
                    {
                        PreviousDestinationValue = null;
                    }
                }
            }
        }
        
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
            // This runs after the reconciliation above, so coercion sees the final destination.
            DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
    }

    #endregion Refresh

    #region Dynamic Properties

    /// <summary>
    /// The list is built once for all instances. It holds Pattern and Destination plus three
    /// wrappers for the child collections, and leaves out PreviousDestinationValue.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            if (specificProperties == null)
            {
                specificProperties = new List<IPropertyDescriptor>() {
                    PatternPropertyDescriptor,
                    DestinationPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.PatternTokens, "PatternTokens"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                };
            }
            return specificProperties;
        }
    }

    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            // The lock keeps concurrent callers from building the lazily created property list
            // twice.
            lock (typeof(SMSPattern))
            {
                if (inheritedProperties == null)
                {
                    inheritedProperties = new List<IPropertyDescriptor>();
                }
                // The list is built once: inherited entries first, then the specific ones, and
                // then CustomizePropertiesOrder is applied before the list is cached and returned.
                if (propertyCollection == null)
                {
                    propertyCollection = new List<IPropertyDescriptor>();
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                    CustomizePropertiesOrder(propertyCollection);
                }
                return propertyCollection;
            }
        }
    }

    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
    {
        base.InnerAddModelFeaturesUsages(addUsage);
        // The ElementsMetadata feature usage is added once if any metadata child's kind has no
        // feature or has a feature other than ElementsMetadata.
        if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
        {
            addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
    }

    #endregion Dynamic Properties

    #region SMS pattern/destination messages
    bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
    {
        // The pattern contributes properties whatever the force-show flag is.
        return true;
    }

    /// <summary>
    /// Patterns are never a valid destination target and always count as disconnected;
    /// DestinationProperty is always null.
    /// </summary>
    public bool IsValidDestination(IDestination destination)
    {
        return false;
    }

    public IDestinationPropertyDescriptor DestinationProperty
    {
        // A constant null, so the pattern exposes no destination property of its own.
        get { return null; }
    }

    public bool IsDisconnected(IDestination destination)
    {
        // A constant true for every destination passed in.
        return true;
    }
    #endregion SMS pattern/destination messages
}
}
