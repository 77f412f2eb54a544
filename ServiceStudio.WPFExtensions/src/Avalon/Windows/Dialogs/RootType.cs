/*
 * Two ways a root can be given: a special folder or a path.
 */
namespace Avalon.Windows.Dialogs
{
    public enum RootType
    {
        SpecialFolder,
        Path,
    }
}
