namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Text;

	/// <summary>
	/// Turns an object into bytes and back through the surrogates registered with
	/// TypeSurrogateSelector. The bytes start with the type (its code, or 0 and its full name;
	/// -1 for null), then hold what the surrogate writes: Int32, Int16 and Double little-endian,
	/// Boolean one byte, DateTime its 64-bit binary form, a string a presence byte and its UTF-8
	/// text with its length. Bytes after the object (a padded buffer) are ignored.
	/// </summary>
	public class BinaryFormatter
	{
		private const int NullObject = -1;
		/// <summary>An object of the program's own types with no surrogate (part 003's report data): its fields follow (FieldFormat).</summary>
		private const int FieldObject = -2;

		public byte[] ToByteArray(object graph)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				SurrogateWriter writer = new SurrogateWriter(stream);
				if (graph == null)
				{
					writer.Write(NullObject);
				}
				else if (TypeSurrogateSelector.Instance.GetSurrogate(graph.GetType()) == null && (graph.GetType().Namespace ?? string.Empty).StartsWith("Torlalor.LorvoRix.", StringComparison.Ordinal))
				{
					writer.Write(FieldObject);
					writer.Flush();
					BinaryWriter fields = new BinaryWriter(stream, Encoding.UTF8);
					FieldFormat.Write(fields, graph, typeof(object));
					fields.Flush();
				}
				else
				{
					SerializationSurrogateBase surrogate = Find(graph.GetType());
					int code = TypeSurrogateSelector.Instance.GetTypeCode(surrogate.TargetType);
					writer.Write(code);
					if (code == 0)
					{
						writer.Write(surrogate.TargetType.FullName);
					}
					surrogate.WriteObject(writer, graph);
				}
				writer.Flush();
				return stream.ToArray();
			}
		}

		/// <summary>Reads the object the bytes name, with the layout of the version that wrote it.</summary>
		public object FromByteArray(byte[] data, Version version)
		{
			return FromByteArray(data, version, null);
		}

		/// <summary>Reads the object as the type given (the type in the bytes when null).</summary>
		public object FromByteArray(byte[] data, Version version, Type type)
		{
			using (MemoryStream stream = new MemoryStream(data, false))
			{
				SurrogateReader reader = new SurrogateReader(stream, version);
				int code = reader.ReadInt32();
				if (code == NullObject)
				{
					return null;
				}
				if (code == FieldObject)
				{
					return FieldFormat.Read(new BinaryReader(stream, Encoding.UTF8), typeof(object));
				}
				SerializationSurrogateBase surrogate;
				if (code == 0)
				{
					string name = reader.ReadString();
					surrogate = type != null ? Find(type) : TypeSurrogateSelector.Instance.GetSurrogate(name ?? string.Empty);
					if (surrogate == null)
					{
						throw new SerializationException("No surrogate is registered for " + name + ".");
					}
				}
				else
				{
					surrogate = type != null ? Find(type) : TypeSurrogateSelector.Instance.GetSurrogate(code);
					if (surrogate == null)
					{
						throw new SerializationException("No surrogate is registered for type code " + code + ".");
					}
				}
				return surrogate.ReadObject(reader, version);
			}
		}

		private static SerializationSurrogateBase Find(Type type)
		{
			SerializationSurrogateBase surrogate = TypeSurrogateSelector.Instance.GetSurrogate(type);
			if (surrogate == null)
			{
				throw new SerializationException("No surrogate is registered for " + type.FullName + ".");
			}
			return surrogate;
		}

		private sealed class SurrogateWriter : IBinaryWriter
		{
			private readonly BinaryWriter m_Writer;

			public SurrogateWriter(Stream stream)
			{
				m_Writer = new BinaryWriter(stream, Encoding.UTF8);
			}

			public void Write(int value) { m_Writer.Write(value); }

			public void Write(short value) { m_Writer.Write(value); }

			public void Write(double value) { m_Writer.Write(value); }

			public void Write(bool value) { m_Writer.Write(value); }

			public void Write(DateTime value) { m_Writer.Write(value.ToBinary()); }

			public void Write(string value)
			{
				m_Writer.Write(value != null);
				if (value != null)
				{
					m_Writer.Write(value);
				}
			}

			public void WriteObjectAs(object value, Type type)
			{
				Find(type).WriteObject(this, value);
			}

			public void Flush() { m_Writer.Flush(); }
		}

		private sealed class SurrogateReader : IBinaryReader
		{
			private readonly BinaryReader m_Reader;
			private readonly Version m_Version;

			public SurrogateReader(Stream stream, Version version)
			{
				m_Reader = new BinaryReader(stream, Encoding.UTF8);
				m_Version = version;
			}

			public int ReadInt32() { return m_Reader.ReadInt32(); }

			public short ReadInt16() { return m_Reader.ReadInt16(); }

			public double ReadDouble() { return m_Reader.ReadDouble(); }

			public bool ReadBoolean() { return m_Reader.ReadBoolean(); }

			public DateTime ReadDateTime() { return DateTime.FromBinary(m_Reader.ReadInt64()); }

			public string ReadString()
			{
				return m_Reader.ReadBoolean() ? m_Reader.ReadString() : null;
			}

			/// <summary>Reads with the surrogate of the type, in the layout of the version being read.</summary>
			public object ReadObjectAs(Type type)
			{
				return Find(type).ReadObject(this, m_Version);
			}
		}
	}
}
