/*
 * Describes the tutorial-block script node type. Its nested Kind reports no runtime properties,
 * exposes links and metadata as child collections, and loads the node's icon once in its static
 * constructor. Two private scope classes tie scope lookups to an ExecuteTutorialBlock owner
 * without adding entries of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.ExpressionParser;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Internal;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <seealso cref="T:ServiceStudio.Model.ScriptNodes.AbstractNode" />
		/// <seealso cref="T:ServiceStudio.Model.Interfaces.ITaskNode" />
		public sealed partial class ExecuteTutorialBlock : AbstractNode, ITaskNode
		{
			/// <inheritdoc />
			public sealed new partial class Kind : AbstractNodeKind<Kind>
			{
				#region Properties
				/// <inheritdoc />
				public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
				{
					get
					{
						// No runtime properties are reported; Enumerable.Empty returns an empty
						// sequence rather than null, so callers can enumerate it without a check.
						return Enumerable.Empty<Triplet<String, Boolean, String>>();
					}
				}

				/// <inheritdoc />
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Children are yielded lazily in this fixed order, links first and
						// metadata second, each time the property is enumerated.
						yield return LinksCollectionMetadata;
						yield return MetadataCollectionMetadata;
					}
				}
				#endregion

				#region Constructors
				/// <summary>Instantiates a new instance of <see cref="Kind"/>.</summary>
				public Kind()
				{
				}

				/// <summary>Initializes the static state of <see cref="Kind"/>.</summary>
				static Kind()
				{
	// Runs once before Kind is first used, so every Kind instance shares the icon loaded from this
	// resource path.
	_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/TutorialBlock.ico");
				}
				#endregion

			}

			private class ExecuteTutorialBlockScopeCache : AbstractNodeScopeCache
			{
				private ExecuteTutorialBlock Owner
				{
					get
					{
						// Casts the base owner back to the node type; the constructor only accepts
						// an ExecuteTutorialBlock.
						return (ExecuteTutorialBlock)owner;
					}
				}

				public ExecuteTutorialBlockScopeCache(ExecuteTutorialBlock owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class ExecuteTutorialBlockScopeEntry : AbstractNodeScopeEntry
			{
				private ExecuteTutorialBlock Owner
				{
					get
					{
						return (ExecuteTutorialBlock)OwnerObject;
					}
				}

				public ExecuteTutorialBlockScopeEntry(ScopeEntry parent, AbstractObject context, ExecuteTutorialBlock owner) : base(parent, context, owner)
				{
				}
			}
		}
	} // class ScriptNodes
} // namespace ServiceStudio.Model
