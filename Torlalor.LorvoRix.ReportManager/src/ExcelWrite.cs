using System.Collections.Generic;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// This Class is used to write the data into Excel
    /// </summary>
    public class ExcelWrite : ExcelFileWriter<string>
    {
        /// <summary>
        /// Holds the Data to fill in the Excel
        /// </summary>
        public object[,] ExcelDataToFill;

        /// <summary>
        /// Holds the headers 
        /// </summary>
        private object[] headerName;

        /// <summary>
        /// Holds the sub headers
        /// </summary>
        private object[] subHeaders;

        /// <summary>
        /// List of data to be populated in Excel file
        /// </summary>
        private List<string> m_ListOfData;

        /// <summary>
        /// Header names
        /// </summary>
        public override object[] Headers
        {
            get
            {
                return (headerName);

            }
            set
            {
                headerName = value;
            }
        }

        /// <summary>
        /// All data in excel
        /// </summary>
        public override object[,] ExcelData
        {
            get
            {
                return ExcelDataToFill;
            } 
        }
        
        /// <summary>
        /// Sub-headers
        /// </summary>
        public override object[] SubHeaders
        {
            get { return (subHeaders); }
            set { subHeaders = value; }
        }

        /// <summary>
        /// Get or set list of data to be populated in Excel
        /// </summary>
        public List<string> ListOfData
        {
            get
            {
                return m_ListOfData;
            }
            set
            {
                m_ListOfData = value;
            }
        }
       
        /// <summary>
        /// Fills the Excel data rows from the given list
        /// </summary>
        /// <param name="list">data to be filled</param>
        public override void FillRowData(List<string> list)
        {
            m_ListOfData = list;
            int count = list.Count;

            // RowCount uses integer division, so leftover items that do not fill a whole row are
            // dropped, e.g. 7 items with 3 columns give 2 rows.
            ExcelDataToFill = new object[RowCount, subHeaders.Length];
            int j = 0;
            // Items fill the array row by row, each row taking subHeaders.Length consecutive
            // items.
            for (int i = 0; j < count && i < RowCount; i++)
            {
                for (int k = 0; k < subHeaders.Length; k++)
                {
                    // This check never fires within the loop bounds, since the row count already
                    // limits j below count.
                    if (j > count)
                    {
                        break;
                    }
                    ExcelDataToFill[i, k] = list[j];
                    j++;
                }
            }
        }

        /// <summary>
        /// Gets the number of columns
        /// </summary>
        public override int ColumnCount
        {
            get { return subHeaders.Length; }
        }

        /// <summary>
        /// Gets number of Rows
        /// </summary>
        public override int RowCount
        {
            // Needs ListOfData and SubHeaders set, with at least one sub-header, or this throws.
            get { return m_ListOfData.Count / subHeaders.Length; }
        }
    }
}
