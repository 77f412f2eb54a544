/*
 * Defines the kind of the sub-tasks container, a top-level tutorial widget, through two iterator
 * overrides. One lists the container's two collections and the other its single property.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio {
    namespace Model {
        public static partial class TutorialWidgets {
            public sealed partial class SubTasksContainer : AbstractTopLevelWidget {
                public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind> {
                    /// <summary>
                    /// Yields the metadata collection first, then the sub-tasks collection;
                    /// enumeration follows this order each time it runs.
                    /// </summary>
                    override protected IEnumerable<CollectionMetadata> GetCollections() {
                        yield return MetadataCollectionMetadata;
                        yield return SubTasksCollectionMetadata;
                    }

                    /// <summary>
                    /// Declares only the custom-style pair, reached through AbstractWidget. No
                    /// other property is yielded for this kind.
                    /// </summary>
                    protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetDescriptors() {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
}
