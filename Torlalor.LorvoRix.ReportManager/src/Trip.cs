using System.Windows;
using ShowCorners = C1.WPF.C1Report.ShowCorners;
using C1.WPF.C1Report;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Parent Class for Trip report
    /// </summary>
    public class Trip : ReportBase
    {

		/// <summary>
		/// Stored form of a trip report. In demo mode, BinaryTripData.CopyTripDataFromEcm takes the
		/// data of the first one stored for the demo vehicle.
		/// </summary>
		private int m_TripId;
        public int TripId
        {
            get
            {
                return m_TripId;
            }
            set
            {
                m_TripId = value;
            }
        }
        /// <summary>
        /// Binary trip data.
        /// </summary>
        private BinaryTripData m_BinaryTripData;
        /// <summary>
        /// Gets and Sets the BinaryTripData.
        /// </summary>
        public BinaryTripData BinaryTripData
        {
            get
            {
                return m_BinaryTripData;
            }
            set
            {
                m_BinaryTripData = value;
            }
        }
        public Trip()
        {
        }
    }
}
