/*
 * Declares five abstract widget classes of WebWidgets: single-record cell, single-record row,
 * single-record table, submit widget and table. Each has other partial parts and a long interface
 * list. Four of them nest a scope cache and a scope entry that extend the matching nested classes
 * of their base widget, so scope types follow the widget hierarchy. For example, the single-record
 * table cache extends the table cache, which extends the top-level widget cache. None of these
 * nested classes adds scope entries or state of its own. Each only forwards constructor arguments,
 * defers AddEntries to the base, and exposes a private Owner cast back to its own widget type.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Reactive.Linq;
using System.Reactive;
using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Internal.Db;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;

#pragma warning disable 162

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{

	public abstract partial class AbstractReferenceSingleRecordCell: WebWidgets.AbstractReferenceCellWithColumnAndRowSpan, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSingleRecordCell, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties
	{
	}

	public abstract partial class AbstractReferenceSingleRecordRow: WebWidgets.AbstractReferenceRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSingleRecordRow, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
	{
        /// <summary>
        /// Abstract, so each concrete single-record row must return its own kind value; nothing in
        /// this part computes or stores it.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordRowKind AbstractReferenceSingleRecordRowKind { get; }
		/// <summary>
		/// Scope cache for single-record rows; it builds nothing itself, so its entries are exactly
		/// those the row cache produces for the same owner.
		/// </summary>
		protected class AbstractReferenceSingleRecordRowScopeCache: WebWidgets.AbstractReferenceRow.AbstractReferenceRowScopeCache
		{
			/// <summary>
			/// Typed view of the base cache's owner field; the cast throws InvalidCastException if
			/// the field holds a non-row object and gives null if the field is null.
			/// </summary>
			private WebWidgets.AbstractReferenceSingleRecordRow Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSingleRecordRow)this.owner;
				}
			}
			
			/// <summary>
			/// Hands the owning row straight to the row cache constructor; whatever storing or
			/// setup happens is done there.
			/// </summary>
			public AbstractReferenceSingleRecordRowScopeCache(WebWidgets.AbstractReferenceSingleRecordRow owner): base(owner)
			{
			}
			#pragma warning disable 162
			/// <summary>
			/// The base call is the whole body, so a single-record row contributes no names beyond
			/// those of a plain row.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}
		
		/// <summary>
		/// Scope entry for a single-record row; it takes a parent entry, a context object and the
		/// owning row, and adds no behaviour to the row entry.
		/// </summary>
		protected class AbstractReferenceSingleRecordRowScopeEntry: WebWidgets.AbstractReferenceRow.AbstractReferenceRowScopeEntry
		{
			/// <summary>
			/// Unlike the cache, which reads its owner field, the entry casts the base's
			/// OwnerObject; a mismatched type makes the cast throw.
			/// </summary>
			private WebWidgets.AbstractReferenceSingleRecordRow Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSingleRecordRow)this.OwnerObject;
				}
			}
			
			/// <summary>
			/// Passes parent, context and owner to the row entry constructor unchanged and in the
			/// same order.
			/// </summary>
			public AbstractReferenceSingleRecordRowScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.AbstractReferenceSingleRecordRow owner): base(parent, context, owner)
			{
			}
			#pragma warning disable 162
		}
	}

	public abstract partial class AbstractReferenceSingleRecordTable: WebWidgets.AbstractReferenceTable, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSingleRecordTable, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
	{
        /// <summary>
        /// Each concrete single-record table must supply this kind value; this part only declares
        /// it.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractReferenceSingleRecordTableKind AbstractReferenceSingleRecordTableKind { get; }
		/// <summary>
		/// Cache for single-record tables, extending the table cache and through it the top-level
		/// widget cache; entry building is entirely inherited.
		/// </summary>
		protected class AbstractReferenceSingleRecordTableScopeCache: WebWidgets.AbstractReferenceTable.AbstractReferenceTableScopeCache
		{
			/// <summary>
			/// Recovers the owner as a single-record table by casting the untyped owner field kept
			/// by the base cache.
			/// </summary>
			private WebWidgets.AbstractReferenceSingleRecordTable Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSingleRecordTable)this.owner;
				}
			}
			
			/// <summary>
			/// Only forwards the owning table to the table cache constructor.
			/// </summary>
			public AbstractReferenceSingleRecordTableScopeCache(WebWidgets.AbstractReferenceSingleRecordTable owner): base(owner)
			{
			}
			#pragma warning disable 162
			/// <summary>
			/// Defers wholly to the table cache, so single-record tables and plain tables expose
			/// the same scope entries.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}
		
		/// <summary>
		/// Entry node for single-record tables; it sits under the table entry and carries no fields
		/// or overrides of its own.
		/// </summary>
		protected class AbstractReferenceSingleRecordTableScopeEntry: WebWidgets.AbstractReferenceTable.AbstractReferenceTableScopeEntry
		{
			/// <summary>
			/// Casts OwnerObject to the single-record table type, so the entry must be created with
			/// such a table as its owner.
			/// </summary>
			private WebWidgets.AbstractReferenceSingleRecordTable Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSingleRecordTable)this.OwnerObject;
				}
			}
			
			/// <summary>
			/// The constructor's owner parameter is typed as a single-record table, so the owner
			/// cast above holds when the base stores this value as OwnerObject.
			/// </summary>
			public AbstractReferenceSingleRecordTableScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.AbstractReferenceSingleRecordTable owner): base(parent, context, owner)
			{
			}
			#pragma warning disable 162
		}
	}

	public abstract partial class AbstractReferenceSubmitWidget: WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
	{
		// Scope cache for submit widgets; it extends the cache of top-level widgets that have a
		// parent edit record, not the plain top-level cache.
		protected class AbstractReferenceSubmitWidgetScopeCache: WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.AbstractReferenceTopLevelWidgetWithParentEditRecordScopeCache
		{
			/// <summary>
			/// Typed access to the submit widget that owns this cache, obtained by casting the
			/// inherited owner field.
			/// </summary>
			private WebWidgets.AbstractReferenceSubmitWidget Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSubmitWidget)this.owner;
				}
			}
			
			/// <summary>
			/// Forwards the submit widget to the parent-edit-record cache constructor and does
			/// nothing else.
			/// </summary>
			public AbstractReferenceSubmitWidgetScopeCache(WebWidgets.AbstractReferenceSubmitWidget owner): base(owner)
			{
			}
			#pragma warning disable 162
			/// <summary>
			/// Any entries tied to the parent edit record come from the base cache; the submit
			/// widget adds none.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}
		
		// Entry for submit widgets, layered on the parent-edit-record entry so it keeps that
		// entry's behaviour unchanged.
		protected class AbstractReferenceSubmitWidgetScopeEntry: WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.AbstractReferenceTopLevelWidgetWithParentEditRecordScopeEntry
		{
			/// <summary>
			/// The cast relies on OwnerObject being the submit widget passed to the constructor
			/// below.
			/// </summary>
			private WebWidgets.AbstractReferenceSubmitWidget Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceSubmitWidget)this.OwnerObject;
				}
			}
			
			/// <summary>
			/// Parent entry, context and submit widget are all forwarded unchanged to the base
			/// entry constructor.
			/// </summary>
			public AbstractReferenceSubmitWidgetScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.AbstractReferenceSubmitWidget owner): base(parent, context, owner)
			{
			}
			#pragma warning disable 162
		}
	}

	public abstract partial class AbstractReferenceTable: WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
	{
		/// <summary>
		/// Table cache, the base for the single-record table cache above; it extends the top-level
		/// widget cache directly.
		/// </summary>
		protected class AbstractReferenceTableScopeCache: WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
		{
			/// <summary>
			/// Casts the inherited owner field to the table type; every single-record table also
			/// passes this cast because it derives from the table.
			/// </summary>
			private WebWidgets.AbstractReferenceTable Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceTable)this.owner;
				}
			}
			
			/// <summary>
			/// Forwards the owning table to the top-level widget cache constructor.
			/// </summary>
			public AbstractReferenceTableScopeCache(WebWidgets.AbstractReferenceTable owner): base(owner)
			{
			}
			#pragma warning disable 162
			/// <summary>
			/// The table adds no entries at this level, so a table and any single-record table both
			/// end up with the top-level widget's entries.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}
		
		/// <summary>
		/// Table entry, which the single-record table entry extends; it only passes its arguments
		/// on to the top-level widget entry.
		/// </summary>
		protected class AbstractReferenceTableScopeEntry: WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
		{
			/// <summary>
			/// Casts OwnerObject to the table type; single-record tables satisfy the cast as well.
			/// </summary>
			private WebWidgets.AbstractReferenceTable Owner
			{
				get
				{
					return (WebWidgets.AbstractReferenceTable)this.OwnerObject;
				}
			}
			
			/// <summary>
			/// Forwards parent, context and owner unchanged to the top-level widget entry
			/// constructor; the owner parameter is typed as a table.
			/// </summary>
			public AbstractReferenceTableScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.AbstractReferenceTable owner): base(parent, context, owner)
			{
			}
			#pragma warning disable 162
		}
	}
}
}
#pragma warning restore 162
