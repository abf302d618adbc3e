namespace Torlalor.LorvoRix.Common.Exceptions
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// The base of the program's exceptions: the message and the texts a message box shows
	/// (title, heading, image, suggestion) with the error id that tracks the entry in the log.
	/// </summary>
	[Serializable]
	public class BaseException : Exception
	{
		public int ErrorId { get; set; }
		public string TitleId { get; set; }
		public string HeadingId { get; set; }
		public string ImageId { get; set; }
		public string SuggestionId { get; set; }

		public BaseException()
		{
		}

		public BaseException(string message)
			: base(message)
		{
		}

		public BaseException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected BaseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
