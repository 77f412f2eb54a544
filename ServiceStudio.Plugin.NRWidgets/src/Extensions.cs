using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal static class Extensions
    {
        /// <summary>
        /// Hands a drop on to a widget descriptor through the typed drop handler it implements for the dropped objects.
        /// </summary>
        public static DropFeedback HandleDrop<T>(this ServiceStudio.PluginAPI.Descriptors.ICustomWidgetDescriptor descriptor, UIDropParameters<T> dropParameters)
        {
            return ((IUIDropHandler<T>)descriptor).HandleDrop(dropParameters);
        }

        /// <summary>
        /// Asks a widget descriptor, through the typed drop handler it implements, whether it takes the dropped objects.
        /// </summary>
        public static DropFeedback CanHandleDrop<T>(this ServiceStudio.PluginAPI.Descriptors.ICustomWidgetDescriptor descriptor, UIDropParameters<T> dropParameters)
        {
            return ((IUIDropHandler<T>)descriptor).CanHandleDrop(dropParameters);
        }

        static bool EqualsIgnoreCase(string str, string other)
        {
            return string.Equals(str, other, System.StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Gets the name for the input boxes that can be generated from an expression. 
        /// </summary>
        /// <param name="value">The expression from which we want to generate the name.</param>
        /// <returns>Returns a string with the input name.</returns>
        public static string GetNameForInput(this BridaNia.Model.IExpression value)
        {
            if (value != null && value.GetReferencedObject() != null)
            {
                var txt = value.Text;
                if (!txt.IsEmpty())
                {
                    var position = txt.LastIndexOf(".");
                    // Takes the text after the last dot; with no dot, or a dot as the last
                    // character, the whole text is kept. For "GetUsers.List.Current.Name" this
                    // returns "Name".
                    position = (position < 0) ? 0 : position + 1 >= txt.Length ? 0 : position + 1; // Cases where the last char is a dot or has no dots at all.
                    return txt.Substring(position);
                }
            }
            return null;
        }

        public static string WithoutTrailingDigits(this string s)
        {
            // Only trailing digits are removed, e.g. "Input12" becomes "Input" and "12" becomes
            // "". A null string stays null.
            return s?.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        }

        public static bool HasDroppedRecordsWidgetBefore()
        {
            // Returns true only when the stored setting parses as true; a missing or unparsable
            // value counts as the first drop.
            if (bool.TryParse(WorkspaceProvider.Settings.GetSetting(WidgetsConstants.Settings.OwnerGuid, "HasDroppedRecordsWidget"), out var hasDroppedRecordsWidget) && hasDroppedRecordsWidget)
            {
                return true;
            }

            // Records the drop so only the first call returns false; later calls see the stored
            // true.
            WorkspaceProvider.Settings.SetSetting(WidgetsConstants.Settings.OwnerGuid, "HasDroppedRecordsWidget", bool.TrueString);

            return false;
        }

        public static bool ShouldSelectDataOnDrop(this ICustomizableDataSource customizableDataSource, IWidgetDataSource widgetDataSource)
        {
            /// We should only select data if all custom actions have an output record
            /// or if there's a list of data that contains only regular data
            /// or if the data that contains a list of data also contains a list of data, which we do not support
            if (customizableDataSource is IReferenceAction referenceAction)
            {
                // A reference action without a record-list output never selects data on drop.
                if (!referenceAction.HasOutputOfRecordListType())
                {
                    return false;
                }

                // Of reference actions, only those whose parent reference was created by the
                // namespace wizard pass this check.
                if (referenceAction.GetParent() is IReference reference && reference.CreatedByTool != CreatedByTool.NamespaceWizard)
                {
                    return false;
                }
            }
            if (widgetDataSource != null && customizableDataSource is IStructureType)
            {
                var nodes = widgetDataSource.AsScreenDataElement?.Children;

                // A structure containing a nested structure is not supported, so data is not
                // selected.
                if (nodes?.Any(n => n.Type is IStructureType) == true)
                {
                    return false;
                }
            }

            // Even after the checks above, data is selected only when both feature flags are
            // enabled.
            return WorkspaceProvider.Features.IsFeatureEnabled("b1cdc484-cdb5-5a20-99c8-13d2e10735c7")
                && WorkspaceProvider.Features.IsFeatureEnabled("a7babe71-9961-563c-a4df-fba614119b7c");
        }
    }
}
