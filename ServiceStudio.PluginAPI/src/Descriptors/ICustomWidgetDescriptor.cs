using System;
using System.Collections.Generic;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// What the host reads of a custom widget's descriptor: its properties, placeholders, events,
    /// placement rules and rendering. Implemented by <see cref="AbstractCustomWidgetDescriptor{ConcreteType}"/>
    /// and by <see cref="DummyCustomWidgetDescriptor"/> for widgets whose plugin is missing.
    /// </summary>
    public interface ICustomWidgetDescriptor : ICustomObjectDescriptor
    {
        IEnumerable<AbstractProperty> Properties { get; }
        IEnumerable<RuntimeProperty> RuntimeProperties { get; }
        IEnumerable<Placeholder> Placeholders { get; }
        IEnumerable<Event> Events { get; }
        bool IsAllowedIn(IModelObject target, bool canReadTargetProperties);
        bool IsAllowedIn(ICustomWidgetDescriptor descriptor);
        bool AllowsChild(IWidget child, IWidget originalTarget);
        bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget);
        bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget);
        bool SupportsWidth { get; }
        bool SupportsMarginLeft { get; }
        bool SupportsMarginTop { get; }
        bool SupportsVisible { get; }
        bool ShouldAutoOpenOnDrop { get; }
        bool HasDefaultName(ICustomWidget widget);
        string GetWidthDefaultValue(ICustomWidget widget);
        bool IsNameOptional();
        bool IsShownInTools();
        string GetPlaceholderDisplayName(string placeholderName);
        string GetPlaceholderIcon(string placeholderName);
        IWidgetRenderingDefinition WidgetRenderingDefinition { get; }
        /// <summary>
        /// The property that switches the widget between its expanded and collapsed design modes, or null when it has none.
        /// </summary>
        ServiceStudio.PluginAPI.Descriptors.Properties.BooleanProperty DesignModeProperty { get; }
        void OnAfterChildWidgetAdded(IPlaceholderWidget placeholder);
        void OnAfterChildWidgetRemoved(IPlaceholderWidget placeholder);
        void FixOnImport(ICustomWidget widget);
        bool HasValidationProperties { get; }
        bool IsValidationAggregator { get; }
        string GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen);
        string GetDisplayName();
        string GetIcon();
        string GetDefaultPropertyName(ICustomWidget widget);
        Guid GetGuid();
    }
}
