using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Lets the user pick, for each server entity being copied into client entities, the attributes the copy
    /// keeps (the presenter layer registers the implementation). Null means the user cancelled.
    /// </summary>
    public interface IClientEntityCreationAttrSelector
    {
        IDictionary<string, ICollection<string>> PickAttributesToKeep(IEnumerable<AbstractEntity> entities, IPresenter targetPresenter, bool isPasteOperation);
    }
}
