/*
 * Builds, persists and links a Process flow object: its constructors, its binary undo form, its
 * XML form, its references and its interface adapters. The named constructors set every collection
 * to empty first. They then hold the write lock while the name and defaults are applied and
 * OnAfterInit runs. The undo reader constructor reads fields back positionally in the order
 * Serialize writes them. XML is split three ways: plain values go in attributes, the image goes in
 * an element, and the collections go in child elements. InboxDetail goes either in an attribute or
 * in a child element, whichever the loader or saver reports. The event provider and the folder are
 * the only references this part tracks for replacement, cleanup and enumeration. A name kept in
 * PreviousEventProviderValue lets Rebind reattach the event provider after an entity is renamed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;


using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;

using Logic = BridaNia.Model.Logic;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using Trigger = BridaNia.Model.Implementation.Enumerations.Trigger;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Process : AbstractFlowWithScope, ITriggerOwner
        {
        /// <summary>
        /// Called by both named constructors while the write lock is held, after SetName and before
        /// OnAfterInit, so OnAfterInit already sees the trigger and ExposeEntity defaults.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // Defaults are applied only where the value is still at its unset state: None for
            // the trigger, and false for ExposeEntity.
            if (EventTrigger == Trigger.None)
                EventTrigger = EventTriggerDefaultValue;
            // Since false counts as unset here, an explicit false cannot be told apart from no
            // value; at construction nothing has set it yet, so the default is applied.
            if (!ExposeEntity)
                ExposeEntity = ExposeEntityDefaultValue;
        }

        /// <summary>
        /// Casts the ESpace to the parent interface and delegates, so both public entry points
        /// share one initialisation path.
        /// </summary>
        public Process(ESpace parent, string name) : this((IParent<Flows.Process>)parent, name)
        {
        }

        /// <summary>
        /// The collections are set to empty before the lock is taken, so they are non-null for
        /// anything SetName or OnAfterInit touches.
        /// </summary>
        public Process(IParent<Process> parent, string name) : base(parent.AsAbstractObject)
        {
            _inputParameters = Collections.EmptySequence<Variables.ProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ProcessOutput>();
            _processCallbacks = Collections.EmptyCollection<AbstractProcessCallback>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _processEntities = Collections.EmptyCollection<SyntheticEntity>();
            // The lock covers naming, defaults and OnAfterInit, and the finally block releases it
            // even if one of them throws.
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
        /// Same steps as the public constructor, but the base receives the caller's ObjectKey
        /// instead of creating one.
        /// </summary>
        [ModelAPIConstructor]
        internal Process(IParent<Process> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            _inputParameters = Collections.EmptySequence<Variables.ProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ProcessOutput>();
            _processCallbacks = Collections.EmptyCollection<AbstractProcessCallback>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _processEntities = Collections.EmptyCollection<SyntheticEntity>();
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
        /// Key-only construction sets only the icon and the empty collections; it applies no name
        /// and no defaults, does not call OnAfterInit and takes no lock.
        /// </summary>
        private Process(ObjectKey key) : base(key)
        {
            this.icon = Icon.Empty;
            _inputParameters = Collections.EmptySequence<Variables.ProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ProcessOutput>();
            _processCallbacks = Collections.EmptyCollection<AbstractProcessCallback>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _processEntities = Collections.EmptyCollection<SyntheticEntity>();
        }
        /// <summary>
        /// Reads fields in strict position order; the numbered comments pair each read with its
        /// write in Serialize, so a field added here must sit at the same position there.
        /// </summary>
        public Process(IUndoDeserializer reader) : base(reader)
        {
            this.icon = Icon.Empty;
            _inputParameters = Collections.EmptySequence<Variables.ProcessInput>();
            _outputParameters = Collections.EmptySequence<Variables.ProcessOutput>();
            _processCallbacks = Collections.EmptyCollection<AbstractProcessCallback>();
            _processActions = Collections.EmptyCollection<AbstractProcessAction>();
            _processEntities = Collections.EmptyCollection<SyntheticEntity>();
            reader.Read(out _name); // -1
            reader.Read(out _description); // -2
            reader.Read(out _label); // -3
            reader.Read<AbstractExpression>(out _inboxDetail); // -4
            reader.Read<Trigger>(out _eventTrigger); // -5
            reader.Read<AbstractEntity>(out _eventProvider); // -6
            reader.Read(out _previousEventProviderValue); // -7
            reader.Read(out _exposeEntity); // -8
            reader.Read(out _image); // -9
            reader.Read(out _createdBy); // -10
            reader.Read(out _lastModifiedBy); // -11
            reader.Read(out _lastModifiedDate); // -12
            reader.Read(out _lastMergedBy); // -13
            reader.Read(out _lastMergedDate); // -14
            reader.Read(out _public); // -15
            reader.Read<AbstractModelFolder>(out _folder); // -16
            // A stored collection may come back null, so each one is replaced by an empty
            // collection; code that reads these fields afterwards need not check for null.
            reader.Read<ISSSequence<Variables.ProcessInput>>(out this._inputParameters);
            if(_inputParameters==null) _inputParameters=Collections.EmptySequence<Variables.ProcessInput>();
            reader.Read<ISSSequence<Variables.ProcessOutput>>(out this._outputParameters);
            if(_outputParameters==null) _outputParameters=Collections.EmptySequence<Variables.ProcessOutput>();
            reader.Read<ISSCollection<AbstractProcessCallback>>(out this._processCallbacks);
            if(_processCallbacks==null) _processCallbacks=Collections.EmptyCollection<AbstractProcessCallback>();
            reader.Read<ISSCollection<AbstractProcessAction>>(out this._processActions);
            if(_processActions==null) _processActions=Collections.EmptyCollection<AbstractProcessAction>();
            reader.Read<ISSCollection<SyntheticEntity>>(out this._processEntities);
            if(_processEntities==null) _processEntities=Collections.EmptyCollection<SyntheticEntity>();
        }
        /// <summary>
        /// Writes the base state first, then the sixteen numbered fields in order, then the five
        /// collections; each write is gated by the writer's ShouldSerialize for that metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name); // -1
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description); // -2
            if (writer.ShouldSerialize(LabelPropertyMetadata)) writer.Write(_label); // -3
            if (writer.ShouldSerialize(InboxDetailPropertyMetadata)) writer.Write(_inboxDetail); // -4
            if (writer.ShouldSerialize(EventTriggerPropertyMetadata)) writer.Write(_eventTrigger); // -5
            if (writer.ShouldSerialize(EventProviderPropertyMetadata)) writer.Write(_eventProvider); // -6
            if (writer.ShouldSerialize(PreviousEventProviderValuePropertyMetadata)) writer.Write(_previousEventProviderValue); // -7
            if (writer.ShouldSerialize(ExposeEntityPropertyMetadata)) writer.Write(_exposeEntity); // -8
            if (writer.ShouldSerialize(ImagePropertyMetadata)) writer.Write(_image); // -9
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy); // -10
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy); // -11
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate); // -12
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy); // -13
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate); // -14
            if (writer.ShouldSerialize(PublicPropertyMetadata)) writer.Write(_public); // -15
            if (writer.ShouldSerialize(FolderPropertyMetadata)) writer.Write(_folder); // -16

            // Collections are written through their properties rather than through the backing
            // fields.
            if (writer.ShouldSerialize(InputParametersCollectionMetadata)) writer.Write(InputParameters);
            if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) writer.Write(OutputParameters);
            if (writer.ShouldSerialize(ProcessCallbacksCollectionMetadata)) writer.Write(ProcessCallbacks);
            if (writer.ShouldSerialize(ProcessActionsCollectionMetadata)) writer.Write(ProcessActions);
            if (writer.ShouldSerialize(ProcessEntitiesCollectionMetadata)) writer.Write(ProcessEntities);
        }
        #region XML

        /// <summary>
        /// Reads the values stored as XML attributes; the image (-9) is not here because it is
        /// stored as an element, and the inbox detail (-4) comes last because its form depends on
        /// the loader.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata); // -1
            _description = loader.GetString(DescriptionPropertyMetadata); // -2
            _label = loader.GetString(LabelPropertyMetadata); // -3
            _eventTrigger = loader.GetEnum<Trigger>(EventTriggerPropertyMetadata); // -5
            // Both references resolve through LoadReference with this object as the owner; the
            // previous-value read on the next line keeps the name-based fallback that Rebind later
            // uses.
            _eventProvider = loader.LoadReference<AbstractEntity>(this, EventProviderPropertyMetadata); // -6
            _previousEventProviderValue = loader.GetPreviousValue(PreviousEventProviderValuePropertyMetadata); // -7
            _exposeEntity = loader.GetBoolean(ExposeEntityPropertyMetadata); // -8
            _createdBy = loader.GetString(CreatedByPropertyMetadata); // -10
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata); // -11
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata); // -12
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata); // -13
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata); // -14
            _public = loader.GetBoolean(PublicPropertyMetadata); // -15
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata); // -16
            // If the loader reports the expression as an element, InnerLoadChildren loads it;
            // otherwise the attribute text is turned into the expression by SetInboxDetail,
            // deferred through ExecuteDuringLoadOrImport.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(InboxDetailPropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() => SetInboxDetail(loader.GetString(InboxDetailPropertyMetadata)));
                // -4
            }
        }
        /// <summary>
        /// Mirrors LoadPropertyAttributes; the event provider reference is saved with its
        /// previous-value metadata, while the folder passes null for it.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name); // -1
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description); // -2
            if (saver.ShouldSave(this, LabelPropertyMetadata)) saver.AddAttribute(LabelPropertyMetadata, _label); // -3
            if (saver.ShouldSave(this, EventTriggerPropertyMetadata)) saver.AddAttribute(EventTriggerPropertyMetadata, _eventTrigger); // -5
            if (saver.ShouldSave(this, EventProviderPropertyMetadata)) saver.SaveReference(this, EventProviderPropertyMetadata, PreviousEventProviderValuePropertyMetadata, _eventProvider); // -6
            // The previous value is written only when no live provider exists; for example, with
            // the provider cleared and the old name still kept, the attribute is written, but once
            // a provider is set only the reference goes out.
            if (saver.ShouldSave(this, PreviousEventProviderValuePropertyMetadata) && _previousEventProviderValue != null && _eventProvider == null) saver.AddAttribute(PreviousEventProviderValuePropertyMetadata, _previousEventProviderValue); // -7
            if (saver.ShouldSave(this, ExposeEntityPropertyMetadata)) saver.AddAttribute(ExposeEntityPropertyMetadata, _exposeEntity); // -8
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); // -10
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); // -11
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); // -12
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); // -13
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); // -14
            if (saver.ShouldSave(this, PublicPropertyMetadata)) saver.AddAttribute(PublicPropertyMetadata, _public); // -15
            if (saver.ShouldSave(this, FolderPropertyMetadata)) saver.SaveReference(this, FolderPropertyMetadata, null, _folder); // -16
            // The inbox detail goes here as an attribute only when the saver does not choose the
            // element form; otherwise SaveChildren writes it, so it appears in one place or the
            // other, not both.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(InboxDetailPropertyMetadata))
            {
                if (saver.ShouldSave(this, InboxDetailPropertyMetadata)) saver.AddAttribute(InboxDetailPropertyMetadata, _inboxDetail); // -4
            }
        }
        /// <summary>
        /// The image is binary data and is read from an element, not from an attribute.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _image = loader.GetElementBinary(ImagePropertyMetadata); // -9
        }
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            // Gated by ShouldSave like the attributes, so an image the saver skips leaves no
            // element.
            if (saver.ShouldSave(this, ImagePropertyMetadata)) saver.AddElement(ImagePropertyMetadata, _image); // -9
        }
        /// <summary>
        /// After the base children, loads the inbox detail when it is in element form, then each
        /// collection by its collection index, each one gated by ShouldLoad.
        /// </summary>
        protected override  void InnerLoadChildren(IXmlDeserializer  loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(InboxDetailPropertyMetadata)) loader.LoadChildren(this, InboxDetailPropertyDescriptor.CollectionIndex); // -4

            if (loader.ShouldLoad(InputParametersCollectionMetadata)) loader.LoadChildren(this, InputParametersCollectionIndex);
            if (loader.ShouldLoad(OutputParametersCollectionMetadata)) loader.LoadChildren(this, OutputParametersCollectionIndex);
            if (loader.ShouldLoad(ProcessCallbacksCollectionMetadata)) loader.LoadChildren(this, ProcessCallbacksCollectionIndex);
            if (loader.ShouldLoad(ProcessActionsCollectionMetadata)) loader.LoadChildren(this, ProcessActionsCollectionIndex);
            if (loader.ShouldLoad(ProcessEntitiesCollectionMetadata)) loader.LoadChildren(this, ProcessEntitiesCollectionIndex);
        }
        /// <summary>
        /// Input and output parameters are saved in their stored sequence order, while callbacks,
        /// actions and entities are sorted by Key, so those three come out in the same order
        /// whatever their insertion order.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(InboxDetailPropertyMetadata))
            {
                if (saver.ShouldSave(this, InboxDetailPropertyMetadata)) saver.SaveChild(InboxDetailPropertyMetadata, InboxDetailPropertyDescriptor.CollectionIndex, this.InboxDetail); // -4
            }

            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
            if (saver.ShouldSave(this, ProcessCallbacksCollectionMetadata)) saver.SaveChildren(this, ProcessCallbacksCollectionMetadata, ProcessCallbacks.OrderBy(o => o.Key), ProcessCallbacks.Count);
            if (saver.ShouldSave(this, ProcessActionsCollectionMetadata)) saver.SaveChildren(this, ProcessActionsCollectionMetadata, ProcessActions.OrderBy(o => o.Key), ProcessActions.Count);
            if (saver.ShouldSave(this, ProcessEntitiesCollectionMetadata)) saver.SaveChildren(this, ProcessEntitiesCollectionMetadata, ProcessEntities.OrderBy(o => o.Key), ProcessEntities.Count);
        }
        #endregion

        #region AbstractModelObject
        /// <summary>
        /// Acts only when previousObject is the very instance held; the as casts yield null when
        /// the new object is of the wrong type, and the setter then clears the reference.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_eventProvider != null && previousObject == (AbstractObject)_eventProvider) SetEventProvider(newObject as AbstractEntity, SetReason.ReferenceReplaced);
            if (_folder != null && previousObject == (AbstractObject)_folder) SetFolder(newObject as AbstractModelFolder, SetReason.ReferenceReplaced);
        }
        /// <summary>
        /// Unlike ReplaceReferences, this assigns null straight to the fields instead of going
        /// through SetEventProvider or SetFolder.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            if (_eventProvider != null && previousObject == (AbstractObject)_eventProvider) _eventProvider = null;
            if (_folder != null && previousObject == (AbstractObject)_folder) _folder = null;
        }

        #region ReferedObjects
        /// <summary>
        /// A lazy iterator: it yields the base's referenced objects first, then the event provider
        /// and the folder, each only when it is non-null.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject referedObject in base.ReferedObjects)
                    yield return referedObject;
                if (_eventProvider != null) yield return _eventProvider;
                if (_folder != null) yield return _folder;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// The explicit interface members forward to this object's own refresh method and property
        /// descriptors.
        /// </summary>
        void Interfaces.IEventConsumer.RefreshImplicitEventInput()
        {
            RefreshImplicitEventInput();
        }

        PropertyDescriptor Interfaces.IEventConsumer.EventProviderPropertyDescriptor
        {
            get { return EventProviderPropertyDescriptor; }
        }

        PropertyDescriptor Interfaces.IEventConsumer.EventTriggerPropertyDescriptor
        {
            get { return EventTriggerPropertyDescriptor; }
        }

        /// <summary>
        /// Runs the same refresh as IEventConsumer.RefreshImplicitEventInput.
        /// </summary>
        public void OnSynchronizeEvent()
        {
            RefreshImplicitEventInput();
        }

        IEnumerable<IInputParameter> Interfaces.IArgumentParametersProvider<IInputParameter>.Parameters
        {
            get { return InputParameters.Cast<IInputParameter>(); }
        }

        bool Interfaces.IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            // False when the object is read-only or when the kind check does not allow a
            // ProcessInput under this process; the tag-name resolver given to it returns null for
            // every tag.
            get { return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractProcessInputKind <Variables.ProcessInput.Kind>.Instance, (string tagName) => null); }
        }

        AbstractObjectKind Interfaces.IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get { return Variables.AbstractProcessInputKind<Variables.ProcessInput.Kind>.Instance; }
        }

        /// <summary>
        /// Checks MayAddNewParameter before creating anything; the new ProcessInput takes this
        /// process as its parent, and the as cast leaves Type null when the given type is not an
        /// AbstractConstantDBType.
        /// </summary>
        Interfaces.IInputParameter Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            if (!((Interfaces.IInputOrReferenceParametersProvider<Interfaces.IInputParameter>)this).MayAddNewParameter)
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            return new Variables.ProcessInput(this, name) { Type = type as AbstractConstantDBType };
        }

        /// <summary>
        /// Returns true when no previous provider name matches the renamed object, or when the
        /// rebind succeeds. It returns false when the name matches but the object is not an entity,
        /// the reference name differs, or a validity check fails. For example, with previous name
        /// "Order", an entity renamed "order" whose reference name matches and which passes both
        /// checks becomes EventProvider, and the previous value is cleared.
        /// </summary>
        bool Interfaces.IObjectWithPropertiesReferedByName.Rebind(Interfaces.IReferedByName renamedObj)
        {
            var all = true;

            string attrName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string name = renamedObj.AsAbstractObject.Name;

            if (PreviousEventProviderValue != null && StringUtils.EqualsIgnoreCase(name, PreviousEventProviderValue.PreviousName))
            {
                var entity = renamedObj as AbstractEntity;
                if (entity == null)
                {
                    all = false;
                }
                else if (StringUtils.EqualsIgnoreCase(attrName, PreviousEventProviderValue.PreviousNameUsedInReference)
                         && EventProviderPropertyDescriptor.IsValid(this, renamedObj)
                         && IsValidValueForPropertyRebind(EventProviderPropertyDescriptor, renamedObj))
                {
                    EventProvider = entity;
                    PreviousEventProviderValue = null;
                }
                else
                {
                    all = false;
                }
            }

            return all;
        }

        /// <summary>
        /// Yields at most one name: the kept name of the event provider while it is still unbound.
        /// </summary>
        IEnumerable<string> Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousEventProviderValue != null)
                {
                    yield return PreviousEventProviderValue.PreviousName;
                }
            }
        }

        /// <summary>
        /// Constant false for every Process instance.
        /// </summary>
        public bool HiddenWhenIndirectlyReferenced { get { return false; } }

        /// <summary>
        /// Only a move within InputParameters triggers this; then every ParsedExpression that
        /// refers to this process is rebound, and other update reasons and other collections leave
        /// the expressions untouched.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }

        /// <summary>
        /// Called when this object has been merged, to call the event handlers for properties that were updated.
        /// </summary>
        /// <param name="wasSet">Predicate that indicates if the property for a specific property metadata was updated</param>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Runs the base handlers first, then raises one OnPropertyUpdate for each scalar
            // property the merge set, in the same numbered order as serialization; no collection
            // is covered here.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(LabelPropertyMetadata)) OnPropertyUpdate(LabelPropertyMetadata);
            if (wasSet(InboxDetailPropertyMetadata)) OnPropertyUpdate(InboxDetailPropertyMetadata);
            if (wasSet(EventTriggerPropertyMetadata)) OnPropertyUpdate(EventTriggerPropertyMetadata);
            if (wasSet(EventProviderPropertyMetadata)) OnPropertyUpdate(EventProviderPropertyMetadata);
            if (wasSet(PreviousEventProviderValuePropertyMetadata)) OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
            if (wasSet(ExposeEntityPropertyMetadata)) OnPropertyUpdate(ExposeEntityPropertyMetadata);
            if (wasSet(ImagePropertyMetadata)) OnPropertyUpdate(ImagePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(PublicPropertyMetadata)) OnPropertyUpdate(PublicPropertyMetadata);
            if (wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
        }
    }
    }
}
