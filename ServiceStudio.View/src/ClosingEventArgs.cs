/*
 * Cancelable closing event data that also carries a dialog result, fixed when constructed.
 */
using System.ComponentModel;

namespace ServiceStudio.View
{
    public class ClosingEventArgs : CancelEventArgs
    {
        public bool DialogResult { get; private set; }

        public ClosingEventArgs(bool cancel, bool dialogResult) : base(cancel)
        {
            DialogResult = dialogResult;
        }
    }
}
