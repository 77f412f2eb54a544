/*
 * Builds, initializes and persists a human activity process node, and exposes it to event and
 * argument synchronization. The typed-parent constructors funnel into the IParent constructor. It
 * empties the six child collections, then, under the write lock, sets the name, fills unset
 * defaults and runs OnAfterInit, which assigns default permissions. Binary undo state is written
 * by Serialize and read back by the IUndoDeserializer constructor in the same field sequence. XML
 * keeps simple values and the two references (event provider, activity screen) as attributes, and
 * collections as child elements. The four expression properties User, InboxLabel, DueDate and
 * ActivationInstant go to either an attribute or a child element, depending on the
 * SaveExpressionOrSQLExpressionAsElement and LoadExpressionOrSQLExpressionAsElement checks.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;

using ServiceStudio;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;

using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;


using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		public sealed partial class HumanActivity : AbstractNamedProcessActivity, IHumanActivityNode, global::ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner, IEventConsumer, IArgumentParametersConsumer<IInputParameter>
		{
			/// <summary>
			/// Fills in only values still in their unset state, so a value already present is kept;
			/// both constructors that build a new node call it inside the write lock before
			/// OnAfterInit.
			/// </summary>
			private void InitializeDefaultValues()
			{
                // Trigger.None counts as unset; any other trigger is left as it is.
                if (EventTrigger == Trigger.None)
                {
                    EventTrigger = EventTriggerDefaultValue;
                }

                // Only a false Skippable is replaced by the default; a true value is never changed
                // here.
                if (! Skippable)
                {
                    Skippable = SkippableDefaultValue;
                }
			}

		    /// <summary>
		    /// Each typed-parent overload only casts its parent and delegates to the IParent
		    /// constructor, so all setup for a new node runs in one place.
		    /// </summary>
		    public HumanActivity(AbstractEntity parent, string name) :
				this((IParent<AbstractNode>)parent, name)
			{
			}

			public HumanActivity(AbstractFlow parent, string name) :
			    this((IParent<AbstractNode>) parent, name)
			{
			}

			public HumanActivity(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
				this((IParent<AbstractNode>) parent, name)
			{
			}

		    public HumanActivity(IParent<AbstractNode> parent, string name) :
				base(parent, name)
			{
                // The collections get empty instances before anything else runs, so code reached
                // from SetName or OnAfterInit never sees a null collection.
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
                _permissions = Collections.EmptyCollection<Permission>();
                _eventFilters = Collections.EmptyCollection<EventFilter>();
                _arguments = Collections.EmptyCollection<Argument>();

                // Name, defaults and permissions are set under the write lock, and the finally
                // block releases the lock even if one of these steps throws.
                EnterWriteLock();
				try
				{
					SetName(name);

					InitializeDefaultValues();
				    
				    // OnAfterInit runs after InitializeDefaultValues, so default permissions are
				    // assigned once the trigger and Skippable already hold their defaults.
				    OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
            
		    /// <summary>
		    /// Runs the base initialization first, then assigns the default permissions through the
		    /// SetAllDefaultPermissions extension.
		    /// </summary>
		    public override void OnAfterInit()
		    {
		        base.OnAfterInit();

                this.SetAllDefaultPermissions();
		    }

		    /// <summary>
		    /// Unlike the parent-taking constructors, this one only empties the collections: it
		    /// sets no name, no defaults, no permissions and takes no lock.
		    /// </summary>
		    private HumanActivity(ObjectKey key) :
				base(key)
			{
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
                _permissions = Collections.EmptyCollection<Permission>();
                _eventFilters = Collections.EmptyCollection<EventFilter>();
                _arguments = Collections.EmptyCollection<Argument>();
            }

			/// <summary>
			/// Same steps as the public IParent constructor, but the node keeps the key it is
			/// given.
			/// </summary>
			[ModelAPIConstructor]
			internal HumanActivity(IParent<AbstractNode> parent, ObjectKey key, string name) : 
				base(parent, key, name)
			{
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
                _permissions = Collections.EmptyCollection<Permission>();
                _eventFilters = Collections.EmptyCollection<EventFilter>();
                _arguments = Collections.EmptyCollection<Argument>();

                EnterWriteLock();
				try
				{
					SetName(name);
					
					InitializeDefaultValues();

				    OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

            /// <summary>
            /// Restores a node from undo data. Values are taken as stored: InitializeDefaultValues
            /// and OnAfterInit are not called, and no write lock is taken.
            /// </summary>
            public HumanActivity(IUndoDeserializer reader) :
				base(reader)
			{
				_activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
				_activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
				_activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
				_permissions = Collections.EmptyCollection<Permission>();
				_eventFilters = Collections.EmptyCollection<EventFilter>();
				_arguments = Collections.EmptyCollection<Argument>();

                // The reads follow the same order as the writes in Serialize (name, user, trigger,
                // and so on through the six collections), so moving a field on one side shifts
                // every value after it.
                reader.Read(out _name);
				reader.Read(out _user);
				reader.Read(out _eventTrigger);
				reader.Read(out _eventProvider);
				reader.Read(out _previousEventProviderValue);
				reader.Read(out _activityScreen);
				reader.Read(out _previousActivityScreenValue);
				reader.Read(out _inboxLabel);
				reader.Read(out _inboxInstructions);
				reader.Read(out _dueDate);
				reader.Read(out _skippable);
				reader.Read(out _activationInstant);
			    reader.Read(out _public);

				// A collection read back as null is replaced by an empty one, so after this
				// constructor none of the six collection fields is null.
				reader.Read(out _activityOutputParameters);

                if (_activityOutputParameters == null)
                {
                    _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                }
			    
				reader.Read(out _activityCallbacks);

                if (_activityCallbacks == null)
                {
                    _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                }
			    
				reader.Read(out _activityActions);

                if (_activityActions == null)
                {
                    _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
                }
			    
				reader.Read(out _permissions);

                if (_permissions == null)
                {
                    _permissions = Collections.EmptyCollection<Permission>();
                }
			    
				reader.Read(out _eventFilters);

                if (_eventFilters == null)
                {
                    _eventFilters = Collections.EmptyCollection<EventFilter>();
                }

				reader.Read(out _arguments);
				
                if (_arguments == null)
                {
                    _arguments = Collections.EmptyCollection<Argument>();
                }
			}

            /// <summary>
            /// Writes the permission data through the SerializePermissions extension; Serialize
            /// calls it as its very last step.
            /// </summary>
            private void ExtraSerialize(IBinarySerializer writer)
            {
                this.SerializePermissions(writer);
            }

			/// <summary>
			/// Writes the base state first, then each field only when writer.ShouldSerialize
			/// accepts its metadata.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}

				if (writer.ShouldSerialize(UserPropertyMetadata))
				{
					writer.Write(_user);
				}

				if (writer.ShouldSerialize(EventTriggerPropertyMetadata))
				{
					writer.Write(_eventTrigger);
				}

				if (writer.ShouldSerialize(EventProviderPropertyMetadata))
				{
					writer.Write(_eventProvider);
				}

				if (writer.ShouldSerialize(PreviousEventProviderValuePropertyMetadata))
				{
					writer.Write(_previousEventProviderValue);
				}

				if (writer.ShouldSerialize(ActivityScreenPropertyMetadata))
				{
					writer.Write(_activityScreen);
				}

				if (writer.ShouldSerialize(PreviousActivityScreenValuePropertyMetadata))
				{
					writer.Write(_previousActivityScreenValue);
				}

				if (writer.ShouldSerialize(InboxLabelPropertyMetadata))
				{
					writer.Write(_inboxLabel);
				}

				if (writer.ShouldSerialize(InboxInstructionsPropertyMetadata))
				{
					writer.Write(_inboxInstructions);
				}

				if (writer.ShouldSerialize(DueDatePropertyMetadata))
				{
					writer.Write(_dueDate);
				}

				if (writer.ShouldSerialize(SkippablePropertyMetadata))
				{
					writer.Write(_skippable);
				}

				if (writer.ShouldSerialize(ActivationInstantPropertyMetadata))
				{
					writer.Write(_activationInstant);
				}

				if (writer.ShouldSerialize(PublicPropertyMetadata))
				{
					writer.Write(_public);
				}

				if (writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata))
				{
				    // The collections are written through their public properties, while the
				    // scalar fields above are written directly.
				    writer.Write(ActivityOutputParameters);
                }
				
				if (writer.ShouldSerialize(ActivityCallbacksCollectionMetadata))
				{
				    writer.Write(ActivityCallbacks);
                }
				
				if (writer.ShouldSerialize(ActivityActionsCollectionMetadata))
				{
				    writer.Write(ActivityActions);
                }
				
				if (writer.ShouldSerialize(PermissionsCollectionMetadata))
				{
				    writer.Write(Permissions);
                }
				
				if (writer.ShouldSerialize(EventFiltersCollectionMetadata))
				{
				    writer.Write(EventFilters);
                }
				
				if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
				{
				    writer.Write(Arguments);
                }

                ExtraSerialize(writer);
            }

            /// <summary>
            /// Scalar values and the two references are read straight into fields. LoadReference
            /// resolves a reference to this node's target, and GetPreviousValue keeps the stored
            /// fallback value.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);

				_name = loader.GetString(NamePropertyMetadata);
				_eventTrigger = loader.GetEnum<Trigger>(EventTriggerPropertyMetadata);
				_eventProvider = loader.LoadReference<AbstractEntity>(this, EventProviderPropertyMetadata);
				_previousEventProviderValue = loader.GetPreviousValue(PreviousEventProviderValuePropertyMetadata);
				_activityScreen = loader.LoadReference<IWebScreen>(this, ActivityScreenPropertyMetadata);
				_previousActivityScreenValue = loader.GetPreviousValue(PreviousActivityScreenValuePropertyMetadata);
				_inboxInstructions = loader.GetString(InboxInstructionsPropertyMetadata);
				_skippable = loader.GetBoolean(SkippablePropertyMetadata);
				_public = loader.GetBoolean(PublicPropertyMetadata);

				// When the expression is not stored as an element, its attribute string is applied
				// through SetUser, deferred by ExecuteDuringLoadOrImport. When it is stored as an
				// element, InnerLoadChildren loads it instead, so each expression property comes
				// from exactly one of the two places.
				if (! loader.LoadExpressionOrSQLExpressionAsElement(UserPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetUser(loader.GetString(UserPropertyMetadata)));
                }

                if (! loader.LoadExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetInboxLabel(loader.GetString(InboxLabelPropertyMetadata)));
                }

                if (! loader.LoadExpressionOrSQLExpressionAsElement(DueDatePropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetDueDate(loader.GetString(DueDatePropertyMetadata)));
                }

                if (! loader.LoadExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetActivationInstant(loader.GetString(ActivationInstantPropertyMetadata)));
                }
			}
			
			/// <summary>
			/// Each attribute is added only when saver.ShouldSave accepts it for this node; the
			/// base attributes are written first.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave(this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}

				if (saver.ShouldSave(this, EventTriggerPropertyMetadata))
				{
					saver.AddAttribute(EventTriggerPropertyMetadata, _eventTrigger);
				}

				if (saver.ShouldSave(this, EventProviderPropertyMetadata))
				{
				    // SaveReference receives both the reference metadata and its previous-value
				    // metadata, so it can record the target along with its fallback.
				    saver.SaveReference(this, EventProviderPropertyMetadata, PreviousEventProviderValuePropertyMetadata, _eventProvider == null? null : _eventProvider);
				}

				// A separate previous-value attribute is written only when the reference is null
				// and a previous value exists. A resolved reference is therefore never saved
				// alongside a stale fallback.
				if (saver.ShouldSave(this, PreviousEventProviderValuePropertyMetadata) && _previousEventProviderValue != null && _eventProvider == null)
				{
					saver.AddAttribute(PreviousEventProviderValuePropertyMetadata, _previousEventProviderValue);
				}

				if (saver.ShouldSave(this, ActivityScreenPropertyMetadata))
				{
				    // The screen is saved through its AsAbstractObject view, the same form that
				    // ReplaceReferences, CleanupReferences and ReferedObjects compare and yield.
				    saver.SaveReference(this, ActivityScreenPropertyMetadata, PreviousActivityScreenValuePropertyMetadata, _activityScreen == null? null : _activityScreen.AsAbstractObject);
				}

				if (saver.ShouldSave(this, PreviousActivityScreenValuePropertyMetadata) && _previousActivityScreenValue != null && _activityScreen == null)
				{
					saver.AddAttribute(PreviousActivityScreenValuePropertyMetadata, _previousActivityScreenValue);
				}

				if (saver.ShouldSave(this, InboxInstructionsPropertyMetadata))
				{
					saver.AddAttribute(InboxInstructionsPropertyMetadata, _inboxInstructions);
				}

				if (saver.ShouldSave(this, SkippablePropertyMetadata))
				{
					saver.AddAttribute(SkippablePropertyMetadata, _skippable);
				}

				if (saver.ShouldSave(this, PublicPropertyMetadata))
				{
					saver.AddAttribute(PublicPropertyMetadata, _public);
				}

				// An expression property becomes an attribute only when it is not saved as an
				// element. SaveChildren makes the opposite test, so each value is written at most
				// once.
				if (! saver.SaveExpressionOrSQLExpressionAsElement(UserPropertyMetadata) && saver.ShouldSave(this, UserPropertyMetadata))
				{
					saver.AddAttribute(UserPropertyMetadata, _user);
				}

                if (! saver.SaveExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata) && saver.ShouldSave(this, InboxLabelPropertyMetadata))
				{
					saver.AddAttribute(InboxLabelPropertyMetadata, _inboxLabel);
				}

                if (! saver.SaveExpressionOrSQLExpressionAsElement(DueDatePropertyMetadata) && saver.ShouldSave(this, DueDatePropertyMetadata))
				{
					saver.AddAttribute(DueDatePropertyMetadata, _dueDate);
				}

                if (! saver.SaveExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata) && saver.ShouldSave(this, ActivationInstantPropertyMetadata))
				{
					saver.AddAttribute(ActivationInstantPropertyMetadata, _activationInstant);
				}
			}

			/// <summary>
			/// Mirrors SaveChildren: the four expression properties are loaded as child elements
			/// when flagged, using their descriptor's collection index. The six collections follow,
			/// each one only when loader.ShouldLoad accepts it.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(UserPropertyMetadata))
                {
                    loader.LoadChildren(this, UserPropertyDescriptor.CollectionIndex);
                }

                if (loader.LoadExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata))
                {
                    loader.LoadChildren(this, InboxLabelPropertyDescriptor.CollectionIndex);
                }

                if (loader.LoadExpressionOrSQLExpressionAsElement(DueDatePropertyMetadata))
                {
                    loader.LoadChildren(this, DueDatePropertyDescriptor.CollectionIndex);
                }

                if (loader.LoadExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata))
                {
                    loader.LoadChildren(this, ActivationInstantPropertyDescriptor.CollectionIndex);
                }

                if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.ActivityOutputParameters);
				}
				
                if (loader.ShouldLoad(ActivityCallbacksCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.ActivityCallbacks);
				}
				
                if (loader.ShouldLoad(ActivityActionsCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.ActivityActions);
				}
				
                if (loader.ShouldLoad(PermissionsCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.Permissions);
				}
				
                if (loader.ShouldLoad(EventFiltersCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.EventFilters);
				}
				
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
				{
                    loader.LoadChildren(this, CollectionIndex.Arguments);
				}
			}
			
			/// <summary>
			/// Writes the base children first, then the element form of the four expression
			/// properties, then the six collections.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(UserPropertyMetadata) && saver.ShouldSave(this, UserPropertyMetadata))
				{
					saver.SaveChild(UserPropertyMetadata, UserPropertyDescriptor.CollectionIndex, User);
				}

                if (saver.SaveExpressionOrSQLExpressionAsElement(InboxLabelPropertyMetadata) && saver.ShouldSave(this, InboxLabelPropertyMetadata))
				{
					saver.SaveChild(InboxLabelPropertyMetadata, InboxLabelPropertyDescriptor.CollectionIndex, InboxLabel);
				}

                if (saver.SaveExpressionOrSQLExpressionAsElement(DueDatePropertyMetadata) && saver.ShouldSave(this, DueDatePropertyMetadata))
				{
					saver.SaveChild(DueDatePropertyMetadata, DueDatePropertyDescriptor.CollectionIndex, DueDate);
				}

                if (saver.SaveExpressionOrSQLExpressionAsElement(ActivationInstantPropertyMetadata) && saver.ShouldSave(this, ActivationInstantPropertyMetadata))
				{
					saver.SaveChild(ActivationInstantPropertyMetadata, ActivationInstantPropertyDescriptor.CollectionIndex, ActivationInstant);
				}

				if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
				{
					// Output parameters are a sequence and are saved in their stored order.
					saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
				}
				
				if (saver.ShouldSave(this, ActivityCallbacksCollectionMetadata))
				{
					// The other collections are ordered by Key before saving, so the XML does not
					// depend on the order in which items were added.
					saver.SaveChildren(this, ActivityCallbacksCollectionMetadata, ActivityCallbacks.OrderBy(o => o.Key), ActivityCallbacks.Count);
				}
				
				if (saver.ShouldSave(this, ActivityActionsCollectionMetadata))
				{
					saver.SaveChildren(this, ActivityActionsCollectionMetadata, ActivityActions.OrderBy(o => o.Key), ActivityActions.Count);
				}
				
				if (saver.ShouldSave(this, PermissionsCollectionMetadata))
				{
					saver.SaveChildren(this, PermissionsCollectionMetadata, Permissions.OrderBy(o => o.Key), Permissions.Count);
				}
				
				if (saver.ShouldSave(this, EventFiltersCollectionMetadata))
				{
					saver.SaveChildren(this, EventFiltersCollectionMetadata, EventFilters.OrderBy(o => o.Key), EventFilters.Count);
				}
				
				if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
				{
					saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
				}
			}

			/// <summary>
			/// Points a reference at newObject only when it currently targets previousObject, and
			/// goes through the setters with SetReason.ReferenceReplaced. Because of the as cast, a
			/// newObject that is not an AbstractEntity (or not an IWebScreen) leaves the reference
			/// null.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);

			    if (_eventProvider != null && previousObject == _eventProvider)
					SetEventProvider(newObject as AbstractEntity, SetReason.ReferenceReplaced);
			    
				if (_activityScreen != null && previousObject == _activityScreen.AsAbstractObject)
					SetActivityScreen(newObject as IWebScreen, SetReason.ReferenceReplaced);
			}

			/// <summary>
			/// Clears a reference that targets previousObject by writing the field directly,
			/// bypassing the setters. The previous-value fields are left as they are.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);

                // The fields below are changed without setters; this check requires the owning
                // eSpace not to be tracking changes at this point.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

				if (_eventProvider != null && previousObject == _eventProvider)
					_eventProvider = null;
				
				if (_activityScreen != null && previousObject == _activityScreen.AsAbstractObject)
					_activityScreen = null;
			}

			/// <summary>
			/// Yields the base references first, then the event provider and the activity screen,
			/// skipping whichever is null.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var o in base.ReferedObjects)
						yield return o;

					if (_eventProvider != null)
						yield return _eventProvider;

					if (_activityScreen != null)
						yield return _activityScreen.AsAbstractObject;
				}
			}

			bool IEventConsumer.RequiresImplicitEventInput
			{
				get
				{
					// True when no filter sets a non-null value on an identifier attribute. For
					// example, with no filters FirstOrDefault returns null and the result is true;
					// one filter with an identifier attribute and a value makes it false.
					return EventFilters.FirstOrDefault(i => i.Attribute != null && i.Attribute.IsIdentifierAttribute && i.Value != null) == null;
				}
			}

			/// <summary>
			/// Forwards the explicit interface call to this class's own RefreshImplicitEventInput.
			/// </summary>
			void IEventConsumer.RefreshImplicitEventInput()
			{
				RefreshImplicitEventInput();
			}

			PropertyDescriptor IEventConsumer.EventProviderPropertyDescriptor
			{
				get
				{
					return EventProviderPropertyDescriptor;
				}
			}

			PropertyDescriptor IEventConsumer.EventTriggerPropertyDescriptor
			{
				get
				{
					return EventTriggerPropertyDescriptor;
				}
			}

			/// <summary>
			/// Filters are synchronized before the refresh, because RequiresImplicitEventInput is
			/// computed from the filters.
			/// </summary>
			public void OnSynchronizeEvent()
			{
				EventFilter.SynchronizeEventFilters(this);

				RefreshImplicitEventInput();
			}

			/// <summary>
			/// No state is captured before argument synchronization: this returns null, and
			/// OnAfterSynchronizeArguments below ignores what it is given.
			/// </summary>
			object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
			{
				return null;
			}

			void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
			{
			}

			IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
			{
				get
				{
					// Cast is lazy, so each argument is converted only as the sequence is
					// enumerated.
					return Arguments.Cast<IArgument<IInputParameter>>();
				}
			}

			IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
			{
				get
				{
					// The activity screen supplies the parameters; the next two members expose its
					// property descriptor and previous value, the same pair that
					// SavePropertyAttributes saves together.
					return ActivityScreen;
				}
			}

			PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
			{
				get
				{
					return ActivityScreenPropertyDescriptor;
				}
			}

			PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
			{
				get
				{
					return PreviousActivityScreenValue;
				}
			}
		}
	}
}
