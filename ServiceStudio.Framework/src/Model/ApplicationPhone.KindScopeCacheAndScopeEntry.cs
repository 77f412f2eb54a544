/*
 * Registers the Application Phone node in the model. Its kind supplies the tag name, display name
 * and icon, allows the node only under SMS flows, and lists its properties and child collections.
 * Private scope cache and scope entry classes connect the node to scope lookup without adding
 * entries of their own. Static delegates reach the name, description and metadata members. The
 * child-collection methods say which collections to visit for a given interface type. Add and
 * remove methods return actions that change the metadata collection only when they are invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using Interfaces = ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.ProcessWatcher;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class ApplicationPhone :
            AbstractNode,
            IServerScreenFlowNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.ApplicationPhone.Kind>
            {
                /// <summary>
                /// Assigned once by the static constructor and shared by every Kind instance, so
                /// ToIcon runs once for the type rather than on each access.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "Nodes.ApplicationPhone";
                public override string DisplayName => "Application Phone";
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Entry.ico".ToIcon();
                }
                public override Icon Icon => _icon;

                /// <summary>
                /// The loader and merge paths build the node from the supplied ObjectKey, while
                /// CreateInstanceInParent builds it under a parent and passes null as the name.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new ApplicationPhone(key); }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new ApplicationPhone(key); }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) { return new ApplicationPhone(parent, (string)null); }

                /// <summary>
                /// Both checks must hold: the base rules, and a parent kind equal to the single
                /// SMSFlow server-screen-flow kind instance, so any other flow kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                            parentKind == Flows.AbstractServerScreenFlowKind<Flows.SMSFlow.Kind>.Instance;
                }

                public override int AllowedNonCommentInLinks => 0;
                public override int AllowedOutLinks => -3;

                public override bool IsShownInESpaceTree => true;
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind => BridaNia.MetaModel.Enumerations.RuntimeKind.CSFlow;

                public override int HelpId => 5001;
                public override bool GenerateScriptingMetadata => false;
                public override string DocName => "ApplicationPhone";

                public override bool DocSummary => true;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ApplicationPhone;

                /// <summary>
                /// Five pairs are yielded in a fixed order: X and Y first, then the disabled flag,
                /// the name and the description.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    }
                }

                /// <summary>
                /// The node has no runtime properties, so an empty sequence is returned rather than
                /// null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<String, bool, String>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<String, bool, String>>();
                    }
                }

                /// <summary>
                /// Links come before metadata; the text resources collection returned by
                /// GetAllChildCollections is not part of this list.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            private class ApplicationPhoneScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// The constructor accepts only an ApplicationPhone owner, which keeps this cast
                /// valid for caches created through it.
                /// </summary>
                private ApplicationPhone Owner => (ApplicationPhone)owner;
                public ApplicationPhoneScopeCache(Nodes.ApplicationPhone owner) : base(owner) { }

                /// <summary>
                /// Only defers to the base, so this node adds no scope entries beyond those of a
                /// generic AbstractNode.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ApplicationPhoneScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// The constructor takes an ApplicationPhone owner, which keeps this cast of
                /// OwnerObject valid.
                /// </summary>
                private ApplicationPhone Owner => (ApplicationPhone)OwnerObject;
                public ApplicationPhoneScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ApplicationPhone owner) : base(parent, context, owner) { }
            }

            private static readonly Func<AbstractMetadata, bool> MetadataFromSystemStructureFilter =
                x => x.FromSystemStructure;

            private static readonly Func<ApplicationPhone, string> NameGetter =
                obj => obj.Name;

            /// <summary>
            /// The name is set through SetName, while NameFieldSetter below assigns _name directly,
            /// so the two can differ in effect.
            /// </summary>
            private static readonly Action<ApplicationPhone, string> NameSetter =
                (obj, val) => obj.SetName(val);

            private static readonly Func<ApplicationPhone, string> DescriptionGetter =
                obj => obj.Description;

            /// <summary>
            /// Assigns through the Description property, unlike DescriptionFieldSetter, which
            /// writes _description and skips that property's setter.
            /// </summary>
            private static readonly Action<ApplicationPhone, string> DescriptionSetter =
                (obj, val) => obj.Description = val;

            /// <summary>
            /// Name and description both default to null for every instance; the argument is never
            /// inspected.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> NameDefaultValueGetter =
                obj => null;

            private static readonly Func<ApplicationPhone, PropertyMetadata> NamePropertyMetadataGetter =
                o => NamePropertyMetadata;

            private static readonly Func<ServiceStudio.Model.Interfaces.IObject, object> DescriptionDefaultValueGetter =
                obj => null;

            private static readonly Func<ApplicationPhone, PropertyMetadata> DescriptionPropertyMetadataGetter =
                o => DescriptionPropertyMetadata;

            private static readonly Func<ApplicationPhone, string> NameFieldGetter =
                obj => obj._name;

            private static readonly Action<ApplicationPhone, string> NameFieldSetter =
                (obj, val) => obj._name = val;

            private static readonly Func<ApplicationPhone, string> DescriptionFieldGetter =
                obj => obj._description;

            private static readonly Action<ApplicationPhone, string> DescriptionFieldSetter =
                (obj, val) => obj._description = val;

            private static readonly Func<ApplicationPhone, ISSSequence<AbstractMetadata>> MetadataFieldGetter =
                obj => obj._metadata;

            private static readonly Action<ApplicationPhone, ISSSequence<AbstractMetadata>> MetadataFieldSetter =
                (obj, val) => obj._metadata = val;

            /// <summary>
            /// Keeps metadata whose kind has no model feature or a feature other than
            /// ElementsMetadata; for example, an item whose kind's ModelFeature is ElementsMetadata
            /// is dropped, and one with a null feature is kept.
            /// </summary>
            private static readonly Func<AbstractMetadata, bool> NonElementsMetadataFilter =
                c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata;

            /// <summary>
            /// The child is captured now; Collections.Initialize and Add run only when the action
            /// is invoked, and the result is reassigned to Metadata first so that Add targets the
            /// returned sequence.
            /// </summary>
            private Action GetAddMetadataAction(AbstractMetadata child)
            {
                return () => {
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Metadata.Add(child));
                };
            }

            /// <summary>
            /// The index is fixed when the action is built, so it must still identify the intended
            /// child when the action runs.
            /// </summary>
            private Action GetRemoveMetadataAction(int indexInParent)
            {
                return () => Metadata.RemoveAt(indexInParent);
            }

            /// <summary>
            /// IIntermediateObject maps to metadata then links, and IObjectWithMetadata to links
            /// only; any other type yields nothing after the selector type check. Because this is
            /// an iterator, none of this, the check included, runs until the sequence is
            /// enumerated.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetChildCollectionsOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// For owned children, IIntermediateObject yields only the metadata collection and
            /// leaves links out, while IObjectWithMetadata still yields links.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetOwnedChildCollectionsOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields three collections, text resources first, which is one more than the Kind's
            /// Children list.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetAllChildCollections()
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
            }
        }
    }
}
