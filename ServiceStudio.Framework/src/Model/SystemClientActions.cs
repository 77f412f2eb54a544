/*
 * Adapts the built-in OnApplicationReady client action to the model API interfaces for flows,
 * system events and objects. Its collection members hand SequenceOfModelObjects a getter delegate
 * for the class's own collection and an identity cast to the interface type. Its create members
 * turn each API key into an object key with AbstractObject.ToObjectKey and make this action the
 * parent. The visitor members call the visitor overloads for this concrete class, and the name and
 * kind are fixed.
 */
using static global::ServiceStudio.Model.NRFlows;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Telemetry;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model;
using BridaNia.Model.Logic;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public static partial class SystemClientActions
    {
        public sealed partial class OnApplicationReady : AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent
        {
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata
            {
                get
                {
                    // The first lambda is a getter delegate, not the Metadata collection itself.
                    // The second only casts each AbstractMetadata to IMetadata.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => Metadata, (ServiceStudio.Model.AbstractMetadata c) => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources
            {
                get
                {
                    // If TextResources is null or its Resources is null, the result is an empty
                    // sequence, so callers of this interface member never get null.
                    return (TextResources?.Resources) ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy)
            {
                // Passes null as the key, whereas CreateNode converts a caller-supplied key. Name
                // and managedBy are forwarded unchanged.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is first turned into a CultureInfo, then handed to the
                // class's own CreateOrUpdateTranslation overload.
                CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Goes to the behavior method, not to CreateOrUpdateTranslation, so it stores a
                // behavior for the id, not a translated value.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.ISystemEvent.InputParameters
            {
                get
                {
                    // Same wrapping as Metadata, with GenericInputParameter elements exposed as
                    // IInputParameter.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => InputParameters, (Variables.GenericInputParameter c) => c);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ISystemEvent.LocalVariables
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, (Variables.LocalVariable c) => c);
                }
            }

            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ISystemEvent.Nodes
            {
                get
                {
                    // Filtered with OfType, so nodes that don't implement IActionNode are skipped.
                    // An empty result does not mean Nodes is empty.
                    return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.ISystemEvent.OutputParameters
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(() => OutputParameters, (Variables.GenericOutputParameter c) => c);
                }
            }

            BridaNia.Model.IInputParameter BridaNia.Model.Logic.ISystemEvent.CreateInputParameter(string name, BridaNia.Model.IKey key)
            {
                // Parameters and variables are built straight from their constructors with this
                // action as parent, while nodes go through ModelFactory.
                return new Variables.GenericInputParameter(this, AbstractObject.ToObjectKey(key), name);
            }

            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ISystemEvent.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                return new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
            }

            T BridaNia.Model.Logic.ISystemEvent.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                // The node made by ModelFactory is passed through AtDefaultPosition before it is
                // returned. Parameters and variables get no such step.
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
            }

            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.ISystemEvent.CreateOutputParameter(string name, BridaNia.Model.IKey key)
            {
                return new Variables.GenericOutputParameter(this, AbstractObject.ToObjectKey(key), name);
            }

            public override sealed AbstractSystemClientActionKind AbstractSystemClientActionKind
            {
                get
                {
                    // Returns the shared Instance of the kind type keyed on the nested Kind type,
                    // so no new kind object is made per call.
                    return AbstractSystemClientActionKind<Kind>.Instance;
                }
            }

            public override sealed string Name
            {
                get
                {
                    // The name is a constant, and the override is sealed, so no subclass can
                    // change it.
                    return "OnApplicationReady";
                }
            }

            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                // Passing this with its concrete static type picks the visitor's Visit overload
                // for OnApplicationReady, not a base-type overload.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The VisitorResult from OnEnter goes back to the caller unchanged.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Dispatches to the OnExit overload for this class, matching the OnEnter call
                // above.
                visitor.OnExit(this);
            }
        }
    }
}
