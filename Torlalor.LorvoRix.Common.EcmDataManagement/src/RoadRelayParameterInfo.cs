/*
 * Pairs an NTN with an offset, the two values that locate road relay data.
 */
using Torlalor.LorvoRix.Common.Connections;
namespace Torlalor.LorvoRix.Common.EcmDataManagement
	{
		public class RoadRelayParameterInfo
		{
			public int m_NTN;
			public int m_Offset;

			public	RoadRelayParameterInfo(int ntn, int offset)
				{
				m_NTN = ntn;
				m_Offset = offset;
				} //end of constructor
		} //end of class
	}
