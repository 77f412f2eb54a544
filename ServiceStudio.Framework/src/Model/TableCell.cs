/*
 * Implements a table cell widget that adds a Width property to the base spanning cell. It exposes
 * the cell to the plugin model interfaces, whose members delegate to the cell's own properties and
 * collections; the widget's vertical alignment is cast between the two VerticalAlignment enums. A
 * Width change is normalized and recorded as an undoable field change under the write lock, then
 * raises a property update. Width is appended to the cell's cached descriptor list, found by name
 * before the base lookup, and validated after the base properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
	partial class WebWidgets
	{
		public sealed partial class TableCell : AbstractCellWithColumnAndRowSpan, Interfaces.WebWidgetInterfaces.ITableCell, ICellWidget, ICellWidgetSignature
		{
			private string _width;
			/// <summary>
			/// Per-instance cache of the descriptor list, filled on first read of Properties.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region IUIModel<IWidget> Members

			/// <summary>
			/// The wrapper reads Metadata through a delegate each time, so it reflects the live
			/// collection.
			/// </summary>
			ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

			#endregion

			#region IUIModel<IWidgetSignature> Members

			IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

			#endregion

			#region IUIModel<ICellWidget> Members

			int? ICellWidget.ColumnSpan
			{
				get => ColumnSpan;
				set => ColumnSpan = value;
			}

			string ICellWidget.Height
			{
				get => Height;
				set => Height = value;
			}

			string ICellWidget.Name
			{
				get => Name;
				set => SetName(value);
			}

			string ICellWidget.StyleClasses
			{
				get => Style;
				set => Style = value;
			}

			VerticalAlignment ICellWidget.VerticalAlignment
			{
				get => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;
				// The cast maps the enums by numeric value, so the two VerticalAlignment types
				// must keep matching underlying values.
				set => VerticalAlignment = (BridaNia.Model.Implementation.Enumerations.VerticalAlignment)value;
			}

			ISequence<IExtendedProperty> ICellWidget.ExtendedProperties => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);

			ISequence<IWebWidget> ICellWidget.Widgets => new SequenceOfModelObjects<IWebWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c);

			IExtendedProperty ICellWidget.CreateExtendedProperty() => new ExtendedProperty(this);

			/// <summary>
			/// The public key is converted to an internal object key before the widget is created
			/// under this cell.
			/// </summary>
			T ICellWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key) => ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);

			#endregion

			#region IUIModel<ICellWidgetSignature> Members

			int? ICellWidgetSignature.ColumnSpan => ColumnSpan;

			string ICellWidgetSignature.Height => Height;

			string ICellWidgetSignature.StyleClasses => Style;

			VerticalAlignment ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;

			IEnumerable<IExtendedPropertySignature> ICellWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();

			IEnumerable<IWebWidgetSignature> ICellWidgetSignature.Widgets => ChildWidgets.OfType<IWebWidgetSignature>();

			#endregion

			public sealed override AbstractCellWithColumnAndRowSpanKind AbstractCellWithColumnAndRowSpanKind => AbstractCellWithColumnAndRowSpanKind<Kind>.Instance;

			private void SetWidth(string value, SetReason reason)
			{
				// The value is normalized first, so the comparison below sees the cleaned string.
				// An unchanged value creates no undo entry and raises no event.
				value = value.FixEmptyStringAndRemoveNewLines();
				if (_width != value) {
					EnterWriteLock();
					try {
						// The change record is created before the assignment, while the getter
						// still returns the old width.
						Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						OnPropertyUpdate(WidthPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			public string Width
			{
				get { return _width; }
				set { SetWidth(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Casts the generic parent, so it throws if the cell ever sits under something other
			/// than a TableRow.
			/// </summary>
			public WebWidgets.TableRow Parent => (WebWidgets.TableRow)GetParent();

			#region Execute

			public sealed override void Execute(ParentDependentAction action)
			{
				// Actions that depend on the parent receive the owning row together with this
				// cell.
				action.Execute(Parent, this);
			}

			#endregion

			#region Visitor

			[DebuggerNonUserCode]
			public override sealed void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			#endregion

			#region Properties

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Base descriptors plus Width, materialized once per instance and reused
					// afterwards.
					if (properties == null) properties = base.Properties.Concat(WidthPropertyDescriptor).ToArray();
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// Width is matched first because the base lookup does not know about this
				// property.
				if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			#endregion

			#region Update

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Width is validated after the base properties, so its messages follow theirs.
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
			}
			#endregion
		}
	}
}
