/*
 * Holds the model state of a table-records widget and plugs it into the editor's generic object
 * machinery: backing fields, an undoable DesignMode setter, a property descriptor list, lookup by
 * name, validation, and queries over child collections. Changing DesignMode takes the write lock,
 * records an undo change for the field, writes it and then raises a property update, in that
 * order. The descriptor list and GetPropertyByName both add the same thirteen descriptors on top
 * of the base class. The child-collection methods map each collection index to the single header
 * row, the single data row or one of four expression slots, and pass every other index to the base
 * table class.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Undo.Operations;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class TableRecords : AbstractTable, ITableRecordsWidget
		{
			/// <summary>
			/// Written only through SetDesignMode, so every change here goes through the undo
			/// record and the write lock.
			/// </summary>
			private DesignMode _designMode;
			/// <summary>
			/// Exposed read-only through Name; changes go through the SetName(value, reason)
			/// overload.
			/// </summary>
			private string _name;
			private ListType _type;
			private AbstractEntity _masterEntity;
			private bool _showHeader;
			private string _style;
			private string _headerStyle;
			private string _oddLineStyle;
			private string _evenLineStyle;
			/// <summary>
			/// Single child held directly rather than in a list; TryGetChildCollection wraps it as
			/// a one-element sequence for generic traversal.
			/// </summary>
			private TableRecordsHeaderRow _headerRow;
			private TableRecordsDataRow _dataRow;
			/// <summary>
			/// Lazily built cache of the descriptor list: it stays null until the first read of
			/// Properties and then holds one array for the life of the instance.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			#region Set Methods
			/// <summary>
			/// Does nothing when the new value equals the current one, so assigning the same mode
			/// twice creates no undo entry and raises no update.
			/// </summary>
			private void SetDesignMode(DesignMode value, SetReason reason)
			{
				if (_designMode != value)
				{
					// The write lock is held across the undo record, the assignment and the
					// notification, so these three steps happen as one unit for other lock users.
					EnterWriteLock();
					try
					{
						// Called before the assignment, so the getter passed in still reads the
						// value that undo must restore.
						ServiceStudio.Undo.Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
						_designMode = value;
						// Raised after the field is written, so listeners that read DesignMode see
						// the new value.
						OnPropertyUpdate(DesignModePropertyMetadata);
					}
					finally
					{
						// Runs even if undo recording or the notification throws, so the lock is
						// never left held.
						ExitWriteLock();
					}
				}
			}
			#endregion Set Methods

			#region Properties
			/// <summary>Returns the value of the <see cref="TableRecords.Name">Name</see> property</summary>
			public sealed override string Name { get { return _name; } }
			/// <summary>Changes the value of the <see cref="TableRecords.Name">Name</see> property</summary>
			public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }

			/// <summary>Returns the value of the <see cref="TableRecords.Type">Type</see> property</summary>
			public ListType Type { get { return _type; } set { SetType(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.MasterEntity">MasterEntity</see> property</summary>
			public AbstractEntity MasterEntity { get { return _masterEntity; } set { SetMasterEntity(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.ShowHeader">ShowHeader</see> property</summary>
			public bool ShowHeader { get { return _showHeader; } set { SetShowHeader(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.Style">Style</see> property</summary>
			public string Style { get { return _style; } set { SetStyle(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.HeaderStyle">HeaderStyle</see> property</summary>
			public string HeaderStyle { get { return _headerStyle; } set { SetHeaderStyle(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.OddLineStyle">OddLineStyle</see> property</summary>
			public string OddLineStyle { get { return _oddLineStyle; } set { SetOddLineStyle(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.EvenLineStyle">EvenLineStyle</see> property</summary>
			public string EvenLineStyle { get { return _evenLineStyle; } set { SetEvenLineStyle(value, SetReason.PropertyChanged); } }

			/// <summary>Returns the value of the <see cref="TableRecords.DesignMode">DesignMode</see> property</summary>
			public DesignMode DesignMode { get { return _designMode; } set { SetDesignMode(value, SetReason.PropertyChanged); } }
			#endregion Properties

			#region Specific Methods
			/// <summary>
			/// Double dispatch: the call to Visit binds to the visitor's TableRecords overload
			/// because this is statically typed as TableRecords.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			/// <summary>
			/// Hook used by the base recursive traversal; the VisitorResult from the
			/// TableRecords-specific OnEnter is passed back unchanged for the traversal to act on.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor( RecursiveVisitor visitor )
			{
				return visitor.OnEnter( this );
			}

			/// <summary>
			/// Matching exit hook for the recursive traversal; it returns nothing, so only OnEnter
			/// can steer the walk.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor( RecursiveVisitor visitor )
			{
				visitor.OnExit( this );
			}
			#endregion Specific Methods

			#region Properties List related Methods
			/// <summary>Returns an enumerable containing the descriptors of all the properties of object TableRecords.</summary>
			public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
			{
				// Base descriptors come first, followed by this class's thirteen in a fixed order
				// that callers such as property grids see as-is.
				get
				{
					// ToArray materializes the concatenation once, so later reads return the same
					// array instead of re-running Concat over base.Properties.
					if (properties == null)
						properties = System.Linq.Enumerable.ToArray(
							base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
									{
										NamePropertyDescriptor,
										SourceRecordListPropertyDescriptor,
										TypePropertyDescriptor,
										MasterEntityPropertyDescriptor,
										EmptyMessagePropertyDescriptor,
										LineCountPropertyDescriptor,
										StartIndexPropertyDescriptor,
										ShowHeaderPropertyDescriptor,
										StylePropertyDescriptor,
										HeaderStylePropertyDescriptor,
										OddLineStylePropertyDescriptor,
										EvenLineStylePropertyDescriptor,
										DesignModePropertyDescriptor
									}
							)
						);
					// After the first call this returns the cached array regardless of any later
					// change to base.Properties.
					return properties;
				}
			}

			/// <summary>
			/// Compares the name with each descriptor's Name in turn and returns the first match; a
			/// name that matches none of these thirteen, including null, is resolved by the base
			/// class. Because these checks run first, a base descriptor with the same name as one
			/// here can never be returned through this method.
			/// </summary>
			public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name)
					return NamePropertyDescriptor;

				if (name == SourceRecordListPropertyDescriptor.Name)
					return SourceRecordListPropertyDescriptor;

				if (name == TypePropertyDescriptor.Name)
					return TypePropertyDescriptor;

				if (name == MasterEntityPropertyDescriptor.Name)
					return MasterEntityPropertyDescriptor;

				if (name == EmptyMessagePropertyDescriptor.Name)
					return EmptyMessagePropertyDescriptor;

				if (name == LineCountPropertyDescriptor.Name)
					return LineCountPropertyDescriptor;

				if (name == StartIndexPropertyDescriptor.Name)
					return StartIndexPropertyDescriptor;

				if (name == ShowHeaderPropertyDescriptor.Name)
					return ShowHeaderPropertyDescriptor;

				if (name == StylePropertyDescriptor.Name)
					return StylePropertyDescriptor;

				if (name == HeaderStylePropertyDescriptor.Name)
					return HeaderStylePropertyDescriptor;

				if (name == OddLineStylePropertyDescriptor.Name)
					return OddLineStylePropertyDescriptor;

				if (name == EvenLineStylePropertyDescriptor.Name)
					return EvenLineStylePropertyDescriptor;

				if (name == DesignModePropertyDescriptor.Name)
					return DesignModePropertyDescriptor;

				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Base validation runs first, so its messages come before these; each descriptor then
			/// adds its own messages through addMessage. Only eight descriptors are validated here:
			/// Name, Type, MasterEntity, ShowHeader and DesignMode are not checked in this method.
			/// </summary>
			protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				SourceRecordListPropertyDescriptor.Validate(this, addMessage);
				EmptyMessagePropertyDescriptor.Validate(this, addMessage);
				LineCountPropertyDescriptor.Validate(this, addMessage);
				StartIndexPropertyDescriptor.Validate(this, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				HeaderStylePropertyDescriptor.Validate(this, addMessage);
				OddLineStylePropertyDescriptor.Validate(this, addMessage);
				EvenLineStylePropertyDescriptor.Validate(this, addMessage);
			}
			#endregion Properties List related Methods

			#region Children List related Methods
			/// <summary>
			/// Iterator that tells a search for elements of the requested type which of this
			/// widget's collections it must descend into, including collections whose descendants,
			/// not just direct elements, may be of that type. Inside this method the generic
			/// parameter named Type shadows the widget's Type property. Nothing runs until the
			/// result is enumerated.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Matching uses exact Type equality, not assignability: asking for a subclass of
				// Button matches no branch and falls through to the final check.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Argument))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomEventHandler))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomProperty))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedProperty))
				{
					// Extended properties may sit directly on this widget and also inside the
					// rows' subtrees, so all three collections are yielded.
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.ICustomObject))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIfWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					// The only branch that also yields the metadata collection; order is metadata,
					// extended properties, header row, data row.
					yield return MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferableWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IValidationWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ReferenceParameterArgument))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractSingleRecordTable))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractSubmitWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWebBlockInstance))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Button))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ComboBox))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Container))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(EditRecord))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Image))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(InlineExpression))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Input))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(InputFilename))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Link))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ListBox))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ListRecords))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Placeholder))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ShowRecord))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(TableRecords))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(WebBlockInstance))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else
				{
					// Unlisted types yield an empty sequence; this call runs only once the
					// sequence is enumerated, because it sits inside the iterator.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <summary>
			/// Narrower counterpart that yields only collections whose direct elements may be of
			/// the requested type. For example, Button yields both rows in the method above but
			/// matches no branch here, so it yields nothing and reaches the final check.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedProperty))
				{
					// Extended properties are direct elements of this widget, so the row
					// collections are left out here, unlike the ExtendedProperty case above.
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
				{
					// Metadata and extended properties are the direct collections that can hold
					// this interface; the rows are not listed for it.
					yield return MetadataCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferedByName))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWatchable))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Interfaces.IWidget))
				{
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
				}
				else
				{
					// Same fallback as the non-direct version: an empty result for types not
					// listed, with the check run on enumeration.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			/// <summary>
			/// Single header-row child, reached through the HeaderRow collection index in the
			/// child-collection methods below.
			/// </summary>
			public TableRecordsHeaderRow HeaderRow
			{
				get
				{
					return _headerRow;
				}
				// Private, so only code inside this class can replace the row; callers outside see
				// it as read-only.
				private set
				{
					// Casting both sides to object forces a reference comparison, so an overloaded
					// equality operator on the row type is never used and the same row reassigned
					// records no undo step.
					if ((object)_headerRow != (object)value)
					{
						// Records the old value for undo before the field changes; no lock is
						// taken and no property update is raised in this setter.
						ServiceStudio.Undo.Operations.CreateChangeField(this, _headerRowGetter, _headerRowSetter);
						_headerRow = value;
					}
				}
			}

			/// <summary>
			/// Single data-row child, reached through the DataRow collection index; it follows the
			/// same rules as HeaderRow.
			/// </summary>
			public TableRecordsDataRow DataRow
			{
				get
				{
					return _dataRow;
				}
				private set
				{
					// Reference comparison as in HeaderRow: only a different row instance creates
					// an undo change.
					if ((object)_dataRow != (object)value)
					{
						ServiceStudio.Undo.Operations.CreateChangeField(this, _dataRowGetter, _dataRowSetter);
						_dataRow = value;
					}
				}
			}

			/// <summary>
			/// Yields the nine child collections in a fixed order starting with text resources; the
			/// sequence is rebuilt on every enumeration rather than cached.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return HeaderRowCollectionMetadata;
					yield return DataRowCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return SourceRecordListCollectionMetadata;
					yield return EmptyMessageCollectionMetadata;
					yield return LineCountCollectionMetadata;
					yield return StartIndexCollectionMetadata;
				}
			}

			/// <summary>
			/// Decides whether a child of the given kind may be placed in the given collection.
			/// Every accepting branch also requires childKind.IsAllowedIn(this), so the kind keeps
			/// a veto of its own.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					// The header row accepts only the single shared kind instance for
					// TableRecordsHeaderRow, compared by reference; any other kind, even a
					// data-row kind, is rejected.
					case CollectionIndex.HeaderRow
					:
					return (object)childKind == (object)AbstractTableRecordsRowKind<TableRecordsHeaderRow.Kind>.Instance && childKind.IsAllowedIn( this );

					case CollectionIndex.DataRow
					:
					return (object)childKind == (object)AbstractTableRecordsRowKind<TableRecordsDataRow.Kind>.Instance && childKind.IsAllowedIn( this );

					default:
					// Expression slots are not fixed enum cases, so they are matched against each
					// descriptor's CollectionIndex; any kind deriving from AbstractExpressionKind
					// is accepted.
					if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
						return (object)childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn( this );

					if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
						return (object)childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn( this );

					if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
						return (object)childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn( this );

					if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
						return (object)childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn( this );

					// Indexes not handled here, such as extended properties or text resources, are
					// decided by the base class.
					return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Returns each of this class's collections as a sequence built from its single stored
			/// value; skipUnloadedObjects is only passed to the base call for indexes not handled
			/// here.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					// The header row is read from the field directly, so this case never goes
					// through the property getter.
					case CollectionIndex.HeaderRow
					:
					return Collections.ToSSSequence<TableRecordsHeaderRow>(_headerRow);

					case CollectionIndex.DataRow
					:
					return Collections.ToSSSequence<TableRecordsDataRow>(_dataRow);

					default:
					// The four expression slots are found by comparing the index with each
					// descriptor's CollectionIndex, in the same order as in
					// AcceptsKindInCollection.
					if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
						return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(SourceRecordList);

					if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
						return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(EmptyMessage);

					if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
						return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(LineCount);

					if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
						return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(StartIndex);

					// Any other index, including one this class does not own, is resolved by the
					// base class.
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
			
			/// <summary>
			/// A single-value collection counts as empty exactly when its value is null; for
			/// example, a table with a header row but no data row reports HeaderRow as not empty
			/// and DataRow as empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.HeaderRow
					:
					return HeaderRow == null;

					case CollectionIndex.DataRow
					:
					return DataRow == null;

					// Expression slots use the same descriptor-index matching as the other
					// child-collection methods, so adding a slot means updating all three methods
					// together.
					default:
					if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex)
						return SourceRecordList == null;

					if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex)
						return EmptyMessage == null;

					if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
						return LineCount == null;

					if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
						return StartIndex == null;

					// Other indexes fall through to the base class, which handles its own
					// collections the same way.
					return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			#endregion Children List related Methods
		}
	}
}
