/*
 * Gives ListBox its scope support and its kind conversions. ListBoxScopeCache adds no entries
 * beyond its base, while ListBoxScopeEntry appends a List runtime property whose type follows the
 * SourceRecordList expression. Two conversion classes pair the ListBox kind with the
 * ReferenceListBox kind, one for each direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using RuntimeProperty = ServiceStudio.Scope.RuntimeProperty;

namespace ServiceStudio.Model {
    using Dependency = System.Tuple<ServiceStudio.Serialization.ISSSerializable, object>;

    public static partial class WebWidgets {
        public sealed partial class ListBox {
            /// <summary>
            /// Scope cache bound to a single ListBox; its constructor only accepts a ListBox, so
            /// the cast in Owner matches the stored owner.
            /// </summary>
            private class ListBoxScopeCache : AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache{
                private ListBox Owner {
                    get {
                        return (ListBox)owner;
                    }
                }
                public ListBoxScopeCache(ListBox owner)
                    : base(owner) { }

                /// <summary>
                /// Defers entirely to the base, so this cache holds the same entries as its base
                /// class would.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }                
            }

            private partial class ListBoxScopeEntry : AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry {
                private ListBox Owner {
                    get {
                        return (ListBox)OwnerObject;
                    }
                }

                public ListBoxScopeEntry(ScopeEntry parent, AbstractObject context, ListBox owner)
                    : base( parent, context, owner) { }

                /// <summary>
                /// Base children come first, followed by the runtime properties; Concat keeps both
                /// lazy, so nothing is built until the result is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    // The type is passed as a lambda, so it is computed only when requested and
                    // reflects the SourceRecordList at that moment; if the expression yields no
                    // RecordList type, an unknown record list type from OwnerESpace is used. The
                    // name and false flag match the List triplet in Kind.RuntimeProperties.
                    yield return new RuntimeProperty(this, context, "List", false, () => ScopeUtils.GetTypeDependingOnExpression(context, Owner.SourceRecordList, BridaNia.RuntimeCommon.TypeKind.RecordList) ?? BasicTypes.GetUnknownRecordListType(OwnerESpace));
                }
            }

            /// <summary>
            /// Converts the ListBox kind into the ReferenceListBox kind; the class below covers the
            /// reverse and derives from AutoRegistryKindConversion instead.
            /// </summary>
            public sealed class FromListBoxToReferenceListBoxConversion : FromReferenceableElementToReferenceElementConversion<FromListBoxToReferenceListBoxConversion> {
                public override AbstractObjectKind SourceKind {
                    get { return AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind {
                    get { return AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ReferenceListBox.Kind>.Instance; }
                }
            }

            /// <summary>
            /// Swaps the source and target of the class above, mapping the ReferenceListBox kind
            /// back to the ListBox kind.
            /// </summary>
            public sealed class FromReferenceListBoxToListBoxConversion : AutoRegistryKindConversion<FromReferenceListBoxToListBoxConversion> {
                public override AbstractObjectKind SourceKind {
                    get { return AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ReferenceListBox.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind {
                    get { return AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>.Instance; }
                }
            }
        } // End of the ListBox class
    } // End of the WebWidgets class
}
