using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Provides Ecm Activity event arguments.
	/// </summary>
	public class EcmActivtyEventArgs : EventArgs
	{
		/// <summary>
		/// private member variable containing the current Ecm activity
		/// </summary>
		private EcmActivity m_Activity;

		/// <summary>
		/// Initializes EcmActivtyEventArgs object
		/// </summary>
		/// <param name="currentActivity">Specifies the current Ecm activity.</param>
		public EcmActivtyEventArgs(EcmActivity currentActivity)
		{
			// Goes through the setter, which stores any value unchecked; handlers can also replace
			// it later.
			Activity = currentActivity;
		}

		/// <summary>
		/// Gets or sets the current Ecm activity
		/// </summary>
		public EcmActivity Activity
		{
			get
			{
				return m_Activity;
			}
			set
			{
				m_Activity = value;
			}
		}

	}
}
