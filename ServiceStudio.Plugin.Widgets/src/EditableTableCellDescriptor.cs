/*
 * Describes the cell widget of an editable table: its identity, display metadata, properties,
 * placement rule, single content placeholder and rendering. The property list is built from Width
 * alone, and the Style property is inserted directly after Width. A cell may only be placed in a
 * placeholder whose parent widget uses EditableTableDescriptor. Rendering goes through a legacy
 * definition that adds an isHeaderCell flag, so header and body cells share this one descriptor.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;

namespace ServiceStudio.Plugin.Widgets
{
    [BridaNia.Model.Plugins.CustomObject("{DC701715-E92A-4DFA-9335-15966B5C6C2C}")]
    [CustomServiceStudioObject(Description = "Cell of an editable table.", DisplayName = "Cell", Icon = "EditableTableCell.ico", IsShownInTools = false, NameIsOptional = true)]
    internal sealed class EditableTableCellDescriptor : LegacyCustomWidgetDescriptor<EditableTableCellDescriptor>, IWidgetWithPropagatedCommands
    {
        /// <summary>
        /// StyleProperty is not returned by GetBasePropertyDefinitions; GetPropertyDefinitions
        /// inserts it after Width instead.
        /// </summary>
        internal static readonly LegacyStyleProperty StyleProperty =
            new LegacyStyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to " +
                                                                  "the widget. Separate multiple values with spaces.");

        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "");

        /// <summary>
        /// Passes the base list through and adds Style right after Width; for example a base list
        /// of Width, A, B yields Width, Style, A, B, and if Width is absent Style is never yielded.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            IEnumerable<Property> allProperties = base.GetPropertyDefinitions();
            foreach (Property prop in allProperties)
            {
                yield return prop;
                if (prop == WidthProperty)
                    yield return StyleProperty;
            }
        }

        /// <summary>
        /// The base checks must pass first, then the target must be a placeholder widget whose
        /// owning widget is an editable table; any other target, including a non-placeholder,
        /// returns false.
        /// </summary>
        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties) 
        {
            if (!base.IsAllowedIn(target, canReadTargetProperties))
            {
                return false;
            }
            IPlaceholderWidget container = target as IPlaceholderWidget;
            if (container == null)
                return false;
            return container.Parent.CustomWidgetDescriptor == CustomObjectDescriptor<EditableTableDescriptor>.Instance;
        }

        // Width is supported
        public override bool SupportsWidth => true;

        // MarginLeft and MarginTop are not supported
        public override bool SupportsMarginLeft => false;
        public override bool SupportsMarginTop => false;

        /// <summary>
        /// The width default is an empty string, so a new cell has no preset width.
        /// </summary>
        public override string GetWidthDefaultValue(ICustomWidget widget)
        {
            return string.Empty;
        }

        /// <summary>
        /// Sealed so that derived descriptors cannot add base properties; Width is the only one.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return WidthProperty;
        }

        public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized) return;
            IEditableTableCell cell = (IEditableTableCell) obj;
        }

        public override sealed void ValidateProperty(ICustomObject obj, Property property, object value,
                                                     IValidationMessageCreator validationMessageCreator)
        {
            IEditableTableCell cell = (IEditableTableCell) obj;
        }

        #region CustomWidgetDescriptor

        /// <summary>
        /// These overrides return the base values unchanged.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;

        public override IEnumerable<Event> Events => base.Events;

        /// <summary>
        /// Cells have no validation properties and do not aggregate validation from their children.
        /// </summary>
        public override bool HasValidationProperties => false;

        public override bool IsValidationAggregator => false;

        /// <summary>
        /// Each cell exposes exactly one placeholder, named content, for its inner widgets.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get { yield return ContentPlaceholder; }
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new LegacyRenderingDefinition(this);
        }

        private class LegacyRenderingDefinition : AbstractLegacyRenderingDefinition<IEditableTableCellSignature>
        {
            /// <summary>
            /// isHeaderCell is true only when the cell's parent is a placeholder named like the
            /// table's header placeholder; a parent that is not a placeholder gives a null name, so
            /// the flag is false.
            /// </summary>
            protected override IDictionary<string, object> CustomizeProperties(IEditableTableCellSignature widget)
            {
                IDictionary<string, object> props = base.CustomizeProperties(widget);
                props["isHeaderCell"] = ((widget.Parent as IPlaceholderWidget)?.Name == EditableTableDescriptor.HeaderCellsPlaceholder.Name);
                return props;
            }

            public LegacyRenderingDefinition(EditableTableCellDescriptor owner)
                : base(owner)
            {
            }
        }

        /// <summary>
        /// The casts to ICustomObject send these calls to the base class overloads that take a
        /// custom object.
        /// </summary>
        private string GetHelpUrl(IEditableTableCell obj)
        {
            return GetHelpUrl((ICustomObject) obj);
        }

        private string GetHelpUrlForProperties(IEditableTableCell obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject) obj, propertyName);
        }

        #endregion

        /// <summary>
        /// Links the descriptor to the cell's model interface and concrete class.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IEditableTableCell);
        public override Type ConcreteClassType => typeof(EditableTableCell);

        /// <summary>
        /// Reuses the tree tab that the cell's Kind declares.
        /// </summary>
        public override string GetESpaceTab() => EditableTableCell.Kind.Instance.ESpaceTreeTab;
    }
}
