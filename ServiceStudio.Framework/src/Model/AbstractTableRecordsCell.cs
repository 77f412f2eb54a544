/*
 * Defines the scope cache and scope entry types for the abstract table records cell, as thin
 * subclasses of the cell-with-column-span versions. The cache adds no entries of its own. The
 * entry passes its parent, context and owner straight to the base constructor, so scope lookups
 * for these cells match those of their base cell. Each type has a private Owner that casts the
 * base owner reference to the records cell type.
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
        #region Abstract Table Records Cell

        /// <summary>
        /// This widget is abstract, and defines the structure of:
        /// * Table Records Cell (Client Side)
        /// </summary>
        /// <seealso cref="WebWidgets"/>
        public abstract partial class AbstractTableRecordsCell : AbstractCellWithColumnSpan, ICompositeWidgetCell, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
            #region Common to AbstractTableRecordsCell instances

            /// <summary>
            ///  The width of the parent container.
            /// </summary>
            protected string _width;

            #endregion

            #region Common to AbstractTableRecordsCell cache
            protected class AbstractTableRecordsCellScopeCache : AbstractCellWithColumnSpanScopeCache
            {
                /// <summary>
                /// Casts the base owner field to the records cell type; if that field held any
                /// other type, the cast would throw InvalidCastException.
                /// </summary>
                private AbstractTableRecordsCell Owner { get { return (AbstractTableRecordsCell)owner; } }

                public AbstractTableRecordsCellScopeCache(AbstractTableRecordsCell owner) : base(owner)
                {
                }

                /// <summary>
                /// This only calls the base, so the cache holds exactly the entries the
                /// cell-with-column-span cache adds; a derived cache that overrides this should
                /// call it to keep them.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractTableRecordsCellScopeEntry : AbstractCellWithColumnSpanScopeEntry
            {
                /// <summary>
                /// This cast goes through OwnerObject and not the cache's owner field, and it
                /// throws InvalidCastException for any other type.
                /// </summary>
                private AbstractTableRecordsCell Owner { get { return (AbstractTableRecordsCell)OwnerObject; } }

                public AbstractTableRecordsCellScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTableRecordsCell owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
        #endregion
    }
}
