using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Base;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ScopeEntry = ServiceStudio.Scope.ScopeEntry;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractClientScreenActionFlow : Flows.AbstractScreenActionFlow, IClientActionFlow
        {
            // This class describes the scope of a Client Screen Action
            protected class AbstractClientScreenActionFlowScopeCache : AbstractScreenActionFlowScopeCache
            {
                /// <summary>
                /// The cast assumes the cache is always built by its constructor with an
                /// AbstractClientScreenActionFlow owner.
                /// </summary>
                private AbstractClientScreenActionFlow Owner => ((AbstractClientScreenActionFlow)owner);

                public AbstractClientScreenActionFlowScopeCache(AbstractClientScreenActionFlow owner)
                    : base(owner) { }

                /// <summary>
                /// Client screen actions currently add no entries of their own to the scope, so the
                /// scope is exactly what the base screen action flow provides.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractClientScreenActionFlowScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                /// <summary>
                /// The cast depends on OwnerObject being the AbstractClientScreenActionFlow given
                /// to the constructor.
                /// </summary>
                private AbstractClientScreenActionFlow Owner => ((AbstractClientScreenActionFlow)OwnerObject);

                public AbstractClientScreenActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractClientScreenActionFlow owner)
                    : base(parent, context, owner) { }
            }
        }

        public abstract partial class AbstractServerScreenActionFlow : Flows.AbstractScreenActionFlow, IAsyncAction
        {
            // This class describes the scope of a Server Screen Action
            protected class AbstractServerScreenActionFlowScopeCache : AbstractScreenActionFlowScopeCache
            {
                /// <summary>
                /// The cast assumes the cache was created with an AbstractServerScreenActionFlow
                /// owner.
                /// </summary>
                private AbstractServerScreenActionFlow Owner => ((AbstractServerScreenActionFlow)owner);

                public AbstractServerScreenActionFlowScopeCache(AbstractServerScreenActionFlow owner)
                    : base(owner) { }

                /// <summary>
                /// Server screen actions likewise add nothing beyond the base screen action scope.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractServerScreenActionFlowScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                /// <summary>
                /// The cast depends on OwnerObject being the AbstractServerScreenActionFlow given
                /// to the constructor.
                /// </summary>
                private AbstractServerScreenActionFlow Owner => ((AbstractServerScreenActionFlow)OwnerObject);

                public AbstractServerScreenActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServerScreenActionFlow owner)
                    : base(parent, context, owner) { }
            }
        }

        public sealed partial class ClientActionFlow : NRFlows.AbstractClientActionFlow
        {
            public new sealed partial class Kind : AbstractClientActionFlowKind<Kind>
            {
                /// <summary>
                /// The order of these pairs is the order the properties are listed in; audit fields
                /// come first, then identity and behaviour, with the folder last.
                /// </summary>
                protected override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsFunctionPropertyDescriptor, IsFunctionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    // IsAsync and IsAsyncOverride are listed next to each other so the derived
                    // value and its override are shown together.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsAsyncPropertyDescriptor, IsAsyncPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsAsyncOverridePropertyDescriptor, IsAsyncOverridePropertyMetadata);

                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }

                /// <summary>
                /// Client actions list local variables, input parameters and output parameters,
                /// while client screen actions below have no output parameters.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    // The local variables metadata comes from the standalone action flow, not from
                    // the screen action flow that screen actions use.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
            }
        }

        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow
        {
            public new sealed partial class Kind : AbstractClientScreenActionFlowKind<Kind>
            {
                /// <summary>
                /// A client screen action has input parameters but no output parameters, so the
                /// output collection is deliberately absent from this list.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    // Screen actions take their local variables metadata from the screen action
                    // flow, unlike the standalone client action above.
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                }
            }
        }

        public abstract partial class AbstractClientExceptionHandlingFlow : Flows.AbstractExceptionHandlingFlow
        {
            #region IsAsync

            /// <summary>
            /// Starting from the shared default means a freshly created flow matches what omitted
            /// serialization implies.
            /// </summary>
            private bool _isAsync = IsAsyncDefaultValue;

            /// <summary>
            /// A new flow starts at the shared default, so it matches a flow whose override was
            /// never written.
            /// </summary>
            private Enumerations.BooleanWithInheritance _isAsyncOverride = IsAsyncOverrideDefaultValue;

            private bool _isAsyncValueIsValid;

            #endregion
        }
    }
}
