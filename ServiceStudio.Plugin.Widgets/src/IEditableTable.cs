/*
 * Declares the editable table widget as pairs of interfaces: each signature interface exposes
 * read-only values, and each matching widget interface redeclares the same members with `new` to
 * add setters, mutable content and the creation of extended properties. Expression-valued settings
 * such as LineCount and IsEditable are read as IExpression but written through Set methods, some
 * of which also accept a typed value. The cell interface follows the same split and additionally
 * owns child widgets, which callers create through CreateWidget rather than adding directly.
 */
using BridaNia.Model;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.Widgets
{
    /// <summary>
    /// Read-only view of a table: the source list, the row and header contents and the extended
    /// properties are exposed as signatures only.
    /// </summary>
    public interface IEditableTableSignature : IWebWidgetSignature
    {
        IExpression SourceRecordList { get; }
        IExpression LineCount { get; }
        bool ShowHeader { get; }
        IExpression IsEditable { get; }
        IExpression DeleteConfirmationMessage { get; }
        IExpression AddRecordMessage { get; }
        IContentSignature HeaderRow { get; }
        IContentSignature Row { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// Editable form of the table; HeaderRow and Row are returned as IContent instead of
    /// IContentSignature, so callers can change row content through this interface.
    /// </summary>
    public interface IEditableTable : IEditableTableSignature, IWebWidget
    {
        new IExpression SourceRecordList { get; }
        new void SetSourceRecordList(string value);
        new IExpression LineCount { get; }
        /// <summary>
        /// SetLineCount and SetIsEditable each have a string overload and a typed overload, while
        /// the message setters accept only a string.
        /// </summary>
        new void SetLineCount(string value);
        new void SetLineCount(int value);
        new bool ShowHeader { get; set; }
        new IExpression IsEditable { get; }
        new void SetIsEditable(string value);
        new void SetIsEditable(bool value);
        new IExpression DeleteConfirmationMessage { get; }
        new void SetDeleteConfirmationMessage(string value);
        new IExpression AddRecordMessage { get; }
        new void SetAddRecordMessage(string value);
        new string Name { get; set; }
        new IContent HeaderRow { get; }
        new IContent Row { get; }
        /// <summary>
        /// The row save and delete events are declared only here, not on the signature interface.
        /// </summary>
        new IBuiltinEvent OnRowSave { get; }
        new IBuiltinEvent OnRowDelete { get; }
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new IExtendedProperty CreateExtendedProperty();
    }

    /// <summary>
    /// Read-only view of a single table cell: the widgets it holds and its extended properties.
    /// </summary>
    public interface IEditableTableCellSignature : IWebWidgetSignature
    {
        IEnumerable<IWebWidgetSignature> Widgets { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }
    public interface IEditableTableCell : IEditableTableCellSignature, IWebWidget
    {
        new string Name { get; set; }
        new IEnumerable<IWebWidget> Widgets { get; }
        /// <summary>
        /// Creates a child widget of type T inside the cell; both the name and the key are optional
        /// and default to null.
        /// </summary>
        new T CreateWidget<T>(string name = null, IKey key = null) where T : IWebWidget;
        new ISequence<IExtendedProperty> ExtendedProperties { get; }
        new IExtendedProperty CreateExtendedProperty();
    }
}
