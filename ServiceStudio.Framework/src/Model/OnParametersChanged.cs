/*
 * Defines an event kind and model object for reacting to parameter changes, and accepts the event
 * only under the web block kind. The kind supplies the tag, display and doc names, and builds
 * instances the same way for loading and merging. It lists two properties and two child
 * collections, and reports no runtime properties. The instance lists three collections for
 * dependencies, and its scope cache and entry narrow their owner to this type.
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
		public sealed partial class OnParametersChanged: AbstractLifecycleEvent, IUILifeCycleEvent {
			new 
			public  sealed partial class Kind: AbstractLifecycleEventKind<OnParametersChanged.Kind> {

				public override string TagName { 
					get {
						return "NREvents.OnParametersChanged";
					}
				}

				public override string DisplayName { 
					get {
						return "On Parameters Changed";
					}
				}

				
				
				
				public override bool ExcludeFromAutoDoc { 
					get {
						return true;
					}
				}
				 


				#region "Structure info"
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new OnParametersChanged(key);
				}

				 
				/// <summary>
				/// The merge path builds the same object as the loader path, so a change to
				/// construction must be made in both overrides.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new OnParametersChanged(key);
				}
				#endregion
			
				//Kind Specific
				
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					// Unlike OnReady's type test, this compares with the single kind instance for
					// web blocks, so every other interactive content kind is rejected.
					// BaseIsAllowedInKind runs first, and when it fails, the && skips the
					// comparison.
					return BaseIsAllowedInKind(parentKind) && 
					(parentKind == NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>.Instance);  
				}
				
				public override string DocName { 
					get {
						return "OnParametersChanged";
					}
				}
				
				
				
				
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						// The WithDestParameters variant sets this event apart from OnInitialize
						// and OnReady, which both report the plain downstream event class.
						return SoftwareUnitClass.NodeReactDownstreamEventWithDestParameters;
					}
				}

				
				#region Scope Cache
				#endregion
				
				
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { 
					get {
						yield return Pair.Create(DestinationPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)DestinationPropertyMetadata);
						yield return Pair.Create(ScalabilityWarningPropertyDescriptor as PropertyDescriptor, (PropertyMetadata)ScalabilityWarningPropertyMetadata);		
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get {
						// Enumerable.Empty gives an empty sequence, so callers that iterate it get
						// no runtime properties and never meet a null.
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

			/// <summary>
			/// This list includes text resources, which the kind's Children leaves out.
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
			public OnParametersChanged(ObjectKey key) : base(key) {
			}
			#endregion


			#region "Scope Cache"

			private class OnParametersChangedScopeCache: AbstractLifecycleEventScopeCache {
				new private OnParametersChanged Owner {
					get {
						return (OnParametersChanged)owner;
					}
				}
				public OnParametersChangedScopeCache(OnParametersChanged owner): base(owner) {
					
				}

				/// <summary>
				/// Only the base entries are added, so this event contributes no scope entries of
				/// its own.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
					
				}
			}
			private class OnParametersChangedScopeEntry : AbstractLifecycleEventScopeEntry {
				new private OnParametersChanged Owner {
					get {
						return (OnParametersChanged) OwnerObject;
					}
				}
				/// <summary>
				/// The parent entry, context object and owner are passed unchanged to the base
				/// entry.
				/// </summary>
				public OnParametersChangedScopeEntry(ScopeEntry parent, AbstractObject context, OnParametersChanged owner) : base(parent, context, owner) { }	
			}
			#endregion
		}
	}
}
