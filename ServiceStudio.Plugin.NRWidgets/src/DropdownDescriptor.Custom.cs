/*
 * Keeps a dropdown widget's List, Values, Labels, DropdownMode and content widgets consistent as
 * its properties change, and checks the Variable and Labels properties. OnPropertyUpdate sends
 * List changes to OnListPropertyUpdated and mode changes to OnDropdownModePropertyUpdated, and
 * ValidateProperty sends Variable and Labels to their validators. A List change fills Values and
 * either Labels or a child expression widget from the list's element type. A switch to Text mode
 * removes the content widgets, and a switch to Custom mode clears Labels. Both handlers return
 * early for initialization updates.
 */
namespace ServiceStudio.Plugin.NRWidgets {
    using ServiceStudio.Model;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI.Features;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.Telemetry;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Data;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Types;
    using BridaNia.Model.Plugins;
    using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
    using TypeKind = BridaNia.Model.Plugins.TypeKind;

    partial class DropdownDescriptor {

        /// <summary>
        /// Yields the twelve static property definitions declared with the class; their names are
        /// the strings that OnPropertyUpdate and ValidateProperty switch on.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return VariableProperty;
            yield return ListProperty;
            yield return DropdownModeProperty;
            yield return LabelsProperty;
            yield return ValuesProperty;
            yield return MandatoryProperty;
            yield return EnabledProperty;
            yield return EmptyValueProperty;
            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        #region Events

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, Object value, UpdateReason reason) {
            // Updates that arrive before initialization are ignored, so loading a widget does not
            // trigger the default setup.
            if (!obj.IsInitialized) {
                return;
            }

            // The explicit cast assumes the object is a dropdown; any other object makes it throw
            // InvalidCastException.
            var dropdown = (IDropdown)obj;
            // Only List and DropdownMode run a handler; the other listed names and any unlisted
            // name do nothing.
            switch (property.Name) {
                case "Variable":
                    break;
                case "List":
                    // A null value stays null through the cast, and the handler's value?.Type
                    // check then ends it without changes.
                    OnListPropertyUpdated(dropdown, (BridaNia.Model.IExpression)value, reason);
                    break;
                case "DropdownMode":
                    // This is an unboxing cast, so the value must be a non-null DropdownMode.
                    OnDropdownModePropertyUpdated(dropdown, (Enumerations.DropdownMode)value, reason);
                    break;
                case "Labels":
                    break;
                case "Values":
                    break;
                case "Mandatory":
                    break;
                case "Enabled":
                    break;
                case "EmptyValue":
                    break;
                case "Width":
                    break;
                case "MarginTop":
                    break;
                case "MarginLeft":
                    break;
                case "Style":
                    break;
            }
        }
        #endregion

