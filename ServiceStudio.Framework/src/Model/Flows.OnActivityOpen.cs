#nullable disable

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;

using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Flow for OnActivityOpen
        /// </summary>
        public sealed partial class OnActivityOpen : AbstractProcessCallback
        {
            #region "Model" (external API) related members

            // Describes the way the attribute / property / action parameters / variables / flow actions
            // should be exposed and handled in the External Model.

            ISequence<ILocalVariable> ICallback.LocalVariables => new SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(
                () => LocalVariables, c => c);

            /// <summary>
            /// The sequence reads Metadata through a delegate, so each access sees the current
            /// collection rather than a snapshot.
            /// </summary>
            ISequence<IMetadata> ICallback.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Only nodes that implement IActionNode are exposed to extensions. Any other nodes are
            /// filtered out.
            /// </summary>
            IEnumerable<IActionNode> ICallback.Nodes => Nodes.OfType<IActionNode>();

            /// <summary>
            /// When there are no text resources, an empty sequence is returned instead of null.
            /// </summary>
            IEnumerable<ITextResource> ICallback.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            // This must exactly match the model declaration. Otherwise the extension libraries are broken.
            ILocalVariable ICallback.CreateLocalVariable(string name, IKey key)
            {
                // The external key is converted to an object key before the variable is created
                // with this flow as its parent.
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            // This must exactly match the model declaration. Otherwise the extension libraries are broken.
            T ICallback.CreateMetadata<T>(string name, string managedBy)
            {
                // Metadata is created with a null key.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            // This must exactly match the model declaration. Otherwise the extension libraries are broken.
            T ICallback.CreateNode<T>(string name, IKey key)
            {
                // New nodes are placed at the default position before being returned to the
                // extension.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            // This must exactly match the model declaration. Otherwise the extension libraries are broken.
            void ICallback.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The API culture is converted to a CultureInfo before being passed to the shared
                // translation logic.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            // This must exactly match the model declaration. Otherwise the extension libraries are broken.
            void ICallback.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region CreateStandardNodes

            /// <summary>
            /// CreateStandardNodes for OnActivityOpen
            /// </summary>
            public override void CreateStandardNodes()
            {
                // Standard nodes for this flow are created through the variant that includes an
                // exception path.
                CreateStandardNodesWithException();
            }

            #endregion CreateStandardNodes

            /// <summary>
            /// AbstractProcessCallbackKind of the current OnActivityOpen
            /// </summary>
            public sealed override AbstractProcessCallbackKind AbstractProcessCallbackKind
            {
                // Returns the shared singleton kind instance for this callback, not a new object
                // per call.
                get { return AbstractProcessCallbackKind<Kind>.Instance; }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's result from entering this node is passed back unchanged to the
                // recursive traversal.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
