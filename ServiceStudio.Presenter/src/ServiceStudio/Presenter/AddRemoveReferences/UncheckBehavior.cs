/*
 * Three ways to handle unchecking an item: Ask, Uncheck or NotUncheck.
 */
namespace ServiceStudio.Presenter.AddRemoveReferences
{
    public enum UncheckBehavior
    {
        Ask,
        Uncheck,
        NotUncheck
    }
}
