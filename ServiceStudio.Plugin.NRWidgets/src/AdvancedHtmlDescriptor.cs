/*
 * Defines a widget that renders one HTML element whose Tag property controls an optional content
 * placeholder. On initialization and on each Tag update outside deserialization, content is
 * created when the tag is invalid, when content already holds widgets, or when the tag accepts
 * children, and deleted otherwise. When the last child leaves the placeholder under a valid tag
 * that takes no children, the placeholder is deleted and the widget revalidated. Validation
 * reports children under such a tag and non-empty invalid tags. At render time a tag that
 * IsValidTag rejects becomes span, and iframe, embed and object get an empty src or data
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;

namespace ServiceStudio.Plugin.NRWidgets {
    [CustomObject("{5b273d7c-c13c-6a0d-ee0c-5fba8b1dd79f}")]
    [CustomServiceStudioObject(
        DisplayName="HTML Element",
        Description="Allows to add a custom HTML element to the screen.",
        Icon="AdvancedHtml.ico",
        IsShownInTools=true,
        NameIsOptional=true)]
    sealed class AdvancedHtmlDescriptor : CustomWidgetDescriptor<AdvancedHtmlDescriptor>,
        IExtensibilityWidgetDescriptor
    {
        /// <summary>
        /// Tag is the only property GetBasePropertyDefinitions yields; its value decides whether
        /// the content placeholder exists and which element is rendered.
        /// </summary>
        public static readonly StringProperty TagProperty = new StringProperty(
            "Tag", 
            "Tag", 
            null, 
            "HTML tag of the element. Provides a single tag. To nest other elements you need to use other HTML Element widgets.",
            true, 
            "", 
            "span", 
            true, 
            false, 
            true);

        /// <summary>
        /// The single placeholder; OnTagPropertyUpdated and OnAfterChildWidgetRemoved create and
        /// delete its instance according to the tag.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", false);
            
        public AdvancedHtmlDescriptor()
        {
            // Registers this instance with the factory as the IExtensibilityWidgetDescriptor
            // implementation.
            WidgetFactory.RegisterImplementation<IExtensibilityWidgetDescriptor>(this);
        }

        protected override void OnInitialize(ICustomWidget widget)
        {
            base.OnInitialize(widget);

            // OnPropertyUpdate ignores updates on objects that are not yet initialized, so the
            // placeholder is brought in line with the initial tag here.
            OnTagPropertyUpdated((IAdvancedHtml)widget, TagProperty.GetValue(widget), UpdateReason.ModelHandling);
        }

        /// <summary>
        /// Existing children are never dropped by this check: content holding widgets keeps the
        /// placeholder even under a childless tag, leaving ValidateTagProperty to report the error.
        /// For a valid tag with empty or null content, AcceptsChildren(tag) decides.
        /// </summary>
        private static bool ShouldShowContentPlaceholder(IAdvancedHtmlSignature obj)
        {
            string tag = obj.Tag;
            if (!HtmlValidator.IsValidTag(tag))
            {
                return true;
            }

            // Null content makes the comparison null == true, which is false.
            if (obj.Content?.Widgets.Any() == true)
            {
                return true;
            }

            return HtmlValidator.AcceptsChildren(tag);
        }

        public override void OnAfterChildWidgetRemoved(IPlaceholderWidget placeholder)
        {
            // The placeholder's parent is this HTML element widget, so its tag is read there.
            string htmlTag = TagProperty.GetValue(placeholder.Parent);

            // Matches ShouldShowContentPlaceholder: only a valid tag that takes no children, with
            // the placeholder now empty, removes it.
            if (HtmlValidator.IsValidTag(htmlTag) && !placeholder.Widgets.Any() && !HtmlValidator.AcceptsChildren(htmlTag)) {
                ICustomWidget parent = placeholder.Parent;
                // The parent is read before Delete so it can still be revalidated afterwards.
                placeholder.Delete();
                // Revalidating lets a pending "cannot have children" error be re-evaluated now
                // that the content is gone.
                parent.ForceValidate();
            }
        }

        public override string GetDisplayName(ICustomObject obj) 
        {
            // Only a null tag falls back to the base name; an empty string is returned as it is.
            return TagProperty.GetValue(obj) ?? base.GetDisplayName(obj);
        }

        /// <summary>
        /// An invalid tag returns false without touching the property; for a valid one, the result
        /// reports whether the stored value reads back equal to the requested tag.
        /// </summary>
        public bool SetExtensibilityTag(ICustomWidget widget, string tag) {
            if (HtmlValidator.IsValidTag(tag)) {
                TagProperty.SetValue(widget, tag);
                return TagProperty.GetValue(widget) == tag;
            } else {
                return false;
            }
        }

        public string GetExtensibilityTag(ICustomWidget widget) {
            return TagProperty.GetValue(widget);
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30026";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30048";
        }

        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return TagProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            // Updates before initialization are dropped; OnInitialize applies the tag once
            // instead.
            if (!obj.IsInitialized)
            {
                return;
            }

            IAdvancedHtml widget = (IAdvancedHtml)obj;

            // Only Tag has side effects; any other property passes through unchanged.
            switch (property.Name) {
                case "Tag":
                    OnTagPropertyUpdated(widget, (string)value, reason);
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            IAdvancedHtml widget = (IAdvancedHtml)obj;

            switch (property.Name) {
                case "Tag":
                    ValidateTagProperty(widget, (string)value, validationMessageCreator);
                    break;
            }
        }

        /// <summary>
        /// An invalid value changes nothing, so existing content stays until a valid tag is set.
        /// </summary>
        private void OnTagPropertyUpdated(IAdvancedHtml obj, string value, UpdateReason reason) {
            // no need to update the Content during load
            if (HtmlValidator.IsValidTag(value) && reason != UpdateReason.FromDeserialization) {
                // remove the content control, if empty placeholder, by updating it to start empty again
                IContent content = obj.Content;
                if (ShouldShowContentPlaceholder(obj)) {
                    // Content is created only when missing, so repeated valid updates don't add a
                    // second one.
                    if (content == null) {
                        obj.CreateContent();
                    }
                } else {
                    // Reached only when ShouldShowContentPlaceholder is false, which implies the
                    // content has no widgets.
                    content?.Delete();
                }
            }
        }

        private void ValidateTagProperty(IAdvancedHtml obj, string value, IValidationMessageCreator validationMessageCreator) {
            // Resolves to the typed helper, which forwards to the property help key.
            string helpkey = GetHelpUrlForProperties(obj, TagProperty.Name);

            if (HtmlValidator.IsValidTag(value)) {
                // check that the content control is empty if the tag doesn't support children
                if (!HtmlValidator.AcceptsChildren(value)) {
                    IContent content = obj.Content;
                    if (content?.Widgets.Any() == true) {
                        validationMessageCreator.CreateErrorMessage("Invalid Html Element", "'" + value + "' HTML tag cannot have children.", helpkey);
                    }
                }
            } else if (!String.IsNullOrEmpty(value)) {
                validationMessageCreator.CreateErrorMessage("Invalid Html Element", "'" + value + "' is not a valid HTML tag.", helpkey);
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties { get { return base.RuntimeProperties; } }
        public override IEnumerable<Event> Events { get { return base.Events; } }
        /// <summary>
        /// The element is neither a validation source nor an aggregator, and it offers no width,
        /// left margin or top margin settings.
        /// </summary>
        public override bool HasValidationProperties { get { return false; } }
        public override bool IsValidationAggregator { get { return false; } }
        public override IEnumerable<Placeholder> Placeholders 
        { 
            get 
            {
                yield return ContentPlaceholder;
            }
        }
        public override bool SupportsWidth { get { return false; } }
        public override bool SupportsMarginLeft { get { return false; } }
        public override bool SupportsMarginTop { get { return false; } }

        #region Rendering functions
        /// <summary>
        /// Builds the property maps handed to the renderer for this widget.
        /// </summary>
        class RenderingDefinition : AbstractRenderingDefinition<IAdvancedHtmlSignature>
        {
            public RenderingDefinition(AdvancedHtmlDescriptor owner) : base(owner)
            {
            }

            private const string DefaultTag = "span";

            protected override IDictionary<string, object> CustomizeProperties(IAdvancedHtmlSignature widget)
            {
                IDictionary<string, object> properties = base.CustomizeProperties(widget);

                // For example, "div" passes through if IsValidTag accepts it, while any tag it
                // rejects is rendered as span.
                properties[TagProperty.Name] = HtmlValidator.IsValidTag(widget.Tag) ? widget.Tag : DefaultTag;

                return properties;
            }

            protected override IDictionary<string, string> CustomizeExtendedProperties(IAdvancedHtmlSignature widget)
            {
                IDictionary<string, string> extendedProperties = base.CustomizeExtendedProperties(widget);

                // The comparison ignores case, so "IFrame" matches too; iframe and embed get an
                // empty src, object an empty data.
                if (
                    StringUtils.EqualsIgnoreCase(widget.Tag, "iframe") || 
                    StringUtils.EqualsIgnoreCase(widget.Tag, "embed")
                )
                {
                    extendedProperties["src"] = String.Empty;
                }

                if (StringUtils.EqualsIgnoreCase(widget.Tag, "object"))
                {
                    extendedProperties["data"] = String.Empty;
                }

                return extendedProperties;
            }
        }

        protected override IWidgetRenderingDefinition 
        CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }
        #endregion
 
        #region Typed helper methods
        /// <summary>
        /// Typed overloads that cast to ICustomObject and forward to the override of the same name.
        /// </summary>
        string GetHelpUrl(IAdvancedHtml obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        string GetHelpUrlForProperties(IAdvancedHtml obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }
        #endregion Typed helper methods

        /// <summary>
        /// Binds the descriptor to the IAdvancedHtml interface and the AdvancedHtml class; the
        /// eSpace tree tab comes from AdvancedHtml's kind.
        /// </summary>
        public override Type ConcreteInterfaceType { get { return typeof(IAdvancedHtml); } }
        public override Type ConcreteClassType { get { return typeof(AdvancedHtml); } }
        public override string GetESpaceTab() { return AdvancedHtml.Kind.Instance.ESpaceTreeTab; }
    }
}
