/*
 * Declares the list item widget as a read-only IListItemSignature and an editable IListItem built
 * by ListItemBuilder. It has three content areas, LeftActions, Content and RightActions, typed
 * IContentSignature on the signature and IContent on IListItem. Two flags,
 * TriggerActionOnFullSwipeLeft and TriggerActionOnFullSwipeRight, are settable only on the
 * editable side. IListItem adds OnClick and names Popover and UnknownWidget in its
 * ContainerConstraint.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.ListItem_WD_Smart_Widget_Properties", IconName = "ListItem.png", GetIconImage = typeof(Properties.Resources))]
    public interface IListItemSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        bool ExpandedInWebEditor { get; }

        [OSMeta.Designer("NRWidgets.TriggerActionOnFullSwipeLeft_Prop")]
        bool TriggerActionOnFullSwipeLeft { get; }

        [OSMeta.Designer("NRWidgets.TriggerActionOnFullSwipeRight_Prop")]
        bool TriggerActionOnFullSwipeRight { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        [OSMeta.Designer("NRWidgets.LeftActions_Prop")]
        BridaNia.Model.UI.Mobile.IContentSignature LeftActions { get; }
        [OSMeta.Designer("NRWidgets.Content_Prop")]
        BridaNia.Model.UI.Mobile.IContentSignature Content { get; }
        [OSMeta.Designer("NRWidgets.RightActions_Prop")]
        BridaNia.Model.UI.Mobile.IContentSignature RightActions { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// The attribute sets SmartWidget = false and AdvisedProperty = "Name", matching the Name
    /// property redeclared below.
    /// </summary>
    [OSMeta.Designer("NRWidgets.ListItem_Plugin_Widget_Properties", IconName = "nrlistitem.png", SmartWidget = false, AdvisedProperty = "Name", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(ListItemBuilder))]
    [OSMeta.ContainerConstraint(typeof(Popover), typeof(UnknownWidget))]
    public interface IListItem : IListItemSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        new bool ExpandedInWebEditor { get; set; }
        
        /// <summary>
        /// DefaultValue is the string "False" rather than a bool, and the signature's attribute for
        /// this flag sets no default; the right-swipe flag below has the same setting.
        /// </summary>
        [OSMeta.Designer("NRWidgets.TriggerActionOnFullSwipeLeft_Prop", DefaultValue = "False")]
        new bool TriggerActionOnFullSwipeLeft { get; set; }
        [OSMeta.Designer("NRWidgets.TriggerActionOnFullSwipeRight_Prop", DefaultValue = "False")]
        new bool TriggerActionOnFullSwipeRight { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// Each of the three content properties returns IContent in place of the signature's
        /// IContentSignature, so an implementing class needs an explicit implementation for one
        /// member of each pair.
        /// </summary>
        [OSMeta.Designer("NRWidgets.LeftActions_Prop")]
        new BridaNia.Model.UI.Mobile.IContent LeftActions { get; }
        [OSMeta.Designer("NRWidgets.Content_Prop")]
        new BridaNia.Model.UI.Mobile.IContent Content { get; }
        [OSMeta.Designer("NRWidgets.RightActions_Prop")]
        new BridaNia.Model.UI.Mobile.IContent RightActions { get; }

        [OSMeta.Designer("NRWidgets.OnClick_Prop", IsFrequentUsedEvent = true)]
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnClick { get; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
