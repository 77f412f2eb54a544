/*
 * EditRecordCell is one cell of an EditRecordRow. Its explicit interface implementations expose
 * its column span, height, style, vertical alignment, extended properties, child widgets, metadata
 * and translations through the widget and cell interfaces. The ICellWidget members read and write
 * the model, while the ICellWidgetSignature members only read it. The sequence properties wrap the
 * live model collections through delegates instead of copying them, and the visitor and
 * parent-action methods dispatch with the concrete cell type.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Model.UI;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecordCell : AbstractSingleRecordCell, BridaNia.Model.UI.IWidget, ILegacyWidgetWithFormatting, IObjectWithWidgets, ICellWidget
        {
            /// <summary>
            /// A new wrapper is created on each read; its delegate reads the current Metadata
            /// collection, so later changes are visible through it.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata { get => new SequenceOfModelObjects<IMetadata, ServiceStudio.Model.AbstractMetadata>(() => Metadata, (AbstractMetadata c) => c); }
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// A cell with no TextResources yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources { get => TextResources?.Resources ?? System.Linq.Enumerable.Empty<ITextResource>(); }
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
            int? ICellWidget.ColumnSpan { get => ColumnSpan; set => ColumnSpan = value; }
            string ICellWidget.Height { get => Height; set => Height = value; }
            /// <summary>
            /// Writes go through SetName rather than a plain property assignment.
            /// </summary>
            string ICellWidget.Name { get => Name; set => SetName(value); }
            string ICellWidget.StyleClasses { get => Style; set => Style = value; }
            /// <summary>
            /// The two VerticalAlignment enums are converted by casting through their numeric
            /// values, so their members must keep matching values.
            /// </summary>
            VerticalAlignment ICellWidget.VerticalAlignment { get => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; set => VerticalAlignment = (BridaNia.Model.Implementation.Enumerations.VerticalAlignment)value; }
            ISequence<IExtendedProperty> ICellWidget.ExtendedProperties { get => new SequenceOfModelObjects<IExtendedProperty, ServiceStudio.Model.ExtendedProperty>(() => ExtendedProperties, (ServiceStudio.Model.ExtendedProperty c) => c); }
            ISequence<IWebWidget> ICellWidget.Widgets { get => new SequenceOfModelObjects<IWebWidget, WebWidgets.AbstractTopLevelWidget>(() => ChildWidgets, (AbstractTopLevelWidget c) => c); }
            IExtendedProperty ICellWidget.CreateExtendedProperty() { return new ExtendedProperty(this); }
            /// <summary>
            /// The interface key is converted to the model's object key before the widget is
            /// created under this cell.
            /// </summary>
            T ICellWidget.CreateWidget<T>(string name, IKey key) { return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name); }
            int? ICellWidgetSignature.ColumnSpan { get => ColumnSpan; }
            string ICellWidgetSignature.Height { get => Height; }
            string ICellWidgetSignature.StyleClasses { get => Style; }
            VerticalAlignment ICellWidgetSignature.VerticalAlignment { get => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; }
            /// <summary>
            /// OfType drops any extended property or child widget that does not implement the
            /// signature interface, instead of failing.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> ICellWidgetSignature.ExtendedProperties { get => ExtendedProperties.OfType<IExtendedPropertySignature>(); }
            IEnumerable<IWebWidgetSignature> ICellWidgetSignature.Widgets { get => ChildWidgets.OfType<IWebWidgetSignature>(); }

            public sealed override AbstractSingleRecordCellKind AbstractSingleRecordCellKind
            {
                get { return AbstractSingleRecordCellKind<Kind>.Instance; }
            }

            public EditRecordRow Parent
            {
                // The parent must be an EditRecordRow; any other parent type makes the cast throw
                // InvalidCastException.
                get { return (EditRecordRow)GetParent(); }
            }

            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the action both the parent row and this cell, typed as EditRecordCell.
                action.Execute<EditRecordCell>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