        #region Validations
        /// <summary>
        /// Unlike OnPropertyUpdate, this has no initialization guard, so validation runs on any
        /// object it is given.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, Object value, IValidationMessageCreator validationMessageCreator) {
            var dropdown = (IDropdown)obj;
            switch (property.Name) {
                case "Variable":
                    ValidateVariableProperty(dropdown, (BridaNia.Model.IExpression)value, validationMessageCreator);
                    break;
                case "List":
                    break;
                case "DropdownMode":
                    break;
                case "Labels":
                    ValidateLabelsProperty(dropdown, (BridaNia.Model.IExpression)value, validationMessageCreator);
                    break;
                case "Values":
                    break;
                case "Mandatory":
                    break;
                case "Enabled":
                    break;
                case "EmptyValue":
                    break;
                case "Width":
                    break;
                case "MarginTop":
                    break;
                case "MarginLeft":
                    break;
                case "Style":
                    break;
            }
        }

        /// <summary>
        /// The variable and the Values expression must have the same type; a missing type on either
        /// side skips the check.
        /// </summary>
        private void ValidateVariableProperty(IDropdown obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator) {
            // Reads the widget's stored Variable and Values rather than the value passed in, so
            // the check is the same whichever of the two changed.
            BridaNia.Model.IExpression variable = obj.Variable;
            BridaNia.Model.IExpression values = obj.Values;
            // Example: an Integer variable with a Text Values expression creates the message with
            // the Values type first and the variable type second.
            if (variable != null && values != null && variable.Type != null && values.Type != null && variable.Type != values.Type) {
                validationMessageCreator.CreateInvalidTypesMessage(values.Type, variable.Type);
            }
        }
        #endregion

        #region List

        /// <summary>
        /// Initial values are skipped so that only a real List change fills in defaults.
        /// </summary>
        private void OnListPropertyUpdated(IDropdown obj, BridaNia.Model.IExpression value, UpdateReason reason) {
            
            if (reason == UpdateReason.Initialization) {
                return;
            }
            // A null expression, or one whose type is not a list, leaves the widget unchanged.
            if (value?.Type is IListType listType) {
                // A list of simple values uses each item itself as its value.
                if (listType.ElementType.TypeKind() != TypeKind.Structure && listType.ElementType.TypeKind() != TypeKind.Undefined) {
                    // For a list of plain values, such as a Text list, Values becomes "Value" even
                    // if it already held something.
                    obj.SetValues("Value");
                }
                // The first element type is tried as an entity and as a structure; if it is
                // neither, nothing past the Values step runs.
                var listEntityType = value.GetFirstListElementType() as IEntitySignature;
                var listStructType = value.GetFirstListElementType() as IStructureSignature;
                if (listEntityType == null && listStructType == null) {
                    return;
                }

                // When the element type counts as both, the entity branch wins.
                if (listEntityType != null) {
                    // When the element is the entity itself, the attribute path needs no entity
                    // prefix.
                    var entityName = listType.ElementType == listEntityType ? string.Empty : listEntityType.Name;

                    IEntityAttributeSignature identifierAttribute = listEntityType.IdentifierAttribute;
                    // Values and Labels are only filled when still empty, and content only when
                    // none exists, so user choices are kept.
                    if (identifierAttribute != null && obj.Values == null) {
                        // Builds an attribute access from entityName and the identifier's name;
                        // with an empty entityName only the attribute is named.
                        obj.SetValues(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Structure_Attribute(entityName, identifierAttribute.Name));
                    }

                    // The label attribute comes from the entity's label attribute, or else its
                    // first attribute.
                    IEntityAttributeSignature labelAttribute = listEntityType.LabelOrFirstAttribute();
                    if (labelAttribute != null && !obj.Widgets.Any()) {
                        // In Custom mode the label goes into a child expression widget in the
                        // content area; in other modes it goes into the Labels property.
                        if (obj.DropdownMode == Enumerations.DropdownMode.Custom) {
                            CreateOrUpdateChildExpressionWidget(value, obj, entityName, labelAttribute.Name);
                        } else {
                            var text = ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Structure_Attribute(entityName, labelAttribute.Name);
                            // Labels is only set while its text is still null, so an existing
                            // label expression is kept.
                            if (obj.Labels?.Text == null && text != null) {
                                obj.SetLabels(text);
                            }
                        }
                    }
                } else {
                    // structName follows the same rule as entityName: empty when the list elements
                    // are the structure itself.
                    var structName = listType.ElementType == listStructType ? string.Empty : listStructType.Name;

                    IEnumerable<IStructureAttributeSignature> allAttributes = listStructType.Attributes;
                    // A structure with no attributes gives nothing to bind, so Values and Labels
                    // stay as they are.
                    if (allAttributes.IsNullOrEmpty()) {
                        return;
                    }
                    IStructureAttributeSignature firstAttribute = allAttributes.First();
                    // The identifier falls back in this order: an attribute named "id", then one
                    // whose name contains "id", then the first attribute, all ignoring case.
                    IStructureAttributeSignature identifierAttribute = allAttributes.FirstOrDefault(o => ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)o).Name.ToLower() == "id") ?? allAttributes.FirstOrDefault(o => ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)o).Name.ToLower().Contains("id")) ?? firstAttribute;

                    // Setting the value expression
                    if (identifierAttribute != null && obj.Values == null) {
                        // Example: with attributes Name, UserId and Code, none is exactly "id",
                        // but "userid" contains "id", so UserId becomes the Values attribute.
                        obj.SetValues(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Structure_Attribute(structName, ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)identifierAttribute).Name));
                    }
                    // Setting the label expression

                    IStructureAttributeSignature secondAttribute = allAttributes.Count() > 1 ? allAttributes.Second() : firstAttribute;
                    // The label uses the first attribute unless it is the identifier, and then the
                    // second one; with a single attribute both are the same.
                    string nameAttribute = firstAttribute != identifierAttribute ? ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)firstAttribute).Name : ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)secondAttribute).Name;

                    // Continuing the example, Name is first and is not UserId, so Name becomes the
                    // label; with attributes Id and Title the label is Title, and with a single Id
                    // attribute it is Id.
                    if (nameAttribute != null && !obj.Widgets.Any()) {
                        if (obj.DropdownMode == Enumerations.DropdownMode.Custom) {
                            // The child widget is built from the List expression's text and the
                            // struct name and attribute, and any existing first child is reused.
                            CreateOrUpdateChildExpressionWidget(value, obj, structName, nameAttribute);
                        } else {
                            if (obj.Labels?.Text == null) {
                                var text = ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Structure_Attribute(structName, nameAttribute);
                                if (text != null) {
                                    obj.SetLabels(text);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region DropdownMode

        private void OnDropdownModePropertyUpdated(IDropdown obj, Enumerations.DropdownMode value, UpdateReason reason) {
            // Loading a saved widget must not delete its content or clear its labels, so only real
            // mode changes go on.
            if (reason == UpdateReason.Initialization) {
                return;
            }

            // Switching to Text deletes every content widget after the child count and any single
            // expression are recorded; switching to Custom clears Labels.
            if (value == Enumerations.DropdownMode.Text) {
                // Only one child of type IExpression counts as a single expression; any other
                // content leaves it null.
                var expression = obj.Widgets.Count() == 1 && obj.Widgets.First() is IExpression expressionWidget ? expressionWidget as IExpression : null;
                // The event is sent before the deletion, so its counts describe the content that
                // is about to be removed.
                string eventName = "Dropdown Custom To Text";
                TelemetryParameters parameters = new TelemetryParameters();
                parameters.Add("children", obj.Widgets.Count());
                // isSingleExpression is true only for a lone expression child with no Style.
                parameters.Add("isSingleExpression", expression != null && expression.Style == null);
                // When there is no single expression, the value is sent as an empty string.
                parameters.Add("singleExpressionValue", expression != null ? expression.Value.ToString() : string.Empty);
                SendTelemetryEvent(eventName, parameters);
                // Each content widget is deleted, because Text mode takes its labels from the
                // Labels property rather than from content.
                foreach (var widget in obj.Widgets) {
                    widget.Delete();
                }
            } else {
                // Any mode other than Text clears Labels, since Custom mode shows labels through
                // the content widgets.
                obj.SetLabels(null);
            }
            
        }
        #endregion

        #region Labels

        /// <summary>
        /// Only Text mode is checked; in Custom mode Labels is not validated at all.
        /// </summary>
        private void ValidateLabelsProperty(IDropdown obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator) {
            var mode = obj.DropdownMode;

            if (mode == Enumerations.DropdownMode.Text) {
                if (obj.Labels == null) {
                    // A missing Labels expression creates a mandatory-property message but does
                    // not stop the type check below.
                    validationMessageCreator.CreateIsMandatoryPropertyMessage();
                }

                // Labels is mandatory in Text mode and must be an entity, a structure or text; an
                // expression with no type is not checked.
                TypeKind? typeKind = value?.Type.TypeKind();
                // Example: a Labels expression of Integer kind is not in the supported list, so
                // the error is built from the joined list "Entity, Structure, Text" and the actual
                // kind.
                if (typeKind != null && !LabelsPropertySupportedTypes.Any(t => t == typeKind)) {
                    validationMessageCreator.CreateErrorMessage(
                        "Invalid Data Type",
                        string.Format(WidgetsConstants.VerifyMessage.Errors["Invalid Data Type"],
                        string.Join(", ", LabelsPropertySupportedTypes), typeKind),
                        "");
                }
            }

        }

        #endregion
    }
}
