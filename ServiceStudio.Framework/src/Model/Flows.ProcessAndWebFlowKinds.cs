using System.Collections.Generic;
using System.Drawing;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using System;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using System.Diagnostics;
using ServiceStudio.Undo;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Nodes;
using BridaNia.Model.Processes;
using BridaNia.Model.Plugins;
using System.ComponentModel;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Concurrency;
using System.Collections;
using System.Collections.Concurrent;
using static ServiceStudio.Model.ProcessActions;
using System.Reactive.Linq;
using ServiceStudio.Model.API;
using Newtonsoft.Json;
using SkiaSharp;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.ServerCommunications.API;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Concurrency;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Concurrency;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class Process : AbstractFlowWithScope,
            // --- API ---
            ITriggerOwner
        {


            public sealed partial class Kind : Flows.AbstractFlowWithScopeKind<Kind>
            {
                public override String TagName { get { return "Processes.Process"; } }
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Process(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Process(key);
                }


                public override Boolean IsLicensedFeature { get { return true; } }
                public override String DocName { get { return "ServerFlow"; } }
                public override Boolean DocSummary { get { return true; } }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return Flows.Process.InputParametersCollectionMetadata;
                        yield return Flows.Process.OutputParametersCollectionMetadata;
                        yield return Flows.Process.ProcessCallbacksCollectionMetadata;
                        yield return Flows.Process.ProcessActionsCollectionMetadata;
                        yield return Flows.Process.ProcessEntitiesCollectionMetadata;
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return Flows.Process.InboxDetailCollectionMetadata;
                    }
                }
            }

        }


        public sealed partial class WebFlow : AbstractServerScreenFlow
        {
            public sealed partial class Kind : AbstractServerScreenFlowKind<Kind>
            {
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebFlow.ico");
                }

                public override String TagName { get { return "Flows.WebFlow"; } }
                public override String DisplayName { get { return "UI Flow"; } }
                public override Icon Icon { get { return _icon; } }
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new WebFlow(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new WebFlow(key);
                }
#if DEBUG
                [DebuggerDisableCommandExceptionHandlerAttribute]
#endif
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && (parentKind == ESpace.Kind.Instance);
                }

                public override AbstractObject CreateReferenceOnImport(global::ServiceStudio.Import.CreateReferenceOnImportArgs args)
                {
                    AbstractObject obj = base.CreateReferenceOnImport(args);
                    if (obj != null) return obj;

                    return args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                protected override void SetAdditionalData(AbstractObject self, Action<global::ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, Boolean forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((global::ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override AbstractGoToDestinationNodeKind GoToDestinationNodeKind { get { return Model.Nodes.GoToWebDestination.Kind.Instance; } }

                public override RuntimeKind RuntimeKind { get { return RuntimeKind.RuntimeKind_Browser; } }

                public override Int32 PropertyHelpId { get { return 4034; } }
                public override Int32 HelpId { get { return 17149; } }

                public override Boolean IsLicensedFeature { get { return true; } }
                public override String DocName { get { return "WebFlow"; } }
                public override Boolean DocSummary { get { return true; } }


                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebScreen; } }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return AbstractScreenFlow.NamePropertyDescriptor.Pair(AbstractScreenFlow.NamePropertyMetadata);
                        yield return AbstractScreenFlow.DescriptionPropertyDescriptor.Pair(AbstractScreenFlow.DescriptionPropertyMetadata);
                        yield return AbstractScreenFlow.CreatedByPropertyDescriptor.Pair(AbstractScreenFlow.CreatedByPropertyMetadata);
                        yield return AbstractScreenFlow.LastModifiedByPropertyDescriptor.Pair(AbstractScreenFlow.LastModifiedByPropertyMetadata);
                        yield return AbstractScreenFlow.LastModifiedDatePropertyDescriptor.Pair(AbstractScreenFlow.LastModifiedDatePropertyMetadata);
                        yield return AbstractScreenFlow.LastMergedByPropertyDescriptor.Pair(AbstractScreenFlow.LastMergedByPropertyMetadata);
                        yield return AbstractScreenFlow.LastMergedDatePropertyDescriptor.Pair(AbstractScreenFlow.LastMergedDatePropertyMetadata);
                        yield return AbstractScreenFlow.FolderPropertyDescriptor.Pair(AbstractScreenFlow.FolderPropertyMetadata);
                        yield return ThemePropertyDescriptor.Pair(ThemePropertyMetadata);
                        yield return HTTPSecurityPropertyDescriptor.Pair(HTTPSecurityPropertyMetadata);
                        yield return IntegratedAuthenticationPropertyDescriptor.Pair(IntegratedAuthenticationPropertyMetadata);
                        yield return InternalAccessPropertyDescriptor.Pair(InternalAccessPropertyMetadata);
                        yield return AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor.Pair(AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties { get { return Enumerable.Empty<Triplet<String, Boolean, String>>(); } }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return FlowExceptionHandlerCollectionMetadata;
                    }
                }
            }
        }


        public sealed partial class WebFlow : AbstractServerScreenFlow,
            // --- API ---
            global::ServiceStudio.Model.Interfaces.IWebFlow,
            global::ServiceStudio.Model.Interfaces.IScreenFlow
        {

            public sealed partial class FromWebFlowToReferenceWebFlowConversion : global::ServiceStudio.Import.FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebFlowToReferenceWebFlowConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractServerScreenFlowKind<WebFlow.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return ReferenceWebFlow.Kind.Instance; } }
            }

            public sealed partial class FromWebFlowToReferenceConversion : global::ServiceStudio.Import.FromTopLevelReferenceableElementToReferenceConversion<FromWebFlowToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractServerScreenFlowKind<WebFlow.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return Reference.Kind.Instance; } }
                public override AbstractObjectKind PerceivedTargetKind { get { return ReferenceWebFlow.Kind.Instance; } }
            }

            private class WebFlowScopeCache : AbstractServerScreenFlowScopeCache
            {
                private new WebFlow Owner { get { return (WebFlow)owner; } }
                public WebFlowScopeCache(WebFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }


            private class WebFlowScopeEntry : AbstractServerScreenFlowScopeEntry
            {
                private new WebFlow Owner { get { return (WebFlow)OwnerObject; } }
                public WebFlowScopeEntry(Scope.ScopeEntry parent, AbstractObject context, WebFlow owner)
                    : base(parent, context, owner)
                { }
            }
        }

    }
}
