/*
 * A stand-in for the ExcelLibrary spreadsheet library, which no registry serves: a workbook of
 * named sheets whose cells are set by row and column. Save hands the workbook on to
 * DocumentFormat.OpenXml, which writes it in the Open XML format whatever the file's extension.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace ExcelLibrary.SpreadSheet
{
    public class Cell
    {
        public Cell(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class CellCollection
    {
        public CellCollection()
        {
            ColumnWidth = new Dictionary<ushort, ushort>();
        }

        /// <summary>
        /// The width of a column by index, in 1/256 of a character.
        /// </summary>
        public Dictionary<ushort, ushort> ColumnWidth { get; private set; }

        internal readonly SortedDictionary<int, SortedDictionary<int, Cell>> Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();

        public Cell this[int row, int column]
        {
            get { return Rows.TryGetValue(row, out var cells) && cells.TryGetValue(column, out var cell) ? cell : null; }
            set
            {
                if (!Rows.ContainsKey(row))
                    Rows[row] = new SortedDictionary<int, Cell>();
                Rows[row][column] = value;
            }
        }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
            Cells = new CellCollection();
        }

        public string Name { get; private set; }
        public CellCollection Cells { get; private set; }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new List<Worksheet>();
        }

        public List<Worksheet> Worksheets { get; private set; }

        /// <summary>
        /// ExcelLibrary's own Save writes the binary Excel 97-2003 (BIFF8) format, while this one
        /// always writes an Open XML package.
        /// </summary>
        public void Save(string file)
        {
            using (var document = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new X.Workbook(new X.Sheets());
                uint sheetId = 1;
                foreach (var sheet in Worksheets)
                {
                    var sheetData = new X.SheetData(sheet.Cells.Rows.Select(row => new X.Row(row.Value.Select(c => ToCell(row.Key, c.Key, c.Value.Value))) { RowIndex = (uint)row.Key + 1 }));
                    var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new X.Worksheet();
                    if (sheet.Cells.ColumnWidth.Count > 0)
                        sheetPart.Worksheet.AppendChild(new X.Columns(sheet.Cells.ColumnWidth.OrderBy(w => w.Key).Select(w =>
                            new X.Column { Min = (uint)w.Key + 1, Max = (uint)w.Key + 1, Width = w.Value / 256.0, CustomWidth = true })));
                    sheetPart.Worksheet.AppendChild(sheetData);
                    workbookPart.Workbook.Sheets.AppendChild(new X.Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = sheetId++, Name = sheet.Name });
                }
                workbookPart.Workbook.Save();
            }
        }

        private static X.Cell ToCell(int row, int column, object value)
        {
            var reference = ColumnName(column) + (row + 1);
            if (value is DateTime time)
                value = time.ToString("yyyy-MM-dd HH:mm:ss.fff");
            if (value is IConvertible number && !(value is string) && !(value is bool))
                return new X.Cell { CellReference = reference, DataType = X.CellValues.Number, CellValue = new X.CellValue(number.ToString(CultureInfo.InvariantCulture)) };
            return new X.Cell(new X.InlineString(new X.Text(Convert.ToString(value, CultureInfo.InvariantCulture) ?? ""))) { CellReference = reference, DataType = X.CellValues.InlineString };
        }

        private static string ColumnName(int column)
        {
            var name = "";
            for (column++; column > 0; column = (column - 1) / 26)
                name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }
    }
}
