/*
 * Adapts the header cell of a records table to the BridaNia widget interfaces and tells recursive
 * object searches which child collections to descend into. Most interface members forward to the
 * cell's own properties. Vertical alignment uses enum casts, and name writes go through SetName.
 * Sequence members wrap a lambda that fetches the collection in a SequenceOfModelObjects, together
 * with a cast for each item. Creation members hand off to ModelFactory or build an
 * ExtendedProperty owned by the cell. GetCollectionsThatMayHaveChildrenOfType maps a requested
 * type to the collections (child widgets, extended properties, metadata) that may contain it. An
 * unlisted type yields nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class TableRecordsHeaderCell : AbstractTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, BridaNia.Model.UI.IWidget
        {
            #region IWidget Members

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Each read builds a new wrapper; items are cast from AbstractMetadata to
                    // IMetadata.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => (BridaNia.Model.IMetadata)c);
                }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Unlike CreateWidget, no key is supplied, so the factory receives null for it,
                // while managedBy is passed through.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get 
                {
                    // The conditional access gives null when TextResources or its Resources is
                    // null; the next line turns that into an empty sequence, so callers never get
                    // null.
                    var result = TextResources?.Resources;

                    return result ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API culture enum to a CultureInfo before calling the model's own
                // CreateOrUpdateTranslation.
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // The API's SetTranslationBehavior maps onto the model's
                // CreateOrUpdateTranslationBehavior.
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region ICellWidget

            /// <summary>
            /// Null passes through unchanged in both directions.
            /// </summary>
            int? BridaNia.Model.UI.Web.Widgets.ICellWidget.ColumnSpan
            {
                get { return ColumnSpan; }
                set { ColumnSpan = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.ICellWidget.Height
            {
                get { return Height; }
                set { Height = value; }
            }

            string BridaNia.Model.UI.Web.Widgets.ICellWidget.Name
            {
                get { return Name; }
                // Name writes go through SetName rather than direct assignment.
                set { SetName(value); }
            }

            string BridaNia.Model.UI.Web.Widgets.ICellWidget.StyleClasses
            {
                // The API's StyleClasses maps onto the cell's Style property.
                get { return Style; }
                set { Style = value; }
            }

            BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidget.VerticalAlignment
            {
                // The two VerticalAlignment enums convert by numeric cast, so their members must
                // keep matching underlying values; a value with no counterpart passes through as
                // an unnamed number.
                get { return (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; }
                set { VerticalAlignment = (BridaNia.Model.Implementation.Enumerations.VerticalAlignment)value; }
            }
            
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.ICellWidget.ExtendedProperties
            {
                get { 
                    // Same wrapper pattern: the lambda fetches ExtendedProperties, and each item
                    // is cast to IExtendedProperty.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => (BridaNia.Model.IExtendedProperty)c);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.ICellWidget.Widgets
            {
                get { 
                    // The lambda fetches ChildWidgets, whose items are typed as
                    // AbstractTopLevelWidget and cast to IWebWidget.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => (BridaNia.Model.UI.Web.Widgets.IWebWidget)c);
                }
            }

            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.ICellWidget.CreateExtendedProperty()
            {
                // The new extended property is constructed with this cell as its owner.
                return new ExtendedProperty(this);
            }

            T BridaNia.Model.UI.Web.Widgets.ICellWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                // The API key is converted to a model object key before the factory creates the
                // child widget under this cell.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            }

            #endregion
            
            #region ICellWidgetSignature

            /// <summary>
            /// The read-only signature view returns the same values as the ICellWidget getters
            /// above.
            /// </summary>
            int? BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan
            {
                get { return ColumnSpan; }
            }

            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height
            {
                get { return Height; }
            }

            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses
            {
                get { return Style; }
            }

            BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment
            {
                get { return (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; }
            }

            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties
            {
                // OfType drops items that don't implement IExtendedPropertySignature instead of
                // failing on a cast, and the result is a plain enumerable rather than a wrapper.
                get { return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); }
            }

            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets
            {
                get { return ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); }
            }

            #endregion


            #region Live-Amed

            public sealed override AbstractTableRecordsCellKind AbstractTableRecordsCellKind
            {
                // Every header cell reports the same shared kind instance.
                get { return AbstractTableRecordsCellKind<Kind>.Instance; }
            }

            public TableRecordsHeaderRow Parent
            {
                // A parent that is not a TableRecordsHeaderRow throws InvalidCastException; a null
                // parent gives null.
                get { return (TableRecordsHeaderRow)GetParent(); }
            }
           
            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives the typed parent row together with this cell.
                action.Execute<TableRecordsHeaderCell>(Parent, this);
            }

            #region RecursiveVisitor Pattern

            /// <summary>
            /// Passing this as the concrete type selects the visitor's TableRecordsHeaderCell
            /// overload.
            /// </summary>
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region RecursiveObjectsVisitor

            /// <summary>
            /// An iterator, so nothing runs, not even the final selector check, until the result is
            /// enumerated; the order of yields is the order callers see.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                var type = typeof(Type);
                // Matching uses exact type equality, so a subclass of a listed type that is not
                // itself listed falls through to the end.
                if (type == typeof(AbstractWidget) ||
                    type == typeof(Argument) ||
                    type == typeof(CustomEventHandler) ||
                    type == typeof(CustomProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Both extended properties and child widgets are searched, with extended
                // properties first.
                if (type == typeof(ExtendedProperty))
                {
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer) ||
                    type == typeof(ServiceStudio.Model.Interfaces.ICustomObject) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IIfWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The only case that also includes the metadata collection, which is declared on
                // AbstractNonReferenceWidget, before extended properties and child widgets.
                if (type == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Child widgets are yielded before extended properties here, the reverse of the
                // ExtendedProperty case.
                if (type == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IReferableWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IValidationWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IWatchable) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IWidget) ||
                    type == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (type == typeof(ReferenceParameterArgument) ||
                    type == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent) ||
                    type == typeof(WebWidgetEvents.OnNotify) ||
                    type == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable) ||
                    type == typeof(WebWidgets.AbstractSingleRecordTable) ||
                    type == typeof(WebWidgets.AbstractSubmitWidget) ||
                    type == typeof(WebWidgets.AbstractWebBlockInstance) ||
                    type == typeof(WebWidgets.Button) ||
                    type == typeof(WebWidgets.ComboBox) ||
                    type == typeof(WebWidgets.Container) ||
                    type == typeof(WebWidgets.CustomWidget) ||
                    type == typeof(WebWidgets.EditRecord) ||
                    type == typeof(WebWidgets.Image) ||
                    type == typeof(WebWidgets.InlineExpression) ||
                    type == typeof(WebWidgets.Input) ||
                    type == typeof(WebWidgets.InputFilename) ||
                    type == typeof(WebWidgets.Link) ||
                    type == typeof(WebWidgets.ListBox) ||
                    type == typeof(WebWidgets.ListRecords) ||
                    type == typeof(WebWidgets.Placeholder) ||
                    type == typeof(WebWidgets.ShowRecord) ||
                    type == typeof(WebWidgets.TableRecords) ||
                    type == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // No match yields nothing, and the unmatched type is handed to the selector check.
                CheckIfTypeIsInTypesForESpaceElementSelector(type);
            }

            #endregion
        }
        #endregion
    }
}
