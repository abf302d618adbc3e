namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;
	using System.Collections;

	/// <summary>
	/// Serializes a list of T: the count (-1 for none), then each item with the surrogate of T.
	/// </summary>
	public class GenericCollectionSerializationSurrogate<T> : SerializationSurrogateBase, ISerializationSurrogate
	{
		public GenericCollectionSerializationSurrogate(Type listType)
			: base(listType)
		{
		}

		public object Read(IBinaryReader reader)
		{
			int count = reader.ReadInt32();
			if (count < 0)
			{
				return null;
			}
			IList list = (IList)Activator.CreateInstance(TargetType);
			for (int i = 0; i < count; i++)
			{
				list.Add(reader.ReadObjectAs(typeof(T)));
			}
			return list;
		}

		public void Write(IBinaryWriter writer, object graph)
		{
			ICollection items = graph as ICollection;
			if (items == null)
			{
				writer.Write(-1);
				return;
			}
			writer.Write(items.Count);
			foreach (object item in items)
			{
				writer.WriteObjectAs(item, typeof(T));
			}
		}
	}
}
