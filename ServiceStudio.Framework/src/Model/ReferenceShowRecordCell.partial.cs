using BridaNia.RuntimeCommon;

using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
	using Common;

	public static partial class WebWidgets
	{
		public sealed partial class ReferenceShowRecordCell
		{

			/// <summary>
			/// Maps the kind of the widget.
			/// </summary>
			protected override WidgetKind TopLevelParentKind
			{
				// Ties the cell to a ReferenceShowRecord as its top-level parent.
				get { return WidgetKind.ReferenceShowRecord; }
			}

			/// <summary>
			/// Location of the CSS. 
			/// </summary>
			public override string CustomStyleLocation
			{
				// Cells share the reference show record class constant for their styling.
				get { return StudioConstants.HTML_CLASS_REFERENCE_SHOW_RECORD; }
			}
		}
	}
}
