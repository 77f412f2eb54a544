/*
 * Lists the collections that the inline expression widget exposes through its CollectionsToCopy
 * property: the shared text resources, the non-reference widget metadata and the widget's own
 * value collection. The `new` modifier hides the base class member of the same name.
 */
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model {
    public static partial class SMSWidgets {
        public sealed partial class InlineExpression : AbstractTopLevelWidget, IInlineExpressionWidget, INonReferenceInlineExpressionWidget {
            /// <summary>
            /// Each enumeration runs the iterator again and yields the same three collection
            /// descriptors in a fixed order.
            /// </summary>
            new public static IEnumerable<CollectionMetadata> CollectionsToCopy {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ValueCollectionMetadata;
                }
            }
        }
    }
}
