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

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceNRWebWidget, IWebCustomPlaceholderWidget
        {
            #region Kind

            public sealed new partial class Kind : AbstractReferenceNRWebWidgetKind<Kind>
            {
                private static readonly Icon _icon;
                static Kind()
                {
                    // The icon is loaded once per kind type, when the static constructor runs, and
                    // then shared by every instance.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PlaceholderArgument.ico");
                }

                public override string TagName
                {
                    get { return "NRWebWidgets.ReferenceCustomPlaceholderWidget"; }
                }

                public override string DisplayName
                {
                    get { return "CustomPlaceholderWidget"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceCustomPlaceholderWidget(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // This widget is only accepted directly under a ReferenceCustomWidget, and
                    // BaseIsAllowedInKind must also pass.
                    return BaseIsAllowedInKind(parentKind) && parentKind is ReferenceCustomWidget.Kind;
                }

                public override bool AllowedInReactiveEmails
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get
                    {
                        return "Placeholder";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.CustomPlaceholderWidget;
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // No runtime properties are exposed, so the sequence is always empty.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }
            #endregion

            #region ReferenceCustomPlaceholderWidgetScopeCache

            private class ReferenceCustomPlaceholderWidgetScopeCache : AbstractReferenceNRWebWidgetScopeCache
            {
                private new ReferenceCustomPlaceholderWidget Owner
                {
                    get { return (ReferenceCustomPlaceholderWidget)owner; }
                }

                public ReferenceCustomPlaceholderWidgetScopeCache(ReferenceCustomPlaceholderWidget owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// No entries beyond those of the base reference cache are added here.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region ReferenceCustomPlaceholderWidgetScopeEntry

            private class ReferenceCustomPlaceholderWidgetScopeEntry : AbstractReferenceNRWebWidgetScopeEntry
            {
                private new ReferenceCustomPlaceholderWidget Owner
                {
                    get { return (ReferenceCustomPlaceholderWidget)OwnerObject; }
                }

                public ReferenceCustomPlaceholderWidgetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCustomPlaceholderWidget owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion

            #region TemplateName

            private string _templateName = null;

            #endregion

            #region CustomReferenceVersion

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
