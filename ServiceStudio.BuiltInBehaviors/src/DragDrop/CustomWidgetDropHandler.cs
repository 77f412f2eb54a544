/*
 * Handles drops onto a custom widget. When the target acts as an input and a label widget is
 * dropped onto it, the label is placed just before the input through the parent's handler. It is
 * then linked to the input and named after it. Its first text widget receives a readable caption
 * built from the last segment of the input's bound variable, or from the input's name when no
 * variable is bound. All other drops use the base handling.
 */
using System;
using System.Text;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using BridaNia.Model;
using CustomWidget = ServiceStudio.Model.NRWebWidgets.CustomWidget;

namespace ServiceStudio.DragDrop;

public class CustomWidgetDropHandler : OverDropTargetAbstractDropHandler<CustomWidgetDropHandler, CustomWidget>
{
    /// <summary>
    /// Shared by every call of `ConvertToNaturalText`, which clears it before building each
    /// caption.
    /// </summary>
    private static readonly StringBuilder stringBuilder = new();

    protected override DropResult? Handle(CustomWidget dropTarget, DropParameters dropParameters)
    {
        if (dropTarget.BehavesAs<IGenericInputWidgetDescriptor>())
        {
            var labelWidgetDescriptor =
                (dropParameters.ObjectBeingDragged as CustomObjectDraggableKind)?.CustomObject as
                ILabelWidgetDescriptor;
            if (labelWidgetDescriptor is not null)
            {
                // Delegates to the parent as a before-child drop with `after` false, so the label
                // lands immediately before the input.
                var result = HandleInDifferentTarget(ServiceStudio.Model.ModelExtensions.AsDropTarget(dropTarget.GetParent()),
                    new BeforeOrAfterChildDropTargetRelativeLocation(dropTarget, false), dropParameters);

                // Linking, naming and caption only happen when the first new object is a custom
                // widget, which is not the case in a hover pass that creates nothing.
                if (result.NewOrUpdatedObjects.FirstOrDefault() is ICustomWidget newWidget)
                {
                    labelWidgetDescriptor.SetInputWidget(newWidget, dropTarget);

                    // For an input named "Email", the label becomes "Email_Label".
                    newWidget.Name = $"{dropTarget.Name}_Label";

                    var textWidget = newWidget.GetAllDescendantsOfType<ITextWidget>().FirstOrDefault();
                    if (textWidget is not null)
                    {
                        // 1. Get the actual variable name
                        string variableName = GetInputVariableName(dropTarget);

                        // 2. Fallback to widget name if variable is empty
                        string textSource = !string.IsNullOrEmpty(variableName)
                            ? variableName
                            : dropTarget.Name;

                        // 3. Formatting
                        textWidget.Text = ConvertToNaturalText(textSource);
                    }
                }

                return result;
            }
        }

        return BaseHandle(dropTarget, dropParameters);
    }

    private static string GetInputVariableName(CustomWidget dropTarget)
    {
        // A missing or non-expression "Variable" property yields an empty string, which makes the
        // caller fall back to the widget name.
        if (dropTarget.GetPropertyValue("Variable") is not AbstractExpression expression)
        {
            return string.Empty;
        }

        var fullPath = expression.GetText();
        if (string.IsNullOrWhiteSpace(fullPath))
        {
            return string.Empty;
        }

        // This handles "User.Profile.FirstName" -> "FirstName"
        var lastDotIndex = fullPath.LastIndexOf('.');
        // A path without a dot, or one ending in a dot such as "Rec.", is returned whole.
        if (lastDotIndex < 0 || lastDotIndex >= fullPath.Length - 1)
        {
            return fullPath;
        }

        return fullPath.Substring(lastDotIndex + 1);
    }

    private static string ConvertToNaturalText(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return text;
        }

        stringBuilder.Clear(); // Reset for reuse

        for (var i = 0; i < text.Length; i++)
        {
            var currentChar = text[i];
            // The first character never gets a leading space.
            if (char.IsUpper(currentChar) && i > 0)
            {
                // Only add space if the previous character isn't an underscore
                // This prevents "First_Name" from becoming "First _ Name"
                if (text[i - 1] != '_')
                {
                    // We use a 'peek' strategy:
                    // Only add a space if the previous character was NOT uppercase, 
                    // OR if the next character is NOT uppercase (handles acronyms like "XMLData" -> "XML Data")
                    bool previousIsLower = char.IsLower(text[i - 1]);
                    // At the last character this is false, so a trailing capital only gets a space
                    // when it follows a lowercase letter.
                    bool nextIsLower = i + 1 < text.Length && char.IsLower(text[i + 1]);

                    // Example "firstName": at 'N', the previous 't' is lowercase, so a space is
                    // added, giving "first Name", then "First Name".
                    if (previousIsLower || nextIsLower)
                    {
                        stringBuilder.Append(' ');
                    }
                }
            }

            // Replace underscore with space, or append the character
            stringBuilder.Append(currentChar == '_' ? ' ' : currentChar);
        }

        // Ensure the very first character is always capitalized
        if (stringBuilder.Length > 0)
        {
            // Example "user_id" contains no capitals; the underscore becomes a space and the first
            // letter is raised, giving "User id".
            stringBuilder[0] = char.ToUpper(stringBuilder[0]);
        }

        return stringBuilder.ToString();
    }
}
