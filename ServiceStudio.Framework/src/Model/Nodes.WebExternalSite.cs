/*
 * Lists the child collections of a web external site node through two enumerators that yield
 * collection metadata one step at a time. ChildCollectionsEnumerator yields all four child
 * collections in a fixed order. CollectionsOfTypeEnumerator<Type> yields only the collections
 * picked for its type argument. Both are state machines: an integer state chooses what MoveNext
 * does next, and current holds the last yielded metadata. GetEnumerator hands out either the same
 * object or a new one starting at state 0, and since Reset is not offered, restarting means
 * calling GetEnumerator again.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Variables;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;

    public static partial class Nodes
    {
        public sealed partial class WebExternalSite : AbstractNode, BridaNia.Model.UI.Web.IExternalSite, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            internal sealed partial class ChildCollectionsEnumerator : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable
            {
                /// <summary>
                /// Stores the starting state and the thread that built the instance, which
                /// GetEnumerator compares later to decide whether this object may serve as its own
                /// enumerator. State 0 starts yielding at once, while with -2 MoveNext returns
                /// false until GetEnumerator sets the state to 0.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                public ChildCollectionsEnumerator(int initialState)
                {
                    state = initialState;
                    initialThreadId = System.Environment.CurrentManagedThreadId;
                }

                /// <summary>
                /// Setting -2 sends later MoveNext calls to the default branch, which returns
                /// false. It also lets a later GetEnumerator call on the creating thread reuse this
                /// object from state 0.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                void System.IDisposable.Dispose()
                {
                    state = -2;
                }

                /// <summary>
                /// Each call does one step: states 0 to 3 yield the text resources, input
                /// parameters, metadata and links collections in that order, each moving to the
                /// next state. State -1 is written before each step's work, so that value is what
                /// the machine holds while a step runs and after the end. Example: a new enumerator
                /// returns true four times, and on the fifth call state 4 returns false.
                /// </summary>
                bool System.Collections.IEnumerator.MoveNext()
                {
                    switch (state)
                    {
                        default:
                            return false;
                        case 0:
                            state = -1;
                            current = AbstractObject.TextResourcesCollectionMetadata;
                            state = 1;
                            return true;
                        case 1:
                            state = -1;
                            current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                            state = 2;
                            return true;
                        case 2:
                            state = -1;
                            current = Nodes.WebExternalSite.MetadataCollectionMetadata;
                            state = 3;
                            return true;
                        case 3:
                            state = -1;
                            current = AbstractNode.LinksCollectionMetadata;
                            state = 4;
                            return true;
                        // Final step: all four collections are done, and state -1 makes every
                        // later call return false through the default branch.
                        case 4:
                            state = -1;
                            break;
                    }
                    return false;
                }

                /// <summary>
                /// Returns the metadata stored by the last MoveNext that returned true; after the
                /// end it still holds the links collection.
                /// </summary>
                CollectionMetadata System.Collections.Generic.IEnumerator<CollectionMetadata>.Current
                {
                    [System.Diagnostics.DebuggerHidden]
                    get
                    {
                        return current;
                    }
                }

                /// <summary>
                /// Restarting in place is not possible; a caller that needs the sequence again must
                /// call GetEnumerator.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                void System.Collections.IEnumerator.Reset()
                {
                    throw new System.NotSupportedException();
                }

                object System.Collections.IEnumerator.Current
                {
                    [System.Diagnostics.DebuggerHidden]
                    get
                    {
                        return current;
                    }
                }

                /// <summary>
                /// Reuses this object, reset to state 0, only when its state is -2 and the call
                /// comes from the thread that built it. Otherwise it returns a new instance
                /// starting at 0, so two loops over one enumerable, or loops on other threads,
                /// never share a state.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                System.Collections.Generic.IEnumerator<CollectionMetadata> System.Collections.Generic.IEnumerable<CollectionMetadata>.GetEnumerator()
                {
                    Nodes.WebExternalSite.ChildCollectionsEnumerator enumerator;
                    if (state == -2 && initialThreadId == System.Environment.CurrentManagedThreadId)
                    {
                        state = 0;
                        enumerator = this;
                    }
                    else
                    {
                        enumerator = new Nodes.WebExternalSite.ChildCollectionsEnumerator(0);
                    }

                    return enumerator;
                }

                /// <summary>
                /// Forwards to the generic GetEnumerator, so both forms follow the same reuse rule.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)this).GetEnumerator();
                }
            }

            internal sealed partial class CollectionsOfTypeEnumerator<Type> : System.Collections.Generic.IEnumerable<CollectionMetadata>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<CollectionMetadata>, System.Collections.IEnumerator, System.IDisposable
            {
                /// <summary>
                /// Yields the collections picked for the generic argument Type, chosen in state 0
                /// by exact typeof equality. A type matches only if it is listed itself; a subclass
                /// or an unlisted interface matches no branch. Most listed types yield only the
                /// input parameters collection. IIntermediateObject yields the metadata collection,
                /// and IObjectWithMetadata yields two collections. After a yield, the branch's own
                /// state (1 to 16) ends the sequence on the next call.
                /// </summary>
                [System.Diagnostics.DebuggerNonUserCode]
                bool System.Collections.IEnumerator.MoveNext()
                {
                    switch (state)
                    {
                        default:
                            return false;
                        case 0:
                            state = -1;
                            // Type is the generic parameter, not System.Type, so typeof(Type) is
                            // this instance's type argument. For example,
                            // CollectionsOfTypeEnumerator<AbstractVariable> takes this first
                            // branch and yields the input parameters collection once.
                            if (typeof(Type) == typeof(AbstractVariable))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 1;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 2;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 3;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                            {
                                // The only branch that yields the metadata collection rather than
                                // input parameters or links.
                                current = Nodes.WebExternalSite.MetadataCollectionMetadata;
                                state = 4;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 5;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 6;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                            {
                                // IObjectWithMetadata yields two collections: links here, then
                                // input parameters when state 7 resumes. Example: MoveNext returns
                                // true twice, then false.
                                current = AbstractNode.LinksCollectionMetadata;
                                state = 7;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 9;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 10;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 11;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 12;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 13;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 14;
                                return true;
                            }
                            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 15;
                                return true;
                            }
                            else if (typeof(Type) == typeof(AbstractInputParameter))
                            {
                                current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                                state = 16;
                                return true;
                            }
                            
                            // Reached only when no listed type matched: nothing is yielded, and
                            // after this check runs on the unmatched type, MoveNext returns false.
                            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                            break;
                        // States 1 to 6 and 8 to 16 are reached on the call after a single yield,
                        // and each ends the sequence by setting -1 and returning false.
                        case 1:
                            state = -1;
                            break;
                        case 2:
                            state = -1;
                            break;
                        case 3:
                            state = -1;
                            break;
                        case 4:
                            state = -1;
                            break;
                        case 5:
                            state = -1;
                            break;
                        case 6:
                            state = -1;
                            break;
                        case 7:
                            // Second yield for IObjectWithMetadata; moving to 8 makes the
                            // following call end the sequence.
                            state = -1;
                            current = Nodes.WebExternalSite.InputParametersCollectionMetadata;
                            state = 8;
                            return true;
                        case 8:
                            state = -1;
                            break;
                        case 9:
                            state = -1;
                            break;
                        case 10:
                            state = -1;
                            break;
                        case 11:
                            state = -1;
                            break;
                        case 12:
                            state = -1;
                            break;
                        case 13:
                            state = -1;
                            break;
                        case 14:
                            state = -1;
                            break;
                        case 15:
                            state = -1;
                            break;
                        case 16:
                            state = -1;
                            break;
                    }
                    return false;
                }

                /// <summary>
                /// Holds the collection yielded by the last MoveNext that returned true.
                /// </summary>
                CollectionMetadata System.Collections.Generic.IEnumerator<CollectionMetadata>.Current
                {
                    [System.Diagnostics.DebuggerHidden]
                    get
                    {
                        return current;
                    }
                }

                /// <summary>
                /// As in ChildCollectionsEnumerator, callers restart through GetEnumerator rather
                /// than Reset.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                void System.Collections.IEnumerator.Reset()
                {
                    throw new System.NotSupportedException();
                }

                object System.Collections.IEnumerator.Current
                {
                    [System.Diagnostics.DebuggerHidden]
                    get
                    {
                        return current;
                    }
                }

                /// <summary>
                /// Same reuse rule as ChildCollectionsEnumerator: the object becomes its own
                /// enumerator only from state -2 on its creating thread. Otherwise a new instance
                /// is built with state 0 for the same type argument.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                System.Collections.Generic.IEnumerator<CollectionMetadata> System.Collections.Generic.IEnumerable<CollectionMetadata>.GetEnumerator()
                {
                    Nodes.WebExternalSite.CollectionsOfTypeEnumerator<Type> enumerator;
                    if (state == -2 && initialThreadId == System.Environment.CurrentManagedThreadId)
                    {
                        state = 0;
                        enumerator = this;
                    }
                    else
                    {
                        enumerator = new Nodes.WebExternalSite.CollectionsOfTypeEnumerator<Type>(0);
                    }

                    return enumerator;
                }

                /// <summary>
                /// Forwards to the generic form, so the reuse rule applies to non-generic callers
                /// too.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.Generic.IEnumerable<CollectionMetadata>)this).GetEnumerator();
                }
            }
        }
    }
}
