/*
 * Exposes the model features editor as a control. Its Ok, Cancel, GetModelFeatures and
 * ShouldShowWarning events are forwarded to the editor module it creates. Handlers added here land
 * on the module's own events, so removing one needs the same delegate instance.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class ModelFeaturesEditorView : ExtendedReactView, IModelFeaturesEditorViewModule
    {
		public IModelFeaturesEditorView View => view ?? (view = new ModelFeaturesEditorViewAdapter(this));
		private IModelFeaturesEditorView view;

		public ModelFeaturesEditorView() : base(new ModelFeaturesEditorViewModule()) { }
		/// <summary>
		/// The cast holds because the constructor passes a ModelFeaturesEditorViewModule to the
		/// base.
		/// </summary>
		protected new ModelFeaturesEditorViewModule MainModule => (ModelFeaturesEditorViewModule) base.MainModule;

		public event ModelFeaturesEditorViewOkEventHandler Ok
        {
            add => MainModule.Ok += value;
            remove => MainModule.Ok -= value;
        }
        public event ModelFeaturesEditorViewCancelEventHandler Cancel
        {
            add => MainModule.Cancel += value;
            remove => MainModule.Cancel -= value;
        }
        public event ModelFeaturesEditorViewGetModelFeaturesEventHandler GetModelFeatures
        {
            add => MainModule.GetModelFeatures += value;
            remove => MainModule.GetModelFeatures -= value;
        }
        /// <summary>
        /// The handler's bool answers the script's warning query.
        /// </summary>
        public event ModelFeaturesEditorViewShouldShowWarningEventHandler ShouldShowWarning
        {
            add => MainModule.ShouldShowWarning += value;
            remove => MainModule.ShouldShowWarning -= value;
        }
    }
}
