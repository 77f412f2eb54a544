using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class ScriptNodes {

        public sealed partial class Pointer : ScriptNodes.AbstractPointer {

            #region Kind

            /// <summary>
            /// Kind metadata for a pointer step. It derives from AbstractPointerKind, so Label and
            /// the Metadata collection are taken from AbstractPointer, while the rest are Pointer's
            /// own properties.
            /// </summary>
            public sealed partial class Kind : ScriptNodes.AbstractPointerKind<Kind> {
                internal override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OriginalPropertiesMetadata {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Label belongs to AbstractPointer and comes before every Pointer-specific
                        // property.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.AbstractPointer.LabelPropertyDescriptor, ScriptNodes.AbstractPointer.LabelPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.TargetPropertyDescriptor, ScriptNodes.Pointer.TargetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.LocationPropertyDescriptor, ScriptNodes.Pointer.LocationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.TextPositionPropertyDescriptor, ScriptNodes.Pointer.TextPositionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.FolderNamePropertyDescriptor, ScriptNodes.Pointer.FolderNamePropertyMetadata);
                        // TargetX and TargetY are separate properties from the node's own X and Y,
                        // which come from AbstractNode at the top of the list.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.TargetXPropertyDescriptor, ScriptNodes.Pointer.TargetXPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.TargetYPropertyDescriptor, ScriptNodes.Pointer.TargetYPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.CustomObjectKindNamePropertyDescriptor, ScriptNodes.Pointer.CustomObjectKindNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.PropertyValuePropertyDescriptor, ScriptNodes.Pointer.PropertyValuePropertyMetadata);
                        // ShowAt and HideAt are the last two properties in the sequence.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.ShowAtPropertyDescriptor, ScriptNodes.Pointer.ShowAtPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ScriptNodes.Pointer.HideAtPropertyDescriptor, ScriptNodes.Pointer.HideAtPropertyMetadata);
                    }
                }
                /// <summary>
                /// Links first, then the metadata collection declared on AbstractPointer rather
                /// than on Pointer.
                /// </summary>
                internal override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.AbstractPointer.MetadataCollectionMetadata;
                    }
                }
            }

            #endregion
        }
    }
}
