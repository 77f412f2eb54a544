using System.Collections.Generic;
using System.Collections.Immutable;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.ExpressionParser;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using BridaNia.SOAP.Introspection;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class If : AbstractTopLevelWidget, IIfWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<If.Kind>, IBuiltinWidgetKind {
            }
        }

        public sealed partial class IfBranch : AbstractNRWebWidget, IIfBranchWidget {
            public sealed partial class Kind : AbstractNRWebWidgetKind<IfBranch.Kind>, IBuiltinWidgetKind {
                /// <summary>
                /// A branch holds metadata and child widgets. Nothing is declared here for extended
                /// properties or events, unlike the placeholder.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }
        }

        public sealed partial class Placeholder : AbstractTopLevelWidget, IClientPlaceholderWidget {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Placeholder.Kind>, IBuiltinWidgetKind {
                /// <summary>
                /// Besides the metadata and child widget collections that a branch also has, a
                /// placeholder holds extended properties and extended events.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionsMetadata {
                    get {
                        yield return MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return ExtendedEventsCollectionMetadata;
                    }
                }
            }
        }
    }
}
