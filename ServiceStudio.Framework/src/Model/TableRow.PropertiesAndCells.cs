/*
 * Defines a table row widget that owns a Name, a Style and an ordered Cells collection. It also
 * builds the static metadata and property descriptors that serialization, merge, refresh and the
 * property editor use to find those members. The public constructors install an empty cell
 * sequence, then set the name and run OnAfterInit inside a write lock. Binary undo data, XML
 * attributes and XML children are written and read through separate paths, each gated per property
 * or collection by the serializer. The row reaches its table through Parent, and AddCell and
 * CreateInitialCells create TableCell children with this row as their parent.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;

#region Standard region.

    public static partial class WebWidgets
    {
        public sealed partial class TableRow : WebWidgets.AbstractRow,
            global::BridaNia.Model.UI.IWidget,
            global::BridaNia.Model.IObject,
            global::BridaNia.Model.IObjectSignature,
            global::BridaNia.Model.UI.IWidgetSignature,
            global::BridaNia.Model.UI.Web.Widgets.IWebWidget,
            global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            global::BridaNia.Model.UI.Web.Widgets.IRowWidget,
            global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature,
            global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget,
            global::ServiceStudio.Model.Interfaces.IReferableWidget,
            global::ServiceStudio.Model.Interfaces.IReferedByName,
            global::ServiceStudio.Model.Interfaces.IObject,
            global::ServiceStudio.Undo.ITrackableObject,
            global::ServiceStudio.Serialization.ISSSerializable,
            global::ServiceStudio.WeakReferences.IObjectWithIdentifier,
            global::ServiceStudio.Serialization.IXmlSerializable,
            global::ServiceStudio.Commands.ICommandTarget,
            global::ServiceStudio.Import.IImportTarget,
            global::ServiceStudio.CopyPaste.IPasteTarget,
            global::ServiceStudio.DragDrop.IDropTarget,
            global::ServiceStudio.DragDrop.IDraggableObject,
            global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            global::ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            global::ServiceStudio.Model.Interfaces.IWidget,
            global::ServiceStudio.Model.Interfaces.IContentObject,
            global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRow,
            global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow,
            global::ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            global::ServiceStudio.Model.HtmlModel.IHtmlElement,
            global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            global::ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            global::ServiceStudio.Model.Interfaces.IServerWidget,
            global::ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            global::ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {
            // Getter and setter pairs that read and write the backing fields directly, bypassing
            // SetName and the Style setter; compare Text.SetName, which passes such a pair to
            // Operations.CreateChangeField.
            private static readonly Func<TableRow, string> _nameGetter;
            private static readonly Func<TableRow, string> _styleGetter;
            private static readonly Func<TableRow, ISSSequence<TableCell>> _cellsGetter;
            // Assigned in the static constructor below.
            internal static readonly CollectionMetadata CellsCollectionMetadata;
            private static readonly Action<TableRow, string> _nameSetter;
            private static readonly Action<TableRow, string> _styleSetter;
            private static readonly Action<TableRow, ISSSequence<TableCell>> _cellsSetter;
            // Metadata keys that Serialize, the XML save and load methods, merge and refresh pass
            // to their writers and wasSet callbacks.
            // InvalidateDependentsOnPropertyOrCollectionChange compares against these by
            // reference, so each must stay a single static instance.
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly NamePropertyDescriptor<TableRow> NamePropertyDescriptor;
            public static readonly StylePropertyDescriptor<TableRow> StylePropertyDescriptor;
            // Lazily built descriptor lists shared by every TableRow, because they are static
            // rather than per instance.
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            // Runs once per type before any row exists, so every descriptor and metadata field is
            // set before the first constructor or serializer touches them.
            static TableRow()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => obj._style = val;

                // Name metadata with key and label "Name" and an empty-string default; the
                // remaining positional flags are passed through as they stand.
                NamePropertyMetadata = new PropertyMetadata(
                    "Name",
                    "Name",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    null);

                // Style metadata with key and label "Style" and an empty-string default; its
                // positional flags differ from Name's, so the two properties must not be assumed
                // to behave alike.
                StylePropertyMetadata = new PropertyMetadata(
                    "Style",
                    "Style",
                    false,
                    string.Empty,
                    true,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    null);

                _cellsGetter = obj => obj._cells;
                _cellsSetter = (obj, val) => obj._cells = val;
                // Uses CollectionIndex.Cells, the same index that InnerLoadChildren and the
                // ChildrenWrapperPropertyDescriptor in SpecificPropertyCollection use. It declares
                // TableCell.Kind as the child kind, so the three stay tied to one collection slot.
                CellsCollectionMetadata = new CollectionMetadata(
                    (BridaNia.Model.Implementation.CollectionIndex.Cells),
                    "Cells",
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    null,
                    "All",
                    false,
                    typeof(WebWidgets.TableCell.Kind),
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false);

                // Editor-facing Name descriptor of type ReferenceName. Its setter calls SetName,
                // so edits made in the property grid take the same path as the constructors.
                NamePropertyDescriptor = new NamePropertyDescriptor<Model.WebWidgets.TableRow>(
                    new PropertyDescriptorInfo(
                        global::BridaNia.MetaModel.Enumerations.PropertyType.ReferenceName,
                        "Name",
                        "Name",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        obj => null,
                        null
                    ),
                    o => NamePropertyMetadata,
                    o => o.Name,
                    (o, val) => o.SetName(val));

                // Editor-facing Style descriptor, shown with the label "Style Classes"; its setter
                // goes through the Style property, not the raw _style field.
                StylePropertyDescriptor = new StylePropertyDescriptor<Model.WebWidgets.TableRow>(
                    new PropertyDescriptorInfo(
                        global::BridaNia.MetaModel.Enumerations.PropertyType.Style,
                        "Style",
                        "Style Classes",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        true,
                        false,
                        obj => null,
                        null
                    ),
                    o => StylePropertyMetadata,
                    o => o.Style,
                    (o, val) => o.Style = val);

            }
            /// <summary>
            /// Creates a new instance of this element.
            /// </summary>
            /// <param name="parent">New element's parent.</param>
            /// <param name="name">New element's name.</param>
            public TableRow(Model.WebWidgets.Table parent, string name)
                : this(
                    (IParent<Model.WebWidgets.TableRow>)parent,
                    name
                ) { }

            /// <summary>
            /// The general constructor the typed one forwards to: the row starts with no cells and
            /// takes the given name.
            /// </summary>
            public TableRow(IParent<Model.WebWidgets.TableRow> parent, string name)
                : base(parent.AsAbstractObject)
            {
                // Cells is set before the lock is taken, so SetName and OnAfterInit never see a
                // null Cells sequence.
                _cells = Collections.EmptySequence<Model.WebWidgets.TableCell>();
                // The lock covers both the naming and the init hook. The finally releases it even
                // when SetName or OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    // The name is assigned before OnAfterInit, so init logic already sees the
                    // row's final name.
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            // Same sequence as the public constructor, but the base receives an explicit ObjectKey
            // instead of creating one.
            [ModelAPIConstructor]
            internal TableRow(IParent<Model.WebWidgets.TableRow> parent, ObjectKey key, string name)
                : base(parent.AsAbstractObject, key)
            {
                _cells = Collections.EmptySequence<Model.WebWidgets.TableCell>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // A bare key-only instance: it gets no name, no write lock and no OnAfterInit call;
            // only the cell sequence is initialized.
            private TableRow(ObjectKey key)
                : base(key)
            {
                _cells = Collections.EmptySequence<Model.WebWidgets.TableCell>();
            }

            // Rebuilds a row from undo data by reading name, style and cells in the order
            // Serialize writes them.
            public TableRow(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _cells = Collections.EmptySequence<Model.WebWidgets.TableCell>();
                reader.Read(out _name);
                reader.Read(out _style);
                reader.Read(out _cells);
                // A null cell sequence read from the stream is replaced by an empty one, so Cells
                // is never null after construction.
                if (_cells == null) _cells = Collections.EmptySequence<Model.WebWidgets.TableCell>();
            }

            // Writes the base state first, then name, style and cells in that fixed order. Each
            // item is written only when the writer's ShouldSerialize accepts its metadata.
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                    writer.Write(_style);
                if (writer.ShouldSerialize(CellsCollectionMetadata))
                    writer.Write(Cells);
            }

            // Both attributes are read and assigned straight to the backing fields, without going
            // through SetName or the Style setter.
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
            }

            // Each attribute is emitted only when saver.ShouldSave approves it for this row.
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, StylePropertyMetadata))
                    saver.AddAttribute(StylePropertyMetadata, _style);
            }

            // Cells are loaded into the CollectionIndex.Cells slot only when the loader accepts
            // CellsCollectionMetadata.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(CellsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Cells);
            }

            // The current cell count is passed together with the sequence when the children are
            // saved.
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, CellsCollectionMetadata))
                    saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
            }

            /// <summary>
            /// Applies the <see cref="WidgetVisitor"/> visitor. Concrete classes implement this method
            /// by calling the right overload of <i>visitor.Visit()</i>, making it possible to
            /// execute class specific code without knowing the exact type of the visited element
            /// (i.e., type dispatching).
            /// </summary>
            /// <param name="visitor">The visitor.</param>
            [DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            // Hooks for the recursive visitor: entering returns the visitor's decision for this
            // row, and exiting notifies it once the row is finished.
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Classes that contains one or more widgets that may be referenced by other objects
            /// of the model, must return all CSS classes related with these widgets.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    // Style is split on single spaces; for example, a Style of "odd highlight"
                    // yields the two class names "odd" and "highlight".
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }

            // Only updates to the Cells collection raise OnWidgetCollectionUpdated; other
            // collections get the base handling alone.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == CellsCollectionMetadata)
                    this.OnWidgetCollectionUpdated(reason);
            }

            // After a merge, an update event is raised for each of Name and Style that the wasSet
            // callback reports as changed.
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(StylePropertyMetadata))
                    OnPropertyUpdate(StylePropertyMetadata);
            }

            // Match.ForeignObject is cast to TableRow, so a foreign object of another type throws
            // InvalidCastException. Each property the match skips goes into skippedProperties for
            // the caller; the others are copied with SetReason.Merge.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                Model.WebWidgets.TableRow otherObj = (Model.WebWidgets.TableRow)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                    SetName(otherObj.Name, SetReason.Merge);
                if (Match.SkipProperty(StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    SetStyle(otherObj.Style, SetReason.Merge);
            }
#endregion

            // A row whose Name is empty is left out of scope, whatever the context or the property
            // being edited.
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return Name.IsEmpty();
            }

            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // Named rows enter the scope through a TableRowScopeEntry that keeps the parent
                // entry and the context.
                return new TableRowScopeEntry(parent, context, this);
            }

            protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TableRowScopeCache(this);
            }

            // Only a Style change bumps the preview generation, both for this row itself and for
            // objects that refer to it; Name changes do not.
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(StylePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }


            #region Interface Implementations


            #region IObjectWithWritableName Members

            // Rows may stay unnamed; such rows are simply excluded from scope by
            // InnerExcludeFromScope.
            bool IObjectWithWritableName.NameIsOptional
            {
                get { return true; }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get { return NamePropertyDescriptor; }
            }
            #endregion

            // Built on first access and then reused, in the order Name, Style, Cells.
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            StylePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells"),
                        };
                    }
                    return specificProperties;
                }
            }

            // The lock on the type object keeps concurrent callers from building the shared list
            // twice.
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(WebWidgets.TableRow))
                    {
                        // When inheritedProperties has not been assigned, it is created empty, so
                        // the combined list then holds only the specific descriptors.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // CustomizePropertiesOrder runs once, before caching; later calls
                            // return the already ordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }


            #region IWebWidget Members

            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }
            #endregion

            #endregion

            // On a Name change, every AjaxRefresh node that refers to this row as its
            // WidgetOrWebBlock has its self-verify cache invalidated, so it verifies again against
            // the new name.
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                    ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
            }

            public override AbstractTable GetParentTable()
            {
                return Parent;
            }

            // Looks the row up in its parent's Rows sequence on each call, so the cost grows with
            // the number of rows.
            public override int IndexInTableRowsCollection
            {
                get
                {
                    return Parent.Rows.IndexOf(this);
                }
            }

            // Creates an unnamed cell with this row as its parent and returns it as an
            // AbstractCell.
            public override AbstractCell AddCell()
            {
                return new TableCell(this, null);
            }

            public override IEnumerable<AbstractCell> AllCells
            {
                get
                {
                    return Cells.Cast<AbstractCell>();
                }
            }

            // Creates exactly one unnamed cell. The instance is not kept here, so it reaches Cells
            // only through what the TableCell constructor does with its parent.
            public override void CreateInitialCells()
            {
                new TableCell(this, null);
            }
        }
    }
}
