/*
 * Declares link kinds inside the static Links class: Navigation exposes static metadata-collection
 * lists, while Otherwise and Relationship each nest a Kind that tells the model framework how to
 * name, create, describe and nest that link. Each Kind builds a fresh link from an ObjectKey on
 * both the loader and merge paths, and lists its property descriptors and child collections. Both
 * links also have private scope cache and entry subclasses that cast their stored owner back to
 * the concrete link type and otherwise defer to the base behaviour.
 */
using System;
using System.Collections;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
	public static partial class Links
	{
		public sealed partial class Navigation : AbstractLink, BridaNia.Model.IConnector, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
			BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector
		{
			/// <summary>
			/// `new static` hides the base member instead of overriding it, so the static type
			/// named at the call decides which list is returned; this one yields object text
			/// resources first, then link metadata.
			/// </summary>
			public new static IEnumerable<CollectionMetadata> TextResources
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractLink.MetadataCollectionMetadata;
				}
			}
			/// <summary>
			/// The generic parameter named Type hides System.Type here, so typeof(Type) is the
			/// caller's type argument; because this is an iterator, neither branch runs until the
			/// sequence is enumerated.
			/// </summary>
			public new static IEnumerable<CollectionMetadata> MetadataCollections<Type>()
			{
				if (typeof (Type) == typeof (Interfaces.IIntermediateObject))
				{
					// Only IIntermediateObject gets a collection back: for example,
					// MetadataCollections<IIntermediateObject>() yields exactly the link metadata
					// collection.
					yield return AbstractLink.MetadataCollectionMetadata;
				} else {
					// Every other type argument yields an empty sequence, after the type has been
					// passed to this check.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
				}
			}
		}
		public sealed partial class Otherwise : AbstractSwitchLink, BridaNia.Model.IConnector, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
			BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector
		{
			public sealed partial class Kind : AbstractSwitchLinkKind<Otherwise.Kind>
			{
				public override string TagName {
					get {
						return "Links.Otherwise";
					}
				}
				
				public override string DisplayName {
					get {
						return "Connector";
					}
				}
				
				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}
				
				/// <summary>
				/// The loader and merge factories are identical, so a loaded Otherwise and a merged
				/// one start out the same for a given key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new Otherwise(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Otherwise(key);
				}
				
				
				public override bool IsUnique {
					get { return true; }
				}
			
				public override string LinkLabel {
					get { return "Otherwise"; }
				}
				
				public override string DocName {
					get { return "ConnectorOtherwise"; }
				}
				
				public override SoftwareUnitClass SoftwareUnitClass {
					get { return SoftwareUnitClass.ModuleConnectorOtherwise; }
				}
				
				/// <summary>
				/// Otherwise describes a single property, its target node; Relationship below adds
				/// an attribute property to the same target node entry.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create((PropertyDescriptor)AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata);
					}
				}

				/// <summary>
				/// No runtime properties: callers get an empty sequence, not null.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// The only child collection is the link metadata one.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractLink.MetadataCollectionMetadata;
					}
				}
			}
			
		    private class OtherwiseScopeCache : AbstractSwitchLinkScopeCache
		    {
		        /// <summary>
		        /// The cast relies on the constructor accepting only an Otherwise; a different
		        /// owner would throw InvalidCastException here.
		        /// </summary>
		        private Otherwise Owner {
		            get {
		                return (Otherwise)this.owner;
		            }
		        }
		
		        public OtherwiseScopeCache(Otherwise owner) : base(owner)
		        {
		        }
		
		        /// <summary>
		        /// Adds nothing of its own, so the scope entries are exactly those of the
		        /// switch-link base cache.
		        /// </summary>
		        protected override void AddEntries()
		        {
		            base.AddEntries();
		        }
		    }
		
		    private class OtherwiseScopeEntry : AbstractSwitchLinkScopeEntry
		    {
		        private Otherwise Owner {
		            get {
		                return (Otherwise)this.OwnerObject;
		            }
		        }
		
		        public OtherwiseScopeEntry(ScopeEntry parent, AbstractObject context, Otherwise owner) : base(parent, context, owner)
		        {
		        }
		    }
		}
		
		public sealed partial class Relationship : AbstractLink, BridaNia.Model.IConnector, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
			BridaNia.Model.Logic.IActionConnector, BridaNia.Model.Processes.IProcessConnector
		{
			public sealed partial class Kind : AbstractLinkKind<Relationship.Kind>
			{
				public override string TagName {
					get {
						return "Links.Relationship";
					}
				}

				public override string DisplayName {
					get {
						return "Relationship";
					}
				}

				public override bool ExcludeFromAutoDoc {
					get {
						return true;
					}
				}

				/// <summary>
				/// As with Otherwise, the same constructor serves both loading and merging.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new Relationship(key);
	        	}
	
	        	protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Relationship(key);
				}

				/// <summary>
				/// Both tests must pass: even if the base check allows a parent, any parent kind
				/// other than the DiagramEntity node kind's shared Instance gives false.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && parentKind == AbstractNodeKind<Nodes.DiagramEntity.Kind>.Instance;
				}

				/// <summary>
				/// Together with AllowRepetition, this reports that loop-back and repeated
				/// relationship links are permitted.
				/// </summary>
				public override bool AllowLoopBack {
        			get { return true; }
        		}

				public override bool AllowRepetition {
					get { return true; }
				}

				public override string DocName {
					get { return "Connector"; }
				}

				public override bool CountAsReferer {
					get { return false; }
				}

				public override SoftwareUnitClass SoftwareUnitClass {
					get { return SoftwareUnitClass.ModuleConnectorEntityAttribute; }
				}
				
				/// <summary>
				/// The target node comes first, then the relationship's own attribute property.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create((PropertyDescriptor)AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)Relationship.AttributePropertyDescriptor, Relationship.AttributePropertyMetadata);
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}
				
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractLink.MetadataCollectionMetadata;
					}
				}
			}
			
		    /// <summary>
		    /// Derives from the plain link scope cache rather than the switch-link one used by
		    /// Otherwise, and again only defers to the base entries.
		    /// </summary>
		    private class RelationshipScopeCache : AbstractLinkScopeCache
		    {
		        private Relationship Owner {
		            get {
		                return (Relationship)this.owner;
		            }
		        }
		
		        public RelationshipScopeCache(Relationship owner) : base(owner)
		        {
		        }
		
		        protected override void AddEntries()
		        {
		            base.AddEntries();
		        }
		    }
		
		    private class RelationshipScopeEntry : AbstractLinkScopeEntry
		    {
		        private Relationship Owner {
		            get {
		                return (Relationship)this.OwnerObject;
		            }
		        }
		
		        public RelationshipScopeEntry(ScopeEntry parent, AbstractObject context, Relationship owner) : base(parent, context, owner)
		        {
		        }
		    }
		}
		
	}
}
