namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <summary>
		/// Pointer
		/// </summary>
		public sealed partial class Pointer : AbstractPointer
		{
			private static readonly System.Func<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationGetter = obj => obj._location;
			private static readonly System.Action<Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation> _locationSetter = (obj, val) => obj._location = val;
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
					try
					{
						// Create change field to the undo log
						ServiceStudio.Undo.Operations.CreateChangeField(this, _targetGetter, _targetSetter, TargetPropertyDescriptor.PropertyCSharpType);

						_target = value;

						// set property update to false, when the referenced object do not have it defined (eg.: instance name for a main flow)
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TargetPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			#endregion
			#region Location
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

						_location = value;

						OnPropertyUpdate(LocationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public BridaNia.Model.Implementation.Enumerations.PointerLocation Location
			{
				get { return _location; }
				set { SetLocation(value, SetReason.PropertyChanged); }
			}
			#endregion
			#region TextPosition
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

						_showAt = value;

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
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
		#endregion
		}
	}
}
