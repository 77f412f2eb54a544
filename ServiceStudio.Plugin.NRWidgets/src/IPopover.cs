/*
 * Declares the Popover widget as a read-only IPopoverSignature and an editable IPopover built by
 * PopOverBuilder. Besides Style and ExpandedInWebEditor, it has an optional PopoverWidth and two
 * content areas, TopContent and BottomContent, typed IContentSignature on the signature and
 * IContent on the editable side. IPopover's ContainerConstraint names ListItem, ListItemAction,
 * UnknownWidget, Icon and Label.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Popover_WD_Smart_Widget_Properties", IconName = "Popover.png", GetIconImage = typeof(Properties.Resources))]
    public interface IPopoverSignature : IMobileWidgetSignature
    {
        /// <summary>
        /// The width is nullable, so null is a separate state from every number, including 0.
        /// </summary>
        [OSMeta.Designer("NRWidgets.PopoverWidth_Prop")]
        int? PopoverWidth { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        bool ExpandedInWebEditor { get; }

        [OSMeta.Designer("NRWidgets.TopContent_Prop")]
        BridaNia.Model.UI.Mobile.IContentSignature TopContent { get; }
        [OSMeta.Designer("NRWidgets.BottomContent_Prop")]
        BridaNia.Model.UI.Mobile.IContentSignature BottomContent { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Popover_Plugin_Widget_Properties", IconName = "nrpopover.png", SmartWidget = false, GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(PopOverBuilder))]
    [OSMeta.ContainerConstraint(typeof(ListItem), typeof(ListItemAction), typeof(UnknownWidget), typeof(Icon), typeof(Label))]
    public interface IPopover : IPopoverSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.PopoverWidth_Prop")]
        new int? PopoverWidth { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        new bool ExpandedInWebEditor { get; set; }

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// This property returns the editable IContent in place of the signature's
        /// IContentSignature; because the types differ, an implementing class needs an explicit
        /// implementation for at least one TopContent, and likewise for BottomContent.
        /// </summary>
        [OSMeta.Designer("NRWidgets.TopContent_Prop")]
        new BridaNia.Model.UI.Mobile.IContent TopContent { get; }
        [OSMeta.Designer("NRWidgets.BottomContent_Prop")]
        new BridaNia.Model.UI.Mobile.IContent BottomContent { get; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
