/*
 * Adds the constructors and framework overrides of the UpdateScreen logic node. Constructors that
 * take a parent run OnAfterInit while holding the node's write lock, while the key-only and
 * deserializing constructors do not. Explicit IFlowNode and IActionNode members adapt the node's
 * metadata, text resources, translations and links to those interfaces. The overrides give visitor
 * dispatch, the node's kind, which child collections may hold children of a given type, and
 * factories for its scope entry and scope cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;



using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

		#region V1Nodes

		public sealed partial class UpdateScreen
		{

            #region Constructor

            /// <summary>
            /// The typed-parent overloads cast to IParent&lt;AbstractNode&gt;, so each one forwards
            /// to the general parent constructor.
            /// </summary>
            public UpdateScreen(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public UpdateScreen(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public UpdateScreen(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent)
            {
            }

            /// <summary>
            /// OnAfterInit runs inside the write lock, and the finally block releases the lock even
            /// when OnAfterInit throws.
            /// </summary>
            public UpdateScreen(IParent<AbstractNode> parent) : base(parent) 
            {
                this.EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the node from a key alone, without OnAfterInit or the write lock.
            /// </summary>
            private UpdateScreen(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Takes both a parent and an existing key, and runs OnAfterInit under the write lock
            /// like the public parent constructor.
            /// </summary>
            [ModelAPIConstructor()]
            internal UpdateScreen(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
            {
                this.EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the node from an undo reader and does not call OnAfterInit.
            /// </summary>
            public UpdateScreen(IUndoDeserializer reader) : base(reader)
            {
            }

            #endregion
            
            #region BridaNia.Model.IFlowNode Members

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            { 
                get 
                {
                    // Metadata is passed as a delegate rather than a value, and c => c hands each
                    // AbstractMetadata through unchanged as an IMetadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        new Func<IEnumerable<AbstractMetadata>>(() => Metadata),
                        c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources 
            { 
                get 
                {
                    // Returns an empty sequence when TextResources or its Resources is null.
                    return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                } 
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The node itself is passed to the factory as the parent, with null as the second
                // argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The Culture enumeration value is converted to a CultureInfo before the shared
                // translation method is called.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region BridaNia.Model.Logic.Nodes.IActionNode Members

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors 
            {
                // Outgoing links filtered to IActionConnector; IncomingConnectors applies the same
                // filter to InLinks.
                get { return this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }
            
            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }

            #endregion
            
		
			#region Overrides

			public sealed override AbstractTerminalNodeKind AbstractTerminalNodeKind
			{
				// Every UpdateScreen reports the same shared kind instance.
				get { return AbstractTerminalNodeKind<Kind>.Instance; }
			}

			#region Accept

            [DebuggerNonUserCode()]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the visitor's Visit overload for UpdateScreen is called.
				visitor.Visit(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode()]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			[DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// For IIntermediateObject both the metadata and links collections are yielded, for
				// IObjectWithMetadata only links; any other type goes to the check and yields
				// nothing, and since this is an iterator the check runs only when the result is
				// enumerated.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
				}
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			[DebuggerNonUserCode()]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Unlike the method above, IIntermediateObject yields only the metadata collection
				// here.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
				}
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// Yielded in a fixed order: text resources, then metadata, then links.
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				// The scope entry wraps this node together with the given parent entry and
				// context.
				return new UpdateScreenScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				// Top-level scope entries for this node are cached in an UpdateScreenScopeCache
				// built around it.
				return new UpdateScreenScopeCache(this);
			}
			#endregion
		}
		#endregion V1Nodes

	}
}
