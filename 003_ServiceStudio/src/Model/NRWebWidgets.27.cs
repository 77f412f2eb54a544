using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class CustomWidget : NRWebWidgets.AbstractTopLevelWidget, Interfaces.NRWebWidgetInterfaces.ICustomWidget
        {
            private partial class CustomWidgetScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Scope entries for a custom widget: one per runtime property, with its resolved
                /// type and whether expressions may assign it.
                /// </summary>
                public override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetEnumerator()
                {
                    // Each runtime property yields one scope entry, so an expression sees exactly
                    // the properties the widget declares, in their declared order; an empty list
                    // yields nothing from this method.
                    var runtimeProperties = ((CustomWidget)owner).RuntimeProperties;
                    foreach (var runtimeProperty in runtimeProperties)
                    {
                        // The type comes from the widget's property value when an override or a
                        // dependency is set; otherwise it comes from the declared type kind,
                        // resolved against the owning eSpace.
                        AbstractType type = null;
                        //check if the runtime property type depends on a property value and try to replace it
                        if (runtimeProperty.DependsOnPropertyOverride != null || runtimeProperty.DependsOnProperty != null)
                            type = ((CustomWidget)owner).GetRuntimePropertyType(runtimeProperty);
                        else
                            type = ConstantTypeSignature.Resolve(runtimeProperty.Type.AsTypeKind(), ((CustomWidget)owner).OwnerESpace);

                        //if the type is not defined, we assume its text type
                        if (type == null)
                            type = BasicTypes.GetTextType(((CustomWidget)owner).OwnerESpace);

                        // The flag passed here marks the property as not assignable: read-only
                        // properties always are, and "Valid" and "ValidationMessage" also are when
                        // the expression sits in a web widget or inside a DataScreenActionFlow, so
                        // those system values can't be overwritten there.
                        yield return new Scope.RuntimeProperty(this, context, runtimeProperty.Name,
                            // Cannot override/change the value of system runtime properties nor when the property is readonly
                            runtimeProperty.IsReadOnly
                                || (runtimeProperty.Name.IsOneOf("Valid", "ValidationMessage")
                                    && (context.IsOrIsInside<AbstractWebWidget>() || context.IsInside<NRFlows.DataScreenActionFlow>()))
                            , type);
                    }
                }
            }

            /// <summary>
            /// Kind of CustomWidget.
            /// </summary>
            public partial class Kind : NRWebWidgets.AbstractTopLevelWidgetKind<CustomWidget.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
            {
                /// <summary>
                /// Editable properties shown for a custom widget. Each descriptor is paired with
                /// its own metadata, so adding a property needs both halves here.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesForKind()
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)VisiblePropertyDescriptor, VisiblePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                }

                /// <summary>
                /// Conversions come in a pair, to the reference kind and back, so a widget can
                /// switch either way; dropping one leaves the change one-way.
                /// </summary>
                public override IEnumerable<IKindConversion> Conversions
                {
                    get
                    {
                        yield return new Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(this, ReferenceObjectKind);
                        yield return new Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(ReferenceObjectKind, this);
                    }
                }
            }
        }

        /// <summary>
        /// Represents a widget that implements a simple conditional statement. This widget enables the rendering of its
        /// content when a given condition evaluates to "true".
        /// </summary>
        public sealed partial class If : NRWebWidgets.AbstractTopLevelWidget, Interfaces.NRWebWidgetInterfaces.IIf
        {
            /// <summary>
            /// Kind of If.
            /// </summary>
            public sealed partial class Kind : NRWebWidgets.AbstractTopLevelWidgetKind<If.Kind>, IBuiltinWidgetKind
            {
            }
        }
    }

}
