namespace Torlalor.LorvoRix.Common.Serialization
{
	/// <summary>
	/// A surrogate that writes one type to a binary stream and reads it back, field by field.
	/// </summary>
	public interface ISerializationSurrogate
	{
		object Read(IBinaryReader reader);

		void Write(IBinaryWriter writer, object graph);
	}
}
