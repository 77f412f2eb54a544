/*
 * Base for commands that act on a verification message. Each command matches messages whose id is
 * in VerifyMessageIds, resolves the message's object identifier to ObjectType, and takes the
 * message's single named property when there is one. Applicability, execution, display name and
 * icon each pass through a chain of virtual overloads, each dropping one argument, so a subclass
 * overrides only the most specific overload it needs. Execution is always allowed and runs only
 * through the presenter-taking path.
 */
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Commands;

public abstract class VerifyMessageCommand<ConcreteCommandType, ObjectType>
    : AutoRegistryCommand<ConcreteCommandType, VerifyMessage>
    where ConcreteCommandType : VerifyMessageCommand<ConcreteCommandType, ObjectType>, new()
    where ObjectType : class, IObject
{
    protected virtual IEnumerable<VerifyMessageId> VerifyMessageIds
    {
        // By default wraps the single VerifyMessageId, which is null unless a subclass overrides
        // it.
        get { return VerifyMessageId.ToEnumerable(); }
    }

    protected virtual VerifyMessageId VerifyMessageId
    {
        get { return null; }
    }

    protected ObjectType GetObject(VerifyMessage target)
    {
        // Returns null when the identifier no longer resolves or resolves to another type.
        return target.ObjectIdentifier.TryGetAbstractObject() as ObjectType;
    }

    protected IEnumerable<PropertyDescriptor> GetProperties(VerifyMessage target, ObjectType obj)
    {
        // Maps each property name in the message to the object's descriptor, one per name, in
        // order.
        return target.PropertyNames.Select(propertyName => obj.AsAbstractObject.GetPropertyByName(propertyName));
    }


    protected PropertyDescriptor GetProperty(VerifyMessage target, ObjectType obj)
    {
        return GetProperties(target, obj).FirstIfSingleOrDefault();
    }

    protected sealed override bool InnerAppliesTo(VerifyMessage target)
    {
        // Cheap id check runs first, so the object lookup only happens for matching messages.
        if (!VerifyMessageIds.Contains(target.MessageId))
        {
            return false;
        }

        var obj = GetObject(target);
        if (obj == null)
        {
            return false;
        }

        var prop = GetProperty(target, obj);
        // The message parameters enter the applicability chain here; the default overloads drop
        // them and then the property, ending at true.
        return InnerAppliesTo(obj, prop, target.MessageParameters);
    }

    public sealed override bool AppliesTo(InteractionType interactionType)
    {
        return base.AppliesTo(interactionType);
    }

    protected sealed override bool InnerAppliesTo(VerifyMessage target, IPresenter targetPresenter)
    {
        return base.InnerAppliesTo(target, targetPresenter);
    }

    protected virtual bool InnerAppliesTo(ObjectType obj, PropertyDescriptor prop, string[] parameters)
    {
        return InnerAppliesTo(obj, prop);
    }

    protected virtual bool InnerAppliesTo(ObjectType obj, PropertyDescriptor prop)
    {
        return InnerAppliesTo(obj);
    }

    protected virtual bool InnerAppliesTo(ObjectType obj)
    {
        return true;
    }


    protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
    {
        // Unlike applicability, a missing object here fails through AndCheckNotNull instead of
        // returning false.
        var obj = GetObject(target).AndCheckNotNull();
        var prop = GetProperty(target, obj);
        return InnerExecute(obj, prop, target.MessageParameters, targetPresenter);
    }

    protected sealed override CommandResult InnerExecute(VerifyMessage target)
    {
        // Sealed to throw, so any execution must come through the overload that takes a presenter.
        throw new InvalidOperationException();
    }

    protected virtual CommandResult InnerExecute(ObjectType obj, PropertyDescriptor prop, string[] parameters,
        IPresenter targetPresenter)
    {
        return InnerExecute(obj, prop, parameters);
    }

    protected virtual CommandResult InnerExecute(ObjectType obj, PropertyDescriptor prop, string[] parameters)
    {
        return InnerExecute(obj, prop);
    }

    protected virtual CommandResult InnerExecute(ObjectType obj, PropertyDescriptor prop)
    {
        return InnerExecute(obj);
    }

    protected virtual CommandResult InnerExecute(ObjectType obj)
    {
        // Null is the result when a subclass overrides none of the execute overloads.
        return null;
    }


    protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
    {
        var obj = GetObject(target).AndCheckNotNull();
        var prop = GetProperty(target, obj);
        // A null name from the overload chain falls back to the base display name.
        return GetDisplayName(obj, prop, target.MessageParameters) ?? base.GetDisplayName(target, targetPresenter);
    }

    protected virtual string GetDisplayName(ObjectType obj, PropertyDescriptor prop, string[] parameters)
    {
        return GetDisplayName(obj, prop);
    }

    protected virtual string GetDisplayName(ObjectType obj, PropertyDescriptor prop)
    {
        return GetDisplayName(obj);
    }

    protected virtual string GetDisplayName(ObjectType obj)
    {
        return null;
    }


    protected sealed override Icon GetIcon(VerifyMessage target, IPresenter targetPresenter)
    {
        var obj = GetObject(target).AndCheckNotNull();
        var prop = GetProperty(target, obj);
        // Icon lookup starts at the two-argument overload; an empty icon falls back to the base
        // icon.
        var icon = GetIcon(obj, prop);
        return icon.IsEmpty() ? base.GetIcon(target, targetPresenter) : icon;
    }

    protected virtual Icon GetIcon(ObjectType obj, PropertyDescriptor prop, string[] parameters,
        IPresenter targetPresenter)
    {
        return GetIcon(obj, prop, parameters);
    }

    protected virtual Icon GetIcon(ObjectType obj, PropertyDescriptor prop, string[] parameters)
    {
        return GetIcon(obj, prop);
    }

    protected virtual Icon GetIcon(ObjectType obj, PropertyDescriptor prop)
    {
        return GetIcon(obj);
    }

    protected virtual Icon GetIcon(ObjectType obj)
    {
        return Icon.Empty;
    }


    protected sealed override bool InnerCanExecute(VerifyMessage target)
    {
        // Applicability decides availability, so both CanExecute forms are sealed to true.
        return true;
    }

    protected sealed override bool InnerCanExecute(VerifyMessage target, IPresenter targetPresenter)
    {
        return true;
    }
}
