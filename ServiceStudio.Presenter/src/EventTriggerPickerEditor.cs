/*
 * Builds a modal picker for choosing an event trigger, meaning an entity paired with a trigger
 * kind, for an object that is an IEventConsumer. It writes the choice back to that consumer's
 * event provider property. CreateEditor gathers one predefined value for each trigger-capable
 * entity in the consumer's OwnerESpace and each allowed trigger. It indexes these values into a
 * tree of picker elements and passes only the roots to the element picker. When the user confirms,
 * TriggerSelectionContext, which was filled before the picker was created, supplies the target and
 * property for the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Undo;
using ServiceStudio.View;

[BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscateTypeAttribute]
internal sealed class EventTriggerPickerEditor : EditorPresenterBase<EventTriggerPickerEditor>
{
	private const string SelectEventTitle = "Select Event";

	private const string SearchEventsText = "Search events";

	private const string EventsText = "events";

	public override EditorType EditorKind => EditorType.StandaloneModal;

	/// <summary>
	/// Accepts only a non-null property that is exactly the consumer's
	/// EventProviderPropertyDescriptor and is writable for obj. Any other object type or property,
	/// or a merge context other than none, is refused.
	/// </summary>
	public override bool CanMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
	{
		if (property == null)
		{
			return false;
		}

		if (!(obj is IEventConsumer eventConsumer))
		{
			return false;
		}

		if (property != eventConsumer.EventProviderPropertyDescriptor)
		{
			return false;
		}

		if (property.IsReadOnly(obj))
		{
			return false;
		}

		return mergeContext.IsNone();
	}

	public override string GetMergeLabel(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
	{
		return StringResources.LookupString(250610);
	}

	internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
		string name,
		AbstractPresenter parent,
		MergeContext mergeContext,
		AbstractObject obj,
		PropertyDescriptor property,
		PresenterContext context,
		AbstractObject owner = null)
	{
		// The target and property are kept on this context so the confirm callback, which runs
		// later, can apply the change to the same object.
		TriggerSelectionContext selectionContext = new TriggerSelectionContext();
		selectionContext.Target = obj;
		selectionContext.Property = property;

		// Only root elements come back, because each element already links to its parent and the
		// picker builds the tree from them.
		IEnumerable<IPickerElement> elements = BuildPickerElements(selectionContext.Target);

		// ApplyTriggerSelection is the callback that receives the picker, the chosen elements and
		// a selection id.
		var localTriggerEditor = ElementPickerProvider.CreateElementPickerEditor(
			parent.Aggregator,
			name,
			StringResources.LookupString(249089),
			false,
			StringResources.LookupString(249116),
			elements,
			Enumerable.Empty<IPickerElement>(),
			default(ElementPickerProvider.TelemetryData),
			StringResources.LookupString(249134),
			new Action<IElementPickerPresenter, IEnumerable<IPickerElement>, Guid>(selectionContext.ApplyTriggerSelection),
			selectionContext.Target,
			selectionContext.Property,
			0,
			false,
			null);

		// The first tuple item is the dialog presenter, and its view doubles as the editor view.
		IDialogPresenter localPresenter = localTriggerEditor.Item1;

		return new Pair<AbstractEditorPresenter, IEditorView>(
			PresenterExtensions.AsEditorPresenter(localPresenter),
			(IEditorView) localPresenter.View);
	}

	/// <summary>
	/// Indexes every trigger value into a shared dictionary, which creates ancestor elements along
	/// the way, then keeps only elements with no parent.
	/// </summary>
	private static IEnumerable<IPickerElement> BuildPickerElements(AbstractObject consumer)
	{
		ElementIndexContext indexContext = new ElementIndexContext();

		IEnumerable<object> triggerValues = CollectTriggerValues(consumer);

		indexContext.Elements = new Dictionary<object, IPickerElement>();

		// Indexing order does not change the result, since a second request for the same key
		// returns the element already stored.
		CollectionsExtensions.Apply<object>(triggerValues, new Action<object>(indexContext.IndexElement));

		return Enumerable.Where<IPickerElement>(
			indexContext.Elements.Values,
			DelegateCache.IsRootElementDelegate ?? (DelegateCache.IsRootElementDelegate = new Func<IPickerElement, bool>(DelegateCache.Shared.IsRootElement)));
	}

	/// <summary>
	/// The result is the cross product of trigger-capable entities and allowed triggers. For
	/// example, two entities and triggers {OnCreate, OnUpdate} yield four values.
	/// </summary>
	private static IEnumerable<object> CollectTriggerValues(AbstractObject consumer)
	{
		List<object> values = new List<object>();

		// The cast assumes CanMerge already checked that the consumer implements IEventConsumer.
		var eventConsumer = (IEventConsumer) consumer;

		var allowedEventTriggers = eventConsumer.AllowedEventTriggers;

		// Only entities that are user-visible and have AllowEventTriggers set contribute values.
		foreach (AbstractEntity entity in Enumerable.Where<AbstractEntity>(
			consumer.OwnerESpace.GetAllChildrenOfType<AbstractEntity>(),
			DelegateCache.IsTriggerCapableEntityDelegate ?? (DelegateCache.IsTriggerCapableEntityDelegate = new Func<AbstractEntity, bool>(DelegateCache.Shared.IsTriggerCapableEntity))))
		{
			foreach (Trigger trigger in allowedEventTriggers)
			{
				var triggerName = eventConsumer.GetTriggerName(entity, trigger);

				Icon icon;

				// OnUpdate and OnCreate borrow the icons of the update-entity and create-entity
				// action kinds. Any other trigger gets an empty icon.
				switch (trigger)
				{
					case Trigger.OnUpdate:
						icon = ((AbstractObjectKind) AbstractEntityActionKind<UpdateEntity.Kind>.Instance).Icon;
						break;

					case Trigger.OnCreate:
						icon = ((AbstractObjectKind) AbstractCreateEntityKind<CreateEntity.Kind>.Instance).Icon;
						break;

					default:
						icon = Icon.Empty;
						break;
				}

				// The Pair(entity, trigger) stored as Object is what the selection callback later
				// casts back. Its First, the entity, becomes the element's parent.
				values.Add(new PropertyDescriptor.PredefinedValue(triggerName, icon, Pair.Create(entity, trigger), true, false, null));
			}
		}

		return values;
	}

	private static string GetTreeFolder(AbstractObject obj)
	{
		return obj.AbstractObjectKind.GetESpaceTreeFolderForObject(obj);
	}

	/// <summary>
	/// Returns the memoized element for value, creating it and its ancestors recursively. A null
	/// value, or a predefined value with a null Object, yields null, which makes the caller a root.
	/// </summary>
	private static IPickerElement GetOrCreatePickerElement(Dictionary<object, IPickerElement> elements, object value, Func<object, object> selectObject, string folder)
	{
		if (value == null)
		{
			return null;
		}

		IPickerElement result;

		// Checking the dictionary first keeps the later Add calls from hitting an existing key. It
		// also lets triggers of one entity share one entity element.
		if (elements.TryGetValue(value, out result))
		{
			return result;
		}

		IPickerElement pickerElement = null;

		if (value is AbstractObject obj)
		{
			// An explicit folder passed in by a child takes precedence over the object's own tree
			// folder.
			string text = folder ?? GetTreeFolder(obj);

			// When the parent groups its children into folders, the folder name moves up with the
			// recursion to be created under that parent, rather than under this object.
			if (!StringUtils.IsEmpty(text) && obj.GetParent() != null && obj.GetParent().AbstractObjectKind.IsESpaceTreeGroupOwner)
			{
				folder = text;
				text = null;
			}
			else if (!StringUtils.IsEmpty(folder) && obj.AbstractObjectKind.IsESpaceTreeGroupOwner)
			{
				text = folder;
				folder = null;
			}

			if (!StringUtils.IsEmpty(text))
			{
				AbstractObject folderOwner = obj.CustomViewParent ?? obj.GetParent();

				// Folder elements are keyed by (name, owner), so children sharing a folder under
				// the same owner share one folder element.
				if (!elements.TryGetValue(Pair.Create(text, folderOwner), out pickerElement))
				{
					pickerElement = GetOrCreatePickerElement(elements, folderOwner, selectObject, null);
					pickerElement = new PickerElement(text, pickerElement);

					elements.Add(Pair.Create(text, folderOwner), pickerElement);
				}
			}
			else
			{
				pickerElement = GetOrCreatePickerElement(elements, obj.GetParent(), selectObject, folder);
			}

			// Object elements are not selectable and inherit read-only state from the object
			// itself.
			result = new PickerElement(obj.DisplayName, obj, pickerElement, false, false, obj.IsReadOnly, obj.Icon, null, false);

			elements.Add(value, result);

			return result;
		}

		// Any value that is not an AbstractObject is treated as a PredefinedValue.
		PropertyDescriptor.PredefinedValue predefinedValue = (PropertyDescriptor.PredefinedValue) value;

		if (predefinedValue.Object == null)
		{
			return null;
		}

		// selectObject maps the stored pair to its entity, so the trigger element is nested under
		// the entity's element.
		pickerElement = GetOrCreatePickerElement(elements, selectObject(predefinedValue.Object), selectObject, null);

		// Trigger elements are selectable and become read-only only when their parent element is
		// read-only.
		result = new PickerElement(
			predefinedValue.StringRepresentation,
			predefinedValue,
			pickerElement,
			true,
			false,
			pickerElement != null && pickerElement.IsReadOnly,
			predefinedValue.Icon,
			null,
			false);

		elements.Add(value, result);
		return result;
	}

	/// <summary>
	/// Holds the predicate and selector delegates in static fields that are created on first use
	/// through ?? and reused by later calls.
	/// </summary>
	[Serializable]
	private sealed class DelegateCache
	{
		public static readonly DelegateCache Shared = new DelegateCache();

		public static Func<object, object> SelectFirstDelegate;

		public static Func<IPickerElement, bool> IsRootElementDelegate;

		public static Func<AbstractEntity, bool> IsTriggerCapableEntityDelegate;

		internal object SelectFirst(object value)
		{
			return ((IPair) value).First;
		}

		internal bool IsRootElement(IPickerElement element)
		{
			return element.Parent == null;
		}

		/// <summary>
		/// Same filter that CollectTriggerValues applies to candidate entities.
		/// </summary>
		internal bool IsTriggerCapableEntity(AbstractEntity entity)
		{
			return ((AbstractObject) entity).IsUserVisible && entity.AllowEventTriggers;
		}
	}

	private sealed class TriggerSelectionContext
	{
		public AbstractObject Target;

		public PropertyDescriptor Property;

		/// <summary>
		/// Uses only the first chosen element. Its value must be a PredefinedValue whose Object is
		/// a Pair&lt;AbstractEntity, Trigger&gt;.
		/// </summary>
		internal void ApplyTriggerSelection(IElementPickerPresenter picker, IEnumerable<IPickerElement> selection, Guid selectionId)
		{
			Pair<AbstractEntity, Trigger> selectedTrigger = (Pair<AbstractEntity, Trigger>) (selection.First().Value as PropertyDescriptor.PredefinedValue).Object;

			// The expiration is cancelled on the aggregator before ChangeProperty runs, and the
			// selection id is passed through to that change.
			UndoManager.CancelCommandReopeningExpirationTime((IBaseTopLevelPresenter) ((IPresenter) picker).Aggregator);

			PropertiesCommands.ChangeProperty(Target, Property, selectedTrigger, selectionId, (IPresenter) picker);
		}
	}

	private sealed class ElementIndexContext
	{
		public Dictionary<object, IPickerElement> Elements;

		/// <summary>
		/// Starts each value with no folder and uses SelectFirst to reach the pair's entity as
		/// parent.
		/// </summary>
		internal void IndexElement(object value)
		{
			EventTriggerPickerEditor.GetOrCreatePickerElement(
				Elements,
				value,
				DelegateCache.SelectFirstDelegate ?? (DelegateCache.SelectFirstDelegate = new Func<object, object>(DelegateCache.Shared.SelectFirst)),
				null);
		}
	}
}
