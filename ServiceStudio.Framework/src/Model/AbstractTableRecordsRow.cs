/*
 * Supplies the scope cache and scope entry types for the abstract table records row, built on the
 * row versions. Neither adds anything. The cache's AddEntries only delegates, and the entry
 * constructor passes its arguments straight to the base, so a records row shows the same scope as
 * any row.
 */
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Abstract Table Records Row

        /// <summary>
        /// This widget is abstract, and defines the structure of:
        /// * Table Records Row (Client Side)
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractTableRecordsRow : AbstractRow, ICompositeWidgetRow
        {
            #region Common to AbstractTableRecordsRow instances

            #endregion

            #region Common to AbstractTableRecordsRow cache
            protected class AbstractTableRecordsRowScopeCache : AbstractRowScopeCache
            {
                /// <summary>
                /// Casts the base owner field to the records row type; any other type there would
                /// make this throw InvalidCastException.
                /// </summary>
                private AbstractTableRecordsRow Owner { get { return (AbstractTableRecordsRow)owner; } }

                public AbstractTableRecordsRowScopeCache(AbstractTableRecordsRow owner) : base(owner)
                {
                }

                /// <summary>
                /// Delegating keeps the row base entries; a subclass overriding this should call it
                /// for the same reason.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractTableRecordsRowScopeEntry : AbstractRowScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to the records row type; an object of another type would make
                /// the cast throw InvalidCastException.
                /// </summary>
                private AbstractTableRecordsRow Owner { get { return (AbstractTableRecordsRow)OwnerObject; } }

                /// <summary>
                /// All three arguments go unchanged to the row entry base, and no extra state is
                /// kept here.
                /// </summary>
                public AbstractTableRecordsRowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTableRecordsRow owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
