/*
 * Defines the kind descriptor and scope classes for a ready lifecycle event, which is accepted
 * under any web interactive content node kind. The kind supplies the tag, display and doc names,
 * and creates instances the same way when loading or merging. It lists destination and scalability
 * warning properties plus arguments and metadata children, and reports no runtime properties. The
 * scope cache adds only the base entries, and both scope classes cast their owner to this type.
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
		public sealed partial class OnReady: AbstractLifecycleEvent, IUILifeCycleEvent {
			new 
			public  sealed partial class Kind: AbstractLifecycleEventKind<OnReady.Kind> {

				public override string TagName { 
					get {
						return "NREvents.OnReady";
					}
				}

				public override string DisplayName { 
					get {
						return "On Ready";
					}
				}

				
				
				
				public override bool ExcludeFromAutoDoc { 
					get {
						return true;
					}
				}
				 


				#region "Structure info"
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new OnReady(key);
				}

				 
				/// <summary>
				/// Both factory overrides construct the same type from the key, so a loaded OnReady
				/// and a merged OnReady start out alike.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new OnReady(key);
				}
				#endregion
			
				//Kind Specific
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// The is test accepts the abstract interactive content kind and every kind
					// derived from it. This is a broader rule than OnParametersChanged's equality
					// check against the web block instance.
					return BaseIsAllowedInKind(parentKind) && 
					parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;  
				}
				
				public override string DocName { 
					get {
						return "OnReady";
					}
				}
				
				
				
				
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						return SoftwareUnitClass.NodeReactDownstreamEvent;
					}
				}

				
				#region Scope Cache
				
				#endregion
				
				
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { 
					get {
						// The order is fixed, with the destination before the scalability warning,
						// and each enumeration reruns the iterator.
						yield return Pair.Create(DestinationPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)DestinationPropertyMetadata);
						yield return Pair.Create(ScalabilityWarningPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)ScalabilityWarningPropertyMetadata);		
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						// There are no runtime properties, and callers get an empty sequence
						// rather than null.
						return Enumerable.Empty<Triplet<string, bool, string>>();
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
			#endregion
			
			#region "Constructors"

			
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "key", Justification = "Generated names.")]
			public OnReady(ObjectKey key) : base(key) {
			}
			#endregion


			#region "Scope Cache"

			private class OnReadyScopeCache: AbstractLifecycleEventScopeCache {
				/// <summary>
				/// The property is hidden with new and is private, so only code inside this cache
				/// sees the narrowed type. An owner that is not an OnReady would make the cast
				/// throw.
				/// </summary>
				new private OnReady Owner {
					get {
						return (OnReady)owner;
					}
				}
				public OnReadyScopeCache(OnReady owner): base(owner) {
					
				}

				/// <summary>
				/// Nothing is added beyond the base entries.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
					
				}
			}
			private class OnReadyScopeEntry : AbstractLifecycleEventScopeEntry {
				new private OnReady Owner {
					get {
						return (OnReady) OwnerObject;
					}
				}
				public OnReadyScopeEntry(ScopeEntry parent, AbstractObject context, OnReady owner) : base(parent, context, owner) { }	
			}
			#endregion
		}
	}
}
