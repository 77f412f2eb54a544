using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ErrorHandling;
using ServiceStudio.EventProcessing;
using ServiceStudio.Export;
using ServiceStudio.Import;
using ServiceStudio.Model.BPDesigner;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.EmbeddedApplications;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.BPDesignerInterfaces;
using ServiceStudio.Model.Interfaces.CommonModelInterfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Solutions;
using ServiceStudio.Model.Solutions.ModelValidation;
using ServiceStudio.Model.WebScreens;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.IR;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.BusinessProcess;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.State;
using BridaNia.Internal.DB;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys.Internal;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Solutions.ModelValidation.Validators;
using ServiceStudio.ApplicationFiles;
using ServiceStudio.Minification;
using ServiceStudio.Types;
using ServiceStudio.SystemFilters;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Compilation;
using ServiceStudio.Deployment;
using BridaNia.Internal;
using ServiceStudio.FindUsages;
using ServiceStudio.Services;
using BridaNia.HubEdition.RuntimeCommon;
using ServiceStudio.CrossPlatform;
using ServiceStudio.Model.Language;
using ServiceStudio.Configuration.Solutions;
using ServiceStudio.Model.Helpers;
using ServiceStudio.Widgets;

#pragma warning disable 108, 109

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		// ------------------------------------------------------------------------------------------------
		//  Edit Record Cell
		// ------------------------------------------------------------------------------------------------
		public sealed partial class EditRecordCell : AbstractSingleRecordCell, IEditRecordCell
		{
		}
	}
}
