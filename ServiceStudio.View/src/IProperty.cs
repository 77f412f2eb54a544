/*
 * Describes one property for editing. It covers the type, owner and eSpace, naming, grouping and
 * indentation, the value with its default and string form, and error, warning and conflict state.
 * It also holds decorations, the source icon, layout flags and a PropertyAction. Because it
 * extends INotifyPropertyChanged, implementers are expected to raise PropertyChanged when member
 * values change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;

namespace ServiceStudio.View;

public interface IProperty : INotifyPropertyChanged
{
    PropertyType PropertyType { get; }

    PropertyType PropertyTypeForSyntax { get; }

    bool IsReadOnly { get; }

    bool IsMultipleObjectEdition { get; }

    bool ShowDimmed { get; }

    AbstractObject PropertyOwner { get; }

    string Name { get; }

    string DisplayName { get; }

    string Description { get; }

    string Group { get; }

    int Indentation { get; }

    int GroupIndentation { get; }

    /// <summary>
    /// This member redeclares Equals(object), and any class satisfies it through the Equals it
    /// inherits from object. A class that does not override it therefore gets reference equality.
    /// </summary>
    bool Equals(object obj);

    bool EqualsDisregardingPropertyOwner(object obj);

    bool HasInlineEditing { get; }

    string ExternalEditor { get; }

    bool HasPredefinedValues { get; }

    bool ShowIconsOnPredefinedValues { get; }

    object Value { get; set; }

    object DefaultValue { get; }

    string ValueStringRepresentation { get; }

    bool AllowAutoCorrectWhileEditing { get; }

    string GetToolTip();

    bool HasErrors { get; }

    bool HasWarnings { get; }

    bool HasConflicts { get; }

    string Errors { get; }

    string Warnings { get; }

    Decoration Decoration { get; }

    IEnumerable<TextDecoration> TextDecorations { get; }

    bool MarkAsChanged { get; }

    bool IsSelected { get; set; }

    ESpace OwnerESpace { get; }

    bool OpenDropDownOnTextInput { get; }

    bool IsLoaded { get; }

    bool IsAnnotation { get; }

    bool HasSourceIcon { get; }

    Icon SourceIcon { get; }

    bool HideLabel { get; }

    bool FullWidth { get; }

    bool FullWidthWithSeparator { get; }

    bool IsObjectSummaryProperty { get; }

    bool IsSeparatorProperty { get; set; }

    string CustomIndent { get; }

    string WatermarkText { get; }

    bool ShowValueCell { get; }

    IPropertyAction PropertyAction { get; }
}
