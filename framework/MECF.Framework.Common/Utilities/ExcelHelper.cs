/*
 * Exports a DataSet to an .xlsx workbook with the Open XML SDK. Each table becomes a worksheet
 * part linked into the workbook's Sheets list. Cell text goes through one shared string part, and
 * any exception comes back as false plus its message.
 */
using System;
using System.Data;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Torrozo.Core.Utilities;

namespace MECF.Framework.Common.Utilities
{
    public static class ExcelHelper
    {
        /// <summary>
        /// Writes each table of the data set as a sheet of an .xlsx workbook: the column names in
        /// the first row, then the rows. Gives false and the reason when it cannot.
        /// </summary>
        public static bool ExportToExcel(string fileName, DataSet ds, out string message)
        {
            try
            {
                using (var document = SpreadsheetDocument.Create(fileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                {
                    var workbookPart = document.AddWorkbookPart();
                    workbookPart.Workbook = new Workbook(new Sheets());
                    // One shared string part serves every sheet; SetValue is handed it for each
                    // cell.
                    var strings = workbookPart.AddNewPart<SharedStringTablePart>();
                    // Sheet IDs count from 1 in table order, so a data set of three tables gives
                    // sheets 1, 2 and 3.
                    uint sheetId = 1;
                    foreach (DataTable table in ds.Tables)
                    {
                        var sheetData = new SheetData();
                        // The header row holds the column names in column order.
                        sheetData.AppendChild(new Row(table.Columns.Cast<DataColumn>().Select(c => new Cell().SetValue(c.ColumnName, strings))));
                        // DateTime values become yyyy-MM-dd HH:mm:ss.fff text, which keeps
                        // milliseconds; other values pass to SetValue as they are.
                        foreach (DataRow row in table.Rows)
                            sheetData.AppendChild(new Row(row.ItemArray.Select(v => new Cell().SetValue(v is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss.fff") : v, strings))));
                        var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                        sheetPart.Worksheet = new Worksheet(sheetData);
                        workbookPart.Workbook.Sheets.AppendChild(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = sheetId++, Name = table.TableName });
                    }
                    // The package is written out when the using block disposes the document.
                    workbookPart.Workbook.Save();
                }
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                // Failures from creating the file through saving end here.
                message = ex.Message;
                return false;
            }
        }
    }
}
