/*
 * Provides, for five tutorial widget kinds, static listings of collection metadata and of property
 * descriptor and metadata pairs. Each listing is a C# iterator, so nothing is produced until a
 * caller enumerates it. Every enumeration runs the block again from the top and reads the static
 * fields as they are at that moment. Every CollectionMetadata listing here starts with the
 * collection metadata shared through AbstractNonReferenceWidget. Every PropertyMetadata listing
 * shown starts with the custom style pair from AbstractWidget, followed by entries the widget
 * class defines itself. If and IfBranch then add one collection entry of their own after the
 * shared one.
 */
using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.RuntimeCommon;

using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Commands;

using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio;
using ServiceStudio.Undo;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        #region HighlightSequence Widget
        public sealed partial class HighlightContainer : TutorialWidgets.AbstractContainer, ServiceStudio.Model.Interfaces.IContainerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature
        {
            public sealed partial class Kind : AbstractContainerKind<HighlightContainer.Kind>
            {
                #region TutorialWidgets.HighlightContainer.Kind Metadata
                /// <summary>
                /// Lists the collections of the highlight container kind; enumerating it yields
                /// exactly one item, the shared metadata collection.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionMetadata
                {
                    get
                    {
                        // The static field is read only when enumeration reaches this step. If it
                        // were still unset then, the iterator would yield null, because nothing
                        // here checks it.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // Ends the sequence explicitly. Any yield placed after this line would be
                        // unreachable, so new entries belong above it.
                        yield break;
                    }
                }
                /// <summary>
                /// Yields six pairs in a fixed order: custom style, Target, ToolTip, Location,
                /// TextPosition, FolderName. The sequence order is the yield order, so moving a
                /// line changes the position at which a consumer meets that property.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadata
                {
                    get
                    {
                        // The same two AbstractWidget static fields feed the first pair of every
                        // PropertyMetadata listing in this class. Editing that descriptor or
                        // metadata therefore touches all of these kinds at once.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // The explicit type arguments make each pair a Pair<PropertyDescriptor,
                        // PropertyMetadata>, matching the sequence's element type. Generic classes
                        // are not variant, so a pair inferred from more specific field types would
                        // not convert.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.HighlightContainer.TargetPropertyDescriptor, TutorialWidgets.HighlightContainer.TargetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.HighlightContainer.ToolTipPropertyDescriptor, TutorialWidgets.HighlightContainer.ToolTipPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.HighlightContainer.LocationPropertyDescriptor, TutorialWidgets.HighlightContainer.LocationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.HighlightContainer.TextPositionPropertyDescriptor, TutorialWidgets.HighlightContainer.TextPositionPropertyMetadata);
                        // FolderName is the last pair; the enumeration stops after it at the yield
                        // break.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.HighlightContainer.FolderNamePropertyDescriptor, TutorialWidgets.HighlightContainer.FolderNamePropertyMetadata);
                        yield break;
                    }
                }
                #endregion
            }
        }
        #endregion
        #region Icon Widget
        public sealed partial class Icon : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Icon.Kind>
            {
                #region TutorialWidgets.Icon.Kind Metadata
                /// <summary>
                /// The icon kind exposes one collection, the shared metadata collection, so
                /// enumerating yields a single item.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionMetadata
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield break;
                    }
                }
                /// <summary>
                /// Yields three pairs, custom style, Source and CustomLabel, each built afresh from
                /// the static fields on every enumeration.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadata
                {
                    get
                    {
                        // Shared custom style pair, in the same first position as in the other
                        // PropertyMetadata listings.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Icon.SourcePropertyDescriptor, TutorialWidgets.Icon.SourcePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Icon.CustomLabelPropertyDescriptor, TutorialWidgets.Icon.CustomLabelPropertyMetadata);
                        yield break;
                    }
                }
                #endregion
            }
        }
        #endregion
        #region If Widget
        public sealed partial class If : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IIfWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<If.Kind>
            {
                #region TutorialWidgets.If.Kind Metadata
                /// <summary>
                /// Yields two entries in order: the shared metadata collection at index 0, then the
                /// If widget's Branches collection at index 1. Counting the sequence gives 2.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionMetadata
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // Placed after the shared entry, which keeps that entry at index 0, as in
                        // every other CollectionMetadata listing here.
                        yield return TutorialWidgets.If.BranchesCollectionMetadata;
                        yield break;
                    }
                }
                /// <summary>
                /// Yields three pairs: custom style, Condition and DesignMode. Like the other
                /// listings, it rebuilds each pair from the current static fields every time it is
                /// enumerated.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadata
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.If.ConditionPropertyDescriptor, TutorialWidgets.If.ConditionPropertyMetadata);
                        // The If class also declares IWidgetWithDesignMode. Among the listings
                        // here, only this one includes a DesignMode pair.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.If.DesignModePropertyDescriptor, TutorialWidgets.If.DesignModePropertyMetadata);
                        yield break;
                    }
                }
                #endregion
            }
        }
        #endregion
        #region IfBranch Widget
        public sealed partial class IfBranch : AbstractTutorialWidget, ServiceStudio.Model.Interfaces.ITopLevelTutorialWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IIfBranchWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IExpandableWidget
        {
            public sealed partial class Kind : AbstractTutorialWidgetKind<IfBranch.Kind>
            {
                #region TutorialWidgets.IfBranch.Kind Metadata
                /// <summary>
                /// Yields two entries: the shared metadata collection, then the branch's
                /// ChildWidgets collection. The order matches the If kind, with the shared entry
                /// first.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionMetadata
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // ChildWidgets is the second and last collection entry for a branch.
                        yield return TutorialWidgets.IfBranch.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                }
                /// <summary>
                /// Yields a single pair, the shared custom style one; a branch lists no properties
                /// of its own here.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadata
                {
                    get
                    {
                        // Same AbstractWidget fields as the first pair of the other kinds, so a
                        // change to them reaches branches too.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield break;
                    }
                }
                #endregion
            }
        }
        #endregion
        #region Image Widget
        public sealed partial class Image : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Image.Kind>
            {
                #region TutorialWidgets.Image.Kind Metadata
                /// <summary>
                /// The image kind exposes one collection, the shared metadata collection, so
                /// enumerating yields a single item.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionMetadata
                {
                    get
                    {
                        // Read lazily from AbstractNonReferenceWidget at enumeration time, like
                        // the matching step in every other kind here.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield break;
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
