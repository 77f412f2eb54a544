using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using JetBrains.Annotations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.UserSettings;
using BridaNia.Model.UI;
using System.IO;
using ServiceStudio.Import;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using System.Reflection.Metadata.Ecma335;
using System.Collections.Immutable;

                    {
                        return SoftwareUnitClass.CustomPlaceholderWidget;
                    }
                }


            /// <summary>
            /// The version identifier is re-owned under the ReferenceCustomWidget area key but
            /// keeps its original origin key, so custom placeholders share the custom widget's
            /// version property.
            /// </summary>
            public static Identifier CustomReferenceVersionIdentifier { get { return _identifierProperties.Version.WithOwner(PlatformNRAreaKey.NRWebWidgets_ReferenceCustomWidget, _identifierProperties.Version.OriginKey); } }
            public static PropertyMetadata CustomReferenceVersionMetadata { get; private set; }

            #endregion

            #region ChildWidgets

            /// <summary>
            /// The backing field starts null and is created lazily by Collections.Get or
            /// Collections.Initialize. Code that reads the field directly, as Children does, must
            /// handle null.
            /// </summary>
            [CollectionMetadata(AllowedAsRoot = false)]
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = null;

            /// <summary>
            /// The collection is initialized before the add because the backing field may still be
            /// null. The cast throws if the child is not an AbstractReferenceTopLevelWidget.
            /// </summary>
            public override void Add(AbstractWidget child)
            {
                // Reference CustomWidgets only have child widgets, and no child actions.
                ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);

                // AndCheckResult checks the result of Add in debug builds, which flags an add that
                // was rejected, for example a duplicate.
                DebugExtensions.AndCheckResult(ChildWidgets.Add((AbstractReferenceTopLevelWidget)child));

                // With no parent web widget, the child is only added to this collection and is not
                // registered with any ancestor.
                if (ParentWebWidget != null)
                {
                    ParentWebWidget.AddOrMoveTo(child, this);
                }
            }

            public override ParentWidgetData RemoveChildWidget(AbstractWidget child)
            {
                // The index is captured before removal and used for both the removal and the
                // memento, so that undo reinserts the child at its old position. If the child is
                // absent the index would be -1, and RemoveAt would then fail.
                var indexInParent = ChildWidgets.IndexOf(c => ReferenceEquals(c, child));
                // IteratePendingUndoOperation may run the body more than once. Each pass reapplies
                // the inherited property handling to the child that was removed.
                while (IteratePendingUndoOperation(() => ((C5.IList<AbstractReferenceTopLevelWidget>)ChildWidgets).RemoveAt(indexInParent),
                    Mementos.NewCollectionElementRemovedMemento(this,
                        ChildWidgetsPropertyDescriptor,
                        child,
                        indexInParent).TryMerge(GetMementoIfNotLoading())))
                {
                    InheritanceBasedPropertyMetadata.InheritancePropertyOnParent(child);
                }
                // The last flag tells the caller whether this removal emptied the collection. For
                // example, removing the only child yields index 0 and true.
                return new ParentWidgetData(ChildWidgets, indexInParent, ChildWidgets.Count == 0);
            }

            public new static CollectionMetadata ChildWidgetsCollectionMetadata { get; private set; }

            #endregion

            #region Children

            public override IEnumerable<AbstractObject> Children
            {
                get
                {
                    foreach (var value in base.Children)
                        yield return value;

                    // The private field is read directly so that enumerating the children never
                    // creates the collection. Null entries are skipped, and base children are
                    // yielded first.
                    if (_childWidgets != null)
                        foreach (var value in _childWidgets)
                        {
                            if (value != null)
                                yield return (value).AsAbstractObject;
                        }
                }
            }

            #endregion
        }
    }
}
