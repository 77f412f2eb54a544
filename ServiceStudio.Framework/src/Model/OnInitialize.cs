/*
 * Declares part of a lifecycle event model object and its kind descriptor, which tell the model
 * framework where the event may sit, what unit class it builds as, and which properties and child
 * collections it has. The kind answers placement checks and lists two properties and two child
 * collections. The instance type separately lists three collections, adding text resources. The
 * scope cache and entry classes narrow their owner to this concrete event type.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
	public static partial class NREvents {
		/// <summary>
		/// Lifecycle event of a screen or block. It carries a
		/// destination and a scalability warning and owns text resources, arguments and metadata.
		/// </summary>
		public sealed partial class OnInitialize: AbstractLifecycleEvent, IUILifeCycleEvent {
			new 
			public  sealed partial class Kind: AbstractLifecycleEventKind<OnInitialize.Kind> {
				 


				#region "Structure info"
				#endregion
			
				//Kind Specific
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// Every interactive content node (screen or block) holds one: it is IParent<OnInitialize>
					// and creates it in OnAfterInit, as it does OnReady, whose check this is.
					return BaseIsAllowedInKind(parentKind) && 
					parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;  
				}
				
				
				
				
				/// <summary>
				/// This is the same unit class that OnReady's kind reports, not the variant with
				/// destination parameters used by OnParametersChanged.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						return SoftwareUnitClass.NodeReactDownstreamEvent;
					}
				}

				
				#region Scope Cache
				
				#endregion
				
				
				/// <summary>
				/// Each enumeration reruns this iterator and yields the destination before the
				/// scalability warning. The casts only give Pair.Create the base types that the
				/// signature needs.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { 
					get {
						yield return Pair.Create(DestinationPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)DestinationPropertyMetadata);
						yield return Pair.Create(ScalabilityWarningPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)ScalabilityWarningPropertyMetadata);		
					}
				}

				
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return ArgumentsCollectionMetadata;
						yield return MetadataCollectionMetadata;
						
					}
				}
			
			 
				
			}

					
			#region Instance

			/// <summary>
			/// This hides the base static list. Unlike the kind's Children, it also yields text
			/// resources, so text resources are listed here but not as a child collection of the
			/// kind.
			/// </summary>
			[Dependencies]
			new public static IEnumerable<CollectionMetadata> Collections {
				get {
					yield return TextResourcesCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
				}
			}


			
			#endregion
			
			#region "Constructors"

			
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "key", Justification = "Generated names.")]
			public OnInitialize(ObjectKey key) : base(key) {
			}
			#endregion


			#region "Scope Cache"

			private partial class OnInitializeScopeCache: AbstractLifecycleEventScopeCache {
				/// <summary>
				/// The base owner field is cast to the concrete type, so an owner of another type
				/// would throw InvalidCastException.
				/// </summary>
				new private OnInitialize Owner {
					get {
						return (OnInitialize)owner;
					}
				}
			}
			private partial class OnInitializeScopeEntry : AbstractLifecycleEventScopeEntry {
				new private OnInitialize Owner {
					get {
						return (OnInitialize) OwnerObject;
					}
				}
			}
			#endregion
		}
	}
}
