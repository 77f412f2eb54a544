using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

#if PLUGIN_API
using ServiceStudio.Model.Interfaces.RuntimeModelDefinition;
using System.Yaml.Syntax;
using System.Yaml.Serialization;
#else
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
#endif

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
    public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, ICustomWidget
    {
        public partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
        {
#region Block 'ObjectKind'

            public Kind()
            {
                CustomObjectExtensions.RegisterKind(this);
                LegacyWidgetFactory.RegisterKind(this);
            }

            public virtual CustomObjectDescriptor Descriptor { get => null; }

            public sealed override string TagName
            {
                get => BridaNia.Model.Implementation.TagNameExtensions.FormatTagName("WebWidgets.ReferenceCustomWidget", this.ConcreteClassTagName);
            }

            public virtual Type ConcreteInterfaceType { get => null; }
            protected virtual string ConcreteClassTagName { get => null; }

            public bool IsReferenceObjectKind => true;

            public ICustomObjectKind MostGeneralCustomObjectKind
            {
				get
                {
                    ICustomObjectKind kind = this;
                    return kind != null && kind.Descriptor != null ? (ICustomObjectKind)(kind.IsReferenceObjectKind ? kind.Descriptor.GetObjectType().ToReferenceObjectKind() : kind.Descriptor.GetObjectType().ToObjectKind()) : this;
                }
            }

            public virtual AbstractObjectKind ReferenceObjectKind => null;

            public override string DisplayName => "CustomWidget";

            public override bool ExcludeFromAutoDoc => true;

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) =>
                new WebWidgets.ReferenceCustomWidget(key, null);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) =>
                new WebWidgets.ReferenceCustomWidget(key, null);

            public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) => throw new InvalidOperationException("This method must be overridden");

            protected override void SetAdditionalData(
              AbstractObject self,
              Action<Import.IImportAdditionalData> additionalDataSetter,
              bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                
                ((ICustomObject)self).SetAdditionalData(additionalDataSetter, forReference);
            }
                
            public override string DocName => @"CustomWidget";

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ScreenMember;

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.CustomObjectImplKeyPropertyDescriptor, ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.WidthPropertyDescriptor, ReferenceCustomWidget.WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.MarginLeftPropertyDescriptor, ReferenceCustomWidget.MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.MarginTopPropertyDescriptor, ReferenceCustomWidget.MarginTopPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.EffectiveWidthPropertyDescriptor, ReferenceCustomWidget.EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceCustomWidget.EffectiveMarginLeftPropertyDescriptor, ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceCustomWidget.CustomPropertiesCollectionMetadata;
                    yield return ReferenceCustomWidget.ChildPlaceholdersCollectionMetadata;
                    yield return ReferenceCustomWidget.ExtendedPropertiesCollectionMetadata;
                }
            }

            public IEnumerable<IKindConversion> ConcreteConversions
            {
                get
                {
                    yield break;
                }
            }

            AbstractObject ICustomObjectKind.CreateInstanceInParent(
                AbstractObject parent,
                string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                throw new InvalidOperationException();
            }
            
            AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
            {
                get => this;
            }
#endregion

        }
