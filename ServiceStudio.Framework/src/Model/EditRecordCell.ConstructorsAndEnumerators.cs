/*
 * Defines how an edit-record cell is built, which of its collections can hold objects of a given
 * type, how visitors and scope lookups reach it, and how it navigates to its row and table. The
 * public constructors and the internal keyed constructor hand the parent and name (and optionally
 * a key) to the base, then run OnAfterInit while holding the write lock. The private key-only
 * constructor and the undo-deserializer constructor skip that step. The two generic lookups
 * compare the requested type against fixed lists and yield matching collection metadata, falling
 * back to CheckIfTypeIsInTypesForESpaceElementSelector when no entry matches. Parent navigation
 * treats Parent as the row and the row's Parent as the table.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Cell used on EditRecordRow to contain a widget that will render the record's field that corresponds to its column.
        /// </summary>
        public sealed partial class EditRecordCell : AbstractSingleRecordCell, IEditRecordCell
        {
            #region Constructors

            /// <summary>
            /// The explicit static constructor is empty and does no work of its own. Because it
            /// exists, C# does not mark the type beforefieldinit. Static field initializers
            /// therefore run when the type is first used, not at some earlier point the runtime
            /// picks.
            /// </summary>
            static EditRecordCell()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EditRecordCell"/> class.
            /// </summary>
            /// <param name="parent">The parent of this instance.</param>
            /// <param name="name">The name of this instance.</param>
            public EditRecordCell(EditRecordRow parent, string name)
                : this((IParent<EditRecordCell>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EditRecordCell"/> class.
            /// </summary>
            /// <param name="parent">The parent of this instance.</param>
            /// <param name="name">The name of this instance.</param>
            public EditRecordCell(IParent<EditRecordCell> parent, string name)
                : base(parent.AsAbstractObject, name)
            {
                // OnAfterInit runs inside the write lock so that no other thread sees the
                // half-initialized cell through the parent it was just attached to. The
                // try/finally releases the lock even if OnAfterInit throws, so a failed
                // construction does not leave the object locked.
                EnterWriteLock();
                try {
                    // This runs after the base constructor has linked the cell to its parent and
                    // given it its name, so initialization can rely on both being set.
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Unlike the other constructors, this one takes neither the write lock nor calls
            /// OnAfterInit, so the object is left uninitialized until the cloning code finishes the
            /// job.
            /// </summary>
            private EditRecordCell(ObjectKey key)
                : base(key)
            {
                // DO NOT OnAfterInit here, this is to be used only when cloning, in which case these operations will be postponed until after the childs are cloned as well
            }

            /// <summary>
            /// This matches the public parent/name constructor, but it passes an explicit ObjectKey
            /// to the base so the caller chooses the cell's identity. It is internal and marked
            /// with ModelAPIConstructorAttribute, so it is reached through that path and not by
            /// general callers.
            /// </summary>
            [ModelAPIConstructorAttribute]
            internal EditRecordCell(IParent<EditRecordCell> parent, ObjectKey key, string name)
                : base(parent.AsAbstractObject, key, name)
            {
                // The lock order is the same as in the public constructor: take the write lock,
                // run OnAfterInit, and release the lock in finally whatever the outcome.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EditRecordCell"/> class.
            /// </summary>
            /// <param name="reader">The undo transaction that is being deserialized.</param>
            public EditRecordCell(IUndoDeserializer reader)
                : base(reader)
            {
            }

            #endregion Constructors

            #region Generated

            /// <summary>
            /// Yields the metadata of each collection of this cell that can hold an object of Type
            /// at any depth, not only as an immediate member. Each branch yields and then hits
            /// yield break, so at most one branch contributes and a collection is never yielded
            /// twice. Matching uses exact type equality, so a class derived from Button gets no
            /// result from the Button branch. Because this is an iterator, nothing runs until the
            /// caller enumerates it. For example,
            /// GetCollectionsThatMayHaveChildrenOfType&lt;Button&gt;() yields
            /// ChildWidgetsCollectionMetadata once and stops.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Widgets live only under ChildWidgets, both as direct children and as widgets
                // nested inside other widgets.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Argument has no branch in the Directly variant below. An argument is never a
                // direct member of this cell and is only reached through widgets in ChildWidgets.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // CustomEventHandler and CustomProperty, like Argument, are missing from the
                // Directly variant, so ChildWidgets is the only route to them.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Extended properties can sit directly in ExtendedProperties and also deeper
                // inside child widgets, so both collections are yielded. ExtendedProperties comes
                // first, and callers that stop at the first result will search it before the
                // widgets.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects are the only case here that yields three collections. The
                // Directly variant yields only Metadata and ExtendedProperties for this type, so
                // those found through ChildWidgets are always nested below a child widget.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This type has no direct branch below, so it is found only inside child widgets.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This branch yields ChildWidgets before ExtendedProperties, the reverse of the
                // ExtendedProperty branch. Code that relies on the order of results sees a
                // different first collection for this type.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty and IObjectWithTypeConversions (below) have no
                // Directly branch and are reached only through child widgets.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Metadata-bearing objects may be child widgets or extended properties, so both
                // collections are searched, child widgets first.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Referenceable elements can be child widgets or extended properties, and the
                // order is the same as for IObjectWithMetadata.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // ReferenceParameterArgument and the two event types that follow appear only in
                // this method. They are always nested inside a child widget and never sit directly
                // in the cell.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // From here on, the branches test concrete widget and table classes. Every one of
                // them maps to ChildWidgets alone.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This is reached only when no branch matched, because every branch ends in yield
                // break. For an unlisted type the sequence is empty, and the type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector once the caller enumerates to the
                // end.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Like the method above, but it yields only collections whose immediate members can be
            /// of Type. Nine types handled above have no branch here and fall through to the final
            /// check: Argument, CustomEventHandler, CustomProperty,
            /// IIntermediateObjectWithCommands, IObjectWithDestinationProperty,
            /// IObjectWithTypeConversions, ReferenceParameterArgument,
            /// AbstractSubmitWidgetOnClickEvent and OnNotify. Both lists must be kept in step when
            /// a new child type is added.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Direct extended properties live only in ExtendedProperties. The ChildWidgets
                // entry yielded by the deep variant is dropped because those properties belong to
                // the widgets, not to this cell.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Metadata comes before ExtendedProperties here, and ChildWidgets is left out,
                // unlike the deep variant. Direct intermediate members of the cell are only
                // metadata entries and extended properties.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // The order is again ChildWidgets then ExtendedProperties, matching the deep
                // variant for this type.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // As above, this runs only for a type with no branch, after an empty sequence,
                // when the caller finishes enumerating.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// This is double dispatch. The cast makes overload resolution bind to the visitor's
            /// IEditRecordCell overload, so the visitor handles this object as an edit-record cell
            /// and not through a more general overload.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((IEditRecordCell)this);
            }

            /// <summary>
            /// Hands the visitor's VisitorResult back to the base traversal unchanged. The cast
            /// selects the OnEnter overload for IEditRecordCell.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((IEditRecordCell)this);
            }

            /// <summary>
            /// The exit callback is paired with CallOnEnterOfVisitor and uses the same
            /// IEditRecordCell cast so that enter and exit reach matching overloads.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((IEditRecordCell)this);
            }

            /// <summary>
            /// Lists the cell's four child collections in a fixed order that enumerators of
            /// ChildCollections will see.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // TextResourcesCollectionMetadata is listed here but is never yielded by
                    // either type lookup above.
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            #endregion Generated

            /// <summary>
            /// A cell whose Name is empty is left out of scope whatever the context or the property
            /// being edited, because both arguments are ignored. A cell with any non-empty name
            /// stays in scope as far as this override is concerned.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return StringUtils.IsEmpty(this.Name);
            }

            /// <summary>
            /// Each call builds a new EditRecordCellScopeEntry that wraps this cell under the given
            /// parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EditRecordCellScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache of top-level scope entries, specialized for edit-record cells,
            /// that the base class uses for scope lookups.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EditRecordCellScopeCache(this);
            }

            /// <summary>
            /// Gets the style property descriptor
            /// </summary>
            /// <returns>PropertyDescriptor</returns>
            public override PropertyDescriptor GetStyleProperty()
            {
                // Returns the StylePropertyDescriptor of this cell type, so style edits target
                // that descriptor.
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// Gets the parent table. To be used when the Parent property is not strongly typed.
            /// </summary>
            public override AbstractSingleRecordTable GetParentTable()
            {
                // Goes up two levels: Parent is the row, and the row's Parent is the table. If
                // either link is null, reading the next Parent throws NullReferenceException. A
                // detached cell therefore cannot answer this.
                return this.Parent.Parent;
            }

            /// <summary>
            /// Gets the row. To be used when the Parent property is not strongly typed.
            /// </summary>
            public override AbstractRow GetParentRow()
            {
                // Returns the strongly typed row as AbstractRow for callers that only hold a
                // general cell reference.
                return this.Parent;
            }

            /// <summary>
            /// Provides the index of the current cell in the cells collection of its parent.
            /// </summary>
            public override int IndexInRowCellsCollection
            {
                get
                {
                    // The index is computed from the row's Cells collection on every read and is
                    // not stored, so it reflects the cell's current position after cells are
                    // inserted, removed or reordered. Like GetParentRow, it needs Parent to be
                    // set.
                    return this.Parent.Cells.IndexOf(this);
                }
            }

            /// <summary>
            /// Returns the Metadata collection as a plain sequence of AbstractMetadata for code
            /// that only needs to iterate it.
            /// </summary>
            private IEnumerable<AbstractMetadata> EnumerateMetadata()
            {
                return this.Metadata;
            }

            /// <summary>
            /// Returns ExtendedProperties as a sequence of ExtendedProperty. The pattern is the
            /// same as EnumerateMetadata.
            /// </summary>
            private IEnumerable<ExtendedProperty> EnumerateExtendedProperties()
            {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// Returns ChildWidgets as a sequence of AbstractTopLevelWidget, the element type of
            /// the ChildWidgets collection that the type lookups above point to.
            /// </summary>
            private IEnumerable<AbstractTopLevelWidget> EnumerateChildWidgets()
            {
                return this.ChildWidgets;
            }
        }
    }
}
