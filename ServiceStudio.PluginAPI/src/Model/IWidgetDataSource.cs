namespace ServiceStudio.PluginAPI.Model;

/// <summary>
/// Widget data source that can take new typed fields.
/// </summary>
public interface IWidgetDataSource
{
    /// <summary>
    /// Call CanAdd before Add; Contains helps avoid adding the same type twice.
    /// </summary>
    bool CanAdd(IType type);

    bool Contains(IType type);

    /// <summary>
    /// Returns the field created for the added type.
    /// </summary>
    IStructureField Add(IType type);

    /// <summary>
    ///     Returns an 'IScreenDataElement' that represents the widget data source
    /// </summary>
    /// <returns>The IScreenDataElement representing the widget data source</returns>
    IScreenDataElement AsScreenDataElement { get; }

    /// <summary>
    ///     Name of the data source
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Determines if the connected data source is read-only (e.g. run-time widget filters).
    ///     If true, it will not allow consuming widgets to drop.
    /// </summary>
    bool ReadOnly { get; }
}
