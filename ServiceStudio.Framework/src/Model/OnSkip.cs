/*
 * OnSkip is the skip callback of a process activity. It exposes its own collections and factory
 * calls through the explicit ICallback members, adapting each type to the BridaNia API. During
 * verification it reports an UnusedOnSkip message when its parent activity cannot be skipped. It
 * also supplies its callback kind and the visitor double-dispatch hooks.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Logic;
    using static ProcessNodes;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public static partial class Flows
    {
        [ModelAPIKind("BridaNia.Internal.Logic.Flows$OnSkip")]
        public sealed partial class OnSkip : AbstractActivityCallback, ICallback
        {
            #region Language Bindings

            /// <summary>
            /// The sequence holds a lambda, so LocalVariables is read when the sequence is used
            /// rather than when it is built. The projection c =&gt; c relies on LocalVariable
            /// already being an ILocalVariable.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(
                        () => this.LocalVariables, 
                        c => c);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, 
                        c => c);
                }
            }

            /// <summary>
            /// OfType drops every node that does not implement IActionNode, so this view can hold
            /// fewer items than Nodes.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes
            {
                get
                {
                    return System.Linq.Enumerable.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(this.Nodes);
                }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources
            {
                get
                {
                    // The null-conditional read and the ?? fallback give an empty sequence when
                    // TextResources or its Resources is null, so callers never receive null.
                    var resources = this.TextResources?.Resources;
                    return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The API key is converted with ToObjectKey, and the new variable is created with this
            /// callback as its parent.
            /// </summary>
            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy)
            {
                // Metadata is created with a null key, unlike nodes and variables, which pass a
                // converted key.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                // After the factory call, the node is moved to the default position before it is
                // returned.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition<T>();
            }

            void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is turned into a CultureInfo before the translation is
                // stored.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion Language Bindings

            #region Public Methods

            [Waived("OnSkip is created with the correct Nodes")]
            public override void CreateStandardNodes()
            {
                this.CreateStandardNodesWithException();
            }

            [Waived("false positive by not checking if parent flow is source flow")]
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                // Base checks run first, so their messages come before the OnSkip-specific one.
                base.InnerVerify(addMessage);

                // If the parent is not an AbstractProcessActivity, the as-cast gives null and no
                // message is added. A message is added only for a process activity whose
                // GetSkippable() is false.
                var activity = Parent as ProcessNodes.AbstractProcessActivity;
                if (activity != null && !activity.GetSkippable())
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedOnSkip, this.GetParent().DisplayNameWithKind()));
                }
            }

            public sealed override AbstractActivityCallbackKind AbstractActivityCallbackKind
            {
                // Every OnSkip returns the same shared kind instance for OnSkip.Kind.
                get { return AbstractActivityCallbackKind<OnSkip.Kind>.Instance; }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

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

            #endregion Public Methods
        }
    }
}
