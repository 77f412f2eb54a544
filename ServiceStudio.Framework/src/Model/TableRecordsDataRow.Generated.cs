/*
 * Adapts a table data row to the BridaNia widget and row interfaces by implementing each member
 * explicitly on top of the class's own collections and methods. The mutable `ISequence` views are
 * rebuilt on every access, each wrapping a delegate that returns the current collection together
 * with an identity conversion per element. The read-only signature views filter the same
 * collections by interface type. The create methods construct new child objects with this row as
 * their parent.
 */
namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		partial class TableRecordsDataRow : AbstractTableRecordsRow, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidget, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow {
			/// <summary>
			/// Each read builds a new wrapper rather than caching one, and the delegate returns
			/// `Metadata` when the wrapper invokes it.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(delegate { return Metadata; }, delegate(AbstractMetadata c) { return c; }); } }
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }
			/// <summary>
			/// Yields an empty sequence, never null, when either `TextResources` or its `Resources`
			/// is null.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { var result = TextResources?.Resources; return result ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

			/// <summary>
			/// Converts the enumeration culture to a `CultureInfo` and delegates to the class's own
			/// overload.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }

			BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.ICellWidget> BridaNia.Model.UI.Web.Widgets.IRowWidget.Cells { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.ICellWidget, TableRecordsDataCell>(delegate { return Cells; }, delegate(TableRecordsDataCell c) { return c; }); } }
			BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IRowWidget.ExtendedProperties { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(delegate { return ExtendedProperties; }, delegate(ExtendedProperty c) { return c; }); } }

			/// <summary>
			/// Casts this row to `IParent&lt;TableRecordsDataCell&gt;`, which the other part of the
			/// class implements explicitly, and converts the interface key with
			/// `AbstractObject.ToObjectKey` before constructing the cell.
			/// </summary>
			BridaNia.Model.UI.Web.Widgets.ICellWidget BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateCell(string name, BridaNia.Model.IKey key) { return new TableRecordsDataCell((ServiceStudio.Model.Interfaces.IParent<TableRecordsDataCell>) this, AbstractObject.ToObjectKey(key), name); }
			BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateExtendedProperty() { return new ExtendedProperty((AbstractRow) this); }

			/// <summary>
			/// `OfType` skips any cell that does not implement the signature interface instead of
			/// throwing.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells { get { return System.Linq.Enumerable.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>(Cells); } }
			System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties { get { return System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(this.ExtendedProperties); } }
		}
	}
}
