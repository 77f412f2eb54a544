/*
 * Adapts the model features editor control or module to its view interface. All four events are
 * forwarded to the base adapter's Component. The editor dialog's size is also fixed here.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class ModelFeaturesEditorViewDialogConfiguration : DialogConfiguration
    {
        /// <summary>
        /// Sets a fixed width of 800 and a height of 680 for this dialog. Other settings come from
        /// the base.
        /// </summary>
        public override int Width { get => 800; }
        public override int Height { get => 680; }
    }
    internal class ModelFeaturesEditorViewAdapter : ViewAdapter<IModelFeaturesEditorViewModuleReact>, IModelFeaturesEditorView
    {
        public ModelFeaturesEditorViewAdapter(ModelFeaturesEditorView view) : base(view)
        {
        }
        public ModelFeaturesEditorViewAdapter(IModelFeaturesEditorViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IModelFeaturesEditorView View => this;
        public event ModelFeaturesEditorViewOkEventHandler Ok { add => Component.Ok += value; remove => Component.Ok -= value; }
        public event ModelFeaturesEditorViewCancelEventHandler Cancel { add => Component.Cancel += value; remove => Component.Cancel -= value; }
        public event ModelFeaturesEditorViewGetModelFeaturesEventHandler GetModelFeatures { add => Component.GetModelFeatures += value; remove => Component.GetModelFeatures -= value; }
        public event ModelFeaturesEditorViewShouldShowWarningEventHandler ShouldShowWarning { add => Component.ShouldShowWarning += value; remove => Component.ShouldShowWarning -= value; }

        string IWebView.ViewName { get { return this.ViewName; } }
    }
}
