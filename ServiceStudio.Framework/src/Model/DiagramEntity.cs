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
				}
			}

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
