/*
 * Declares a tools presenter bound to a settable model object. It has a read-only mode flag, a
 * view, a query for its tool entries and a call that clears their cache.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public interface IToolsPresenter : IPresenter
    {
        ServiceStudio.Model.AbstractObject Object { get; set; }

        void ExpandAndSearch();

        IEnumerable<ToolEntry> GetToolEntries();
        
        void CleanupToolEntriesCache();
        bool ReadOnlyMode { get; set; }
        IView View { get; }
    }
}
