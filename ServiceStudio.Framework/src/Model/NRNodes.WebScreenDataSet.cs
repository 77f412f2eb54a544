/*
 * Models a screen aggregate data set that adds a Fetch setting and an OnAfterFetch event to the
 * base data set. Both fields change with an undo record made before the change, so undo can
 * restore the old value. The IFlowNode and IAggregate members are implemented identically:
 * metadata, text resources, metadata creation and translations all go to this node's own members.
 * Fetch is added to the property list and to lookup by name. Two methods map a requested child
 * type to the collections of this node where such children can sit, either anywhere below or
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using NREvents = ServiceStudio.Model.NREvents;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;

using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Verify;
using Kind = ServiceStudio.Model.NRNodes.WebScreenDataSet.Kind;


namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet, BridaNia.Model.IFlowNode, BridaNia.Model.Logic.Aggregates.IAggregate, BridaNia.Model.UI.Mobile.IScreenAggregate
        {
            private NREvents.OnAfterFetch _onAfterFetch;
            private BridaNia.Model.Implementation.Enumerations.DataSourceFetch _fetch;
            /// <summary>
            /// Property list built on first read and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IFlowNode interface
            ISequence<IMetadata> IFlowNode.Metadata
            {
                get
                {
                    // The sequence reads Metadata through a delegate, so it reflects the current
                    // collection on each use rather than a copy.
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
                        () => Metadata,
                        c => c); // Nothing to be done. ReadOnly, Metadata has no methods we need to prevent.
                }
            }

            /// <summary>
            /// A node without text resources yields an empty sequence instead of null.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            T IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata object gets this node as parent, with the given name and
                // managedBy value.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the Culture to a CultureInfo and uses the same translation method as
                // the rest of the model.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                // Stores the translation behaviour for the given resource id.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            #region IAggregate interface
            ISequence<IMetadata> IAggregate.Metadata
            {
                get
                {
                    // Same wrapping as the IFlowNode version, so both interfaces see the same
                    // metadata.
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
                        () => Metadata,
                        c => c); // Nothing to be done. ReadOnly, Metadata has no methods we need to prevent.
                }
            }

            IEnumerable<ITextResource> IAggregate.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// Same creation as through IFlowNode, with this node as parent.
            /// </summary>
            T IAggregate.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IAggregate.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IAggregate.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            /// <summary>
            /// The typed event is exposed as a UI life cycle event for screen aggregate consumers.
            /// </summary>
            IUILifeCycleEvent IScreenAggregate.OnAfterFetch => OnAfterFetch;

            protected override Type V1Interface => typeof(IScreenAggregate);

            /// <summary>
            /// Every instance shares one kind object for this data set class.
            /// </summary>
            public sealed override Nodes.AbstractDataSetKind AbstractDataSetKind => Nodes.AbstractDataSetKind<Kind>.Instance;

            private void SetFetch(global::BridaNia.Model.Implementation.Enumerations.DataSourceFetch value, SetReason reason)
            {
                // Setting the same value is a no-op, so no undo entry or property update is
                // produced.
                if (_fetch != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo record is created before the assignment so its getter captures
                        // the old value; the write lock is released in the finally block even when
                        // a step throws.
                        Undo.Operations.CreateChangeField( this, _fetchGetter, _fetchSetter, FetchPropertyDescriptor.PropertyCSharpType);
                        _fetch = value;
                        OnPropertyUpdate(FetchPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Setting the public property always passes PropertyChanged as the reason.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.DataSourceFetch Fetch { get { return  _fetch;} set { SetFetch(value, SetReason.PropertyChanged); } }

            #region Visitor pattern
            /// <summary>
            /// Accept the visitor.
            /// </summary>
            /// <param name="visitor">Visitor.</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for WebScreenDataSet is chosen at
                // compile time here.
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Recursive visitors get this exact type on enter, and the result they return
                // decides how the walk goes on.
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            /// <summary>
            /// The properties that make up the modifiable unique key of the model object.
            /// </summary>
            /// <value>The property descriptors.</value>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The base properties come first and Fetch is appended last; the result is
                    // stored as an array so later reads return the same list.
                    if (properties == null)
                        properties = base.Properties.Concat(new PropertyDescriptor[] {FetchPropertyDescriptor}).ToArray();
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Fetch is matched by its descriptor name here, and every other name goes to the
                // base lookup.
                if (name == FetchPropertyDescriptor.Name)
                    return FetchPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Validate the properties.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // No checks beyond those of the base data set are added.
                base.ValidateProperties(addMessage);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each test matches the requested type exactly, yields the collections that may
                // hold such children anywhere below this node, and stops at the first match. For
                // example, Filter gives only the table collection, while IIntermediateObject gives
                // six collections in the order listed.
                if (typeof(Type) == typeof(Argument)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeReference)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AttributeSort)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(DataSource)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Filter)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata; yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(JoinCondition)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                // Types not listed above fall through to this check, and no collection is yielded
                // for them.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Direct children only, so the lists are shorter: IIntermediateObject gives the
                // metadata, OnAfterFetch and view data dependency collections, and types such as
                // Filter or DataSource are not listed here.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata; yield return OnAfterFetchCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) { yield return Nodes.AbstractDataSet.TableCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) { yield return OnAfterFetchCollectionMetadata; yield break; }
                // Unlisted types reach the same check as the descendant version and yield no
                // collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public NREvents.OnAfterFetch OnAfterFetch
            {
                get { return _onAfterFetch; }
                // Assigning a different event records an undo change first; assigning the same one
                // does nothing. Only code in this class can replace the event.
                private set { if (_onAfterFetch != value) { Undo.Operations.CreateChangeField( this, _onAfterFetchGetter, _onAfterFetchSetter); _onAfterFetch = value; } }
            }
        }
    }
}
