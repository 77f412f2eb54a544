namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceIcon : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget
        , IIconSignature
    {
        private ReferenceIcon(BridaNia.ObjectKeys.ObjectKey key)
            : base(key, null)
        {
        }

        public ReferenceIcon(ServiceStudio.Undo.IUndoDeserializer reader)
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
        ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize IIconSignature.IconSize
        {
            get
            {
                return ((ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.NRWidgets.Enumerations.IconSize>)(ServiceStudio.Plugin.NRWidgets.IconDescriptor.IconSizeProperty)).GetValue(this)));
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
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IIconSignature.ExtendedProperties
        {
            get
            {
                return this.ExtendedPropertiesSequence;
            }
        }

        #endregion Public API Interface Properties (Signature)


        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get
            {
                return ServiceStudio.Plugin.NRWidgets.ReferenceIcon.Kind.Instance;
            }
        }

        public class Kind : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget.Kind
        {
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceIcon(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceIcon(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.ReferenceIcon";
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
            public static readonly ServiceStudio.Plugin.NRWidgets.ReferenceIcon.Kind Instance = new ServiceStudio.Plugin.NRWidgets.ReferenceIcon.Kind();
        }
    }
}
