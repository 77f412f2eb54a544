/*
 * Defines a server-side web widget that stores a template name and an ordered sequence of
 * top-level child widgets. Static getter and setter delegates and the metadata objects let generic
 * undo, merge and serialization code reach these fields. State is created by three constructors
 * (from a parent, from a key, or from an undo reader). It is written by the binary Serialize and
 * the XML save methods, and read back by the XML load methods. Move, remove and collection-update
 * hooks pass index changes of non-grid child widgets to GridLayout, while the property descriptor
 * lists are built lazily and cached in static fields that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, ITopLevelWebWidgetParent
        {
            /// <summary>
            /// Static cache filled on the first read of SpecificPropertyCollection and shared by
            /// every instance; it stays null until then.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created as an empty list inside PropertyCollection and, in this class, never added
            /// to, so it contributes nothing to the combined list.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list, built once under the type lock in PropertyCollection and
            /// then returned unchanged to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Members

            #region TemplateName

            /// <summary>
            /// Instance-free read and write delegates over _templateName, so one static pair serves
            /// every widget.
            /// </summary>
            static Func<CustomPlaceholderWidget, string> _templateNameGetter =
             (obj) => obj._templateName;
            static Action<CustomPlaceholderWidget, string> _templateNameSetter =
                (obj, val) => obj._templateName = val;

            /// <summary>
            /// Metadata key for TemplateName, checked by ShouldSerialize, ShouldSave, GetString,
            /// wasSet and Match.SkipProperty in this class; the new modifier hides a base member of
            /// the same name.
            /// </summary>
            static readonly new PropertyMetadata TemplateNamePropertyMetadata = new PropertyMetadata("TemplateName", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            #endregion TemplateName

            #region ChildWidgets

            /// <summary>
            /// Static read and write delegates over the _childWidgets backing field, shared by all
            /// instances like the template name pair.
            /// </summary>
            private static Func<CustomPlaceholderWidget, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = (obj) => obj._childWidgets;
            private static Action<CustomPlaceholderWidget, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

            /// <summary>
            /// All of the children for this object
            /// </summary>
            internal new static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            #endregion ChildWidgets

            #endregion Members

            #region Constructors

            /// <summary>
            /// Casts the CustomWidget to IParent&lt;CustomPlaceholderWidget&gt; so that both public
            /// parent constructors share a single initialization path.
            /// </summary>
            public CustomPlaceholderWidget(CustomWidget parent) : this((IParent<CustomPlaceholderWidget>)parent)
            {
            }

            /// <summary>
            /// The base class receives the parent's AsAbstractObject view, not the interface
            /// itself.
            /// </summary>
            public CustomPlaceholderWidget(IParent<CustomPlaceholderWidget> parent) : base(parent.AsAbstractObject)
            {
                // The child sequence starts empty rather than null, so ChildWidgets and its Count
                // are usable straight away.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                // OnAfterInit runs under the write lock, and the finally block releases the lock
                // even if OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-based constructor only sets the empty child list; it neither calls
            /// OnAfterInit nor takes the lock.
            /// </summary>
            private CustomPlaceholderWidget(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }

            /// <summary>
            /// Reads the template name first and then the child sequence, the same order in which
            /// Serialize writes them after the base data.
            /// </summary>
            public CustomPlaceholderWidget(IUndoDeserializer reader)
                : base(reader)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out _templateName);
                reader.Read(out _childWidgets);

                // A null sequence from the reader is replaced with an empty one, which keeps
                // _childWidgets non-null after every constructor.
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                }
            }

            #endregion Constructors

            #region Serialization

            /// <summary>
            /// Writes the base data first, then TemplateName, then ChildWidgets; each step is gated
            /// by writer.ShouldSerialize, so the writer may omit either one.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TemplateNamePropertyMetadata)) { writer.Write(_templateName); }

                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) { writer.Write(ChildWidgets); }
            }

            #endregion Serialization

            #region LoadPropertyAttributes

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the backing field directly from the loader, after the base attributes
                // have been loaded.
                _templateName = loader.GetString(TemplateNamePropertyMetadata);
            }

            #endregion LoadPropertyAttributes
            #region SavePropertyAttributes

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // The attribute is written only when the saver reports that this widget's
                // TemplateName should be saved.
                if (saver.ShouldSave(this, TemplateNamePropertyMetadata))
                {
                    saver.AddAttribute(TemplateNamePropertyMetadata, _templateName);
                }
            }

            #endregion SavePropertyAttributes

            #region LoadChildren

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Child widgets are loaded into the CollectionIndex.ChildWidgets slot only after
                // the base children, and only when the loader asks for them.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.ChildWidgets); }
            }

            #endregion LoadChildren

            #region SaveChildren

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // Passes the sequence and its current Count together, so the saver knows how
                    // many children to write.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            #endregion SaveChildren

            #region Other Methods

            #region Accept

            /// <summary>
            /// Visit this widget with an IWidgetVisitor instance
            /// </summary> 
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // Double dispatch: the visitor's overload for CustomPlaceholderWidget is the one
                // that runs.
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // The visitor's OnEnter result is returned unchanged, so the visitor decides how
                // the recursive walk continues.
                return visitor.OnEnter(this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion Accept

            #region OnAfterChildMoved

            /// <summary>
            /// Only children that are IWidget but not IGridChildWidget adjust the grid; for
            /// example, moving such a child from index 2 to index 0 calls
            /// OnAfterChildWidgetMoved(2, 0).
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);

                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }
            #endregion OnAfterChildMoved

            #region InnerOnAfterCollectionUpdate

            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);

                // Uses the same filter as moves: GridLayout learns the old index only for non-grid
                // widget children.
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only updates to the ChildWidgets collection reach OnWidgetCollectionUpdated;
                // other collections stop at the base handling.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }
            #endregion InnerOnAfterCollectionUpdate

            #region Merge
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // A property update for TemplateName is raised only when the merge actually set
                // it.
                if (wasSet(TemplateNamePropertyMetadata)) { OnPropertyUpdate(TemplateNamePropertyMetadata); }
            }

            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The foreign object of the match is cast to this type, so a match against another
                // type throws InvalidCastException.
                var obj = (CustomPlaceholderWidget)Match.ForeignObject;
                // A skipped TemplateName is recorded in skippedProperties; otherwise the foreign
                // value is applied with SetReason.Merge.
                if (Match.SkipProperty(TemplateNamePropertyMetadata)) { skippedProperties.Add(TemplateNamePropertyMetadata); } else { SetTemplateName(obj.TemplateName, SetReason.Merge); }
            }
            #endregion

            #region AsScopeEntry

            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                return new CustomPlaceholderWidgetScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries for this widget are cached in a
            /// CustomPlaceholderWidgetScopeCache bound to this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CustomPlaceholderWidgetScopeCache(this);
            }
            #endregion AsScopeEntry

            #region RefreshState

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);



                // A TemplateName change raises the preview generation of this object (Self) and of
                // every object that refers to it.
                if (wasSet(TemplateNamePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            #endregion

            #region SpecificPropertyCollection


            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built once and then reused; it is read from inside the type lock held by
                    // PropertyCollection.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            TemplateNamePropertyDescriptor
                        };

                        // The children wrapper is appended after TemplateName, so the list is
                        // TemplateName then ChildWidgets before CustomizePropertiesOrder runs.
                        specificProperties.Add(new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets"));
                    }
                    return specificProperties;
                }
            }

            #endregion SpecificPropertyCollection
            #region PropertyCollection

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the first build of the static list
                    // across every instance and thread.
                    lock (typeof(CustomPlaceholderWidget))
                    {
                        if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor>(); }

                        //Recalc if needed
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited entries come first, then the specific ones;
                            // CustomizePropertiesOrder may then rearrange the combined list in
                            // place.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion PropertyCollection
            #endregion Other Methods

            #region Properties

            #region TemplateName

            /// <summary>
            /// The descriptor reads and writes through the public TemplateName property and reports
            /// TemplateNamePropertyMetadata for every object.
            /// </summary>
            static PropertyDescriptors.StringPropertyDescriptor<CustomPlaceholderWidget> TemplateNamePropertyDescriptor =
                new PropertyDescriptors.StringPropertyDescriptor<CustomPlaceholderWidget>(
                    new PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Text,
                        "TemplateName",
                        "TemplateName",
                        null, //Description
                        null,
                        false, false, false, false, false, false, false, obj => null,
                        null), o => TemplateNamePropertyMetadata, (obj) => obj.TemplateName, (obj,val) => obj.TemplateName = val, false);
            #endregion TemplateName

            #endregion Properties
        }
    }
}
