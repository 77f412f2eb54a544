namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model.UI.Legacy;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI;
    using System.IO;
    using ScopeEntry = ServiceStudio.Scope.ScopeEntry;
    using ServiceStudio.Undo;
    using ServiceStudio.Commands;
    using ServiceStudio.Properties;
    using Action = System.Action;
    using ServiceStudio.Scope;
    using ServiceStudio.Expressions;
    using ServiceStudio.WeakReferences;
    using Type = System.Type;
    using ServiceStudio.Model.Interfaces;
    using System.CodeDom.Compiler;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.Model.UI;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

    public static partial class WebWidgets {
		public sealed partial class InlineExpression : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IExpressionWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, IHtmlElementWidget, ILegacyWidgetWithFormatting, WebWidgetInterfaces.IInlineExpression, ServiceStudio.PluginAPI.Model.UI.Legacy.IInlineExpression, INonReferenceInlineExpressionWidget, IObjectThatMayContainJavaScript, IObjectWithWritableName {
        }

		public sealed partial class Input : AbstractInput, IInputWidget, IInputWidgetSignature, WebWidgetInterfaces.IInput, ILegacyWidgetWithFormatting {
                /// <summary>
                /// Designer metadata for the Input widget: its metadata collections, its editable
                /// atom properties in display order, and its output variables.
                /// </summary>
                public sealed partial class Kind : AbstractInputKind<Input.Kind> {

                }
        }

		public sealed partial class InputFilename : AbstractTopLevelWidgetWithParentEditRecord, IInputFilenameWidget, IInputFilenameWidgetSignature, ISubmittableWidget, IHtmlElementWidget, ILegacyWidgetWithFormatting, WebWidgetInterfaces.IInputFilename, IObjectWithWritableName {
                /// <summary>
                /// Designer metadata for the file upload widget. Only Collections is overridden, so
                /// every other member of the Kind uses what
                /// AbstractTopLevelWidgetWithParentEditRecordKind provides.
                /// </summary>
                public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordKind<InputFilename.Kind> {
                }
        }
}
}
