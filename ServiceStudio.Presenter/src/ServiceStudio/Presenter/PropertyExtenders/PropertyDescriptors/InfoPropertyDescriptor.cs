using System;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

/// <summary>
/// This PropertyDescriptor only exists for UX purposes. Since its UX it doesnt exist in the model
/// Its always an Empty Value and it can't be changed...
/// </summary>
public class InfoPropertyDescriptor : DummyPropertyDescriptor
{
    /// <summary>
    /// This entry has no model value, so asking it for an atom sequence throws.
    /// </summary>
    public override ILCSAtomSequence GetLCSAtomSequence(IObject obj, string propValue)
    {
        throw new InvalidOperationException();
    }

    public InfoPropertyDescriptor(string name, string displayName)
        : base(name, displayName, string.Empty)
    {
    }
}
