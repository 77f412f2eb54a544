using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using System.Collections.Generic;
using BridaNia.Model;

namespace ServiceStudio.PluginAPI.DataSourceReplace
{
    /// <summary>
    /// Provides information about screen structures when selecting data is allowed
    /// </summary>
    public interface ISelectDataToReplaceHandler:
        ISelectDataToReplaceHandler<IStructureType>,
        ISelectDataToReplaceHandler<IScreenDataElement>
    {

        /// <summary>
        /// Returns true if ISelectDataToReplaceHandler can be used to activate 
        /// the extended Select Data experience in Service Studio (Window Mode).
        /// 
        /// The extended Select Data maintains the filter selection across drops,
        /// to select new data sources related to the dropped data source.
        /// </summary>
        bool CanUseExtendedSelectData { get; }

        /// <summary>
        /// When Service Studio is in Window Mode, it may open the extended 
        /// Select Data experience to activate more widgets in the workspace.
        /// 
        /// Defines if data source selection should be activated on a given
        /// drop scenario.
        /// </summary>
        /// <param name="widgetDataSource">The widget data to verify should open Select Data.</param>
        /// <param name="droppedDataSource">The dropped data source to verify should open Select Data with.</param>
        /// <returns>True if data source selection should be activated, false otherwise.</returns> 
        bool ShouldSelectDataOnDrop(IWidgetDataSource widgetDataSource, ICustomizableDataSource droppedDataSource);
    }

    /// <summary>
    /// Provides information about the data required to create a filter when selecting data is allowed
    /// </summary>
    public interface ISelectDataToReplaceHandler<ObjectsToReplaceType>
    {
        /// <summary>
        /// Provides the data required to create a filter when selecting data is allowed
        /// </summary>
        /// <param name="dropParameters">Information about the widget drag/drop operation</param>
        /// <param name="fieldKeys">Optional set of keys to search. Only returned data will be that around this keys</param>
        /// <returns>The data related with the drag/drop operation</returns>
        DropFeedback SelectDataReplace(UIDropParameters<ObjectsToReplaceType> dropParameters, IEnumerable<IKey> fieldKeys = null);
    }
}
