/*
 * Bridges the abstract row widget to the BridaNia row interfaces through explicit interface
 * members, so these members are reachable only through an IRowWidget or IRowWidgetSignature
 * reference. The cell and extended-property views are built from AllCells and ExtendedProperties
 * each time the member is read. The IRowWidget versions wrap them in SequenceOfModelObjects with a
 * delegate as the source, while the signature versions use deferred OfType filtering.
 * CreateExtendedProperty builds a property bound to this row, and CreateCell is refused at this
 * level.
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
        /// The widget type id and enum name are the same as on TableRow, so both declarations carry
        /// one widget identity. Nine commands are supported and eight have a shortcut; EditXmlValue
        /// is the only one without. Pasting into a row accepts TableCell and CustomWidget.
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
        [global::System.ComponentModel.DefaultProperty("Name")]
        [global::ServiceStudio.ComponentModel.PasteSupportedTypes(typeof(global::ServiceStudio.Model.WebWidgets.TableCell))]
        [global::ServiceStudio.ComponentModel.PasteSupportedTypes(typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget))]
        //WebWidgets.AbstractRow
        public abstract partial class AbstractRow : IHtmlElementWidget, global::BridaNia.Model.UI.Web.Widgets.IRowWidget, global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature
        {
            // Each concrete row (TableRow, TableRecordsDataRow, ...) implements these again for its own cell type; here
            // they read the row's cells through AllCells and its extended properties.
            global::BridaNia.Model.ISequence<global::BridaNia.Model.UI.Web.Widgets.ICellWidget> global::BridaNia.Model.UI.Web.Widgets.IRowWidget.Cells =>
                new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.UI.Web.Widgets.ICellWidget, AbstractCell>(() => global::System.Linq.Enumerable.Where(AllCells, c => c is global::BridaNia.Model.UI.Web.Widgets.ICellWidget), c => (global::BridaNia.Model.UI.Web.Widgets.ICellWidget)(object)c);

            // OfType is deferred, so AllCells is read when the result is enumerated, not when the
            // property is read. Cells that do not implement ICellWidgetSignature are skipped
            // silently instead of causing a cast failure.
            global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells =>
                global::System.Linq.Enumerable.OfType<global::BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>(AllCells);

            /// <summary>
            /// The cell kind depends on the concrete row, which implements this itself.
            /// </summary>
            global::BridaNia.Model.UI.Web.Widgets.ICellWidget global::BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateCell(string name, global::BridaNia.Model.IKey key) {
                // The name and key are ignored. A call through IRowWidget ends here with
                // NotSupportedException whenever the runtime row class does not implement the
                // interface again.
                throw new global::System.NotSupportedException();
            }

            // Each call returns a fresh instance, so two calls give two distinct objects, both
            // constructed with this row as their argument.
            global::BridaNia.Model.IExtendedProperty global::BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateExtendedProperty() {
                return new ExtendedProperty(this);
            }

            // The c => c projection compiles only because ExtendedProperty converts implicitly to
            // IExtendedProperty. The collection is passed in as a delegate rather than being
            // evaluated here.
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IExtendedProperty> global::BridaNia.Model.UI.Web.Widgets.IRowWidget.ExtendedProperties =>
                new global::ServiceStudio.Model.API.SequenceOfModelObjects<global::BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);

            // This is deferred like the cell signature view above, and entries that do not
            // implement IExtendedPropertySignature are dropped.
            global::System.Collections.Generic.IEnumerable<global::BridaNia.Model.IExtendedPropertySignature> global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties =>
                global::System.Linq.Enumerable.OfType<global::BridaNia.Model.IExtendedPropertySignature>(ExtendedProperties);
        }
    }
}
