/*
 * Maintains the email screen node's child collections: the input parameters and extended
 * properties sequences, the preparation flow, and the Subject expression. Lookups by collection
 * index (TryGetChildCollection, ChildCollectionIsEmpty, AcceptsKindInCollection,
 * InitializeCollectionDuringLoad) handle these collections themselves and pass any other index to
 * the base node. Both sequences start as shared empty sequences. Loading replaces them with
 * sequences owned by this screen, and so does the first AddChild. The private setters record a
 * change field before they swap a sequence, while load-time initialization assigns the fields
 * directly and records nothing. Adding or removing a child runs inside the owner eSpace's
 * scope-cache wrapper and then raises collection-update notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;


namespace ServiceStudio.Model
{
    #region * Type

    public static partial class Nodes
    {
        #region Email Screen

        public sealed partial class EmailScreen : Nodes.AbstractWebContentNode,
            BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject,
            BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail,
            BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebEmail,
            ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
            ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
            ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithPreparation,
            ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>
        {
            // Holds the shared empty sequence until InitializeCollectionDuringLoad or the first
            // IParent AddChild swaps in a sequence created for this screen with the input
            // parameters metadata.
            private ISSSequence<ConstantDBInputParameter> _inputParameters = Collections.EmptySequence<ConstantDBInputParameter>();
            // Same lifecycle as _inputParameters: the empty placeholder is replaced during load or
            // on the first added extended property.
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            // Stays null until a preparation is assigned. ChildCollectionIsEmpty reports the
            // preparation collection as empty exactly when this is null.
            private Flows.EmailPreparation _preparation;
            // Maps a requested child type to the collections of this screen that can hold it
            // directly. The generic parameter is named Type and so hides System.Type: every
            // typeof(Type) below means the caller's type argument. Each test is an exact type
            // equality, so a subclass or interface that is not listed matches no branch, even if
            // its base type is listed. Every branch ends with yield break, so at most one branch's
            // collections are produced. For example, asking for IObjectWithDefaultValue yields the
            // local variables and input parameters metadata and nothing else.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractStyleSheet)) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                // Variables can live in two places on this screen, the inherited local variables
                // and this class's own input parameters, so both are yielded in that order.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Preparation flows and actions both map to the single preparation collection. The
                // preparation is the only IAction child this screen holds directly.
                if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow)) {
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // The parameter-related interfaces that follow map only to input parameters,
                // because local variables do not implement them.
                if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects can sit in three collections here: metadata, style sheets
                // and extended properties. They never sit in widgets or variables.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                // This is the widest branch. Seven collections are yielded, including the
                // inherited links collection, which no other interface branch returns.
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Navigation)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // From here the chain switches to else-if. Behaviour is unchanged, because every
                // earlier branch already ends with yield break.
                if (typeof(Type) == typeof(AbstractInputParameter)) {
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(WebStyleSheet)) {
                    yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, so the sequence yields no collections from
                // this method itself. The type is then handed to the selector check as a last
                // step.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            // Exposes the input parameters sequence. Outside code cannot replace it, because only
            // AddChild swaps in a new sequence, through the private setter.
            public ISSSequence<ConstantDBInputParameter> InputParameters {
                get {
                    return _inputParameters;
                }
                private set {
                    // Reference comparison means re-assigning the same sequence instance records
                    // no change. Only a swap to a different instance is tracked.
                    if (!object.ReferenceEquals(_inputParameters, value)) {
                        // The change field is created while the field still holds the old
                        // sequence, so the getter passed in still reads the previous value at that
                        // moment.
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }
            // Exposes the extended properties sequence under the same
            // replace-only-through-private-setter rule as InputParameters.
            public ISSSequence<ExtendedProperty> ExtendedProperties {
                get {
                    return _extendedProperties;
                }
                // The same reference check and record-then-assign order as the InputParameters
                // setter applies here.
                private set {
                    if (!object.ReferenceEquals(_extendedProperties, value)) {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }
            // Exposes the single preparation flow. A null value is read elsewhere as an empty
            // preparation collection.
            public Flows.EmailPreparation Preparation {
                get {
                    return _preparation;
                }
                private set {
                    // A reference change is recorded before the new preparation is stored, so the
                    // recorded getter still sees the previous flow.
                    if (!object.ReferenceEquals(_preparation, value)) {
                        Operations.CreateChangeField(this, _preparationGetter, _preparationSetter);
                        _preparation = value;
                    }
                }
            }
            // Aligns the order of this screen's own sequences with those of the matched object,
            // after the base node has merged its own collections.
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The match's foreign object is cast directly to EmailScreen. A foreign object of
                // another type makes the cast throw before any sequence is reordered.
                EmailScreen match = (EmailScreen)this.Match.ForeignObject;
                // The match can mark a collection as skipped, and a skipped collection keeps its
                // current order.
                if (!this.Match.SkipProperty(CollectionIndex.InputParameters)) {
                    // MergeOrderWith reports whether the order changed. A ChildMoved notification
                    // is raised only when it did, so an already aligned sequence stays silent.
                    if ((this.InputParameters != null) && this.InputParameters.MergeOrderWith(match.InputParameters)) {
                        this.OnCollectionUpdate(Nodes.EmailScreen.InputParametersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildMoved, null, null);
                    }
                }
                // Extended properties follow the same skip check and notify-only-on-change rule as
                // the input parameters.
                if (!this.Match.SkipProperty(CollectionIndex.ExtendedProperties)) {
                    if ((this.ExtendedProperties != null) && this.ExtendedProperties.MergeOrderWith(match.ExtendedProperties)) {
                        this.OnCollectionUpdate(Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildMoved, null, null);
                    }
                }
            }
            // Lists every child collection of this screen, both inherited and own, in the order in
            // which callers will enumerate them. Ten collections are yielded, ending with Subject.
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.EmailScreen.SubjectCollectionMetadata;
                }
            }
            // Decides whether a child kind may be placed in a collection. For this class's own
            // collections the kind must be the one exact singleton kind instance, and that kind
            // must also allow being placed in this screen.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    // The branch for the input parameters collection accepts only the constant DB
                    // input parameter kind instance, compared by reference, so a derived kind
                    // object is rejected.
                    case ((CollectionIndex)(85)): {
                            if (!object.ReferenceEquals(childKind, AbstractConstantDBInputParameterKind<ConstantDBInputParameter.Kind>.Instance)) {
                                return false;
                            }
                            return childKind.IsAllowedIn(this);
                        }
                    // The branch for the extended properties collection accepts only the extended
                    // property kind instance.
                    case ((CollectionIndex)(108)): {
                            if (!object.ReferenceEquals(childKind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)) {
                                return false;
                            }
                            return childKind.IsAllowedIn(this);
                        }
                    // The branch for the preparation collection accepts only the email preparation
                    // flow kind instance.
                    case ((CollectionIndex)(92)): {
                            if (!object.ReferenceEquals(childKind, ServiceStudio.Model.Flows.AbstractScreenPreparationFlowKind<ServiceStudio.Model.Flows.EmailPreparation.Kind>.Instance)) {
                                return false;
                            }
                            return childKind.IsAllowedIn(this);
                        }
                    default: {
                            // Subject is matched by its descriptor's index rather than a case
                            // label. Any expression kind passes the type test, unlike the
                            // exact-instance checks above.
                            if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex) {
                                return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                            }
                            break;
                        }
                }
                // Indexes that belong to the base node's collections, or that broke out of the
                // default branch, are decided by the base class.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            // Returns the live collection for an index. The preparation and the Subject are single
            // objects, so each is wrapped as a sequence on every call.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case ((CollectionIndex)(85)): {
                            return _inputParameters;
                        }
                    case ((CollectionIndex)(108)): {
                            return _extendedProperties;
                        }
                    case ((CollectionIndex)(92)): {
                            // A new sequence wrapper is built around the current preparation each
                            // time, so later changes to the preparation property do not alter a
                            // wrapper that was already returned.
                            return this._preparation.ToSSSequence();
                        }
                    default: {
                            if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex) {
                                return (this.Subject.ToSSSequence());
                            }
                            break;
                        }
                }
                // Any index not handled here, including one that broke out of the Subject check,
                // is resolved by the base node.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            // Prepares an own sequence before the loader fills it, pre-sizing it with the capacity
            // the loader reports. The preparation and other indexes are left to the base class.
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case ((CollectionIndex)(85)): {
                            // When the feature flag is off, the field must still be the read-only
                            // placeholder. When it is on, a writable sequence is also tolerated if
                            // this index may contain system objects.
                            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                _inputParameters.IsReadOnly.MustBeTrue();
                            }
                            else {
                                (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                            }
                            // An empty placeholder is simply replaced by a new owned sequence with
                            // exactly the requested capacity.
                            if (_inputParameters.IsEmpty()) {
                                _inputParameters = Collections.CreateSSSequence<ConstantDBInputParameter>(this, Nodes.EmailScreen.InputParametersCollectionMetadata, capacity: capacity);
                            }
                            else {
                                (_inputParameters.All(x => x.FromSystemStructure)).MustBeTrue();
                                ISSSequence<ConstantDBInputParameter> oldChildren = _inputParameters;
                                // The existing system children are carried over into a larger
                                // sequence. For example, a capacity of 4 with 2 system children
                                // gives a new sequence of capacity 6, with the 2 children added
                                // first.
                                _inputParameters = Collections.CreateSSSequence<ConstantDBInputParameter>(this, Nodes.EmailScreen.InputParametersCollectionMetadata, capacity: (capacity + oldChildren.Count));
                                _inputParameters.AddAll(oldChildren);
                            }
                            break;
                        }
                    case ((CollectionIndex)(108)): {
                            // The extended properties sequence gets the same read-only and
                            // feature-flag assertion as the input parameters.
                            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                                _extendedProperties.IsReadOnly.MustBeTrue();
                            }
                            else {
                                (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                            }
                            // The extended properties follow the same replace-or-carry-over rule:
                            // an empty placeholder is replaced outright, and system children are
                            // copied into a sequence sized capacity plus their count.
                            if (_extendedProperties.IsEmpty()) {
                                _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, capacity: capacity);
                            }
                            else {
                                (_extendedProperties.All(x => x.FromSystemStructure)).MustBeTrue();
                                ISSSequence<ExtendedProperty> oldChildren = _extendedProperties;
                                _extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, capacity: (capacity + oldChildren.Count));
                                _extendedProperties.AddAll(oldChildren);
                            }
                            break;
                        }
                    default: {
                            // Collections this class does not own, including the preparation, are
                            // initialized by the base node.
                            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                            break;
                        }
                }
            }
            // Answers emptiness per collection. Sequences use IsEmpty, while the single-object
            // preparation and Subject count as empty when they are null.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case ((CollectionIndex)(85)): {
                            return this.InputParameters.IsEmpty();
                        }
                    case ((CollectionIndex)(108)): {
                            return this.ExtendedProperties.IsEmpty();
                        }
                    case ((CollectionIndex)(92)): {
                            return this.Preparation == null;
                        }
                    default: {
                            if (collectionIndex == SubjectPropertyDescriptor.CollectionIndex) {
                                return this.Subject == null;
                            }
                            break;
                        }
                }
                // Indexes not owned here, or that fell through the Subject check, are answered by
                // the base class.
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            #region IParent<ConstantDBInputParameter> Members
            // Adds an input parameter. Collections.Initialize turns the placeholder into an owned
            // sequence on first use, and assigning it through the setter records the swap as a
            // tracked change.
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>.AddChild(ServiceStudio.Model.Variables.ConstantDBInputParameter child, bool isLazyLoading) {
                // The sequence swap and the insertion both run inside the scope-cache wrapper,
                // with the caller's lazy-loading flag passed through.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    InputParameters = Collections.Initialize(InputParameters, this, Nodes.EmailScreen.InputParametersCollectionMetadata);
                    // AndCheckResult asserts that the add succeeded, so a rejected child fails
                    // here instead of being silently dropped.
                    InputParameters.Add(child).AndCheckResult();
                });
                // The after-added hook runs before the ChildCreated notification, so listeners of
                // that notification see the hook's effects.
                OnAfterChildAdded(child);
                OnCollectionUpdate(Nodes.EmailScreen.InputParametersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null);
            }
            // Removes an input parameter. Its position is looked up first because it is needed
            // after removal, when IndexOf could no longer find the child.
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>.RemoveChild(ServiceStudio.Model.Variables.ConstantDBInputParameter child) {
                // AndCheckResult asserts that the child is really in this sequence before anything
                // is removed.
                int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false,
                                                              () => {
                                                                  InputParameters.RemoveAt(indexInParent);
                                                              });
                // On removal the ChildDeleted notification fires before the after-removed hook,
                // which is the reverse of the order AddChild uses.
                OnCollectionUpdate(Nodes.EmailScreen.InputParametersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null);
                OnAfterChildRemoved(child, indexInParent);
            }
            // Forwards a child's change as a ChildUpdated notification on the input parameters
            // collection. The original metadata, its owner and the tracking flag are passed on
            // unchanged.
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>.OnChildUpdate(ServiceStudio.Model.Variables.ConstantDBInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(Nodes.EmailScreen.InputParametersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            // Every input parameter maps to the same collection metadata. The child argument is
            // not inspected.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.ConstantDBInputParameter child) {
                return Nodes.EmailScreen.InputParametersCollectionMetadata;
            }
            // Returns the current sequence, which may still be the empty placeholder if no child
            // has been added or loaded.
            ISSCollection<ServiceStudio.Model.Variables.ConstantDBInputParameter> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.Variables.ConstantDBInputParameter>.GetChildCollection(ServiceStudio.Model.Variables.ConstantDBInputParameter child) {
                return InputParameters;
            }
            #endregion IParent<ConstantDBInputParameter> Members
            #region IParent<ExtendedProperty> Members
            // Adds an extended property with the same steps as the input parameter AddChild:
            // initialize the sequence on first use, add with a checked result, run the hook, then
            // raise ChildCreated.
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null);
            }
            // The index is captured before removal so that OnAfterChildRemoved still receives the
            // child's former position.
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false,
                                                              () => {
                                                                  ExtendedProperties.RemoveAt(indexInParent);
                                                              });
                // As with input parameters, the ChildDeleted notification precedes the
                // after-removed hook.
                OnCollectionUpdate(Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null);
                OnAfterChildRemoved(child, indexInParent);
            }
            // Passes an extended property's change up as a ChildUpdated notification, keeping the
            // original change metadata and its owner.
            void ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            // The child is not inspected: every extended property belongs to this one collection.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
                return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
            }
            // May return the empty placeholder when the screen has no extended properties yet.
            ISSCollection<ExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
                return ExtendedProperties;
            }
            #endregion IParent<ExtendedProperty> Members
        }  // partial class EmailScreen

        #endregion // Email Screen
    }  // partial class Nodes

    #endregion 
}  // namespace ServiceStudio.Model
