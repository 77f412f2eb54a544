/*
 * Exposes the combo box's child collections and expression slots to the model framework. Its
 * children are a sequence of SpecialListEntry items and four single-expression slots: Variable,
 * Mandatory, SourceRecordList and SpecialVariable. Dispatch methods compare a CollectionIndex,
 * kind or property descriptor against the ones this widget owns and defer anything else to the
 * base class. Special-list entries are added and removed through the IParent interface, which
 * wraps each change in OwnerESpace.DoModelChangeAffectingScopeCaches and raises collection
 * notifications. Expressions go through AddExpression and RemoveExpression, which assert the
 * slot's state first. The class also caches a grid layout helper, picks a default width from the
 * theme, and works out which types the Variable and SpecialVariable expressions must have.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, IParent<SpecialListEntry>
        {
            /// <summary>
            /// Cached layout helper. It stays null until GridLayout is first read, and
            /// InvalidateGridLayout sets it back to null.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            // The list of possible Grid dimensions supported by this widget
            public Dimension SupportedGridDimensions
            {
                // Only width and the left and top margins can be set on the grid; height and the
                // other margins are not included in the flag set.
                get { return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop; }
            }

            /// <summary>
            /// The default width is 300px, or "(fill parent)" with a mobile theme.
            /// </summary>
            private void WidthDefaultValueOverride(ref string width)
	        {
	        // The incoming value is always overwritten, so callers get 300px unless a theme is
	        // found and its Mobile flag is true. A null theme keeps 300px.
	        width = "300px";
	        ITheme themeWidget = WidgetExtensions.GetThemeBeingUsed(Owner);
	        if (themeWidget is {Mobile: true})
	        {
	            width = "(fill parent)";
	        }
	    	}

	    	/// <summary>
	    	/// Any starting value is irrelevant because WidthDefaultValueOverride assigns the width
	    	/// unconditionally; String.Empty only satisfies the ref parameter.
	    	/// </summary>
	    	public string WidthDefaultValue
	    	{
	        get
	        {
	            string result = String.Empty;
	            WidthDefaultValueOverride(ref result);
	            return result;
	        }
		    }

		    /// <summary>
		    /// Builds the helper from this widget on the first read and returns the same instance
		    /// on later reads until InvalidateGridLayout clears it.
		    /// </summary>
		    public AbstractGridLayoutHelper GridLayout
		    {
		        get
		        {
		            if (gridLayout == null)
		            {
		                gridLayout = AbstractGridLayoutHelper.CreateInstance((IAbstractWebWidget)this);
		            }
		            return gridLayout;
		        }
		    }

		    /// <summary>
		    /// Dropping the cached helper makes the next GridLayout read build a new one from the
		    /// widget's current state.
		    /// </summary>
		    public void InvalidateGridLayout()
		    {
		        gridLayout = null;
        }

        /// <summary>
        /// Matches the exact generic type against a fixed list, so a subtype of a listed interface
        /// is not matched unless it is listed itself. Compared with the Directly variant, this one
        /// also answers for Argument and IObjectWithTypeConversions, and for IReferenceableElement
        /// it adds OnChange.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(Argument))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersConsumer))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return (MetadataCollectionMetadata);
                yield return ExtendedPropertiesCollectionMetadata;
                yield return (OnChangeCollectionMetadata);
                yield return SpecialListCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return (OnChangeCollectionMetadata);
                yield return SpecialListCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return SpecialListCollectionMetadata;
                yield return (OnChangeCollectionMetadata);
            }
            else
            {
                // Any type not listed yields no collections; it is only passed to this check.
                // Because the method is an iterator, the check runs only when the result is
                // enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Iterator that returns the collections that may directly contain a child of the type defined in the generic parameter.
        /// </summary>
        /// <typeparam name="Type">Type to search for.</typeparam>
        /// <returns>Iterator with the collections that may contain this kind of objects.</returns>
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Unlike GetCollectionsThatMayHaveChildrenOfType, Argument and
            // IObjectWithTypeConversions yield nothing here, and IReferenceableElement lists only
            // extended properties and the special list.
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersConsumer))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return (MetadataCollectionMetadata);
                yield return ExtendedPropertiesCollectionMetadata;
                yield return (OnChangeCollectionMetadata);
                yield return SpecialListCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return (OnChangeCollectionMetadata);
                yield return SpecialListCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return (OnChangeCollectionMetadata);
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return SpecialListCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
		}

		/// <summary>
		/// Assigning the same sequence reference is a no-op. A different reference records an undo
		/// field change before the field is replaced.
		/// </summary>
		public ISSSequence<SpecialListEntry> SpecialList
		{
			get => _specialList;
			private set
			{
				if (_specialList != value)
				{
					// The undo record is created while _specialList still holds the old reference,
					// so undoing can restore it through the getter and setter pair.
					Undo.Operations.CreateChangeField(this, _specialListGetter, _specialListSetter);
					_specialList = value;
				}
			}
		}

		/// <summary>
		/// Runs the base merge first. Then, unless the merge skips this property, reorders the
		/// special list to follow the matched foreign combo box, and raises ChildMoved only when
		/// MergeOrderWith reports that something moved.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			// The matched foreign object is cast straight to ComboBox, so a match of another type
			// throws here.
			ComboBox match = (ComboBox)Match.ForeignObject;

			if (!Match.SkipProperty(CollectionIndex.SpecialList))
			{
				// null could be expressed as a list with a zero count, so skip this check
				if (SpecialList != null)
				{
					if (SpecialList.MergeOrderWith(match.SpecialList))
					{
						OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}
		}

		/// <summary>
		/// Lists every child collection in a fixed order. It covers the non-expression collections
		/// (text resources, special list, OnChange, extended properties, metadata) followed by the
		/// same six expression slots that Expressions returns.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return SpecialListCollectionMetadata;
                yield return OnChangeCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return VariableCollectionMetadata;
                yield return MandatoryCollectionMetadata;
                yield return SourceRecordListCollectionMetadata;
                yield return SpecialVariableCollectionMetadata;
                yield return VisibleCollectionMetadata;
                yield return EnabledCollectionMetadata;
            }
        }

        /// <summary>
        /// The special list accepts only the single SpecialListEntry kind instance, and the four
        /// expression slots accept any expression kind. In both cases the kind must also pass
        /// IsAllowedIn for this widget; every other index is decided by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.SpecialList)
            {
                return childKind == AbstractSpecialListEntryKind<SpecialListEntry.Kind>.Instance && childKind.IsAllowedIn(this);
            }

            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
            {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }

            if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
            {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }

            if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
            {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }

            if (collectionIndex == SpecialVariablePropertyDescriptor.CollectionIndex)
            {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The special list is returned as the stored sequence. Each expression slot is wrapped
        /// with ToSSSequence, and skipUnloadedObjects only reaches the base call.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.SpecialList)
            {
                return _specialList;
            }

            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
            {
                return Variable.ToSSSequence();
            }

            if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
            {
                return Mandatory.ToSSSequence();
            }

            if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
            {
                return SourceRecordList.ToSSSequence();
            }

            if (collectionIndex == SpecialVariablePropertyDescriptor.CollectionIndex)
            {
                return SpecialVariable.ToSSSequence();
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// During loading, the special list may already hold entries that came from the system
        /// structure. The debug checks require the list to be read-only, or, when the feature flag
        /// allows writable collections, either read-only or a collection that may contain system
        /// objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.SpecialList)
            {
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    // System Objects should load into Readonly collections only.
                    DebugExtensions.MustBeTrue(_specialList.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_specialList.IsReadOnly || collectionIndex.MayContainSystemObjects()); // this documents that collections initialized with no system objects may be r/w.
                }

                // An empty list is simply replaced with a new sequence of the requested capacity.
                if (_specialList.IsEmpty())  //this list may already have system objects inside
                {
                    _specialList = this.CreateSSSequence<SpecialListEntry>(SpecialListCollectionMetadata, capacity); 
                }
                else
                {
                    //check if the existing list contains only system object
                    DebugExtensions.MustBeTrue(_specialList.All(x => x.FromSystemStructure));
                    // Existing system entries are kept in front of whatever is loaded next. For
                    // example, with capacity 5 and 2 system entries, the new sequence is sized 7
                    // and starts with those 2 entries.
                    ISSSequence<SpecialListEntry> oldList = _specialList;
                    _specialList = this.CreateSSSequence<SpecialListEntry>(SpecialListCollectionMetadata, capacity + oldList.Count);
                    _specialList.AddAll(oldList);
                }
                // Returning here keeps the base method from initializing the special list a second
                // time and discarding the system entries.
                return; //to avoid calling the base method.
            }
            
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Each expression slot holds at most one expression, so it counts as empty exactly when
        /// its property is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.SpecialList)
            {
                return SpecialList.IsEmpty();
            }

            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
            {
                return Variable == null;
            }

            if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
            {
                return Mandatory == null;
            }

            if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
            {
                return SourceRecordList == null;
            }

            if (collectionIndex == SpecialVariablePropertyDescriptor.CollectionIndex)
            {
                return SpecialVariable == null;
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The sequence returned by Initialize is assigned through the private setter, so undo is
        /// recorded only if that call produces a different sequence. The add runs inside the
        /// scope-cache change wrapper, and the child-added hook and ChildCreated notification fire
        /// only after it.
        /// </summary>
        void IParent<SpecialListEntry>.AddChild(SpecialListEntry child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				SpecialList = SpecialList.Initialize(this, SpecialListCollectionMetadata);
				SpecialList.Add(child).AndCheckResult();
			});

            OnAfterChildAdded(child);
			OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<SpecialListEntry>.RemoveChild(SpecialListEntry child)
		{
			// The index is captured before removal, so OnAfterChildRemoved receives the position
			// the child had. Unlike AddChild, the collection notification here fires before the
			// per-child hook.
			int indexInParent = SpecialList.IndexOf(child).AndCheckResult();
			// Removal always passes false as the lazy-loading flag to the scope-cache change
			// wrapper.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => SpecialList.RemoveAt(indexInParent));
			OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
		}

        void IParent<SpecialListEntry>.OnChildUpdate(SpecialListEntry child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards the child's change to a collection-level ChildUpdated notification, keeping
            // the original metadata, owner and tracking flag. It then runs the per-child hook.
            OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every SpecialListEntry child lives in the one special list, so the child argument is not
        /// inspected.
        /// </summary>
        CollectionMetadata IParent<SpecialListEntry>.GetChildCollectionMetadata(SpecialListEntry child)
        {
            return SpecialListCollectionMetadata;
        }

        /// <summary>
        /// Returns the current sequence for any child, without checking that the child is actually
        /// in it.
        /// </summary>
        ISSCollection<SpecialListEntry> IParent<SpecialListEntry>.GetChildCollection(SpecialListEntry child)
        {
            return SpecialList;
        }

        /// <summary>
        /// Only the special-list entry kind is mapped here; expression kinds and all others are
        /// resolved by the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractSpecialListEntryKind<SpecialListEntry.Kind>.Instance)
            {
                return SpecialListCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

                /// <summary>
                /// Read-only view of the Variable slot. It changes only through SetVariable, either
                /// from text or through AddExpression and RemoveExpression.
                /// </summary>
                public AbstractExpression Variable
        {
            get { return _variable; }
        }

        #region Expression children

        /// <summary>
        /// Hands the text and this slot's property descriptor to AbstractExpression.SetExpression.
        /// The two-argument overloads used in AddExpression take an expression object instead.
        /// </summary>
        public void SetVariable(string value)
        {
            AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
        }

        public AbstractExpression Mandatory
        {
            get { return _mandatory; }
        }

        public void SetMandatory(string value)
        {
            AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, value);
        }

        public AbstractExpression SourceRecordList
        {
            get { return _sourceRecordList; }
        }

        public void SetSourceRecordList(string value)
        {
            AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, value);
        }

        public AbstractExpression SpecialVariable
        {
            get { return _specialVariable; }
        }

        public void SetSpecialVariable(string value)
        {
            AbstractExpression.SetExpression(this, SpecialVariablePropertyDescriptor, value);
        }

        /// <summary>
        /// Lists the six single-expression slots. Visible and Enabled are not handled in this
        /// class's dispatch methods, so they are resolved through the base overrides.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return VariableCollectionMetadata;
                yield return MandatoryCollectionMetadata;
                yield return SourceRecordListCollectionMetadata;
                yield return SpecialVariableCollectionMetadata;
                yield return VisibleCollectionMetadata;
                yield return EnabledCollectionMetadata;
            }
        }

        /// <summary>
        /// Returns the slot's current expression, which may be null. Any index other than the four
        /// listed is resolved by the base class.
        /// </summary>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == VariablePropertyDescriptor.CollectionIndex)
            {
                return Variable;
            }

            if (expressionIndex == MandatoryPropertyDescriptor.CollectionIndex)
            {
                return Mandatory;
            }

            if (expressionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
            {
                return SourceRecordList;
            }

            if (expressionIndex == SpecialVariablePropertyDescriptor.CollectionIndex)
            {
                return SpecialVariable;
            }

            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Routes the child by the property descriptor it is attached to. The debug check requires
        /// the slot to be empty, because a second expression would overwrite the first. The
        /// expression is stored with reason PropertyChanged and the child-added hook then runs.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;

            if (property == VariablePropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(Variable);
                SetVariable(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            if (property == MandatoryPropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(Mandatory);
                SetMandatory(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            if (property == SourceRecordListPropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(SourceRecordList);
                SetSourceRecordList(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            if (property == SpecialVariablePropertyDescriptor)
            {
                DebugExtensions.MustNotBeSet(SpecialVariable);
                SetSpecialVariable(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }

        /// <summary>
        /// The debug check requires the slot to be set before it is cleared to null. No
        /// child-removed hook is called here, unlike AddExpression, which calls the child-added
        /// hook.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;

            if (property == VariablePropertyDescriptor)
            {
                DebugExtensions.MustBeSet(Variable);
                SetVariable(null, SetReason.PropertyChanged);
                return;
            }

            if (property == MandatoryPropertyDescriptor)
            {
                DebugExtensions.MustBeSet(Mandatory);
                SetMandatory(null, SetReason.PropertyChanged);
                return;
            }

            if (property == SourceRecordListPropertyDescriptor)
            {
                DebugExtensions.MustBeSet(SourceRecordList);
                SetSourceRecordList(null, SetReason.PropertyChanged);
                return;
            }

            if (property == SpecialVariablePropertyDescriptor)
            {
                DebugExtensions.MustBeSet(SpecialVariable);
                SetSpecialVariable(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        /// <summary>
        /// Maps an expression to the metadata of its slot, using the same descriptor comparisons as
        /// AddExpression.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;

            if (property == VariablePropertyDescriptor)
            {
                return VariableCollectionMetadata;
            }

            if (property == MandatoryPropertyDescriptor)
            {
                return MandatoryCollectionMetadata;
            }

            if (property == SourceRecordListPropertyDescriptor)
            {
                return SourceRecordListCollectionMetadata;
            }

            if (property == SpecialVariablePropertyDescriptor)
            {
                return SpecialVariableCollectionMetadata;
            }

            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Narrows the types allowed for the Variable and SpecialVariable expressions. For any
        /// other property, or when no attribute or identifier type can be found, result is left as
        /// the caller passed it.
        /// </summary>
        private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
        {

            if (exprProperty == VariablePropertyDescriptor)
            {
                // The attribute is taken from SourceAttribute, then SourceAttributeParent, and
                // finally the label of SourceAttributeRecord when that record is an entity.
                AbstractAttribute attribute = SourceAttribute ?? SourceAttributeParent;
                AbstractEntity record = SourceAttributeRecord as AbstractEntity;
                if (attribute == null && record != null)
                    attribute = record.GetLabel();

                if (attribute != null)
                {
                    AbstractEntity entity = attribute.GetParent() as AbstractEntity;

                    if (entity != null)
                    {
                        // When the attribute belongs to an entity, the variable must have that
                        // entity's identifier type.
                        result = new RequiredTypes(entity.IdentifierType);
                    }
                    else
                    {
                        AbstractRecord record1 = attribute.GetParent() as AbstractRecord;

                        // This branch handles an attribute inside a structure; it requires an
                        // identifier attribute type from the current scope.
                        AbstractType sourceIdentifierAttributeType = GetSourceIdentifierAttributeTypeForScope();

                        if (record1 != null && sourceIdentifierAttributeType != null)
                        {

                            List<AbstractType> types = new List<AbstractType>();

                            if (sourceIdentifierAttributeType is EntityIdentifierType)
                            {
                                EntityIdentifierType entityIdentifierType = sourceIdentifierAttributeType as EntityIdentifierType;

                                // Follows a chain of entity identifiers. For example, if
                                // identifier A wraps identifier B, which wraps Integer, then A and
                                // B are added and the loop ends with sourceIdentifierAttributeType
                                // set to Integer.
                                while (entityIdentifierType != null)
                                {
                                    types.Add(sourceIdentifierAttributeType);
                                    sourceIdentifierAttributeType = entityIdentifierType.IdentifierType;
                                    entityIdentifierType = sourceIdentifierAttributeType as EntityIdentifierType;
                                }
                            }
                            else
                            {
                                // Currently the scope just contains the type being the variable, not the EntityIdRef generated with that variable
                                // so in these cases we need to calculate it from the type being the variable
                                IEntityReferenceType sourceIdentifierAttributeTypeAsIdRef =
                                    BasicTypes.GetEntityReferenceTypeForBasicType(OwnerESpace,
                                        sourceIdentifierAttributeType);
                                // A basic type adds its entity reference type only when one exists
                                // for it.
                                if (sourceIdentifierAttributeTypeAsIdRef != null)
                                {
                                    types.Add(sourceIdentifierAttributeTypeAsIdRef.AsAbstractType);
                                }
                            }

                            // If the entity record attribute type is a basic type, we should allow any other compatible basic type. Example: Integer and Long Integer.
                            if (sourceIdentifierAttributeType.AbstractTypeKind.IsBasicType)
                            {
                                // The check uses the type left at the end of the identifier chain,
                                // so in the A and B example the types compatible with Integer are
                                // appended after A and B.
                                types.AddRange(BasicTypes.GetCompatibleBasicTypes(sourceIdentifierAttributeType, true));
                            }

                            // The list replaces the result even when nothing was added to it.
                            result = new RequiredTypes(types);
                        }                                                
                    }
                }
            }
            else if(exprProperty == SpecialVariablePropertyDescriptor)
            {
                // Collects the distinct, non-null value types of the special-list entries; entries
                // without a value type are ignored.
                var specialListCompatibleStaticTypes = SpecialList.Select(v => v.ValueType).Where(t => t != null).LegacyToHashSet();
                // With no typed entries, the expression may have any type compatible with Text,
                // Integer, Decimal or Boolean. Otherwise it may have a type compatible with every
                // entry type, plus the types compatible with Text. For example, entries typed
                // Integer and Decimal allow only the types common to both, plus Text's compatible
                // types.
                var compatibleTypes = specialListCompatibleStaticTypes.IsEmpty()
                    ? BasicTypes.GetCompatibleTypesUnion(true, BasicTypes.GetTextType(OwnerESpace), BasicTypes.GetIntegerType(OwnerESpace), BasicTypes.GetDecimalType(OwnerESpace), BasicTypes.GetBooleanType(OwnerESpace)) // internal fallback (if the special list is empty) of the unions of these basic types
                    : BasicTypes.GetCompatibleTypesIntersection(true, specialListCompatibleStaticTypes).Concat(BasicTypes.GetCompatibleBasicTypes(BasicTypes.GetTextType(OwnerESpace), true));

                result = new RequiredTypes(compatibleTypes);
            }
        }
        #endregion
	}
}
}
