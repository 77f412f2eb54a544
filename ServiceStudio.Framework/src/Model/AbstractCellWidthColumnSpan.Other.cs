/*
 * Holds the nullable backing field for the cell's column span, which starts out null.
 */
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            #region Private Fields

            private int? _columnSpan = null;

            #endregion
        }
    }
}
