/*
 * Presents a table editor view that reports desired row and column counts and records them in Rows
 * and Columns. When editing an existing table under a repeat id, it also reshapes the table to
 * match. The reshape runs as a single command keyed by that repeat id and afterwards asserts that
 * the undo count did not change. Undo and redo shortcut keys are stopped here instead of reaching
 * parent presenters.
 */
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Undo;
using ServiceStudio.View;
using System;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public sealed class TableEditorPresenter : AbstractEditorPresenter, ITableEditorPresenter
    {
        private readonly Table table;
        private Guid? commandRepeatId;
        public int Columns { get; private set; }
        public int Rows { get; private set; }

        public TableEditorPresenter(string id, IPresenter parentPresenter, ITableEditorView view, Table table = null, Guid? commandRepeatId = null)
            : base(id, parentPresenter, MergeContext.None, view)
        {
            this.table = table;
            this.commandRepeatId = commandRepeatId;

            view.TableInfoChanged += View_TableInfoChanged;
            // Subscribed before Load so changes reported while the view loads are already handled.
            view.Load();
        }

        public override TextSelection TextSelection
        {
            get => null;
            set
            { }
        }

        private IEnumerable<AbstractCell> FirstRowCells()
        {
            // Yields only the first cell of the first row; every delete and insert below is
            // applied relative to that cell.
            return table.Rows.First().Cells.First().ToEnumerable<AbstractCell>();
        }

        private void UpdateTableInfoValue(TableEditorInfo info)
        {
            //We only need to execute a command when we are editing an existing table
            int undoCount = UndoManager.GetUndoCount(Aggregator);
            UndoManager.CancelCommandReopeningExpirationTime(Aggregator);
            Command.Execute(GetPresenterContext(), Resources.Command_TableInfoUpdate, () =>
            {
                double desiredRowCount = info.rows;
                double desiredColumnCount = info.columns;

                int rowCount = table.RowCount;
                int columnCount = table.ColumnCount;

                // Delete rows
                if (rowCount > desiredRowCount)
                {
                    // Example: reshaping 3 rows and 2 columns to 2 rows and 4 columns deletes one
                    // row here, skips column deletion, then inserts two columns.
                    for (int i = 0; i < (rowCount - desiredRowCount); i++)
                    {
                        table.TableOperations.DeleteRow(FirstRowCells());
                    }
                }

                // Delete columns
                if (columnCount > desiredColumnCount)
                {
                    for (int i = 0; i < (columnCount - desiredColumnCount); i++)
                    {
                        table.TableOperations.DeleteColumn(FirstRowCells());
                    }
                }

                // Taken after the deletions so insertions anchor on a cell that still exists; the
                // same cell is reused for every insert.
                IEnumerable<AbstractCell> cells = FirstRowCells();

                // Insert rows
                if (rowCount < desiredRowCount)
                {
                    for (int i = 0; i < desiredRowCount - rowCount; i++)
                    {
                        table.TableOperations.InsertRowAfter(cells);
                    }
                }

                //Insert columns
                if (columnCount < desiredColumnCount)
                {
                    for (int i = 0; i < (desiredColumnCount - columnCount); i++)
                    {
                        table.TableOperations.InsertColumnAfter(cells);
                    }
                }
            }, commandRepeatId.Value);

            //Verify that the undo level was the same at the start and end of the command, so no commands are being saved to history
            UndoManager.GetUndoCount(Aggregator).MustBeEqualTo(undoCount);
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // Returning false without calling the base keeps these keys from propagating to the
            // parent presenter.
            if (key.IsOneOf(ShortcutKey.Redo, ShortcutKeysMappings.Current.UndoShortcutKey, ShortcutKeysMappings.Current.RedoShortcutKey))
            {
                // Avoid propagation of undo and redo
                return false;
            }
            return base.InnerOnKeyPressed(key, checkParent);
        }

        private void View_TableInfoChanged(TableEditorInfo info)
        {
            Rows = Convert.ToInt32(info.rows);
            Columns = Convert.ToInt32(info.columns);

            // Rows and Columns are recorded for every change, but the table is only altered when
            // both a table and a repeat id were supplied.
            if (table != null && commandRepeatId != null)
            {
                UpdateTableInfoValue(info);
            }
        }
    }

}
