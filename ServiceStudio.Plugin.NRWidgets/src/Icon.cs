namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Icon : ServiceStudio.Model.NRWebWidgets.CustomWidget, IIcon
    {
        private Icon(BridaNia.ObjectKeys.ObjectKey key)
            : base(key, null)
        {
        }

        public Icon(ServiceStudio.Model.AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        [ServiceStudio.Model.ModelAPIConstructor()]
        internal Icon(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.NRWidgets.IconDescriptor>.Instance)
        {
        }

        public Icon(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

        #region Public API Interface Properties (Signature)

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        string IIconSignature.Icon
        {
            get
            {
                return ((string)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconProperty)).GetValue(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        string IIcon.Icon
        {
            get
            {
                return ((string)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconProperty)).GetValue(this)));
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconProperty)).SetValue(this, value);
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize IIconSignature.IconSize
        {
            get
            {
                return ((ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconSizeProperty)).GetValue(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize IIcon.IconSize
        {
            get
            {
                return ((ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconSizeProperty)).GetValue(this)));
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconSizeProperty)).SetValue(this, value);
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IIconSignature.Style
        {
            get
            {
                return ((BridaNia.Model.IExpression)(((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.StyleProperty)).GetExpression(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IIcon.Style
        {
            get
            {
                return ((BridaNia.Model.IExpression)(((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.StyleProperty)).GetExpression(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        void IIcon.SetStyle(string value)
        {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.StyleProperty)).SetValue(this, value);
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        string IIcon.Name
        {
            get
            {
                return ((string)(((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name));
            }
            set
            {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name = value;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IIcon.Visible
        {
            get
            {
                return base.Visible;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IIconSignature.ExtendedProperties
        {
            get
            {
                return this.ExtendedPropertiesSequence;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IIcon.ExtendedProperties
        {
            get
            {
                return this.ExtendedPropertiesSequence;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExtendedProperty IIcon.CreateExtendedProperty()
        {
            return new ServiceStudio.Model.ExtendedProperty(this);
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IIcon.Events
        {
            get
            {
                return this.ExtendedEventsSequence;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.UI.Mobile.Events.IEvent IIcon.CreateEvent()
        {
            return new ServiceStudio.Model.ExtendedEvent(this);
        }
        #endregion Public API Interface Properties (Signature)


        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get
            {
                return ServiceStudio.Plugin.NRWidgets.Icon.Kind.Instance;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        void IIcon.SetVisible(string text)
        {
            base.SetVisible(text);
        }

        public class Kind : ServiceStudio.Model.NRWebWidgets.CustomWidget.Kind
        {
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Icon(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Icon(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                if (!object.ReferenceEquals(customObjectDescriptor, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.NRWidgets.IconDescriptor>.Instance))
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new Icon(parent, null, name);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.Icon";
                }
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.NRWidgets.IconDescriptor>.Instance;
                }
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(IIcon);
                }
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind
            {
                get
                {
                    return ServiceStudio.Plugin.NRWidgets.ReferenceIcon.Kind.Instance;
                }
            }
            public static readonly ServiceStudio.Plugin.NRWidgets.Icon.Kind Instance = new ServiceStudio.Plugin.NRWidgets.Icon.Kind();
        }
    }
}
