using System;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Vehicle Ecm Core Feature Table
	/// </summary>
	public class CoreFeatureTable : IFeatureTable
	{
		#region Data Members
		private ILibraryInterface iLibrary;

		/// <summary>
		/// 800 bits supported in Engine Performance Manager version 2.6
		/// </summary>
		private byte[] m_AlgorithmEnableFlags = new byte[100];

		/// <summary>
		/// 800 bits supported in Engine Performance Manager version 2.6
		/// </summary>
		private byte[] m_AlgorithmSelectFlags = new byte[100];
		#endregion

		#region Constructor
		public CoreFeatureTable()
		{
			// The library interface is captured once here; ModuleId is read from it again on every
			// ReadFromEcm and WriteToEcm call.
			iLibrary = EcmManager.Instance.LibraryInterface;
			Array.Clear(m_AlgorithmEnableFlags, 0, m_AlgorithmEnableFlags.Length);
            Array.Clear(m_AlgorithmSelectFlags, 0, m_AlgorithmSelectFlags.Length);
		}
		#endregion Constructor


		#region IFeatureTable implementation
		/// <summary>
		/// Initializes Core Feature Table by reading data from the connected ECM.
		/// </summary>
		public void ReadFromEcm()
		{
            // CM870, CM875 and CM850 use the Software_-prefixed parameter names; every other
            // module uses the bare names.
            bool isAdvancedECM = iLibrary.ModuleId == EcmId.CM870 || iLibrary.ModuleId == EcmId.CM875 || iLibrary.ModuleId == EcmId.CM850;

            string engPerfName = (isAdvancedECM ? "Software_AENBLFLG" : "AENBLFLG");
            string availName = (isAdvancedECM ? "Software_AVAILFLG" : "AVAILFLGS");

			// Each read lands in a 100-byte scratch buffer. The flag array is then resized to
			// exactly the count returned, so later bit lookups are bounded by what the ECM
			// reported.
			byte[] bytesRead = new byte[100];
			int numRead = EcmManager.Instance.ReadData.ReadDataSync(engPerfName, ref bytesRead);
			m_AlgorithmEnableFlags = new byte[numRead];
			Array.Copy(bytesRead, m_AlgorithmEnableFlags, m_AlgorithmEnableFlags.Length);

            bytesRead = new byte[100];
            numRead = EcmManager.Instance.ReadData.ReadDataSync(availName, ref bytesRead);
            m_AlgorithmSelectFlags = new byte[numRead];
            Array.Copy(bytesRead, m_AlgorithmSelectFlags, m_AlgorithmSelectFlags.Length);
		}


        /// <summary>
        /// Writes current core parameters to the connected ECM.
        /// </summary>
        public void WriteToEcm()
        {
            bool isAdvancedECM = iLibrary.ModuleId == EcmId.CM870 || iLibrary.ModuleId == EcmId.CM875 || iLibrary.ModuleId == EcmId.CM850;
            string engPerfName = (isAdvancedECM ? "Software_AENBLFLG" : "AENBLFLG");

            // Only the enable flags are written; availability bits set through SetAvailable stay
            // in memory only.
            EcmManager.Instance.WriteEcmData.WriteData(engPerfName,m_AlgorithmEnableFlags,(short)m_AlgorithmEnableFlags.Length);
        }

        /// <summary>
        /// Returns whether a feature is Enabled.
        /// </summary>
        /// <param name="pFeature"></param>
        /// <returns></returns>
        public bool IsEnabled(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            // Throws IndexOutOfRangeException when the feature maps past the bytes kept by the
            // last ReadFromEcm.
            return ((m_AlgorithmEnableFlags[byteNumber] & bitNumber) != 0);
        }

        /// <summary>
        /// Returns whether a feature is Available.
        /// </summary>
        /// <param name="pFeature"></param>
        public bool IsAvailable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            return ((m_AlgorithmSelectFlags[byteNumber] & bitNumber) != 0);
        }

        /// <summary>
        /// Sets a feature as Enabled.
        /// </summary>
        /// <param name="pFeature"></param>
        public void SetEnable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            m_AlgorithmEnableFlags[byteNumber] |= (byte)(bitNumber);
        }

        /// <summary>
        /// Removes the Enabled status from a feature.
        /// </summary>
        public void ClearEnable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            // Clears only the single mask bit, so other features sharing this byte keep their
            // state.
            m_AlgorithmEnableFlags[byteNumber] &= (byte)(~bitNumber);
        }

        /// <summary>
        /// Sets a Feature as Available.
        /// </summary>
        /// <param name="pFeature"></param>
        public void SetAvailable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            m_AlgorithmSelectFlags[byteNumber] |= (byte)(bitNumber);
        }
        #endregion

        #region Local/Private Functions
        /// <summary>
        /// Maps a bit index onto 16-bit words stored high byte first. Bit 5 is word 0, mask 0x20 in
        /// byte 1. Bit 10 is mask 0x400, shifted down to 0x04 in byte 0. Bit 21 is word 1, mask
        /// 0x20 in byte 3.
        /// </summary>
        private void UnpackEnableBit(Int32 enableBit, out ushort byteNumber, out ushort bitNumber)
        {
            // Word index, doubled below to give the offset of the word's first byte.
            byteNumber = (ushort)(enableBit >> 4);
            bitNumber = (ushort)(1 << (ushort)(enableBit % 16));
            byteNumber <<= 1;
            // Bits 0-7 sit in the word's second byte. Bits 8-15 sit in its first byte, after the
            // mask is shifted down by eight.
            if (bitNumber < 0x100)
            {
                byteNumber++;
            }
            else
            {
                bitNumber >>= 8;
            }
        }
        #endregion



        }
}
