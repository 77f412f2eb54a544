using System;
using System.Linq;
using ServiceStudio.Presenter;

namespace ServiceStudio.Mcp.Attention
{
    public sealed class StudioAttentionService : IStudioAttentionService
    {
        public void BringToForeground(IAggregatorWindow window)
        {
            ArgumentNullException.ThrowIfNull(window);
            window.BringToForeground();
        }

        public ITopLevelPresenter BringMainWindowToForegroundAndGetPresenter()
        {
            IAggregatorWindow main;
            try
            {
                // ToArray takes a snapshot so that the selection below does not enumerate a live
                // collection.
                var windows = RuntimeImplementation.Instance.AggregatorWindows.ToArray();
                // More than one plausible main aggregator window may exist; the active window gets priority
                main = windows.FirstOrDefault(w => w.IsActive) ?? windows.FirstOrDefault();
            }
            catch (InvalidOperationException)
            {
                // zero main window open, eg not logged in yet
                return null;
            }

            // An empty window list gets here as null rather than as an exception.
            if (main == null) return null;
            BringToForeground(main);
            // This may be null if the window has no selected presenter.
            return main.SelectedTopLevelPresenter;
        }
    }
}
