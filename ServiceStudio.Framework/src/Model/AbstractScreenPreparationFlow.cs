/*
 * Adapts a screen preparation flow to the IPreparation interface from the platform model API. Its
 * metadata, node and text resource views wrap the flow's own collections. The create and
 * translation methods forward to the shared model factory and translation helpers, with the key
 * converted on the way. The kind property chains the screen-specific kind into the inherited
 * AbstractPreparationFlowKind.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BridaNia.Model.UI.Web;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractScreenPreparationFlow : AbstractPreparationFlow, IPreparation
        {
            #region Interface BridaNia.Model.UI.Web.IPreparation

            /// <summary>
            /// The delegate re-reads Metadata on each use, so the sequence reflects later additions
            /// and removals.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IPreparation.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Only nodes that implement IActionNode are exposed; other nodes are filtered out.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> IPreparation.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            /// <summary>
            /// A missing TextResources container becomes an empty sequence, not null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> IPreparation.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            T IPreparation.CreateMetadata<T>(string name, string managedBy)
            {
                // Metadata is created with a null key; nodes below use the caller's key converted
                // by ToObjectKey.
                return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T IPreparation.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                // AtDefaultPosition places the newly created node at a default spot on the canvas.
                return Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            void BridaNia.Model.UI.Web.IPreparation.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The interface's Culture enum is converted to a CultureInfo before the shared
                // translation helper is called.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.Web.IPreparation.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            public abstract AbstractScreenPreparationFlowKind AbstractScreenPreparationFlowKind { get; }

            /// <summary>
            /// Sealed, so subclasses supply only the screen-specific kind and the inherited kind
            /// always equals it.
            /// </summary>
            public sealed override AbstractPreparationFlowKind AbstractPreparationFlowKind { get { return AbstractScreenPreparationFlowKind; } }

            #region Constructor

            protected AbstractScreenPreparationFlow(AbstractObject parent) : base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Unlike the parent-based constructors, this one takes no write lock.
            /// </summary>
            protected AbstractScreenPreparationFlow(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            protected internal AbstractScreenPreparationFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Needed for UndoSystem
            protected AbstractScreenPreparationFlow(IUndoDeserializer reader) : base(reader)
            {
            }

            #endregion
        }
    }
}
