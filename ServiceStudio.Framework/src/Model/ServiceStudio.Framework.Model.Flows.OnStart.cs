/*
 * Exposes the start callback flow through the external callback interface. Explicit
 * implementations wrap local variables and metadata as live sequences, filter nodes down to action
 * nodes, and turn create calls into model objects whose parent is this flow. Translation calls
 * convert or forward their arguments to the flow's own translation methods. CreateStandardNodes
 * delegates to CreateStandardNodesWithException. The visitor methods pass this object, typed as
 * OnStart, to the visitor.
 */
using ServiceStudio.Scope;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using C5;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Theme;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnStart: Flows.AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
                /// <summary>
                /// Gives a live view through the callback interface: the delegate reads
                /// LocalVariables each time it is enumerated, and elements are passed through
                /// unchanged.
                /// </summary>
                BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables
                {
                    get {
                        return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => {
                            // The lambda runs again on every enumeration, so variables added or
                            // removed later show up without a new wrapper.
                            return this.LocalVariables;
                        }, c => {
                            // The identity projection compiles because LocalVariable converts to
                            // ILocalVariable implicitly, so the wrapped items are passed through
                            // as they are.
                            return c;
                        });
                    }
                }
                
                BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata
                {
                    get {
                        return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => {
                            // As with the local variables, the metadata is re-read on every
                            // enumeration and passed through as it is.
                            return this.Metadata;
                        }, c => {
                            return c;
                        });
                    }
                }
                
                /// <summary>
                /// Only nodes that implement the action node interface are returned; other nodes
                /// are left out.
                /// </summary>
                System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes
                {
                    get {
                        return this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
                    }
                }
                
                System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources
                {
                    get {
                        // Yields an empty sequence instead of null when there is no resource
                        // holder or its list is null.
                        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                        if(resources == null)
                        {
                            resources = System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                        }
                        return resources;
                    }
                }
                
                BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
                {
                    // The new variable gets this flow as its parent. The interface key is
                    // converted to the model's object key before it is used.
                    return new Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
                }
                
                T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy)
                {
                    // Metadata is created with a null key, and managedBy is passed on as the extra
                    // constructor argument.
                    return ModelFactory.Create<T>(this, null, name, new object[]{managedBy});
                }
                
                T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
                {
                    // New nodes are put at the default position once created.
                    return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
                }
                
                void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
                {
                    // The model culture is turned into a CultureInfo before it is stored.
                    this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
                }
                
                void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
                {
                    // The behavior is stored under the same id, with no conversion, unlike the
                    // culture in the method above.
                    this.CreateOrUpdateTranslationBehavior(id, behavior);
                }
                
            public override void CreateStandardNodes()
            {
                this.CreateStandardNodesWithException();
            }
            
            public sealed override Flows.AbstractActivityCallbackKind AbstractActivityCallbackKind
            {
                get {
                    // The kind comes from the generic holder for Flows.OnStart.Kind, not from a
                    // value stored on the object.
                    return Flows.AbstractActivityCallbackKind<Flows.OnStart.Kind>.Instance;
                }
            }
            
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // Because this is typed as OnStart here, overload resolution picks the most
                // specific Visit overload for OnStart at compile time.
                visitor.Visit(this);
            }
            
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The result of the visitor's OnEnter is returned to the caller. OnExit below is
                // the matching call when the walk leaves this flow.
                return visitor.OnEnter(this);
            }
            
            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
