/*
 * Declares the Icon widget as a read-only IIconSignature and an editable IIcon built by
 * IconBuilder. On the editable side Icon and IconSize get setters and Style changes through
 * SetStyle. Visible and SetVisible exist only on IIcon.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Icon_WD_Smart_Widget_Properties")]
    public interface IIconSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Icon_Prop")]
        string Icon { get; }

        [OSMeta.Designer("NRWidgets.IconSize_Prop")]
        ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize IconSize { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Icon_Plugin_Widget_Properties", IconName = "nricon.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(IconBuilder))]
    public interface IIcon : IIconSignature, IMobileWidget
    {
        /// <summary>
        /// Icon is stored as a string, but its Designer attribute names EnumerationConverter over
        /// the IconName enumeration as its TypeConverter and sets IsDefaultProperty.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Icon_Prop", IsDefaultProperty = true, TypeConverter = typeof(EnumerationConverter<Enumerations.IconName>))]
        new string Icon { get; set; }

        [OSMeta.Designer("NRWidgets.IconSize_Prop")]
        new ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize IconSize { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// Visible has no counterpart in IIconSignature, so it carries no new modifier and cannot
        /// be read through the signature.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Visible_Prop")]
        BridaNia.Model.IExpression Visible { get; }

        void SetVisible(string text);

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
