using System.ComponentModel;

namespace MultilingualFramework.ViewModels
{
	/// <remarks>Base view-model implements notification when property on the view-model changes.</remarks>
	public class BaseViewModel : INotifyPropertyChanged
	{
		/// <summary>Notify connected views when change on view-model properties occurs.</summary>
		/// <param name="name">Name of property changed (should be same as name of your property for automatic notification).</param>
		protected void OnPropertyChanged(string name)
		{
			// Copying the handler first means a subscriber removed on another thread between the
			// check and the call cannot make the call hit null.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		// Events:

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
