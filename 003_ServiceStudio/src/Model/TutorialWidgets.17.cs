using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public static partial class TutorialWidgets
    {
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class Text : AbstractTopLevelWidget
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractTopLevelWidgetKind<Text.Kind>
            {
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> DeclaredProperties
                {
                    get
                    {
                        // Text declares only the custom style property and no child collections,
                        // so it cannot hold child widgets.
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class ToolTipContainer : AbstractContainer
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractContainerKind<ToolTipContainer.Kind>
            {
                /// <summary>
                /// DeleteThrough means deleting the tooltip container also deletes the children in
                /// both collections below.
                /// </summary>
                [ChildRelationship(MetadataDescriptor.DefaultCardinality, DeleteThrough = true)]
                public override IEnumerable<CollectionMetadata> CollectionChildren
                {
                    get
                    {
                        // The metadata collection comes before the child widgets collection, and
                        // the yield order is the order the collections are listed.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> DeclaredProperties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);

                        // The tooltip property comes after custom style. Keep this order if
                        // anything depends on the order properties are declared.
                        yield return Pair.Create(ToolTipContainer.ToolTipPropertyDescriptor, ToolTipContainer.ToolTipPropertyMetadata);
                    }
                }  
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        public sealed partial class TutorialLink : AbstractLink
        {
            [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
            public new sealed partial class Kind : AbstractLinkKind<TutorialLink.Kind>
            {
                /// <summary>
                /// Only the metadata collection is declared, so a tutorial link holds no child
                /// widgets, and deleting it deletes its metadata.
                /// </summary>
                [ChildRelationship(MetadataDescriptor.DefaultCardinality, DeleteThrough = true)]
                public override IEnumerable<CollectionMetadata> CollectionChildren
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> DeclaredProperties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);

                        yield return Pair.Create(AbstractLink.ValuePropertyDescriptor, AbstractLink.ValuePropertyMetadata);

                        // The tutorial property is added on top of the value property inherited
                        // from the link base.
                        yield return Pair.Create(TutorialWidgets.TutorialLink.TutorialPropertyDescriptor, TutorialWidgets.TutorialLink.TutorialPropertyMetadata);
                    }
                }
            }
        }
    }
}
