/*
 * Declares the combo box widget's fixed metadata, its scope helper types and its backing fields.
 * The Kind works like the check box one, but it also lists six property descriptor and metadata
 * pairs, has an empty runtime property list, and has a second child collection for special list
 * entries. A static constructor loads the icon once for the type. The scope cache and scope entry
 * only narrow their owner to ReferenceComboBox and defer the rest to their bases. The effective
 * width and margin setters go through SetEffectiveWidth and SetEffectiveMarginLeft rather than
 * assigning the fields directly.
 */
namespace ServiceStudio.Model {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    using Enumerations = BridaNia.Model.Implementation.Enumerations;

    public static partial class WebWidgets {

        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox {

            public new sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ReferenceComboBox.Kind> {
                /// <summary>
                /// Shared by all uses of this Kind and assigned only in the static constructor, so
                /// Icon returns this loaded value.
                /// </summary>
                private static readonly Icon _icon;

                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ComboBox.ico");
                }

                public override string TagName {
                    get { return "WebWidgets.ReferenceComboBox"; }
                }

                public override string DisplayName {
                    get { return "Combo Box"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceComboBox(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceComboBox(key);
                }

                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                    return new ReferenceComboBox(parent);
                }

                public override bool EnclosedInAjaxSpan {
                    get { return true; }
                }

                public override int PropertyHelpId {
                    get { return 4027; }
                }

                public override int HelpId {
                    get { return 17076; }
                }

                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "ComboBox"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.WebWidgets_ReferenceComboBox; }
                }

                /// <summary>
                /// Yields six pairs in fixed order: style, width, left margin, top margin,
                /// effective width, effective left margin. Each descriptor is cast to the base
                /// PropertyDescriptor so that every Pair.Create call produces the same pair type
                /// the sequence declares.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                        yield break;
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields two collections, the shared extended properties first and then this
                /// widget's special list.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return SpecialListCollectionMetadata;
                        yield break;
                    }
                }

            }

            /// <summary>
            /// Owner casts the base owner field back to ReferenceComboBox, and the constructor
            /// accepts only that type.
            /// </summary>
            private class ReferenceComboBoxScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache {

                private ReferenceComboBox Owner {
                    get { return (ReferenceComboBox)owner; }
                }

                public ReferenceComboBoxScopeCache(ReferenceComboBox owner) : base(owner) {
                }

                /// <summary>
                /// Adds no entries of its own; the cache contents are exactly those the base class
                /// adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }

            }

            /// <summary>
            /// Owner reads OwnerObject from the base entry and casts it to ReferenceComboBox, and
            /// the constructor passes the owner through unchanged.
            /// </summary>
            private class ReferenceComboBoxScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry {

                private ReferenceComboBox Owner {
                    get { return (ReferenceComboBox)OwnerObject; }
                }

                public ReferenceComboBoxScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceComboBox owner) : base(parent, context, owner) {
                }

            }

            #region Model properties

            /// <summary>
            /// Width, MarginLeft and MarginTop are held as strings, matching the descriptors listed
            /// first in Kind.Properties.
            /// </summary>
            private string _width;

            private string _marginLeft;

            private string _marginTop;

            private Enumerations.EffectiveWidthType _effectiveWidth;
            public Enumerations.EffectiveWidthType EffectiveWidth {
                get { return _effectiveWidth; }
                // Assignment goes through SetEffectiveWidth with SetReason.PropertyChanged instead
                // of writing the field, so any work tied to that reason runs on every set.
                set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
            }

            private Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            public Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
                get { return _effectiveMarginLeft; }
                // Like EffectiveWidth, the value goes through SetEffectiveMarginLeft with
                // SetReason.PropertyChanged.
                set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
            }

            #endregion

            #region Child References

            #region SpecialList

            /// <summary>
            /// Starts as an empty sequence rather than null, so a new combo box has no special list
            /// entries and can still be queried.
            /// </summary>
            private ISSSequence<ReferenceSpecialListEntry> _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();

            /// <summary>
            /// Returns an enumerator over a deferred query that keeps only entries whose
            /// FromSystemStructure is true. For example, a list of three entries where one has that
            /// flag set yields one entry, and the filter runs as the enumerator advances.
            /// </summary>
            public IEnumerator<ReferenceSpecialListEntry> AllSpecialList {
                get { return (from child in SpecialList where child.FromSystemStructure select child).GetEnumerator(); }
            }
            #endregion

            #endregion

            #region References

            /// <summary>
            /// Has no initializer, so it stays null until it is assigned.
            /// </summary>
            private AbstractExpression _mandatory;

            #endregion


            #region Model properties


            #endregion

        }
    }
}
