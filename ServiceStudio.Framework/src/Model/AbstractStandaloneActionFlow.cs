/*
 * Adds local-variable handling to a standalone action flow. Saving writes the base children first
 * and then the LocalVariables collection, and the property lists expose that collection through
 * one descriptor. The descriptor lists are static, built on first access and then shared by every
 * instance, and the combined list is assembled under a type-wide lock.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using ServiceStudio.Commands;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.Model.Implementation;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Serialization;
    using ServiceStudio.Properties;
    using System;

    public static partial class Flows
    {
        public abstract partial class AbstractStandaloneActionFlow : AbstractActionFlow
        {
            /// <summary>
            /// Static caches that stay null until a getter first runs, then are reused for every
            /// flow of this type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            public override void SaveChildren(IXmlSerializer saver)
            {
                // Base children are written first, and local variables follow them in the output.
                base.SaveChildren(saver);

                // The collection is skipped entirely when the saver reports it need not be saved;
                // the count passed is the current LocalVariables size.
                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata))
                    saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
            }
              
            #region Properties
            
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() {
							new ChildrenWrapperPropertyDescriptor( LocalVariablesCollectionMetadata.Index ,"LocalVariables")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractStandaloneActionFlow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        
                        // Built once: the inherited list is still empty here, so the result holds
                        // only the specific descriptors, reordered by CustomizePropertiesOrder,
                        // and later calls return this same list.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            
                            propertyCollection.AddRange(inheritedProperties);
							
							propertyCollection.AddRange(SpecificPropertyCollection);
							 
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }
            #endregion
        }
    }
}
