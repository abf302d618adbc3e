namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;

	/// <summary>
	/// Reads the values a surrogate wrote, in the order it wrote them.
	/// </summary>
	public interface IBinaryReader
	{
		int ReadInt32();

		short ReadInt16();

		double ReadDouble();

		string ReadString();

		bool ReadBoolean();

		DateTime ReadDateTime();

		/// <summary>Reads an object written by WriteObjectAs with the same type.</summary>
		object ReadObjectAs(Type type);
	}
}
