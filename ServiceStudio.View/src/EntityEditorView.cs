/*
 * Defines entity property types and the callbacks to read editor info, request predefined values
 * for a property id, report a property change as id and value strings, and signal index and import
 * clicks.
 */
#region

using System;
using System.Runtime.CompilerServices;

using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.View
{
    public enum EntityPropertyType { Enumeration, Boolean, Text, DropDown, MultilineText /* chosen: the tree holds no value for this */ }

    public delegate void EntityEditorViewDeleteIndexClickedEventHandler();

    public delegate EntityEditorViewInfo EntityEditorViewGetEntityEditorInfoEventHandler();

    public delegate void EntityEditorViewImportFromDatabaseClickedEventHandler();

    public delegate void EntityEditorViewNewIndexClickedEventHandler();

    public delegate void EntityEditorViewNoIndexesLinkClickedEventHandler();

    public delegate ViewPredefinedValue[] EntityEditorViewPredefinedValuesRequestedEventHandler(string propertyId);

    /// <summary>
    /// Both id and value are strings, so the handler receives text whatever EntityPropertyType
    /// applies.
    /// </summary>
    public delegate void EntityEditorViewPropertyValueChangedEventHandler(string id, string value);
}
