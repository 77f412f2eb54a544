/*
 * Adds the table-records row's scope cache and scope entry, both layered directly on the generic
 * row versions. The cache passes its owning row to the base and adds no entries of its own. The
 * entry forwards parent, context and owner without changes, so name resolution is the same as for
 * a plain row.
 */
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceTableRecordsRow
        public abstract partial class AbstractReferenceTableRecordsRow : AbstractReferenceRow, IAbstractTableRecordsRow
        {
            #region Nested classes
            protected class AbstractReferenceTableRecordsRowScopeCache : AbstractReferenceRowScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to the row type the constructor was given.
                /// </summary>
                private AbstractReferenceTableRecordsRow Owner => (AbstractReferenceTableRecordsRow)owner;

                public AbstractReferenceTableRecordsRowScopeCache(AbstractReferenceTableRecordsRow owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // This override only defers to the base, so the row's scope holds exactly the
                    // entries a plain row would have.
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceTableRecordsRowScopeEntry : AbstractReferenceRowScopeEntry
            {
                private AbstractReferenceTableRecordsRow Owner => (AbstractReferenceTableRecordsRow)OwnerObject;

                public AbstractReferenceTableRecordsRowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceTableRecordsRow owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
