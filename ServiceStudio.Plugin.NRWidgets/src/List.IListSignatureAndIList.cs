/*
 * Declares the List widget as a read-only IListSignature and an editable IList built by
 * ListBuilder. Source and Style are expressions changed through Set methods, and AnimateItems,
 * Mode, Tag and ExpandedInWebEditor get plain setters on IList. IList's ContainerConstraint names
 * ListItem, Popover and UnknownWidget, and IList adds the OnScrollEnding event.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.List_WD_Smart_Widget_Properties")]
    public interface IListSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Source_Prop")]
        BridaNia.Model.IExpression Source { get; }

        [OSMeta.Designer("NRWidgets.AnimateItems_Prop")]
        bool AnimateItems { get; }

        /// <summary>
        /// Mode is the Mode enumeration from Enumerations, not DropdownMode; the type and the
        /// property share the name Mode.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Mode_Prop")]
        Mode Mode { get; }

        [OSMeta.Designer("NRWidgets.Tag_Prop")]
        string Tag { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        bool ExpandedInWebEditor { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }

    }

    [OSMeta.Designer("NRWidgets.List_Plugin_Widget_Properties", IconName = "nrlist.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(ListBuilder))]
    [OSMeta.ContainerConstraint(typeof(ListItem), typeof(Popover), typeof(UnknownWidget))]
    public interface IList : IListSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Source_Prop")]
        new BridaNia.Model.IExpression Source { get; }

        new void SetSource(string value);

        [OSMeta.Designer("NRWidgets.AnimateItems_Prop")]
        new bool AnimateItems { get; set; }

        [OSMeta.Designer("NRWidgets.Mode_Prop")]
        new Mode Mode { get; set; }

        [OSMeta.Designer("NRWidgets.Tag_Prop")]
        new string Tag { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        new bool ExpandedInWebEditor { get; set; }

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// Widgets returns IMobileWidget items and hides the signature's IMobileWidgetSignature
        /// sequence, so an implementing class needs an explicit implementation for one of them.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        /// <summary>
        /// The name and key parameters default to null, so callers may create a child while
        /// omitting both.
        /// </summary>
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        /// <summary>
        /// OnScrollEnding has no counterpart in IListSignature; its attribute sets
        /// IsFrequentUsedEvent.
        /// </summary>
        [OSMeta.Designer("NRWidgets.OnScrollEnding_Prop", IsFrequentUsedEvent = true)]
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnScrollEnding { get; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
