/*
 * Creates a new object and stores it in an empty property of a model object, reached from the
 * object's context menu, from the property editor, or from a verify message about a required
 * property. Each command asks the object's kind what to create for that property (a kind, or a
 * custom implementation), refuses dimmed properties, and builds its menu label and icon from that
 * same lookup. Creation runs in a fixed order: create through CreateNewObjectToSetInProperty or a
 * constructor, name the object, assign the property, then run the optional customization hook.
 * Where a result is returned, the new object is opened if EditorRegistry finds an element for it
 * and selected otherwise; the custom-implementation command returns no result.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Contains Commands that are used to create the default implementation of a given abstract object.
    /// </summary>
    public static class CreateDefaultImplementationCommands
    {
        /// <summary>
        /// Works on the object's DefaultProperty rather than on a chosen property, and is bound to
        /// the CreateDefaultImplementation shortcut key.
        /// </summary>
        [Command(InteractionType.ContextMenu, ShortcutKey = ShortcutKey.CreateDefaultImplementation)]
        public sealed class CreateDefaultImplementationFromObject : AutoRegistryCommand<CreateDefaultImplementationFromObject, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // All of these must hold for the command to appear: a default property exists, the
                // object opts into creating a value on double click, a kind to create is found,
                // the property is not dimmed, its current value is not already an AbstractObject,
                // and no editor element exists for the target.
                PropertyDescriptor defaultProperty = target.DefaultProperty;

                if (defaultProperty != null && target.CreateValueForDefaultPropertyOnDoubleClick)
                {
                    AbstractObjectKind kind = target.AbstractObjectKind.GetKindToCreateForEmptyProperty(target, defaultProperty);

                    if (kind != null && !defaultProperty.ShowDimmed(target) &&
                        defaultProperty.GetValue(target) is not AbstractObject)
                    {
                        // The lookup uses the presenter's merge context; any element found for the
                        // target itself suppresses the command.
                        return global::EditorRegistry.FindElement(target, null, targetPresenter.MergeContext) == null;
                    }
                }
                return false;
            }
            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                // Delegates to the shared helper, which resolves DefaultProperty again at
                // execution time.
                return CreateDefaultImplementation(target, targetPresenter);
            }
            protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
            {
                AbstractObjectKind kind = target.AbstractObjectKind.GetKindToCreateForEmptyProperty(target, target.DefaultProperty);
                // The label puts looked-up strings around the kind's create-label override and its
                // DisplayName; ?? swaps in a looked-up default only when the override is null, and
                // one extra piece is added only when IsEmpty reports the override as non-empty.
                // kind is dereferenced without a null check, so this depends on InnerAppliesTo
                // having found a kind.
                return $"{(global::StringResources.LookupString(288831))}{kind.LabelOverrideForCreateOperation ?? (global::StringResources.LookupString(288829))}{(global::StringResources.LookupString(288817))}{kind.DisplayName}{(kind.LabelOverrideForCreateOperation.IsEmpty() ? string.Empty : (global::StringResources.LookupString(288823)))}{(global::StringResources.LookupString(288843))}";
            }

            protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
            {
                // Uses the same kind lookup as the label, with the same precondition that a kind
                // exists.
                return target.AbstractObjectKind.GetKindToCreateForEmptyProperty(target, target.DefaultProperty).Icon;
            }
        }

        [Command(InteractionType.ContextMenuEdit)]
        public sealed class CreateDefaultImplementationFromProperty : PropertyCommand<CreateDefaultImplementationFromProperty, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
            {
                AbstractObjectKind kind = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop);
                // Unlike the default-property command, this one also requires the kind to be
                // allowed in the object's runtime kind, and it does not check for an existing
                // value or editor.
                return kind != null && !prop.ShowDimmed(obj) && kind.IsAllowedInRuntimeKind(obj);
            }
            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                AbstractObjectKind kind = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop);
                AbstractObject newObject = obj.CreateNewObjectToSetInProperty(prop, kind, targetPresenter);
                // A null from CreateNewObjectToSetInProperty leaves the property untouched and
                // returns no result.
                if (newObject != null)
                {
                    // The hook runs only after SetValue, since it is given the owner and property
                    // it was just stored in.
                    newObject.SetNameBasedOnPropertyOwner(obj, prop);
                    prop.SetValue(obj, newObject);
                    if (newObject is IObjectWithCustomCreateForProperty objectWithCustomCreate)
                        objectWithCustomCreate.CustomizeAfterCreateAndSetProperty(obj, prop);

                    // Only the property-level commands notify a parent CustomWidget; the shared
                    // helper skips this step.
                    if (obj.GetParent() is CustomWidget widget)
                        widget.OnAfterObjectCreated(newObject, obj);

                    // OpenNew or SelectNew here, whereas the shared helper returns Open or Select
                    // with AllowingToChangeESpaceTreeTab.
                    return global::EditorRegistry.FindElement(newObject, null, MergeContext.None) != null ? CommandResult.OpenNew(newObject) : CommandResult.SelectNew(newObject);
                }
                return null;
            }
            protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
            {
                AbstractObjectKind kind = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop);
                // Same label scheme as the object command, but with its own resource strings and
                // no leading or trailing piece.
                return $"{kind.LabelOverrideForCreateOperation ?? (global::StringResources.LookupString(288841))}{(global::StringResources.LookupString(288845))}{kind.DisplayName}{(kind.LabelOverrideForCreateOperation.IsEmpty() ? string.Empty : (global::StringResources.LookupString(288835)))}";
            }

            protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
            {
                return obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop).Icon;
            }
        }

        [Command(InteractionType.ContextMenuEdit)]
        public sealed class CreateCustomImplementationFromProperty : PropertyCommand<CreateCustomImplementationFromProperty, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
            {
                // The check, label and icon pass a null presenter; only execution passes the real
                // one, so the chosen implementation could differ between them.
                var kind = obj.AbstractObjectKind.GetCustomImplementationForEmptyProperty(obj, prop, null);
                return kind != null && !prop.ShowDimmed(obj);
            }
            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                var customImplementationInfo = obj.AbstractObjectKind.GetCustomImplementationForEmptyProperty(obj, prop, targetPresenter);
                if (customImplementationInfo != null)
                {
                    // The lookup returns a nullable value; Constructor builds the object directly,
                    // bypassing CreateNewObjectToSetInProperty.
                    var newObject = customImplementationInfo.Value.Constructor();
                    // Naming receives null rather than prop, as in the shared helper.
                    newObject.SetNameBasedOnPropertyOwner(obj, null);
                    prop.SetValue(obj, newObject);
                    if (newObject is IObjectWithCustomCreateForProperty objectWithCustomCreate)
                        objectWithCustomCreate.CustomizeAfterCreateAndSetProperty(obj, prop);

                    if (obj.GetParent() is CustomWidget widget)
                        widget.OnAfterObjectCreated(newObject, obj);
                }
                // No CommandResult is returned whether or not an object was created, so nothing is
                // opened or selected.
                return null;

            }
            protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
            {
                var impl = obj.AbstractObjectKind.GetCustomImplementationForEmptyProperty(obj, prop, null);
                // impl.Value throws InvalidOperationException if the lookup yields null; the
                // command is only offered when InnerAppliesTo saw a non-null result.
                return global::StringResources.LookupString(288839) + impl.Value.DisplayName;
            }
            protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
            {
                var impl = obj.AbstractObjectKind.GetCustomImplementationForEmptyProperty(obj, prop, null);
                return impl.Value.Icon;
            }
        }

        /// <summary>
        /// Base for the verify-message fixes; ConcreteCommand must be the deriving class itself, as
        /// the constraint enforces, and subclasses only choose the VerifyMessageId.
        /// </summary>
        [Command(InteractionType.VerifyMessages)]
        public abstract class CreateDefaultImplementationFromVerifyMessage<ConcreteCommand> : VerifyMessageCommand<ConcreteCommand, AbstractObject>
            where ConcreteCommand : CreateDefaultImplementationFromVerifyMessage<ConcreteCommand>, new()
        {
            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop)
            {
                return obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop) != null && !prop.ShowDimmed(obj);
            }
            /// <summary>
            /// parameters are not read; the property comes in already resolved.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters, IPresenter targetPresenter)
            {
                // Fixes the property reported by the message.
                return CreateDefaultImplementation(obj, prop, targetPresenter);
            }
            protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop)
            {
                AbstractObjectKind kind = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop);
                return $"{kind.LabelOverrideForCreateOperation ?? (global::StringResources.LookupString(288858))}{(global::StringResources.LookupString(288862))}{kind.DisplayName}{(kind.LabelOverrideForCreateOperation.IsEmpty() ? string.Empty : (global::StringResources.LookupString(288860)))}";
            }
            protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop)
            {
                return obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, prop).Icon;
            }
        }

        /// <summary>
        /// The three concrete commands share all behaviour from the base and differ only in the
        /// message id they answer.
        /// </summary>
        public sealed class CreateDefaultImplementationFromRequiredPropertyValue_Property : CreateDefaultImplementationFromVerifyMessage<CreateDefaultImplementationFromRequiredPropertyValue_Property>
        {
            protected override VerifyMessageId VerifyMessageId => VerifyMessageId.RequiredPropertyValue_Property;
        }

        public sealed class CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn : CreateDefaultImplementationFromVerifyMessage<CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn>
        {
            protected override VerifyMessageId VerifyMessageId => VerifyMessageId.RequiredPropertyValue_PropertyIn;
        }

        public sealed class CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn_WithPrevious : CreateDefaultImplementationFromVerifyMessage<CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn_WithPrevious>
        {
            protected override VerifyMessageId VerifyMessageId => VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious;
        }

        /// <summary>
        /// Public entry that fills the object's DefaultProperty; targetPresenter may be omitted and
        /// is then passed on as null.
        /// </summary>
        public static CommandResult CreateDefaultImplementation(AbstractObject obj, IPresenter targetPresenter = null)
        {
            return CreateDefaultImplementation(obj, obj.DefaultProperty, targetPresenter);
        }

        private static CommandResult CreateDefaultImplementation(AbstractObject obj, PropertyDescriptor property, IPresenter targetPresenter)
        {
            // kind is passed on without a null check; the caller's applicability test is what
            // makes sure one exists.
            AbstractObjectKind kind = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(obj, property);
            var newObject = obj.CreateNewObjectToSetInProperty(property, kind, targetPresenter);

            if (newObject is null)
                return null;

            // Naming gets a null property here, unlike CreateDefaultImplementationFromProperty,
            // which passes the property.
            newObject.SetNameBasedOnPropertyOwner(obj, null);
            property.SetValue(obj, newObject);
            if (newObject is IObjectWithCustomCreateForProperty obj1)
                obj1.CustomizeAfterCreateAndSetProperty(obj, property);

            // Both outcomes also allow switching the eSpace tree tab, so the new object can be
            // shown where it lives.
            return global::EditorRegistry.FindElement(newObject, null, MergeContext.None) != null ? CommandResult.Open(newObject).AllowingToChangeESpaceTreeTab()
                                                                                                   : CommandResult.Select(newObject).AllowingToChangeESpaceTreeTab();
        }
    }
}
