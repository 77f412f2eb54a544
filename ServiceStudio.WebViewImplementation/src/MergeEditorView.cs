/*
 * Gives the merge editor a view class built on ExtendedReactView around a new
 * MergeEditorViewModule. Its events, its IsFeedbackDisabled flag and its two methods forward
 * straight to that module, and View lazily builds a MergeEditorViewAdapter over this object.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class MergeEditorView : ExtendedReactView, IMergeEditorViewModule
    {
        private IMergeEditorView view;

        public IMergeEditorView View
        {
            // Built on first read and reused afterwards. The adapter wraps this view, not the
            // module.
            get { return view ?? (view = new MergeEditorViewAdapter(this)); }
        }

        public MergeEditorView() : base(new MergeEditorViewModule()) { }

        protected new MergeEditorViewModule MainModule
        {
            // Hides the base member behind the concrete type. The cast throws InvalidCastException
            // if the base holds a module of any other type.
            get { return (MergeEditorViewModule)base.MainModule; }
        }

        /// <summary>
        /// Handlers are stored on the module's events, so they fire when the module's Properties
        /// object is called.
        /// </summary>
        public event MergeEditorViewGetMergeDataEventHandler GetMergeData { add { MainModule.GetMergeData += value; } remove { MainModule.GetMergeData -= value; } }
        public event MergeEditorViewGiveUsFeedbackClickedEventHandler GiveUsFeedbackClicked { add { MainModule.GiveUsFeedbackClicked += value; } remove { MainModule.GiveUsFeedbackClicked -= value; } }
        public event MergeEditorViewPreviousDifferenceClickedEventHandler PreviousDifferenceClicked { add { MainModule.PreviousDifferenceClicked += value; } remove { MainModule.PreviousDifferenceClicked -= value; } }
        public event MergeEditorViewNextDifferenceClickedEventHandler NextDifferenceClicked { add { MainModule.NextDifferenceClicked += value; } remove { MainModule.NextDifferenceClicked -= value; } }

        public bool IsFeedbackDisabled { get { return MainModule.IsFeedbackDisabled; } set { MainModule.IsFeedbackDisabled = value; } }
        public void SetInnerView(string innerViewName)
        {
            MainModule.SetInnerView(innerViewName);
        }
        public void RefreshMergeData()
        {
            MainModule.RefreshMergeData();
        }
    }
}
