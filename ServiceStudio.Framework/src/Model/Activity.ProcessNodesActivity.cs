/*
 * Exposes the Activity process node through the V1 API interfaces IFlowNode, IProcessNode,
 * IProcessNodeSignature and IAutomaticActivityNode, mostly by forwarding to the class's own
 * properties and setters. Sequence-typed members wrap the model's collections in
 * SequenceOfModelObjects, handing over a delegate rather than the collection itself. Creation
 * methods convert the API key with ToObjectKey and place new objects on the activity itself
 * (metadata, output parameters) or on its Flow (action nodes, local variables). Node listings,
 * local variables and the V1 child list are all read from Flow.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class Activity : AbstractNamedProcessActivity, IFlowNode, IProcessNode, IProcessNodeSignature, IAutomaticActivityNode
        {
            /// <summary>
            /// Wrapper for the Targets collection, passed by reference to GetTargets so that call
            /// can store or reuse a wrapper here.
            /// </summary>
            private global::ServiceStudio.Model.API.CollectionOfModelObjects<global::ServiceStudio.Model.AbstractLink, global::BridaNia.Model.Processes.Nodes.IProcessNode> targetsWrapper;
            ISequence<IMetadata> IFlowNode.Metadata
            {
                get
                {
                    // A new wrapper is built on every read; the identity conversion c => c works
                    // because each AbstractMetadata is also an IMetadata.
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            /// <summary>
            /// A null TextResources gives an empty sequence instead of null, so callers can
            /// enumerate without a check.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            T IFlowNode.CreateMetadata<T>(string? name, string managedBy)
            {
                // The activity itself is the owner and no key is supplied; name and managedBy pass
                // through unchanged.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The API Culture is converted to a CultureInfo before delegating to the model's
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Only links that expose the IProcessConnector V1 type are returned;
            /// IncomingConnectors below applies the same filter to InLinks.
            /// </summary>
            IEnumerable<IProcessConnector> IProcessNode.Connectors => Links.OfV1Type<IProcessConnector>();

            string? IProcessNode.CreatedBy { get { return CreatedBy; } set => CreatedBy = value; }

            IEnumerable<IProcessConnector> IProcessNode.IncomingConnectors => InLinks.OfV1Type<IProcessConnector>();

            string? IProcessNode.LastMergedBy { get { return LastMergedBy; } set => LastMergedBy = value; }
            System.DateTime IProcessNode.LastMergedDate { get { return LastMergedDate; } set => LastMergedDate = value; }
            string? IProcessNode.LastModifiedBy { get { return LastModifiedBy; } set => LastModifiedBy = value; }
            System.DateTime IProcessNode.LastModifiedDate { get { return LastModifiedDate; } set => LastModifiedDate = value; }

            string? IAutomaticActivityNode.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    Description = value;
                }
            }
            string? IAutomaticActivityNode.Label
            {
                get
                {
                    return Label;
                }
                set
                {
                    Label = value;
                }
            }
            string IAutomaticActivityNode.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Goes through SetName(string), which uses SetReason.PropertyChanged, so
                    // NameClash is not applied here; a duplicate name is stored as given.
                    SetName(value);
                }
            }
            IExpression IAutomaticActivityNode.StartDate
            {
                get
                {
                    // Read-only through this interface; writes go through SetStartDate, which also
                    // targets the activation instant.
                    return ActivationInstant;
                }
            }
            void IAutomaticActivityNode.SetStartDate(string value)
            {
                SetActivationInstant(value);
            }

            /// <summary>
            /// The same targetsWrapper field is passed on every read, so whatever GetTargets stores
            /// there is available on the next call.
            /// </summary>
            ICollection<IProcessNode> IAutomaticActivityNode.Targets => GetTargets(ref targetsWrapper);
            ISequence<IActivityOutputParameter> IAutomaticActivityNode.OutputParameters
            {
                get
                {
                    return new SequenceOfModelObjects<IActivityOutputParameter, Variables.ActivityOutput>(() => ActivityOutputParameters, c => c);
                }
            }

            IActivityOutputParameter IAutomaticActivityNode.CreateOutputParameter(string name, IKey key)
            {
                // Output parameters are owned by the activity itself, whereas local variables
                // created below are owned by Flow.
                return new Variables.ActivityOutput(this, ToObjectKey(key), name);
            }

            string? IProcessNodeSignature.CreatedBy => CreatedBy;

            string? IProcessNodeSignature.LastMergedBy => LastMergedBy;

            System.DateTime IProcessNodeSignature.LastMergedDate => LastMergedDate;

            string? IProcessNodeSignature.LastModifiedBy => LastModifiedBy;

            System.DateTime IProcessNodeSignature.LastModifiedDate => LastModifiedDate;

            /// <summary>
            /// Only Flow nodes that implement IActionNode are listed; other node types in the flow
            /// are left out.
            /// </summary>
            IEnumerable<IActionNode> IAutomaticActivityNode.Nodes => Flow.Nodes.OfType<IActionNode>();

            T IAutomaticActivityNode.CreateNode<T>(string name, IKey key)
            {
                // The node is created inside Flow with the converted key, then placed with
                // AtDefaultPosition before being returned.
                return API.ModelFactory.Create<T>(Flow, ToObjectKey(key), name).AtDefaultPosition();
            }

            IEnumerable<ILocalVariable> IAutomaticActivityNode.LocalVariables => Flow.LocalVariables;

            ILocalVariable IAutomaticActivityNode.CreateLocalVariable(string name, IKey key)
            {
                return new Variables.LocalVariable(Flow, ToObjectKey(key), name);
            }

            /// <summary>
            /// Flow's V1 children are appended after the base list, so flow contents appear as
            /// direct children of the activity.
            /// </summary>
            internal override IEnumerable<IObjectSignature> DirectV1Children => base.DirectV1Children.Concat(Flow.DirectV1Children);
            /// <summary>
            /// Every Activity reports the same shared kind instance.
            /// </summary>
            public sealed override AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind => AbstractNamedProcessActivityKind<Activity.Kind>.Instance;
        }
    }
}
