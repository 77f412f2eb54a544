/*
 * Referenced theme that is both a style-sheet holder and an import target, keyed by OriginalKey.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public interface IReferenceTheme : IObjectWithWebStyleSheet, IImportTarget
    {
        ObjectKey OriginalKey { get; }
    }
}
