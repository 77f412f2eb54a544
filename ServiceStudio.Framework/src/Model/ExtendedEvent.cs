/*
 * Defines the event object's data model and type descriptor. The static constructor wires
 * field-access delegates, property and collection metadata, and the descriptors for EventName,
 * Handler and PreviousHandlerValue. The nested Kind publishes the tag and display names, which
 * parent kinds may hold the event, the instance factories for loading and merging, and the listed
 * properties and child collections. Private scope cache and scope entry classes bind scope
 * handling to this owner type. The remaining explicit members answer the argument-parameter and
 * event-trigger interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using static ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.Model
{
    public sealed partial class ExtendedEvent : AbstractObject, BridaNia.Model.UI.Mobile.Events.IEvent, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, IObjectWithCustomizableCollectionMetadataVisibility, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IIntermediateObject, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, IClientSideEvent, ServiceStudio.Model.Interfaces.IEvent, IObjectThatTriggersEvent
    {
    #region Static Initializer

    static ExtendedEvent()
    {
        #region Generated Code for Static Constructor

        #region Private synchronization delegates

        // These delegates read and write the backing fields directly, so the sync machinery can
        // get at each value without going through the public property setters.
        _eventNameGetter = obj => obj._eventName;
        _eventNameSetter = (obj, val) => obj._eventName = val;
        _handlerGetter = obj => obj._handler;
        _handlerSetter = (obj, val) => obj._handler = val;
        _previousHandlerValueGetter = obj => obj._previousHandlerValue;
        _previousHandlerValueSetter = (obj, val) => obj._previousHandlerValue = val;
        #endregion
        #region Property metadata

        EventNamePropertyMetadata = new PropertyMetadata("EventName", "Name", false, string.Empty, true,
                                                         false, false, false, false, false, false, false,
                                                         false, false, false, false, false, false,
                                                         null);

        // The last argument returns the same client screen action flow kind instance whatever
        // object is passed.
        HandlerPropertyMetadata = new PropertyMetadata("Handler", "Handler", false, string.Empty, true, true,
                                                       false, false, false, false, false, false,
                                                       false, false, false, false, false, false,
                                                       obj => NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance);

        // This metadata is given an empty display label, unlike the EventName and Handler entries.
        PreviousHandlerValuePropertyMetadata = new PropertyMetadata("PreviousHandlerValue", "", false, string.Empty, true,
                                                                    false, false, false, true, false, true,
                                                                    false, false, false, false, false, false, true,
                                                                    null);
        #endregion
        #region Collection delegates

        // The collection delegates work on the backing fields of the argument collection and the
        // metadata sequence, in the same way as the property delegates above.
        _argumentsGetter = (ExtendedEvent obj) => obj._arguments;
        _argumentsSetter = (ExtendedEvent obj, ISSCollection<Argument> val) => obj._arguments = val;

        _metadataGetter = (ExtendedEvent obj) => obj._metadata;
        _metadataSetter = (ExtendedEvent obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
        #endregion
        #region Collection metadata

        ArgumentsCollectionMetadata = new CollectionMetadata((CollectionIndex)0x50, "Arguments",
                                                             false, false, false, false, false, false, false,
                                                             null, "All", false, typeof(Argument.Kind),
                                                             false, false, false, false, false, false, false,
                                                             true, false, false);

        MetadataCollectionMetadata = new CollectionMetadata((CollectionIndex)0x18e, null,
                                                            false, false, true, false, false, false, false,
                                                            null, "All", false, typeof(AbstractMetadataKind),
                                                            false, true, false, false, true,
                                                            false, false, false, false, false);
        #endregion
        #region Property descriptor 'EventName'

        // The descriptor reads its metadata through a lambda, so it looks up the static field each
        // time it is called instead of capturing its value at construction.
        EventNamePropertyDescriptor = new IdentifierPropertyDescriptor<ExtendedEvent>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text,
                                       "EventName",
                                       "Event",
                                       null,
                                       null,
                                       false, false, false, true, true, false, false,
                                       obj => null,
                                       null),
            o => EventNamePropertyMetadata,
            obj => obj.EventName,
            (obj, val) => obj.EventName = val);
        #endregion
        #region Property descriptor 'Handler'

        // Besides the getter and setter for Handler, this descriptor gets a getter and setter for
        // PreviousHandlerValue, so it can read and store the handler's earlier reference alongside
        // the current one.
        HandlerPropertyDescriptor = new DestinationPropertyDescriptor<ExtendedEvent, IExecutableWebDestinationWithNoOutputs>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EspaceReference,
                                       "Handler",
                                       "Handler",
                                       "ServiceStudio.Framework/Images/ClientAction.ico",
                                       null,
                                       false, false, false, true, true, true, false,
                                       obj => null,
                                       null),
            o => HandlerPropertyMetadata,
            obj => obj.Handler,
            (obj, val) => obj.Handler = val,
            obj => obj.PreviousHandlerValue,
            (obj, val) => obj.PreviousHandlerValue = val);
        #endregion
        #region Property descriptor 'PreviousHandlerValue' (GeneratedAsField)

        // HandlerPropertyDescriptor is passed in as a value here, so it must be assigned above
        // this statement. If the two blocks were swapped, this descriptor would be linked to null.
        PreviousHandlerValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ExtendedEvent>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferenceInfo,
                                       "PreviousHandlerValue",
                                       "PreviousHandlerValue",
                                       null,
                                       null,
                                       true, false, false, false, false, false, false,
                                       obj => null,
                                       null),
            o => PreviousHandlerValuePropertyMetadata,
            obj => obj.PreviousHandlerValue,
            HandlerPropertyDescriptor);
        #endregion
        #endregion
    }

    #endregion

    #region Kind

    /// <summary>
    /// The type descriptor for the event. One instance, reached through Kind.Instance, serves both
    /// AbstractObjectKind and the intermediate-object kind.
    /// </summary>
    public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
    {
        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
        {
            // No property group is given at the kind level. The group comes instead from
            // GetPropertyGroupOverride on the object, which returns "Events".
            return null;
        }

        bool IIntermediateObjectKind.GroupIsPartOfName
        {
            get { return false; }
        }



        #region Generated Code

        public override String TagName
        {
            get { return "ExtendedEvent"; }
        }

        public override String DisplayName
        {
            get { return "Extended Event"; }
        }

        public override bool ExcludeFromAutoDoc
        {
            get { return true; }
        }

        /// <summary>
        /// Loading and merging both build the event straight from its object key, so the two paths
        /// create identical empty instances.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
        {
            return new ExtendedEvent(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
        {
            return new ExtendedEvent(key);
        }

        public override bool IsAllowedInKind(ServiceStudio.Model.AbstractObjectKind parentKind)
        {
            // Besides the base check, the parent kind must be the top-level placeholder kind or
            // any CustomWidget kind, which matches the two parent-typed constructors.
            return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractTopLevelWidgetKind<Placeholder.Kind>.Instance || parentKind is CustomWidget.Kind);
        }

        public override String DocName
        {
        get { return "ExtendedEvent"; }
        }


        /// <summary>
        /// Handler is both the default property and the navigation property, so both point at the
        /// event's handler.
        /// </summary>
        public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
        {
            get { return HandlerPropertyDescriptor; }
        }

        public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty
        {
            get { return HandlerPropertyDescriptor; }
        }

        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
        {
            get { return (BridaNia.Model.Implementation.SoftwareUnitClass)0x15a; }
        }

        /// <summary>
        /// Only EventName and Handler are listed. PreviousHandlerValue has metadata and a
        /// descriptor but is not returned here.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ExtendedEvent.EventNamePropertyDescriptor, ExtendedEvent.EventNamePropertyMetadata);
                yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ExtendedEvent.HandlerPropertyDescriptor, ExtendedEvent.HandlerPropertyMetadata);
            }
        }


        public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
        {
            get
            {
                // The event declares no runtime properties.
                return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
            }
        }


        /// <summary>
        /// Children are yielded in a fixed order, arguments first and then metadata.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
        {
            get
            {
                yield return ExtendedEvent.ArgumentsCollectionMetadata;
                yield return ExtendedEvent.MetadataCollectionMetadata;
            }
        }
        #endregion
    }
    #endregion

    #region ScopeCache

    /// <summary>
    /// The scope cache adds nothing beyond the base entries. Owner casts the base owner field back
    /// to ExtendedEvent.
    /// </summary>
    private class ExtendedEventScopeCache : AbstractObjectScopeCache
    {
        private ExtendedEvent Owner { get { return (ExtendedEvent)owner; } }

        public ExtendedEventScopeCache(ExtendedEvent owner) : base(owner) { }

        protected override void AddEntries()
        {
            base.AddEntries();
        }
    }
    #endregion

    #region ScopeEntry

    private class ExtendedEventScopeEntry : AbstractObjectScopeEntry
    {
        /// <summary>
        /// This cast assumes the entry was built through the constructor below, which takes an
        /// ExtendedEvent owner.
        /// </summary>
        private ExtendedEvent Owner { get { return (ExtendedEvent)OwnerObject; } }

        public ExtendedEventScopeEntry(ScopeEntry parent, AbstractObject context, ExtendedEvent owner) : base(parent, context, owner) { }
    }
    #endregion

    /// <summary>
    /// Every event reports itself as a valid argument parameter, with no check on its own state.
    /// </summary>
    bool IArgumentParameter.IsValidParameter {
        get { return true; }
    }

    /// <summary>
    /// The event triggers its handler, not another event by name, so it keeps no former event names.
    /// </summary>
    IEnumerable<string> IObjectThatTriggersEvent.PreviousNames {
        // Reading this property always throws, so callers must not ask for former names on this
        // type.
        get { throw new InvalidOperationException(); }
    }
    }
}
