/*
 * Offers an "Add Sibling" command that creates another element of the same kind next to the one
 * the target refers to. The generic base works through IObjectCommandTarget.Object, so one
 * implementation serves both a plain AbstractObject and a text-selection target. The command
 * applies only when the object's kind implements IHasSiblingCreationCommandKind. Creating the
 * sibling is delegated to that kind, and the result selects the new element.
 */
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class SiblingsCommands
    {
        /// <summary>
        /// TTargetType must expose an Object. Every member returns early or returns false when that
        /// Object is null.
        /// </summary>
        public abstract class AbstractAddSibling<TConcreteType, TTargetType> : NewElementCommand<TConcreteType, TTargetType>
            where TConcreteType : NewElementCommand<TConcreteType, TTargetType>, new()
            where TTargetType : class, IObjectCommandTarget
        {
            protected override bool InnerAppliesTo(TTargetType target, IPresenter targetPresenter)
            {
                if (target.Object == null)
                {
                    return false;
                }

                //Anonymous record(list) siblings cannot be created.
                var objectWithTypeProperty = target.Object as IObjectWithTypeProperty;
                // The anonymous-type exclusion is applied only to writable objects. A read-only
                // object typed as an anonymous record or record list still goes on to the kind
                // check.
                if (objectWithTypeProperty != null && !target.Object.IsReadOnly && DataTypeHelper.IsAnonymousRecordOrAnonymousRecordList(objectWithTypeProperty.Type))
                    return false;

                // Only kinds that know how to create a sibling are eligible, and InnerExecute
                // relies on this cast succeeding.
                return target.Object.AbstractObjectKind is IHasSiblingCreationCommandKind;
            }

            protected override bool InnerCanExecute(TTargetType target)
            {
                // Whether the command can run depends on the parent, not the object itself,
                // because the new sibling is added to the parent.
                return target.Object != null && !target.Object.GetParent().IsReadOnly;
            }

            protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter)
            {
                // The kind builds the sibling from the current object, and SelectNew selects the
                // created element.
                return CommandResult.SelectNew(((IHasSiblingCreationCommandKind)target.Object.AbstractObjectKind).CreateSibling(target.Object));
            }

            protected override string GetDisplayName(TTargetType target, IPresenter targetPresenter)
            {
                if (target.Object == null)
                {
                    return string.Empty;
                }
                // For example, a structure attribute would read "Add another" followed by its kind
                // display name.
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
        }
        [Command(InteractionType.All, "Add Sibling")]
        public class AddSibling : AbstractAddSibling<AddSibling, AbstractObject>
        {
        }
        /// <summary>
        /// Text-selection targets reuse the same logic and label through
        /// ITextSelectionCommandTarget.
        /// </summary>
        [Command(InteractionType.All, "Add Sibling")]
        public class TextAddSibling : AbstractAddSibling<TextAddSibling, ITextSelectionCommandTarget>
        {
        }
    }
}
