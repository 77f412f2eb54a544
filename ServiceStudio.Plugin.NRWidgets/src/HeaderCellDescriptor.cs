namespace ServiceStudio.Plugin.NRWidgets
{
    [BridaNia.Model.Plugins.CustomObjectAttribute("{ae551904-b3f0-2a89-ecd0-142aa261609f}")]
    [ServiceStudio.PluginAPI.CustomServiceStudioObjectAttribute(DisplayName = "Header Cell", Description = "Header cell of a table records.", Icon = "CellHeader.ico", IsShownInTools = false, NameIsOptional = true)]
    internal sealed class HeaderCellDescriptor : ServiceStudio.PluginAPI.Descriptors.CustomWidgetDescriptor<HeaderCellDescriptor>, ServiceStudio.PluginAPI.Descriptors.Builtin.IHeaderCellWidgetDescriptor
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        protected sealed override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.Properties.Property> GetBasePropertyDefinitions()
        {
            yield return HeaderCellDescriptor.SourceProperty;
            yield return HeaderCellDescriptor.StyleProperty;
            yield return HeaderCellDescriptor.SortAttributeProperty;
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.RecordListProperty SourceProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.RecordListProperty("Source", "", "Specifies a list with records to populate the widget.", false, "", false, false, null);
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.StyleProperty StyleProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the table header. Separate multiple values w" +
        "ith spaces.", "", true, true, null);
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.LambdaExpressionProperty SortAttributeProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.LambdaExpressionProperty("SortAttribute", "Sort Attribute", HeaderCellDescriptor.SourceProperty, null, "Attribute of the records to be used in the OnSort event on the table.", false, "", true, true, null, false);
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public sealed override void OnPropertyUpdate(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, ServiceStudio.PluginAPI.UpdateReason reason)
        {
            if (!obj.IsInitialized) { return; }
            IHeaderCell objTyped = ((IHeaderCell)(obj));
            switch (property.Name)
            {
                case ("Source"):
                    {
                        break;
                    }
                case ("Style"):
                    {
                        break;
                    }
                case ("SortAttribute"):
                    {
                        break;
                    }
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public sealed override void ValidateProperty(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            IHeaderCell objTyped = ((IHeaderCell)(obj));
            switch (property.Name)
            {
                case ("Source"):
                    {
                        break;
                    }
                case ("Style"):
                    {
                        break;
                    }
                case ("SortAttribute"):
                    {
                        break;
                    }
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        protected override bool InnerPropertyIsVisible(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property)
        {
            if (obj.IsOrIsInside<ServiceStudio.PluginAPI.Model.UI.IEmailScreen>())
            {
                if (object.ReferenceEquals(property, SortAttributeProperty))
                {
                    return false;
                }
            }
            return base.InnerPropertyIsVisible(obj, property);
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.RuntimeProperty> RuntimeProperties
        {
            get
            {
                return base.RuntimeProperties;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.Event> Events
        {
            get
            {
                return base.Events;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        internal static readonly ServiceStudio.PluginAPI.Descriptors.Placeholder ContentPlaceholder = new ServiceStudio.PluginAPI.Descriptors.Placeholder("content", "", "", true);
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool HasValidationProperties
        {
            get
            {
                return false;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool IsValidationAggregator
        {
            get
            {
                return false;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.Placeholder> Placeholders
        {
            get
            {
                yield return HeaderCellDescriptor.ContentPlaceholder;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool SupportsWidth
        {
            get
            {
                return false;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool SupportsMarginLeft
        {
            get
            {
                return false;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool SupportsMarginTop
        {
            get
            {
                return false;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool IsAllowedInEmails
        {
            get
            {
                return true;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        protected override ServiceStudio.PluginAPI.Descriptors.IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        private string GetHelpUrl(IHeaderCell obj)
        {
            return (base.GetHelpUrl(((ServiceStudio.PluginAPI.Model.ICustomObject)(obj))));
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        private string GetHelpUrlForProperties(IHeaderCell obj, string propertyName)
        {
            return (base.GetHelpUrlForProperties(((ServiceStudio.PluginAPI.Model.ICustomObject)(obj)), propertyName));
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override System.Type ConcreteInterfaceType
        {
            get
            {
                return typeof(IHeaderCell);
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override System.Type ConcreteClassType
        {
            get
            {
                return typeof(HeaderCell);
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override string GetESpaceTab()
        {
            return ((ServiceStudio.Model.AbstractObjectKind)(ServiceStudio.Plugin.NRWidgets.HeaderCell.Kind.Instance)).ESpaceTreeTab;
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public HeaderCellDescriptor()
        {
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<ServiceStudio.PluginAPI.Descriptors.Builtin.IHeaderCellWidgetDescriptor>(this);
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public ServiceStudio.PluginAPI.Descriptors.Placeholder Content
        {
            get
            {
                return HeaderCellDescriptor.ContentPlaceholder;
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        private class RenderingDefinition : ServiceStudio.PluginAPI.Descriptors.AbstractCustomWidgetDescriptor<HeaderCellDescriptor>.AbstractRenderingDefinition<IHeaderCellSignature>
        {
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public RenderingDefinition(HeaderCellDescriptor owner) : base(owner)
            {
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override void FixOnImport(ServiceStudio.PluginAPI.Model.UI.ICustomWidget widget)
        {
            base.FixOnImport(widget);
            if (widget.Owner is ServiceStudio.PluginAPI.Model.UI.IEmailScreen)
            {
                HeaderCellDescriptor.SortAttributeProperty.SetValue(widget, null);
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override bool AllowsCopyPaste()
        {
            return (AbstractCell.AllowsCopyPaste());
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        public override void OnDelete(ServiceStudio.PluginAPI.Model.ICustomObject obj)
        {
            IHeaderCell typeObj = (obj as IHeaderCell);
            if (typeObj != null)
            {
                AbstractCell.OnDelete(obj);
                return;
            }
            base.OnDelete(obj);
        }
    }
}
