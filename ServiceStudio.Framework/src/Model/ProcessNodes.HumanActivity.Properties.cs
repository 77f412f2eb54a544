/*
 * Stores the editable properties of a human activity process node and exposes them through several
 * node interfaces. Every private setter follows one sequence: it skips if the value is unchanged,
 * takes the write lock, calls Operations.CreateChangeField while the field still holds the old
 * value, assigns, optionally notifies through OnPropertyUpdate, and releases the lock in a finally
 * block. The event provider and screen references also keep referer links. When they are cleared
 * by reference replacement, they keep a PreviousValue that the owning eSpace registers as a named
 * reference. The descriptor list is built once, name lookup falls back to the base class, and
 * validation reports through a callback the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Concurrency;
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using Descriptors = ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{
		public sealed partial class HumanActivity : AbstractNamedProcessActivity, IHumanActivityNode, IHumanActivityNodeSignature, IDownloadAndOpenTarget, ITriggerWithFiltersOwner
		{
			/// <summary>
			/// Created by the CloseOn getter on its first read and then reused, so every later read
			/// of CloseOn returns the same wrapper around this node.
			/// </summary>
			private ActivityTrigger closedOnWrapper;
			/// <summary>
			/// Cache for the Properties getter: null until the first read, after which that same
			/// array is returned.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region IHumanActivityNode implementation

			/// <summary>
			/// Returns the first OnOpen callback in ActivityCallbacks, or null when there is none;
			/// OnReady and OnSkip below work the same way for their own callback types.
			/// </summary>
			ICallback IHumanActivityNode.OnOpen => ActivityCallbacks.OfType<Flows.OnOpen>().FirstOrDefault();

			ICallback IHumanActivityNode.OnReady => ActivityCallbacks.OfType<Flows.OnReady>().FirstOrDefault();

			ICallback IHumanActivityNode.OnSkip => ActivityCallbacks.OfType<Flows.OnSkip>().FirstOrDefault();

			IEnumerable<IArgument> IHumanActivityNode.Arguments => Arguments.OfType<IArgument>();

			/// <summary>
			/// The sequence receives a delegate that reads ActivityOutputParameters, and each
			/// access of this property builds a new sequence object.
			/// </summary>
			ISequence<IActivityOutputParameter> IHumanActivityNode.OutputParameters => new SequenceOfModelObjects<IActivityOutputParameter, Variables.ActivityOutput>(() => ActivityOutputParameters, c => c);

			/// <summary>
			/// Each Create method returns a new callback constructed with this node; the method
			/// itself does not add it to ActivityCallbacks.
			/// </summary>
			ICallback IHumanActivityNode.CreateOnClose() => new Flows.OnClose(this);

			ICallback IHumanActivityNode.CreateOnOpen() => new Flows.OnOpen(this);

			ICallback IHumanActivityNode.CreateOnReady() => new Flows.OnReady(this);

			ICallback IHumanActivityNode.CreateOnSkip() => new Flows.OnSkip(this);

			/// <summary>
			/// The incoming IKey is converted with ToObjectKey before the output parameter is
			/// constructed.
			/// </summary>
			IActivityOutputParameter IHumanActivityNode.CreateOutputParameter(string name, IKey key) => new Variables.ActivityOutput(this, ToObjectKey(key), name);
			#endregion

			#region IHumanActivityNodeSignature implementation

			bool IHumanActivityNodeSignature.AllowSkip => Skippable;

			string IHumanActivityNodeSignature.Description => Description;

			IExpression IHumanActivityNodeSignature.Detail => InboxLabel;

			string IHumanActivityNodeSignature.Instructions => InboxInstructions;

			string IHumanActivityNodeSignature.Label => Label;

			string IHumanActivityNodeSignature.Name
			{
				get => Name;
				// Writes go through SetName, so interface callers get the same normalization and
				// name-clash handling as the public SetName.
				set => SetName(value);
			}

			/// <summary>
			/// Null when ActivityActions holds no CloseActivity action.
			/// </summary>
			IActionSignature IHumanActivityNodeSignature.CloseActivityAction => ActivityActions.OfType<ActivityElementActions.CloseActivity>().FirstOrDefault();

			IEnumerable<IActivityOutputParameterSignature> IHumanActivityNodeSignature.OutputParameters => ActivityOutputParameters.OfType<IActivityOutputParameterSignature>();

			#endregion

			#region IProcessNodeSignature implementation

			string IProcessNodeSignature.CreatedBy => CreatedBy;

			string IProcessNodeSignature.LastMergedBy => LastMergedBy;

			DateTime IProcessNodeSignature.LastMergedDate => LastMergedDate;

			string IProcessNodeSignature.LastModifiedBy => LastModifiedBy;

			DateTime IProcessNodeSignature.LastModifiedDate => LastModifiedDate;

			IActivityTrigger IHumanActivityNode.CloseOn
			{
				get
				{
					if (closedOnWrapper == null)
						closedOnWrapper = new ActivityTrigger(this);
					return closedOnWrapper;
				}
			}
			#endregion

			public sealed override AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind => AbstractNamedProcessActivityKind<Kind>.Instance;

			#region SetProperty

			/// <summary>
			/// Normalizes the name first. Only for reason PropertyChanged does it resolve clashes
			/// through NameClash; other reasons keep the normalized value as given. The comparison
			/// runs after both steps, so a value that normalizes to the current name takes no lock,
			/// makes no change record and sends no notification. The before-change callback runs
			/// inside the lock while Name still returns the old value, unless the owning eSpace has
			/// SkipOnBeforeNameChange set.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged)
					value = NameClash(this, value);
				if (_name != value)
				{
					// The finally block releases the lock even if the callback, the change record
					// or the notification throws.
					EnterWriteLock();
					try
					{
						if (!OwnerESpace.SkipOnBeforeNameChange)
							CallOnBeforeNameChange(Name, value, reason);
						// Called before the assignment, while the getter still returns the old
						// value; every setter in this file keeps this order.
						Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Expression setters such as this one always assign, but they raise the property
			/// update only when SkipPropertyUpdate returns false for the new value. SetInboxLabel,
			/// SetDueDate and SetActivationInstant share this rule.
			/// </summary>
			private void SetUser(AbstractExpression value, SetReason reason)
			{
				if (_user != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _userGetter, _userSetter, UserPropertyDescriptor.PropertyCSharpType);
						_user = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(UserPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			private void SetEventTrigger(BridaNia.Model.Implementation.Enumerations.Trigger value, SetReason reason)
			{
				if (_eventTrigger != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _eventTriggerGetter, _eventTriggerSetter, EventTriggerPropertyDescriptor.PropertyCSharpType);
						_eventTrigger = value;
						OnPropertyUpdate(EventTriggerPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Moves this node's referer registration from the old entity to the new one, adding it
			/// to the new entity before removing it from the old. A null value with reason
			/// ReferenceReplaced on a node that is not a zombie saves the old entity as
			/// PreviousEventProviderValue. A null value with PropertyChanged leaves
			/// PreviousEventProviderValue untouched, and any non-null value discards it.
			/// </summary>
			private void SetEventProvider(AbstractEntity value, SetReason reason)
			{
				if (_eventProvider != value)
				{
					EnterWriteLock();
					try
					{
						// Held so its referer link can still be removed, and the entity wrapped as
						// the previous value, after the field is overwritten.
						var oldEventProvider = _eventProvider;
						Operations.CreateChangeField(this, _eventProviderGetter, _eventProviderSetter, EventProviderPropertyDescriptor.PropertyCSharpType);
						_eventProvider = value;
						if (_eventProvider != null) _eventProvider.AddReferer(this);
						if (oldEventProvider != null) oldEventProvider.RemoveReferer(this);
						if(value == null) {
							if (reason == SetReason.ReferenceReplaced && !IsZombie) {
								IReferedByName previousEventProvider = oldEventProvider;
								PreviousEventProviderValue = new PreviousValue(this, previousEventProvider);
							}
						}
						else {
							// Assigning through the property runs SetPreviousEventProviderValue,
							// which unregisters the old named reference from the eSpace.
							PreviousEventProviderValue = null;
						}
						OnPropertyUpdate(EventProviderPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Keeps the owning eSpace's named references in step with the field. The old
			/// PreviousValue is unregistered before the change record, and the new one is
			/// registered after the assignment, so setting null only unregisters.
			/// </summary>
			private void SetPreviousEventProviderValue(PreviousValue value, SetReason reason)
			{
				if (_previousEventProviderValue != value)
				{
					EnterWriteLock();
					try
					{
						if (_previousEventProviderValue != null)
							OwnerESpace.UnregisterNamedReference(this, _previousEventProviderValue);
						Operations.CreateChangeField(this, _previousEventProviderValueGetter, _previousEventProviderValueSetter, PreviousEventProviderValuePropertyDescriptor.PropertyCSharpType);
						_previousEventProviderValue = value;
						if (_previousEventProviderValue != null)
							OwnerESpace.RegisterNamedReference(this, _previousEventProviderValue);
						OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Same flow as SetEventProvider, except that the referer links go through
			/// AsAbstractObject because the screen is held by its IWebScreen interface.
			/// </summary>
			private void SetActivityScreen(IWebScreen value, SetReason reason)
			{
				if (_activityScreen != value)
				{
					EnterWriteLock();
					try
					{
						var oldActivityScreen = _activityScreen;
						Operations.CreateChangeField(this, _activityScreenGetter, _activityScreenSetter, ActivityScreenPropertyDescriptor.PropertyCSharpType);
						_activityScreen = value;
						if (_activityScreen != null) _activityScreen.AsAbstractObject.AddReferer(this);
						if (oldActivityScreen != null) oldActivityScreen.AsAbstractObject.RemoveReferer(this);
						if(value == null) {
							// Only a reference replacement on a live node records the lost screen;
							// an ordinary edit that clears it records nothing.
							if (reason == SetReason.ReferenceReplaced && !IsZombie) {
								IReferedByName previousActivityScreen = oldActivityScreen;
								PreviousActivityScreenValue = new PreviousValue(this, previousActivityScreen);
							}
						}
						else {
							PreviousActivityScreenValue = null;
						}
						OnPropertyUpdate(ActivityScreenPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Mirrors SetPreviousEventProviderValue for the screen reference, registering and
			/// unregistering the same way.
			/// </summary>
			private void SetPreviousActivityScreenValue(PreviousValue value, SetReason reason)
			{
				if (_previousActivityScreenValue != value)
				{
					EnterWriteLock();
					try
					{
						if (_previousActivityScreenValue != null)
							OwnerESpace.UnregisterNamedReference(this, _previousActivityScreenValue);
						Operations.CreateChangeField(this, _previousActivityScreenValueGetter, _previousActivityScreenValueSetter, PreviousActivityScreenValuePropertyDescriptor.PropertyCSharpType);
						_previousActivityScreenValue = value;
						if (_previousActivityScreenValue != null)
							OwnerESpace.RegisterNamedReference(this, _previousActivityScreenValue);
						OnPropertyUpdate(PreviousActivityScreenValuePropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			private void SetInboxLabel(AbstractExpression value, SetReason reason)
			{
				if (_inboxLabel != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _inboxLabelGetter, _inboxLabelSetter, InboxLabelPropertyDescriptor.PropertyCSharpType);
						_inboxLabel = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(InboxLabelPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Newlines are normalized rather than removed, unlike Name, so instructions can span
			/// several lines; the comparison uses the normalized text.
			/// </summary>
			private void SetInboxInstructions(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				if (_inboxInstructions != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _inboxInstructionsGetter, _inboxInstructionsSetter, InboxInstructionsPropertyDescriptor.PropertyCSharpType);
						_inboxInstructions = value;
						OnPropertyUpdate(InboxInstructionsPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			private void SetDueDate(AbstractExpression value, SetReason reason)
			{
				if (_dueDate != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _dueDateGetter, _dueDateSetter, DueDatePropertyDescriptor.PropertyCSharpType);
						_dueDate = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(DueDatePropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			/// <summary>
			/// Plain value setters like this one, SetEventTrigger and SetPublic always notify after
			/// a real change, with no SkipPropertyUpdate check.
			/// </summary>
			private void SetSkippable(bool value, SetReason reason)
			{
				if (_skippable != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _skippableGetter, _skippableSetter, SkippablePropertyDescriptor.PropertyCSharpType);
						_skippable = value;
						OnPropertyUpdate(SkippablePropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			private void SetActivationInstant(AbstractExpression value, SetReason reason)
			{
				if (_activationInstant != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _activationInstantGetter, _activationInstantSetter, ActivationInstantPropertyDescriptor.PropertyCSharpType);
						_activationInstant = value;
						if (!SkipPropertyUpdate(value))
							OnPropertyUpdate(ActivationInstantPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}

			private void SetPublic(bool value, SetReason reason)
			{
				if (_public != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
						_public = value;
						OnPropertyUpdate(PublicPropertyMetadata);
					}
					finally { ExitWriteLock(); }
				}
			}
			#endregion

			#region Properties

			public sealed override string Name => _name;
			public void SetName(string value) => SetName(value, SetReason.PropertyChanged);

			/// <summary>
			/// Each public setter passes PropertyChanged. The Previous*Value setters are private
			/// and are reached from the reference setters, which assign them while already holding
			/// the write lock.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.Trigger EventTrigger { get => _eventTrigger; set => SetEventTrigger(value, SetReason.PropertyChanged); }
			public AbstractEntity EventProvider { get => _eventProvider; set => SetEventProvider(value, SetReason.PropertyChanged); }
			public PreviousValue PreviousEventProviderValue { get => _previousEventProviderValue; private set => SetPreviousEventProviderValue(value, SetReason.PropertyChanged); }

			public IWebScreen ActivityScreen { get => _activityScreen; set => SetActivityScreen(value, SetReason.PropertyChanged); }
			public PreviousValue PreviousActivityScreenValue { get => _previousActivityScreenValue; private set => SetPreviousActivityScreenValue(value, SetReason.PropertyChanged); }

			public string InboxInstructions { get => _inboxInstructions; set => SetInboxInstructions(value, SetReason.PropertyChanged); }
			public bool Skippable { get => _skippable; set => SetSkippable(value, SetReason.PropertyChanged); }
			public bool Public { get => _public; set => SetPublic(value, SetReason.PropertyChanged); }
			#endregion

			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

			/// <summary>
			/// The first read evaluates base.Properties and appends this class's thirteen
			/// descriptors in a fixed order, then stores the array. Later reads return that stored
			/// array and do not consult base.Properties again.
			/// </summary>
			public override IEnumerable<Descriptors.PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
						properties = base.Properties.Concat(
							NamePropertyDescriptor,
							UserPropertyDescriptor,
							EventTriggerPropertyDescriptor,
							EventProviderPropertyDescriptor,
							PreviousEventProviderValuePropertyDescriptor,
							ActivityScreenPropertyDescriptor,
							PreviousActivityScreenValuePropertyDescriptor,
							InboxLabelPropertyDescriptor,
							InboxInstructionsPropertyDescriptor,
							DueDatePropertyDescriptor,
							SkippablePropertyDescriptor,
							ActivationInstantPropertyDescriptor,
							PublicPropertyDescriptor
						).ToArray();

					return properties;
				}
			}

			/// <summary>
			/// Compares the name with each of this class's descriptor names in turn using ordinal
			/// string equality and returns the first match. Names that match none of them go to the
			/// base lookup.
			/// </summary>
			public override Descriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name)
					return NamePropertyDescriptor;

				if (name == UserPropertyDescriptor.Name)
					return UserPropertyDescriptor;

				if (name == EventTriggerPropertyDescriptor.Name)
					return EventTriggerPropertyDescriptor;

				if (name == EventProviderPropertyDescriptor.Name)
					return EventProviderPropertyDescriptor;

				if (name == PreviousEventProviderValuePropertyDescriptor.Name)
					return PreviousEventProviderValuePropertyDescriptor;

				if (name == ActivityScreenPropertyDescriptor.Name)
					return ActivityScreenPropertyDescriptor;

				if (name == PreviousActivityScreenValuePropertyDescriptor.Name)
					return PreviousActivityScreenValuePropertyDescriptor;

				if (name == InboxLabelPropertyDescriptor.Name)
					return InboxLabelPropertyDescriptor;

				if (name == InboxInstructionsPropertyDescriptor.Name)
					return InboxInstructionsPropertyDescriptor;

				if (name == DueDatePropertyDescriptor.Name)
					return DueDatePropertyDescriptor;

				if (name == SkippablePropertyDescriptor.Name)
					return SkippablePropertyDescriptor;

				if (name == ActivationInstantPropertyDescriptor.Name)
					return ActivationInstantPropertyDescriptor;

				if (name == PublicPropertyDescriptor.Name)
					return PublicPropertyDescriptor;
				
				return base.GetPropertyByName(name);
			}
			#region Validation
			/// <summary>
			/// Base checks run first. Then the event provider and the screen each add a message
			/// that carries the previously referenced name, but only when a PreviousValue is
			/// recorded and the property is visible to the user.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);

				UserPropertyDescriptor.Validate(this, addMessage);
				if (PreviousEventProviderValue != null && PropertyIsUserVisible(EventProviderPropertyDescriptor)) {
					EventProvider.MustNotBeSet();
					addMessage(new VerifyMessage(this, EventProviderPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, EventProviderPropertyDescriptor.GetDisplayName(this), PreviousEventProviderValue.PreviousNameUsedInReference));
				}
				if (PreviousActivityScreenValue != null && PropertyIsUserVisible(ActivityScreenPropertyDescriptor)) {
					ActivityScreen.MustNotBeSet();
					addMessage(new VerifyMessage(this, ActivityScreenPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ActivityScreenPropertyDescriptor.GetDisplayName(this), PreviousActivityScreenValue.PreviousNameUsedInReference));
				}
				InboxLabelPropertyDescriptor.Validate(this, addMessage);
				// Reports a message when InboxInstructions exceeds the limit of 1500 passed here.
				InboxInstructionsPropertyDescriptor.ValidateMaxLength(this, 1500, addMessage);
				DueDatePropertyDescriptor.Validate(this, addMessage);
				ActivationInstantPropertyDescriptor.Validate(this, addMessage);
			}
			#endregion
		}
	}
}
