/*
 * Holds a read-only model element that describes a web block signature: its name, description,
 * icon, hidden flag, screen-destination flag, audit fields, original key and name, and two
 * signature hashes. It exposes these through the block signature interfaces as filtered views over
 * its custom events, input parameters and reference widgets. Every private setter follows one
 * sequence: normalize the value, skip if unchanged, take the write lock, record an undo change,
 * assign the field, raise a property update, and release the lock. The class also resolves
 * property descriptors by name, validates the description and original key, caches a grid layout
 * helper, and maps a queried child type to the collections that may hold it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model.NewRuntime
{
    /// <devdoc>
    /// User visible ServiceStudio reference web block
    /// </devdoc>
    public sealed partial class ReferenceWebBlock: AbstractReferenceWebBlock, IBlockSignature, IObjectWithDescription, IObjectWithCustomizableIcon, IMobileBlockSignature
    {
        /// <summary>
        /// Cache for the Properties getter. It stays null until the first read, then holds an array
        /// of the base descriptors followed by this class's fourteen descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region IBlockSignature members

        /// <summary>
        /// The signature interface members are explicit implementations that forward to the public
        /// properties, so callers typed as IBlockSignature read the same backing fields.
        /// </summary>
        string IBlockSignature.CreatedBy { get { return CreatedBy; } }

        string IBlockSignature.Description { get { return Description; } }

        /// <summary>
        /// Returns the _image array itself through Image, so the interface reader and the model
        /// share one byte array.
        /// </summary>
        byte[] IBlockSignature.Icon { get { return Image; } }

        string IBlockSignature.LastMergedBy { get { return LastMergedBy; } }

        DateTime IBlockSignature.LastMergedDate { get { return LastMergedDate; } }

        string IBlockSignature.LastModifiedBy { get { return LastModifiedBy; } }

        DateTime IBlockSignature.LastModifiedDate { get { return LastModifiedDate; } }

        /// <summary>
        /// The interface setter goes through SetName(value), which uses SetReason.PropertyChanged,
        /// so a name set through the signature still gets clash resolution and an undo record.
        /// </summary>
        string IBlockSignature.Name { get { return Name; } set { SetName(value); } }

        /// <summary>
        /// OfType drops any custom event that does not implement IBlockEventSignature and evaluates
        /// lazily, so each enumeration reflects the collection's current contents.
        /// </summary>
        IEnumerable<IBlockEventSignature> IBlockSignature.Events { get { return CustomEvents.OfType<IBlockEventSignature>(); } }

        IEnumerable<IInputParameterSignature> IBlockSignature.InputParameters { get { return InputParameters.OfType<IInputParameterSignature>(); } }

        /// <summary>
        /// IBlockSignature.Widgets and IMobileBlockSignature.Widgets both filter the same
        /// ReferenceWidgets collection, each by its own interface. A widget appears in both only if
        /// it implements both.
        /// </summary>
        IEnumerable<IWidgetSignature> IBlockSignature.Widgets { get { return ReferenceWidgets.OfType<IWidgetSignature>(); } }

        bool IMobileBlockSignature.HasScreenDestination { get { return HasScreenDestination; } }

        IEnumerable<IMobileWidgetSignature> IMobileBlockSignature.Widgets { get { return ReferenceWidgets.OfType<IMobileWidgetSignature>(); } }

        /// <summary>
        /// The null-conditional returns null when there is no StyleSheet. The style sheet uses
        /// EffectiveValue, while the JavaScript below uses Value.
        /// </summary>
        string IBlockSignature.StyleSheet { get { return StyleSheet?.EffectiveValue; } }

        string IBlockSignature.JavaScript { get { return JavaScript?.Value; } }

        #endregion

        #region Overriden members

        /// <summary>
        /// The kind is a singleton from the generic AbstractReferenceWebBlockKind closed over the
        /// nested Kind type, so all instances return the same object.
        /// </summary>
        public sealed override AbstractReferenceWebBlockKind AbstractReferenceWebBlockKind { get { return ServiceStudio.Model.AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance; } }

        #endregion

        #region Private methods
        /// <summary>
        /// Name setter shared by the public SetName and the interface setter. The value is
        /// normalized before both the clash check and the equality test, so a value that normalizes
        /// to the current name causes no lock, undo entry or notification.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Clash resolution runs only for PropertyChanged. If NameClash returns the current
            // name, the comparison below makes the call a no-op. Other reasons store the
            // normalized value as given.
            if (reason == SetReason.PropertyChanged)
            {
                // Ensure not repeating names
                value = AbstractObject.NameClash(this, value);
            }

            if (_name != value)
            {
                // The lock is taken before the try so the finally releases only a lock actually
                // acquired. Any exception from the callback, the undo recording or the
                // notification still reaches ExitWriteLock.
                EnterWriteLock();

                try
                {
                    // When the owning eSpace sets SkipOnBeforeNameChange, the pre-change callback
                    // is not invoked, but the undo record, assignment and notification still
                    // happen.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Called while _name still holds the old value, so Name passes the old
                        // name and value passes the new, already clash-resolved one.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Called before _name is overwritten, so it runs while the getter still reads
                    // the previous value.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Raised after the assignment, so listeners reading Name inside the update see
                    // the new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same locked sequence as the name setter, but without clash resolution or a before-change
        /// callback. Newlines are normalized rather than removed, so a description can span several
        /// lines.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Byte arrays are compared by reference. A new array with identical bytes counts as a
        /// change and produces an undo record and a notification.
        /// </summary>
        private void SetImage(byte[] value, SetReason reason)
        {
            if (_image != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                    _image = value;
                    OnPropertyUpdate(ImagePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Hidden feeds CanBeUserDeleted and IsUserVisible, so a change here alters both on their
        /// next read.
        /// </summary>
        private void SetHidden(bool value, SetReason reason)
        {
            if (_hidden != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor.PropertyCSharpType);
                    _hidden = value;
                    OnPropertyUpdate(HiddenPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Backs IMobileBlockSignature.HasScreenDestination and follows the same lock, undo, assign
        /// and notify sequence.
        /// </summary>
        private void SetHasScreenDestination(bool value, SetReason reason)
        {
            if (_hasScreenDestination != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _hasScreenDestinationGetter, _hasScreenDestinationSetter, HasScreenDestinationPropertyDescriptor.PropertyCSharpType);
                    _hasScreenDestination = value;
                    OnPropertyUpdate(HasScreenDestinationPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Audit text fields go through the same newline-removing normalization as the name before
        /// comparison. There is no clash check here, so duplicates across objects are allowed.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last-modifier field.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind, so the same instant with a
        /// different Kind is treated as unchanged and not stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last-merger field.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses the same tick-based DateTime comparison as SetLastModifiedDate.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The change test relies on ObjectKey's != operator. OriginalKey is mandatory in
        /// ValidateProperties, but this setter still accepts any value.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The original name is normalized like the name, but no clash resolution applies.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalName != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Guid comparison is by value, so assigning an equal Guid records nothing.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same value-based Guid check as SetFullSignatureHash, for the compatibility hash.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();

                try
                {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Name is read-only as a property. Writes go through SetName, so the clash and undo logic
        /// cannot be bypassed from outside.
        /// </summary>
        public sealed override string Name { get { return _name; } }

        /// <summary>
        /// Always passes SetReason.PropertyChanged, so a public rename is checked for clashes with
        /// NameClash before it is stored.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Each public setter below passes SetReason.PropertyChanged, so every assignment made
        /// through them is normalized, compared, undo-recorded and notified by the matching private
        /// setter.
        /// </summary>
        public Guid CompatibilitySignatureHash { get { return _compatibilitySignatureHash; } set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); } }

        public Guid FullSignatureHash { get { return _fullSignatureHash; } set { SetFullSignatureHash(value, SetReason.PropertyChanged); } }

        public string OriginalName { get { return _originalName; } set { SetOriginalName(value, SetReason.PropertyChanged); } }

        public ObjectKey OriginalKey { get { return _originalKey; } set { SetOriginalKey(value, SetReason.PropertyChanged); } }

        public DateTime LastMergedDate { get { return _lastMergedDate; } set { SetLastMergedDate(value, SetReason.PropertyChanged); } }

        public string LastMergedBy { get { return _lastMergedBy; } set { SetLastMergedBy(value, SetReason.PropertyChanged); } }

        public DateTime LastModifiedDate { get { return _lastModifiedDate; } set { SetLastModifiedDate(value, SetReason.PropertyChanged); } }

        public string LastModifiedBy { get { return _lastModifiedBy; } set { SetLastModifiedBy(value, SetReason.PropertyChanged); } }

        public string CreatedBy { get { return _createdBy; } set { SetCreatedBy(value, SetReason.PropertyChanged); } }

        public bool HasScreenDestination { get { return _hasScreenDestination; } set { SetHasScreenDestination(value, SetReason.PropertyChanged); } }

        public bool Hidden { get { return _hidden; } set { SetHidden(value, SetReason.PropertyChanged); } }

        public byte[] Image { get { return _image; } set { SetImage(value, SetReason.PropertyChanged); } }

        public string Description { get { return _description; } set { SetDescription(value, SetReason.PropertyChanged); } }

        /// <summary>
        /// Only non-hidden blocks can be deleted by the user.
        /// </summary>
        public override bool CanBeUserDeleted { get { return !Hidden; } }

        /// <summary>
        /// Always true, whatever the other fields hold.
        /// </summary>
        public override bool IsReadOnly { get { return true; } }

        /// <summary>
        /// A hidden block is still user-visible while IsBeingUpgradedToNonHidden() reports true for
        /// it. Otherwise visibility is the inverse of Hidden.
        /// </summary>
        public override bool IsUserVisible { get { return !Hidden || this.IsBeingUpgradedToNonHidden(); } }

        /// <summary>
        /// The direct cast throws InvalidCastException if the parent is of another type, and yields
        /// null if GetParent returns null.
        /// </summary>
        public ReferenceWebFlow Parent { get { return (ReferenceWebFlow)GetParent(); } }
        #endregion

        #region ParentDependentAction
        /// <summary>
        /// Double dispatch: the action receives the typed ReferenceWebFlow parent together with
        /// this block.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }
        #endregion

        #region Visitor
        /// <summary>
        /// Visitor double dispatch, so the visitor's ReferenceWebBlock overload is chosen at
        /// compile time here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Recursive visitors get their own enter hook for this type. The returned VisitorResult is
        /// passed back to the caller unchanged.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Exit counterpart of CallOnEnterOfVisitor, also typed to this class.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region Static Property Descriptors
        /// <summary>
        /// Lists the base descriptors first and then this class's own fourteen in a fixed order.
        /// After the first read the same array is returned every time.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // ToArray materializes the Concat once, so later reads do not rebuild the sequence
                // or call base.Properties again.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                                                        {
                                                            NamePropertyDescriptor,
                                                            DescriptionPropertyDescriptor,
                                                            ImagePropertyDescriptor,
                                                            HiddenPropertyDescriptor,
                                                            HasScreenDestinationPropertyDescriptor,
                                                            CreatedByPropertyDescriptor,
                                                            LastModifiedByPropertyDescriptor,
                                                            LastModifiedDatePropertyDescriptor,
                                                            LastMergedByPropertyDescriptor,
                                                            LastMergedDatePropertyDescriptor,
                                                            OriginalKeyPropertyDescriptor,
                                                            OriginalNamePropertyDescriptor,
                                                            FullSignatureHashPropertyDescriptor,
                                                            CompatibilitySignatureHashPropertyDescriptor
                                                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's fourteen descriptor names in sequence with string equality and
        /// returns the first match. Any other name, including one owned by the base, falls through
        /// to base.GetPropertyByName.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ReferenceWebBlock.NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.ImagePropertyDescriptor.Name)
            {
                return ImagePropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.HiddenPropertyDescriptor.Name)
            {
                return HiddenPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.HasScreenDestinationPropertyDescriptor.Name)
            {
                return HasScreenDestinationPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }
            else if (name == ReferenceWebBlock.CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
            }
            // Reached for every name that none of this class's descriptors matched.
            return base.GetPropertyByName(name);
        }
        #endregion

        #region ValidateProperties
        /// <summary>
        /// The base validation runs first, so its messages are reported before these. The
        /// description is limited to 2000, checked through ValidateMaxLength, and a missing
        /// original key adds a mandatory-field message through addMessage.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        /// <summary>
        /// Exposes the same Image descriptor used by Properties and GetPropertyByName through the
        /// customizable-icon interface.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor { get { return ImagePropertyDescriptor; } }

        #region Grid Layout

        /// <summary>
        /// Cache behind GridLayout. It is null until the first read and reset to null by
        /// InvalidateGridLayout.
        /// </summary>
        private AbstractGridLayoutHelper gridLayout;

        /// <summary>
        /// Helper class that assists with the Grid Layout of this Reference Block.
        ///
        /// When first gotten, it instantiates the helper and caches it.
        ///
        /// To flush the cache of this helper class, either delete this whole
        /// helper instance, or call InvalidateGridLayout.
        ///
        /// </summary>
        public AbstractGridLayoutHelper GridLayout
        {
            get
            {
                if(this.gridLayout == null)
                {
                    // The helper is created for this block, so it reflects the block's state at
                    // the time of the first read after a reset.
                    this.gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                }

                return this.gridLayout;
            }
        }

        /// <summary>
        /// Flushes the cache of the helper GridLayout instance so that the next
        /// time GridLayout is called it will recompute itself.
        ///
        /// Please call this method after any substantial change to a Block that will
        /// make the contents of GridLayout no longer valid.
        /// </summary>
        public void InvalidateGridLayout()
        {
            // Only the cache field is cleared. An instance already handed out keeps its old state,
            // and only the next GridLayout read builds a new one.
            this.gridLayout = null;
        }
        #endregion

        #region Collection metadata helper methods

        /// <summary>
        /// Matches the generic parameter by exact type identity, not by assignability, and yields
        /// that type's collections in a fixed order. For example, IIntermediateObject yields five
        /// collections, while ReferenceGenericInputParameter yields only custom events. An
        /// unmatched type yields nothing after CheckIfTypeIsInTypesForESpaceElementSelector runs.
        /// Because the method is an iterator, none of this runs until the result is enumerated.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if(typeof(Type) == typeof(AbstractActionSignature))
            {
               // Each branch ends with yield break, so a matched type never reaches the later
               // checks or the final type check.
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(AbstractStyleSheet))
            {
               yield return StyleSheetCollectionMetadata;
               yield break;
            }
            // Variables may sit in input parameters or custom events, so both collections are
            // yielded, input parameters first.
            if(typeof(Type) == typeof(AbstractVariable))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(AbstractWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IAction))
            {
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IClientPlaceholderWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ICustomEvent))
            {
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ICustomObject))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IHtmlElementWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IIfWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IInputOrOutputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IInputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IInputParametersProvider))
            {
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            // The widest case: style sheet, JavaScript, OnRender JavaScript, reference widgets and
            // custom events, in that order.
            if(typeof(Type) == typeof(IIntermediateObject))
            {
               yield return StyleSheetCollectionMetadata;
               yield return JavaScriptCollectionMetadata;
               yield return OnRenderJavascriptCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
               yield return JavaScriptCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithChangeTracking))
            {
               yield return JavaScriptCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithDefaultValue))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithMetadata))
            {
               yield return JavaScriptCollectionMetadata;
               yield return OnRenderJavascriptCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithTypeProperty))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IObjectWithWritableName))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IPlaceholderWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IReferedByName))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IReferenceElement))
            {
               yield return InputParametersCollectionMetadata;
               yield return StyleSheetCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IWatchable))
            {
               yield return InputParametersCollectionMetadata;
               yield return ReferenceWidgetsCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IWebBlockInstanceWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(IWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ReferenceCustomWidget))
            {
               yield return ReferenceWidgetsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(AbstractInputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            // Both this and the next branch are matched by exact type, so each of these parameter
            // classes gets just one collection, unlike AbstractInputParameter above, which gets
            // two.
            if(typeof(Type) == typeof(ReferenceGenericInputParameter))
            {
               yield return CustomEventsCollectionMetadata;
               yield break;
            }
            if(typeof(Type) == typeof(ReferenceSerializableInputParameter))
            {
               yield return InputParametersCollectionMetadata;
               yield break;
            }
            // Type can't have children
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion
    }
}
