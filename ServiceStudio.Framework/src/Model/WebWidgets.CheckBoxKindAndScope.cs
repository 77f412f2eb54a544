/*
 * Defines the check box widget's kind and the scope types tied to a check box owner. The kind
 * supplies the widget's names, help ids and default property. It also builds new instances under a
 * parent and lists its twelve property pairs in a fixed order. Other code reaches the kind through
 * the Instance of its generic base, so these values are the same for every check box.
 * CheckBoxScopeCache and CheckBoxScopeEntry add no behaviour of their own: each only casts its
 * stored owner back to CheckBox and defers to its base. XML documentation warning 1591 is switched
 * off for the whole file and restored at its end.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model {
    
    
    public static partial class WebWidgets {
        
        public sealed partial class CheckBox : global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation, global::BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget, global::BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature, global::ServiceStudio.Model.Interfaces.ISubmittableWidget, global::ServiceStudio.Model.Interfaces.IHtmlElementWidget, global::ServiceStudio.PluginAPI.Model.UI.Legacy.ICheckBox {
            
            public sealed new partial class Kind : global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<global::ServiceStudio.Model.WebWidgets.CheckBox.Kind> {
                
                /// <summary>
                /// Type tag that carries the WebWidgets prefix, unlike the bare DocName and the
                /// spaced DisplayName below.
                /// </summary>
                public override string TagName {
                    get {
                        return "WebWidgets.CheckBox";
                    }
                }
                
                /// <summary>
                /// Text shown to users; only this name contains a space.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "Check Box";
                    }
                }
                
                /// <summary>
                /// Builds a new check box under the given parent and passes null as the second
                /// constructor argument. The result is typed as AbstractTopLevelWidget, so callers
                /// working through the base kind can use it directly.
                /// </summary>
                public override global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent) {
                    return new global::ServiceStudio.Model.WebWidgets.CheckBox(parent, null);
                }
                
                /// <summary>
                /// Fixed to true, so every check box is reported as enclosed in an Ajax span.
                /// </summary>
                public override bool EnclosedInAjaxSpan {
                    get {
                        return true;
                    }
                }
                
                /// <summary>
                /// Constant id, separate from HelpId below; both stay the same for every check box.
                /// </summary>
                public override int PropertyHelpId {
                    get {
                        return 4026;
                    }
                }
                
                public override int HelpId {
                    get {
                        return 17074;
                    }
                }
                
                /// <summary>
                /// Fixed to true: a check box always counts as a software unit for this kind.
                /// </summary>
                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }
                
                public override string DocName {
                    get {
                        return "CheckBox";
                    }
                }
                
                /// <summary>
                /// The default property is the Variable descriptor, which also appears as the third
                /// pair in Properties.
                /// </summary>
                public sealed override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return global::ServiceStudio.Model.WebWidgets.CheckBox.VariablePropertyDescriptor;
                    }
                }
                
                /// <summary>
                /// Iterator property: each read yields a new lazy sequence of twelve descriptor and
                /// metadata pairs, in the order written. CustomStyle comes from AbstractWidget.
                /// ParentEditRecord, Style, Visible and Enabled come from
                /// AbstractTopLevelWidgetWithParentEditRecord. The other seven come from CheckBox,
                /// so the list mixes inherited properties with the check box's own. Moving a line
                /// changes the order consumers see.
                /// </summary>
                public override global::System.Collections.Generic.IEnumerable<global::BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties {
                    get {
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.AbstractWidget.CustomStylePropertyDescriptor, global::ServiceStudio.Model.AbstractWidget.CustomStylePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.NamePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.NamePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.VariablePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.VariablePropertyMetadata);
                        // An inherited pair sits between the check box's own Variable and
                        // MarginLeft pairs, so the list is not grouped by owner.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.MarginLeftPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.MarginLeftPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.WidthPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.WidthPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.MarginTopPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.MarginTopPropertyMetadata);
                        // The two Effective pairs come last, after their plain Width and
                        // MarginLeft counterparts.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.EffectiveWidthPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.EffectiveWidthPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(global::ServiceStudio.Model.WebWidgets.CheckBox.EffectiveMarginLeftPropertyDescriptor, global::ServiceStudio.Model.WebWidgets.CheckBox.EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }
            
            /// <summary>
            /// Scope cache for a single check box owner.
            /// </summary>
            private class CheckBoxScopeCache : global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache {
                
                /// <summary>
                /// The cast holds because the only constructor takes a CheckBox and hands it to the
                /// base as the owner.
                /// </summary>
                private global::ServiceStudio.Model.WebWidgets.CheckBox Owner {
                    get {
                        return ((global::ServiceStudio.Model.WebWidgets.CheckBox)(this.owner));
                    }
                }
                
                public CheckBoxScopeCache(global::ServiceStudio.Model.WebWidgets.CheckBox owner) : 
                        base(owner) {
                }
                
                /// <summary>
                /// Calls only the base, so a check box's scope holds exactly the entries that the
                /// base widget class adds and nothing more.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// Scope entry whose owner is a check box; it adds no fields or overrides beyond the
            /// typed Owner accessor.
            /// </summary>
            private class CheckBoxScopeEntry : global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry {
                
                /// <summary>
                /// Casts the base's OwnerObject back to CheckBox; the constructor only accepts a
                /// CheckBox as its owner.
                /// </summary>
                private global::ServiceStudio.Model.WebWidgets.CheckBox Owner {
                    get {
                        return ((global::ServiceStudio.Model.WebWidgets.CheckBox)(this.OwnerObject));
                    }
                }
                
                /// <summary>
                /// Passes the parent entry, the context object and the owning check box straight to
                /// the base, in that order.
                /// </summary>
                public CheckBoxScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context, global::ServiceStudio.Model.WebWidgets.CheckBox owner) : 
                        base(parent, context, owner) {
                }
            }
        }
    }
}
#pragma warning restore 1591
