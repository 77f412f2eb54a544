namespace ServiceStudio.Model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Xml.XPath;
	using C5;
	using BridaNia.Internal.Db;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.Model;
	using BridaNia.Model.Implementation;
	using BridaNia.RuntimeCommon;
	using BridaNia.ObjectKeys;
	using BridaNia.Model.Logic.Nodes;
	using ServiceStudio.Scope;
	using ServiceStudio.Serialization;
	using ServiceStudio.Telemetry;
	using ServiceStudio.PluginAPI.DragDrop;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Undo;
	using BridaNia.Model.Implementation.Keys;
	using System.Collections.Generic;

	public static partial class Nodes
	{
		public sealed partial class DiagramEntity : AbstractNode
		{
			/// <summary>
			/// Specifies the metadata of the collections of this entity.
			/// </summary>
			public static new IEnumerable<CollectionMetadata> CollectionsMetadata
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
				}
			}

			/// <summary>
			/// Specifies the metadata for the properties of this entity.
			/// </summary>
			public new sealed partial class Kind : AbstractNodeKind<Kind>
			{
				private static readonly Icon _icon;
				/// <summary>
				/// Specifies the TagName of this instance.
				/// </summary>
				public override string TagName
				{
					get
					{
						return "Nodes.DiagramEntity";
					}
				}

				/// <summary>
				/// Specifies the displayed name of the this instance of <see cref="ObjectKind"/>.
				/// </summary>
				public override string DisplayName
				{
					get
					{
						return "Entity";
					}
				}

				/// <summary>
				/// Icon to be displayed in discover
				/// </summary>
				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}

				/// <summary>
				/// Ignores if documention includes this ObjectKind
				/// </summary>
				public override bool ExcludeFromAutoDoc
				{
					get
					{
						// Entities on a diagram are left out of generated documentation even
						// though DocName is still set.
						return true;
					}
				}

				/// <summary>
				/// Creates a new instance of this entity.
				/// </summary>
				/// <param name="key">A key to be associated to the new instance.</param>
				/// <returns>Returns an instance of <see cref="DiagramEntity"/>.</returns>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new DiagramEntity(key);
				}

				/// <summary>
				/// Creates a new instance on git merge logic
				/// </summary>
				/// <param name="key">A key to be associated to the new instance.</param>
				/// <returns>Returns an instance of <see cref="DiagramEntity"/>.</returns>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new DiagramEntity(key);
				}

				/// <summary>
				/// Specifies if <see cref="ObjectKind"/> is allowed under the provided <paramref name="parentKind"/>.
				/// </summary>
				/// <param name="parentKind">Specifies the parent Kind.</param>
				/// <returns>Returns true if it is a valid child of the specified parent Kind or false, otherwise.</returns>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// A diagram entity may only sit inside an entity diagram; the base rule must
					// also pass, so both checks are needed and neither alone admits a parent.
					return this.BaseIsAllowedInKind(parentKind) && (parentKind == Flows.EntityDiagram.Kind.Instance);
				}

				/// <summary>
				/// Specifies if objects of <see cref="Links.Link"/> <see cref="ObjectKind"/> are allowed as children of objects of this <see cref="ObjectKind"/>.
				/// </summary>
				public override int AllowedNonCommentInLinks
				{
					get
					{
						// Returns the same negative sentinel as AllowedOutLinks; the value is read
						// by the base kind and is not a count of links.
						return -2;
					}
				}

				/// <summary>
				/// Specifies if objects of <see cref="Links.Link"/> <see cref="ObjectKind"/> are allowed as child of objects of this <see cref="ObjectKind"/>.
				/// </summary>
				public override int AllowedOutLinks
				{
					get
					{
						return -2;
					}
				}

				/// <summary>
				/// Cached value of <see cref="ObjectKind.KindIsShownInTools"/>.
				/// </summary>
				public override bool KindIsShownInTools { get { return false; } }

				/// <summary>
				/// Specifies the name of the documentation element of this <see cref="AbstractNodeKind"/>
				/// </summary>
				public override string DocName
				{
					get
					{
						return "EntityInDiagram";
					}
				}

				/// <summary>
				/// Specifies if this <see cref="AbstractObjectKind"/> counts in the list of referers.
				/// </summary>
				public override bool CountAsReferer
				{
					get
					{
						// Placing an entity on a diagram does not make the diagram show up as one
						// of that entity's referers.
						return false;
					}
				}

				/// <summary>
				/// Specifies the software unit class of this kind.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return SoftwareUnitClass.EntityDiagram;
					}
				}

				/// <summary>
				/// Specifies the existing properties of an instance of this <see cref="AbstractObjectKind"/>.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// X
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
						// Y
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
						// IsDisabled
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
						// Entity
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EntityPropertyDescriptor, EntityPropertyMetadata);
					}
				}

				/// <summary>
				/// Sets the Properties that are available for this <see cref="ObjectKind"/> from the Forge Runtime side.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// No properties are exposed on the runtime side, so the sequence is empty
						// rather than null.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Returns the children collections of this kind.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Children lists links before metadata, while CollectionsMetadata lists
						// metadata before links; the two orders are independent.
						yield return LinksCollectionMetadata;
						yield return MetadataCollectionMetadata;
					}
				}

				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
				{
					return new DiagramEntity(parent);
				}

				static Kind()
				{
					// The icon is loaded once when the kind type is first used and shared by every
					// instance.
					_icon = "ServiceStudio.Framework/Images/Entity.ico".ToIcon();
				}
			}

			private class DiagramEntityScopeCache : AbstractNodeScopeCache
			{
				private DiagramEntity Owner
				{
					get
					{
						return (DiagramEntity)owner;
					}
				}

				public DiagramEntityScopeCache(DiagramEntity owner) : base(owner)
				{
				}

				/// <summary>
				/// Adds no scope entries of its own beyond those of the base node.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class DiagramEntityScopeEntry : AbstractNodeScopeEntry
			{
				private DiagramEntity Owner
				{
					get
					{
						return (DiagramEntity)OwnerObject;
					}
				}

				public DiagramEntityScopeEntry(ScopeEntry parent, AbstractObject context, DiagramEntity owner) : base(parent, context, owner)
				{
				}
			}

			private BridaNia.C5.ISSSequence<AbstractMetadata> _metadata = BridaNia.C5.ISSSequenceExtension.Create<AbstractMetadata>();
			/// <summary>
			/// Specifies the metadata of the metadata of this node.
			/// 
			/// Metadata is the reference to the information that was applied dynamically to this node.
			/// </summary>
			public static CollectionMetadata MetadataCollectionMetadata
			{
				// Metadata is a composed, recursively copied collection; entries from the system
				// structure are told apart by FromSystemStructure, and deletion runs recursive,
				// recursive, then synchronous.
				get { return new CollectionMetadata(((Func<DiagramEntity, BridaNia.C5.ISSSequence<AbstractMetadata>>)((obj) => obj.Metadata)), ((Action<DiagramEntity, BridaNia.C5.ISSSequence<AbstractMetadata>>)((obj, val) => obj.Metadata = val)), "Metadata", typeof(DiagramEntity), BridaNia.Model.ElementType.Regular, CollectionKind.Composition, false, false, false, true, true, CopyBehavior.Recursive, DiffBehavior.Default, (Func<AbstractMetadata, IMetadata>)((c) => c), (Func<AbstractMetadata, bool>)((x) => x.FromSystemStructure), false, false, false, new DeleteRule[]{DeleteRule.Recursive, DeleteRule.Recursive, DeleteRule.Synchronous}, (Func<ISSSequence<AbstractMetadata>, ISSSequence<AbstractMetadata>>)(null), new[] { new SearchInfo(InfoType.Identifier, SearchableInformationUtil.EspaceIdentifierSearchableAttribute(() => MetadataLabel)) }); }
			}
			public static ISSSequence<AbstractMetadata> GetMetadataAfterLoading(DiagramEntity obj)
			{
				return obj.Metadata;
			}
			public static void SetMetadataAfterLoading(DiagramEntity obj, ISSSequence<AbstractMetadata> val)
			{
				obj.Metadata = val;
			}
			public static void AddMetadata(DiagramEntity obj, AbstractMetadata child)
			{
				// The collection is initialised against its owner before the first add, so adding
				// works even when the sequence was replaced by loading.
				obj.Metadata = Collections.Initialize(obj.Metadata, obj, DiagramEntity.MetadataCollectionMetadata);
				// The add result is checked, so a rejected add does not go unnoticed.
				obj.Metadata.Add(child).AndCheckResult();
			}

			public static void RemoveMetadataByIndex(DiagramEntity obj, int indexInParent)
			{
				// The index must be within the current sequence; no bounds check is made here.
				obj.Metadata.RemoveAt(indexInParent);
			}

			/// <summary>
			/// Entity is a reference property whose disabled-check always yields null.
			/// </summary>
			public static readonly PropertyDescriptor EntityPropertyDescriptor = new PropertyDescriptor("Entity", PropertyType.Reference, (ServiceStudio.Model.Extensions.IsDisabledFunc)(store => null), ModelStateFlags.None);
			
			/// <summary>
			/// Specifies the metadata of the properties of this instance of <see cref="DiagramEntity"/>.
			/// </summary>
			public static new IEnumerable<PropertyDescriptor> AssignedPropertyDescriptors
			{
				get
				{
					yield return EntityPropertyDescriptor;
				}
			}
			
			/// <summary>
			/// Sets the values of all assigned properties in <paramref name="values"/>.
			/// </summary>
			/// <param name="values">It is a map of <see cref="PropertyDescriptor"/>:value to modify.</param>
			public override void SetAssignedProperties(Map<PropertyDescriptor, object> values)
			{
				// Base node properties are applied and removed from the map first, so only entries
				// unknown to both levels remain.
				this.SetAbstractNodeProperties(values);
				if (values.Contains(EntityPropertyDescriptor)) this.Entity = (AbstractEntity)values[EntityPropertyDescriptor];
				values.Remove(EntityPropertyDescriptor);
				
				// Any descriptor left over is not supported by this type and fails with its name,
				// instead of being silently dropped.
				if (values.Count > 0) throw new NotSupportedException(System.Linq.Enumerable.First(values.Keys).Name);
			}
			
			/// <summary>
			/// Gets the value of <see cref="EntityPropertyDescriptor"/> property on <paramref name="instance"/>.
			/// </summary>
			/// <param name="instance">Specifies the object to retrieve the property value from.</param>
			/// <returns>Returns the property value.</returns>
			public static object GetEntityPropertyValue(Interfaces.IObject instance)
			{
				// Throws an invalid cast if the instance is not a DiagramEntity.
				return ((DiagramEntity)instance).Entity;  
			}
			
			/// <summary>
			/// Sets the value of <see cref="EntityPropertyDescriptor"/> property on <paramref name="instance"/> to <paramref name="value"/>.
			/// </summary>
			/// <param name="instance">Specifies the instance to set the property to.</param>
			/// <param name="value">Specifies the new property value.</param>
			public static void SetEntityPropertyValue(Interfaces.IObject instance, object value)
			{
				((DiagramEntity)instance).Entity = (AbstractEntity)value;
			}
			
			public static PropertyMetadata EntityPropertyMetadata
			{
				get
				{
					return new PropertyMetadata(EntityPropertyDescriptor, (a) => GetEntityPropertyValue(a), (a, v) => SetEntityPropertyValue(a, v));
				}
			}
			
			private AbstractEntity _entity;
			
			protected override bool GetPropertiesAreEqual(AbstractObject other)
			{
				if (!base.GetPropertiesAreEqual(other))
				{
					return false;
				}
				
				DiagramEntity other2 = (DiagramEntity)other;
				// Two diagram entities are equal only when base properties, the referenced entity
				// and the metadata sequence all match.
				if (!(Equals(Entity, other2.Entity) && Equals(Metadata, other2.Metadata))) return false;
				return true;
			}

			protected override int GetHashCodeByProperties()
			{
				unchecked
				{
					int hashCode = base.GetHashCodeByProperties();
					// Multiplier 397 mixes each field in turn; unchecked lets the product wrap on
					// overflow instead of throwing.
					hashCode = (hashCode * 397) ^ ((int)IState.HashCodeOf(Entity));
					hashCode = (hashCode * 397) ^ ((int)IState.HashCodeOf(Metadata));
					return hashCode;
				}
			}

			/// <summary>
			/// Left empty, so dataflow visitors see nothing inside a diagram entity.
			/// </summary>
			public override void Accept(IDataflowVisitor visitor)
			{
			}

			private IEnumerable<AbstractObject> GetTargets()
			{
				foreach (AbstractObject item in this.Children)
				{
					yield return item;
				}

				// The referenced entity is yielded after all children and only when set, so a null
				// reference adds no target.
				if (this._entity != null)
				{
					yield return this._entity;
				}
			}
		}
	}
}
