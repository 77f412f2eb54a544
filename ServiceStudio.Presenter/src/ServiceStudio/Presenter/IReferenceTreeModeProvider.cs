/*
 * Supplies the current ReferenceTreeMode through a read-only property.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IReferenceTreeModeProvider
    {
        ReferenceTreeMode ReferenceTreeMode { get; }
    }
}
