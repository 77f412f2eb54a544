/*
 * Copies event wiring from traditional web widgets onto the reactive widgets made from them. Each
 * Process method walks one kind of reactive widget in the new node and reads its
 * "OriginalObjectKey" text metadata. It uses that key to find the traditional widget in the
 * original node, and imports that widget's event destination into an OnClick or OnChange handler
 * through ConvertWebDestination.Import. The key metadata is then passed to
 * RemoveOriginalKeyMetadata. Links and buttons also receive hidden IsAjax metadata and a
 * visibility expression.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgetEvents;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using EventHandler = ServiceStudio.Model.NRWebWidgetEvents.EventHandler;
using RadioButton = ServiceStudio.Model.WebWidgets.RadioButton;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        /// <summary>
        /// Only reactive inputs whose InputType is Password are handled. A traditional
        /// InputPassword with the same key is tried first. If none matches, a plain traditional
        /// Input with that key is tried, so a password field converted from either kind gets its
        /// OnChange handler.
        /// </summary>
        internal static void ProcessInputPasswordWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode,
                                                         ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode,
                                                         TraditionalEspacePreparer preProcess)
        {
            // ToArray walks a fixed copy of the children, so handlers or metadata added and
            // removed in the loop body don't change which widgets are visited.
            foreach (var newInput in newWebNode.GetAllChildrenOfType<Plugin.NRWidgets.Input>().ToArray())
            {
                if (((IInput)newInput).InputType == ServiceStudio.Plugin.NRWidgets.Enumerations.InputType.Password)
                {
                    // If the metadata is missing, or has the right name but is not TextMetadata,
                    // the string is null and the widget is skipped untouched.
                    string? originalKeyString = (newInput.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;
                    if (originalKeyString != null)
                    {
                        var originalKey = BridaNia.ObjectKeys.ObjectKey.Parse(originalKeyString);

                        // SingleOrDefault gives null when no InputPassword has this key, which
                        // leads to the fallback. It throws if two share the key. The ?. makes the
                        // whole chain null when the child list is null.
                        var traditionalInputPassword = originalWebNode.GetAllChildrenOfType<InputPassword>()?.Where(x => x.Key == originalKey).SingleOrDefault();
                        if (traditionalInputPassword != null)
                        {
                            ProcessInputOnChangeHandler(newInput, traditionalInputPassword.OnChange, preProcess);
                        }
                        else
                        {
                            var traditionalInput = originalWebNode.GetAllChildrenOfType<ServiceStudio.Model.WebWidgets.Input>()?.Where(x => x.Key == originalKey).SingleOrDefault();
                            if (traditionalInput != null)
                            {
                                ProcessInputOnChangeHandler(newInput, traditionalInput.OnChange, preProcess);
                            }
                        }

                        // This runs whether or not a traditional widget matched, so the key
                        // metadata is removed in both cases.
                        RemoveOriginalKeyMetadata(newInput);
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once when the traditional OnChange is null or has no destination, so no
        /// handler is created for it. Otherwise it reuses the input's existing "OnChange" handler
        /// or creates one bound to the input.
        /// </summary>
        private static void ProcessInputOnChangeHandler(Plugin.NRWidgets.Input inputNR,
                                                 OnChange traditionalOnChange,
                                                 TraditionalEspacePreparer preProcess)
        {
            if (traditionalOnChange?.Destination == null)
            {
                return;
            }

            // Reusing a handler with the same name keeps a second OnChange handler from being
            // attached to a widget that already has one.
            EventHandler eventHandler = inputNR.EventHandlers.FirstOrDefault(eh => eh.Name == "OnChange")
                                        ?? new EventHandler(inputNR, "OnChange");

            // Import gets three callbacks. The first stores the new destination on the handler,
            // and the explicit cast throws if that destination is not an IClientSideDestination.
            // The second maps the traditional arguments onto the handler's arguments. The third
            // deletes whatever destination the handler holds.
            ConvertWebDestination.Import(
                inputNR,
                newDestination => eventHandler.Destination = (IClientSideDestination)newDestination,
                () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, traditionalOnChange.Arguments),
                () => eventHandler?.Destination?.Delete(),
                traditionalOnChange.Destination,
                preProcess
            );
        }

        /// <summary>
        /// Every reactive link that carries a key is matched to the traditional Link with that key.
        /// Its OnClick is imported, and its visibility is copied whether or not OnClick has a
        /// destination.
        /// </summary>
        internal static void ProcessLinkWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode,
                                                ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode,
                                                TraditionalEspacePreparer preProcess)
        {
            foreach (var newLink in newWebNode.GetAllChildrenOfType<Plugin.NRWidgets.Link>().ToArray())
            {
                string? originalKeyString = (newLink.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;
                if (originalKeyString != null)
                {
                    var originalKey = BridaNia.ObjectKeys.ObjectKey.Parse(originalKeyString);

                    // Single throws when no traditional link, or more than one, has the key. The
                    // null check below only catches the case where ?. short-circuited on a null
                    // child list.
                    var linkTraditional = originalWebNode.GetAllChildrenOfType<ServiceStudio.Model.WebWidgets.Link>()?.Where(x => x.Key == originalKey).Single();
                    if (linkTraditional != null)
                    {
                        if (linkTraditional.OnClick?.Destination != null)
                        {
                            EventHandler eventHandler = newLink.EventHandlers.FirstOrDefault(eh => eh.Name == "OnClick") ?? new EventHandler(newLink, "OnClick");

                            ConvertWebDestination.Import(
                                  newLink,
                                  newDestination => eventHandler.Destination = (IClientSideDestination)newDestination,
                                  () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, linkTraditional.OnClick.Arguments),
                                  () => eventHandler?.Destination?.Delete(),
                                  linkTraditional.OnClick.Destination,
                                  preProcess
                                );

                            // A hidden BooleanMetadata named "IsAjax" records whether the
                            // traditional click event was Ajax. It is added only when a
                            // destination was imported.
                            BooleanMetadata isAjaxMetadata = new BooleanMetadata(newLink, "IsAjax", "Service Studio");
                            isAjaxMetadata.MetadataValue = linkTraditional.GetOnClickEvent().IsAjax;
                            isAjaxMetadata.Hidden = true;
                            newLink.Metadata.Add(isAjaxMetadata);
                        }

                        // If the traditional Visible is null, the text true.ToString() is used,
                        // which is "True", so the link stays always visible.
                        newLink.SetVisible(linkTraditional.Visible?.GetText() ?? true.ToString());
                    }

                    RemoveOriginalKeyMetadata(newLink);
                }
            }
        }

        /// <summary>
        /// A reactive RadioGroup is matched to the traditional RadioButton with the same key, and
        /// only that button's OnChange is carried over. Single throws on zero or duplicate matches.
        /// </summary>
        internal static void ProcessRadioGroupWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode,
                                                      ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode,
                                                      TraditionalEspacePreparer preProcess)
        {
            foreach (var newRadioGroup in newWebNode.GetAllChildrenOfType<RadioGroup>().ToArray())
            {
                string? originalKeyString = (newRadioGroup.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;
                if (originalKeyString != null)
                {
                    var originalKey = BridaNia.ObjectKeys.ObjectKey.Parse(originalKeyString);

                    var radioButtonTraditional = originalWebNode.GetAllChildrenOfType<RadioButton>()?.Where(x => x.Key == originalKey).Single();
                    if (radioButtonTraditional != null)
                    {
                        if (radioButtonTraditional.OnChange?.Destination != null)
                        {

                            EventHandler eventHandler = newRadioGroup.EventHandlers.FirstOrDefault(eh => eh.Name == "OnChange") ?? new EventHandler(newRadioGroup, "OnChange");

                            ConvertWebDestination.Import(
                                  newRadioGroup,
                                  newDestination => eventHandler.Destination = (IClientSideDestination)newDestination,
                                  () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, radioButtonTraditional.OnChange.Arguments),
                                  () => eventHandler?.Destination?.Delete(),
                                  radioButtonTraditional.OnChange.Destination,
                                  preProcess
                                );
                        }
                    }

                    RemoveOriginalKeyMetadata(newRadioGroup);
                }
            }
        }

        /// <summary>
        /// Follows the link flow and adds validation: any traditional validation other than None
        /// becomes ValidateAndContinue on the OnClick handler. Unlike links, visibility is copied
        /// only when the traditional OnClick has a destination.
        /// </summary>
        internal static void ProcessButtonWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode,
                                                  ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode,
                                                  TraditionalEspacePreparer preProcess)
        {
            foreach (var newButton in newWebNode.GetAllChildrenOfType<Plugin.NRWidgets.Button>().ToArray())
            {
                string? originalKeyString = (newButton.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;
                if (originalKeyString != null)
                {
                    var originalKey = BridaNia.ObjectKeys.ObjectKey.Parse(originalKeyString);

                    // Single throws if the key matches no traditional Button or several. A null
                    // here comes only from a null child list.
                    var buttonTraditional = originalWebNode.GetAllChildrenOfType<ServiceStudio.Model.WebWidgets.Button>()?.Where(x => x.Key == originalKey).Single();
                    if (buttonTraditional != null)
                    {
                        if (buttonTraditional.OnClick?.Destination != null)
                        {
                            EventHandler eventHandler = newButton.EventHandlers.FirstOrDefault(eh => eh.Name == "OnClick") ?? new EventHandler(newButton, "OnClick");

                            ConvertWebDestination.Import(
                                  newButton,
                                  newDestination => eventHandler.Destination = (IClientSideDestination)newDestination,
                                  () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, buttonTraditional.OnClick.Arguments),
                                  () => eventHandler?.Destination?.Delete(),
                                  buttonTraditional.OnClick.Destination,
                                  preProcess
                                );
                            // When validation is None, the handler's Validation is left unchanged.
                            // That is a new handler's default value, or whatever a reused handler
                            // already had.
                            if (buttonTraditional.OnClick.Validation != Validation.None)
                            {
                                eventHandler.Validation = ValidationBehavior.ValidateAndContinue;
                            }

                            // This is the same hidden IsAjax flag as on links, taken from the
                            // traditional button's click event.
                            BooleanMetadata isAjaxMetadata = new BooleanMetadata(newButton, "IsAjax", "Service Studio");
                            isAjaxMetadata.Hidden = true;
                            isAjaxMetadata.MetadataValue = buttonTraditional.GetOnClickEvent().IsAjax;
                            newButton.Metadata.Add(isAjaxMetadata);

                            // A null traditional Visible falls back to "True".
                            newButton.SetVisible(buttonTraditional.Visible?.GetText() ?? true.ToString());
                        }
                    }

                    RemoveOriginalKeyMetadata(newButton);
                }
            }
        }

        /// <summary>
        /// A reactive Checkbox is matched to the traditional CheckBox with the same key, and only
        /// its OnChange destination and arguments are imported. No IsAjax, validation or visibility
        /// is copied.
        /// </summary>
        internal static void ProcessCheckBoxWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode,
                                                  ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode newWebNode,
                                                  TraditionalEspacePreparer preProcess)
        {
            foreach (var newCheckbox in newWebNode.GetAllChildrenOfType<Checkbox>().ToArray())
            {
                string? originalKeyString = (newCheckbox.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;
                if (originalKeyString != null)
                {
                    var originalKey = BridaNia.ObjectKeys.ObjectKey.Parse(originalKeyString);

                    // Single throws when the key matches no traditional CheckBox or more than one.
                    var checkBoxTraditional = originalWebNode.GetAllChildrenOfType<CheckBox>()?.Where(x => x.Key == originalKey).Single();
                    if (checkBoxTraditional != null)
                    {
                        if (checkBoxTraditional.OnChange?.Destination != null)
                        {
                            EventHandler eventHandler = newCheckbox.EventHandlers.FirstOrDefault(eh => eh.Name == "OnChange") ?? new EventHandler(newCheckbox, "OnChange");

                            ConvertWebDestination.Import(
                                  newCheckbox,
                                  newDestination => eventHandler.Destination = (IClientSideDestination)newDestination,
                                  () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, checkBoxTraditional.OnChange.Arguments),
                                  () => eventHandler?.Destination?.Delete(),
                                  checkBoxTraditional.OnChange.Destination,
                                  preProcess
                                );
                        }
                    }

                    // The key metadata is removed even when the traditional checkbox had no
                    // OnChange destination.
                    RemoveOriginalKeyMetadata(newCheckbox);
                }
            }
        }
    }
}
