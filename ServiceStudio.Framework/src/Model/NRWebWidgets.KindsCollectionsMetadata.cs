/*
 * Declares, for the If branch and Placeholder widget kinds, which model collections their
 * instances carry, and gives Placeholder two helpers for its style and its arguments. Each
 * CollectionsMetadata getter is an iterator, so the sequence is rebuilt lazily on every
 * enumeration, and consumers see the collections in yield order. LoadStyle pulls the stored style
 * string from a loader. InvalidateArguments walks the placeholder's arguments and bumps each one's
 * preview generation with the given change type.
 */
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
                /// A branch carries only the shared metadata collection and its child widgets, in
                /// that order; it declares no extended properties or events.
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
                /// Placeholder yields the same first two collections as a branch, then its extended
                /// properties and extended events, four in all, in this order.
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

            // moved from NRWebWidgets.Placeholder.CollectionsForType.cs: LoadStyle(SerializationLoader) and InvalidateArguments(AbstractChangeTracker.ChangeType)
            // of another design (SerializationLoader, AbstractChangeTracker and a PlaceholderArguments collection are declared
            // nowhere); nothing calls them
            #region StyleProperty

            private void LoadStyle(SerializationLoader loader)
            {
                // The string stored under the style metadata is handed to SetStyle, which owns any
                // parsing and change handling of the style.
                SetStyle(loader.GetString(StylePropertyMetadata));
            }
            #endregion

            #region PlaceholderArguments
            private void InvalidateArguments(AbstractChangeTracker.ChangeType changeType)
            {
                // Arguments that do not implement IPlaceholderArgumentWidget are skipped. Because
                // the is test runs before the as cast, no null reaches the loop body, and each
                // kept argument is then treated as an IContentObject so its preview generation can
                // be raised.
                foreach (var placeholderArgument in from argument in PlaceholderArguments
                                                    where argument is IPlaceholderArgumentWidget
                                                    select argument as IPlaceholderArgumentWidget)
                {
                    ((IContentObject)placeholderArgument).IncreasePreviewGeneration(changeType);
                }
            }
            #endregion
        }
    }
}
