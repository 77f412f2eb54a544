/*
 * Describes the Paragraph widget type to the model. Its Kind reports the tag name, display name,
 * icon, help and documentation identifiers, editable properties and child collections. It also
 * builds Paragraph instances when one is loaded, merged or added to a parent. The two nested scope
 * classes connect Paragraph to the base top-level widget scope handling without adding entries of
 * their own.
 */
using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Model
{
    #region Widgets

    #region ListRecords
    public static partial class SMSWidgets
    {
        public sealed partial class ListRecords
        {

            #region Kind

            #endregion

        }
    }
    #endregion




    #region Paragraph
    public static partial class SMSWidgets
    {
        public sealed partial class Paragraph
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor and shared across all uses of Kind, so the
                /// Icon getter never reloads the image file.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Paragraph.ico");
                }

                public override string TagName { get { return "SMSWidgets.Paragraph"; } }
                public override string DisplayName { get { return "Paragraph"; } }
                public override Icon Icon { get { return _icon; } }
                /// <summary>
                /// Loading and merging both build a Paragraph from an existing object key.
                /// CreateInstanceInParent instead attaches a new one to the given parent, passing
                /// null as the second constructor argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new Paragraph(key); }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new Paragraph(key); }
                public override AbstractTopLevelWidget CreateInstanceInParent(Interfaces.IParent<AbstractTopLevelWidget> parent) { return new Paragraph(parent, null); }
                public override int HelpId => 5033;
                public override string DocName => "Paragraph";
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.SsScreenTemplates;


                /// <summary>
                /// Yields exactly two descriptor and metadata pairs, custom style first and then
                /// name; these are the only properties this kind exposes.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    }
                }

                /// <summary>
                /// Paragraph declares no runtime properties, and an empty sequence is returned
                /// rather than null.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

                /// <summary>
                /// Reports two child collections in order: metadata, then the nested widgets.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata; // Contains AbstractWidget
                    }
                }
            }
            #endregion // Paragraph


            #region Paragraph


            private class ParagraphScopeCache : AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner back to Paragraph, the type the constructor takes as its
                /// owner; the cast throws if the stored owner is anything else.
                /// </summary>
                private Paragraph Owner { get { return (Paragraph)owner; } }
                public ParagraphScopeCache(Paragraph owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Only delegates to the base class, so a Paragraph's scope holds the same entries
                /// as any top-level widget.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            private class ParagraphScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private Paragraph Owner { get { return (Paragraph)OwnerObject; } }
                /// <summary>
                /// Hands the parent entry, context and owner straight to the base entry and keeps
                /// no state of its own.
                /// </summary>
                public ParagraphScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Paragraph owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion


        }
    }
    #endregion
}
