/*
 * Describes how the model treats a contextual tutorial: its tag and display names, how instances
 * are built when loading or merging, where it may be placed, and which properties and child
 * collections it exposes. The nested Kind supplies this metadata. The scope cache and scope entry
 * classes tie name lookup to the tutorial by casting their stored owner back to the concrete type
 * and reusing the tutorial base behavior.
 */
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Metadata;

namespace ServiceStudio.Model
{
	using Commands;
	using Import;
	using Interfaces;
	using BridaNia.Model.Implementation;
	using BridaNia.RuntimeCommon;
	using static ServiceStudio.Model.Nodes;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Scope;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public static partial class ScriptFlows
	{
		public sealed partial class ContextualTutorial : AbstractTutorial, IObjectWithModelFolder
		{
			public new sealed partial class Kind : AbstractTutorialKind<ScriptFlows.ContextualTutorial.Kind>
			{
				public override String TagName { get { return "ScriptFlows.ContextualTutorial"; } }
				public override String DisplayName { get { return "Contextual Tutorial"; } }
				/// <summary>
				/// Keeps this kind out of generated documentation.
				/// </summary>
				public override Boolean ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// Loading and merging build the object the same way, from the key alone, so both
				/// paths yield identical fresh instances.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ScriptFlows.ContextualTutorial(key); }
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ScriptFlows.ContextualTutorial(key); }

				protected override String ESpaceTreeFolder { get { return "Contextual Tutorials"; } }

				public override Boolean IsAllowedInKind(AbstractObjectKind parentKind) {
					// Both checks must pass, so even a parent the base rule accepts is rejected
					// unless its kind is exactly the ESpace kind.
					return base.BaseIsAllowedInKind(parentKind) &&
						parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
				}

				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ContextualTutorial; } }

				/// <summary>
				/// Inherited descriptors from AbstractFlow and AbstractTutorial are listed
				/// explicitly alongside this class's own Folder pair; anything left out of this
				/// sequence is not exposed for the kind, and the yield order is the order callers
				/// see.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor , AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.NamePropertyDescriptor , AbstractTutorial.NamePropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.DescriptionPropertyDescriptor , AbstractTutorial.DescriptionPropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.TutorialWindowPositionPropertyDescriptor , AbstractTutorial.TutorialWindowPositionPropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.UsesMultipleESpacesPropertyDescriptor , AbstractTutorial.UsesMultipleESpacesPropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.WindowTitlePropertyDescriptor , AbstractTutorial.WindowTitlePropertyMetadata);
						yield return new Pair<PropertyDescriptor, PropertyMetadata>(ScriptFlows.ContextualTutorial.FolderPropertyDescriptor, ScriptFlows.ContextualTutorial.FolderPropertyMetadata);
					}
				}

				/// <summary>
				/// An empty sequence, so this kind reports no runtime properties.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); } }

				/// <summary>
				/// Children come from three collections defined on AbstractFlow: nodes shown in the
				/// eSpace tree, nodes not shown there, and metadata.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
						yield return AbstractFlow.MetadataCollectionMetadata;
					}
				}
			}

			private class ContextualTutorialScopeCache : AbstractTutorial.AbstractTutorialScopeCache
			{
				/// <summary>
				/// The cast holds because the constructor only accepts a ContextualTutorial as
				/// owner.
				/// </summary>
				private ScriptFlows.ContextualTutorial Owner { get { return (ScriptFlows.ContextualTutorial)owner; } }

				public ContextualTutorialScopeCache(ScriptFlows.ContextualTutorial owner) : base(owner) { }

				/// <summary>
				/// Adds no entries of its own beyond those the tutorial base cache registers.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			private class ContextualTutorialScopeEntry : AbstractTutorial.AbstractTutorialScopeEntry
			{
				/// <summary>
				/// OwnerObject is cast back to the concrete tutorial; the constructor takes only a
				/// ContextualTutorial, so the cast matches what was passed in.
				/// </summary>
				private ScriptFlows.ContextualTutorial Owner { get { return (ScriptFlows.ContextualTutorial)OwnerObject; } }

				public ContextualTutorialScopeEntry(ScopeEntry parent, AbstractObject context, ScriptFlows.ContextualTutorial owner)
					: base(parent, context, owner) {
				}
			}
		}
	}
}
