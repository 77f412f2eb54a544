/*
 * The EmailLink widget node in the model tree. It holds three child slots: a sequence of child
 * widgets, a single on-click event and a sequence of extended properties. Generic tree code
 * reaches them by collection index through ChildCollections, AcceptsKindInCollection and
 * TryGetChildCollection, which handle the same indexes and pass any other index to the base class.
 * Each private setter records an undoable change through Operations.CreateChangeField before
 * overwriting its field, and only when the new reference differs. During a merge,
 * MergeSequencesOrder takes the order of the matched foreign EmailLink into both sequences and
 * raises ChildMoved notifications for any sequence whose order changed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using WebWidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
public sealed partial class EmailLink : WebWidgets.AbstractTopLevelWidget
{
    public static readonly PropertyDescriptors.PropertyDescriptor<EmailLink, ISSSequence<AbstractTopLevelWidget>> ChildWidgetsPropertyDescriptor; // assigned nowhere in the first commit
    public static readonly PropertyDescriptors.PropertyDescriptor<EmailLink, ISSSequence<ExtendedProperty>> ExtendedPropertiesPropertyDescriptor; // assigned nowhere in the first commit
    public static readonly PropertyDescriptors.PropertyDescriptor<EmailLink, WebWidgetEvents.EmailLinkOnClick> OnClickPropertyDescriptor; // assigned nowhere in the first commit
    /// <summary>
    /// Starts as an empty sequence, so a newly built instance exposes an empty collection rather
    /// than null through ChildWidgets and TryGetChildCollection; ExtendedProperties below is
    /// initialised the same way.
    /// </summary>
    private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
    /// <summary>
    /// Has no initializer, so it stays null until the OnClick setter stores an event;
    /// TryGetChildCollection wraps whatever it holds into a sequence.
    /// </summary>
    private WebWidgetEvents.EmailLinkOnClick _onClick;
    private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
/// <summary>
/// Iterator method, so none of the type tests below run until the result is enumerated, including
/// the check in the final else branch.
/// </summary>
[DebuggerNonUserCode]
public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
{
// Each branch tests exact Type equality, not assignability, so a subtype of a listed type falls
// through to the else branch unless it has its own entry. The yield order differs per branch; for
// example, Argument yields ChildWidgets then OnClick, while ExtendedProperty yields
// ExtendedProperties then ChildWidgets. An unlisted type yields nothing and is passed to
// CheckIfTypeIsInTypesForESpaceElementSelector.
if (typeof(Type) == typeof(AbstractWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(Argument))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(CustomEventHandler))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(CustomProperty))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ExtendedProperty))
{ yield return ExtendedPropertiesCollectionMetadata; yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IAjaxRefreshTarget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICustomEventsConsumer))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICustomObject))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IHtmlElementWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IIfWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IInlineExpressionWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IInputParametersConsumer))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IIntermediateObject))
{ yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return OnClickCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
{ yield return OnClickCollectionMetadata; yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
{ yield return ChildWidgetsCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithCalculatedName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithChangeTracking))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
{ yield return OnClickCollectionMetadata; yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithMetadata))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithTypeConversions))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithTypeProperty))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithWritableName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IPlaceholderWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IRecordCompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IRecordListCompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferableWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferedByName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferenceableElement))
{ yield return ChildWidgetsCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IReferenceParametersConsumer))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IServerPlaceholderWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IValidationWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWatchable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWidgetWithVariables))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ReferenceParameterArgument))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
{ yield return OnClickCollectionMetadata; yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Button))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ComboBox))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Container))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.EditRecord))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Image))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Input))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.InputFilename))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Link))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ListBox))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ListRecords))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Placeholder))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.TableRecords))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
{ yield return ChildWidgetsCollectionMetadata; }
else
{ AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
}
/// <summary>
/// Narrower counterpart of GetCollectionsThatMayHaveChildrenOfType that lists only collections
/// whose own elements may be of Type. It is also an iterator, so nothing runs until enumeration.
/// Several entries of the wider method are absent here: Argument, CustomEventHandler,
/// CustomProperty and IObjectWithTypeConversions all reach the else branch and yield nothing. Other
/// entries shrink: IIntermediateObjectWithCommands yields only OnClick here, but OnClick then
/// ChildWidgets in the wider method.
/// </summary>
[DebuggerNonUserCode]
public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
{
// As in the wider method, matching is by exact Type equality. ExtendedProperty maps only to
// ExtendedProperties here, while the wider method also yields ChildWidgets for it.
if (typeof(Type) == typeof(AbstractWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ExtendedProperty))
{ yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IAjaxRefreshTarget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICustomEventsConsumer))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(ICustomObject))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IHtmlElementWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IIfWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IInlineExpressionWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IInputParametersConsumer))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IIntermediateObject))
{ yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return OnClickCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
{ yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
{ yield return ChildWidgetsCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithCalculatedName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithChangeTracking))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
{ yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithMetadata))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
{ yield return ChildWidgetsCollectionMetadata; yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithTypeProperty))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IObjectWithWritableName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IPlaceholderWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IRecordCompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IRecordListCompositeWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferableWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferedByName))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IReferenceableElement))
{ yield return ChildWidgetsCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
else if (typeof(Type) == typeof(IReferenceParametersConsumer))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IServerPlaceholderWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IValidationWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWatchable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(IWidgetWithVariables))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
{ yield return OnClickCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Button))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ComboBox))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Container))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.EditRecord))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Image))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Input))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.InputFilename))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Link))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ListBox))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ListRecords))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.Placeholder))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.TableRecords))
{ yield return ChildWidgetsCollectionMetadata; }
else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
{ yield return ChildWidgetsCollectionMetadata; }
else
{ AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
}
/// <summary>
/// The getter hands out the backing sequence itself. The setter is private, so replacing the
/// sequence goes through the change recording below.
/// </summary>
public ISSSequence<AbstractTopLevelWidget> ChildWidgets
{
get
{
return _childWidgets;
}
private set
{
// Comparison is by reference. Assigning the same instance records nothing, while assigning a
// different sequence with identical contents still records a change.
if (
!ReferenceEquals(
_childWidgets
, value
)
)
{
// Passes this object together with getter and setter delegates for the field. It runs while
// _childWidgets still holds the old value, because the assignment comes after it.
Operations.CreateChangeField(
this
, _childWidgetsGetter
, _childWidgetsSetter
);
_childWidgets = value;
}
}
}
/// <summary>
/// Holds a single event object, not a sequence. The setter follows the same pattern as
/// ChildWidgets: reference comparison, change recording, then assignment.
/// </summary>
public WebWidgetEvents.EmailLinkOnClick OnClick
{
get
{
return _onClick;
}
private set
{
if (
!ReferenceEquals(
_onClick
, value
)
)
{
// Called before _onClick is overwritten, so the change operation runs while the field still holds
// the previous event.
Operations.CreateChangeField(
this
, _onClickGetter
, _onClickSetter
);
_onClick = value;
}
}
}
/// <summary>
/// Sequence of extended properties with the same private setter pattern. It is one of the two
/// sequences whose order MergeSequencesOrder reconciles.
/// </summary>
public ISSSequence<ExtendedProperty> ExtendedProperties
{
get
{
return _extendedProperties;
}
private set
{
if (
!ReferenceEquals(
_extendedProperties
, value
)
)
{
// Recorded before the assignment on the next line, while _extendedProperties still refers to the
// old sequence.
Operations.CreateChangeField(
this
, _extendedPropertiesGetter
, _extendedPropertiesSetter
);
_extendedProperties = value;
}
}
}
/// <summary>
/// Runs the base reordering first, then handles this class's two ordered sequences. OnClick is a
/// single value with no order, so it is not touched here.
/// </summary>
internal override void MergeSequencesOrder()
{
base.MergeSequencesOrder();
var thisMatch = this;
// A direct cast, so if the match's foreign object is not an EmailLink, the cast throws
// InvalidCastException before any sequence is reordered.
var otherMatch = (EmailLink)(object) thisMatch.Match.ForeignObject;
// When the match asks to skip this collection index, the local order of ChildWidgets is left as it
// is and no notification is raised.
if (!thisMatch.Match.SkipProperty(CollectionIndex.ChildWidgets))
{
// Only this side's sequence is checked for null; the foreign sequence is passed to MergeOrderWith
// as is. The boolean result acts as a changed flag, so OnCollectionUpdate with ChildMoved fires
// only when the order actually moved.
if (thisMatch.ChildWidgets != null && thisMatch.ChildWidgets.MergeOrderWith(otherMatch.ChildWidgets))
OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
}
if (!thisMatch.Match.SkipProperty(CollectionIndex.ExtendedProperties))
{
// Same pattern for ExtendedProperties: skipped when the match says so, null-checked on this side
// only, and notified only when MergeOrderWith returns true.
if ((ExtendedProperties != null) && ExtendedProperties.MergeOrderWith(otherMatch.ExtendedProperties))
OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
}
}
/// <summary>
/// Lazily yields six collection descriptors in a fixed order. Besides this class's own three, it
/// includes the inherited text resources, the metadata collection from AbstractNonReferenceWidget
/// and the Visible expression slot.
/// </summary>
public sealed override IEnumerable<CollectionMetadata> ChildCollections
{
get
{
yield return TextResourcesCollectionMetadata;
yield return ChildWidgetsCollectionMetadata;
yield return OnClickCollectionMetadata;
yield return ExtendedPropertiesCollectionMetadata;
yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
yield return VisibleCollectionMetadata;
}
}
/// <summary>
/// The three own indexes each need two things: a kind check, and IsAllowedIn(this) on the child
/// kind. ChildWidgets uses an is test, so any AbstractTopLevelWidgetKind or subclass passes.
/// OnClick and ExtendedProperties use ReferenceEquals against a single Kind.Instance, so only that
/// exact kind object passes.
/// </summary>
public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
{
switch (collectionIndex)
{
case CollectionIndex.ChildWidgets: return (childKind is AbstractTopLevelWidgetKind) && childKind.IsAllowedIn(this);
case CollectionIndex.OnClick: return ReferenceEquals(childKind, WebWidgetEvents.EmailLinkOnClick.Kind.Instance) && childKind.IsAllowedIn(this);
case CollectionIndex.ExtendedProperties: return ReferenceEquals(childKind, ExtendedProperty.Kind.Instance) && childKind.IsAllowedIn(this);
}
// The Visible index is tested with an equality check after the switch. It accepts any
// AbstractExpressionKind that is also allowed in this widget.
if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
{
{ return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this); }
}
// Any index not handled above, such as the text resources or metadata collections, is decided by
// the base class.
return base.AcceptsKindInCollection(collectionIndex, childKind);
}
/// <summary>
/// Own collections return the backing fields directly, not copies. The skipUnloadedObjects flag is
/// only forwarded to the base call, so it has no effect on ChildWidgets, OnClick,
/// ExtendedProperties or Visible.
/// </summary>
protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
{
switch (collectionIndex)
{
case CollectionIndex.ChildWidgets: return _childWidgets;
// The single OnClick event is wrapped by Collections.ToSSSequence, so callers receive the same
// ISSCollection shape as for the two real sequences.
case CollectionIndex.OnClick: return Collections.ToSSSequence(_onClick);
case CollectionIndex.ExtendedProperties: return _extendedProperties;
}
// The Visible expression is also a single value and is wrapped into a sequence of
// AbstractExpression in the same way.
if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
{
{ return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(Visible); }
}
return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
}
}
}
}
