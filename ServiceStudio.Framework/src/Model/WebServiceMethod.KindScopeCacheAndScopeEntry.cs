/*
 * Supplies the type metadata and name-scope support for a web service method flow. The nested Kind
 * reports the method's icon, its software unit class, its editable properties and its child
 * collections. The scope cache extends the entries gathered by its base class with the method's
 * input and output parameters, skipping either group when the base rules exclude that collection.
 * The scope entry links a parent entry and a context object to the owning method and adds nothing
 * beyond its base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using NRNodes = ServiceStudio.Model.Nodes;
using Variables = ServiceStudio.Model.Variables;
using Nodes = ServiceStudio.Model.Nodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow
        {
            #region Kind

            new public sealed partial class Kind : AbstractStandaloneActionFlowKind<Kind>
            {
                /// <summary>
                /// Runs once, before Kind is first used, so the shared icon is loaded a single time
                /// rather than per instance.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
                }

                /// <summary>
                /// Classifies this flow as a service API method for the implementation model.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Flows_ServiceAPIMethod;
                    }
                }

                /// <summary>
                /// Built lazily with yield, so every enumeration produces a fresh sequence in this
                /// fixed order: the screen session flag, then the five audit properties, then name
                /// and description.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);

                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);

                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties; an empty sequence is returned instead of null so callers
                /// can enumerate without a check.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lists the six child collections in a fixed order: both node collections,
                /// metadata, local variables, input parameters and output parameters.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                    }
                }
            }

            #endregion

            #region ScopeCache

            /// <summary>
            /// Builds the lookup entries for names visible inside a web service method.
            /// </summary>
            private class WebServiceMethodScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor accepts a WebServiceMethod.
                /// </summary>
                private WebServiceMethod Owner { get { return (WebServiceMethod)owner; } }

                public WebServiceMethodScopeCache(WebServiceMethod owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Called first so the inherited entries are registered before the parameters.
                    base.AddEntries();

                    // Parameters are added only when the base rules do not exclude the input
                    // collection.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        // Each parameter is added as its own entry; an empty collection adds
                        // nothing.
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }

                    // Checked separately, so outputs can be excluded while inputs are still added.
                    if (!AvoidEntry(OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            #endregion

            #region ScopeEntry

            /// <summary>
            /// Scope entry for a web service method; all lookup behavior comes from the base class.
            /// </summary>
            private class WebServiceMethodScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                /// <summary>
                /// Reinterprets the base owner object as the method.
                /// </summary>
                private WebServiceMethod Owner { get { return (WebServiceMethod)OwnerObject; } }

                /// <summary>
                /// Passes the parent entry, context and owner straight to the base constructor.
                /// </summary>
                public WebServiceMethodScopeEntry(ScopeEntry parent, AbstractObject context, WebServiceMethod owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
