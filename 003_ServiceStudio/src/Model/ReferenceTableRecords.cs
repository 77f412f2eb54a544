using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Xml.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using Newtonsoft.Json;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	/// <summary>
	/// Dynamic widget child table of type Records
	/// </summary>
	public static partial class WebWidgets {
		public sealed partial class ReferenceTableRecords : WebWidgets.AbstractReferenceTable, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords {
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
			get {
				// When there are no text resources this returns an empty sequence, never null.
				return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
		}

			/// <summary>
			/// The Culture enum is converted to a CultureInfo before being passed to the model's
			/// translation method.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.CellHeight => CellHeight;
			System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.CellSpacing => CellSpacing;
			BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
			BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
			BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EvenLineStyle => EvenLineStyle;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.HeaderStyle => HeaderStyle;
			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.LineCount => LineCount;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.MarginLeft => MarginLeft;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.MarginTop => MarginTop;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.OddLineStyle => OddLineStyle;
			bool BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.ShowHeader => ShowHeader;
			/// <summary>
			/// The signature's StyleClasses is backed by the Style property.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.StyleClasses => Style;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.Width => Width;
			BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.DataRow => DataRow;
			/// <summary>
			/// OfType both filters and casts, so any extended property that does not implement the
			/// signature interface is left out.
			/// </summary>
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
 		}
	}
}
