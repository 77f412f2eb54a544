/*
 * Provides the object the merge editor script calls into. Each method raises the matching event on
 * the owning MergeEditorViewModule.
 */
namespace ServiceStudio.WebViewImplementation
{
    partial class MergeEditorViewModule
    {
        internal interface IProperties
        {
            ServiceStudio.View.MergeData GetMergeData();
            void GiveUsFeedbackClicked();
            void PreviousDifferenceClicked();
            void NextDifferenceClicked();
        }

        private class Properties : IProperties
        {
            protected MergeEditorViewModule Owner { get; }

            public Properties(MergeEditorViewModule owner)
            {
                Owner = owner;
            }
            public ServiceStudio.View.MergeData GetMergeData()
            {
                // With no subscriber, this returns MergeData's default. With several subscribers,
                // the last handler's result is returned, as with any multicast delegate.
                return Owner.GetMergeData?.Invoke() ?? default(ServiceStudio.View.MergeData);
            }
            public void GiveUsFeedbackClicked()
            {
                // This and the other two click callbacks do nothing when no handler is attached.
                Owner.GiveUsFeedbackClicked?.Invoke();
            }
            public void PreviousDifferenceClicked()
            {
                Owner.PreviousDifferenceClicked?.Invoke();
            }
            public void NextDifferenceClicked()
            {
                Owner.NextDifferenceClicked?.Invoke();
            }
        }
    }
}
