/*
 * Two theme commands. SetAsPublic answers the three InvalidPublic_Theme messages: it takes the
 * referenced element from the message's properties and sets that element's Public property to
 * true. CreateNewImageFromProperty is a property suggestion on a theme. It creates an image for a
 * property typed exactly as AbstractImage, assigns the image to that property, and runs the
 * image's custom post-create hook when it has one.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class ThemeCommands
    {
        [Command(InteractionType.VerifyMessageContextMenu)]
        public sealed class SetAsPublic : VerifyMessageCommand<SetAsPublic, Theme>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    yield return VerifyMessageId.InvalidPublic_ThemeImageNotPublic;
                    yield return VerifyMessageId.InvalidPublic_ThemeWebBlockNotPublic;
                    yield return VerifyMessageId.InvalidPublic_ThemeBaseThemeNotPublic;
                }
            }

            protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
            {
                Theme obj = GetObject(target);
                // The element is the value of the second property that GetProperties returns for
                // this message and theme. The cast throws InvalidCastException if that value is
                // not an ITopLevelReferenceableElement. GetDisplayName repeats this same lookup.
                var topLevelElement = (ITopLevelReferenceableElement)GetProperties(target, obj).Second().GetValue(obj);
                // Public is looked up by name, so one fix covers images, web blocks and base
                // themes without referring to their concrete types.
                PropertyDescriptor publicProperty = topLevelElement.AsAbstractObject.GetPropertyByName("Public").AndCheckNotNull();
                publicProperty.SetValue(topLevelElement, true);
                return CommandResult.Select(topLevelElement.AsAbstractObject, publicProperty);
            }

            protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
            {
                Theme obj = GetObject(target);
                var topLevelElement = (ITopLevelReferenceableElement)GetProperties(target, obj).Second().GetValue(obj);
                return String.Concat("Set ", topLevelElement.DisplayNameForCommand(), " to Public");
            }
        }

        [Command(InteractionType.PropertySuggestions)]
        public sealed class CreateNewImageFromProperty : PropertyCommand<CreateNewImageFromProperty, Theme>
        {
            protected override bool InnerAppliesTo(Theme obj, PropertyDescriptor prop)
            {
                // This is exact type equality, so a property declared as a subtype of
                // AbstractImage does not match.
                return (prop.PropertyCSharpType == typeof(AbstractImage));
            }

            protected override CommandResult InnerExecute(Theme obj, PropertyDescriptor prop, IPresenter targetPresenter)
            {
                AbstractObject res = obj.CreateNewObjectToSetInProperty(prop, AbstractImageKind<Image.Kind>.Instance, targetPresenter);
                // A null result from CreateNewObjectToSetInProperty leaves the property untouched
                // and skips the hook.
                if (res != null)
                {
                    prop.SetValue(obj, res);
                    var associatedCreate = res as IObjectWithCustomCreateForProperty;
                    if (associatedCreate != null)
                    {
                        // This runs only after the property already holds the new image, so the
                        // hook sees it assigned to obj through prop.
                        associatedCreate.CustomizeAfterCreateAndSetProperty(obj, prop);
                    }
                }
                return null;
            }

            protected override string GetDisplayName(Theme obj, PropertyDescriptor prop)
            {
                // The label is built from the image kind: its create-operation label, a space, its
                // display name, then an ellipsis.
                return AbstractImageKind<Image.Kind>.Instance.LabelOverrideForCreateOperation + " " + AbstractImageKind<Image.Kind>.Instance.DisplayName + "...";
            }

            protected override Icon GetIcon(Theme obj, PropertyDescriptor prop)
            {
                return AbstractImageKind<Image.Kind>.Instance.Icon;
            }
        }
    }
}
