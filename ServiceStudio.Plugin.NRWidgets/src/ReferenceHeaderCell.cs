namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceHeaderCell : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget, IHeaderCellSignature
    {
        private ReferenceHeaderCell(BridaNia.ObjectKeys.ObjectKey key)
            : base(key, null)
        {
        }

        public ReferenceHeaderCell(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

        #region Public API Interface Properties (Signature)

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IHeaderCellSignature.Source
        {
            get
            {
                return ((BridaNia.Model.IExpression)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)(ServiceStudio.Plugin.NRWidgets.HeaderCellDescriptor.SourceProperty)).GetValue(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IHeaderCellSignature.Style
        {
            get
            {
                return ((BridaNia.Model.IExpression)(((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)(ServiceStudio.Plugin.NRWidgets.HeaderCellDescriptor.StyleProperty)).GetExpression(this)));
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        BridaNia.Model.IExpression IHeaderCellSignature.SortAttribute
        {
            get
            {
                return ((BridaNia.Model.IExpression)(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)(ServiceStudio.Plugin.NRWidgets.HeaderCellDescriptor.SortAttributeProperty)).GetValue(this)));
            }
        }

        private BridaNia.Model.UI.Mobile.IContentSignature GetContent()
        {
            return ((BridaNia.Model.UI.Mobile.IContentSignature)(((BridaNia.Model.UI.Mobile.IContent)(System.Linq.Enumerable.Single(((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(this)).Placeholders)))));
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> IHeaderCellSignature.Widgets
        {
            get
            {
                return ((BridaNia.Model.UI.Mobile.IContentSignature)(this.GetContent())).Widgets;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IHeaderCellSignature.ExtendedProperties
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
                return ServiceStudio.Plugin.NRWidgets.ReferenceHeaderCell.Kind.Instance;
            }
        }
        public class Kind : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget.Kind
        {
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
            {
                get
                {
                    return ModelFeatures.MobileTableRecords;
                }
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceHeaderCell(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceHeaderCell(key);
            }
            [System.CodeDom.Compiler.GeneratedCodeAttribute("BridaNia.NET.CodeGenerator", "1.1.7.0")]
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.ReferenceHeaderCell";
                }
            }
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.NRWidgets.HeaderCellDescriptor>.Instance;
                }
            }
            public static readonly ReferenceHeaderCell.Kind Instance = new ReferenceHeaderCell.Kind();
        }
    }
}
