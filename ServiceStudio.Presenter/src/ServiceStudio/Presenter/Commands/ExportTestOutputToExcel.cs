/*
 * Exports the rows of a query's test output grid to a spreadsheet file and opens it. The command
 * appears in the grid's context menu only in debug mode and only while the grid has rows.
 * Execution asks for a target path and first writes an empty file there. It then builds a header
 * row from the grid columns and one row per root item, writes the workbook and opens it.
 */
using System.IO;
using BridaNia.RuntimeCommon;
using BridaNia.Spreadsheet;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.QueryEditors;
using static ServiceStudio.Runtime;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands;

[Command(InteractionType.QueryTestOutputsDataGridContextMenu, "Export to _Excel...", "ServiceStudio.Common/Images/Excel.ico" )]
public class ExportTestOutputToExcel : AutoRegistryCommand<ExportTestOutputToExcel, QueryRecordAttributeCommandTarget>
{
    #region Protected methods
    
    protected override bool InnerAppliesTo(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter)
    {
        // The export is hidden outside debug mode, before the presenter is even inspected.
        if (!Runtime.Instance.DebugMode)
        {
            return false;
        }
        
        // The presenter is cast without a check, so any other presenter type throws here.
        var queryTestOutputsDataGridPresenter = (IQueryTestOutputsDataGridPresenter)targetPresenter;
        
        return !queryTestOutputsDataGridPresenter.RootItems.IsEmpty();
    }
    
    protected override CommandResult InnerExecute(QueryRecordAttributeCommandTarget target, IPresenter targetPresenter)
    {
        // The default file name is the query's name with an .xlsx extension.
        var suggestedFileName = target.Query.Name + ".xlsx";
            
        var fileName = Runtime.Instance.ShowSaveFileDialog(targetPresenter.Aggregator, "Select file to export to", LastUsedFolder.ExportExcel, suggestedFileName, Runtime.FileDialogFilter.ExcelFiles);

        if (StringUtils.IsEmpty(fileName))
        {
            return null;
        }

        // An empty byte array is written to the chosen path first. A false result stops the export
        // before any spreadsheet work is done.
        if (!Runtime.Instance.WriteBinary(targetPresenter.Aggregator, "Select file to export to", fileName, EmptyArray<byte>.Instance))
        {
            return null;
        }

        // The second argument is true only for an exact ".xlsx" extension, so a path ending in
        // ".XLSX" passes false.
        IExcelWriter writer = new ExcelService().CreateWriter(suggestedFileName, Path.GetExtension(fileName) == ".xlsx", false, true);
        writer.DoubleDefaultColumnWidth(); //Increases the column width in the generated Excel file    
        
        var queryTestOutputsDataGridPresenter = (IQueryTestOutputsDataGridPresenter)targetPresenter;
        // Row 0 holds the headers, so data rows start at index 1.
        writer.CreateRow(0);
        
        //Create headers   
        foreach (DataGridColumn column in queryTestOutputsDataGridPresenter.Columns)
        {
            writer.CreateCell(column.HeaderName);
        }        
        
        //Create the rest of the content 
        var rowIdx = 1;
        foreach (DataGridItem<GenericDataGridEntry> item in queryTestOutputsDataGridPresenter.RootItems)
        {
            writer.CreateRow(rowIdx);
            // Cells are written in the order of the item's unescaped column values.
            foreach (string value in item.Object.UnescapedColumns)
            {
                writer.CreateCell(value);
            }

            rowIdx++;
        }
        
        writer.Write(fileName); 

        // The saved file is opened after writing, and null is returned so no further navigation
        // happens.
        Runtime.Instance.Open(targetPresenter.Aggregator, fileName);

        return null;
    }
    #endregion
}
