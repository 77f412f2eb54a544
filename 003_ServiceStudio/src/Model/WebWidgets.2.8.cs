using ServiceStudio.UserInterface.Properties;
using ServiceStudio.UserInterface.QuickChangeProperties;
using ServiceStudio.Commands;
using ServiceStudio.UserInterface;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Services;
using ServiceStudio.Services.ExistingElements;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Search;
using ServiceStudio.Validation;
using ServiceStudio.Services.Resource;
using ServiceStudio.Export;
using ServiceStudio.Services.Analysis;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.MenuCreation;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.V1;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.UI;
using ServiceStudio.Collections;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.RuntimeComponents;
using ServiceStudio.DataObjectReferences;
using ServiceStudio.DataReference;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Processes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Validation.ValidationItems;
using ServiceStudio.Scope;
using ServiceStudio.StylesTabService;
using ServiceStudio.Solutions;
using ServiceStudio.Contexts;

#pragma warning disable 1591

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox, ILegacyWidgetWithFormatting
		{
		}
#pragma warning restore 1591
	}
}
