/*
 * Serves as a base for property-list entries that hold no value. Reads return null or nothing,
 * while writing, converting and listing predefined values throw InvalidOperationException. The
 * mandatory-validation hooks throw NotImplementedException, so these entries must not be routed
 * through mandatory checks. Subclasses supply the name, display name and icon, and may override
 * ShowAtTheEnd, which defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public abstract class DummyPropertyDescriptor : PropertyDescriptor
{
    /// <summary>
    /// The info uses CSharpType as the property type and no group, and both trailing lambdas return
    /// null for any input.
    /// </summary>
    public DummyPropertyDescriptor(
        string name,
        string displayName,
        string icon) :
        base(
            new PropertyDescriptorInfo(
                PropertyType.CSharpType,
                name,
                displayName,
                icon,
                null,
                false,
                false,
                true,
                true,
                true,
                false,
                false,
                _ => null),
            _ => null)
    {
    }

    /// <summary>
    /// No CLR type is reported, which matches GetValue always returning null.
    /// </summary>
    public override Type PropertyCSharpType => null;

    public override object GetValue(IObject obj)
    {
        return null;
    }

    protected override string GetStringRepresentation(IObject obj, object propValue, IContext context,
        bool forPredefinedValue, bool withExtraInfo)
    {
        return null;
    }

    /// <summary>
    /// Returns an empty sequence, so no verification messages are ever shown for these entries.
    /// </summary>
    public override IEnumerable<VerifyMessage> GetVisibleAssociatedVerifyMessages(IObject obj)
    {
        return Enumerable.Empty<VerifyMessage>();
    }

    /// <summary>
    /// Writing is unsupported for every object, so callers must check the descriptor type before
    /// setting a value.
    /// </summary>
    public override CommandResult SetValue(IObject obj, object propValue)
    {
        throw new InvalidOperationException();
    }

    protected override IEnumerable<VerifyMessage> GetMandatoryVerifyMessages(IObject obj)
    {
        throw new NotImplementedException();
    }

    protected override bool SkipMandatoryValidation(IObject obj)
    {
        throw new NotImplementedException();
    }

    protected override bool IsEmpty(IObject obj, object value)
    {
        throw new NotImplementedException();
    }

    public override bool CanConvertToModel(IObject obj, object propValue)
    {
        throw new InvalidOperationException();
    }

    protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
    {
        throw new InvalidOperationException();
    }

    public override bool IsCompatibleWithPropertyType(IObject obj, object propValue)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Defaults to true, and subclasses can override it.
    /// </summary>
    public virtual bool ShowAtTheEnd => true;
}
