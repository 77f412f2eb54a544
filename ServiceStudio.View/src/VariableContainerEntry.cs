/*
 * Holds one row of debugger variable containers as a column array, keeping the array passed in
 * rather than a copy.
 */
using ServiceStudio.View.Debugger;

namespace ServiceStudio.View
{
    public class VariableContainerEntry
    {
        private readonly VariableContainer[] columns;

        public VariableContainerEntry(VariableContainer[] columns)
        {
            this.columns = columns;
        }

        public VariableContainer[] Columns => columns;
    }
}
