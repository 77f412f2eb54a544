/*
 * Supplies the object the undo warning script calls. ImpactUnderstoodToggled passes the bool
 * straight to the owner's event and does nothing when no handler is attached.
 */
namespace ServiceStudio.WebViewImplementation
{
    partial class MergeUndoWarningViewModule
    {
        internal interface IProperties
        {
            void ImpactUnderstoodToggled(bool value);
        }

        private class Properties : IProperties
        {
            protected MergeUndoWarningViewModule Owner { get; }

            public Properties(MergeUndoWarningViewModule owner)
            {
                Owner = owner;
            }
            public void ImpactUnderstoodToggled(bool value)
            {
                Owner.ImpactUnderstoodToggled?.Invoke(value);
            }
        }
    }
}
