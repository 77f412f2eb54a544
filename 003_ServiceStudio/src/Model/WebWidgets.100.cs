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
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
        {
          get
          {
            // The custom style property is shared by all widgets and comes from AbstractWidget
            // rather than Text, hence the cast to the base descriptor type.
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.Text.NamePropertyDescriptor, WebWidgets.Text.NamePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.Text.ValuePropertyDescriptor, WebWidgets.Text.ValuePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.Text.StylePropertyDescriptor, WebWidgets.Text.StylePropertyMetadata);
          }
        }

        public override IEnumerable<CollectionMetadata> CollectionMetadata
        {
          get
          {
            // The metadata collection comes from AbstractNonReferenceWidget and is shared by every
            // kind here, while extended properties are declared per widget type.
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return WebWidgets.Text.ExtendedPropertiesCollectionMetadata;
          }
        }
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
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
        {
          get
          {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRow.NamePropertyDescriptor, WebWidgets.TableRow.NamePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.TableRow.StylePropertyDescriptor, WebWidgets.TableRow.StylePropertyMetadata);
          }
        }

        public override IEnumerable<CollectionMetadata> CollectionMetadata
        {
          get
          {
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            // Extended properties are taken from AbstractRow, so table rows and header rows share
            // the same collection definition.
            yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
            yield return WebWidgets.TableRow.CellsCollectionMetadata;
          }
        }

        public override IEnumerable<Triplet<string, bool, string>> FormattingProperties
        {
          get
          {
            // Only the row's "Id" is offered for formatting, as a Text value; the
            // TableRowScopeEntry below exposes the same name and type to expressions, so a change
            // to one should be made to the other.
            yield return Triplet.Create<string, bool, string>("Id", true, "Text");
          }
        }
      }

      /// <summary>
      /// Scope entry for a table row, which lets expressions refer to the row's runtime properties.
      /// </summary>
      private partial class TableRowScopeEntry : WebWidgets.AbstractRow.AbstractRowScopeEntry
      {
        public override IEnumerable<ScopeEntry> Properties
        {
          get
          {
            // The row id is exposed to expressions as a read-only-shaped runtime property of type
            // Text, scoped to this row entry and its context; it is the only property this entry
            // adds.
            yield return (ScopeEntry) new RuntimeProperty((ScopeEntry) this, this.context, "Id", true, TypeKind.Text);
          }
        }
      }
    }

    public sealed partial class TableRecordsHeaderRow : WebWidgets.AbstractTableRecordsRow, ITableRecordsHeaderRow, IAbstractTableRecordsRow, IAbstractRow, IAbstractServerWebWidget, IServerWidget, IAbstractWebWidget, IObjectWithWritableName
    {
      /// <summary>
      /// The header row offers only the custom style property, with no name or style of its own,
      /// but still holds cells like a table row.
      /// </summary>
      public sealed partial class Kind : AbstractTableRecordsRowKind<WebWidgets.TableRecordsHeaderRow.Kind>
      {
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesWithMetadata
        {
          get
          {
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
          }
        }

        public override IEnumerable<CollectionMetadata> CollectionMetadata
        {
          get
          {
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
            yield return WebWidgets.TableRecordsHeaderRow.CellsCollectionMetadata;
          }
        }
      }
    }
  }
}
