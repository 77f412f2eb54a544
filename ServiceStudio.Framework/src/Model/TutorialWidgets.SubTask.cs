/*
 * Tells the model which child collections a sub-task tutorial widget carries. Its kind yields five
 * collection metadata entries in a fixed order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class TutorialWidgets {
        public sealed partial class SubTask : AbstractTutorialWidget, IReferedInScope, IReferedByName, IObjectWithPreparation, IObjectWithTaskValidations, IObjectWithWritableName {
            public sealed partial class Kind : AbstractTutorialWidgetKind<Kind> {
                /// <summary>
                /// Consumers get the collections in this order: metadata, local variables,
                /// preparation, task validations, then child widgets. The iterator runs again on
                /// each enumeration, so the method keeps no cached list.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollections() {
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return TaskValidationsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
            }
        }
    }
}
