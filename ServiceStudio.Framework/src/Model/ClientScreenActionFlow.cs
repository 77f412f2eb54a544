/*
 * Adapts a client screen action to the public flow, action and signature interfaces through
 * explicit interface members that forward to the class's own properties and methods. Collections
 * such as metadata, input parameters and local variables are exposed by wrapping a lambda that
 * returns the underlying collection together with an identity conversion. The create methods build
 * new parameters, variables and nodes with this flow as their owner, converting the interface key
 * with ToObjectKey. Output members report nothing and creating an output throws. Visitor and
 * parent-dependent hooks dispatch to overloads typed for this class.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.UI.Mobile;
using Logic = BridaNia.Model.Logic;
using Variables = ServiceStudio.Model.Variables;
using NRFlows = ServiceStudio.Model.NRFlows;
using NRNodes = ServiceStudio.Model.NRNodes;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow, IFlow, IFlowSignature, Logic.IAction, Logic.IActionSignature, IScreenAction
        {
            #region IFlow
            string IFlow.CreatedBy
            {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }
            string IFlow.Description { get { return Description; } set { Description = value; } }
            string IFlow.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
            DateTime IFlow.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
            string IFlow.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }
            DateTime IFlow.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
            /// <summary>
            /// Recomputed through GetTextResourcesIds on every read rather than cached.
            /// </summary>
            IEnumerable<string> IFlow.TextResourcesIds { get { return GetTextResourcesIds(); } }
            ISequence<IMetadata> IFlow.Metadata
            {
                get
                {
                    // The first lambda returns the flow's Metadata collection; the second maps
                    // each AbstractMetadata element unchanged to IMetadata.
                    return new SequenceOfModelObjects<IMetadata, Model.AbstractMetadata>(
                        () => { return Metadata; },
                        c => c
                        );
                }
            }
          
            IEnumerable<ITextResource> IFlow.TextResources
            {
                get
                {
                    // TextResources may be null, so the null-conditional yields null here and the
                    // next line substitutes an empty sequence; callers never receive null.
                    IEnumerable<ITextResource> traserviceTextResourceIds_textResources = TextResources?.Resources;
                    return traserviceTextResourceIds_textResources ?? Enumerable.Empty<ITextResource>();
                    
                }
            }

            T IFlow.CreateMetadata<T>(string name, string managedBy)
            {
                // Passes null in the position where CreateNode passes a converted key, plus the
                // managedBy value; the flow is the owner.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The enumeration culture is turned into a CultureInfo by the statically imported
                // ToCultureInfo before the translation is stored under the id.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            #region ActionFlow
            ISequence<global::BridaNia.Model.IInputParameter> Logic.IAction.InputParameters
            {
                get
                {
                    return new SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(
                        () => { return InputParameters; },
                        c => c
                        );
                }
            }
            ISequence<global::BridaNia.Model.ILocalVariable> Logic.IAction.LocalVariables
            {
                get
                {
                    return new SequenceOfModelObjects<global::BridaNia.Model.ILocalVariable, Variables.LocalVariable>(
                        () => { return LocalVariables; },
                        c => c
                        );
                }
            }
            /// <summary>
            /// OfType keeps only nodes that implement IActionNode, so any other node kinds in Nodes
            /// are silently left out.
            /// </summary>
            IEnumerable<Logic.Nodes.IActionNode> Logic.IAction.Nodes { get { return this.Nodes.OfType<Logic.Nodes.IActionNode>(); } }

            BridaNia.Model.IInputParameter Logic.IAction.CreateInputParameter(string name, IKey key)
            {
                // ToObjectKey converts the interface key into the model's own key type; the new
                // parameter is created with this flow as owner.
                return new Variables.GenericInputParameter(this, ToObjectKey(key), name);
            }

            global::BridaNia.Model.ILocalVariable Logic.IAction.CreateLocalVariable(string name, IKey key)
            {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T Logic.IAction.CreateNode<T>(string name, IKey key)
            {
                // The node built by the factory is placed at its default position before being
                // returned.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            /// <summary>
            /// A screen action has no outputs, so the sequence is always empty.
            /// </summary>
            ISequence<global::BridaNia.Model.IOutputParameter> Logic.IAction.OutputParameters
            {
                get
                {
                    return new SequenceOfModelObjects<global::BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(
                        () => { return Enumerable.Empty<Variables.GenericOutputParameter>(); },
                        c => c
                        );
                }
            }

            global::BridaNia.Model.IOutputParameter Logic.IAction.CreateOutputParameter(string name, IKey key)
            {
                // Always throws, consistent with the empty OutputParameters above; callers must
                // not try to add outputs to this flow.
                throw new InvalidOperationException();
            }
            #endregion

            #region ActionFlowSignature

            IEnumerable<IInputParameterSignature> IActionSignature.InputParameters
            {
                get
                {
                    // Only input parameters that also implement IInputParameterSignature are
                    // returned; others are skipped rather than causing an error.
                    return InputParameters.OfType<IInputParameterSignature>();
                }
            }

            /// <summary>
            /// Mirrors the empty output sequence of the action interface.
            /// </summary>
            IEnumerable<IOutputParameterSignature> IActionSignature.OutputParameters { get { return Enumerable.Empty<IOutputParameterSignature>(); } }

            string IFlowSignature.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Renaming goes through SetName instead of assigning Name directly.
                    SetName(value);
                }
            }
            #endregion

            #region Logic.Kind

            /// <summary>
            /// Every instance reports the same shared kind singleton for this class.
            /// </summary>
            public override AbstractClientScreenActionFlowKind AbstractClientScreenActionFlowKind => AbstractClientScreenActionFlowKind<Kind>.Instance;

            #endregion
            /// <summary>
            /// Hides the base Parent with a direct cast, so a parent of any other type throws
            /// InvalidCastException, while a null parent passes through as null.
            /// </summary>
            new public NRNodes.AbstractWebInteractiveContentNode Parent => (NRNodes.AbstractWebInteractiveContentNode)GetParent();

            /// <summary>
            /// Gives the action both the typed parent and this flow so it can run against the
            /// concrete ClientScreenActionFlow type.
            /// </summary>
            public override void Execute(ParentDependentAction action)
             => action.Execute<NRFlows.ClientScreenActionFlow>(this.Parent, this);
         
             /// <summary>
             /// Double dispatch: the visitor's Visit overload for this class is chosen at compile
             /// time; the attribute makes the debugger step over it.
             /// </summary>
             [DebuggerNonUserCode]
           public override void Accept(Visitor visitor) { visitor.Visit(this); }
            /// <summary>
            /// Sealed so derived code cannot change which OnEnter overload a recursive visitor
            /// receives; the visitor's result decides how the traversal continues.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
      => visitor.OnEnter(this);
            /// <summary>
            /// Counterpart of the enter hook, calling the OnExit overload for this class when the
            /// recursive visitor leaves the flow.
            /// </summary>
            [DebuggerNonUserCode]
                 protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
      => visitor.OnExit(this);
        
        }
    }
}
