namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;

	/// <summary>
	/// Writes the values of a surrogate in sequence.
	/// </summary>
	public interface IBinaryWriter
	{
		void Write(int value);

		void Write(short value);

		void Write(double value);

		void Write(string value);

		void Write(bool value);

		void Write(DateTime value);

		/// <summary>Writes the object in place with the surrogate registered for the type.</summary>
		void WriteObjectAs(object value, Type type);
	}
}
