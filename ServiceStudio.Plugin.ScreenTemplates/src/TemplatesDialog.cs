/*
 * Defines the value types exchanged with a script-side templates dialog, and the host class that
 * connects that dialog to .NET code. TemplatesDialog points the base view host at the generated
 * TemplatesDialog.js module and supplies a Properties object as its native object. It also passes
 * six initial property values under camelCase names. Each Properties method forwards to the
 * owner's .NET event of the same name, so subscribers supply templates and reasons and handle
 * clicks. In the other direction, SetUpdateStatus calls the script's setUpdateStatus method.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    /// <summary>
    /// Each of these types is a struct, so assigning one or reading it from a property or array
    /// copies it. Setting a member on that copy leaves the original unchanged.
    /// </summary>
    public struct ScreenDescription
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string[] Tags { get; set; }
        public string[] Categories { get; set; }
        public bool IsScaffolding { get; set; }
        public bool IsThemeCompatible { get; set; }    // updates the client side "compatible" property
        public string TargetThemeName { get; set; }    // the theme name (not the app name)
        public string TargetThemeAppName { get; set; } // the theme app name
        public string PreviewURL { get; set; }
        public double PreviewGeneration { get; set; }
        /// <summary>
        /// A default ScreenComposition has Show false and a null ScreenCompositionElements array,
        /// so readers must allow for a missing element list.
        /// </summary>
        public ScreenComposition ScreenComposition { get; set; }
    }

    public struct ScreenCompositionElement
    {
        public bool Selected { get; set; }
        public string TargetComponentName { get; set; }
        public string TargetComponentLabel { get; set; }
        public string InputParameterName { get; set; }
    }

    public struct ScreenComposition
    {
        public bool Show { get; set; }
        public ScreenCompositionElement[] ScreenCompositionElements { get; set; }
    }

    public struct TemplateKey
    {
        public string Key { get; set; }
        public string Hash { get; set; } // Hash of the template
    }

    public struct TelemetryEventParameters {
		public string parameter { get; set; }
		public string[] info { get; set; }
	}

    public struct ScreenOptions
    {
        public bool IsIncludeInMenuAvailable { get; set; } // Determines if the checkbox is available to be checked
        public bool IsIncludeInMenuEnabled { get; set; }   // Determines if the checkbox is selected when the dialog opens
        public bool IncludeInMenu { get; set; }            // Determines if the checkbox is checked or not
    }

    public struct TemplateDialogFeatures
    {
        public bool IncludeScreenInMenu { get; set; }
    }
    public struct TemplatesDialogState
    {
        public ScreenDescription[] templates { get; set; }
        public string selectedTemplate { get; set; }
        public string screenName { get; set; }
        public EmptyListReason emptyReason { get; set; }
        public UpdateListStatus updateStatus { get; set; }
        public bool isTemplateNameDisabled { get; set; }
        public ScreenOptions screenOptions { get; set; }
        public ScreenComposition screenComposition { get; set; }
    }

    public class TemplatesDialog : PluginAPI.View.ViewHost, ITemplatesDialog
    {
        /// <summary>
        /// Path of the generated script module the host loads; NativeObjectName and ModuleName
        /// below both use the same TemplatesDialog name.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.Plugin.ScreenTemplates/Generated/TemplatesDialog.js";
        protected override string NativeObjectName => "TemplatesDialog";
        protected override string ModuleName => "TemplatesDialog";

        public TemplateDialogFeatures Features { get; set; }
        public bool CanIncludeScreenInMenu { get; set; }
        public bool IsEmailScreen { get; set; }
        public bool IsFeedbackDisabled { get; set; }
        public InfoMessageReason InfoMessageReason { get; set; }
        public string TargetFlowName { get; set; }

        /// <summary>
        /// Pushes a new list update status to the script view by invoking its setUpdateStatus
        /// method with the value; nothing comes back to .NET.
        /// </summary>
        public void SetUpdateStatus(UpdateListStatus updateListStatus)
        {
            ExecutionEngine.ExecuteMethod(this, "setUpdateStatus", updateListStatus);
        }

        /// <summary>
        /// Each call creates a fresh Properties bound to this dialog. Properties reads the events
        /// through Owner at call time, so handlers subscribed after creation are still reached.
        /// </summary>
        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// The twelve names match the twelve IProperties methods in the same order, written in
        /// camelCase; keep both lists in step when adding or removing a callback.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                // A new array is built on every read, so changing a returned array does not affect
                // later reads.
                return new string[] {
                    "getTemplates",
                    "getEmptyListReason",
                    "refreshTemplates",
                    "viewRenderedWithData",
                    "createScreenClick",
                    "cancelClick",
                    "submitFeedbackClick",
                    "sendTelemetryEvent",
                    "openDoc",
                    "openTemplatesAppOnForge",
                    "openForgeResults",
                    "letUsKnowClick",
                    };
            }
        }

        /// <summary>
        /// Built on each read from the current property values, so later property changes are not
        /// reflected in an array already returned. Features is a struct and InfoMessageReason an
        /// enum, so boxing copies them into the pairs.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object> ("features", Features),
                    new KeyValuePair<string, object> ("canIncludeScreenInMenu", CanIncludeScreenInMenu),
                    new KeyValuePair<string, object> ("isEmailScreen", IsEmailScreen),
                    new KeyValuePair<string, object> ("isFeedbackDisabled", IsFeedbackDisabled),
                    new KeyValuePair<string, object> ("infoMessageReason", InfoMessageReason),
                    new KeyValuePair<string, object> ("targetFlowName", TargetFlowName),
                };
            }
        }

        /// <summary>
        /// These events are raised only through Properties. With no subscriber, each call does
        /// nothing or returns a default, as the Properties members show.
        /// </summary>
        public event TemplatesDialogGetTemplatesEventHandler GetTemplates;
        public event TemplatesDialogGetEmptyListReasonEventHandler GetEmptyListReason;
        public event TemplatesDialogRefreshTemplatesEventHandler RefreshTemplates;
        public event TemplatesDialogViewRenderedWithDataEventHandler ViewRenderedWithData;
        public event TemplatesDialogCreateScreenClickEventHandler CreateScreenClick;
        public event TemplatesDialogCancelClickEventHandler CancelClick;
        public event TemplatesDialogSubmitFeedbackClickEventHandler SubmitFeedbackClick;
        public event TemplatesDialogSendTelemetryEventEventHandler SendTelemetryEvent;
        public event TemplatesDialogOpenDocEventHandler OpenDoc;
        public event TemplatesDialogOpenTemplatesAppOnForgeEventHandler OpenTemplatesAppOnForge;
        public event TemplatesDialogOpenForgeResultsEventHandler OpenForgeResults;
        public event TemplatesDialogLetUsKnowClickEventHandler LetUsKnowClick;

        /// <summary>
        /// Contract of the native object, one method per entry in Events. GetTemplates,
        /// GetEmptyListReason and RefreshTemplates are the only members that return a value.
        /// </summary>
        internal interface IProperties
        {
            ScreenDescription[] GetTemplates();
            EmptyListReason GetEmptyListReason();
            ScreenDescription[] RefreshTemplates();
            void ViewRenderedWithData();
            void CreateScreenClick(string key, string name, bool compatible, bool includeInMenu, ScreenComposition screenComposition);
            void CancelClick();
            void SubmitFeedbackClick();
            void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters);
            void OpenDoc(double helpId);
            void OpenTemplatesAppOnForge();
            void OpenForgeResults();
            void LetUsKnowClick();
        }

        /// <summary>
        /// Thin adapter that turns each interface call into a null-conditional raise of the owner's
        /// event of the same name, passing the arguments through unchanged.
        /// </summary>
        private class Properties : IProperties
        {
            protected TemplatesDialog Owner { get; }

            public Properties(TemplatesDialog owner) => Owner = owner;
            /// <summary>
            /// Returns null rather than an empty array when nobody handles GetTemplates;
            /// RefreshTemplates below behaves the same way.
            /// </summary>
            public ScreenDescription[] GetTemplates() => Owner.GetTemplates?.Invoke();
            /// <summary>
            /// With no handler, the null-conditional call yields a null EmptyListReason?, which ??
            /// replaces with EmptyListReason.None.
            /// </summary>
            public EmptyListReason GetEmptyListReason() => Owner.GetEmptyListReason?.Invoke() ?? EmptyListReason.None;
            public ScreenDescription[] RefreshTemplates() => Owner.RefreshTemplates?.Invoke();
            public void ViewRenderedWithData() => Owner.ViewRenderedWithData?.Invoke();
            public void CreateScreenClick(string key, string name, bool compatible, bool includeInMenu, ScreenComposition screenComposition) => Owner.CreateScreenClick?.Invoke(key, name, compatible, includeInMenu, screenComposition);
            public void CancelClick() => Owner.CancelClick?.Invoke();
            public void SubmitFeedbackClick() => Owner.SubmitFeedbackClick?.Invoke();
            public void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters) => Owner.SendTelemetryEvent?.Invoke(eventName, telemetryParameters);
            public void OpenDoc(double helpId) => Owner.OpenDoc?.Invoke(helpId);
            public void OpenTemplatesAppOnForge() => Owner.OpenTemplatesAppOnForge?.Invoke();
            public void OpenForgeResults() => Owner.OpenForgeResults?.Invoke();
            public void LetUsKnowClick() => Owner.LetUsKnowClick?.Invoke();
        }
    }
}
