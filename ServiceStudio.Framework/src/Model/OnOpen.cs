/*
 * Implements the ICallback interface for the OnOpen callback explicitly, so its members are
 * reached only through an ICallback reference. Each member adapts the model's own collections,
 * keys, factories and translation calls to the interface's types. It also reports the OnOpen
 * callback kind and performs visitor double dispatch.
 */
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Logic;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnOpen : AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> ICallback.TextResources
            {
                // If TextResources is null, an empty sequence is returned instead, so callers
                // never receive null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            BridaNia.Model.ILocalVariable ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                // The interface key is converted with ToObjectKey, and the variable is created
                // with this callback as its parent.
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T ICallback.CreateMetadata<T>(string name, string managedBy) 
            {
                // Metadata is created with a null key, unlike nodes and variables, which take the
                // caller's key.
                return ModelFactory.Create<T>(parent: this, null, name, managedBy);
            }

            T ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key) 
            {
                // The created node is returned after AtDefaultPosition is applied to it.
                return ModelFactory.Create<T>(parent: this, ToObjectKey(key), name).AtDefaultPosition();
            }

            /// <summary>
            /// The lambda reads LocalVariables again each time the sequence is used, rather than
            /// capturing a snapshot. c =&gt; c is an identity mapping.
            /// </summary>
            ISequence<BridaNia.Model.ILocalVariable> ICallback.LocalVariables =>
                new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);

            /// <summary>
            /// OfType drops any node that is not an IActionNode, so this can list fewer nodes than
            /// Nodes holds.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> ICallback.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();

            ISequence<BridaNia.Model.IMetadata> ICallback.Metadata =>
                new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            void ICallback.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The interface's Culture value is converted with ToCultureInfo before the call is
                // delegated.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void ICallback.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public override void CreateStandardNodes()
            {
                // Standard node creation is delegated to the WithException variant.
                CreateStandardNodesWithException();
            }
            #region AbstractTrigger

            public sealed override Flows.AbstractActivityCallbackKind AbstractActivityCallbackKind
            {
                get
                {
                    // Returns the shared Instance for the OnOpen Kind.
                    return Flows.AbstractActivityCallbackKind<Flows.OnOpen.Kind>.Instance;
                }
            }

            #endregion

            #region Visitors

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the overload chosen is Visit for OnOpen.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Returns the visitor's verdict from OnEnter so the caller can act on it.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion
        }
    }
}
