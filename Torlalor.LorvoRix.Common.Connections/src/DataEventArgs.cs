using System;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>   
    /// Data returned from asynchronous SERVER_DataRead ADM3 PassThru API. 
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// Declare data buffer
        /// </summary>
        private byte[] m_Data;
        /// <summary>
        /// Declare length buffer
        /// </summary>
        private int m_Length;
        /// <summary>
        /// Declare result buffer
        /// </summary>
        private int m_Result;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Constructor of an DataEventArgs
        /// </summary>
        /// <param name="data">Read in data</param>
        /// <param name="length">Length of the data</param>
        /// <param name="result">Error code</param>
        public DataEventArgs(byte[] data, int length, int result)
        {
            // The array is stored as given, so Length, not the array size, tells how many bytes
            // are valid.
            m_Data = data;
            m_Length = length;
            m_Result = result;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Return a copy of the data returned from the ADMTool32 SERVER_DataRead api
        /// </summary>
        /// <returns>byte array received by ADMTool32</returns>
        public byte[] GetData()
        {
            // Returns a clone so callers cannot change the stored buffer; throws if it was built
            // with a null array.
            return (byte[])m_Data.Clone();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Return the length of the data returned from the ADMTool32 SERVER_DataRead api
        /// </summary>
        public int Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// Return the result of the ADMTool32 SERVER_DataRead api
        /// </summary>
        public int Result
        {
            get { return m_Result; }
        }
        #endregion
    }
}
