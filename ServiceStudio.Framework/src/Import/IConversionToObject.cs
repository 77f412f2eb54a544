/*
 * Base contract for conversions producing an object of TargetKind.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    public interface IConversionToObject
    {
        AbstractObjectKind TargetKind { get; }
    }
}
