using System;
using System.ComponentModel;

// The types that the designer metadata of the widget interfaces names (OSMeta.Builder, OSMeta.ContainerConstraint and the
// TypeConverter of OSMeta.Designer) and that the tree holds nowhere. Only their types are read, through typeof in those
// attributes; nothing in the tree creates or calls them.
namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Edits a value of the enumeration T in the designer: the values are the enumeration's names.
    /// </summary>
    public class EnumerationConverter<T> : EnumConverter where T : struct, Enum
    {
        public EnumerationConverter() : base(typeof(T))
        {
        }
    }

    /// <summary>
    /// Stands for a plain HTML block element in the container constraints of a widget.
    /// </summary>
    public sealed class Div
    {
    }

    /// <summary>
    /// Stands for a widget of a kind that this plugin does not know, in the container constraints of a widget.
    /// </summary>
    public sealed class UnknownWidget
    {
    }

    // The builders that OSMeta.Builder names for each widget interface.
    public sealed class FormBuilder { }
    public sealed class HeaderCellBuilder { }
    public sealed class IconBuilder { }
    public sealed class ImageBuilder { }
    public sealed class LabelBuilder { }
    public sealed class LinkBuilder { }
    public sealed class ListBuilder { }
    public sealed class ListItemActionBuilder { }
    public sealed class ListItemBuilder { }
    public sealed class PopOverBuilder { }
    public sealed class PopupBuilder { }
    public sealed class RadioButtonBuilder { }
}
