/*
 * Describes a reference web block instance for the model's merge and relation logic. Its
 * collection metadata lists three collections: text resources, arguments and placeholder
 * arguments. Merge reuses that same list. Merge child end names come from the previous source web
 * block, when one is set. Referenced objects are the inherited ones plus the source web block. The
 * nested Kind passes its inherited property descriptors through unchanged.
 */
#pragma warning disable 1591 // Disable missing comment warnings globally

using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance, ServiceStudio.Model.Interfaces.IReferenceWebBlockInstance
        {
            // Moved from Model.Elements.ezDSL.cs.
            public sealed partial class Kind {
                /// <summary>
                /// Re-yields every base descriptor as is and adds none, so this kind exposes
                /// exactly the inherited property set.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesDescriptors {
                    get {
                        //Component properties
                        foreach (Pair<PropertyDescriptor, PropertyMetadata> propertyDescriptor in base.PropertiesDescriptors) {
                            yield return propertyDescriptor;
                        }
                    }
                }
            }

            /// <summary>
            /// Merge walks the same sequence as CollectionsMetadata, so a collection added there is
            /// merged too, with no separate change here.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> CollectionsMetadataForMerge {
                get {
                    return CollectionsMetadata;
                }
            }

            /// <summary>
            /// Callers get the collections in this order: text resources first, then arguments,
            /// then placeholder arguments.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> CollectionsMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                }
            }


            #region Merge
            protected override IEnumerable<string> ChildEndsNames
            {
                get
                {
                    // With no previous source web block value the sequence is empty; otherwise it
                    // yields exactly one name, that value's PreviousName.
                    if (this.PreviousSourceWebBlockValue != null)
                        yield return this.PreviousSourceWebBlockValue.PreviousName;
                }
            }
            #endregion

            #region Relations
            /// <summary>
            /// Returns an enumeration of the AbstractObjects referenced by this object
            /// </summary>
            public override IEnumerable<AbstractObject> ReferencedObjects()
            {
                foreach (AbstractObject obj in base.ReferencedObjects())
                {
                    yield return obj;
                }
                // The source web block is appended after all base references, and only when the
                // field is non-null, so an unset source adds nothing.
                if (this._sourceWebBlock != null) yield return this._sourceWebBlock.AsAbstractObject;
            }
            #endregion
        }
    }
}
