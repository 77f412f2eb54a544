/*
 * Defines how user script actions are described to the model and how their contents are exposed to
 * expression scopes. The nested Kind supplies the tag, display name, icon, property and
 * child-collection metadata. It also creates actions when loading or merging, and builds a new
 * action from an execute node or from one of its callbacks. The scope cache gathers the action's
 * input parameters, output parameters and local variables as scope entries. The scope entry
 * presents the action itself and passes type and function lookups to a lazily built helper, which
 * it exposes only when the action is a function.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Linq;

    using Scope;
    using Expressions;
    using Interfaces;
    using Presenter;
    using PropertyDescriptors;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;

    public static partial class ScriptFlows
    {
        public sealed partial class UserScriptAction : AbstractScriptActionFlow, IObjectWithWritableName,
            IObjectWithModelFolder
        {
            public sealed partial class Kind : AbstractScriptActionFlowKind<Kind>
            {
                /// <summary>
                /// Loaded once for the type and shared by every action of this kind through the
                /// Icon property.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

                public override string TagName
                {
                    get { return "ScriptFlows.UserScriptAction"; }
                }

                public override string DisplayName
                {
                    get { return "Script Action"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging both create the same bare action from the key; neither path
                /// sets a name or adds nodes here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new UserScriptAction(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new UserScriptAction(key);
                }

                protected override string ESpaceTreeFolder
                {
                    get { return "Script Actions"; }
                }

                /// <summary>
                /// Script actions are allowed only directly under an eSpace, and only if the base
                /// rules also accept that parent; any other parent kind is refused.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }

                public override bool SupportsValidations
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.ScriptFlows_UserScriptAction; }
                }

                /// <summary>
                /// Seven editable properties, produced anew each time the sequence is enumerated;
                /// the read-only sessions entry comes from the shared flow metadata, and the rest
                /// come from this action type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.NamePropertyDescriptor, UserScriptAction.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.DescriptionPropertyDescriptor, UserScriptAction.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.IsFunctionPropertyDescriptor, UserScriptAction.IsFunctionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.ImagePropertyDescriptor, UserScriptAction.ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.HasValidationsPropertyDescriptor, UserScriptAction.HasValidationsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserScriptAction.FolderPropertyDescriptor, UserScriptAction.FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it
                /// directly.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// The first three collections are the generic flow ones (nodes shown and not shown
                /// in the tree, and metadata); the last three hold the action's parameters and
                /// locals, which the scope cache below also reads.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return UserScriptAction.InputParametersCollectionMetadata;
                        yield return UserScriptAction.OutputParametersCollectionMetadata;
                        yield return UserScriptAction.LocalVariablesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Builds a new action to back either an execute-script-action node or one of its
                /// callbacks; a callback is resolved to its parent execute node, so both cases
                /// share the same naming and owner eSpace.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, IPresenter targetPresenter)
                {
                    ScriptNodes.ExecuteScriptAction executeNode;
                    var callback = referer as ScriptActionCallback;
                    if (callback != null)
                    {
                        executeNode = callback.Parent;
                    }
                    else
                    {
                        // Any referer that is not a callback must be the execute node itself; a
                        // referer of another type makes this cast throw InvalidCastException.
                        executeNode = (ScriptNodes.ExecuteScriptAction)referer;
                    }

                    // A node whose name still starts with its kind's fixed display name gives no
                    // useful name, so null is used; e.g. if that fixed name is "Foo", a node named
                    // "Foo2" yields null, while a node named "Orders" keeps "Orders".
                    string name = executeNode.Name.StartsWith(StringUtils.FixName(executeNode.AbstractObjectKind.DisplayName, HasExtendedName)) ? null : executeNode.Name;
                    // For a callback, the predicate name is appended: with predicate name "P", a
                    // null or empty name becomes "P", and "Orders" becomes "Orders_P".
                    if (callback != null)
                    {
                        if (StringUtils.IsEmpty(name))
                        {
                            name = executeNode.ScriptAction.CallbackPredicateName;
                        }
                        else
                        {
                            name = name + "_" + executeNode.ScriptAction.CallbackPredicateName;
                        }
                    }

                    var action = new UserScriptAction(executeNode.OwnerESpace, name);
                    // Callback actions get the shape of a predicate: one input parameter and one
                    // Boolean output, both named by the called script action and created with the
                    // new action as their owner.
                    if (callback != null)
                    {
                        var inputParameter = new Variables.GenericInputParameter(action, executeNode.ScriptAction.CallbackPredicateInputName);
                        // When no required type is known, the input parameter keeps whatever type
                        // its constructor gave it.
                        RequiredTypes requiredTypes = callback.GetRequiredTypeForFirstInputParameter();
                        if (requiredTypes != null)
                        {
                            inputParameter.Type = requiredTypes.SingleType.Type;
                        }

                        var outputParameter = new Variables.GenericOutputParameter(action, executeNode.ScriptAction.CallbackPredicateOutputName);
                        outputParameter.Type = BasicTypes.GetBooleanType(executeNode.OwnerESpace);
                    }

                    // Runs last, after the name and any callback parameters are set, for both
                    // plain and callback actions.
                    action.CreateStandardNodes();
                    return action;
                }
            }

            #region Private

            /// <summary>
            /// Fills the scope with what an action body can reference, on top of the entries
            /// supplied by the base flow cache.
            /// </summary>
            private class UserScriptActionScopeCache : AbstractScriptActionFlowScopeCache
            {
                private UserScriptAction Owner
                {
                    get { return (UserScriptAction)owner; }
                }

                public UserScriptActionScopeCache(UserScriptAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                    // Each collection is checked separately, so AvoidEntry can suppress inputs,
                    // outputs or locals independently; every object in a collection that is not
                    // avoided is added.
                    if (!AvoidEntry(UserScriptAction.InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(UserScriptAction.OutputParametersCollectionMetadata))
                    {
                        Owner.OutputParameters.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(UserScriptAction.LocalVariablesCollectionMetadata))
                    {
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }
                }
            }

            /// <summary>
            /// Represents the action itself when it appears in a scope, under the "User Script
            /// Functions" folder.
            /// </summary>
            private class UserScriptActionScopeEntry : AbstractScriptActionFlowScopeEntry
            {
                private FunctionScopeEntryHelper helper;

                private UserScriptAction Owner
                {
                    get { return (UserScriptAction)OwnerObject; }
                }

                public UserScriptActionScopeEntry(ScopeEntry parent, AbstractObject context, UserScriptAction owner) : base(parent, context, owner)
                {
                }

                public override string ScopeTreeFolder
                {
                    get { return "User Script Functions"; }
                }

                /// <summary>
                /// Created on first access from this entry, the owner and the context, then reused
                /// by Type and FunctionScopeEntry; the field stays null until then.
                /// </summary>
                private FunctionScopeEntryHelper Helper
                {
                    get
                    {
                        if (helper == null)
                        {
                            helper = new FunctionScopeEntryHelper(this, Owner, context);
                        }
                        return helper;
                    }
                }

                public override Icon Icon
                {
                    get { return Owner.Icon; }
                }

                public override AbstractType Type
                {
                    // The helper works out the type from the IsFunction flag and the owning
                    // action.
                    get { return Helper.GetType(Owner.IsFunction, Owner); }
                }

                public override IFunctionScopeEntry FunctionScopeEntry
                {
                    get
                    {
                        // Actions not marked as functions return null here, while functions return
                        // the same helper instance that Type uses.
                        if (!Owner.IsFunction)
                        {
                            return null;
                        }
                        return Helper;
                    }
                }
            }
            #endregion
        }
    }
}
