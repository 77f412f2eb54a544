/*
 * Gives every AbstractWidget a persisted collection of extended properties keyed by string,
 * exposed as a get-only property over the backing field ExtendedProperties_. The class attributes
 * fix the widget's type id, enum name, supported commands with their shortcuts, and the property
 * categories shown for it. The property's own attributes mark it as persistent, hidden from
 * property browsing and tagged for process automation. Readers get the field's current object
 * directly, so the property adds no wrapping or filtering of its own.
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
        /// Six property categories are defined. ActionBehavior, Appearance and Behavior open
        /// expanded, while Advanced, Configuration and PublicProperties start collapsed. Commands
        /// and shortcuts match the row widgets, with EditXmlValue supported but given no shortcut.
        /// The type id here differs from the one that TableRow and AbstractRow share.
        /// </summary>
        [IsInScriptDependencies]
        [ServiceStudio.Model.Interfaces.WidgetTypeIdAttribute("4e0de9b8-477b-4725-864a-9c764f992569")]
        [ServiceStudio.Model.Interfaces.WidgetEnumNameAttribute("AbstractWidget")]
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
        //WebWidgets.AbstractWidget
        public abstract partial class AbstractWidget : AbstractNonReferenceWidget, global::BridaNia.Model.UI.Web.Widgets.IWidget, global::BridaNia.Model.UI.Web.Widgets.IWidgetSignature
        {
            // Browsable(false) keeps this public collection out of System.ComponentModel property
            // browsing. The other attributes tag it for the model's persistence and
            // process-automation handling, and the empty group name is passed as it stands.
            [SupportsProcessAutomation]
            [ProcessPropertyGroup("") ]
            [global::System.ComponentModel.Browsable(false)]
            [Persistent]//WebWidgets.AbstractWidget.ExtendedProperties
            public CollectionMetadata<string, ExtendedProperty> ExtendedProperties
            {
                // There is no setter, so the collection instance cannot be replaced through this
                // property; any change has to go through the collection object itself.
                get
                {
                    // Returns the field itself with no copy or null check. A null field reaches
                    // the caller as null, and changes made through the returned object affect this
                    // widget.
                    return this.ExtendedProperties_;
                }
            }

        }
    }
}
