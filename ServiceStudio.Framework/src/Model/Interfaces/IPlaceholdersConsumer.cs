/*
 * Reads the placeholder arguments of an object and sets their order by passing an ordered
 * sequence.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IPlaceholdersConsumer
    {
        IEnumerable<IPlaceholderArgumentWidget> GetPlaceholderArguments();

        void SetPlaceholderArgumentsOrder(IEnumerable<IPlaceholderArgumentWidget> order);
    }
}
