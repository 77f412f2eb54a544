/*
 * Defines the model node that calls an action from a flow, with two properties of its own: an
 * animation effect and a nullable server request timeout. A static constructor builds the field
 * accessors, metadata and property descriptors that the serialization, merge and property grid
 * members share. Both properties go through binary undo serialization, XML load and save, and
 * merge. IsAjaxRefresh decides whether the call is a list append, insert or remove that refreshes
 * a record list widget over AJAX. That result controls whether the animation effect is shown,
 * which icon is used, and whether RefreshState turns the effect off. Verification adds messages
 * about login actions, entity actions used client-side, and server actions on anonymous screens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        #pragma warning disable RCS1168 // Make field read-only.
        public sealed partial class ExecuteAction : AbstractExecuteAction, 
            IImportTarget, IDropTarget, IPasteTarget,
            PluginAPI.Commands.ICustomCommandTarget

        {
            /// <summary>
            /// These four accessors read and write the backing fields directly, without going
            /// through the AnimationEffect and Timeout properties; the static constructor assigns
            /// them.
            /// </summary>
            private static readonly Func<ExecuteAction, ExecuteActionAnimationEffectType> _animationEffectGetter;
            private static readonly Func<ExecuteAction, int?> _timeoutGetter;
            private static readonly Action<ExecuteAction, ExecuteActionAnimationEffectType> _animationEffectSetter;
            private static readonly Action<ExecuteAction, int?> _timeoutSetter;
            /// <summary>
            /// Assigned in the static constructor, unlike AnimationEffectPropertyMetadata, which
            /// uses a field initializer.
            /// </summary>
            public static readonly PropertyMetadata TimeoutPropertyMetadata;
            public static readonly EnumPropertyDescriptor<ExecuteAction, ExecuteActionAnimationEffectType> AnimationEffectPropertyDescriptor;
            public static readonly NullableIntegerPropertyDescriptor<ExecuteAction> TimeoutPropertyDescriptor;
            /// <summary>
            /// These three lists are static, so every ExecuteAction shares them; each is built
            /// lazily the first time its property is read.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Members from AbstractObject

            // Overrides to have strongly typed collections, so tasks can depend on its type.
            // This avoids running this node's tasks before computing the child collections.
            // ------------------------------------------------------------------------------
            [DebuggerNonUserCode]
            [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Each branch names the collections that can hold children of the requested type
                // directly, then stops with yield break so no later branch runs; for example,
                // IIntermediateObject yields Arguments and then Metadata.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }

                // A type that matches no branch yields no collections from this method; the type
                // is only passed to CheckIfTypeIsInTypesForESpaceElementSelector.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Lists all four child collections in a fixed order: text resources,
                    // arguments, metadata, links.
                    yield return TextResourcesCollectionMetadata;

                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;

                    yield return LinksCollectionMetadata;
                }
            }
            #endregion Members from Abstract Object

            #region Serialization

            /// <summary>
            /// Off is the default, and SavePropertyAttributes compares against this default when
            /// deciding whether to write the value.
            /// </summary>
            public ExecuteActionAnimationEffectType AnimationEffectDefaultValue => ExecuteActionAnimationEffectType.Off;

            public static readonly PropertyMetadata AnimationEffectPropertyMetadata = 
                new PropertyMetadata(nameof(AnimationEffect), nameof(AnimationEffect), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            static ExecuteAction()
            {
                _animationEffectGetter = obj => obj._animationEffect;
                _animationEffectSetter = (obj, val) => obj._animationEffect = val;
                _timeoutGetter = obj => obj._timeout;
                _timeoutSetter = (obj, val) => obj._timeout = val;

                TimeoutPropertyMetadata = new PropertyMetadata("Timeout", "Timeout", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // The AnimationEffect descriptor reads its default through
                // AnimationEffectDefaultValue, and its getter and setter go through the public
                // AnimationEffect property.
                AnimationEffectPropertyDescriptor = new EnumPropertyDescriptor<ExecuteAction, ExecuteActionAnimationEffectType>(
                    new PropertyDescriptorInfo(PropertyType.AnimationEffect, "AnimationEffect", "Animation Effect", null, null, false, false, false, true, true, false, false,
                        obj => ((ExecuteAction)obj).AnimationEffectDefaultValue, null),
                    o => AnimationEffectPropertyMetadata,
                    obj => obj.AnimationEffect,
                    (obj, val) => obj.AnimationEffect = val);

                // The Timeout descriptor's default is null, which stands for the module default
                // timeout as GetStringRepresentationOverrideForProperty shows it.
                TimeoutPropertyDescriptor = new NullableIntegerPropertyDescriptor<ExecuteAction>(
                    new PropertyDescriptorInfo(PropertyType.Integer, "Timeout", "Server Request Timeout", null, null, false, false, false, true, true, true, false,
                        obj => null, null),
                    o => TimeoutPropertyMetadata,
                    obj => obj.Timeout,
                    (obj, val) => obj.Timeout = val);
            }
            // These methods will be called in the default constructors.
            private void InitializeDefaultValues()
            {
                if (AnimationEffect == ExecuteActionAnimationEffectType.Off)
                {
                    AnimationEffect = AnimationEffectDefaultValue;
                }
            }

            public ExecuteAction(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public ExecuteAction(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            public ExecuteAction(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            
            public ExecuteAction(IParent<AbstractNode> parent, string name) : base(parent, name)
            {
                // Both initialization steps run under the object's write lock; the finally block
                // releases the lock even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// This constructor takes only a key and runs neither InitializeDefaultValues nor
            /// OnAfterInit.
            /// </summary>
            private ExecuteAction(ObjectKey key) : base(key) { }


            [ModelAPIConstructor]
            internal ExecuteAction(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Reads the animation effect first and then the timeout, the same order that Serialize
            /// writes them; changing either order alone would make the reader assign values to the
            /// wrong fields.
            /// </summary>
            public ExecuteAction(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _animationEffect);
                reader.Read(out _timeout);
            }
            
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // Each field is written only when the writer asks for that metadata; the base
                // class writes its data first.
                if (writer.ShouldSerialize(AnimationEffectPropertyMetadata)) writer.Write(_animationEffect);
                if (writer.ShouldSerialize(TimeoutPropertyMetadata)) writer.Write(_timeout);
            }
            
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Loads both fields straight into their backing fields, so no property update
                // events are raised during loading.
                _animationEffect = loader.GetEnum<ExecuteActionAnimationEffectType>(AnimationEffectPropertyMetadata);
                _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // Only save properties that are different from their default values
                // ------------------------------------------------------------------
                if (saver.ShouldSave(this, AnimationEffectPropertyMetadata)) saver.AddAttribute(AnimationEffectPropertyMetadata, _animationEffect);
                if (saver.ShouldSave(this, TimeoutPropertyMetadata)) saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
            }
            
            #endregion Serialization

            #region Model Property Getters/Setters

            #endregion Model Property Getters/Setters

            #region Verify

            /// <summary>
            /// Raises a property update only for properties that the merge actually set, after the
            /// base class has handled its own properties.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(AnimationEffectPropertyMetadata)) OnPropertyUpdate(AnimationEffectPropertyMetadata);
                if (wasSet(TimeoutPropertyMetadata)) OnPropertyUpdate(TimeoutPropertyMetadata);
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The matched foreign object is cast to ExecuteAction because a match always pairs
                // nodes of the same type here.
                var foreignObject = (ExecuteAction)Match.ForeignObject;

                // A skipped property is recorded in skippedProperties and keeps its local value;
                // otherwise the foreign value is applied with SetReason.Merge.
                if (Match.SkipProperty(AnimationEffectPropertyMetadata)) skippedProperties.Add(AnimationEffectPropertyMetadata);
                else SetAnimationEffect(foreignObject.AnimationEffect, SetReason.Merge);

                if (Match.SkipProperty(TimeoutPropertyMetadata)) skippedProperties.Add(TimeoutPropertyMetadata);
                else SetTimeout(foreignObject.Timeout, SetReason.Merge);
            }

            #endregion Verify

            /// <summary>
            /// Subclasses that return true must be declared explicitly one by one.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) => false;

            /// <summary>
            /// Entry representing the node as it is available in scope.
            /// Tip: Visually inspect how nodes are exposed in scope and override the default policy if necessary
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
                => new ExecuteActionScopeEntry(parent, context, this);

            /// <summary>
            /// Scope lookups at the top level go through an ExecuteActionScopeCache built for this
            /// node.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ExecuteActionScopeCache(this);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The order here is AnimationEffect, Timeout, Action; PropertyCollection
                    // places these after the inherited Name descriptor before
                    // CustomizePropertiesOrder runs.
                    specificProperties ??= [AnimationEffectPropertyDescriptor, TimeoutPropertyDescriptor, ActionPropertyDescriptor];

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object because the lists are static and shared by all
                    // instances; the full list is built once and then returned to every caller.
                    lock (typeof(ExecuteAction))
                    {
                        inheritedProperties ??= [NamePropertyDescriptor];

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            protected override AbstractObjectKind GetKindForNewActionToCreate() => Flows.UserAction.Kind.Instance;
            
            /// <summary>
            /// Public form for callers that need only the true or false result and not the list
            /// widget.
            /// </summary>
            public bool IsAjaxRefresh()
            {
                return IsAjaxRefresh(out _);
            }

            internal bool IsAjaxRefreshFor(IRecordListCompositeWidget list)
            {
                // True only when this call is an AJAX list refresh and the widget it targets is
                // the same object as list.
                return IsAjaxRefresh(out var theList) && theList == list;
            }

            /// <summary>
            /// Runs a series of checks and returns false at the first one that fails, with list set
            /// to null. Example: a ListAppend call inside a WebScreenAction, where the parent is
            /// the target of an AJAX widget event and the first argument is MyTable.List with
            /// MyTable a record list widget, returns true and gives list = MyTable.
            /// </summary>
            bool IsAjaxRefresh(out IRecordListCompositeWidget list)
            {
                if (Action == null)
                {
                    list = null;
                    return false;
                }

                if (Parent is not Flows.WebScreenAction)
                {
                    list = null;
                    return false;
                }

                // The action must be a reference action from a service-center reference whose
                // original key is ListAppend, ListInsert or ListRemove.
                if (Action is not AbstractReferenceAction action || !action.ParentReference.IsServiceCenterReference 
                    || !action.OriginalKey.IsOneOf(FixedKeys.ListAppend, FixedKeys.ListInsert,FixedKeys.ListRemove))
                {
                    list = null;
                    return false;
                }

                // The parent screen action must be referred to by at least one built-in web widget
                // event whose IsAjax flag is set.
                if (!Parent.AsAbstractObject.ReferersOfType<AbstractBuiltinWebWidgetEvent>().Any(webWidgetEvent => webWidgetEvent.IsAjax))
                {
                    list = null;
                    return false;
                }

                // The first input parameter of the action is taken as the list argument, and its
                // value expression on this node is inspected.
                Argument parameterValue = (Argument)ArgumentUtils.GetCorrespondingArgument(this, (IInputParameter)Action.InputParameters.First());
                
                if (parameterValue.Value == null)
                {
                    list = null;
                    return false;
                }

                if (parameterValue.Value.RootExpressionElement is not CompoundIdentifier compoundIdentifer)
                {
                    list = null;
                    return false;
                }

                // From this point list holds the widget, so each later failure resets it to null
                // before returning false.
                list = compoundIdentifer.ReferedObject as IRecordListCompositeWidget;

                if (list == null)
                {
                    return false;
                }
                
                if (compoundIdentifer.Rest.Reference is not ExpressionElementReferenceByName expressionElementRef)
                {
                    list = null;
                    return false;
                }
                
                // The rest of the identifier must be the name List, so MyTable.List passes, while
                // MyTable.Current or the bare MyTable does not.
                if (expressionElementRef.DisplayValue != "List")
                {
                    list = null;
                    return false;
                }

                return true;
            }

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                // The animation effect is shown only for AJAX list refreshes, and the timeout only
                // when IsInsideScreenOrClientSideContext is true; all other properties follow the
                // base rules.
                if (prop == AnimationEffectPropertyDescriptor)
                {
                    return IsAjaxRefresh(out _);
                }
                if (prop == TimeoutPropertyDescriptor)
                {
                    return this.IsInsideScreenOrClientSideContext();
                }

                return base.PropertyIsUserVisible(prop);
            }

            /// <summary>
            /// AJAX refresh calls get their own icon, so IsAjaxRefresh runs each time the icon is
            /// read.
            /// </summary>
            public override Icon Icon => IsAjaxRefresh(out _) ? ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ActionWithAjaxRefresh.ico") : base.Icon;

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // Runs only when the called action changed. The timeout is cleared unless the
                // change came from a merge, and the animation effect is set back to Off once the
                // call is no longer an AJAX refresh.
                if (wasSet(ActionPropertyMetadata))
                {
                    if (reason != RefreshReason.MergedObject)
                    {
                        Timeout = null;
                    }
                    
                    if (AnimationEffect != ExecuteActionAnimationEffectType.Off && !IsAjaxRefresh(out _))
                    {
                        // Equivalent to AnimationEffect = None (which is same as Off) but only run it if the GUI already handled it
                        AnimationEffect = ExecuteActionAnimationEffectType.Off;
                    }
                }
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // The login security message applies only outside LifeTime and cloud components,
                // only when an action is set, and only when this module is not itself a user
                // provider but names one; its text uses the provider's name.
                if (!Constants.IsLifeTimeComponent(OwnerESpace.Key) && !Constants.IsCloudComponent(OwnerESpace.Key) && Action != null && !OwnerESpace.IsUserProvider && OwnerESpace.UserProviderESpaceKey != null)
                {
                    if (Action is AbstractReferenceAction referenceAction)
                    {
                        if (referenceAction.OriginalKey == FixedKeys.LoginPassword || referenceAction.OriginalKey == FixedKeys.Login)
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.LoginSecurity, OwnerESpace.UserProviderESpaceName));
                        }
                    }
                }

                // An entity action on an entity that is not a client entity gets a message when
                // the calling flow is inside client-side logic.
                if (Action is AbstractEntityAction entityAction && !entityAction.Parent.IsClientEntity)
                {
                    if (Parent is Flows.AbstractActionFlow flow)
                    {
                        if (flow.IsInsideClientSide)
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.EntityActionClientSide));
                        }
                    }
                }

                // A user action or reference action whose display name contains login or logout,
                // in any case, is exempt; for example, DoLogout is exempt, but a server action
                // called GetOrders on an anonymous screen gets the message.
                string[] keyWords = ["login", "logout"];
                if (Action is Flows.UserAction or ReferenceAction
                    && !keyWords.Any(keyword => Action.SafeDisplayName().ContainsIgnoreCase(keyword))
                    && IsInsideAnonymousScreen(this))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.ServerActionInAnonymousScreen));
                }
            }

            /// <summary>
            /// Looks at this node and its ancestors for the nearest WebScreen and returns true if
            /// any of that screen's permissions has an anonymous role; without a screen the result
            /// is false.
            /// </summary>
            static bool IsInsideAnonymousScreen(ExecuteAction input)
            {
                var screen = input.FindParentOrSelf<NRNodes.WebScreen>();

                if (screen != null)
                {
                    return screen.Permissions.Any(perm => perm.Role.IsAnonymous);
                }

                return false;
            }

            #region IShowText

            public override string GetStringRepresentationOverrideForProperty(PropertyDescriptor property)
            {
                if (property == TimeoutPropertyDescriptor)
                {
                    // A null timeout is shown as text saying the module default applies; a set
                    // timeout falls through to the base representation.
                    if (!Timeout.HasValue)
                    {
                        return "(Module Default Timeout)";
                    }
                }

                return base.GetStringRepresentationOverrideForProperty(property);
            }
            
            #endregion

            #region ICustomCommand


            #endregion
        }
        #pragma warning restore RCS1168 // Make field read-only.
    }
}
