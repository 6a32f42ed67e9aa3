/*
 * Writes spreadsheet cells with the Open XML SDK. It finds a row by its index and fills a cell
 * either as a number or as an index into the shared string table, reusing an existing entry with
 * the same text.
 */
using System;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Torrozo.Core.Utilities
{
    public static class OpenXmlExtensions
    {
        /// <summary>
        /// The row of the sheet with that row index, or null.
        /// </summary>
        public static Row GetRow(this SheetData sheetData, uint rowIndex)
        {
            // A linear scan that skips rows without a RowIndex.
            return sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex != null && r.RowIndex.Value == rowIndex);
        }

        /// <summary>
        /// Puts a value in the cell: a number as a number, anything else as text in the shared
        /// string table; returns the cell.
        /// </summary>
        public static Cell SetValue(this Cell cell, object value, SharedStringTablePart sharedStrings, uint styleIndex = 0)
        {
            // Only these numeric types count as numbers; a numeric string is stored as text.
            if (value is double || value is float || value is int || value is long || value is decimal || value is short)
            {
                cell.DataType = CellValues.Number;
                // The invariant culture keeps the decimal point, so 1.5 is stored as "1.5" in any
                // locale.
                cell.CellValue = new CellValue(Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                if (sharedStrings.SharedStringTable == null)
                    sharedStrings.SharedStringTable = new SharedStringTable();
                // A null value becomes an empty string.
                var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
                var items = sharedStrings.SharedStringTable.Elements<SharedStringItem>().ToList();
                var index = items.FindIndex(i => i.InnerText == text);
                if (index < 0)
                {
                    sharedStrings.SharedStringTable.AppendChild(new SharedStringItem(new Text(text)));
                    // items was read before the append, so its count is the new entry's position:
                    // with "A" and "B" already held, "C" gets index 2.
                    index = items.Count;
                }
                cell.DataType = CellValues.SharedString;
                cell.CellValue = new CellValue(index.ToString(CultureInfo.InvariantCulture));
            }
            // A style index of zero leaves the cell's style unchanged.
            if (styleIndex != 0)
                cell.StyleIndex = styleIndex;
            return cell;
        }
    }
}
