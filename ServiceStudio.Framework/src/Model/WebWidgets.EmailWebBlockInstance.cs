/*
 * Models a web block instance placed inside email content, and answers the model's questions about
 * it. It reports which of its child collections can hold nodes of a requested type, either at any
 * depth or as immediate children. It verifies that the referenced source block suits email,
 * dispatches widget visitors, and supplies scope entries and a scope cache. Each public
 * parent-typed constructor funnels into the IParent overload, which runs OnAfterInit under the
 * write lock; the key-only and undo-reader constructors skip that step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using Nodes = ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailWebBlockInstance : WebWidgets.AbstractWebBlockInstance, Interfaces.WebWidgetInterfaces.IEmailWebBlockInstance
        {
            /// <summary>
            /// Matches the generic argument by exact type equality, so a subtype that is not listed
            /// falls through to the final branch. Each listed type yields every collection under
            /// which such a node may appear at any depth. Most types yield only
            /// PlaceholderArgumentsCollectionMetadata, because that collection is the only
            /// widget-bearing one here. The order of yields is the order written.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Argument)) 
                {
                    // An Argument may sit directly in Arguments or deeper inside content placed in
                    // a placeholder argument, so both collections are reported.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomProperty)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(ExtendedProperty)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.ICompositeWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.ICustomObject)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIfWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) 
                {
                    // IIntermediateObject is the widest case: metadata, arguments and reference
                    // parameter arguments can hold it directly, and placeholder content can hold
                    // it at depth, giving four collections.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferableWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferedByName)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IValidationWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWatchable)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferenceParameterArgument)) 
                {
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Button)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.ComboBox)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Container)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.CustomWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.EditRecord)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Image)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.InlineExpression)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Input)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.InputFilename)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Link)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.ListBox)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.ListRecords)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.Placeholder)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.ShowRecord)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.TableRecords)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) yield return PlaceholderArgumentsCollectionMetadata;
                else
                {
                    // An unlisted type yields no collections; the sequence ends empty after this
                    // check on the type runs.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Narrower than GetCollectionsThatMayHaveChildrenOfType: only collections that hold
            /// the type as immediate children are reported. For example, Argument yields just
            /// ArgumentsCollectionMetadata here, while the transitive version also yields
            /// PlaceholderArgumentsCollectionMetadata. Types such as Button are not listed at all,
            /// so they yield nothing here.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Argument)) yield return ArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) 
                {
                    // Unlike the transitive version, placeholder arguments are left out for
                    // IIntermediateObject, because such objects reach them only through nested
                    // content.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions)) yield return ArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferedByName)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement)) 
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWidget)) yield return PlaceholderArgumentsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferenceParameterArgument)) yield return ReferenceParameterArgumentsCollectionMetadata;
                else
                {
                    // As in the transitive version, an unlisted type yields nothing after the type
                    // check.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            
            /// <summary>
            /// Empty static constructor; because one is declared, the runtime does not mark the
            /// type beforefieldinit, so static initialization runs at first use of the type.
            /// </summary>
            [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "The class is partial. It will be later extended with other private constructors.")]
            static EmailWebBlockInstance()
            {
            }

            /// <summary>
            /// Each parent-typed overload only casts the parent to
            /// IParent&lt;AbstractTopLevelWidget&gt; and chains to the main constructor, which
            /// limits at compile time which containers can be passed. The cast is explicit, so a
            /// parent that does not implement the interface throws InvalidCastException at runtime.
            /// </summary>
            public EmailWebBlockInstance(Nodes.AbstractWebContentNode parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.CustomPlaceholderWidget parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.AbstractCell parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.AbstractContainer parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.IfBranch parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.ListRecords parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.Link parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.EmailLink parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.Placeholder parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public EmailWebBlockInstance(WebWidgets.PlaceholderArgument parent, String name) : this((Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// The base constructor attaches the instance to its parent under the given name, and
            /// OnAfterInit then completes setup while the write lock is held. The finally block
            /// releases the lock even if OnAfterInit throws.
            /// </summary>
            public EmailWebBlockInstance(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, String name) : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }


            /// <summary>
            /// Builds the instance from a key alone, without a parent, a name, the write lock or
            /// OnAfterInit.
            /// </summary>
            private EmailWebBlockInstance(BridaNia.ObjectKeys.ObjectKey key) : base(key)

            {
            }

            /// <summary>
            /// Same locked initialization as the public main constructor, but with an explicit
            /// object key for callers that must control identity.
            /// </summary>
            [ModelAPIConstructor]
            internal EmailWebBlockInstance(Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, String name) : base(parent, key, name)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }


            /// <summary>
            /// Base verification runs first, so its messages come before the email-specific ones.
            /// With no SourceWebBlock set, nothing more is checked. Otherwise, each of the two
            /// conditions adds its own message, so a block that both calls a notify widget and
            /// contains invalid email widgets produces two messages. Each message carries the
            /// owner's name and the source block's name.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if(SourceWebBlock != null)
                {
                    if(SourceWebBlock.CallsNotifyWidget)
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidWebBlockInEmail_OnNotify, Owner.AsAbstractObject.Name, SourceWebBlock.AsAbstractObject.Name));
                    }
                    if (SourceWebBlock.ContainsInvalidEmailWidgets)
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidWebBlockInEmail_Widgets, Owner.AsAbstractObject.Name, SourceWebBlock.AsAbstractObject.Name));
                    }
                }
            }

            /// <summary>
            /// Lists five collections in a fixed order. TextResourcesCollectionMetadata appears
            /// here but in neither type query above, so no requested type is ever routed to it.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Double dispatch: overload resolution picks the visitor's Visit overload for
            /// EmailWebBlockInstance, not a more general one.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Routes the recursive visitor's enter hook to its EmailWebBlockInstance overload; the
            /// returned VisitorResult passes back to the caller unchanged.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor for the exit hook.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Always returns the shared empty string array, so callers get no CSS classes and no
            /// allocation occurs.
            /// </summary>
            public override string[] CssClasses { get { return EmptyArray<String>.Instance; } }

            /// <summary>
            /// Context and the property being edited are ignored: the instance stays out of scope
            /// exactly while its Name is empty.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Every call builds a new scope entry that wraps this instance together with the given
            /// parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EmailWebBlockInstanceScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies an email-specific cache for top-level scope entries in place of the base
            /// implementation.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EmailWebBlockInstanceScopeCache(this);
            }

            /// <summary>
            /// Rebuilds the instance from an undo reader; neither the write lock nor OnAfterInit is
            /// used here.
            /// </summary>
            public EmailWebBlockInstance(IUndoDeserializer reader) : base(reader)
            {

            }
        }
    }
}
