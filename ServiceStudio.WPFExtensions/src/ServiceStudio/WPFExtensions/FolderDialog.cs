/*
 * Shows a folder browser that can browse shares but not files, with the dialog shown through
 * WpfExtensions.ExecuteIgnoringUserInput and ExecuteInUIThread, and reports the choice through the
 * return value and selectedFolder.
 */
namespace ServiceStudio.WPFExtensions
{
    using SW = System.Windows;

    static public class FolderDialog
    {
        public static bool ShowDialog(SW.Window owner, string title, string initialFolder, out string selectedFolder) 
        {         
            var dialog = new Avalon.Windows.Dialogs.FolderBrowserDialog() { Title = title, BrowseFiles = false, BrowseShares = true, SelectedPath = initialFolder };
            bool? result = false;
            WpfExtensions.ExecuteIgnoringUserInput(() =>
            {
                WpfExtensions.ExecuteInUIThread(SW.Application.Current, () => result = dialog.ShowDialog(owner));
            });
            // A null result and a false result both take the else branch, so selectedFolder is
            // null whenever the method returns false.
            if (result.HasValue && result.Value)
            {
                selectedFolder = dialog.SelectedPath;
                return true;
            }
            else
            {
                selectedFolder = null;
                return false;
            }
        }
    }
}
