/*
 * Adapts a records-table header row to the BridaNia model API row and widget interfaces and
 * dispatches visitors to it. Metadata, cells and extended properties are exposed by wrapping
 * delegates over the row's own collections, with an identity conversion to the interface element
 * type. Cells are created through the header cell's key-taking constructor, with this row as
 * parent. Parent is narrowed to TableRecords by a cast, and actions and visitors receive this
 * concrete row type.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Model.API;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using System.Collections.Generic;
using System.Linq;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        /// <summary>
        ///
        ///            <div class="alert alert-info">
        ///                Since BridaNia 11, there will be no need for each widget to create lists to put their children.<br/>
        ///                This means that it will not be possible to call methods named addChildWidget or the like. (<i>e.g.</i> <code>myContainer0.AddChildContainer("ChildContainer0");</code> or <code>addChildContainer(myContainer0, name:"ChildContainer0");</code>).<br/>
        ///                Consequently, it will not be possible to access children via methods like getChildWidget (<code>getChildWidget(myContainer0, index:0);</code>).
        ///            </div>
        /// </summary>
        public sealed partial class TableRecordsHeaderRow : AbstractTableRecordsRow, Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow, IRowWidget {

            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Passes a delegate instead of the collection itself, so the wrapper reads
                    // Metadata through it; c => c converts each AbstractMetadata to IMetadata.
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata through ModelFactory with this row as owner, passing null
                // for the second argument and forwarding name and managedBy.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources
            {
                get
                {
                    // Returns an empty sequence rather than null when either TextResources or its
                    // Resources is null.
                    return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API Culture enumeration to a CultureInfo before calling the row's
                // own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            ISequence<ICellWidget> IRowWidget.Cells
            {
                get
                {
                    // Exposes the header cells as ICellWidget through the same delegate wrapping
                    // that Metadata uses.
                    return new SequenceOfModelObjects<ICellWidget, TableRecordsHeaderCell>(() => Cells, c => c);
                }
            }

            ISequence<IExtendedProperty> IRowWidget.ExtendedProperties
            {
                get
                {
                    return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);
                }
            }

            ICellWidget IRowWidget.CreateCell(string name, IKey key)
            {
                // Converts the API key with ToObjectKey and calls the internal key-taking
                // constructor, which runs OnAfterInit under a write lock; the new cell's parent is
                // this row.
                return new TableRecordsHeaderCell((IParent<TableRecordsHeaderCell>) this, AbstractObject.ToObjectKey(key), name);
            }

            IExtendedProperty IRowWidget.CreateExtendedProperty()
            {
                return new ExtendedProperty(this);
            }

            IEnumerable<ICellWidgetSignature> IRowWidgetSignature.Cells
            {
                get
                {
                    // OfType drops both nulls and any cell that does not implement
                    // ICellWidgetSignature.
                    return Cells.OfType<ICellWidgetSignature>();
                }
            }

            IEnumerable<IExtendedPropertySignature> IRowWidgetSignature.ExtendedProperties
            {
                get
                {
                    // Filters extended properties the same way, keeping only
                    // IExtendedPropertySignature instances.
                    return ExtendedProperties.OfType<IExtendedPropertySignature>();
                }
            }

            public sealed override AbstractTableRecordsRowKind AbstractTableRecordsRowKind
            {
                // Returns the shared Instance of the generic kind instead of allocating a new
                // object per call.
                get { return AbstractTableRecordsRowKind<Kind>.Instance; }
            }

            #region clsMethods
            /// <summary>
            /// Hides the base Parent and casts GetParent() to TableRecords; the cast throws
            /// InvalidCastException if the parent is some other type.
            /// </summary>
            public new TableRecords Parent
            {
                get
                {
                    return (TableRecords) base.GetParent();
                }
            }

            public sealed override void Execute (ParentDependentAction action)
            {
                // The action receives the typed TableRecords parent together with this row.
                action.Execute(Parent, this);
            }
            #endregion Methods
            #region DerivedClassVisitorDispatchingImplementation
            /// <summary>
            /// Passing this as the concrete TableRecordsHeaderRow lets the visitor's overload for
            /// this type be chosen at compile time.
            /// </summary>
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
            #endregion
        }
    }
}
