/*
 * Turns a model object of SourceKind into a string.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    public interface IConversionToText
    {
        AbstractObjectKind SourceKind { get; }
        string Convert(AbstractObject obj);
    }
}
