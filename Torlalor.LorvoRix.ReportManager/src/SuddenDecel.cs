/*
 * Holds one sudden-decel report record on top of ReportBase: an integer id plus the
 * BinarySuddenDecelData it carries.
 */
using System.Windows;
using ShowCorners = C1.WPF.C1Report.ShowCorners;
using C1.WPF.C1Report;

namespace Torlalor.LorvoRix.ReportManager
{
    public class SuddenDecel : ReportBase
    {
		private int m_SuddenDecelId;
        public int SuddenDecelId
        {
            get
            {
                return m_SuddenDecelId;
            }
            set
            {
                m_SuddenDecelId = value;
            }
        }
        /// <summary>
        /// Left null by the constructor; in demo mode, CopySuddenDecelDataFromECM reads the three
        /// decel records and the device information from here.
        /// </summary>
        private BinarySuddenDecelData m_BinarySuddenDecelData;
        public BinarySuddenDecelData BinarySuddenDecelData
        {
            get
            {
                return m_BinarySuddenDecelData;
            }
            set
            {
                m_BinarySuddenDecelData = value;
            }
        }
        public SuddenDecel()
        {
        }
    }
}
