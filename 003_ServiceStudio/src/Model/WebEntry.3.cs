using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebEntry :
AbstractNode
    , IObjectWithDescription
    , IObjectWithWritableName
    , BridaNia.Model.UI.Web.IEntry
            {

            #region Kind
            /// <summary>
            /// Auto-generated class that represents the configurations of the <c>WebEntry</c> class.
            /// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                private static readonly Icon _icon;
                /// <summary>
                /// The XML tag name.
                /// </summary>
                public override string TagName
                {
                    get { return "Nodes.WebEntry"; }
                }
                /// <summary>
                /// The visual name.
                /// </summary>
                public override string DisplayName
                {
                    get { return "Entry"; }
                }
                /// <summary>
                /// The visual icon.
                /// </summary>
                public override Icon Icon
                {
                    get { return _icon; }
                }
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Entry.ico".ToIcon();
                }
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebEntry(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebEntry(key);
                }
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new WebEntry(parent, null);
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // An entry may only sit directly in a web flow; any other parent kind is
                    // refused even when the base check passes.
                    return BaseIsAllowedInKind(parentKind)
                        && parentKind == Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance;
                }
                /// <summary>
                /// Zero means no link other than a comment may end at an entry, which keeps it the
                /// start of a flow.
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    get { return 0; }
                }
                public override bool IsShownInESpaceTree
                {
                    get { return true; }
                }
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
                {
                    get { return BridaNia.MetaModel.Enumerations.RuntimeKind.Web; }
                }
                /// <summary>
                /// Each entry is a compilation unit of its own, so changing it affects what gets
                /// compiled on its own.
                /// </summary>
                public override bool IsCompilationUnit
                {
                    get { return true; }
                }
                public override int PropertyHelpId
                {
                    // Help ids point into external help files, so changing them breaks the help
                    // link.
                    get { return 4001; }
                }
                /// <summary>
                /// Identifier in the Structure Reference help file.
                /// </summary>
                public override int HelpId
                {
                    get { return 17066; }
                }
                public override string DocName
                {
                    get { return "Entry"; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.WEB_ENTRY; }
                }
                /// <summary>
                /// The number passed to each descriptor sets its order in the property grid (Name
                /// 2, Description 3, IsDefault 4); X, Y and IsDisabled come from the base node.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create(IsDefaultPropertyDescriptor, IsDefaultPropertyMetadata);
                    }
                }
                /// <summary>
                /// An entry exposes no runtime properties.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield break;
                    }
                }
                /// <summary>
                /// Links come before metadata here; the per-type selectors below return them in a
                /// different order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            #endregion Kind
            /// <summary>
            /// Adds no scope entries beyond those of the base node and only ties the cache to its
            /// WebEntry owner.
            /// </summary>
            private class WebEntryScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                private WebEntry Owner { get { return (WebEntry)owner; } }

                public WebEntryScopeCache(WebEntry owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

            }

            private class WebEntryScopeEntry : AbstractNodeScopeEntry
            {
                private WebEntry Owner { get { return (WebEntry)OwnerObject; } }

                public WebEntryScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebEntry owner)
                    : base(parent, context, owner) { }
            }
            #region Properties
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                                                                                PropertyJournalTypeTag.Text,
                                                                                default(TextJournalData),
                                                                                BridaNia.MetaModel.Enumerations.PropertyType.Browsable,
                                                                                FrameworkResources.Name_PropertyMetadataText,
                                                                                null);
            /// <summary>
            /// A text box that cannot be left empty, with the identifier-required message and a
            /// case-sensitive data type, so names differing only in case stay distinct.
            /// </summary>
            [ICompilablePropertyEditor(typeof(CompilableNotDeletableTextBoxPropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor NamePropertyDescriptor =
                new TextPropertyDescriptor<WebEntry>(
                    "Name",
                    NamePropertyMetadata,
                    FrameworkResources.Name_Text,
                    FrameworkResources.Name_Description,
                    2,
                    o => o.Name,
                    (o, val) => o.SetName(val),
                    Model.Resources.Int_IdentifierRequired_ByProperty,
                    CaseIsImportantDataType.Instance,
                    null
                    );
            public static readonly PropertyMetadata DescriptionPropertyMetadata =
                new PropertyMetadata(PropertyJournalTypeTag.Text, default(TextJournalData), BridaNia.MetaModel.Enumerations.PropertyType.Browsable, FrameworkResources.Description_PropertyMetadataText, null);
            /// <summary>
            /// Stored as long text and edited in a multiline box, so it has no single-line length
            /// limit.
            /// </summary>
            [ICompilablePropertyEditor(typeof(CompilableMultilinePropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor DescriptionPropertyDescriptor =
                new TextPropertyDescriptor<WebEntry>(
                    "Description",
                    DescriptionPropertyMetadata,
                    FrameworkResources.Description_Text,
                    FrameworkResources.Description_Description,
                    3,
                    o => o.Description,
                    (o, val) => o.Description = val,
                    null,
                    DataType.LongText,
                    null);
            public static readonly PropertyMetadata IsDefaultPropertyMetadata =
                new PropertyMetadata(PropertyJournalTypeTag.Boolean, default(BooleanJournalData), BridaNia.MetaModel.Enumerations.PropertyType.Browsable, FrameworkResources.IsDefault_PropertyMetadataText, null);
            [ICompilablePropertyEditor(typeof(CompilableSimpleBooleanPropertyEditor<WebEntry>))]
            public static readonly PropertyDescriptor IsDefaultPropertyDescriptor =
                new BooleanPropertyDescriptor<WebEntry>(
                    "IsDefault",
                    IsDefaultPropertyMetadata,
                    FrameworkResources.IsDefault_Text,
                    FrameworkResources.Entry_IsDefault_Description,
                    4,
                    o => o.IsDefault,
                    (o, val) => o.IsDefault = val,
                    null
                    );
            #endregion Properties

            /// <summary>
            /// Lists the collections that may hold objects of the given type. Asking for
            /// intermediate objects gives metadata and links, asking for objects with metadata
            /// gives only links.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsMetadataForType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else
                {
                    // Any other type gives an empty sequence after this check, which only runs
                    // once the sequence is enumerated.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Like the method above but only for collections directly under the entry, so
            /// intermediate objects map to metadata alone.
            /// </summary>
            public static IEnumerable<CollectionMetadata> DirectCollectionsMetadataForType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Text resources are listed on top of the two child collections.
            /// </summary>
            public static IEnumerable<CollectionMetadata> AllCollectionsMetadata
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
        }
    }
}
