/*
 * Base for conversions that turn pasted text into a model object of TargetKind. Each concrete
 * subclass registers itself with ConversionFromText when constructed. Convert either creates a new
 * child of that kind under the import target or reuses the target when its own kind matches. In
 * both cases the object is passed to InnerConvert to be filled from the text.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using System;
using System.Linq;
using ServiceStudio.Properties;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using Enumerable = System.Linq.Enumerable;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Common;

namespace ServiceStudio.Import;

public abstract partial class AutoRegistryConversionFromText<ConcreteConversion> : AutoRegistryType<ConcreteConversion>, IConversionFromText, IConversionToObject
    where ConcreteConversion: AutoRegistryConversionFromText<ConcreteConversion>, new()
{
    public abstract IDraggableKind TargetKind { get; }

    /// <summary>
    /// Fills the target object from the text.
    /// </summary>
    protected abstract void InnerConvert(AbstractObject obj, string text);

    protected AutoRegistryConversionFromText()
    {
        // The registry keys on TargetKind, so two conversions with the same target kind cannot
        // both be registered.
        ConversionFromText.Register(this);
    }

    /// <summary>
    /// Exposes the draggable kind as its abstract object kind for the object-conversion interface.
    /// </summary>
    AbstractObjectKind IConversionToObject.TargetKind => TargetKind.AsAbstractObjectKind;

    public AbstractObject Convert(string text, IImportTarget target)
    {
        text.MustNotBeEmpty();
        AbstractObject targetObj;
        // Pasting into takes precedence: if the target accepts the kind as a child, a new object
        // is created even when the target's own kind also matches.
        if (ConversionFromText.CanPasteInto(this, target))
            targetObj = TargetKind.CreateInstanceInParent(target.Object);
        else
        {
            DebugExtensions.MustBeTrue(ConversionFromText.CanPasteOverwriting(this, target)); 
            targetObj = target.Object;
        }
        InnerConvert(targetObj, text);
        return targetObj;
    }

    public override string ToString() => $"[Text] ->  {TargetKind}";

    /// <summary>
    /// Lower values come first in ConversionFromText.GetConversions.
    /// </summary>
    public virtual int Order => 0;
}
