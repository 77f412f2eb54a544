/*
 * The ListBox widget's model: typed properties, property-descriptor lookup, validation, layout
 * defaults, and the wiring of its one source expression and its child collections. Width, margins,
 * effective sizes and height all change through private setters that share one sequence: normalize
 * the input, skip values that are unchanged, take the write lock, record an undo step, assign,
 * then notify. Width also tells the lazily built grid-layout helper about the change before the
 * undo step is recorded. The SourceRecordList expression is the one slot this class handles itself
 * in each expression and collection override; every other index or descriptor is passed on to the
 * base class.
 */
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;

#pragma warning disable CS0114 // Member hides inherited member; missing override keyword
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
		public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, HtmlModel.IHtmlElement, Interfaces.ILegacyWidgetWithFormatting, Interfaces.IGridChildWidgetWithHeight, Interfaces.IObjectWithSizeProperties, Interfaces.IWidgetWithDataSource, IListBox
        {
            /// <summary>
            /// Cached layout helper. The GridLayout getter builds it on first read, and
            /// InvalidateGridLayout clears it so the next read builds a fresh one.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Cached list of property descriptors. The Properties getter fills it once, on first
            /// read, and it is never cleared here.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The comparison uses the normalized value. An input that normalizes to the current
            /// width takes no lock, calls no grid hook, records no undo step and sends no
            /// notification. The reason argument is not read in this method.
            /// </summary>
            private void SetWidth(string value, SetReason reason)
			{
				value = value.FixEmptyStringAndRemoveNewLines();
				
				if (_width != value)
				{
					// The lock is held across the grid hook, the undo record, the assignment and
					// the notification. The finally block releases it even if one of those steps
					// throws.
					EnterWriteLock();
	                
					try
					{
						// This runs before the undo record and the assignment, so the helper still
						// sees the old _width while being given the new value. Width is the only
						// setter here that calls the grid helper.
						GridLayout.OnBeforeWidthChanged(value);
						
						// The change is recorded through the field's getter and setter pair while
						// the old value is still in place, so undo can restore it. Moving this
						// after the assignment would record the new value instead.
						Undo.Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
		
						_width = value;
						// Listeners are notified only after the field holds the new value, and
						// still inside the lock.
						OnPropertyUpdate(WidthPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Follows the same sequence as SetWidth, without the grid hook: normalize, compare,
            /// lock, record undo, assign, notify.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason)
			{
				value = value.FixEmptyStringAndRemoveNewLines();
				
				if (_marginLeft != value)
				{
					EnterWriteLock();
	                
					try
					{
						// Captures the old left margin for undo before it is overwritten.
						Undo.Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
		
						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Same sequence as SetMarginLeft, applied to the top margin.
            /// </summary>
            private void SetMarginTop(string value, SetReason reason)
			{
				value = value.FixEmptyStringAndRemoveNewLines();
				
				if (_marginTop != value)
				{
					EnterWriteLock();
	                
					try
					{
						// The undo record comes before the assignment here too, so undoing
						// restores the previous top margin.
						Undo.Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
		
						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Enum-valued, so there is no string normalization. Only a value that differs from the
            /// current one takes the lock and records an undo step.
            /// </summary>
            private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
			{
				if (_effectiveWidth != value)
				{
					EnterWriteLock();
	                
					try
					{
						Undo.Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
		
						_effectiveWidth = value;
						OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Same enum path as SetEffectiveWidth, for the effective left margin.
            /// </summary>
            private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
			{
				if (_effectiveMarginLeft != value)
				{
					EnterWriteLock();
	                
					try
					{
						Undo.Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
		
						_effectiveMarginLeft = value;
						OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Same string path as SetMarginLeft. Height has no grid hook, and
            /// SupportedGridDimensions does not list it.
            /// </summary>
            private void SetHeight(string value, SetReason reason)
			{
				value = value.FixEmptyStringAndRemoveNewLines();
				
				if (_height != value)
				{
					EnterWriteLock();
	                
					try
					{
						Undo.Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
		
						_height = value;
						OnPropertyUpdate(HeightPropertyMetadata);
					}
					finally
					{			
						ExitWriteLock();
					}
				}
			}

            /// <summary>
            /// Read-only from outside. Changes go through SetName, which gives no reason argument.
            /// </summary>
            public override sealed string Name
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Forwards with SetReason.PropertyChanged, the same reason every public setter in this
            /// class passes.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Each public property from here on reads its backing field directly. Its setter goes
            /// through the matching Set method, so the value is written there rather than stored
            /// straight into the field.
            /// </summary>
            public AbstractAttribute SourceAttributeParent
            {
                get
                {
                    return _sourceAttributeParent;
                }

                set
                {
                    SetSourceAttributeParent(value, SetReason.PropertyChanged);
                }
            }

            public AbstractAttribute SourceAttribute
            {
                get
                {
                    return _sourceAttribute;
                }

                set
                {
                    SetSourceAttribute(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The setter is private, so callers outside the class can read the remembered previous
            /// source value but cannot replace it.
            /// </summary>
            public PreviousValue PreviousSourceAttributeValue
            {
                get
                {
                    return _previousSourceAttributeValue;
                }

                private set
                {
                    SetPreviousSourceAttributeValue(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The default reported for this property is SelectionModeDefaultValue,
            /// SingleSelectReverseChoice.
            /// </summary>
            public ListBoxSelectionMode SelectionMode
            {
                get
                {
                    return _selectionMode;
                }

                set
                {
                    SetSelectionMode(value, SetReason.PropertyChanged);
                }
            }

            public AbstractAttribute SelectionAttributeParent
            {
                get
                {
                    return _selectionAttributeParent;
                }

                set
                {
                    SetSelectionAttributeParent(value, SetReason.PropertyChanged);
                }
            }

            public AbstractAttribute SelectionAttribute
            {
                get
                {
                    return _selectionAttribute;
                }

                set
                {
                    SetSelectionAttribute(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Same pattern as PreviousSourceAttributeValue: readable by anyone, writable only
            /// inside the class, through its Set method.
            /// </summary>
            public PreviousValue PreviousSelectionAttributeValue
            {
                get
                {
                    return _previousSelectionAttributeValue;
                }

                private set
                {
                    SetPreviousSelectionAttributeValue(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Returns the stored value as SetWidth normalized it, which need not be the exact
            /// string the caller passed in.
            /// </summary>
            public string Width
            {
                get
                {
                    return _width;
                }

                set
                {
                    SetWidth(value, SetReason.PropertyChanged);
                }
            }

            public string MarginLeft
            {
                get
                {
                    return _marginLeft;
                }

                set
                {
                    SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string MarginTop
            {
                get
                {
                    return _marginTop;
                }

                set
                {
                    SetMarginTop(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Reports NotApplicable as its default, through EffectiveWidthDefaultValue.
            /// </summary>
            public EffectiveWidthType EffectiveWidth
            {
                get
                {
                    return _effectiveWidth;
                }

                set
                {
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get
                {
                    return _effectiveMarginLeft;
                }

                set
                {
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string Height
            {
                get
                {
                    return _height;
                }

                set
                {
                    SetHeight(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for ListBox is chosen at compile time by the
            /// static type of this.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Called when a recursive visitor reaches this widget. The returned VisitorResult goes
            /// back to the base traversal.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// The closing half of the enter and exit pair, called by the base traversal after
            /// OnEnter.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The base descriptors come first, followed by this class's fifteen descriptors in a
            /// fixed order. ToArray materializes the sequence once, so later reads reuse the same
            /// array and do not re-run Concat.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties =
                            base.Properties.Concat(NamePropertyDescriptor, SourceRecordListPropertyDescriptor, SourceAttributeParentPropertyDescriptor, SourceAttributePropertyDescriptor, PreviousSourceAttributeValuePropertyDescriptor, SelectionModePropertyDescriptor, SelectionAttributeParentPropertyDescriptor, SelectionAttributePropertyDescriptor, PreviousSelectionAttributeValuePropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, HeightPropertyDescriptor).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Compares the name against each local descriptor's Name in order and returns the
            /// first match. Any name that matches none of them, null included, is looked up in the
            /// base class. For example, a name equal to WidthPropertyDescriptor.Name returns that
            /// descriptor without ever reaching base.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                else if (name == SourceRecordListPropertyDescriptor.Name)
                {
                    return SourceRecordListPropertyDescriptor;
                }
                else if (name == SourceAttributeParentPropertyDescriptor.Name)
                {
                    return SourceAttributeParentPropertyDescriptor;
                }
                else if (name == SourceAttributePropertyDescriptor.Name)
                {
                    return SourceAttributePropertyDescriptor;
                }
                else if (name == PreviousSourceAttributeValuePropertyDescriptor.Name)
                {
                    return PreviousSourceAttributeValuePropertyDescriptor;
                }
                else if (name == SelectionModePropertyDescriptor.Name)
                {
                    return SelectionModePropertyDescriptor;
                }
                else if (name == SelectionAttributeParentPropertyDescriptor.Name)
                {
                    return SelectionAttributeParentPropertyDescriptor;
                }
                else if (name == SelectionAttributePropertyDescriptor.Name)
                {
                    return SelectionAttributePropertyDescriptor;
                }
                else if (name == PreviousSelectionAttributeValuePropertyDescriptor.Name)
                {
                    return PreviousSelectionAttributeValuePropertyDescriptor;
                }
                else if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                else if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                else if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                else if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                else if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                else if (name == HeightPropertyDescriptor.Name)
                {
                    return HeightPropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            /// <summary>
            /// Base checks run first, then these checks, in this order. Messages reach addMessage
            /// in the same sequence.
            /// </summary>
            protected override void ValidateProperties(System.Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // The source record list gets a full Validate call. The two attributes after it
                // are checked only for being mandatory.
                SourceRecordListPropertyDescriptor.Validate(this, addMessage);
                SourceAttributePropertyDescriptor.ValidateMandatory(this, addMessage);
                SelectionAttributePropertyDescriptor.ValidateMandatory(this, addMessage);
                // Width is checked against a minimum of 0 as well as for a valid value. Margins
                // and height get only the value check.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            /// <summary>
            /// Flags combined with bitwise OR: width, left margin and top margin take part in grid
            /// layout, and height does not.
            /// </summary>
            public Interfaces.Dimension SupportedGridDimensions { 
            	get { 
            		return Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop ;
            	} 
            }

            /// <summary>
            /// The incoming value is ignored and always overwritten. The result is "300px", or
            /// "(fill parent)" when the owner's theme is found and its Mobile flag is set. A null
            /// theme keeps "300px".
            /// </summary>
            private void WidthDefaultValueOverride(ref string width)
            {
                width = "300px";
                var theme = WidgetExtensions.GetThemeBeingUsed(Owner);
                if (theme != null && theme.Mobile)
                {
                    width = "(fill parent)";
                }
            }
			
			/// <summary>
			/// Computed again on every read, so the result follows whichever theme the Owner uses
			/// at that moment. The empty starting string is always replaced.
			/// </summary>
			public string WidthDefaultValue
			{
			    get
				{
					string width = "";
					WidthDefaultValueOverride(ref width);
					return width;
				}
			}

            /// <summary>
            /// Lazily created on first access through AbstractGridLayoutHelper.CreateInstance.
            /// There is no lock around the null check.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
			{
				get
				{
					if (gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}

			/// <summary>
			/// Only drops the reference. The next GridLayout read creates a new helper for the
			/// widget's current state.
			/// </summary>
			public void InvalidateGridLayout()
			{
				this.gridLayout = null;
			}

            /// <summary>
            /// The generic parameter is named Type, so typeof(Type) is the requested type argument.
            /// Branches match exact type identity, not assignability. For example,
            /// IIntermediateObject yields Metadata, ExtendedProperties and OnChange, in that order,
            /// then stops. A type that matches no branch yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    // Argument children are reported as possibly living under the OnChange
                    // collection.
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // The only branch that also includes the Metadata collection.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch above has already ended the iteration with yield
                // break.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists collections that may hold the requested type as direct children. Compared with
            /// the method above, it has no Argument or IObjectWithTypeConversions branch, so those
            /// types fall through to the final check. IReferenceableElement also maps here only to
            /// ExtendedProperties.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Exact-type test again. A type derived from ExtendedProperty does not match this
                // branch.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    // Unlike the indirect version, which yields ExtendedProperties and OnChange
                    // for this type, this branch yields only ExtendedProperties.
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                // Unmatched types, Argument among them, end up here and yield no collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// All seven child collections, in a fixed order. The last three, SourceRecordList,
            /// Visible and Enabled, are also the entries of Expressions.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return OnChangeCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return SourceRecordListCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }

            /// <summary>
            /// The SourceRecordList slot accepts a child kind only if it is an expression kind and
            /// that kind reports itself allowed in this widget. Every other collection index uses
            /// the base rules.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// The single SourceRecordList expression is wrapped as a sequence so it can be handled
            /// like any other child collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence(SourceRecordList);
                }
                else
                {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// For SourceRecordList, empty means no expression is set, since the slot holds at most
            /// one.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
                {
                    return SourceRecordList == null;
                }
                else
                {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            public ServiceStudio.Expressions.AbstractExpression SourceRecordList
            {
                get
                {
                    return _sourceRecordList;
                }
            }

            /// <summary>
            /// Hands the text to AbstractExpression.SetExpression together with the descriptor.
            /// AddExpression and RemoveExpression use the other overload, which takes an expression
            /// object and a reason.
            /// </summary>
            public void SetSourceRecordList(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, value);
            }

            /// <summary>
            /// The expression-holding subset of ChildCollections, in the same relative order.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return SourceRecordListCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the SourceRecordList expression for its own index, which may be null. Any
            /// other index is resolved by the base class.
            /// </summary>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
                {
                    return SourceRecordList;
                }
                else
                {
                    return base.GetExpression(expressionIndex);
                }
            }

            /// <summary>
            /// MustNotBeSet is called before assigning, so the SourceRecordList slot is expected to
            /// be empty at this point. OnAfterChildAdded runs only after the new expression is in
            /// place.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordListPropertyDescriptor)
                {
                    SourceRecordList.MustNotBeSet();
                    SetSourceRecordList(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// The mirror of AddExpression. MustBeSet is called first, then the slot is cleared by
            /// passing null through the same setter path used when adding.
            /// </summary>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordListPropertyDescriptor)
                {
                    SourceRecordList.MustBeSet();
                    SetSourceRecordList((ServiceStudio.Expressions.AbstractExpression)null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Maps a child expression to the collection it belongs to, using its associated
            /// property descriptor.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordListPropertyDescriptor)
                {
                    return SourceRecordListCollectionMetadata;
                }
                else
                {
                    return base.GetExpressionCollectionId(child);
                }
            }

            /// <summary>
            /// The source record list must evaluate to a RecordList type, resolved against the
            /// owning eSpace. All other expression properties take their requirements from the base
            /// class.
            /// </summary>
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                ServiceStudio.Expressions.RequiredTypes requiredTypes;
                if (exprProperty.AsPropertyDescriptor == SourceRecordListPropertyDescriptor)
                {
                    requiredTypes = new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.RecordList);
                }
                else
                {
                    requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
                }
                return requiredTypes;
            }

            /// <summary>
            /// For the source record list, the descriptor itself adds the mandatory messages. Other
            /// expression properties use the base handling.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, System.Action<Verify.VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == SourceRecordListPropertyDescriptor)
                {
                    SourceRecordListPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }

            /// <summary>
            /// The default selection mode reported for a new or reset list box.
            /// </summary>
            public ListBoxSelectionMode SelectionModeDefaultValue
            {
                get { return ListBoxSelectionMode.SingleSelectReverseChoice; }
            }
            /// <summary>
            /// Fixed default for the effective width: NotApplicable.
            /// </summary>
            public EffectiveWidthType EffectiveWidthDefaultValue { get { return EffectiveWidthType.NotApplicable; } }
            /// <summary>
            /// Fixed default for the effective left margin: NotApplicable, matching
            /// EffectiveWidthDefaultValue.
            /// </summary>
            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return EffectiveMarginLeftType.NotApplicable; } }
        }
    }
}
#pragma warning restore CS0114 // Member hides inherited member; missing override keyword
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
