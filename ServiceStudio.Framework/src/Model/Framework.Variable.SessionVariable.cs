/*
 * Holds the session variable's backing fields and the setters that change them under the write
 * lock, registering each change with Operations before the field is overwritten. SetType and
 * SetFolder keep the referer lists of the old and new targets in step, and SetPreviousTypeValue
 * keeps the eSpace's named-reference registration matching the field. The file also supplies the
 * read-only rules, the parent eSpace and the visitor dispatch.
 */
namespace ServiceStudio.Model
{
	#pragma warning disable
	using System;
	using BridaNia.Internal.Db;
	
	using System.Collections.Generic;
	using BridaNia.ObjectKeys;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Verify;
	using ServiceStudio.Model;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Import;
	using ServiceStudio.Merge;
	using ServiceStudio.Undo;
	using ServiceStudio.Serialization;
	using ServiceStudio.Model.PropertyDescriptors;
	public static partial class Variables
	{
		public sealed partial class SessionVariable
		{
			/// <summary>
			/// Backing fields are changed only through the Set methods, except during load, undo
			/// deserialization and cleanup.
			/// </summary>
			private bool _isReadOnlySessionVariable;
			private AbstractSerializableType _type;
			private PreviousValue _previousTypeValue;
			private AbstractModelFolder _folder;

			#region Properties bag

			private void SetType(AbstractSerializableType value, SetReason reason)
			{
				// Nothing happens when the same instance is assigned again.
				if (!ReferenceEquals(_type, value))
				{
					EnterWriteLock();
					try
					{
						// The type-change actions are computed from the old and new types before
						// either is modified.
						IEnumerable<Action> onResetCollectionAddActions = AbstractType.HandleTypeChange(this, _type, value);
					
						// Called before the assignment, while the getter still returns the old
						// value.
						Operations.CreateChangeField(
								this, 
								_typeGetter, 
								_typeSetter, 
								TypePropertyDescriptor.PropertyCSharpType);
					
						AbstractSerializableType previousValue = _type;
						_type = value;
					
						if (_type != null)
						{
							_type.AddReferer(this);
						}
					
						if (previousValue != null)
						{
							previousValue.RemoveReferer(this);
						}

						// A non-null type clears any pending previous value. A null type caused by
						// a reference replacement records the old type's name instead.
						if (value != null)
						{
							PreviousTypeValue = null;
						}
						else if (reason == SetReason.ReferenceReplaced && !IsZombie)
						{
							IReferedByName referedByName = previousValue;
							PreviousTypeValue = new PreviousValue(this, referedByName);
						}

						OnPropertyUpdate(TypePropertyMetadata);

						// The actions prepared by HandleTypeChange run only after the change
						// notification.
						if (onResetCollectionAddActions != null)
						{
							onResetCollectionAddActions.Apply(a => a());
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
			{
				if (!ReferenceEquals(_previousTypeValue, value))
				{
					EnterWriteLock();
					try
					{
						// The old previous value's named reference is unregistered and the new one
						// is registered, so the eSpace tracks at most this field's current value.
						if (_previousTypeValue != null)
						{
							OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
						}
					
						Operations.CreateChangeField(
								this, 
								_previousTypeValueGetter, 
								_previousTypeValueSetter, 
								PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
					
						PreviousValue previousValue = _previousTypeValue;
						_previousTypeValue = value;
					
						if (_previousTypeValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
						}

						OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetFolder(AbstractModelFolder value, SetReason reason)
			{
				if (!ReferenceEquals(_folder, value))
				{
					EnterWriteLock();
					try
					{
						// Only direct property changes are validated, and validation may
						// substitute a different folder through the ref argument.
						if (reason == SetReason.PropertyChanged)
						{
							ValidateFolderChange(ref value);
						}
					
						Operations.CreateChangeField(
								this, 
								_folderGetter, 
								_folderSetter, 
								FolderPropertyDescriptor.PropertyCSharpType);
					
						AbstractModelFolder previousValue = _folder;
						_folder = value;
					
						if (_folder != null)
						{
							_folder.AddReferer(this);
						}
					
						if (previousValue != null)
						{
							previousValue.RemoveReferer(this);
						}

						OnPropertyUpdate(FolderPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			// Called also from Merging precondition, so don't optimize by using _field

			public bool IsReadOnlySessionVariable
			{
				get => _isReadOnlySessionVariable;
				private set => SetIsReadOnlySessionVariable(value, SetReason.PropertyChanged);
			}
			// Called also from Merging precondition, so don't optimize by using _field

			public AbstractSerializableType Type
			{
				get => _type;
				set => SetType(value, SetReason.PropertyChanged);
			}
			/// <summary>
			/// Contains a Previous Value of the Session Variable "Type"
			/// </summary>
	
			public PreviousValue PreviousTypeValue
			{
				get => _previousTypeValue;
				private set => SetPreviousTypeValue(value, SetReason.PropertyChanged);
			}
			// Called also from Merging precondition, so don't optimize by using _field

			public AbstractModelFolder Folder
			{
				get => _folder;
				set => SetFolder(value, SetReason.PropertyChanged);
			}

			/// <summary>
			/// A read-only session variable is read-only even when the base class allows edits.
			/// </summary>
			public override bool IsReadOnly
			{
				get => base.IsReadOnly || this.IsReadOnlySessionVariable;
			}

			/// <summary>
			/// Read-only session variables are exempt from name clash checks.
			/// </summary>
			public override bool SkipNameClashing
			{
				get => this.IsReadOnlySessionVariable;
			}
			/// <summary>
			/// Defines whether the readonly session variables can reference elements belonging<br />
			/// to the 1[Click]Publisher extension.
			/// </summary>

			public override bool Requires1CP
			{
				// Always true for every instance, whether read-only or not.
				get => true;
			}
			/// <summary>
			/// Determines the entry of OwnerESpace.MetadataAggregator that is adjecent<br />
			/// to this object.<br />
			/// </summary>

			public override string ParentAggregatorScopeEntry
			{
				get => "Session";
			}

			/// <summary>
			/// The parent is assumed to be an ESpace; any other parent type makes the cast throw.
			/// </summary>
			public ESpace Parent
			{
				get => (ESpace)GetParent();
			}

			/// <summary>
			/// Passes both the parent eSpace and this variable to the action.
			/// </summary>
			public sealed override void Execute(ParentDependentAction action)
			{
				action.Execute<SessionVariable>(Parent, this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		}

		#endregion
	}
}
