/*
 * Tells the model which child collections a web block instance has, and keeps its OnNotify event
 * and custom event handlers wired into the model's change and undo flow. Two generic lookups map a
 * requested child type, by exact type equality, to the metadata of the collections that may hold
 * it. ChildCollections, AcceptsKindInCollection, TryGetChildCollection and ChildCollectionIsEmpty
 * switch on CollectionIndex: they handle OnNotify and CustomEventHandlers here and pass every
 * other index to the base class. OnNotify is a single nullable slot shown to callers as a one-item
 * sequence, and its add, remove and update calls come through the IParent interface. That
 * interface wraps the field change in the owner's scope-cache update and then raises collection
 * notifications, while the property setters record an undo field change before writing.
 */
using static global::ServiceStudio.Model.WebWidgets;
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.Json;

    using C5;

    using Common;

    using DragDrop;

    using HtmlModel;



    using Interfaces;
    using static Interfaces.WebWidgetInterfaces;


    using Model;

    using BridaNia.Model.Implementation;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.PluginAPI.Commands;
    using PluginAPI.DragDrop;

    using Scope;




    using Undo;


    using Serialization;

    using Collection = System.Collections.IEnumerable;








    using ServiceStudio.Common.FeatureManagement;




    using static ExtendedProperties;

    using PluginAPI.Descriptors.Builtin;

    public static partial class WebWidgets
    {
        public sealed partial class WebBlockInstance : Interfaces.IParent<WebWidgetEvents.OnNotify>
        {
            /// <summary>
            /// Answers which of this block instance's collections may contain objects of the
            /// requested type. As an iterator it is lazy, so none of the checks run until the
            /// result is enumerated. The match uses typeof equality, so a type derived from a
            /// listed one does not match its base's branch and falls through to the final check
            /// unless it has its own. Example: Argument yields Arguments, PlaceholderArguments,
            /// OnNotify and CustomEventHandlers, a wider answer than the direct variant's single
            /// Arguments.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch ends with yield break, so once a type matches, no later branch is
                // tested and no collection is reported twice.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Arguments comes first here, followed by placeholder arguments and then the two
                // event collections.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // Custom event handlers are looked for in their own collection first, then among
                // placeholder arguments.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Unlike most branches, the two event collections come before PlaceholderArguments
                // for this type.
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // This is the widest answer, six collections including
                // AbstractNonReferenceWidget's Metadata. The direct variant returns the same set
                // without PlaceholderArguments.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Only OnNotify is named among the event collections here; CustomEventHandlers is
                // not listed for this type.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Same three collections, in the same order, as the IInputParametersConsumer
                // branch.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // This branch and the IIntermediateObject branch are the only interface cases that
                // include ReferenceParameterArguments.
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // In the direct variant this type yields only the two argument collections; the
                // event collections appear only in this broader answer.
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IValidationWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The dedicated ReferenceParameterArguments collection is reported first, with
                // placeholder arguments as the only other place searched.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The single OnNotify slot is listed before placeholder arguments, mirroring the
                // CustomEventHandler branch.
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // From here to the last branch, each concrete widget type and abstract base is
                // answered with placeholder arguments alone.
                if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched. Nothing is yielded after this call returns,
                // so an unlisted type gives an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower counterpart of the lookup above: it answers for fewer types and names only
            /// the collections that hold that type directly. For many types it drops
            /// PlaceholderArguments or the event collections that the broader lookup adds. Like the
            /// broader lookup, it is lazy and matches by exact type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Here an Argument is reported only in Arguments, not in placeholder arguments or
                // the event collections.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Only the two event collections are listed, without the PlaceholderArguments that
                // the broader lookup adds.
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // Five collections, the broader lookup's six minus PlaceholderArguments.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // Identical to the broader lookup's answer for this interface, so both variants
                // agree for IObjectWithMetadata.
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield break;
                }
                // Only Arguments, where the broader lookup also lists placeholder arguments and
                // both event collections.
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The two argument collections only; the event collections the broader lookup adds
                // are left out.
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Only the dedicated collection, with no fallback to placeholder arguments.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield break;
                }
                // The single OnNotify slot is the only direct home for an OnNotify event.
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return OnNotifyCollectionMetadata;
                    yield break;
                }

                // Fall-through for unlisted types; nothing is yielded after this call returns.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Optional single OnNotify event, where null means there is none.
            /// ChildCollectionIsEmpty reports null as an empty collection. The setter is private,
            /// so outside changes go through the IParent AddChild and RemoveChild implementations
            /// below.
            /// </summary>
            public WebWidgetEvents.OnNotify OnNotify
            {
                get { return _onNotify; }
                private set
                {
                    // Assigning the reference already held creates no undo field change.
                    if (!ReferenceEquals(_onNotify, value))
                    {
                        // Runs before the field is written, so the getter passed in still returns
                        // the old value at the moment of the call.
                        ServiceStudio.Undo.Operations.CreateChangeField<WebBlockInstance, WebWidgetEvents.OnNotify>(this, _onNotifyGetter, _onNotifySetter);
                        _onNotify = value;
                    }
                }
            }

            /// <summary>
            /// Collection of custom event handlers, with the same undo-recording setter pattern as
            /// OnNotify. InitializeCollectionDuringLoad writes the backing field directly, so a
            /// replacement made during load goes through no setter and creates no undo field
            /// change.
            /// </summary>
            public ISSCollection<CustomEventHandler> CustomEventHandlers
            {
                get { return _customEventHandlers; }
                private set
                {
                    if (!ReferenceEquals(_customEventHandlers, value))
                    {
                        // Recorded before the assignment, as in the OnNotify setter, so the getter
                        // still sees the previous collection.
                        ServiceStudio.Undo.Operations.CreateChangeField<WebBlockInstance, ISSCollection<CustomEventHandler>>(this, _customEventHandlersGetter, _customEventHandlersSetter);
                        _customEventHandlers = value;
                    }
                }
            }

            /// <summary>
            /// Lists the seven collections this type exposes in a fixed order: text resources, the
            /// two event collections, the three argument collections, then metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The only entry that neither lookup method above returns for any type.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return OnNotifyCollectionMetadata;
                    yield return CustomEventHandlersCollectionMetadata;
                    yield return AbstractWebBlockInstance.ArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                    yield return AbstractWebBlockInstance.ReferenceParameterArgumentsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Decides whether a child kind may be placed in the given collection. The two event
            /// collections are answered here and every other index goes to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.OnNotify:
                        // ReferenceEquals against the kind singleton admits only the exact
                        // OnNotify kind. IsAllowedIn(this) must then also accept this instance, so
                        // both conditions have to hold.
                        return ReferenceEquals(childKind, WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnNotify.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.CustomEventHandlers:
                        // Same two-step test for custom event handlers: exact kind identity first,
                        // then the kind's own IsAllowedIn check against this instance.
                        return ReferenceEquals(childKind, AbstractObjectKind<CustomEventHandler.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the live collection for an index, which lets generic code walk children
            /// without knowing the field layout.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.OnNotify:
                        // Adapts the single OnNotify field to the collection interface, so callers
                        // can iterate it like the list-backed collections.
                        return _onNotify.ToSSSequence();
                    case CollectionIndex.CustomEventHandlers:
                        // Returned directly rather than copied, so callers see the same collection
                        // instance that the load step and setter replace.
                        return _customEventHandlers;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            #region IParent<OnNotify>

            /// <summary>
            /// Attaches an OnNotify event to the single slot. The field is assigned inside the
            /// owner's DoModelChangeAffectingScopeCaches callback, with the lazy-loading flag
            /// passed through unchanged. Notifications are raised only after that callback returns.
            /// </summary>
            void Interfaces.IParent<WebWidgetEvents.OnNotify>.AddChild(WebWidgetEvents.OnNotify child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () =>
                    {
                        // MustNotBeSet is applied to the current value before it is overwritten,
                        // so this path expects the slot to be empty.
                        _onNotify.MustNotBeSet();
                        OnNotify = child;
                    });

                // The child-added hook runs before the collection update event is raised, which is
                // the reverse of the order used in RemoveChild.
                OnAfterChildAdded(child);

                OnCollectionUpdate(OnNotifyCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Detaches the OnNotify event by clearing the slot inside the same scope-cache
            /// wrapper, with lazy loading fixed to false.
            /// </summary>
            void Interfaces.IParent<WebWidgetEvents.OnNotify>.RemoveChild(WebWidgetEvents.OnNotify child)
            {
                // A single slot has no list position, so -1 is passed to OnAfterChildRemoved as
                // the index.
                var i = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () =>
                    {
                        // MustBeSet is applied before the slot is cleared, the counterpart of the
                        // check in AddChild.
                        _onNotify.MustBeSet();
                        OnNotify = null;
                    });

                // The collection update event is raised first and the removal hook second, the
                // opposite of AddChild's order.
                OnCollectionUpdate(OnNotifyCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, i);
            }

            /// <summary>
            /// Forwards an OnNotify change upward as a ChildUpdated event for the OnNotify
            /// collection. The original change metadata, its owner and the change-tracking flag are
            /// passed on unchanged, and the child-updated hook runs afterwards.
            /// </summary>
            void Interfaces.IParent<WebWidgetEvents.OnNotify>.OnChildUpdate(WebWidgetEvents.OnNotify child, Metadata originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnNotifyCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every OnNotify child maps to the same slot, so the child argument is not consulted.
            /// </summary>
            CollectionMetadata Interfaces.IParent<WebWidgetEvents.OnNotify>.GetChildCollectionMetadata(WebWidgetEvents.OnNotify child)
            {
                return OnNotifyCollectionMetadata;
            }

            /// <summary>
            /// Returns a one-item view of the current slot through the property, which reads the
            /// same field as TryGetChildCollection.
            /// </summary>
            ISSCollection<WebWidgetEvents.OnNotify> Interfaces.IParent<WebWidgetEvents.OnNotify>.GetChildCollection(WebWidgetEvents.OnNotify child)
            {
                return OnNotify.ToSSSequence();
            }

            /// <summary>
            /// Prepares the custom event handler collection before loaded children are added to it,
            /// using the capacity the load announces. Any other index is handled by the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.CustomEventHandlers:
                        // With the feature flag off, the existing collection must be read-only.
                        // With it on, either read-only or an index whose collection may contain
                        // system objects is accepted.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _customEventHandlers.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_customEventHandlers.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // An empty collection is simply replaced by a new one sized to the
                        // announced capacity.
                        if (_customEventHandlers.IsEmpty())
                        {
                            _customEventHandlers = Collections.CreateSSCollection<CustomEventHandler>(this, CustomEventHandlersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // When handlers already exist, every one must come from the system
                            // structure before the collection is rebuilt.
                            _customEventHandlers.All(x => x.FromSystemStructure).MustBeTrue();

                            // The new collection is sized as capacity plus the existing count, and
                            // the existing handlers are copied in so they are kept. Example:
                            // capacity 3 with 2 system handlers gives a collection created with
                            // capacity 5 that already holds those 2.
                            var oldChildCollection = _customEventHandlers;
                            _customEventHandlers = Collections.CreateSSCollection<CustomEventHandler>(this, CustomEventHandlersCollectionMetadata, capacity + oldChildCollection.Count);
                            _customEventHandlers.AddAll(oldChildCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            #endregion

            /// <summary>
            /// Reports emptiness per collection without building a sequence for OnNotify.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.OnNotify:
                        // A null OnNotify counts as an empty collection, matching the zero-or-one
                        // shape used in TryGetChildCollection.
                        return OnNotify == null;
                    case CollectionIndex.CustomEventHandlers:
                        return CustomEventHandlers.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
        }
    }
}
