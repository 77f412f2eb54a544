/*
 * Declares the form widget as a read-only signature and an editable interface that redeclares the
 * same members with setters, exposes its child widgets and creates widgets and extended
 * properties. The record source and editability are read as expressions and written through Set
 * methods; the label placement is a plain LabelsPosition value.
 */
using BridaNia.Model;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Plugin.Widgets.Enumerations;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.Widgets
{
    public interface IFormSignature : IWebWidgetSignature
    {
        IExpression SourceRecord { get; }
        LabelsPosition LabelsPosition { get; }
        IExpression IsEditable { get; }
        IEnumerable<IWebWidgetSignature> Widgets { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    public interface IForm : IFormSignature, IWebWidget
    {
        new IExpression SourceRecord { get; }
        new void SetSourceRecord(string value);

        /// <summary>
        /// Unlike the expression-valued settings, the label placement is assigned directly as a
        /// LabelsPosition value.
        /// </summary>
        new LabelsPosition LabelsPosition { get; set; }
            
        new IExpression IsEditable { get; }
        new void SetIsEditable(string value);
        new void SetIsEditable(bool value);

        new string Name { get; set; }

        new IEnumerable<IWebWidget> Widgets { get; }

        /// <summary>
        /// Adds a child widget of type T to the form; the name and key may be left null.
        /// </summary>
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IWebWidget;
        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();
    }
}
