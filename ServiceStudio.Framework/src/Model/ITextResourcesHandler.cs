/*
 * Imports and exports text resources for a module. Import reads one named file into the eSpace,
 * and Export writes the chosen cultures into an output folder, both through the given aggregator
 * presenter.
 */
using System.Collections.Generic;
using System.Globalization;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Handles text resources whose files have one of HandledExtensions.
    /// </summary>
    public interface ITextResourcesHandler
    {
        bool IsSupported {get;}
        string DisplayName {get;}
        IEnumerable<string> HandledExtensions { get; }
        void Import(IBaseAggregatorPresenter aggregator, ESpace eSpace, string filename);
        void Export(IBaseAggregatorPresenter aggregator, ESpace eSpace, IList<CultureInfo> culturesToExport, string outputFolder);
    }
}
