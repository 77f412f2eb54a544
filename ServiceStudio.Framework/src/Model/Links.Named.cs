/*
 * Named is a link that carries a writable name; when its source node is a Decision, it counts as
 * one of that decision's outgoing links. Its property list is built once per type from the
 * target-node descriptor plus its own name descriptor, and is then reordered. Creating or deleting
 * a Named link whose source is a Decision is reported to the decision's flow. Verification checks
 * that some Outcome in that flow points back at this link. Merges match named links by parent and
 * name.
 */
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Named : AbstractLink, IObjectWithWritableName
        {
            /// <summary>
            /// Static, so it is built on first use and shared by every Named instance; it holds
            /// only the name descriptor.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Holds the inherited and the specific descriptors together. It is built once under a
            /// lock on the Named type and reordered by CustomizePropertiesOrder.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get {
                    return NamePropertyDescriptor;
                }
            }
            
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Named))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractLink.TargetNodePropertyDescriptor };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Two links under the same parent with the same Name get equal merge ids, so a merge
            /// pairs them by name rather than by key.
            /// </summary>
            protected override MergeId InnerGetMergeId()
            {
                return new MergeId(this.GetParent(), this.Name);
            }
            
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                //Notify the flow that this NamedLink may affect an outcome.
                ProcessNodes.Decision source = this.SourceNode as ProcessNodes.Decision;
                // Only a Decision source is notified; for any other source node the link is
                // created without telling a flow.
                if (source != null)
                {
                    source.Flow.OnNamedLinkAdded(this);
                }
            }

            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();

                //Notify the flow that this NamedLink may be affecting an outcome.
                ProcessNodes.Decision source = this.SourceNode as ProcessNodes.Decision;
                if (source != null)
                {
                    // This mirrors the creation notice in OnAfterInit, so the flow can stop
                    // treating this link as a possible outcome.
                    source.Flow.OnNamedLinkRemoved(this);
                }
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                ProcessNodes.Decision decision = this.SourceNode as ProcessNodes.Decision;
                if (decision != null)
                {
                    // Collects every direct Outcome child of the decision's flow and checks
                    // whether any has this link as its LinkOutcome. If none does,
                    // UnusedOutcomeLink is reported with the decision's and the link's display
                    // names.
                    if (!decision.Flow.GetDirectChildrenOfType<Nodes.Outcome>().Select(outCome => outCome.LinkOutcome).Contains(this))
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.UnusedOutcomeLink, decision.DisplayName, this.DisplayName));
                    }
                }
            }
        }
    }
}
