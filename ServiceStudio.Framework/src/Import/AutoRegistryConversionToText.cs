/*
 * Base for conversions that render a model object of SourceKind as text. Each concrete subclass
 * adds itself to ConversionToText when constructed, where it is indexed by SourceKind.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Import;

public abstract class AutoRegistryConversionToText<ConcreteConversion>: AutoRegistryType<ConcreteConversion>, IConversionToText
    where ConcreteConversion: AutoRegistryConversionToText<ConcreteConversion>, new()
{
    public abstract AbstractObjectKind SourceKind { get; }

    /// <summary>
    /// The text form of the object.
    /// </summary>
    public abstract string Convert(AbstractObject obj);

    protected AutoRegistryConversionToText()
    {
        ConversionToText.Register(this);
    }

    public override string ToString() => $"{SourceKind} -> [Text]";
}
