/*
 * Declares the header cell widget as a read-only IHeaderCellSignature and an editable IHeaderCell
 * built by HeaderCellBuilder. Its three expression properties, Source, Style and SortAttribute,
 * are get-only on both sides and change through the matching Set method, which takes text. Both
 * interfaces carry the same ContainerConstraint, naming Div and Label.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.HeaderCell_WD_Smart_Widget_Properties")]
    [OSMeta.ContainerConstraint( typeof(Div), typeof(Label) )]
    public interface IHeaderCellSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Source_Prop")]
        BridaNia.Model.IExpression Source { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        [OSMeta.Designer("NRWidgets.SortAttribute_Prop")]
        BridaNia.Model.IExpression SortAttribute { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.HeaderCell_Plugin_Widget_Properties", IconName = "nrheadercell.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(HeaderCellBuilder))]
    [OSMeta.ContainerConstraint( typeof(Div), typeof(Label) )]
    public interface IHeaderCell : IHeaderCellSignature, IMobileWidget
    {
        /// <summary>
        /// The Designer attribute is repeated because this new member is a separate property, and
        /// the attribute on IHeaderCellSignature.Source is not seen on it.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Source_Prop")]
        new BridaNia.Model.IExpression Source { get; }

        new void SetSource(string value);

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.SortAttribute_Prop")]
        new BridaNia.Model.IExpression SortAttribute { get; }

        new void SetSortAttribute(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        new IEnumerable<IMobileWidget> Widgets { get; }
        /// <summary>
        /// Unlike CreateWidget on the other widgets in these files, T is constrained to
        /// IObjectSignature rather than IMobileWidget, so the type argument is checked only against
        /// that interface.
        /// </summary>
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IObjectSignature;

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
