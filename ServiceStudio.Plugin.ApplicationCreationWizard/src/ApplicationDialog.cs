/*
 * Hosts the application creation wizard as a web view and lets a .NET caller drive it. Calls from
 * the JavaScript module reach the nested Properties bridge, which raises the matching .NET event
 * on ApplicationDialog. CreateApplicationDialog builds a fresh dialog for each ShowDialog call and
 * sets its flags. It wires the event handlers, which share local state through closures: the
 * fetched templates, the sample apps, the result and one cancellation source. It then shows the
 * dialog and returns whatever ApplicationInfo the handlers left behind. Templates are fetched as
 * soon as wiring starts, while sample apps are fetched only on first demand.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.ApplicationCreationWizard;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.ApplicationCreationWizard.Model;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.PluginAPI.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Plugin.ApplicationCreationWizard {
public class ApplicationDialog : ViewHost, IApplicationDialog {
	/// <summary>
	/// The events come in the same order as the names in Events, one for each method of
	/// IProperties.
	/// </summary>
	public event ApplicationDialogGetInitialStateEventHandler GetInitialState;
	public event ApplicationDialogLoadTemplatesEventHandler LoadTemplates;
	public event ApplicationDialogGetTemplatesEventHandler GetTemplates;
	public event ApplicationDialogGetHighlightedTemplatesEventHandler GetHighlightedTemplates;
	public event ApplicationDialogLoadSampleAppsEventHandler LoadSampleApps;
	public event ApplicationDialogGetSampleAppsEventHandler GetSampleApps;
	public event ApplicationDialogCancelClickEventHandler CancelClick;
	public event ApplicationDialogSendTelemetryEventEventHandler SendTelemetryEvent;
	public event ApplicationDialogOpenDocEventHandler OpenDoc;
	public event ApplicationDialogOpenLinkEventHandler OpenLink;
	public event ApplicationDialogOpenErrorLinkEventHandler OpenErrorLink;
	public event ApplicationDialogStartFromAppSelectedEventHandler StartFromAppSelected;
	public event ApplicationDialogCreateAppClickEventHandler CreateAppClick;
	public event ApplicationDialogInstallSampleAppEventHandler InstallSampleApp;
	public event ApplicationDialogSampleAppsFeedbackClickedEventHandler SampleAppsFeedbackClicked;
	public event ApplicationDialogOpenAppInfoDocumentationEventHandler OpenAppInfoDocumentation;
	public event ApplicationDialogOpenLivePreviewUrlEventHandler OpenLivePreviewUrl;
	public event ApplicationDialogOpenForgeResultsEventHandler OpenForgeResults;
	public event ApplicationDialogHasFeedbackDialogFromBackButtonPresentedEventHandler HasFeedbackDialogFromBackButtonPresented;
	public event ApplicationDialogFeedbackDialogFromBackButtonClickedEventHandler FeedbackDialogFromBackButtonClicked;

	/// <summary>
	/// Called from the LoadTemplates continuation once the template fetch has finished, so the view
	/// knows it can now call getTemplates.
	/// </summary>
	public void TemplatesLoaded() {
		this.ExecutionEngine.ExecuteMethod(this, "templatesLoaded");
	}

	/// <summary>
	/// Called from the LoadSampleApps continuation after sampleAppsInfo has been replaced, so the
	/// view can then call getSampleApps.
	/// </summary>
	public void SampleAppsLoaded() {
		this.ExecutionEngine.ExecuteMethod(this, "sampleAppsLoaded");
	}

	/// <summary>
	/// Dialog titles: the new label is used when jumping to the info step or when there is no
	/// existing app, and the edit label otherwise.
	/// </summary>
	private const string NewApplicationLabel = "New Application";
	private const string EditApplicationLabel = "Edit Application";

	/// <summary>
	/// These flags reach the view only through PropertiesValues, so callers set them before the
	/// dialog is shown.
	/// </summary>
	public bool EditMode { get; set; }
	public bool IsFeedbackDisabled { get; set; }
	public bool JumpToInfoStep { get; set; }
	public bool IsPGEApplicationCreationExperienceEnabled { get; set; }
	public bool IsRunningMobileTutorial { get; set; }
	public bool IsForgeSupported { get; set; }
	public bool IsSelectSampleAppDialogEnabled { get; set; }
	protected override string MainJsSource { get { return "/ServiceStudio.Plugin.ApplicationCreationWizard/Generated/ApplicationDialog.js"; } }
	protected override string NativeObjectName { get { return "ApplicationDialog"; } }
	protected override string ModuleName { get { return "ApplicationDialog"; } }
	/// <summary>
	/// The bridge object that the view calls into, exposed under NativeObjectName.
	/// </summary>
	protected override object CreateNativeObject()
	{
		return new Properties(this);
	}
	protected override string[] Events { get { return new string[] { "getInitialState", "loadTemplates", "getTemplates", "getHighlightedTemplates", "loadSampleApps", "getSampleApps", "cancelClick", "sendTelemetryEvent", "openDoc", "openLink", "openErrorLink", "startFromAppSelected", "createAppClick", "installSampleApp", "sampleAppsFeedbackClicked", "openAppInfoDocumentation", "openLivePreviewUrl", "openForgeResults", "hasFeedbackDialogFromBackButtonPresented", "feedbackDialogFromBackButtonClicked" }; } }
	/// <summary>
	/// Builds a fresh snapshot on every read, so it reflects the flag values at the moment the host
	/// asks for them.
	/// </summary>
	protected override KeyValuePair<string, object>[] PropertiesValues { get { return new KeyValuePair<string, object>[] { new KeyValuePair<string, object>("editMode", this.EditMode), new KeyValuePair<string, object>("isFeedbackDisabled", this.IsFeedbackDisabled), new KeyValuePair<string, object>("jumpToInfoStep", this.JumpToInfoStep), new KeyValuePair<string, object>("isPGEApplicationCreationExperienceEnabled", this.IsPGEApplicationCreationExperienceEnabled), new KeyValuePair<string, object>("isRunningMobileTutorial", this.IsRunningMobileTutorial), new KeyValuePair<string, object>("isForgeSupported", this.IsForgeSupported), new KeyValuePair<string, object>("isSelectSampleAppDialogEnabled", this.IsSelectSampleAppDialogEnabled) }; } }

	internal interface IProperties {
		AppInfo GetInitialState();
		void LoadTemplates();
		AppTemplateListInfo GetTemplates();
		AppTemplateListInfo GetHighlightedTemplates();
		void LoadSampleApps();
		SampleAppInfo[] GetSampleApps();
		void CancelClick();
		void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters);
		void OpenDoc(double helpId);
		void OpenLink();
		void OpenErrorLink();
		void StartFromAppSelected();
		string CreateAppClick(string key, SegmentationKind kind, string name, string description, string primaryColor, string image);
		void InstallSampleApp(string appKey);
		void SampleAppsFeedbackClicked();
		void OpenAppInfoDocumentation(string url);
		void OpenLivePreviewUrl(SampleAppInfo app);
		void OpenForgeResults(bool[] appKindFilter);
		bool HasFeedbackDialogFromBackButtonPresented();
		void FeedbackDialogFromBackButtonClicked();
	}

	/// <summary>
	/// Each method raises the owner's event of the same name. When no handler is attached it
	/// returns the default of its return type: null for the reference results and false for the
	/// bool.
	/// </summary>
	private class Properties : IProperties {
		protected ApplicationDialog Owner { get; }

		public Properties(ApplicationDialog owner)
		{
			this.Owner = owner;
		}

		public AppInfo GetInitialState()
		{
			// With no GetInitialState handler the view receives default(AppInfo).
			return this.Owner.GetInitialState?.Invoke() ?? default(AppInfo);
		}

		public void LoadTemplates()
		{
			this.Owner.LoadTemplates?.Invoke();
		}

		public AppTemplateListInfo GetTemplates()
		{
			return this.Owner.GetTemplates?.Invoke() ?? default(AppTemplateListInfo);
		}

		public AppTemplateListInfo GetHighlightedTemplates()
		{
			return this.Owner.GetHighlightedTemplates?.Invoke() ?? default(AppTemplateListInfo);
		}

		public void LoadSampleApps()
		{
			this.Owner.LoadSampleApps?.Invoke();
		}

		public SampleAppInfo[] GetSampleApps()
		{
			// With no handler the view receives null rather than an empty array.
			return this.Owner.GetSampleApps?.Invoke() ?? null;
		}

		public void CancelClick()
		{
			this.Owner.CancelClick?.Invoke();
		}

		public void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters)
		{
			this.Owner.SendTelemetryEvent?.Invoke(eventName, telemetryParameters);
		}

		public void OpenDoc(double helpId)
		{
			this.Owner.OpenDoc?.Invoke(helpId);
		}

		public void OpenLink()
		{
			this.Owner.OpenLink?.Invoke();
		}

		public void OpenErrorLink()
		{
			this.Owner.OpenErrorLink?.Invoke();
		}

		public void StartFromAppSelected()
		{
			this.Owner.StartFromAppSelected?.Invoke();
		}

		public string CreateAppClick(string key, SegmentationKind kind, string name, string description, string primaryColor, string image)
		{
			// By the contract of the handler in CreateApplicationDialog, null means creation
			// succeeded and a non-empty string is an error message for the view.
			return this.Owner.CreateAppClick?.Invoke(key, kind, name, description, primaryColor, image) ?? null;
		}

		public void InstallSampleApp(string appKey)
		{
			this.Owner.InstallSampleApp?.Invoke(appKey);
		}

		public void SampleAppsFeedbackClicked()
		{
			this.Owner.SampleAppsFeedbackClicked?.Invoke();
		}

		public void OpenAppInfoDocumentation(string url)
		{
			this.Owner.OpenAppInfoDocumentation?.Invoke(url);
		}

		public void OpenLivePreviewUrl(SampleAppInfo app)
		{
			this.Owner.OpenLivePreviewUrl?.Invoke(app);
		}

		public void OpenForgeResults(bool[] appKindFilter)
		{
			this.Owner.OpenForgeResults?.Invoke(appKindFilter);
		}

		public bool HasFeedbackDialogFromBackButtonPresented()
		{
			return this.Owner.HasFeedbackDialogFromBackButtonPresented?.Invoke() ?? false;
		}

		public void FeedbackDialogFromBackButtonClicked()
		{
			this.Owner.FeedbackDialogFromBackButtonClicked?.Invoke();
		}
	}

	/// <summary>
	/// An editor that shows an ApplicationDialog to create or edit an application. It keeps only a
	/// weak reference to the dialog it last showed.
	/// </summary>
	public class CreateApplicationDialog : Editor<CreateApplicationDialog, ApplicationInfo, ApplicationInfoEditorContext> {
		/// <summary>
		/// A weak reference lets CloseDialog reach the live dialog without keeping a closed dialog
		/// in memory.
		/// </summary>
		private readonly WeakReference<IApplicationDialog> editor = new WeakReference<IApplicationDialog>(null);

		/// <summary>
		/// Closes any dialog still open from an earlier call first. A null context counts as not
		/// jumping to the new-app info step.
		/// </summary>
		public override ApplicationInfo ShowDialog(IWorkspace workspace, ApplicationInfo args, Func<ApplicationInfo, string> onClose, Func<ApplicationInfo, bool> shouldClose = null, ApplicationInfoEditorContext context = null)
		{
			this.CloseDialog();
			return InnerShowDialog(workspace, args, onClose, shouldClose, context?.ShouldJumpToNewAppInfo ?? false);
		}

		public override void CloseDialog()
		{
			// Does nothing if no dialog was ever shown or the last one has already been collected.
			if (editor.TryGetTarget(out IApplicationDialog reactDialog))
			{
				reactDialog.Close();
			}
		}

		/// <summary>
		/// A virtual factory for the dialog with a fixed 1100 by 712 size, so a subclass can supply
		/// another IApplicationDialog.
		/// </summary>
		public virtual IApplicationDialog GetApplicationDialogInstance()
		{
			ApplicationDialog applicationDialog = new ApplicationDialog();
			applicationDialog.Width = 1100;
			applicationDialog.Height = 712;
			return applicationDialog;
		}

		private ApplicationInfo InnerShowDialog(IWorkspace workspace, ApplicationInfo appInfo, Func<ApplicationInfo, string> onClose, Func<ApplicationInfo, bool> shouldClose = null, bool jumpToNewAppInfo = false)
		{
			return InnerShowDialogAsync(workspace, appInfo, onClose, shouldClose, jumpToNewAppInfo);
		}

		private ApplicationInfo InnerShowDialogAsync(IWorkspace workspace, ApplicationInfo appInfo, Func<ApplicationInfo, string> onClose, Func<ApplicationInfo, bool> shouldClose = null, bool jumpToNewAppInfo = false)
		{
			// Restore the setting values from the deprecated setting keys
			ApplicationDialogHelper.RestoreSettingValuesFromDeprecatedKeys();

			// One source covers both background fetches and both load continuations. Each handler
			// here that closes the dialog cancels it, so late results don't notify a closed view.
			CancellationTokenSource asyncGetOperationsCTS = new CancellationTokenSource();
			IApplicationDialog localEditor = null;

			// The template fetch starts right away, before the dialog is shown, and runs while the
			// view loads.
			Task<ApplicationDialogHelper.ApplicationListInfo> getTemplatesTask = ApplicationDialogHelper.GetTemplatesAsync(workspace, asyncGetOperationsCTS.Token);
			// An empty placeholder, so GetTemplates called before loading finishes returns an
			// empty list rather than failing.
			ApplicationDialogHelper.ApplicationListInfo appTemplatesInfo = new ApplicationDialogHelper.ApplicationListInfo { templates = Enumerable.Empty<ApplicationTemplateInfo>() };

			var authInfo = ApplicationDialogHelper.GetForgeAuthenticationInfo(workspace);
			var getForgeSampleAppsRestEndpoint = ApplicationDialogHelper.GetForgeSampleAppsAddress(workspace);
			// The Lazy defers the sample-app request until Value is first read, either by
			// LoadSampleApps or by the resource handler when the sample-app dialog flag is on.
			Lazy<Task<Plugin.ApplicationCreationWizard.SampleApps.ForgeSampleAppsInfo>> getSampleAppsTask = ApplicationDialogHelper.GetForgeSampleAppsInfoAsync(workspace, authInfo, getForgeSampleAppsRestEndpoint, workspace.ServerConnection.ShortOperationsTimeout, asyncGetOperationsCTS.Token);
			Plugin.ApplicationCreationWizard.SampleApps.ForgeSampleAppsInfo sampleAppsInfo = new Plugin.ApplicationCreationWizard.SampleApps.ForgeSampleAppsInfo { SampleApps = Enumerable.Empty<ForgeSampleApp>() };

			ApplicationInfo applicationInfo = null;

			localEditor = GetApplicationDialogInstance();
			localEditor.IsForgeSupported = workspace.ServerConnection.IsForgeSupported;
			localEditor.IsPGEApplicationCreationExperienceEnabled = IsPGEApplicationCreationExperienceEnabled(workspace);
			// Edit mode needs an existing app whose kind maps to something other than None, and no
			// jump. For example, passing appInfo with jumpToNewAppInfo true gives EditMode false
			// and JumpToInfoStep true.
			localEditor.EditMode = !jumpToNewAppInfo && (appInfo != null && ApplicationDialogHelper.ToPluginSegmentationKind(appInfo.ApplicationKind) != SegmentationKind.None);
			localEditor.JumpToInfoStep = jumpToNewAppInfo;
			localEditor.IsSelectSampleAppDialogEnabled = IsPGEApplicationSelectSampleAppDialogEnabled(workspace);
			localEditor.IsFeedbackDisabled = WorkspaceProvider.Settings.IsFeedbackDisabled;

			// The view asks for a load and then waits for TemplatesLoaded. The continuation takes
			// the cancellation token, so it does not run if the dialog was closed first.
			localEditor.LoadTemplates += () =>
				getTemplatesTask.ContinueWith(getTemplates =>
				{
					appTemplatesInfo = getTemplates.Result;
					localEditor.TemplatesLoaded();
				}, asyncGetOperationsCTS.Token);

			// Rebuilt on every call from the current appTemplatesInfo, with the static templates
			// appended.
			localEditor.GetTemplates += () => ApplicationDialogHelper.ConvertToViewTemplatesInfo(ApplicationDialogHelper.AppendStaticTemplates(ApplicationDialogHelper.GetNormalTemplates(appTemplatesInfo), workspace), workspace);
			// Highlighted templates depend on the server's cross-device model feature and on
			// whether it is a free edition.
			localEditor.GetHighlightedTemplates += () => ApplicationDialogHelper.ConvertToViewTemplatesInfo(ApplicationDialogHelper.GetHighlightedTemplates(appTemplatesInfo, workspace.ServerConnection.HasModelFeatureEnabledInServer("ModelFeature_CrossDeviceKind"), workspace.ServerConnection.IsFreeEdition), workspace);


			localEditor.LoadSampleApps += () =>
				getSampleAppsTask.Value.ContinueWith(getSampleApps =>
				{
					sampleAppsInfo = getSampleApps.Result;
					localEditor.SampleAppsLoaded();
				}, asyncGetOperationsCTS.Token);

			localEditor.GetSampleApps += () => ApplicationDialogHelper.ConvertToViewSampleAppsInfo(sampleAppsInfo);
			// Serves template and sample-app icons to the view from the fetched data.
			localEditor.CustomResourceRequested += OnCustomResourceRequested(getTemplatesTask, getSampleAppsTask, localEditor.IsSelectSampleAppDialogEnabled);

			// The view sends the help id as a JavaScript number, so the double is cast to int
			// here, which drops any fraction.
			localEditor.OpenDoc += (double helpId) => workspace.OpenDocumentation((int)helpId);
			localEditor.HasFeedbackDialogFromBackButtonPresented += ApplicationDialogHelper.HasFeedbackDialogFromBackButtonPresented;
			localEditor.OpenLink += () => ApplicationDialogHelper.HandleReactiveTemplateClick(workspace);
			localEditor.OpenErrorLink += () => ApplicationDialogHelper.OpenUnsuspendPersonalLink(workspace);
			localEditor.FeedbackDialogFromBackButtonClicked += () => ApplicationDialogHelper.HandleFeedbackDialogFromBackButtonClicked(workspace);
			localEditor.OpenAppInfoDocumentation += (string url) => ApplicationDialogHelper.OpenExternalLink(workspace, url);
			localEditor.OpenLivePreviewUrl += app => ApplicationDialogHelper.OpenLivePreviewUrl(workspace, app);
			// Cancels pending fetches and closes the dialog before opening the results, so the
			// wizard is gone when they appear.
			localEditor.OpenForgeResults += (appKindFilter) =>
			{
				asyncGetOperationsCTS.Cancel();
				localEditor.Close();
				ApplicationDialogHelper.OpenForgeResults(workspace, appKindFilter);
			};

			// Turns the view's parameter pairs into TelemetryParameters. A null array sends the
			// event with no parameters.
			localEditor.SendTelemetryEvent += (eventName, telemetryEventParameters) =>
			{
				TelemetryParameters telemetryParameters = new TelemetryParameters();
				if (telemetryEventParameters != null)
				{
					foreach (var telemetryEventParameter in telemetryEventParameters)
					{
						telemetryParameters.Add(telemetryEventParameter.parameter, telemetryEventParameter.info);
					}
				}
				ApplicationDialogHelper.SendTelemetryEvent(eventName, telemetryParameters);
			};
			// Clearing applicationInfo means shouldClose sees null and the method returns null,
			// even after a failed create attempt.
			localEditor.CancelClick += () =>
			{
				applicationInfo = null;

				asyncGetOperationsCTS.Cancel();
				localEditor.Close();
			};

			localEditor.CreateAppClick += (key, kind, name, description, color, image) =>
			{
				// The image arrives as a data URL, and everything up to the first comma is
				// dropped. With "data:image/png;base64,AAAA" only "AAAA" is decoded. With no
				// comma, IndexOf gives -1, so the whole string is decoded.
				byte[] imageData = (image == null) ? null : Convert.FromBase64String(image.Substring(image.IndexOf(',') + 1));

				applicationInfo = new ApplicationInfo { TemplateKey = key, ApplicationKind = ApplicationDialogHelper.ToModelSegmentationKind(kind), Name = name, Description = description, PrimaryColor = color, Icon = imageData };
				// onClose performs the create or edit. applicationInfo is set before the call, so
				// it stays set if the operation reports an error and the dialog stays open.
				var ret = onClose.Invoke(applicationInfo);
				// If the return is not empty then it means there was a problem in the creation/edit operation
				if (string.IsNullOrEmpty(ret))
				{
					// A rename is reported only in the edit flow, when the name changed from the
					// original appInfo.
					if (!(appInfo is null) && !jumpToNewAppInfo && appInfo.Name != name)
					{
						const string APPLICATION_RENAMED_EVENT_NAME = "Application_Renamed";
						TelemetryParameters telemetryParameters = new TelemetryParameters();
						telemetryParameters.Add("Key", appInfo.AppKey);
						telemetryParameters.Add("NewName", name);

						ApplicationDialogHelper.SendTelemetryEvent(APPLICATION_RENAMED_EVENT_NAME, telemetryParameters);
					}

					asyncGetOperationsCTS.Cancel();
					localEditor.Close();
					// Returning null tells the view the operation succeeded. A non-empty ret goes
					// back to it as an error.
					return null;
				}
				return ret;
			};

			// Fills the view from the original appInfo. A null appInfo gives null fields and kind
			// None, and icons are sent as PNG data URLs or null.
			localEditor.GetInitialState += () => new AppInfo { appName = appInfo?.Name, appDescription = appInfo?.Description, applicationKind = (SegmentationKind)(appInfo is null ? SegmentationKind.None : ApplicationDialogHelper.ToPluginSegmentationKind(appInfo.ApplicationKind)), iconBackground = appInfo?.PrimaryColor, icon = ConvertImageToBase64PNG(appInfo?.Icon), preProcessedIcon = ConvertImageToBase64PNG(appInfo?.PreProcessedIcon), templateKey = appInfo?.TemplateKey };

			// Opens the sample apps page before closing, and clears the result so the method
			// returns null.
			localEditor.StartFromAppSelected += () =>
			{
				workspace.OpenForgeSampleAppsPage();
				applicationInfo = null;
				asyncGetOperationsCTS.Cancel();
				localEditor.Close();
			};

			localEditor.SampleAppsFeedbackClicked += () => ApplicationDialogHelper.ShowSampleAppsSubmitFeedback(workspace);

			// The dialog is closed before the install begins.
			localEditor.InstallSampleApp += (appKey) =>
			{
				asyncGetOperationsCTS.Cancel();
				localEditor.Close();

				// Looks the key up in the most recently loaded sample apps. If it isn't found, the
				// install still runs with a null name and preview URL.
				var sampleApp = sampleAppsInfo.SampleApps.FirstOrDefault(x => x.AppKey == appKey);
				var appName = sampleApp?.Name;
				var livePreviewUrl = sampleApp?.LivePreviewUrl;
				workspace.InstallSampleApp(appKey, appName, livePreviewUrl);
			};

			// Closing is vetoed when shouldClose returns false for the current result. Without
			// shouldClose, closing is always allowed.
			localEditor.DialogClosing += e => e.Cancel = !(shouldClose?.Invoke(applicationInfo) ?? true);
			// Set before the dialog is shown, so a later ShowDialog or CloseDialog call can close
			// this instance.
			editor.SetTarget(localEditor);

			string label = (jumpToNewAppInfo || appInfo is null) ? NewApplicationLabel : EditApplicationLabel;
			workspace.ShowDialog(localEditor, "NewApplication", label);

			// Returns whatever applicationInfo holds once workspace.ShowDialog returns: the
			// created info, or null after cancel, start-from-app, or if no create was made.
			return applicationInfo;
		}

		/// <summary>
		/// Builds the resource handler. Both image dictionaries are built on first use and then
		/// kept unchanged for the life of the dialog.
		/// </summary>
		private CustomResourceRequestedHandler OnCustomResourceRequested(Task<ApplicationDialogHelper.ApplicationListInfo> getTemplatesTask, Lazy<Task<Plugin.ApplicationCreationWizard.SampleApps.ForgeSampleAppsInfo>> getSampleAppsTask, bool isPGEApplicationSelectSampleAppDialogEnabled)
		{
			// Keys are the template Key, or its Label when Key is empty, and the promotion
			// templates are added. ToDictionary throws if two entries give the same key.
			var previewImageDict = new Lazy<Dictionary<string, string>>(() =>
			{
				// This reads Result, which blocks, but the handler first checks
				// IsCompletedSuccessfully, so it only runs once the fetch has finished.
				if (getTemplatesTask.Result.templates == null)
				{
					return null;
				}

				return getTemplatesTask.Result.templates
				.Concat(ApplicationDialogHelper.GetPromotionTemplates("Web App", "_Install the new app template_ to start creating Reactive Web apps"))
				.ToDictionary(template => string.IsNullOrEmpty(template.Key) ? template.Label : template.Key,
							  template => template.Icon);
			});

			// Keyed by AppKey. It is evaluated only after the sample-app task reports success.
			var sampleAppsImages = new Lazy<Dictionary<string, string>>(() =>
			{
				return getSampleAppsTask.Value.Result.SampleApps
				.ToDictionary(sampleApp => sampleApp.AppKey,
							  sampleApp => sampleApp.Icon);
			});

			CustomResourceRequestedHandler onCustomResourceRequested = (string templateKey, string[] options) =>
			{
				// Template images are checked first, so a key present in both dictionaries serves
				// the template icon. Checking completion first keeps Result from blocking the view
				// or throwing.
				if (getTemplatesTask.IsCompletedSuccessfully && previewImageDict.Value != null && previewImageDict.Value.TryGetValue(templateKey, out string base64Image) && base64Image != null)
				{
					return new Resource(new MemoryStream(Convert.FromBase64String(base64Image)));
				}

				// Reading getSampleAppsTask.Value here starts the sample-app fetch if
				// LoadSampleApps has not done so yet. The flag check comes first, so the fetch is
				// never started when the flag is off.
				if (isPGEApplicationSelectSampleAppDialogEnabled && getSampleAppsTask.Value.IsCompletedSuccessfully && sampleAppsImages.Value != null && sampleAppsImages.Value.TryGetValue(templateKey, out string base64image) && base64image != null)
				{
					return new Resource(new MemoryStream(Convert.FromBase64String(base64image)));
				}

				// Handles the cases when we don't find any templates
				// eg: templates were not yet retrieved or there was an error retrieving templates
				return null;
			};

			return onCustomResourceRequested;
		}

		/// <summary>
		/// True when the first feature flag is on and the server is a personal environment or the
		/// second flag is on.
		/// </summary>
		internal static bool IsPGEApplicationSelectSampleAppDialogEnabled(IWorkspace workspace)
		{
			return WorkspaceProvider.Features.IsFeatureEnabled("49d89c34-651d-5a89-82e9-b125aa927398") &&
			(workspace.ServerConnection.IsPersonalEnvironment || WorkspaceProvider.Features.IsFeatureEnabled("fc4c37fe-ff09-5389-b0cc-2bd03c07bea4"));
		}

		/// <summary>
		/// Same shape as the check above. It shares the second flag and uses its own first flag.
		/// </summary>
		internal static bool IsPGEApplicationCreationExperienceEnabled(IWorkspace workspace)
		{
			return WorkspaceProvider.Features.IsFeatureEnabled("de3651ba-9123-5d06-b88c-25ba6e56409d") &&
			(workspace.ServerConnection.IsPersonalEnvironment || WorkspaceProvider.Features.IsFeatureEnabled("fc4c37fe-ff09-5389-b0cc-2bd03c07bea4"));
		}

		/// <summary>
		/// Null or empty input gives null. Any other bytes are labelled as PNG whatever their
		/// actual format.
		/// </summary>
		private static string ConvertImageToBase64PNG(byte[] image)
		{
			if (image == null || image.Length == 0)
			{
				return null;
			}
			return "data:image/png;base64," + Convert.ToBase64String(image);
		}
	}
}}
