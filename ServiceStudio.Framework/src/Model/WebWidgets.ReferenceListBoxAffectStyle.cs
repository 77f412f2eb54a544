/*
 * Makes the list box's AffectStyle and AffectLook overrides both read the same
 * YesBasedOnSelectionMode value, so the widget reports the two flags together and they never
 * disagree.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Properties;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox, ILegacyWidgetWithFormatting
		{
#pragma warning disable 1591
			/// <summary>
			/// Computed on each read rather than stored, so the result follows any later change to
			/// the value YesBasedOnSelectionMode returns.
			/// </summary>
			public override bool AffectStyle { get {return YesBasedOnSelectionMode;} }
			/// <summary>
			/// Keep this in step with AffectStyle above, since both return the same member.
			/// </summary>
			public override bool AffectLook { get {return YesBasedOnSelectionMode;} }

#pragma warning restore 1591
		}
	}
}
