/*
 * HTML element widget tied to a web block instance parent, exposing its child widgets, its
 * placeholder parameter, that parameter's descriptor and its previous value.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IPlaceholderArgumentWidget: IHtmlElementWidget
    {
        IWebBlockInstanceWidget Parent { get; }
        IPlaceholderWidget GetPlaceholderParameter();
        IEnumerable<IWidget> ChildWidgets { get; }
        PropertyDescriptors.PropertyDescriptor PlaceholderParameterPropertyDescriptor { get; }
        PreviousValue GetPreviousParameterValue();
    }
}
