/*
 * Extends the ADO.NET IDataReader with spreadsheet navigation. It covers picking a worksheet,
 * moving through entities and rows, counting rows, columns and cells, finding a cell by its
 * content, and checking data types with an error message.
 */
using System.Collections.Generic;
using System.Data;

namespace BridaNia.Spreadsheet {

    public interface IExcelReader : IDataReader {

        object GetValueAsObject(int i);
        string GetEntityName();
        bool NextEntity();
        void SetEntitiesToBootstrap(string bootstrapEntity);
        void SetWorksheet(int index);
        int GetWorksheetCount();
        IEnumerable<string> GetWorksheetNames();
        bool FilterValidEntityWorksheets(ref string errorMessage);
        int GetRowCount();
        int GetColCount();
        bool SetRow(int index);
        int GetCellCount();
        void GetCellPosition(string content, int row, out int column);
        void GetCellPosition(string content, out int row, out int column);
        bool DataTypesValid(out string errorMsg);

    }

}
