using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;
using System.Linq;
using IContentNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;

namespace ServiceStudio.BuiltInBehaviors
{
    /// <summary>
    /// Builds old-to-new name mappings used to rebind a widget from one source to a data action.
    /// </summary>
    public static class ReplaceDataActionsHelper
    {
        private const string EntityDatasetNamePrefix = "Get";
        private const string DatasetList = "List";
        
        /// <summary>
        /// This function looks in the WebScreen or WebBlock for the source of widgetSource. It then calls the right mappings functions and returns the mapping based on that.
        /// For example, if the widget has a widgetSource of type GetCustomers, it will return mappings that relate Customers with every other element inside the widget that is inside dataActionParentName.dataActionObjName
        /// </summary>
        public static Dictionary<string, string> DecideMappingStrategy(IContentNode contentNode, IWidgetDataSource widgetSource, string dataActionParentName, string dataActionObjName, out Dictionary<string, string> sourceMapping)
        {
            // Stays null when no matching source is found.
            sourceMapping = null;
            //Check if the widget source is a widget of kind Entity
            AbstractWebInteractiveContentNode webInteractiveContentNode = contentNode as AbstractWebInteractiveContentNode;
            IScreenDataElement widgetSourceAsScreenDataElement = widgetSource?.AsScreenDataElement;
            // Keys are compared as strings; a match means the widget is bound to an entity
            // dataset.
            if (webInteractiveContentNode?.DataSets.FirstOrDefault(item => item.Key.ToString() == widgetSourceAsScreenDataElement?.ObjectKey.ToString()) != null)
            {
                return MappingFromEntityToDataAction(widgetSource, dataActionParentName, dataActionObjName, out sourceMapping);
            }
            // Otherwise the source must be an output of a data action on the same screen, found
            // through the root's parent key.
            DataScreenActionFlow dataActionSource = webInteractiveContentNode?.DataActions.FirstOrDefault(item => item.Key.ToString() == widgetSourceAsScreenDataElement?.Root.GetParent().Key);
            // A widget bound to neither kind of source yields null, with no mapping.
            if (dataActionSource == null)
                return null;
            string originalParentName = dataActionSource.DisplayName;
            string originalObjName = widgetSourceAsScreenDataElement.Name;
            var originalMapping = MappingFromDataActionToDataAction(originalParentName, originalObjName, dataActionParentName, dataActionObjName, out sourceMapping);
            // Materialises the ordered pairs; the dictionary itself is not meant to keep that
            // order.
            return originalMapping.ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        /// If widgetSource is a widget already bound to a datasource of kind DataAction, then we should return mappings that relate the names of the
        /// different datasets names and structures
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> MappingFromDataActionToDataAction(string originalParentName, string originalObjName, string dataActionParentName, string dataActionObjName, out Dictionary<string, string> sourceMapping)
        {
            // Builds lower-case, singular and original-case variants so references in any of these
            // forms get renamed.
            string origParentLower = originalParentName.ToLower();
            string origParentLowerSingle = originalParentName.ToSingular().ToLower();
            string parentNameDecLower = dataActionParentName.ToLower();
            string parentNameTitleSingle = dataActionParentName.ToSingular().ToLower();
            string origObjLower = originalObjName.ToLower();
            string origObjTitleSingle = originalObjName.ToSingular().ToLower();
            string objNameLower = dataActionObjName.ToLower();
            string objNameTitleSingle = dataActionObjName.ToSingular().ToLower();
            // Keys that collide, such as an already lower-case name, simply overwrite each other.
            var mappingTable = new Dictionary<string, string>()
            {
                [origParentLowerSingle] = parentNameTitleSingle,
                [originalParentName.ToSingular()] = dataActionParentName.ToSingular(),
                [origParentLower] = parentNameDecLower,
                [origObjTitleSingle] = objNameTitleSingle,
                [originalObjName.ToSingular()] = dataActionObjName.ToSingular(),
                [origObjLower] = objNameLower
            };

            // Exact names only, for rebinding the source itself rather than renaming text.
            sourceMapping = new Dictionary<string, string>()
            {
                [originalParentName] = dataActionParentName,
                [originalObjName] = dataActionObjName
            };
            // Order descending so that, when replacing strings on the widgets, we first handle possible clashes between names like PageBlocks and PageBlock
            return mappingTable.OrderByDescending(item => item.Key);
        }

        /// <summary>
        /// If what is inside the widget list/recordlist is of a kind of dataset of kind Entity, then we return mappings that relate that dataset
        /// with values from the DataAction
        /// </summary>
        private static Dictionary<string, string> MappingFromEntityToDataAction(IWidgetDataSource dataset, string dataActionParentName, string dataActionObjName, out Dictionary<string, string> sourceMapping)
        {
            string relevantPartOfDatasetName = dataset.Name;
            sourceMapping = null;

            // Only datasets named with the Get prefix can be mapped; anything else yields null and
            // no source mapping.
            if (!relevantPartOfDatasetName.StartsWith(EntityDatasetNamePrefix))
                return null;
            // Keeps only the part after the prefix; GetCustomers gives Customers.
            relevantPartOfDatasetName = relevantPartOfDatasetName.Remove(0, EntityDatasetNamePrefix.Length);

            //Since the dataset name can have the word list at the end, we want to create the mapping assuming it exists or not
            string singular = relevantPartOfDatasetName.ToSingular();
            string lower = relevantPartOfDatasetName.ToLower();
            string lowerSingular = singular.ToLower();
            string objNameLower = dataActionObjName.ToLower();
            string objNameSingular = dataActionObjName.ToSingular();
            string objNameSingularLower = objNameSingular.ToLower();

            // For GetCustomers with parent Data and output List: GetCustomers.Count maps to
            // Data.List.Length, .List to .List, and GetCustomers to Data.
            sourceMapping = new Dictionary<string, string>()
            {
                [dataset.Name + ".Count"] = dataActionParentName + "." + dataActionObjName + ".Length",
                [$".{DatasetList}"] = $".{dataActionObjName}",
                [dataset.Name] = dataActionParentName
            };

            // Customers maps to the output name; customer, customers and Customer map to its
            // singular and lower-case forms.
            return new Dictionary<string, string>()
            {
                [lowerSingular] = objNameSingularLower,
                [lower] = objNameLower,
                [singular] = objNameSingular,
                [relevantPartOfDatasetName] = dataActionObjName
            };
        }
    }
}
