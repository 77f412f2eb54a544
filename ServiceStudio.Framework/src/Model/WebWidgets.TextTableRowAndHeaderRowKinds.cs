#nullable disable
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    public sealed partial class Text : WebWidgets.AbstractTopLevelWidget, IText, IAbstractTopLevelWidget, ITextWidget, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IText, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName
    {
      /// <summary>
      /// Editor kind for the plain text widget. The properties are yielded in the order the editor
      /// lists them, so reordering the yields changes that order.
      /// </summary>
      public sealed partial class Kind : AbstractTopLevelWidgetKind<WebWidgets.Text.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, ServiceStudio.PluginAPI.Model.UI.IWidgetKind, ServiceStudio.PluginAPI.DragDrop.IDraggableType
      {
      }
    }

    public sealed partial class TableRow : WebWidgets.AbstractRow, ITableRow, IAbstractRow, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, IObjectWithWritableName, ILegacyWidgetWithFormatting
    {
      /// <summary>
      /// Editor kind for a table row: name and style plus a Cells collection, and a row id
      /// available for formatting.
      /// </summary>
      public sealed partial class Kind : AbstractRowKind<WebWidgets.TableRow.Kind>
      {
      }

    }

    public sealed partial class TableRecordsHeaderRow : WebWidgets.AbstractTableRecordsRow, ITableRecordsHeaderRow, IAbstractTableRecordsRow, IAbstractRow, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget
    {
      /// <summary>
      /// The header row offers only the custom style property, with no name or style of its own,
      /// but still holds cells like a table row.
      /// </summary>
      public sealed partial class Kind : AbstractTableRecordsRowKind<WebWidgets.TableRecordsHeaderRow.Kind>
      {
      }
    }
  }
}
