/*
 * Exposes an OnActivityClose process callback through the BridaNia ICallback API by implementing
 * that interface's members explicitly. Those members sit on top of the model's own collections and
 * factories. Reads wrap or filter the model's local variables, metadata, nodes and text resources.
 * Creation calls convert API keys with ToObjectKey before handing off to a constructor or
 * ModelFactory. The class also reports its callback kind, creates standard nodes through the
 * exception variant, and routes visitors to the overloads for this type.
 */
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnActivityClose: AbstractProcessCallback, BridaNia.Model.Logic.ICallback
        {
            /// <summary>
            /// Passes a delegate that reads this.LocalVariables rather than the collection itself.
            /// It also passes an identity conversion, since each LocalVariable already serves as an
            /// ILocalVariable.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(
                        () =>
                        {
                            return this.LocalVariables;
                        },
                        (Variables.LocalVariable c) =>
                        {
                            return c;
                        });
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () =>
                        {
                            return this.Metadata;
                        },
                        (AbstractMetadata c) =>
                        {
                            return c;
                        });
                }
            }

            /// <summary>
            /// OfType lazily drops any node that does not implement IActionNode, so API callers see
            /// only action nodes.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes
            {
                get
                {
                    return this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources
            {
                get
                {
                    // Returns an empty sequence instead of null when either TextResources or its
                    // Resources is null.
                    return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                return new Variables.LocalVariable((IParent<Variables.LocalVariable>)this,
                    ToObjectKey(key),
                    name);
            }

            /// <summary>
            /// Metadata is created with a null key, whereas CreateNode below passes the converted
            /// key and then places the node with AtDefaultPosition.
            /// </summary>
            T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(
                    this,
                    null,
                    name,
                    managedBy);
            }

            T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                return ModelFactory.Create<T>(
                    this,
                    ToObjectKey(key),
                    name)
                    .AtDefaultPosition();
            }

            void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API Culture value to a CultureInfo before calling the model's
                // translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public override void CreateStandardNodes()
            {
                CreateStandardNodesWithException();
            }

            /// <summary>
            /// Returns the shared Instance for this class's Kind instead of allocating a new object
            /// on each read.
            /// </summary>
            public sealed override AbstractProcessCallbackKind AbstractProcessCallbackKind => AbstractProcessCallbackKind<Kind>.Instance;

            /// <summary>
            /// Calling visitor.Visit from inside this sealed override picks the overload for
            /// OnActivityClose at compile time.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Uses the same dispatch for the recursive visitor's enter and exit hooks. The OnEnter
            /// result is handed back to the caller unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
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
