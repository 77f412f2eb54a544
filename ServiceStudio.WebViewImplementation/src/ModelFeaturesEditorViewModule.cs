/*
 * Bridges the model features editor script to .NET. The nested Properties object is handed out as
 * the native object. It raises Ok with the edited feature array and Cancel with no data. It
 * answers the script's queries for the feature list and the warning flag by raising the matching
 * events. The overrides name the bundle, the native object and the four events.
 */
using ServiceStudio.View;
using ReactViewControl;
using BridaNia.Internal.Db;

namespace ServiceStudio.WebViewImplementation 
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IModelFeaturesEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IModelFeaturesEditorViewModule
    {
    }

    public class ModelFeaturesEditorViewModule : ViewModuleContainer, IModelFeaturesEditorViewModuleReact
    {
		internal interface IProperties
		{
			void Ok(ServiceStudio.View.ModelFeatureInfo[] features);
			void Cancel();
			ModelFeatureInfo[] GetModelFeatures();
			bool ShouldShowWarning();
		}
		private class Properties : IProperties
		{
			protected ModelFeaturesEditorViewModule Owner { get; }

			public Properties(ModelFeaturesEditorViewModule owner) => this.Owner = owner;
			/// <summary>
			/// The features array is passed on as received, with no copy or check. Nothing happens
			/// if there is no subscriber.
			/// </summary>
			public void Ok(ServiceStudio.View.ModelFeatureInfo[] features) { Owner.Ok?.Invoke(features); }
			public void Cancel() { Owner.Cancel?.Invoke(); }
			/// <summary>
			/// With no handler the script gets null rather than an empty array. With several
			/// handlers, the last handler's array is returned.
			/// </summary>
			public ModelFeatureInfo[] GetModelFeatures() => Owner.GetModelFeatures == null ? null : Owner.GetModelFeatures();
			/// <summary>
			/// Returns false when nothing is subscribed. With several handlers, the last one
			/// decides.
			/// </summary>
			public bool ShouldShowWarning() => Owner.ShouldShowWarning == null ? default(bool) : Owner.ShouldShowWarning();
		}

        public virtual IModelFeaturesEditorView View => GetViewAdapter("");
        private IModelFeaturesEditorView view;
        /// <summary>
        /// Built on the first call and cached, so the viewName passed then is kept.
        /// </summary>
        internal IModelFeaturesEditorView GetViewAdapter(string viewName) => view ?? (view = new ModelFeaturesEditorViewAdapter(this, viewName));

        public event ModelFeaturesEditorViewOkEventHandler Ok;
        public event ModelFeaturesEditorViewCancelEventHandler Cancel;
        public event ModelFeaturesEditorViewGetModelFeaturesEventHandler GetModelFeatures;
        public event ModelFeaturesEditorViewShouldShowWarningEventHandler ShouldShowWarning;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ModelFeaturesEditor.view.js";
        protected override string NativeObjectName => "ModelFeaturesEditorView";
        protected override string ModuleName => "ModelFeaturesEditor.view";
        protected override object CreateNativeObject() => new Properties(this);
        /// <summary>
        /// The order and casing mirror the Properties methods.
        /// </summary>
        protected override string[] Events => new [] {"ok", "cancel", "getModelFeatures", "shouldShowWarning"};
    }
}
