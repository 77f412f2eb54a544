/*
 * Adds a LargeAccount phone reference to queue SMS content nodes, together with a PreviousValue
 * that remembers it by name once it is cleared. Both setters take the write lock, record an
 * undoable field change and raise a property update. The LargeAccount setter can set the
 * PreviousValue, which registers itself with the owning eSpace. The nested scope cache has no
 * parent, and the property list and name lookup expose both properties.
 */
using System.Collections.Generic;
using ServiceStudio.Scope;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Extensions;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Common;


namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractQueueSMSContentNode : AbstractSMSContentNode, IObjectWithPropertiesReferedByName, IReferer
		{
            // Scope cache and entry (Nodes.AbstractQueueSMSContentNode.Children.cs holds them beside another generator's Children override).
            protected class AbstractQueueSMSContentNodeScopeCache : AbstractSMSContentNodeScopeCache
            {
                private AbstractQueueSMSContentNode Owner
                {
                    get { return (AbstractQueueSMSContentNode)owner; }
                }

                public AbstractQueueSMSContentNodeScopeCache(AbstractQueueSMSContentNode owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                /// <summary>
                /// No parent cache is returned, so this cache reports no enclosing scope.
                /// </summary>
                public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
                {
                    return null;
                }

                /// <summary>
                /// Every collection metadata is avoided, so no child collection adds entries here.
                /// </summary>
                protected override bool AvoidEntry(CollectionMetadata metadata)
                {
                    return true;
                }
            }

            protected class AbstractQueueSMSContentNodeScopeEntry : AbstractSMSContentNodeScopeEntry
            {
                private AbstractQueueSMSContentNode Owner
                {
                    get { return (AbstractQueueSMSContentNode)OwnerObject; }
                }

                public AbstractQueueSMSContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueueSMSContentNode owner) : base(parent, context, owner)
                {
                }
            }

			private ApplicationPhone _largeAccount;
			private PreviousValue _previousLargeAccountValue;
			private IEnumerable<PropertyDescriptor> properties;
			public abstract AbstractQueueSMSContentNodeKind AbstractQueueSMSContentNodeKind { get; }

			/// <summary>
			/// Sealed so that subclasses supply only the queue kind, and the SMS kind always
			/// mirrors it.
			/// </summary>
			public override sealed AbstractSMSContentNodeKind AbstractSMSContentNodeKind
			{
				get
				{
					return AbstractQueueSMSContentNodeKind;
				}
			}

			void SetLargeAccount(ApplicationPhone value, SetReason reason)
			{
				// Reference equality, so assigning the object already held does nothing: no lock,
				// no undo record, no update event.
				if (!object.ReferenceEquals(_largeAccount, value))
				{
					EnterWriteLock();
					try
					{
						var prevValue = _largeAccount;
						// The change is recorded before the field is overwritten, so the old value
						// can still be captured.
						Operations.CreateChangeField(this, _largeAccountGetter, _largeAccountSetter, LargeAccountPropertyDescriptor.PropertyCSharpType);
						_largeAccount = value;
						// The new phone gains this node as a referer and the old phone then loses
						// it, keeping each phone's referer list in step with the field.
						if (_largeAccount != null)
						{
							_largeAccount.AddReferer(this);
						}

						if (prevValue != null)
						{
							prevValue.RemoveReferer(this);
						}

						// On a null value with reason ReferenceReplaced, on a node that is not a
						// zombie, the old phone is kept as a by-name PreviousValue. A plain
						// PropertyChanged to null keeps any PreviousValue already stored, while
						// any non-null value clears it.
						if (value == null)
						{
							if (reason == SetReason.ReferenceReplaced && !IsZombie)
							{
								IReferedByName prevReferedValue = prevValue;
								PreviousLargeAccountValue = new PreviousValue(this, prevReferedValue);
							}
						}
						else
						{
							PreviousLargeAccountValue = null;
						}
						OnPropertyUpdate(LargeAccountPropertyMetadata);

					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			void SetPreviousLargeAccountValue(PreviousValue value, SetReason reason)
			{
				if (!object.ReferenceEquals(_previousLargeAccountValue, value))
				{
					EnterWriteLock();
					try
					{
						if (_previousLargeAccountValue != null)
						{
							// The old value is unregistered before the change so the eSpace
							// registry never holds a value this node has dropped.
							OwnerESpace.UnregisterNamedReference(this, _previousLargeAccountValue);
						}
						Operations.CreateChangeField(this, _previousLargeAccountValueGetter, _previousLargeAccountValueSetter, PreviousLargeAccountValuePropertyDescriptor.PropertyCSharpType);
						_previousLargeAccountValue = value;
						if (_previousLargeAccountValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousLargeAccountValue);
						}
						OnPropertyUpdate(PreviousLargeAccountValuePropertyMetadata);

					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public ApplicationPhone LargeAccount
			{
				get
				{
					return _largeAccount;
				}
				set
				{
					this.SetLargeAccount(value, SetReason.PropertyChanged);
				}
			}


			public PreviousValue PreviousLargeAccountValue
			{
				get
				{
					return _previousLargeAccountValue;
				}
				protected set
				{
					this.SetPreviousLargeAccountValue(value, SetReason.PropertyChanged);
				}
			}

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Built once and cached on first read as the base list plus the two properties
					// here; later changes to the base list are not picked up.
					return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { LargeAccountPropertyDescriptor, PreviousLargeAccountValuePropertyDescriptor }).ToArray());
				}
			}

			/// <summary>
			/// Exact, case-sensitive name match on the two local descriptors, then falls back to
			/// the base lookup.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == LargeAccountPropertyDescriptor.Name)
				{
					return LargeAccountPropertyDescriptor;
				}
				if (name == PreviousLargeAccountValuePropertyDescriptor.Name)
				{
					return PreviousLargeAccountValuePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

		}
	}
}
