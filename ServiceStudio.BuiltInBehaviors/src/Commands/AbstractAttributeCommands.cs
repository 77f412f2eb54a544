/*
 * Defines the "Add Sibling" command, which creates another attribute in the same parent as the
 * selected one. The generic base holds all of the logic. The two concrete commands differ only in
 * target type, an attribute or a text-selection target, and both read the attribute from
 * target.Object. Whether the command applies, and its label and icon, are all derived from that
 * object.
 */
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using static ServiceStudio.Model.Nodes;
 
namespace ServiceStudio.Commands;

public static class AbstractAttributeCommands
{   
    public abstract class AbstractAddSiblingAttribute<TConcreteType, TTargetType> : NewElementCommand<TConcreteType, TTargetType>
        where TConcreteType : NewElementCommand<TConcreteType, TTargetType>, new()
        where TTargetType : class, IObjectCommandTarget
    {
        protected override bool InnerAppliesTo(TTargetType target)
        {
            // Attributes of anonymous structures never get this command, even when their parent is
            // editable.
            if (target.Object is AnonymousStructureAttribute)
            {
                return false;
            }

            var targetAttribute = GetAttribute(target);
            if (targetAttribute == null)
            {
                return false;
            }

            // The command is offered only when the attribute's parent is not read-only. For custom
            // objects, the descriptor must also report that an add command exists.
            var appliesTo = !targetAttribute.GetParent().IsReadOnly;
            if (targetAttribute is ICustomObject)
            {
                appliesTo = appliesTo && ((ICustomObject) targetAttribute).GetCustomObjectDescriptor().GetHasAddCommand();
            }

            return appliesTo;
        }

        protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter)
        {
            var attribute = GetAttribute(target).AndCheckNotNull();
            var parent = attribute.GetParent();
            AbstractObject newSibling;

            // A custom attribute is created through its custom kind with the same descriptor, so
            // the new sibling shares that descriptor. Other attributes are created from the parent
            // using the presenter.
            if (attribute is ICustomObject customObject)
            {
                newSibling = ((ICustomObjectKind)attribute.AbstractObjectKind).CreateInstanceInParent(
                    parent,
                    null,
                    customObject.GetCustomObjectDescriptor());
            }
            else
            {
                newSibling = attribute.AbstractObjectKind.CreateInstanceFromReferer(parent, targetPresenter);
            }

            // The new sibling is returned as the selection result.
            return CommandResult.SelectNew(newSibling);
        }

        protected override string GetDisplayName(TTargetType target, IPresenter targetPresenter)
        {
            if (target.Object == null)
            {
                return String.Empty;
            }

            // For example, a target whose kind display name is "Attribute" is labelled "Add
            // another Attribute".
            return "Add another " + target.Object.KindDisplayName();
        }

        protected override Icon GetIcon(TTargetType target, IPresenter targetPresenter)
        {
            if (target.Object == null)
            {
                return Icon.Empty;
            }

            return target.Object.AbstractObjectKind.Icon;
        }

        private static AbstractAttribute? GetAttribute(TTargetType target)
        {
            return target.Object as AbstractAttribute;
        }
    }

    [Command(InteractionType.All, "Add Sibling")]
    public class AddSiblingAttribute : AbstractAddSiblingAttribute<AddSiblingAttribute, AbstractAttribute>
    {
    }

    [Command(InteractionType.All, "Add Sibling")]
    public class AddSiblingAttributeText : AbstractAddSiblingAttribute<AddSiblingAttributeText, ITextSelectionCommandTarget>
    {
    }
}
