/*
 * Declares the editing contracts for six custom mobile widgets: radio group, row cell, switch,
 * table of records, text area and upload. Each widget comes as a pair. A read-only Signature
 * interface exposes its expressions, child widgets and extended properties as plain enumerables. A
 * full interface extends that signature and IMobileWidget, repeats the getters and adds setters, a
 * Name, built-in events and factory methods. Expression members are read as IExpression but
 * written through Set methods taking a string, and for Mandatory and Enabled also a bool.
 */
using System.Collections.Generic;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    public partial interface IRadioButtonSignature : IMobileWidgetSignature
    {
    }

    /// <summary>
    /// A container widget: children are read through Widgets and added through CreateWidget, and
    /// OnChange is its built-in event.
    /// </summary>
    public interface IRadioGroup : IRadioGroupSignature, IMobileWidget
    {
        BridaNia.Model.IExpression Variable { get; }

        void SetVariable(string value);

        BridaNia.Model.IExpression Mandatory { get; }

        void SetMandatory(string value);

        /// <summary>
        /// Mandatory has two setters, string and bool, but one getter typed IExpression, so a value
        /// set from a bool is still read back as an expression.
        /// </summary>
        void SetMandatory(bool value);

        BridaNia.Model.IExpression Enabled { get; }

        void SetEnabled(string value);

        void SetEnabled(bool value);

        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        string Name { get; set; }

        /// <summary>
        /// Yields IMobileWidget items, while the signature's Widgets yields IMobileWidgetSignature
        /// items, so only the full interface hands out children typed for editing.
        /// </summary>
        IEnumerable<IMobileWidget> Widgets{ get; }

        /// <summary>
        /// Both arguments are optional, T must be an IMobileWidget type, and the created widget
        /// comes back typed as T.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IMobileWidget;

        IBuiltinEvent OnChange { get; }

        /// <summary>
        /// On the full interface, extended properties and events are ISequence collections with a
        /// Create method beside each; the signature gives only IEnumerable views of their
        /// signatures.
        /// </summary>
        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    public interface IRadioGroupSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression Variable { get; }

        BridaNia.Model.IExpression Mandatory { get; }

        BridaNia.Model.IExpression Enabled { get; }

        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// A styled container with no Variable, Enabled or built-in event: only Style, child widgets,
    /// extended properties and events.
    /// </summary>
    public interface IRowCell : IRowCellSignature, IMobileWidget
    {
        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        string Name { get; set; }

        IEnumerable<IMobileWidget> Widgets { get; }

        T CreateWidget<T>(string name = null, IKey key = null) where T : IMobileWidget;

        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    public interface IRowCellSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// Same Variable, Enabled and Style shape as the radio group, but with no Mandatory and no
    /// child widgets.
    /// </summary>
    public interface ISwitch : ISwitchSignature, IMobileWidget
    {
        BridaNia.Model.IExpression Variable { get; }

        void SetVariable(string value);

        BridaNia.Model.IExpression Enabled { get; }

        void SetEnabled(string value);

        void SetEnabled(bool value);

        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        string Name { get; set; }

        IBuiltinEvent OnChange { get; }

        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    public interface ISwitchSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression Variable { get; }

        BridaNia.Model.IExpression Enabled { get; }

        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// Holds two IContent slots, HeaderRow and Row, with separate style expressions for the table,
    /// its header and its rows, and raises OnSort rather than OnChange.
    /// </summary>
    public interface ITableRecords : ITableRecordsSignature, IMobileWidget
    {
        BridaNia.Model.IExpression Source { get; }

        void SetSource(string value);

        /// <summary>
        /// ShowHeader and ExpandedInWebEditor are plain bools, not expressions, so they are
        /// assigned directly rather than through a Set method.
        /// </summary>
        bool ShowHeader { get; set; }

        bool ExpandedInWebEditor { get; set; }

        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        BridaNia.Model.IExpression StyleHeader { get; }

        void SetStyleHeader(string value);

        BridaNia.Model.IExpression StyleRow { get; }

        void SetStyleRow(string value);

        string Name { get; set; }

        IContent HeaderRow { get; }

        IContent Row { get; }

        IBuiltinEvent OnSort { get; }

        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    public interface ITableRecordsSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression Source { get; }

        bool ShowHeader { get; }

        bool ExpandedInWebEditor { get; }

        BridaNia.Model.IExpression Style { get; }

        BridaNia.Model.IExpression StyleHeader { get; }

        BridaNia.Model.IExpression StyleRow { get; }

        /// <summary>
        /// The signature exposes the two rows as IContentSignature, where the full interface
        /// exposes them as IContent.
        /// </summary>
        IContentSignature HeaderRow { get; }

        IContentSignature Row { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    public interface ITextArea : ITextAreaSignature, IMobileWidget
    {
        BridaNia.Model.IExpression Variable { get; }

        void SetVariable(string value);

        BridaNia.Model.IExpression Prompt { get; }

        void SetPrompt(string value);

        /// <summary>
        /// Nullable, so a text area may hold no value for MaxLength or TextLines; both are assigned
        /// directly rather than through Set methods.
        /// </summary>
        int? MaxLength { get; set; }

        int? TextLines { get; set; }

        BridaNia.Model.IExpression Mandatory { get; }

        void SetMandatory(string value);

        void SetMandatory(bool value);

        BridaNia.Model.IExpression Enabled { get; }

        void SetEnabled(string value);

        void SetEnabled(bool value);

        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        string Name { get; set; }

        IBuiltinEvent OnChange { get; }

        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    public interface ITextAreaSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression Variable { get; }

        BridaNia.Model.IExpression Prompt { get; }

        int? MaxLength { get; }

        int? TextLines { get; }

        BridaNia.Model.IExpression Mandatory { get; }

        BridaNia.Model.IExpression Enabled { get; }

        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// FileContent and FileName are separate expressions. Accept is an enum value (Image, Video or
    /// Any) assigned directly, and the upload also holds child widgets.
    /// </summary>
    public interface IUpload : IUploadSignature, IMobileWidget
    {
        BridaNia.Model.IExpression FileContent { get; }

        void SetFileContent(string value);

        BridaNia.Model.IExpression FileName { get; }

        void SetFileName(string value);

        Accept Accept { get; set; }

        BridaNia.Model.IExpression Mandatory { get; }

        void SetMandatory(string value);

        void SetMandatory(bool value);

        BridaNia.Model.IExpression Style { get; }

        void SetStyle(string value);

        string Name { get; set; }

        IEnumerable<IMobileWidget> Widgets { get; }

        /// <summary>
        /// Here T is constrained to IObjectSignature, not to IMobileWidget as in the radio group's
        /// and row cell's CreateWidget.
        /// </summary>
        T CreateWidget<T>(string name = null, IKey key = null) where T : IObjectSignature;

        IBuiltinEvent OnChange { get; }

        ISequence<IExtendedProperty> ExtendedProperties { get; }

        IExtendedProperty CreateExtendedProperty();

        ISequence<IEvent> Events { get; }

        IEvent CreateEvent();
    }

    /// <summary>
    /// Has Mandatory but no Enabled member, unlike the text area and radio group signatures.
    /// </summary>
    public interface IUploadSignature : IMobileWidgetSignature
    {
        BridaNia.Model.IExpression FileContent { get; }

        BridaNia.Model.IExpression FileName { get; }

        Accept Accept { get; }

        BridaNia.Model.IExpression Mandatory { get; }

        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }
}
