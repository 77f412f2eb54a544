/*
 * Builds and caches one property-descriptor list that every ServiceAPIMethod shares, and
 * invalidates cached hashes on child nodes when the method's name changes. The PropertyCollection
 * getter builds the list lazily under a type-wide lock: inherited descriptors first, then the
 * specific ones, then a final reordering step. After that, every caller gets the same list
 * instance. The name-change override forwards each metadata change to the base class first, then
 * acts only on the Name metadata. The private Get*Items helpers hand out the method's own
 * collections unchanged.
 */
using ServiceStudio.Hashes;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class ServiceAPIMethod
        {
            /// <summary>
            /// Static, so it is shared by all instances; it is only ever created empty in the
            /// getter below.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static cache of the combined list; it stays null until the first PropertyCollection
            /// read and then keeps that list.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes concurrent first reads build the static
                    // lists once, instead of racing on AddRange.
                    lock (typeof(Flows.ServiceAPIMethod))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors are added ahead of the specific ones, and
                            // CustomizePropertiesOrder then runs on the whole combined list.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        // The lock also covers later reads, and the same mutable list is returned
                        // to every caller.
                        return propertyCollection;
                    }
                }
            }

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(ServiceStudio.Model.Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                // Other metadata changes only get the base handling.
                if (metadata == NamePropertyMetadata)
                {
                    // Generic content nodes lose both their compilation/debugger hashes and their
                    // interface hash, because the name feeds both.
                    this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger); });
                    this.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.AbstractContentNode>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface); });
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger); });
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.AbstractContentNode>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface); });
                    // Screens and blocks only drop compilation and debugger hashes, not the
                    // interface hash.
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger); });
                    this.GetDirectChildrenOfType<ServiceStudio.Model.NRNodes.WebBlock>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.Compilation | ServiceStudio.Hashes.HashType.Debugger); });
                    // Process activities only drop the interface hash.
                    this.GetDirectChildrenOfType<ServiceStudio.Model.ProcessNodes.AbstractProcessActivity>().Apply(o => { o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface); });
                    return;
                }
            }

            private System.Collections.Generic.IEnumerable<AbstractMetadata> GetMetadataItems()
            {
                return this.Metadata;
            }

            private System.Collections.Generic.IEnumerable<Variables.SerializableInputParameter> GetInputParameterItems()
            {
                return this.InputParameters;
            }

            private System.Collections.Generic.IEnumerable<Variables.LocalVariable> GetLocalVariableItems()
            {
                return this.LocalVariables;
            }

            private System.Collections.Generic.IEnumerable<Variables.SerializableOutputParameter> GetOutputParameterItems()
            {
                return this.OutputParameters;
            }
        }
    }
}
