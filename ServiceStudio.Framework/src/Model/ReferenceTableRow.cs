/*
 * Models a reference table row: an ordered sequence of ReferenceTableCell children plus a Style
 * string. It exposes both to undo, reflection, validation, visitors, merge and the signature
 * interfaces. Writes to Style and to the Cells field first record an undo change through
 * Undo.Operations.CreateChangeField and only then assign the new value. Style changes also take
 * the write lock and raise a property update. Most lookups keyed by collection index or child type
 * handle Cells themselves and pass everything else to the base class. The type-based lookups can
 * also report ExtendedProperties, and the ChildCollections list also includes TextResources.
 */
namespace ServiceStudio.Model
{
    /// <summary>
    /// Provides methods and properties to manipulate and query the object <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRow"/>. The static methods defined in this class should be used as <see cref="ServiceStudio.Model.WebWidgets.ReferenceTableRow"/>'s static methods.
    /// This class should only be used by Service Studio modules (including Service Studio itself) and this usage is only allowed to extend or customize the behavior of Service Studio.
    /// </summary>
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRow : ServiceStudio.Model.WebWidgets.AbstractReferenceRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRow, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting
        {
            /// <summary>
            /// Cells backing field. It is replaced during loading and through the private Cells
            /// setter.
            /// </summary>
            private ISSSequence<ReferenceTableCell> _cells;
            private string _style;
            /// <summary>
            /// Per-instance cache for Properties. It stays null until first read.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// A null TextResources collection is reported as an empty sequence rather than as
            /// null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { var textResources = TextResources; return textResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
            /// <summary>
            /// The signature's culture enum is converted to a CultureInfo before the call is
            /// delegated.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
            /// <summary>
            /// OfType skips cells that do not implement ICellWidgetSignature instead of throwing,
            /// unlike a Cast.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells { get { return System.Linq.Enumerable.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>(Cells); } }
            /// <summary>
            /// Same filtering for extended properties: items that are not signature types are left
            /// out.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties { get { return System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(this.ExtendedProperties); } }

            #region Properties
            
            /// <summary>Gets a WebWidgets.AbstractReferenceRowKind belonging to the enumeration AbstractReferenceRowKind representing the actual type (Kind) of this ServiceStudio.Model.WebWidgets.ReferenceTableRow object.</summary>
            public sealed override ServiceStudio.Model.WebWidgets.AbstractReferenceRowKind AbstractReferenceRowKind
            {
                get
                {
                    // Every row returns the same Kind singleton, so callers can compare kinds by
                    // reference.
                    return ServiceStudio.Model.WebWidgets.ReferenceTableRow.Kind.Instance;
                }
            }

            /// <summary>
            /// The value is normalized first, so the equality test compares normalized text.
            /// Setting a value that normalizes to the current one takes no lock, records no undo
            /// step and raises no update.
            /// </summary>
            private void SetStyle(string value, ServiceStudio.Model.SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value)
                {
                    // The lock covers the undo record, the assignment and the notification, so
                    // they happen together for other readers.
                    EnterWriteLock();
                    try
                    {
                        // The undo operation is created before the assignment, which lets it
                        // capture the old value through the getter.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        // Listeners are notified while the write lock is still held.
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        // Runs in finally, so the lock is released even if recording or
                        // notification throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>Gets or sets the input String representing the style attribute of this Row.</summary>
            public string Style {
                get
                {
                    return _style;
                }
                set {
                    // Every public assignment goes through SetStyle with PropertyChanged, so it
                    // gets the normalization and the undo record.
                    SetStyle(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>Gets the parent of this object. The parent is always a widget container.</summary>
            public ServiceStudio.Model.WebWidgets.ReferenceTable Parent {
                get {
                    // The explicit cast means a parent of any other type throws
                    // InvalidCastException instead of yielding null.
                    return (ServiceStudio.Model.WebWidgets.ReferenceTable)GetParent();
                }
            }

            #endregion

            #region Execute

            /// <summary>Executes a generic action depending on the parent of this object.</summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands both the parent and this row to the action, so the action can pick its
                // behavior based on the concrete parent.
                action.Execute(Parent, this);
            }

            #endregion
            #region Visitor

            /// <summary>Visitor for hierarchical structures that MUST visit all visitable children.</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
            {
                // Passing this with its concrete static type selects the visitor overload for
                // ReferenceTableRow.
                visitor.Visit(this);
            }

            #region RecursiveVisitor

            /// <summary>Wrapper method for this widget's OnEnter (for RecursiveVisitors)</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                // Same overload selection for the recursive visitor's enter step. The returned
                // VisitorResult is passed back to the traversal.
                return visitor.OnEnter(this);
            }

            /// <summary>Wrapper method for this widget's OnExit (for RecursiveVisitors)</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                // Exit counterpart of the enter step, using the same overload selection.
                visitor.OnExit(this);
            }

#endregion

#endregion

#region Reflexion Methods

#region Properties Related

            /// <summary>Gets an enumerable object over the own properties of this object. The collection may contain the same property more than once.</summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Built on the first read and then reused. Later reads return the same array,
                    // so descriptors added to the base afterwards are not picked up.
                    if(properties==null)
                    {
                        // ToArray materializes the concatenation once: base descriptors first,
                        // followed by the Style descriptor.
                        properties = System.Linq.Enumerable.ToArray(BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                           StylePropertyDescriptor }));
                    }
                    return properties;
                }
            }

            /// <summary>Retrieves a property given its name from the Properties list.</summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Style is matched by name before the base lookup, so this type's descriptor wins
                // for that name.
                if(name==StylePropertyDescriptor.Name)
                   return StylePropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            #endregion

            #region ValidateProperties

            /// <summary>Validates current object properties and delegates further verification to its children.</summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                // The base class validates its properties first. Style's validation then reports
                // through the same addMessage callback.
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion

            #region GetCollectionsThatMayContainChildrenOfType

            /// <summary>Gets the corresponding collection able to contain the specified child type.</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // An iterator, so none of these checks run until the result is enumerated. It
                // lists the collections that may hold descendants of the given type, at any depth.
                // Most types map to Cells alone.
                if(typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects may sit in ExtendedProperties directly or deeper under the
                // cells, so both collections are listed, ExtendedProperties first.
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Reference elements likewise may be in either collection, and both are listed.
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // A type that matches no branch yields nothing. The check is still run for such a
                // type, and it runs only when the enumeration reaches this point.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            #region GetCollectionsThatMayContainChildrenOfTypeDirectly

            /// <summary>Gets the corresponding collection (directly) able to contain the specified child type.</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Direct-children variant with a shorter list than the deep lookup. Types that can
                // only appear nested under a cell, such as IIfWidget, are absent here.
                if(typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Here intermediate objects map only to ExtendedProperties, while the deep lookup
                // above also lists Cells.
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Same fallback check as the deep lookup for unmatched types.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

#endregion

            #region Reference Collections

            /// <summary>Gets a list of ServiceStudio.Model.WebWidgets.ReferenceTableCell contained in Cells already in order, as defined at design-time.</summary>
            public ServiceStudio.Model.ISSSequence<ServiceStudio.Model.WebWidgets.ReferenceTableCell> Cells
            {
                get
                {
                    return _cells;
                }

                // Private, so replacement comes only from within this type. The reference-equality
                // guard skips the undo record when the same sequence is assigned again. No
                // collection update is raised here.
                private set
                {
                    if(!ReferenceEquals(_cells, value))
                    {
                        // The undo record is created before the assignment so that it captures the
                        // old sequence.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }

#endregion

#region Merge

            /// <summary>
            /// The base sequences are merged first, then Cells. The Cells merge is skipped when the
            /// match excludes Cells or when Cells is null. The null test comes before
            /// MergeOrderWith, so the call is never made on a null sequence.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The foreign object is cast to ReferenceTableRow to reach its Cells.
                // MergeOrderWith returning true is taken as a change of order.
                if((!ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, (BridaNia.Model.Implementation.CollectionIndex.Cells))) && (Cells != null) && Cells.MergeOrderWith(((ServiceStudio.Model.WebWidgets.ReferenceTableRow)Match.ForeignObject).Cells))
                {
                    // Only a reordering is reported, as ChildMoved.
                    OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

#endregion

#region ChildrenCollections

            /// <summary>Gets the set of child collections for this element. This set includes those whose metadata is associated to a property, as well as those that are not.</summary>
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                // Yields exactly three collections in a fixed order: text resources, cells, then
                // extended properties.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            #endregion

            #region AcceptsKindInCollection

            /// <summary>Indicates if the given kind is accepted in this collection or not.</summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
            {
                if(collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    // Cells accepts only the ReferenceTableCell kind singleton, and only if that
                    // kind also allows this row as its container.
                    return (childKind == ((ServiceStudio.Model.WebWidgets.AbstractReferenceCellWithColumnAndRowSpanKind<WebWidgets.ReferenceTableCell.Kind>)ServiceStudio.Model.WebWidgets.ReferenceTableCell.Kind.Instance)) && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

#endregion

#region TryGetChildCollection

            /// <summary>Tries to retrieve a child collection from the collection index.</summary>
            protected override ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if(collectionIndex == (BridaNia.Model.Implementation.CollectionIndex.Cells))
                {
                    // Returns the field directly, without a loaded-state check for Cells.
                    return _cells;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            #endregion
#endregion
        }
    }
}
