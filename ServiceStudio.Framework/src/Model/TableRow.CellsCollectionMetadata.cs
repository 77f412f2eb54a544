/*
 * Holds the static metadata that describes a TableRow's cell collection, built from three strings
 * and a dependency filter taken from the container types list. Being static readonly, one instance
 * is created when TableRow's type is initialized and is shared by every row. It is typed for
 * AbstractWidget, so it describes entries as widgets in general rather than only cells. The class
 * attributes repeat AbstractRow's type id, enum name, commands and paste types, and add the same
 * six property categories as AbstractWidget.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Commands;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// The type id and enum name equal AbstractRow's, and pasting again accepts TableCell and
        /// CustomWidget. TableRow is sealed, so nothing derives from it. Listing IRowWidget and
        /// IRowWidgetSignature again lets it supply its own implementations of the members that
        /// AbstractRow implements explicitly.
        /// </summary>
        [IsInScriptDependencies]
        [ServiceStudio.Model.Interfaces.WidgetTypeIdAttribute("288bc00d-7bba-4de5-a89b-fb3eb803f88f")]
        [ServiceStudio.Model.Interfaces.WidgetEnumNameAttribute("TableRow")]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.CutWithDescendants)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.CopyWithDescendants)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.Cut)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.Copy)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.Delete)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.EditXmlValue)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.RemoveFormatting)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.GoToDefinition)]
        [global::ServiceStudio.Commands.SupportsCommand(global::ServiceStudio.Commands.Command.FindUsages)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+Shift+X", global::ServiceStudio.Commands.Command.CutWithDescendants)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+Shift+C", global::ServiceStudio.Commands.Command.CopyWithDescendants)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+X", global::ServiceStudio.Commands.Command.Cut)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+C", global::ServiceStudio.Commands.Command.Copy)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Delete", global::ServiceStudio.Commands.Command.Delete)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+Shift+R", global::ServiceStudio.Commands.Command.RemoveFormatting)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Ctrl+Shift+D", global::ServiceStudio.Commands.Command.GoToDefinition)]
        [global::ServiceStudio.Shortcuts.CommandShortcut("Shift+F12", global::ServiceStudio.Commands.Command.FindUsages)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("ActionBehavior", caption: "ActionBehavior", defaultExpanded: true)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("Advanced", caption: "Advanced", defaultExpanded: false)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("Appearance", caption: "Appearance", defaultExpanded: true)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("Behavior", caption: "Behavior", defaultExpanded: true)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("Configuration", caption: "Configuration", defaultExpanded: false)]
        [global::ServiceStudio.ComponentModel.PropertyCategoryDefinition("PublicProperties", caption: "PublicProperties", defaultExpanded: false)]
        [global::System.ComponentModel.DefaultProperty("Name")]
        [global::ServiceStudio.ComponentModel.PasteSupportedTypes(typeof(global::ServiceStudio.Model.WebWidgets.TableCell))]
        [global::ServiceStudio.ComponentModel.PasteSupportedTypes(typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget))]
        //WebWidgets.TableRow
        public sealed partial class TableRow : AbstractRow, global::BridaNia.Model.UI.Web.Widgets.IRowWidget, global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, IAjaxRefreshTarget
        {

            // All arguments are positional, so their order is the contract. First come the strings
            // "Cells_", "AbstractWidget" and "Cell", then the dependency filter and two nulls.
            // Next are fourteen booleans, all false whether written as false or default(bool), so
            // changing one flag means counting its position. Of the six trailing arguments,
            // GhostMode.NoGhost is the only value that is not a default, and the string is null
            // because default(string) is null. As a readonly field it cannot be reassigned after
            // type initialization.
            internal static readonly BridaNia.Internal.Common.CollectionMetadataGeneric<AbstractWidget> CellsCollectionMetadata = new BridaNia.Internal.Common.CollectionMetadataGeneric<AbstractWidget>("Cells_", "AbstractWidget", "Cell", new BridaNia.Model.UI.Web.DependencyFilterMetadata(ServiceStudio.Wizards.Free.Web.ContentElements.ContainerTypes), null, null, default(bool), default(bool), default(bool), false, default(bool), false, false, false, false, false, false, false, false, default(bool), default(ShadowMetadata), default(InitializationRequirement), default(string), default(ScopeMetadata), GhostMode.NoGhost, default(ModificationMetadata));
        }
    }
}
