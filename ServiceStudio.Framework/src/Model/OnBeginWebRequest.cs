/*
 * Exposes the OnBeginWebRequest system server action through public flow and system-event
 * interfaces, using explicit interface implementations that forward to the class's own members.
 * Collection properties wrap the action's own lists in SequenceOfModelObjects, handing over a
 * getter lambda and an identity conversion rather than the list itself. Creation methods convert
 * the public key with ToObjectKey and build children whose parent is this action. The visitor
 * hooks at the end route each visit to the overloads written for this exact type.
 */
namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        public sealed partial class OnBeginWebRequest : global::ServiceStudio.Model.Flows.AbstractSystemServerAction, global::BridaNia.Model.IFlow, global::BridaNia.Model.Logic.ISystemEvent
        {
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.IFlow.Metadata
            {
                get
                {
                    // The lambda defers reading Metadata to the wrapper, and the identity
                    // conversion c => c works because each AbstractMetadata element is already an
                    // IMetadata.
                    return new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, global::ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, c=> c);
                }
            }
        
            global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.IFlow.TextResources
            {
                get
                {
                    // The null-conditional yields null when TextResources itself is null, so both
                    // a missing resource holder and a null Resources list reach the fallback
                    // below.
                    global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.ITextResource> result = this.TextResources?.Resources;
                    // Callers get an empty sequence instead of null, so they can enumerate without
                    // checking.
                    return result ?? global::System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();
                }
            }

            T global::BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy)
            {
                // Passes null where the other create methods pass a converted key, so metadata is
                // created without a caller-supplied key.
                return global::ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
        
            void global::BridaNia.Model.IFlow.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the public Culture enumeration to a CultureInfo, then delegates to the
                // class's own CreateOrUpdateTranslation overload.
                CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
        
            void global::BridaNia.Model.IFlow.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // The interface calls this SetTranslationBehavior, but the work is done by
                // CreateOrUpdateTranslationBehavior with the same arguments.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            global::BridaNia.Model.ISequence<global::BridaNia.Model.IInputParameter> global::BridaNia.Model.Logic.ISystemEvent.InputParameters
            {
                get
                {
                    return new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, global::ServiceStudio.Model.Variables.GenericInputParameter>(() => this.InputParameters, c=> c);
                }
            }
        
            global::BridaNia.Model.ISequence<global::BridaNia.Model.ILocalVariable> global::BridaNia.Model.Logic.ISystemEvent.LocalVariables
            {
                get
                {
                    return new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.ILocalVariable, global::ServiceStudio.Model.Variables.LocalVariable>(() => this.LocalVariables, c=> c);
                }
            }
        
            global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.Logic.Nodes.IActionNode> global::BridaNia.Model.Logic.ISystemEvent.Nodes
            {
                get
                {
                    // OfType goes through the non-generic IEnumerable, so any node that does not
                    // implement IActionNode is skipped rather than causing a cast failure.
                    return global::System.Linq.Enumerable.OfType<global::BridaNia.Model.Logic.Nodes.IActionNode>((global::System.Collections.IEnumerable)this.Nodes);
                }
            }
        
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IOutputParameter> global::BridaNia.Model.Logic.ISystemEvent.OutputParameters
            {
                get
                {
                    return new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IOutputParameter, global::ServiceStudio.Model.Variables.GenericOutputParameter>(() => this.OutputParameters, c=> c);
                }
            }

            global::BridaNia.Model.IInputParameter global::BridaNia.Model.Logic.ISystemEvent.CreateInputParameter(string name, global::BridaNia.Model.IKey key)
            {
                // The cast gives the constructor the typed parent it expects, making this action
                // the owner of the new parameter.
                return new global::ServiceStudio.Model.Variables.GenericInputParameter((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.GenericInputParameter>)this, ToObjectKey(key), name);
            }
        
            global::BridaNia.Model.ILocalVariable global::BridaNia.Model.Logic.ISystemEvent.CreateLocalVariable(string name, global::BridaNia.Model.IKey key)
            {
                return new global::ServiceStudio.Model.Variables.LocalVariable((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.LocalVariable>)this, ToObjectKey(key), name);
            }
        
            T global::BridaNia.Model.Logic.ISystemEvent.CreateNode<T>(string name, global::BridaNia.Model.IKey key)
            {
                // The new node passes through AtDefaultPosition before it is returned, so the
                // caller receives it already placed.
                return global::ServiceStudio.Model.API.V1.ModelExtensions.AtDefaultPosition<T>(global::ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name));
            }
        
            global::BridaNia.Model.IOutputParameter global::BridaNia.Model.Logic.ISystemEvent.CreateOutputParameter(string name, global::BridaNia.Model.IKey key)
            {
                return new global::ServiceStudio.Model.Variables.GenericOutputParameter((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.GenericOutputParameter>)this, ToObjectKey(key), name);
            }

            public sealed partial class Kind : global::ServiceStudio.Model.Flows.AbstractSystemServerActionKind<Kind>
            {
            }

            public sealed override global::ServiceStudio.Model.Flows.AbstractSystemServerActionKind AbstractSystemServerActionKind
            {
                get
                {
                    // Returns the single shared Instance of the kind closed over the nested Kind,
                    // so every OnBeginWebRequest reports the same kind object.
                    return global::ServiceStudio.Model.Flows.AbstractSystemServerActionKind<Kind>.Instance;
                }
            }
        
            public sealed override string Name
            {
                get
                {
                    // The name is fixed rather than stored per instance, so it cannot be renamed.
                    return "OnBeginWebRequest";
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Passing this with its exact static type selects the Visit overload written for
                // OnBeginWebRequest.
                visitor.Visit(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The value returned by OnEnter for this type is passed back to the recursive walk
                // that calls this hook.
                return visitor.OnEnter(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Pairs with CallOnEnterOfVisitor so the recursive visitor sees both entry to and
                // exit from this action.
                visitor.OnExit(this);
            }
        }
    }
}
