/*
 * Adds a named, iconless entry to the property list that carries an action for callers to run,
 * while holding no value of its own.
 */
using ServiceStudio.Model.Interfaces;
using System;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public class CustomActionPropertyDescriptor : DummyPropertyDescriptor
{
    private readonly Action customAction;

    public CustomActionPropertyDescriptor(string displayName, Action action) : base(displayName, displayName,
        string.Empty)
    {
        this.customAction = action;
    }

    /// <summary>
    /// Throws for any object and value, because this entry has no atom sequence.
    /// </summary>
    public override ILCSAtomSequence GetLCSAtomSequence(IObject obj, string propValue)
    {
        throw new InvalidOperationException();
    }

    public Action CustomAction => customAction;
}
