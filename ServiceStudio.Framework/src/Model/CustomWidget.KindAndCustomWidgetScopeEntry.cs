/*
 * Defines part of a custom widget's model: its kind offers conversions in both directions between
 * the custom widget kind and its reference object kind, and its scope entry builds the runtime
 * property entries that expressions can use. Each declared runtime property becomes one entry. Its
 * type is computed by the widget when the property depends on another property or an override.
 * Otherwise its declared type is resolved in the owner module, and Text is used if neither gives a
 * type. The Id entry is offered through its own method, apart from that list.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ServiceStudio.Serialization;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Model.Signatures;
using BasicTypes = ServiceStudio.Model.BasicTypes;
using ConstantTypeSignature = ServiceStudio.Model.Signatures.ConstantTypeSignature;
using ITemplateCustomWidget = BridaNia.Model.UI.Web.Widgets.IEditRecordWidget;
using ITemplateCustomWidgetSignature = BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {

        public partial class CustomWidget : AbstractTopLevelWidget, ICustomWidget, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon, global::ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting
        {
            public partial class Kind : AbstractTopLevelWidgetKind<Kind>, ICustomObjectKind {

                /// <summary>
                /// Yields exactly two conversions, one for each direction, built fresh every time
                /// the sequence is enumerated.
                /// </summary>
                public override IEnumerable<IKindConversion> Conversions {
                    get {
                        yield return new Concrete_FromCustomWidgetToReferenceCustomWidgetConversion(this, ReferenceObjectKind);
                        yield return new Concrete_FromReferenceCustomWidgetToCustomWidgetConversion(ReferenceObjectKind, this);
                    }
                }
            }

            private partial class CustomWidgetScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Lazy iterator: property types are resolved only as the caller enumerates, so
                /// later changes to the widget's runtime properties show up in the next
                /// enumeration.
                /// </summary>
                private IEnumerable<ScopeEntry> GetCustomRuntimeProperties()
                {
                    // The cast needs the owner to be a CustomWidget; any other owner throws
                    // InvalidCastException once enumeration starts.
                    var customWidget = (CustomWidget)OwnerObject;
                    foreach (var runtimeProperty in customWidget.RuntimeProperties)
                    {
                        AbstractType type = null;
                        // When either dependency is set, the type comes from the widget's current
                        // configuration rather than the declared type.
                        if (runtimeProperty.DependsOnPropertyOverride != null || runtimeProperty.DependsOnProperty != null)
                            type = customWidget.GetRuntimePropertyType(runtimeProperty);
                        else
                            type = ConstantTypeSignature.Resolve(runtimeProperty.Type.AsTypeKind(), customWidget.OwnerESpace);

                        // Every entry is guaranteed a type: an unresolved dependency or declared
                        // type falls back to the module's Text type.
                        if (type == null)
                            type = BasicTypes.GetTextType(customWidget.OwnerESpace);

                        // The read-only flag is copied from the declaration, so read-only
                        // properties stay read-only in scope.
                        yield return new RuntimeProperty(this, context, runtimeProperty.Name, runtimeProperty.IsReadOnly, type);
                    }
                }

                /// <summary>
                /// Offered separately from GetCustomRuntimeProperties, so the Id entry is not part of the runtime
                /// property list; it is always read-only Text.
                /// </summary>
                public IEnumerable<ScopeEntry> GetIdScope()
                {
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
            }

            private partial class ActionTemplates
            {
            }
        }
    }
}
