/*
 * Describes the "On Exception Action" flow element to the model framework. The nested Kind creates
 * instances from a key when loading or merging, and it only allows the element under the web flow
 * kind. It also resolves import references, falling back to the referer when the base finds none,
 * and lists the element's properties and child collections. Three conversion classes pair this
 * kind with reference kinds, and the scope cache and entry classes only narrow their owner to this
 * flow type.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.CopyPaste;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Scope;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class FlowExceptionHandlingFlow : AbstractClientExceptionHandlingFlow, IOnExceptionAction
        {
            #region Kind

            public sealed partial class Kind : AbstractClientExceptionHandlingFlowKind<Kind>
            {
                /// <summary>
                /// Fixed tag for this kind, written with the NRFlows prefix, unlike the user-facing
                /// DisplayName below.
                /// </summary>
                public override string TagName
                {
                    get { return "NRFlows.FlowExceptionHandlingFlow"; }
                }

                /// <summary>
                /// Matches the IOnExceptionAction interface that the flow implements.
                /// </summary>
                public override string DisplayName
                {
                    get { return "On Exception Action"; }
                }

                /// <summary>
                /// The loader path and the merge path build the instance the same way, from the key
                /// alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new FlowExceptionHandlingFlow(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new FlowExceptionHandlingFlow(key);
                }

                /// <summary>
                /// Both conditions must hold. The parent must be exactly the singleton WebFlow kind
                /// instance, by reference comparison, so any other kind gives false even when the
                /// base rule passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractScreenFlowKind<WebFlow.Kind>.Instance;
                }

                /// <summary>
                /// Base resolution runs first. Only when it returns null does the referer look up a
                /// top-level reference or reference element by the original identifier, through the
                /// importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(ServiceStudio.Import.CreateReferenceOnImportArgs args)
                {
                    return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                /// <summary>
                /// Base data is set first, and then the same setter and flag go to the element's
                /// own handler. The direct cast throws InvalidCastException if self does not
                /// implement ITopLevelReferenceableElement.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                /// <summary>
                /// Marks the element as a client exception handler unit.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ClientExceptionHandler;

                /// <summary>
                /// Lazily yields descriptor and metadata pairs in a fixed order: the session flag,
                /// the creation and modification audit fields, the merge audit fields, name and
                /// description, the two async flags, and Public. Consumers see the pairs in this
                /// order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return UserReadOnlySessionsInScreensPropertyDescriptor.Pair(UserReadOnlySessionsInScreensPropertyMetadata);
                        // The audit properties reuse the descriptors and metadata declared on
                        // AbstractActionFlow, not new ones.
                        yield return Flows.AbstractActionFlow.CreatedByPropertyDescriptor.Pair(Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor.Pair(Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor.Pair(Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Flows.AbstractActionFlow.LastMergedByPropertyDescriptor.Pair(Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor.Pair(Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Flows.AbstractExceptionHandlingFlow.NamePropertyDescriptor.Pair(Flows.AbstractExceptionHandlingFlow.NamePropertyMetadata);
                        yield return Flows.AbstractExceptionHandlingFlow.DescriptionPropertyDescriptor.Pair(Flows.AbstractExceptionHandlingFlow.DescriptionPropertyMetadata);
                        // IsAsync and its override flag come from the client exception handling
                        // base flow.
                        yield return NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncPropertyDescriptor.Pair(NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncPropertyMetadata);
                        yield return NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncOverridePropertyDescriptor.Pair(NRFlows.AbstractClientExceptionHandlingFlow.IsAsyncOverridePropertyMetadata);
                        yield return NRFlows.FlowExceptionHandlingFlow.PublicPropertyDescriptor.Pair(NRFlows.FlowExceptionHandlingFlow.PublicPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence instead of null, so callers can enumerate without a
                /// null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields four child collections: the two node collections (shown and not shown in
                /// the tree), metadata, and local variables. No other collection is listed here.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;

                    }
                }

            }
            #endregion

            #region FromFlowExceptionHandlingFlowToReferenceFlowExceptionHandlingFlowConversion

            /// <summary>
            /// Only declares the source and target kinds. The conversion itself comes from the
            /// generic top-level referenceable element base, with this class as its type argument.
            /// </summary>
            public sealed class FromFlowExceptionHandlingFlowToReferenceFlowExceptionHandlingFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromFlowExceptionHandlingFlowToReferenceFlowExceptionHandlingFlowConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Kind.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        // The target is the reference exception-handling flow kind, reached
                        // through its generic singleton.
                        return AbstractReferenceFlowExceptionHandlingFlowKind<NewRuntime.ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Parent conversion. The real target is the reference web flow kind, while
            /// PerceivedTargetKind reports the reference exception-handling flow kind.
            /// </summary>
            public sealed class FromFlowExceptionHandlingFlowToReferenceWebFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromFlowExceptionHandlingFlowToReferenceWebFlowConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Kind.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractObjectKind<Model.NewRuntime.ReferenceWebFlow.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind PerceivedTargetKind
                {
                    get
                    {
                        return AbstractReferenceFlowExceptionHandlingFlowKind<NewRuntime.ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }
            #endregion

            #region FromFlowExceptionHandlingFlowToReferenceConversion
            /// <summary>
            /// Converts to the generic Reference kind and reports the same perceived target as the
            /// parent conversion above.
            /// </summary>
            public sealed class FromFlowExceptionHandlingFlowToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromFlowExceptionHandlingFlowToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return Kind.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractObjectKind<Reference.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind PerceivedTargetKind
                {
                    get
                    {
                        return AbstractReferenceFlowExceptionHandlingFlowKind<NewRuntime.ReferenceFlowExceptionHandlingFlow.Kind>.Instance;
                    }
                }
            }
            #endregion

            #region Scope classes 
            /// <summary>
            /// Adds no scope entries of its own, because AddEntries only delegates to the base
            /// cache.
            /// </summary>
            private class FlowExceptionHandlingFlowScopeCache : AbstractClientExceptionHandlingFlowScopeCache
            {
                /// <summary>
                /// The cast holds because the constructor below accepts only a
                /// FlowExceptionHandlingFlow as owner.
                /// </summary>
                private FlowExceptionHandlingFlow Owner
                {
                    get { return (FlowExceptionHandlingFlow)owner; }
                }

                public FlowExceptionHandlingFlowScopeCache(FlowExceptionHandlingFlow owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry whose typed Owner hides the base Owner with new, casting OwnerObject to
            /// this flow type.
            /// </summary>
            private class FlowExceptionHandlingFlowScopeEntry : AbstractClientExceptionHandlingFlowScopeEntry
            {
                private new FlowExceptionHandlingFlow Owner { get { return (FlowExceptionHandlingFlow)OwnerObject; } }

                /// <summary>
                /// Passes the parent entry, the context and the owner straight to the base entry.
                /// </summary>
                public FlowExceptionHandlingFlowScopeEntry(ScopeEntry parent, AbstractObject context, FlowExceptionHandlingFlow owner)
                    : base(parent, context, owner) { }
            }
            #endregion Scope classes
        }

    }

}