#region Block 'ExternalInterfaces'

        private class ReferenceCustomWidgetScopeCache : AbstractReferenceTopLevelWidgetScopeCache
        {
            private new ReferenceCustomWidget Owner
            {
                get => (ReferenceCustomWidget)base.owner;
            }

            public ReferenceCustomWidgetScopeCache(ReferenceCustomWidget owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        } 
        
        private class ReferenceCustomWidgetScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
        {
            
            private new ReferenceCustomWidget Owner
            {
                get => (ReferenceCustomWidget)OwnerObject;
            }

            public ReferenceCustomWidgetScopeEntry(ScopeEntry parent,
                AbstractObject context,
                ReferenceCustomWidget owner) : base(parent, context, owner) { }
        }
        #endregion
#region Block 'StaticVariablesAndConstructors'

        #endregion
#region Block 'Methods'

        private static readonly Func<ReferenceExtendedProperty, BridaNia.Model.IExtendedPropertySignature> cs_mg1 = (ReferenceExtendedProperty c) => c;
        private static readonly Func<ReferenceCustomPlaceholderWidget, IEnumerable<BridaNia.Model.IObjectSignature>> cs_mg2 = (ReferenceCustomPlaceholderWidget p) => p.DirectV1Children;
        private static readonly Action<ICustomObject> cs_mg3 = delegate(ICustomObject child)
        {
            child.AsAbstractObject.InvalidateSelfVerifyCache();
            child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
        };
        private static readonly Action<ICustomProperty> cs_mg4 = delegate(ICustomProperty property)
        {
            property.AsAbstractObject.InvalidateSelfVerifyCache();
        };

        private static readonly Action<ReferenceCustomProperty> cs_mg5 = delegate(ReferenceCustomProperty prop)
        {
            prop.InvalidateSelfVerifyCache();
        };

        private static readonly Func<ReferenceCustomProperty, bool> cs_mg6 = delegate(ReferenceCustomProperty x)
        {
            return x.FromSystemStructure;
        };

        private static readonly Func<ReferenceCustomPlaceholderWidget, bool> cs_mg7 = delegate(ReferenceCustomPlaceholderWidget x)
        {
            return x.FromSystemStructure;
        };

        private static readonly Func<ReferenceExtendedProperty, bool> cs_mg8 = delegate(ReferenceExtendedProperty x)
        {
            return x.FromSystemStructure;
        };
#endregion
#region Block 'Properties'

        private static Func<ReferenceCustomWidget, Guid> cs_pg1 = (ReferenceCustomWidget obj) => obj.CustomObjectImplKey;
        private static Func<ReferenceCustomWidget, String> cs_pg2 = (ReferenceCustomWidget obj) => obj.Width;
        private static Action<ReferenceCustomWidget, String> cs_ps2 = (ReferenceCustomWidget obj, String val) => obj.Width = val;
        private static Func<ReferenceCustomWidget, String> cs_pg4 = (ReferenceCustomWidget obj) => obj.MarginLeft;
        private static Action<ReferenceCustomWidget, String> cs_ps4 = (ReferenceCustomWidget obj, String val) => obj.MarginLeft = val;
        private static Func<ReferenceCustomWidget, String> cs_pg5 = (ReferenceCustomWidget obj) => obj.MarginTop;
        private static Action<ReferenceCustomWidget, String> cs_ps5 = (ReferenceCustomWidget obj, String val) => obj.MarginTop = val;
        private static Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> cs_pg6 = (ReferenceCustomWidget obj) => obj.EffectiveWidth;
        private static Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> cs_ps6 = (ReferenceCustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj.EffectiveWidth = val;
        private static Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> cs_pg7 = (ReferenceCustomWidget obj) => obj.EffectiveMarginLeft;
        private static Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> cs_ps7 = (ReferenceCustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj.EffectiveMarginLeft = val;
        private static Func<IObject, object> cs_pex1 = (IObject obj) => default(Guid);
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex2 = (ReferenceCustomWidget o) => ReferenceCustomWidget.CustomObjectImplKeyPropertyMetadata;
        private static Func<IObject, object> cs_pex3 = (IObject obj) => null;
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex4 = (ReferenceCustomWidget o) => ReferenceCustomWidget.WidthPropertyMetadata;
        private static Func<IObject, object> cs_pex5 = (IObject obj) => null;
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex6 = (ReferenceCustomWidget o) => ReferenceCustomWidget.MarginLeftPropertyMetadata;
        private static Func<IObject, object> cs_pex7 = (IObject obj) => null;
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex8 = (ReferenceCustomWidget o) => ReferenceCustomWidget.MarginTopPropertyMetadata;
        private static Func<IObject, object> cs_pex9 = (IObject obj) => (Object)((ReferenceCustomWidget)obj).EffectiveWidthDefaultValue;
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex10 = (ReferenceCustomWidget o) => ReferenceCustomWidget.EffectiveWidthPropertyMetadata;
        private static Func<IObject, object> cs_pex11 = (IObject obj) => (Object)((ReferenceCustomWidget)obj).EffectiveMarginLeftDefaultValue;
        private static Func<ReferenceCustomWidget, PropertyMetadata> cs_pex12 = (ReferenceCustomWidget o) => ReferenceCustomWidget.EffectiveMarginLeftPropertyMetadata;
        private static Func<ReferenceCustomWidget, Guid> cs_vg1 = (ReferenceCustomWidget obj) => obj._customObjectImplKey;
        private static Action<ReferenceCustomWidget, Guid> cs_vs1 = (ReferenceCustomWidget obj, Guid val) => obj._customObjectImplKey = val;
        private static Func<ReferenceCustomWidget, String> cs_vg2 = (ReferenceCustomWidget obj) => obj._width;
        private static Action<ReferenceCustomWidget, String> cs_vs2 = (ReferenceCustomWidget obj, String val) => obj._width = val;
        private static Func<ReferenceCustomWidget, String> cs_vg3 = (ReferenceCustomWidget obj) => obj._marginLeft;
        private static Action<ReferenceCustomWidget, String> cs_vs3 = (ReferenceCustomWidget obj, String val) => obj._marginLeft = val;
        private static Func<ReferenceCustomWidget, String> cs_vg4 = (ReferenceCustomWidget obj) => obj._marginTop;
        private static Action<ReferenceCustomWidget, String> cs_vs4 = (ReferenceCustomWidget obj, String val) => obj._marginTop = val;
        private static Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> cs_vg5 = (ReferenceCustomWidget obj) => obj._effectiveWidth;
        private static Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> cs_vs5 = (ReferenceCustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj._effectiveWidth = val;
        private static Func<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> cs_vg6 = (ReferenceCustomWidget obj) => obj._effectiveMarginLeft;
        private static Action<ReferenceCustomWidget, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> cs_vs6 = (ReferenceCustomWidget obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj._effectiveMarginLeft = val;
        private static Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> cs_vg7 = (ReferenceCustomWidget obj) => obj._customProperties;
        private static Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomProperty>> cs_vs7 = (ReferenceCustomWidget obj, ISSSequence<ReferenceCustomProperty> val) => obj._customProperties = val;
        private static Func<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> cs_vg8 = (ReferenceCustomWidget obj) => obj._childPlaceholders;
        private static Action<ReferenceCustomWidget, ISSSequence<ReferenceCustomPlaceholderWidget>> cs_vs8 = (ReferenceCustomWidget obj, ISSSequence<ReferenceCustomPlaceholderWidget> val) => obj._childPlaceholders = val;
        private static Func<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> cs_vg9 = (ReferenceCustomWidget obj) => obj._extendedProperties;
        private static Action<ReferenceCustomWidget, ISSSequence<ReferenceExtendedProperty>> cs_vs9 = (ReferenceCustomWidget obj, ISSSequence<ReferenceExtendedProperty> val) => obj._extendedProperties = val;
        #endregion
#region Block 'Children'

        private static Action<ReferenceCustomWidget, ReferenceCustomProperty> cs_cpc1 = delegate(ReferenceCustomWidget parent, ReferenceCustomProperty child)
        {
            parent.CustomProperties = Collections.Initialize<ReferenceCustomProperty>(parent.CustomProperties, parent, ReferenceCustomWidget.CustomPropertiesCollectionMetadata, null);
            DebugExtensions.AndCheckResult(parent.CustomProperties.Add(child));
        };

        private static Action<ReferenceCustomWidget, int> cs_cpd1 = delegate(ReferenceCustomWidget parent, int indexInParent)
        {
            parent.CustomProperties.RemoveAt(indexInParent);
        };

        private static Action<ReferenceCustomWidget, ReferenceCustomPlaceholderWidget> cs_cpc2 = delegate(ReferenceCustomWidget parent, ReferenceCustomPlaceholderWidget child)
        {
            parent.ChildPlaceholders = Collections.Initialize<ReferenceCustomPlaceholderWidget>(parent.ChildPlaceholders, parent, ReferenceCustomWidget.ChildPlaceholdersCollectionMetadata, null);
            DebugExtensions.AndCheckResult(parent.ChildPlaceholders.Add(child));
        };

        private static Action<ReferenceCustomWidget, int> cs_cpd2 = delegate(ReferenceCustomWidget parent, int indexInParent)
        {
            parent.ChildPlaceholders.RemoveAt(indexInParent);
        };

        private static Action<ReferenceCustomWidget, ReferenceExtendedProperty> cs_cpc3 = delegate(ReferenceCustomWidget parent, ReferenceExtendedProperty child)
        {
            parent.ExtendedProperties = Collections.Initialize<ReferenceExtendedProperty>(parent.ExtendedProperties, parent, ReferenceCustomWidget.ExtendedPropertiesCollectionMetadata, null);
            DebugExtensions.AndCheckResult(parent.ExtendedProperties.Add(child));
        };

        private static Action<ReferenceCustomWidget, int> cs_cpd3 = delegate(ReferenceCustomWidget parent, int indexInParent)
        {
            parent.ExtendedProperties.RemoveAt(indexInParent);
        };

        #endregion
#region Block 'Descendants'
        #endregion
#region Block 'CachedCollections'

        private static Action<ReferenceCustomProperty> cs_iavic1 = delegate (ReferenceCustomProperty prop)
        {
            prop.InvalidateSelfVerifyCache();
        };

        private static Func<ReferenceCustomProperty, bool> cs_iavi1 = (ReferenceCustomProperty p) => p.IsBuiltInProperty;

        private static Func<string, Func<ReferenceCustomProperty, bool>> cs_iavi2 = (string propertyName) => (ReferenceCustomProperty p) => p.Name == propertyName;

        private static Func<string, Func<ReferenceCustomProperty, bool>> cs_iasc1 = (string propertyName) => (ReferenceCustomProperty p) => p.Name == propertyName;

        private static Func<string, Func<ReferenceExtendedProperty, bool>> cs_iaaec1 = (string name) => (ReferenceExtendedProperty p) => p.AttributeName == name;
#endregion
#region Block 'Placeholder'

        #endregion
#region Block 'MetasEventHandlers'

        #endregion
    }
    }
}
