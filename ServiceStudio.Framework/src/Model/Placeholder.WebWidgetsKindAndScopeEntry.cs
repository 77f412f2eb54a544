/*
 * Extends the Placeholder widget in three ways: a static helper that passes a preview-generation
 * change on to a placeholder argument, the kind's single text-child entry, and a scope entry type.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class Placeholder : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget
		{
  /// <summary>
  /// Forwards changeType unchanged to the argument's own IncreasePreviewGeneration and adds no
  /// checks, so a null placeholderArgument throws NullReferenceException.
  /// </summary>
  private static void IncreaseArgumentPreviewGeneration(ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget placeholderArgument, ServiceStudio.Model.PlaceholderArgumentWidget.BubbleChangeType changeType)
  {
   placeholderArgument.IncreasePreviewGeneration(changeType);
  }

			public sealed new partial class Kind : AbstractTopLevelWidgetKind<WebWidgets.Placeholder.Kind>
			{
				/// <summary>
				/// Yields exactly one triplet, built from the string Id, the value true and the
				/// string Text; as an iterator it builds the triplet again on each enumeration.
				/// </summary>
				protected override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> GetTextChildren(WebWidgets.Placeholder placeholder) {
					yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("Id", true, "Text");
				}
			}

			private partial class PlaceholderScopeEntry : WebWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
				/// <summary>
				/// Adds no state or logic: the scope context and the top-level widget parent both
				/// go straight to the base scope entry constructor.
				/// </summary>
				public PlaceholderScopeEntry(IScopeContext context, global::ServiceStudio.Model.Interfaces.ITopLevelWidgetParent widgetParent) : base(context, widgetParent) { }
			}
		}
	}
}
