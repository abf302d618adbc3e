using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Writes data to an Excel file: a row of headers (the first spanning the device-info columns, the
    /// second the rest), a row of sub-headers, then the data rows a subclass makes of the list.
    /// (Missing own code; written with the NPOI package since no Excel can be had here.)
    /// </summary>
    /// <typeparam name="T">The type of the list items.</typeparam>
    public abstract class ExcelFileWriter<T>
    {
        public abstract object[] Headers { get; set; }

        public abstract object[] SubHeaders { get; set; }

        public abstract object[,] ExcelData { get; }

        public abstract int ColumnCount { get; }

        public abstract int RowCount { get; }

        public abstract void FillRowData(List<T> list);

        /// <summary>
        /// Writes the headers, sub-headers and the rows of the data to the file named.
        /// </summary>
        /// <param name="path">Excel file (.xls or .xlsx)</param>
        /// <param name="data">values, row after row</param>
        /// <param name="firstCell">cell of the first header, e.g. "A1"</param>
        /// <param name="lastColumn">last column the sheet may use, e.g. "BZ"</param>
        /// <param name="deviceInfoColumns">number of columns under the first header</param>
        public void WriteDataToExcel(string path, List<T> data, string firstCell, string lastColumn, int deviceInfoColumns)
        {
            FillRowData(data);
            CellReference start = new CellReference(firstCell);
            int firstRow = start.Row;
            int firstColumn = start.Col;
            int columns = Math.Min(ColumnCount, CellReference.ConvertColStringToIndex(lastColumn) - firstColumn + 1);

            IWorkbook workbook = path.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow headerRow = sheet.CreateRow(firstRow);
            int[] spans = { Math.Min(deviceInfoColumns, columns), columns - Math.Min(deviceInfoColumns, columns) };
            int column = firstColumn;
            for (int i = 0; i < Headers.Length && i < spans.Length; i++)
            {
                if (spans[i] == 0)
                {
                    continue;
                }
                headerRow.CreateCell(column).SetCellValue(Convert.ToString(Headers[i]));
                if (spans[i] > 1)
                {
                    sheet.AddMergedRegion(new CellRangeAddress(firstRow, firstRow, column, column + spans[i] - 1));
                }
                column += spans[i];
            }

            IRow subHeaderRow = sheet.CreateRow(firstRow + 1);
            for (int i = 0; i < columns; i++)
            {
                subHeaderRow.CreateCell(firstColumn + i).SetCellValue(Convert.ToString(SubHeaders[i]));
            }

            object[,] rows = ExcelData;
            for (int r = 0; r < RowCount; r++)
            {
                IRow row = sheet.CreateRow(firstRow + 2 + r);
                for (int i = 0; i < columns; i++)
                {
                    row.CreateCell(firstColumn + i).SetCellValue(Convert.ToString(rows[r, i]));
                }
            }

            using (FileStream file = File.Create(path))
            {
                workbook.Write(file);
            }
        }
    }
}
