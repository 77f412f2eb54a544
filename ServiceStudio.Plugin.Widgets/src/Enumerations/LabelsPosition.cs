/*
 * Lists the three positions that a form's LabelsPosition property can take.
 */
using ServiceStudio.Plugin;

namespace ServiceStudio.Plugin.Widgets.Enumerations
{
    public enum LabelsPosition
    {
        Top,
        Left,
        Right
    }
}
