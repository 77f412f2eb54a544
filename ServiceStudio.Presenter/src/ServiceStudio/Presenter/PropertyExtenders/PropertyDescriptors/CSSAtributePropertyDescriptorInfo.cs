/*
 * Builds the descriptor info for a property shown with the tag-name property type and the element
 * icon, whose tooltip is the tag-name tooltip with the given source text appended.
 */
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

public class CSSAtributePropertyDescriptorInfo : PropertyDescriptorInfo
{
    /// <summary>
    /// The one name argument serves as both the property name and its display name.
    /// </summary>
    public CSSAtributePropertyDescriptorInfo(string name, string source) : base(PropertyType.TagName, name, name,
        Constants.ElementIconClass, StudioResources.PropertyPanel_TagNameTool_Tooltip + source,
        true, false, true, true, true, false, false, null)
    {
    }
}
