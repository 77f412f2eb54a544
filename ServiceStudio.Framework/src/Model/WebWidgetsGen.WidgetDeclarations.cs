using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using System.Collections;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		public abstract partial class AbstractTopLevelWidgetWithParentEditRecordAndValidation: AbstractTopLevelWidgetWithParentEditRecord, IAbstractTopLevelWidgetWithParentEditRecordAndValidation {
			/// <summary>
			/// Adds nothing of its own, so its scope children are exactly those of the base
			/// edit-record entry.
			/// </summary>
			protected partial class AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry : AbstractTopLevelWidgetWithParentEditRecordScopeEntry {
			}
		}
		public abstract partial class AbstractWebBlockInstance: AbstractTopLevelWidget, IAbstractWebBlockInstance {
		}
		public sealed partial class Button: AbstractSubmitWidget, IButton {
			public sealed new partial class Kind: AbstractSubmitWidgetKind<Button.Kind> {
			}
		}
		public sealed partial class CheckBox: AbstractTopLevelWidgetWithParentEditRecordAndValidation, ICheckBox {
			public sealed new partial class Kind: AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<CheckBox.Kind> {
			}
		}
	}
}
