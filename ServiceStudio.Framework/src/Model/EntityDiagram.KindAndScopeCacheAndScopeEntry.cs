/*
 * Describes the entity diagram flow to the model framework. It provides a scope cache and scope
 * entry that add nothing to the base flow versions, and a Kind that lists the diagram's properties
 * and child collections and loads its icon once.
 */
using global::ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using global::ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using NRNodes = global::ServiceStudio.Model.NRNodes;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Linq;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class EntityDiagram : AbstractFlow
		{
			private sealed class EntityDiagramScopeCache : AbstractFlowScopeCache
			{
				/// <summary>
				/// The cast holds because the constructor below only accepts an EntityDiagram.
				/// </summary>
				private EntityDiagram Owner => ((EntityDiagram) owner);

				public EntityDiagramScopeCache(EntityDiagram owner) : base(owner)
				{}

				/// <summary>
				/// Only the base flow entries are registered, so diagram-specific entries would go
				/// after this call.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private sealed class EntityDiagramScopeEntry : AbstractFlowScopeEntry
			{
				/// <summary>
				/// The constructor takes an EntityDiagram as owner, so this cast matches what was
				/// passed to the base.
				/// </summary>
				private EntityDiagram Owner => ((EntityDiagram) OwnerObject);

				public EntityDiagramScopeEntry(ScopeEntry parent, AbstractObject context, EntityDiagram owner)
					: base(parent, context, owner)
				{ }
			}

			public sealed partial class Kind : AbstractFlowKind<Kind>
			{
				/// <summary>
				/// Being an iterator, this yields the same nine descriptor and metadata pairs in
				/// this fixed order on each enumeration. Nothing is cached between enumerations.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					// Entity diagrams expose no runtime properties, so this returns an empty
					// sequence instead of null.
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// Yields three collections: nodes shown in the eSpace tree, nodes not shown there,
				/// and metadata.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return NodesShownInESpaceTreeCollectionMetadata;

						yield return NodesNotShownInESpaceTreeCollectionMetadata;

						yield return MetadataCollectionMetadata;
					}
				}

				public Kind()
				{}

				/// <summary>
				/// The static constructor runs once before Kind is first used, so every instance
				/// shares the single loaded icon in _icon.
				/// </summary>
				static Kind()
				{
					_icon = ModelExtensions.ToIcon(@"ServiceStudio.Framework/Images/EntityDiagram.ico");
				}
			}

		}
	}
}
