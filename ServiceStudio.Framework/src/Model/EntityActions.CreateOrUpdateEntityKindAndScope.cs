/*
 * Describes the create-or-update entity action's kind metadata and its scope cache and scope entry
 * types, which hand their work to the abstract create-entity bases. The Kind reports a fixed
 * software unit class, no properties or runtime properties, and three child collections shared
 * with the element action signature. The scope types only forward their constructor arguments.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
	public static partial class EntityActions
	{	
		public sealed partial class CreateOrUpdateEntity : AbstractCreateEntity
		{
			public sealed partial class Kind : AbstractCreateEntityKind<Kind>
			{

				public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.EntityActions_CreateOrUpdateEntity;

				/// <summary>
				/// An empty sequence means this kind declares no properties of its own.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties => Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Yield order sets enumeration order: inputs, then outputs, then metadata.
						yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
						yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
						yield return AbstractElementActionSignature.MetadataCollectionMetadata;
					}
				}
			}

			#region ScopeEntry
			private partial class CreateOrUpdateEntityScopeCache : AbstractCreateEntityScopeCache
			{
				/// <summary>
				/// The cast holds because this class's constructor only accepts a
				/// CreateOrUpdateEntity owner.
				/// </summary>
				private CreateOrUpdateEntity Owner => (CreateOrUpdateEntity)owner;

				public CreateOrUpdateEntityScopeCache(CreateOrUpdateEntity owner) : base(owner) { }
			}

			private partial class CreateOrUpdateEntityScopeEntry : AbstractCreateEntityScopeEntry
			{

				/// <summary>
				/// Forwards parent scope, context and owner to the base unchanged, adding no state.
				/// </summary>
				public CreateOrUpdateEntityScopeEntry(ScopeEntry parent, AbstractObject context, CreateOrUpdateEntity owner) : base(parent,context, owner) { }
			}
			#endregion
		}

		public sealed partial class CreateOrUpdateAllEntity : AbstractCreateEntity
		{
		}
	}
}
