using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An element whose content declares placeholders that its instances fill with arguments.
    /// </summary>
    public interface IPlaceholdersProvider
    {
        IEnumerable<IPlaceholderWidget> Placeholders { get; }
    }
}
