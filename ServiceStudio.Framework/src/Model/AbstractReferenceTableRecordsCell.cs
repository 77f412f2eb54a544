/*
 * Defines the scope cache and scope entry for the abstract table-records cell, each a thin
 * subclass of the column-span cell's counterpart. The cache hands its owning cell to the base
 * constructor and adds nothing to the inherited entries. The entry passes parent, context and
 * owner straight through, so scope lookups for this cell behave as they do for a column-span cell.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractReferenceTableRecordsCell
        public abstract partial class AbstractReferenceTableRecordsCell : AbstractReferenceCellWithColumnSpan, IAbstractTableRecordsCell
        {
            #region Nested classes
            protected class AbstractReferenceTableRecordsCellScopeCache : AbstractReferenceCellWithColumnSpanScopeCache
            {
                /// <summary>
                /// Gives a typed view of the base owner field; the cast holds as long as the base
                /// keeps the cell given to the constructor.
                /// </summary>
                private AbstractReferenceTableRecordsCell Owner => (AbstractReferenceTableRecordsCell)owner;

                public AbstractReferenceTableRecordsCellScopeCache(AbstractReferenceTableRecordsCell owner)
                    : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    // Keeping the base call preserves every inherited entry; removing it would
                    // leave this cell's scope without them.
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceTableRecordsCellScopeEntry : AbstractReferenceCellWithColumnSpanScopeEntry
            {
                private AbstractReferenceTableRecordsCell Owner => (AbstractReferenceTableRecordsCell)OwnerObject;

                public AbstractReferenceTableRecordsCellScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceTableRecordsCell owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
