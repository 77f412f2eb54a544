/*
 * Holds the pointer node's state: seven expression values, a location enum and two nullable step
 * numbers, each behind a public property whose setter goes through a private Set method. Every Set
 * method follows one pattern: it compares the new value with the field, enters the write lock,
 * records an undo change through a pair of static getter and setter delegates, writes the field,
 * and raises OnPropertyUpdate. For expressions, that last call is made only when
 * SkipPropertyUpdate allows it. Static PropertyMetadata, CollectionMetadata and descriptor objects
 * name each property for the undo, XML and property-editing code. The visitor methods at the end
 * dispatch to the Pointer-specific overloads.
 */
namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <summary>
		/// Pointer
		/// </summary>
		public sealed partial class Pointer : AbstractPointer
		{
			/// <summary>
			/// The setter delegate writes _location directly, so a restore made through it does not
			/// pass through SetLocation and raises no update event of its own. SetLocation hands
			/// both delegates to the undo log.
			/// </summary>
			private static readonly System.Func<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationGetter = obj => obj._location;
			private static readonly System.Action<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationSetter = (obj, val) => obj._location = val;
			// Backing fields, metadata and descriptors of the pointer's own properties (ScriptNodes.Pointer.MetadataAndCreateCopy.cs holds them in another
			// generator's form). Groups as given there: Target, Position and Display.
			private ServiceStudio.Expressions.AbstractExpression _target;
			/// <summary>
			/// Expression fields start as null. The properties return them as they are, so callers
			/// must allow for a null expression on any of the seven.
			/// </summary>
			private ServiceStudio.Expressions.AbstractExpression _textPosition;
			private ServiceStudio.Expressions.AbstractExpression _folderName;
			private ServiceStudio.Expressions.AbstractExpression _targetX;
			private ServiceStudio.Expressions.AbstractExpression _targetY;
			private ServiceStudio.Expressions.AbstractExpression _customObjectKindName;
			private ServiceStudio.Expressions.AbstractExpression _propertyValue;
			/// <summary>
			/// Starts at the enum's zero value. The constructors that run InitializeDefaultValues
			/// replace that zero with LocationDefaultValue, and the key-only constructor leaves it
			/// at zero.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.PointerLocation _location;
			/// <summary>
			/// Both step numbers start as null. This matches the descriptors' default of (null as
			/// int?), so a new pointer reports no show or hide step.
			/// </summary>
			private int? _showAt;
			private int? _hideAt;
			/// <summary>
			/// Each static, readonly pair reads or writes one backing field without going through
			/// its property. That lets a single delegate instance serve every Pointer. The matching
			/// Set method passes the pair to CreateChangeField.
			/// </summary>
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetGetter = obj => obj._target;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetSetter = (obj, val) => obj._target = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _textPositionGetter = obj => obj._textPosition;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _textPositionSetter = (obj, val) => obj._textPosition = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _folderNameGetter = obj => obj._folderName;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _folderNameSetter = (obj, val) => obj._folderName = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetXGetter = obj => obj._targetX;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetXSetter = (obj, val) => obj._targetX = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetYGetter = obj => obj._targetY;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _targetYSetter = (obj, val) => obj._targetY = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _customObjectKindNameGetter = obj => obj._customObjectKindName;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _customObjectKindNameSetter = (obj, val) => obj._customObjectKindName = val;
			private static readonly System.Func<Pointer, ServiceStudio.Expressions.AbstractExpression> _propertyValueGetter = obj => obj._propertyValue;
			private static readonly System.Action<Pointer, ServiceStudio.Expressions.AbstractExpression> _propertyValueSetter = (obj, val) => obj._propertyValue = val;
			private static readonly System.Func<Pointer, int?> _showAtGetter = obj => obj._showAt;
			private static readonly System.Action<Pointer, int?> _showAtSetter = (obj, val) => obj._showAt = val;
			private static readonly System.Func<Pointer, int?> _hideAtGetter = obj => obj._hideAt;
			private static readonly System.Action<Pointer, int?> _hideAtSetter = (obj, val) => obj._hideAt = val;
			/// <summary>
			/// Ten metadata objects identify the properties to ShouldSerialize, ShouldSave, the XML
			/// loader and OnPropertyUpdate. They differ only in the name string, which must match
			/// the property name the XML attribute is stored under.
			/// </summary>
			public static readonly PropertyMetadata TargetPropertyMetadata = new PropertyMetadata("Target", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata TextPositionPropertyMetadata = new PropertyMetadata("TextPosition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata FolderNamePropertyMetadata = new PropertyMetadata("FolderName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata TargetXPropertyMetadata = new PropertyMetadata("TargetX", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata TargetYPropertyMetadata = new PropertyMetadata("TargetY", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata CustomObjectKindNamePropertyMetadata = new PropertyMetadata("CustomObjectKindName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata PropertyValuePropertyMetadata = new PropertyMetadata("PropertyValue", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata LocationPropertyMetadata = new PropertyMetadata("Location", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata ShowAtPropertyMetadata = new PropertyMetadata("ShowAt", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata HideAtPropertyMetadata = new PropertyMetadata("HideAt", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Only the seven expression properties get a CollectionMetadata. Each is keyed by its
			/// own CollectionIndex and typed as AbstractExpressionKind. Location, ShowAt and HideAt
			/// have none.
			/// </summary>
			public static readonly CollectionMetadata TargetCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Target, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata TextPositionCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TextPosition, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata FolderNameCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.FolderName, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata TargetXCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TargetX, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata TargetYCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TargetY, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata CustomObjectKindNameCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomObjectKindName, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata PropertyValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.PropertyValue, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			/// <summary>
			/// TargetPropertyMetadata is passed here by value and not only inside a lambda. Static
			/// initializers in one file run in textual order, so the metadata fields must stay
			/// declared above the descriptors, or this would receive null. The setter slots are
			/// null, so expression descriptors read through the property but offer no write
			/// delegate.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<Pointer> TargetPropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Target", "Target", null, "Target", false, false, false, true, true, false, false, obj => null, null),
				o => TargetPropertyMetadata, obj => obj.Target, null, null, BridaNia.Model.Implementation.CollectionIndex.Target, TargetPropertyMetadata, false);
			/// <summary>
			/// The fifth string argument is the display group. Target, TextPosition, FolderName,
			/// CustomObjectKindName and PropertyValue use "Target"; TargetX, TargetY and Location
			/// use "Position"; ShowAt and HideAt use "Display".
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<Pointer> TextPositionPropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "TextPosition", "TextPosition", null, "Target", false, false, false, true, true, true, false, obj => null, null),
				o => TextPositionPropertyMetadata, obj => obj.TextPosition, null, null, BridaNia.Model.Implementation.CollectionIndex.TextPosition, TextPositionPropertyMetadata, false);
			public static readonly ExpressionPropertyDescriptor<Pointer> FolderNamePropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "FolderName", "FolderName", null, "Target", false, false, false, true, true, true, false, obj => null, null),
				o => FolderNamePropertyMetadata, obj => obj.FolderName, null, null, BridaNia.Model.Implementation.CollectionIndex.FolderName, FolderNamePropertyMetadata, false);
			public static readonly ExpressionPropertyDescriptor<Pointer> TargetXPropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "TargetX", "TargetX", null, "Position", false, false, false, true, true, true, false, obj => null, null),
				o => TargetXPropertyMetadata, obj => obj.TargetX, null, null, BridaNia.Model.Implementation.CollectionIndex.TargetX, TargetXPropertyMetadata, false);
			public static readonly ExpressionPropertyDescriptor<Pointer> TargetYPropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "TargetY", "TargetY", null, "Position", false, false, false, true, true, true, false, obj => null, null),
				o => TargetYPropertyMetadata, obj => obj.TargetY, null, null, BridaNia.Model.Implementation.CollectionIndex.TargetY, TargetYPropertyMetadata, false);
			public static readonly ExpressionPropertyDescriptor<Pointer> CustomObjectKindNamePropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "CustomObjectKindName", "CustomObjectKindName", null, "Target", false, false, false, true, true, true, false, obj => null, null),
				o => CustomObjectKindNamePropertyMetadata, obj => obj.CustomObjectKindName, null, null, BridaNia.Model.Implementation.CollectionIndex.CustomObjectKindName, CustomObjectKindNamePropertyMetadata, false);
			public static readonly ExpressionPropertyDescriptor<Pointer> PropertyValuePropertyDescriptor = new ExpressionPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "PropertyValue", "PropertyValue", null, "Target", false, false, false, true, true, true, false, obj => null, null),
				o => PropertyValuePropertyMetadata, obj => obj.PropertyValue, null, null, BridaNia.Model.Implementation.CollectionIndex.PropertyValue, PropertyValuePropertyMetadata, false);
			/// <summary>
			/// The default lambda casts its argument to Pointer and returns that instance's
			/// LocationDefaultValue, the same value InitializeDefaultValues applies. The setter
			/// goes through the Location property, so an edit made via this descriptor creates an
			/// undo entry and raises an update.
			/// </summary>
			public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation> LocationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PointerLocation, "Location", "Location", null, "Position", false, false, false, true, true, false, false, obj => ((Pointer)obj).LocationDefaultValue, null),
				o => LocationPropertyMetadata, obj => obj.Location, (obj, val) => obj.Location = val);
			/// <summary>
			/// Both step descriptors report null as their default and write through the public
			/// property. A value set here therefore reaches SetShowAt or SetHideAt with their
			/// comparison, undo entry and event.
			/// </summary>
			public static readonly ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Pointer> ShowAtPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "ShowAt", "ShowAt", null, "Display", false, false, false, true, true, true, false, obj => (null as int?), null),
				o => ShowAtPropertyMetadata, obj => obj.ShowAt, (obj, val) => obj.ShowAt = val);
			public static readonly ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Pointer> HideAtPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Pointer>(
				new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "HideAt", "HideAt", null, "Display", false, false, false, true, true, true, false, obj => (null as int?), null),
				o => HideAtPropertyMetadata, obj => obj.HideAt, (obj, val) => obj.HideAt = val);
			/// <summary>
			/// All seven expression properties follow this shape. The getter returns the field with
			/// no lock, and the setter delegates to the private Set method with
			/// SetReason.PropertyChanged.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression Target
			{
				get { return _target; }
				set { SetTarget(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression TextPosition
			{
				get { return _textPosition; }
				set { SetTextPosition(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression FolderName
			{
				get { return _folderName; }
				set { SetFolderName(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression TargetX
			{
				get { return _targetX; }
				set { SetTargetX(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression TargetY
			{
				get { return _targetY; }
				set { SetTargetY(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression CustomObjectKindName
			{
				get { return _customObjectKindName; }
				set { SetCustomObjectKindName(value, SetReason.PropertyChanged); }
			}
			public ServiceStudio.Expressions.AbstractExpression PropertyValue
			{
				get { return _propertyValue; }
				set { SetPropertyValue(value, SetReason.PropertyChanged); }
			}
			/// <summary>
			/// Null means no step is set. The setter compares as a nullable, so assigning null over
			/// 3 counts as a change, while assigning null over null does nothing.
			/// </summary>
			public int? ShowAt
			{
				get { return _showAt; }
				set { SetShowAt(value, SetReason.PropertyChanged); }
			}
			public int? HideAt
			{
				get { return _hideAt; }
				set { SetHideAt(value, SetReason.PropertyChanged); }
			}
			/// <summary>
			/// Returns the shared Instance of AbstractPointerKind&lt;Pointer.Kind&gt;, so every
			/// Pointer reports the same kind object and callers can compare it by reference.
			/// </summary>
			public sealed override AbstractPointerKind AbstractPointerKind
			{
				get
				{
					return AbstractPointerKind<Pointer.Kind>.Instance;
				}
			}

			#region MEMBER_ACCESSORS
			#region Target
			private void SetTarget(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				// An equal value returns early, so setting the same expression adds no undo entry
				// and raises no event. The comparison is by reference for expressions.
				if (_target != value)
				{
					// The write lock wraps both the undo entry and the field write, so no reader
					// sees one without the other.
					EnterWriteLock();
					// The try opens only after EnterWriteLock has returned. If CreateChangeField
					// or OnPropertyUpdate throws, the finally still releases the lock, and the
					// field may or may not have been written, depending on which call failed.
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _targetGetter, _targetSetter, TargetPropertyDescriptor.PropertyCSharpType);

						// The undo entry is created before this assignment, so at that moment
						// _targetGetter still yields the old expression.
						_target = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							// When SkipPropertyUpdate(value) returns true, only this notification
							// is skipped. The field keeps the new value and the undo entry stays
							// recorded, so the change can still be undone without any update
							// having been raised.
							OnPropertyUpdate(TargetPropertyMetadata);
						}
					}
					finally
					{
						// Releasing the lock in finally pairs every EnterWriteLock in this method
						// with exactly one ExitWriteLock.
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region Location
			/// <summary>
			/// Unlike the expression setters, there is no SkipPropertyUpdate check here, so every
			/// real change of location raises OnPropertyUpdate.
			/// </summary>
			private void SetLocation(BridaNia.Model.Implementation.Enumerations.PointerLocation value, SetReason reason)
			{
				// Enum values compare by value. Any change always raises the update event.
				if (_location != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _locationGetter, _locationSetter, LocationPropertyDescriptor.PropertyCSharpType);

						// Written after CreateChangeField, so the undo entry is created while
						// _locationGetter still returns the previous location.
						_location = value;

						OnPropertyUpdate(LocationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Reads are not locked. The setter always goes through SetLocation, while the XML and
			/// undo loaders assign _location directly and bypass it.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.PointerLocation Location
			{
				get { return _location; }
				set { SetLocation(value, SetReason.PropertyChanged); }
			}
			#endregion
			#region TextPosition
			/// <summary>
			/// Same pattern as SetTarget. A null value is accepted and compares unequal to any
			/// existing expression, so clearing TextPosition records an undo entry.
			/// </summary>
			private void SetTextPosition(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_textPosition != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _textPositionGetter, _textPositionSetter, TextPositionPropertyDescriptor.PropertyCSharpType);

						_textPosition = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TextPositionPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region FolderName
			/// <summary>
			/// Follows the SetTarget pattern. Replacing one FolderName expression with another
			/// instance adds an undo entry even if both hold the same text, because the comparison
			/// is by reference.
			/// </summary>
			private void SetFolderName(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_folderName != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _folderNameGetter, _folderNameSetter, FolderNamePropertyDescriptor.PropertyCSharpType);

						_folderName = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(FolderNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region TargetX
			/// <summary>
			/// TargetX and TargetY are set separately. Moving a target to a new X and Y through
			/// both properties produces two undo entries and up to two update events.
			/// </summary>
			private void SetTargetX(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_targetX != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _targetXGetter, _targetXSetter, TargetXPropertyDescriptor.PropertyCSharpType);

						_targetX = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TargetXPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region TargetY
			/// <summary>
			/// Mirrors SetTargetX for the vertical coordinate, with its own delegates, descriptor
			/// and metadata.
			/// </summary>
			private void SetTargetY(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_targetY != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _targetYGetter, _targetYSetter, TargetYPropertyDescriptor.PropertyCSharpType);

						_targetY = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TargetYPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region CustomObjectKindName
			/// <summary>
			/// Follows the same pattern as the other expression setters. The undo type passed in
			/// comes from CustomObjectKindNamePropertyDescriptor.PropertyCSharpType, so that
			/// descriptor must be initialised before any setter runs.
			/// </summary>
			private void SetCustomObjectKindName(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_customObjectKindName != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _customObjectKindNameGetter, _customObjectKindNameSetter, CustomObjectKindNamePropertyDescriptor.PropertyCSharpType);

						_customObjectKindName = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(CustomObjectKindNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region PropertyValue
			/// <summary>
			/// The last of the seven expression setters, built on the same compare, lock, undo,
			/// write and notify steps as SetTarget.
			/// </summary>
			private void SetPropertyValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if (_propertyValue != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _propertyValueGetter, _propertyValueSetter, PropertyValuePropertyDescriptor.PropertyCSharpType);

						_propertyValue = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(PropertyValuePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region ShowAt
			private void SetShowAt(System.Nullable<int> value, SetReason reason)
			{
				// Nullable comparison treats null and a number as different, so clearing the time
				// is recorded as a change. No range check is done, so negative values or a HideAt
				// before ShowAt are accepted.
				if (_showAt != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _showAtGetter, _showAtSetter, ShowAtPropertyDescriptor.PropertyCSharpType);

						// Example: changing 5 to null makes _showAt != value true, so an undo
						// entry is recorded and then _showAt becomes null.
						_showAt = value;

						// There is no SkipPropertyUpdate check for step numbers, so every change
						// that passes the comparison raises this update.
						OnPropertyUpdate(ShowAtPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region HideAt
			private void SetHideAt(System.Nullable<int> value, SetReason reason)
			{
				// This works the same as ShowAt: null counts as a distinct value, and every change
				// creates an undo entry and raises an event.
				if (_hideAt != value)
				{
					EnterWriteLock();
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _hideAtGetter, _hideAtSetter, HideAtPropertyDescriptor.PropertyCSharpType);

						_hideAt = value;

						// Raised while the write lock is still held, as in every Set method here,
						// so handlers run inside the lock.
						OnPropertyUpdate(HideAtPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#endregion
			#region VISITOR_PATTERN
			/// <summary>
			/// Calling visitor.Visit(this) picks the Visit overload for Pointer at compile time, so
			/// visitors receive the concrete type rather than AbstractPointer.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			/// <summary>
			/// Passes this Pointer to the visitor's OnEnter overload and returns its VisitorResult
			/// unchanged, without handling it here.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
		#endregion
		}
	}
}
