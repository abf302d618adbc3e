/*
 * Writes any object graph without a surrogate as a tree of tagged values and reads it back in the
 * same order. Every value begins with a kind byte: 0 for null, 1 when its type equals the declared
 * type, 2 when its assembly-qualified name follows. Enums, primitives, strings, decimals and
 * DateTimes follow as fixed binary forms, and arrays, lists and dictionaries as a count and then
 * their items. Other objects follow as a count of named, length-prefixed fields. BinaryFormatter
 * passes typeof(object) as the declared type, so the root always carries its type name.
 */
namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Runtime.Serialization;

	/// <summary>
	/// The form of the objects that have no surrogate (the report data of part 003 and the engine-data
	/// structures it holds): each object's fields by name, each value with its length, so that a field
	/// the reading version lacks is skipped and a field the data lacks keeps the value its constructor
	/// gives. Values are written by their type; a value of another type than the field's names its type.
	/// Objects that are not data (classes not marked [Serializable], e.g. helpers bound to the engine
	/// module) are not written.
	/// </summary>
	internal static class FieldFormat
	{
		public static void Write(BinaryWriter writer, object value, Type declared)
		{
			if (value == null)
			{
				writer.Write((byte)0);
				return;
			}
			Type type = value.GetType();
			// For example, an int in an int field writes byte 1 and then its 4 bytes. A List<T> in
			// a field declared as IList writes byte 2 and the list's type name, so Read can build
			// that concrete type.
			if (type == declared)
			{
				writer.Write((byte)1);
			}
			else
			{
				writer.Write((byte)2);
				writer.Write(type.AssemblyQualifiedName);
			}
			if (type.IsEnum)
			{
				// Every enum is stored as 64 bits, whatever its underlying type; Read rebuilds it
				// with Enum.ToObject.
				writer.Write(Convert.ToInt64(value));
			}
			else if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
			{
				WritePrimitive(writer, value);
			}
			else if (type == typeof(DateTime))
			{
				writer.Write(((DateTime)value).ToBinary());
			}
			else if (type.IsArray)
			{
				Array array = (Array)value;
				writer.Write(array.Length);
				foreach (object item in array)
				{
					Write(writer, item, type.GetElementType());
				}
			}
			else if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)value;
				// For a non-generic dictionary the declared key and value types fall back to
				// object, so each key and value carries its own type name.
				Type[] arguments = Arguments(type, 2);
				writer.Write(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					Write(writer, entry.Key, arguments[0]);
					Write(writer, entry.Value, arguments[1]);
				}
			}
			else if (value is IList)
			{
				IList list = (IList)value;
				Type element = Arguments(type, 1)[0];
				writer.Write(list.Count);
				foreach (object item in list)
				{
					Write(writer, item, element);
				}
			}
			else
			{
				List<FieldInfo> fields = Fields(type);
				// Fields holding null are kept, because IsData(null) is true. The count is written
				// only after the removal, so it matches the fields that follow.
				fields.RemoveAll(field => !IsData(field.GetValue(value)));
				writer.Write(fields.Count);
				foreach (FieldInfo field in fields)
				{
					// Each field is first written to its own buffer so that its length can go
					// before it. Read uses that length to skip a field it has no match for.
					using (MemoryStream buffer = new MemoryStream())
					{
						BinaryWriter fieldWriter = new BinaryWriter(buffer);
						Write(fieldWriter, field.GetValue(value), field.FieldType);
						fieldWriter.Flush();
						// The key is the declaring class's short name plus the field name, so a
						// base field and a derived field with the same name stay apart.
						writer.Write(field.DeclaringType.Name + "." + field.Name);
						writer.Write((int)buffer.Length);
						writer.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
					}
				}
			}
		}

		public static object Read(BinaryReader reader, Type declared)
		{
			byte kind = reader.ReadByte();
			if (kind == 0)
			{
				return null;
			}
			// With throwOnError set, a type name that cannot be resolved throws instead of giving
			// null.
			Type type = kind == 1 ? declared : Type.GetType(reader.ReadString(), true);
			if (type.IsEnum)
			{
				return Enum.ToObject(type, reader.ReadInt64());
			}
			if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
			{
				return ReadPrimitive(reader, type);
			}
			if (type == typeof(DateTime))
			{
				return DateTime.FromBinary(reader.ReadInt64());
			}
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Read(reader, type.GetElementType()), i);
				}
				return array;
			}
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				// Lists and dictionaries are built through Activator.CreateInstance(type), so they
				// need a public parameterless constructor. A repeated key overwrites the earlier
				// value.
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
				Type[] arguments = Arguments(type, 2);
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					object key = Read(reader, arguments[0]);
					dictionary[key] = Read(reader, arguments[1]);
				}
				return dictionary;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				Type element = Arguments(type, 1)[0];
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					list.Add(Read(reader, element));
				}
				return list;
			}
			// Value types, and classes with any parameterless constructor (public or not), are
			// built through it, so fields missing from the data keep what the constructor sets.
			// Other classes are built uninitialized, with every field zero or null.
			object graph = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
			Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
			foreach (FieldInfo field in Fields(type))
			{
				fields[field.DeclaringType.Name + "." + field.Name] = field;
			}
			int fieldCount = reader.ReadInt32();
			for (int i = 0; i < fieldCount; i++)
			{
				string name = reader.ReadString();
				// The bytes of each field are read whole whether or not the name matches. Each
				// matched value is parsed from its own stream, so an unknown or shorter field
				// cannot shift the position of the outer reader.
				byte[] data = reader.ReadBytes(reader.ReadInt32());
				FieldInfo field;
				if (fields.TryGetValue(name, out field))
				{
					field.SetValue(graph, Read(new BinaryReader(new MemoryStream(data)), field.FieldType));
				}
			}
			return graph;
		}

		private static bool IsData(object value)
		{
			Type type = value == null ? null : value.GetType();
			// Counts as data: null, value types, arrays, [Serializable] classes, and any list or
			// dictionary.
			return type == null || type.IsValueType || type.IsArray || type.IsSerializable || value is IList || value is IDictionary;
		}

		private static Type[] Arguments(Type type, int count)
		{
			// Walks up the base types to the first generic type with the wanted number of
			// arguments. For example, a class deriving from List<Foo> gives Foo.
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericArguments().Length == count)
				{
					return t.GetGenericArguments();
				}
			}
			return count == 1 ? new[] { typeof(object) } : new[] { typeof(object), typeof(object) };
		}

		private static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			// Collects the fields from the type itself up to, but not including, object or
			// ValueType. Derived fields come first, then those of each base. Fields marked
			// [NonSerialized] and delegate-typed fields are left out.
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						fields.Add(field);
					}
				}
			}
			return fields;
		}

		private static void WritePrimitive(BinaryWriter writer, object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean: writer.Write((bool)value); break;
				case TypeCode.Char: writer.Write((char)value); break;
				case TypeCode.SByte: writer.Write((sbyte)value); break;
				case TypeCode.Byte: writer.Write((byte)value); break;
				case TypeCode.Int16: writer.Write((short)value); break;
				case TypeCode.UInt16: writer.Write((ushort)value); break;
				case TypeCode.Int32: writer.Write((int)value); break;
				case TypeCode.UInt32: writer.Write((uint)value); break;
				case TypeCode.Int64: writer.Write((long)value); break;
				case TypeCode.UInt64: writer.Write((ulong)value); break;
				case TypeCode.Single: writer.Write((float)value); break;
				case TypeCode.Double: writer.Write((double)value); break;
				case TypeCode.Decimal: writer.Write((decimal)value); break;
				case TypeCode.String: writer.Write((string)value); break;
				// IntPtr has no TypeCode of its own and lands here; it is stored as its 64-bit
				// value, which ReadPrimitive's default case turns back into an IntPtr.
				default: writer.Write(((IntPtr)value).ToInt64()); break;
			}
		}

		private static object ReadPrimitive(BinaryReader reader, Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return reader.ReadBoolean();
				case TypeCode.Char: return reader.ReadChar();
				case TypeCode.SByte: return reader.ReadSByte();
				case TypeCode.Byte: return reader.ReadByte();
				case TypeCode.Int16: return reader.ReadInt16();
				case TypeCode.UInt16: return reader.ReadUInt16();
				case TypeCode.Int32: return reader.ReadInt32();
				case TypeCode.UInt32: return reader.ReadUInt32();
				case TypeCode.Int64: return reader.ReadInt64();
				case TypeCode.UInt64: return reader.ReadUInt64();
				case TypeCode.Single: return reader.ReadSingle();
				case TypeCode.Double: return reader.ReadDouble();
				case TypeCode.Decimal: return reader.ReadDecimal();
				case TypeCode.String: return reader.ReadString();
				default: return new IntPtr(reader.ReadInt64());
			}
		}
	}
}
