using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using Identifier = System.Guid;

namespace ServiceStudio.Model {
	public static partial class Flows {
		/// <summary>
		/// Represents a web service method flow in BridaNia
		/// </summary>
		public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow, IObjectWithDescription, IObjectWithWritableName {

			/// <summary>
			/// Kind of a web service method flow. 
			/// </summary>
			/// <remarks>
			/// This class exists basically only because of the Undo operation when 
			/// a web service flow is deleted and subsequently restored
			/// </remarks>
			new public sealed partial class Kind : AbstractStandaloneActionFlowKind<Kind> {

				/// <summary>
				/// Describes method flow kind collections.
				/// </summary>
				/// <remarks>
				/// Includes all collections from <see cref="AbstractFlow.GetCollectionMetadatasOfFlows"/>
				/// plus <see cref="InputParametersProperty"/> and <see cref="OutputParametersProperty"/>
				/// </remarks>
				/// <value>Enumerable of Collection Metadatas.</value>
				override public IEnumerable<CollectionMetadata> CollectionMetadatas {
					// An iterator, so each enumeration walks the base collections again. The order
					// is inherited flow collections, then standalone action collections, then
					// input parameters, then output parameters.
					get {
						foreach(CollectionMetadata item in AbstractFlow.GetCollectionMetadatasOfFlows())
							yield return item;

						foreach(CollectionMetadata item in AbstractStandaloneActionFlow.GetCollectionMetadatasOfAbstractStandaloneActionFlow())
							yield return item;
						
						// Input and output parameter collections always come last, after every
						// inherited collection.
						yield return InputParametersCollectionMetadata;
						yield return OutputParametersCollectionMetadata;
					}
				}

				/// <summary>
				/// Describes method flow properties which can be assigned.
				/// </summary>
				/// <remarks>
				/// Includes all properties from <see cref="AbstractStandaloneActionFlow.GetAssignablePropertyDescriptors"/>
				/// plus <see cref="NamePropertyDescriptor"/> plust <see cref="DescriptionPropertyDescriptor"/>            
				/// </remarks>
				/// <value>Enumerable of assignable property descriptors.</value>
				protected override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptors {
					// Properties are yielded in layers from the most general flow type down to
					// standalone action flows, then the two own properties; nothing here filters
					// out duplicates across the layers.
					get {
						//ADD properties from AbstractFlow
						foreach(var item in AbstractFlow.GetAssignablePropertyDescriptors())
							yield return item;
						//ADD properties from AbstractActionFlow
						foreach(var item in Flows.AbstractActionFlow.GetAssignablePropertyDescriptors())
							yield return item;
						//ADD properties from AbstractStandaloneActionFlow
						foreach(var item in Flows.AbstractStandaloneActionFlow.GetAssignablePropertyDescriptors()) {
							yield return item;
						}

						// Name and description are editable on this flow because it implements
						// IObjectWithWritableName and IObjectWithDescription, and they always
						// follow the inherited descriptors.
						yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
					}
				}
			}
		}
	}
}
