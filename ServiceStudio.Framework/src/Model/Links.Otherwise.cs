/*
 * Otherwise is the fallback outgoing link of a decision and ranks after every Condition link. It
 * exposes the same connector members as Navigation, takes its display name from its kind's label,
 * and holds only metadata and text resources as children. Its priority moves only upward. Moving
 * up swaps targets with the last condition: the link deletes itself, retargets that condition, and
 * creates a new Otherwise on the same source node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
	public static partial class Links
	{
        /// <summary>
        /// Repsent the "Otherwise" link in an Decision.
        /// </summary>
        public sealed partial class Otherwise : AbstractSwitchLink, IActionConnector, IProcessConnector
        {
            /// <summary>
            /// Metadata is passed as a delegate, and each item is exposed unchanged by the identity
            /// selector.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources
            {
                get
                {
                    var textResourceCollection = TextResources;
                    // A null text-resource collection, or null Resources, becomes an empty
                    // sequence.
                    return textResourceCollection?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public sealed override AbstractSwitchLinkKind AbstractSwitchLinkKind => AbstractSwitchLinkKind<Kind>.Instance;

            public sealed override string DisplayName
            {
                get
                {
                    // The label comes from the link kind, so every Otherwise link shows the same
                    // text whatever its target.
                    return this.AbstractLinkKind.LinkLabel;
                }
            }

            #region Scope Management

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Properties
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only IIntermediateObject children are possible, held in the metadata collection.
                // Any other type goes through the check and yields nothing, and because this is an
                // iterator, the check runs only when the result is enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }



            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same rule as the non-direct variant, applied to direct children.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractLink.MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Constructors and Save/Load by Xml

            /// <summary>
            /// Used by the deserializer.
            /// </summary>
            private Otherwise(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            public Otherwise(AbstractNode parent, AbstractNode targetNode)
                : this((IParent<AbstractLink>)parent, targetNode)
            {
            }

            /// <summary>
            /// Property setters have to check if it has children and must NOT CALL the SetReason.Merge Reason Property setters in the constructor - see MergeRegularProperties.
            /// </summary>
            [ModelAPIConstructor]
            public Otherwise(IParent<AbstractLink> parent, AbstractNode targetNode)
                : base(parent, targetNode)
            {
                // Unlike Navigation, there are no defaults to set here. Only the post-init hook
                // runs, under the write lock released in finally.
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            public Otherwise(IUndoDeserializer reader)
                : base(reader)
            {
            }


            #endregion Constructors

            #region Scope

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OtherwiseScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OtherwiseScopeCache(this);
            }

            #endregion Scope

            #region Public methods

            public override bool CanMovePriorityDown()
            {
                // The otherwise link always ranks last, so it can never move down.
                return false;
            }

            /// <summary>
            /// Checks if we can move the current otherwise link one position up in its decisions outgoing links index.
            /// </summary>
            /// <returns>true if its not the first link and there are condition links</returns>
            public override bool CanMovePriorityUp()
            {
                // Moving up is allowed as soon as the source node has at least one Condition link;
                // the Otherwise link's own index is not consulted.
                return this.SourceNode.Links.OfType<Condition>().Any();
            }

            /// <summary>
            /// Not implemented.
            /// </summary>
            /// <returns>Throws an exception, since this method can't be called.</returns>
            public override AbstractSwitchLink MovePriorityDown()
            {
                // CanMovePriorityDown always returns false, so this method is never valid to call.
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Switches positions of the otherwise link with the last condition link.
            /// </summary>
            /// <returns>The condition link switched</returns>
            public override AbstractSwitchLink MovePriorityUp()
            {
                // Negating Index makes First pick the condition with the highest index. First
                // throws when there are no conditions, so callers check CanMovePriorityUp
                // beforehand.
                Condition switchingCondition = this.SourceNode.Links.OfType<Condition>().OrderBy(link => -link.Index).First();

                // Both targets are captured before the delete, so they are still available after
                // this link is removed.
                AbstractNode conditionTargetNode = switchingCondition.TargetNode;
                AbstractNode otherwiseTargetNode = this.TargetNode;
                this.Delete();

                switchingCondition.TargetNode = otherwiseTargetNode;
                // Example: conditions at index 0 and 1 target A and B, and the otherwise link
                // targets C. Afterwards condition 1 targets C and a new Otherwise targets B, so
                // the two branches have traded priority.
                new Otherwise(switchingCondition.SourceNode, conditionTargetNode);

                // Returns the condition that took over this link's former target. This Otherwise
                // instance has been deleted rather than moved, so callers must use the new one.
                return switchingCondition;
            }

            #endregion
        }
	}
}
