/*
 * Gives the merge undo warning a view class built on ExtendedReactView around a new
 * MergeUndoWarningViewModule. Its single event is forwarded to that module, and View returns a
 * lazily built adapter.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class MergeUndoWarningView : ExtendedReactView, IMergeUndoWarningViewModule
    {
        private IMergeUndoWarningView view;

        public IMergeUndoWarningView View
        {
            get { return view ?? (view = new MergeUndoWarningViewAdapter(this)); }
        }

        public MergeUndoWarningView() : base(new MergeUndoWarningViewModule()) { }

        protected new MergeUndoWarningViewModule MainModule
        {
            // Throws InvalidCastException if the base holds a module of another type.
            get { return (MergeUndoWarningViewModule)base.MainModule; }
        }

        public event MergeUndoWarningViewImpactUnderstoodToggledEventHandler ImpactUnderstoodToggled { add { MainModule.ImpactUnderstoodToggled += value; } remove { MainModule.ImpactUnderstoodToggled -= value; } }
    }
}
