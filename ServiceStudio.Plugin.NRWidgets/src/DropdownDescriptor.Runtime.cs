/*
 * Supplies the runtime-facing members of the dropdown descriptor from the static definitions in
 * the main descriptor file. These are two runtime properties (validity flag and validation
 * message), the single OnChange event and the iterating Content placeholder. The descriptor
 * reports that it has validation properties but does not aggregate validation. Its rendering
 * definition is a plain subclass bound to IDropdownSignature, created per call to
 * CreateRenderingDefinition.
 */
namespace ServiceStudio.Plugin.NRWidgets {
    using ServiceStudio.PluginAPI.Descriptors;
    using System.Collections.Generic;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using BridaNia.Model.Plugins;

    partial class DropdownDescriptor {

        public override IEnumerable<RuntimeProperty> RuntimeProperties {
            get {
                yield return ValidRuntimeProperty;
                yield return ValidationMessageRuntimeProperty;
            }
        }
        #region Events

        public override IEnumerable<Event> Events {
            get {
                yield return OnChangeEvent;
            }
        }
        #endregion

        public override bool HasValidationProperties => true;
        public override bool IsValidationAggregator => false;
        #region Placeholders
        public override IEnumerable<Placeholder> Placeholders {
            get {
                yield return ContentPlaceholder;
            }
        }
        #endregion

        #region RenderingDefinition

        class RenderingDefinition : AbstractRenderingDefinition<IDropdownSignature> {

            public RenderingDefinition(DropdownDescriptor owner) : base(owner) { }
        }
        #endregion

        protected override IWidgetRenderingDefinition CreateRenderingDefinition() {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// Both helpers cast the typed dropdown to ICustomObject so the public overrides in the
        /// main file answer for it.
        /// </summary>
        private string GetHelpUrl(IDropdown obj) { return GetHelpUrl((ICustomObject)obj); }
        private string GetHelpUrlForProperties(IDropdown obj, string propertyName) { return GetHelpUrlForProperties((ICustomObject)obj, propertyName); }
    }
}
