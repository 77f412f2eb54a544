/*
 * Supplies the property list of the list-item tutorial widget's kind: the shared custom-style
 * descriptor paired with its metadata.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class TutorialWidgets {
        public sealed partial class ListItem : AbstractTutorialWidget {
            public sealed partial class Kind : AbstractTutorialWidgetKind<Kind> {
                /// <summary>
                /// This is an iterator, so the single pair is produced lazily and again on each
                /// enumeration.
                /// </summary>
                override protected IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetDescriptors() {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }
        }
    }
}
