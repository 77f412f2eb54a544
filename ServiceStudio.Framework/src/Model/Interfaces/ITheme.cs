/*
 * Describes a visual theme that refers to a base theme and carries style sheets, style values,
 * Boolean images, grid sizing and layout blocks. Most grid sizes are writable, while their
 * defaults and the grid width are read-only. Two of the layout lookups come in pairs, one of which
 * takes a ref string for an error message.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model.Interfaces
{
	public interface ITheme : IObjectWithPropertiesReferedByName, IReferer, IObjectWithWebStyleSheet, IObjectWithInvisibleWebStyleSheet, IObjectWithThemeValues, ServiceStudio.PluginAPI.Model.UI.ITheme
	{
		/// <summary>
		/// The base is itself an ITheme, so themes can form a chain.
		/// </summary>
		ITheme BaseTheme{ get; }

		/// <summary>
		/// The images that stand for true and false when a Boolean value is shown on a screen; null
		/// when the theme sets none.
		/// </summary>
		AbstractImage TrueImage { get; }
		AbstractImage FalseImage { get; }

		string Name { get; }
		/// <summary>
		/// The theme's style values (its ThemeValues children).
		/// </summary>
		System.Collections.Generic.IEnumerable<AbstractThemeValues> ThemeStyleValues { get; }
		
		#region intelliWARP downgrade methods and properties 

		/// <summary>
		/// Read-only, set by the implementer.
		/// </summary>
		bool HasLoop { get; }
		ITheme GetFirstThemeWithGrid();
		int GridColumns { get; set; }
		bool HasErrorHandlingDefined { get; }
		bool Mobile { get; set; }
		BridaNia.Model.Implementation.Enumerations.GridType UseGrid { get; set; }
		int GutterWidth { get; set; }
		int ColumnWidth { get; set; }
		/// <summary>
		/// Has no setter, unlike the column and gutter sizes.
		/// </summary>
		int GridWidth { get; }
		/// <summary>
		/// Nullable, unlike the other sizes, so either bound can hold no value.
		/// </summary>
		int? MinWidth { get; set; }
		int? MaxWidth { get; set; }
		int GutterPercentage { get; set; }

		int GridColumnsDefaultValue { get; }
		int ColumnWidthDefaultValue { get; }
		int GutterWidthDefaultValue { get; }
		IServerWebBlock GetNewEmailScreenLayout();
		IWebBlock GetLayout();
		/// <summary>
		/// This overload passes an error message back through the ref string; the one above has no
		/// such channel.
		/// </summary>
		IWebBlock GetLayout(ref string intelliWarpErrorMessage);
		IWebBlock HeaderWebBlock { get; }
		IWebBlock MenuWebBlock { get; }
		IWebBlock FooterWebBlock { get; }
		IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup);
		IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup, ref string intelliWarpErrorMessage);
		
		void ComputeGridProperties();
		/// <summary>
		/// Name is read-only here, so renaming through this contract goes through SetName.
		/// </summary>
		void SetName(string name);
		#endregion
	}
}
