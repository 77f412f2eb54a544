/*
 * Holds the design-time model of a combo box widget and keeps its data-binding references, layout
 * strings and layout enums consistent as they change. Each private Set method follows one sequence
 * under the object's write lock: return early if the value is unchanged, record an undo field
 * change, store the value, adjust referer links or named-reference registrations, then raise a
 * property update. Reference setters feed companion Previous*Value properties, which remember a
 * reference that was lost through replacement. ValidateProperties turns any such remembered value
 * into a verification message. Properties and GetPropertyByName expose this widget's descriptors
 * on top of the base class's, and the Accept methods dispatch visitors to this type.
 */
using System;
using System.Linq;

namespace ServiceStudio.Model
{
		public static partial class WebWidgets
		{
				public sealed partial class ComboBox : WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation,
						BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
						BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget,
						BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget,
						ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget,
						ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject,
						ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject,
						ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
						ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
						ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
						ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject,
						ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
						ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
						ServiceStudio.Model.Interfaces.IWidgetWithVariables, ServiceStudio.Model.Interfaces.IGridChildWidget,
						ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory,
						ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox,
						ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
						ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation,
						ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
						ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
						ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
						ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
						ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget,
						ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName,
						ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.Legacy.IComboBox,
						ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput, ServiceStudio.PluginAPI.Model.IReferenceableObject,
						ServiceStudio.PluginAPI.Model.IModelObjectWithName,
						ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
				{
						// Cached descriptor list for Properties, null until the first read and
						// then returned unchanged on every later read.
						private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
						#region SourceAttribute

						// Replaces the bound attribute and keeps the referer links on both sides
						// and the replacement memory in step. Example: attribute A is bound and is
						// cleared with reason ReferenceReplaced; this widget is removed from A's
						// referers and PreviousSourceAttributeValue wraps A. A later non-null set
						// to B links B and clears that previous value.
						private void SetSourceAttribute(AbstractAttribute value, SetReason reason)
						{
								// An equal value returns at once, so no lock, undo step, referer
								// change or update event happens for it.
								if (_sourceAttribute != value)
								{
										EnterWriteLock();
										try
										{
												AbstractAttribute oldValue = _sourceAttribute;
												// Recorded before the field is overwritten, while
												// the getter delegate still yields the old value.
												// The getter and setter delegates are passed in, not
												// the values.
												Undo.Operations.CreateChangeField<ComboBox, AbstractAttribute>(this,
														_sourceAttributeGetter, _sourceAttributeSetter,
														SourceAttributePropertyDescriptor.PropertyCSharpType);
												_sourceAttribute = value;
												// The new target gains this referer before the old
												// one loses it. Each side is null-checked because
												// either may be absent, as when binding for the
												// first time or clearing.
												if (_sourceAttribute != null)
														_sourceAttribute.AddReferer(this);
												if (oldValue != null)
														oldValue.RemoveReferer(this);
												// A previous value is created only when the
												// reference is cleared with reason ReferenceReplaced
												// on a widget that is not a zombie. Clearing for any
												// other reason leaves an existing previous value
												// untouched, and any non-null assignment drops it.
												// So a previous value only sits beside an empty
												// reference, which is the pairing ValidateProperties
												// relies on.
												if (value == null)
												{
														// Goes through the private property, so the
														// companion setter runs with its own undo step and
														// named-reference registration, nested inside this
														// write lock.
														if (reason == SetReason.ReferenceReplaced && !IsZombie)
																PreviousSourceAttributeValue = new PreviousValue(this, oldValue);
												}
												else
														PreviousSourceAttributeValue = null;
												// Raised last, after the field, referers and
												// previous value are all updated, so listeners
												// observe the finished state.
												OnPropertyUpdate(SourceAttributePropertyMetadata);
										}
										finally { ExitWriteLock(); }
								}
						}

		// Swaps the remembered previous reference and keeps OwnerESpace's named-reference
		// registrations matching the field.
		private void SetPreviousSourceAttributeValue(PreviousValue value, SetReason reason)
		{
				if (_previousSourceAttributeValue != value)
				{
						EnterWriteLock();
						try
						{
								// The old value is unregistered before the assignment and the new
								// one registered after it. With P1 replaced by P2, P1 is
								// unregistered and P2 registered; replacing with null only
								// unregisters.
								if (_previousSourceAttributeValue != null)
										OwnerESpace.UnregisterNamedReference(this, _previousSourceAttributeValue);
								Undo.Operations.CreateChangeField<ComboBox, PreviousValue>(this,
										_previousSourceAttributeValueGetter, _previousSourceAttributeValueSetter,
										PreviousSourceAttributeValuePropertyDescriptor.PropertyCSharpType);
								_previousSourceAttributeValue = value;
								if (_previousSourceAttributeValue != null)
										OwnerESpace.RegisterNamedReference(this, _previousSourceAttributeValue);
								OnPropertyUpdate(PreviousSourceAttributeValuePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion PreviousSourceAttributeValue

		#region SourceAttributeRecord

		// Same steps as SetSourceAttribute for the record reference, paired with
		// PreviousSourceAttributeRecordValue.
		private void SetSourceAttributeRecord(AbstractNamedRecord value, SetReason reason)
		{
				if (_sourceAttributeRecord != value)
				{
						EnterWriteLock();
						try
						{
								AbstractNamedRecord oldValue = _sourceAttributeRecord;
								Undo.Operations.CreateChangeField<ComboBox, AbstractNamedRecord>(this,
										_sourceAttributeRecordGetter, _sourceAttributeRecordSetter,
										SourceAttributeRecordPropertyDescriptor.PropertyCSharpType);
								_sourceAttributeRecord = value;
								if (_sourceAttributeRecord != null)
										_sourceAttributeRecord.AddReferer(this);
								if (oldValue != null)
										oldValue.RemoveReferer(this);
								if (value == null)
								{
										if (reason == SetReason.ReferenceReplaced && !IsZombie)
												PreviousSourceAttributeRecordValue = new PreviousValue(this, oldValue);
								}
								else
										PreviousSourceAttributeRecordValue = null;
								OnPropertyUpdate(SourceAttributeRecordPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}

		// Same registry swap as SetPreviousSourceAttributeValue, applied to the record's previous
		// value.
		private void SetPreviousSourceAttributeRecordValue(PreviousValue value, SetReason reason)
		{
				if (_previousSourceAttributeRecordValue != value)
				{
						EnterWriteLock();
						try
						{
								if (_previousSourceAttributeRecordValue != null)
										OwnerESpace.UnregisterNamedReference(this, _previousSourceAttributeRecordValue);
								Undo.Operations.CreateChangeField<ComboBox, PreviousValue>(this,
										_previousSourceAttributeRecordValueGetter, _previousSourceAttributeRecordValueSetter,
										PreviousSourceAttributeRecordValuePropertyDescriptor.PropertyCSharpType);
								_previousSourceAttributeRecordValue = value;
								if (_previousSourceAttributeRecordValue != null)
										OwnerESpace.RegisterNamedReference(this, _previousSourceAttributeRecordValue);
								OnPropertyUpdate(PreviousSourceAttributeRecordValuePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion PreviousSourceAttributeRecordValue

		#region SourceIdentifierAttributeRecord

		// Same steps as SetSourceAttribute for the identifier record reference, paired with
		// PreviousSourceIdentifierAttributeRecordValue.
		private void SetSourceIdentifierAttributeRecord(AbstractNamedRecord value, SetReason reason)
		{
				if (_sourceIdentifierAttributeRecord != value)
				{
						EnterWriteLock();
						try
						{
								AbstractNamedRecord oldValue = _sourceIdentifierAttributeRecord;
								Undo.Operations.CreateChangeField<ComboBox, AbstractNamedRecord>(this,
										_sourceIdentifierAttributeRecordGetter, _sourceIdentifierAttributeRecordSetter,
										SourceIdentifierAttributeRecordPropertyDescriptor.PropertyCSharpType);
								_sourceIdentifierAttributeRecord = value;
								if (_sourceIdentifierAttributeRecord != null)
										_sourceIdentifierAttributeRecord.AddReferer(this);
								if (oldValue != null)
										oldValue.RemoveReferer(this);
								if (value == null)
								{
										if (reason == SetReason.ReferenceReplaced && !IsZombie)
												PreviousSourceIdentifierAttributeRecordValue = new PreviousValue(this, oldValue);
								}
								else
										PreviousSourceIdentifierAttributeRecordValue = null;
								OnPropertyUpdate(SourceIdentifierAttributeRecordPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}

		// Same registry swap as the other previous-value setters, for the identifier record's
		// previous value.
		private void SetPreviousSourceIdentifierAttributeRecordValue(PreviousValue value, SetReason reason)
		{
				if (_previousSourceIdentifierAttributeRecordValue != value)
				{
						EnterWriteLock();
						try
						{
								if (_previousSourceIdentifierAttributeRecordValue != null)
										OwnerESpace.UnregisterNamedReference(this, _previousSourceIdentifierAttributeRecordValue);
								Undo.Operations.CreateChangeField<ComboBox, PreviousValue>(this,
										_previousSourceIdentifierAttributeRecordValueGetter, _previousSourceIdentifierAttributeRecordValueSetter,
										PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor.PropertyCSharpType);
								_previousSourceIdentifierAttributeRecordValue = value;
								if (_previousSourceIdentifierAttributeRecordValue != null)
										OwnerESpace.RegisterNamedReference(this, _previousSourceIdentifierAttributeRecordValue);
								OnPropertyUpdate(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion PreviousSourceIdentifierAttributeRecordValue

		#region SourceIdentifierAttributeParent

		// Links and unlinks referers like the other reference setters but has no previous-value
		// step. Clearing this reference, whatever the reason, therefore leaves nothing for
		// ValidateProperties to report.
		private void SetSourceIdentifierAttributeParent(AbstractAttribute value, SetReason reason)
		{
				if (_sourceIdentifierAttributeParent != value)
				{
						EnterWriteLock();
						try
						{
								AbstractAttribute oldValue = _sourceIdentifierAttributeParent;
								Undo.Operations.CreateChangeField<ComboBox, AbstractAttribute>(this,
										_sourceIdentifierAttributeParentGetter, _sourceIdentifierAttributeParentSetter,
										SourceIdentifierAttributeParentPropertyDescriptor.PropertyCSharpType);
								_sourceIdentifierAttributeParent = value;
								if (_sourceIdentifierAttributeParent != null)
										_sourceIdentifierAttributeParent.AddReferer(this);
								if (oldValue != null)
										oldValue.RemoveReferer(this);
								// The update follows straight after the referer swap, since there
								// is no previous value to maintain.
								OnPropertyUpdate(SourceIdentifierAttributeParentPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion SourceIdentifierAttributeParent

		#region SourceIdentifierAttribute

		// Same steps as SetSourceAttribute for the identifier attribute, paired with
		// PreviousSourceIdentifierAttributeValue.
		private void SetSourceIdentifierAttribute(AbstractAttribute value, SetReason reason)
		{
				if (_sourceIdentifierAttribute != value)
				{
						EnterWriteLock();
						try
						{
								AbstractAttribute oldValue = _sourceIdentifierAttribute;
								Undo.Operations.CreateChangeField<ComboBox, AbstractAttribute>(this,
										_sourceIdentifierAttributeGetter, _sourceIdentifierAttributeSetter,
										SourceIdentifierAttributePropertyDescriptor.PropertyCSharpType);
								_sourceIdentifierAttribute = value;
								if (_sourceIdentifierAttribute != null)
										_sourceIdentifierAttribute.AddReferer(this);
								if (oldValue != null)
										oldValue.RemoveReferer(this);
								if (value == null)
								{
										if (reason == SetReason.ReferenceReplaced && !IsZombie)
												PreviousSourceIdentifierAttributeValue = new PreviousValue(this, oldValue);
								}
								else
										PreviousSourceIdentifierAttributeValue = null;
								OnPropertyUpdate(SourceIdentifierAttributePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}

		// Same registry swap as the other previous-value setters, for the identifier attribute's
		// previous value.
		private void SetPreviousSourceIdentifierAttributeValue(PreviousValue value, SetReason reason)
		{
				if (_previousSourceIdentifierAttributeValue != value)
				{
						EnterWriteLock();
						try
						{
								if (_previousSourceIdentifierAttributeValue != null)
										OwnerESpace.UnregisterNamedReference(this, _previousSourceIdentifierAttributeValue);
								Undo.Operations.CreateChangeField<ComboBox, PreviousValue>(this,
										_previousSourceIdentifierAttributeValueGetter, _previousSourceIdentifierAttributeValueSetter,
										PreviousSourceIdentifierAttributeValuePropertyDescriptor.PropertyCSharpType);
								_previousSourceIdentifierAttributeValue = value;
								if (_previousSourceIdentifierAttributeValue != null)
										OwnerESpace.RegisterNamedReference(this, _previousSourceIdentifierAttributeValue);
								OnPropertyUpdate(PreviousSourceIdentifierAttributeValuePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion PreviousSourceIdentifierAttributeValue

		#region SpecialVariable

		// Stores the expression with no referer or named-reference bookkeeping; only the undo step
		// and, conditionally, the update event follow the assignment.
		private void SetSpecialVariable(Expressions.AbstractExpression value, SetReason reason)
		{
				if (_specialVariable != value)
				{
						EnterWriteLock();
						try
						{
								Undo.Operations.CreateChangeField<ComboBox, Expressions.AbstractExpression>(this,
										_specialVariableGetter, _specialVariableSetter,
										SpecialVariablePropertyDescriptor.PropertyCSharpType);
								_specialVariable = value;
								// When SkipPropertyUpdate returns true for the new value, the
								// field and the undo record still change but no update is raised.
								if (!SkipPropertyUpdate(value))
										OnPropertyUpdate(SpecialVariablePropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion SpecialVariable

		#region Width

		// Width is held as text, and it is normalized before the equality test rather than after.
		private void SetWidth(string value, SetReason reason)
		{
				// Normalizing first means an input that normalizes to the stored text counts as no
				// change, and the form that gets stored is the normalized one.
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_width != value)
				{
						EnterWriteLock();
						try
						{
								// The grid layout is told about the incoming width before the undo
								// record and the assignment, so it sees the new value while _width
								// still holds the old one.
								GridLayout.OnBeforeWidthChanged(value);
								Undo.Operations.CreateChangeField<ComboBox, string>(this,
										_widthGetter, _widthSetter,
										WidthPropertyDescriptor.PropertyCSharpType);
								_width = value;

								OnPropertyUpdate(WidthPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion Width

		#region MarginLeft

		// Same normalize, compare, undo, store and notify sequence as SetWidth, without the grid
		// layout call.
		private void SetMarginLeft(string value, SetReason reason)
		{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginLeft != value)
				{
						EnterWriteLock();
						try
						{
								Undo.Operations.CreateChangeField<ComboBox, string>(this,
										_marginLeftGetter, _marginLeftSetter,
										MarginLeftPropertyDescriptor.PropertyCSharpType);
								_marginLeft = value;

								OnPropertyUpdate(MarginLeftPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion MarginLeft

		#region MarginTop

		// Identical to SetMarginLeft, applied to the top margin.
		private void SetMarginTop(string value, SetReason reason)
		{
				value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginTop != value)
				{
						EnterWriteLock();
						try
						{
								Undo.Operations.CreateChangeField<ComboBox, string>(this,
										_marginTopGetter, _marginTopSetter,
										MarginTopPropertyDescriptor.PropertyCSharpType);
								_marginTop = value;

								OnPropertyUpdate(MarginTopPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion MarginTop

		#region EffectiveWidth

		// Enum-valued layout setting with no normalization; the plain inequality test alone guards
		// the undo step and the update.
		private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
		{
				if (_effectiveWidth != value)
				{
						EnterWriteLock();
						try
						{
								Undo.Operations.CreateChangeField<ComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this,
										_effectiveWidthGetter, _effectiveWidthSetter,
										EffectiveWidthPropertyDescriptor.PropertyCSharpType);
								_effectiveWidth = value;

								OnPropertyUpdate(EffectiveWidthPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion EffectiveWidth

		#region EffectiveMarginLeft

		// Same sequence as SetEffectiveWidth for the left-margin enum.
		private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
		{
				if (_effectiveMarginLeft != value)
				{
						EnterWriteLock();
						try
						{
								Undo.Operations.CreateChangeField<ComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this,
										_effectiveMarginLeftGetter, _effectiveMarginLeftSetter,
										EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
								_effectiveMarginLeft = value;

								OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
						}
						finally { ExitWriteLock(); }
				}
		}


		#endregion EffectiveMarginLeft

		#region Public Properties

		/// <summary>
		///   Sets the new name of the object.<br />
		/// </summary>
		/// <param name="value">The new name.</param>
		public void SetName(string value)
		{
				// Forwards to the two-argument overload and tags the change as PropertyChanged.
				SetName(value, SetReason.PropertyChanged);
		}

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

		public PreviousValue PreviousSourceAttributeParentValue
		{
				get
				{
						return _previousSourceAttributeParentValue;
				}
				// Private, so only this class changes the previous value and the value stays tied
				// to the reference that was cleared.
				private set
				{
						SetPreviousSourceAttributeParentValue(value, SetReason.PropertyChanged);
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
						// A null assigned here carries PropertyChanged, so SetSourceAttribute does
						// not create PreviousSourceAttributeValue. Any existing previous value is
						// kept, and a non-null value clears it.
						SetSourceAttribute(value, SetReason.PropertyChanged);
				}
		}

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

		public AbstractNamedRecord SourceAttributeRecord
		{
				get
				{
						return _sourceAttributeRecord;
				}
				// The record references can be set only from inside the class, unlike
				// SourceAttribute and SourceIdentifierAttribute, which have public setters.
				private set
				{
						SetSourceAttributeRecord(value, SetReason.PropertyChanged);
				}
		}

		public PreviousValue PreviousSourceAttributeRecordValue
		{
				get
				{
						return _previousSourceAttributeRecordValue;
				}
				private set
				{
						SetPreviousSourceAttributeRecordValue(value, SetReason.PropertyChanged);
				}
		}

		public AbstractNamedRecord SourceIdentifierAttributeRecord
		{
				get
				{
						return _sourceIdentifierAttributeRecord;
				}
				private set
				{
						SetSourceIdentifierAttributeRecord(value, SetReason.PropertyChanged);
				}
		}

		public PreviousValue PreviousSourceIdentifierAttributeRecordValue
		{
				get
				{
						return _previousSourceIdentifierAttributeRecordValue;
				}
				private set
				{
						SetPreviousSourceIdentifierAttributeRecordValue(value, SetReason.PropertyChanged);
				}
		}

		public AbstractAttribute SourceIdentifierAttributeParent
		{
				get
				{
						return _sourceIdentifierAttributeParent;
				}
				set
				{
						SetSourceIdentifierAttributeParent(value, SetReason.PropertyChanged);
				}
		}

		public AbstractAttribute SourceIdentifierAttribute
		{
				get
				{
						return _sourceIdentifierAttribute;
				}
				set
				{
						// As with SourceAttribute, clearing through this public setter does not
						// create a previous value, while any non-null value clears the existing
						// one.
						SetSourceIdentifierAttribute(value, SetReason.PropertyChanged);
				}
		}

		public PreviousValue PreviousSourceIdentifierAttributeValue
		{
				get
				{
						return _previousSourceIdentifierAttributeValue;
				}
				private set
				{
						SetPreviousSourceIdentifierAttributeValue(value, SetReason.PropertyChanged);
				}
		}

		public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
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

		public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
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

		/// <summary>
		/// The Margin Top of the object.
		/// </summary>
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
		/// The Margin Left of the object.
		/// </summary>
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

		/// <summary>
		/// The Width of the object.
		/// </summary>
		public string Width
		{
				get
				{
						return _width;
				}
				// Assignments pass through the normalization in SetWidth, so reading back may not
				// return the exact string assigned.
				set
				{
						SetWidth(value, SetReason.PropertyChanged);
				}
		}

		#endregion Public Properties

		#region Accept
		/// <summary>
		///   Accepts a <see cref="Visitor" /> object.
		///
		///   Calls the 'Visit' method of the visitor.
		/// </summary>
		/// <param name="visitor">
		///   The <see cref="Visitor" /> object to accept.
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
				// Passing this typed as ComboBox lets overload resolution pick the most specific
				// Visit overload available for this type.
				visitor.Visit(this);
		}

		/// <summary>
		///   Does the extra steps of OnEnter when visiting using a <see cref="RecursiveVisitor" />.
		///
		///   Calls the OnEnter of the visitor.
		/// </summary>
		/// <param name="visitor">
		///   The <see cref="RecursiveVisitor" /> object used to visit this.
		/// </param>
		/// <returns>
		///   The result of this visit.
		/// </returns>
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
				return visitor.OnEnter(this);
		}

		/// <summary>
		///   Does the extra steps of OnExit when visiting using a <see cref="RecursiveVisitor" />.
		///
		///   Calls the OnExit of the visitor.
		/// </summary>
		/// <param name="visitor">
		///   The <see cref="RecursiveVisitor" /> object used to visit this.
		/// </param>
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
				visitor.OnExit(this);
		}

		#endregion Accept

		#region Properties Support

		// Built once: base class descriptors come first, then this widget's 21 in the order
		// listed. ToArray materializes the concatenation so later reads hand back the cached array
		// without recomputing it.
		public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
		{
				get
				{
						if (properties == null)
								properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties,
										new PropertyDescriptors.PropertyDescriptor[] {
										NamePropertyDescriptor,
										VariablePropertyDescriptor,
										MandatoryPropertyDescriptor,
										SourceRecordListPropertyDescriptor,
										SourceAttributeParentPropertyDescriptor,
										PreviousSourceAttributeParentValuePropertyDescriptor,
										SourceAttributePropertyDescriptor,
										PreviousSourceAttributeValuePropertyDescriptor,
										SourceAttributeRecordPropertyDescriptor,
										PreviousSourceAttributeRecordValuePropertyDescriptor,
										SourceIdentifierAttributeRecordPropertyDescriptor,
										PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor,
										SourceIdentifierAttributeParentPropertyDescriptor,
										SourceIdentifierAttributePropertyDescriptor,
										PreviousSourceIdentifierAttributeValuePropertyDescriptor,
										SpecialVariablePropertyDescriptor,
										WidthPropertyDescriptor,
										MarginLeftPropertyDescriptor,
										MarginTopPropertyDescriptor,
										EffectiveWidthPropertyDescriptor,
										EffectiveMarginLeftPropertyDescriptor
								})
								.ToArray();
						return properties;
				}
		}

		// Checks this widget's descriptors in the same order as Properties, by exact string
		// equality on Name, and returns on the first match. Only a name matching none of them
		// reaches the base lookup, so a local descriptor wins over a base one with the same name.
		public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
		{
				if (name == NamePropertyDescriptor.Name)
						return NamePropertyDescriptor;
				if (name == VariablePropertyDescriptor.Name)
						return VariablePropertyDescriptor;
				if (name == MandatoryPropertyDescriptor.Name)
						return MandatoryPropertyDescriptor;
				if (name == SourceRecordListPropertyDescriptor.Name)
						return SourceRecordListPropertyDescriptor;
				if (name == SourceAttributeParentPropertyDescriptor.Name)
						return SourceAttributeParentPropertyDescriptor;
				if (name == PreviousSourceAttributeParentValuePropertyDescriptor.Name)
						return PreviousSourceAttributeParentValuePropertyDescriptor;
				if (name == SourceAttributePropertyDescriptor.Name)
						return SourceAttributePropertyDescriptor;
				if (name == PreviousSourceAttributeValuePropertyDescriptor.Name)
						return PreviousSourceAttributeValuePropertyDescriptor;
				if (name == SourceAttributeRecordPropertyDescriptor.Name)
						return SourceAttributeRecordPropertyDescriptor;
				if (name == PreviousSourceAttributeRecordValuePropertyDescriptor.Name)
						return PreviousSourceAttributeRecordValuePropertyDescriptor;
				if (name == SourceIdentifierAttributeRecordPropertyDescriptor.Name)
						return SourceIdentifierAttributeRecordPropertyDescriptor;
				if (name == PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor.Name)
						return PreviousSourceIdentifierAttributeRecordValuePropertyDescriptor;
				if (name == SourceIdentifierAttributeParentPropertyDescriptor.Name)
						return SourceIdentifierAttributeParentPropertyDescriptor;
				if (name == SourceIdentifierAttributePropertyDescriptor.Name)
						return SourceIdentifierAttributePropertyDescriptor;
				if (name == PreviousSourceIdentifierAttributeValuePropertyDescriptor.Name)
						return PreviousSourceIdentifierAttributeValuePropertyDescriptor;
				if (name == SpecialVariablePropertyDescriptor.Name)
						return SpecialVariablePropertyDescriptor;
				if (name == WidthPropertyDescriptor.Name)
						return WidthPropertyDescriptor;
				if (name == MarginLeftPropertyDescriptor.Name)
						return MarginLeftPropertyDescriptor;
				if (name == MarginTopPropertyDescriptor.Name)
						return MarginTopPropertyDescriptor;
				if (name == EffectiveWidthPropertyDescriptor.Name)
						return EffectiveWidthPropertyDescriptor;
				if (name == EffectiveMarginLeftPropertyDescriptor.Name)
						return EffectiveMarginLeftPropertyDescriptor;
				return base.GetPropertyByName(name);
		}

		#endregion Properties Support

		#region Verification

		// Runs the base checks first, then this widget's descriptors in declaration order. Each
		// finding goes to addMessage, so validation collects messages rather than stopping at the
		// first.
		protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
		{
				base.ValidateProperties(addMessage);
				VariablePropertyDescriptor.Validate(this, addMessage);
				MandatoryPropertyDescriptor.Validate(this, addMessage);
				SourceRecordListPropertyDescriptor.Validate(this, addMessage);
				// A previous value means the reference was cleared by replacement and not set
				// again, because a non-null assignment clears it. The message is added only when
				// the property is shown to the user, and it carries the property's display name
				// and the name the lost reference used.
				if (PreviousSourceAttributeParentValue != null && PropertyIsUserVisible(SourceAttributeParentPropertyDescriptor))
				{
						// Checks the pairing rule through the shared helper: whenever a previous
						// value is present, the current reference is expected to be empty.
						global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SourceAttributeParent);
						addMessage(new Verify.VerifyMessage(this, SourceAttributeParentPropertyDescriptor,
								ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
								SourceAttributeParentPropertyDescriptor.GetDisplayName(this),
								PreviousSourceAttributeParentValue.PreviousNameUsedInReference));

				}
				// Same pattern for the attribute reference. The five previous-value blocks are
				// independent, so several messages can be reported in one pass.
				if (PreviousSourceAttributeValue != null && PropertyIsUserVisible(SourceAttributePropertyDescriptor))
				{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SourceAttribute);
						addMessage(new Verify.VerifyMessage(this, SourceAttributePropertyDescriptor,
								ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
								SourceAttributePropertyDescriptor.GetDisplayName(this),
								PreviousSourceAttributeValue.PreviousNameUsedInReference));

				}
				// Same check for the record reference and its previous value.
				if (PreviousSourceAttributeRecordValue != null && PropertyIsUserVisible(SourceAttributeRecordPropertyDescriptor))
				{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SourceAttributeRecord);
						addMessage(new Verify.VerifyMessage(this, SourceAttributeRecordPropertyDescriptor,
								ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
								SourceAttributeRecordPropertyDescriptor.GetDisplayName(this),
								PreviousSourceAttributeRecordValue.PreviousNameUsedInReference));

				}
				// Same check for the identifier record reference.
				if (PreviousSourceIdentifierAttributeRecordValue != null && PropertyIsUserVisible(SourceIdentifierAttributeRecordPropertyDescriptor))
				{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SourceIdentifierAttributeRecord);
						addMessage(new Verify.VerifyMessage(this, SourceIdentifierAttributeRecordPropertyDescriptor,
								ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
								SourceIdentifierAttributeRecordPropertyDescriptor.GetDisplayName(this),
								PreviousSourceIdentifierAttributeRecordValue.PreviousNameUsedInReference));

				}
				// Same check for the identifier attribute reference. The identifier parent has no
				// previous value, so it has no block here.
				if (PreviousSourceIdentifierAttributeValue != null && PropertyIsUserVisible(SourceIdentifierAttributePropertyDescriptor))
				{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SourceIdentifierAttribute);
						addMessage(new Verify.VerifyMessage(this, SourceIdentifierAttributePropertyDescriptor,
								ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
								SourceIdentifierAttributePropertyDescriptor.GetDisplayName(this),
								PreviousSourceIdentifierAttributeValue.PreviousNameUsedInReference));

				}
				SpecialVariablePropertyDescriptor.Validate(this, addMessage);
				// Width gets a minimum check against 0 before its general value check. The margins
				// get only the general check, so no minimum rule here rejects a negative margin.
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
		}
		#endregion
}
}
}
