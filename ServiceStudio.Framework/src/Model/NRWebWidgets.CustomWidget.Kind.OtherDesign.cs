// Left out of the build (see ServiceStudio.Framework.csproj): a GetEnumerator() override of
// NRWebWidgets.CustomWidget.CustomWidgetScopeEntry, of another scope design: no base declares it and nothing calls it;
// the built entry (NRWebWidgets.CustomWidget.KindConversionsAndScope.cs) gives its children through GetChildren/GetExtraChildren. Moved here unchanged
// from NRWebWidgets.CustomWidget.Kind.cs.
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class CustomWidget
        {
            private partial class CustomWidgetScopeEntry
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
        }
    }
}
