/*
 * Returns the selected attribute names grouped under a string key per entity, and raises
 * CloseButtonClicked with a bool flag.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public interface IClientEntityFromServerPresenter : IDisposable
    {
        IDictionary<string,ICollection<string>> GetSelectedAttributeNamesPerEntity();
        event Action<bool> CloseButtonClicked;
    }
}
