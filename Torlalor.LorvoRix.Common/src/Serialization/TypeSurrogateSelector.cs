namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The surrogates the BinaryFormatter uses, by type. A surrogate registered with a type code
	/// names its type in the stream by that code, the others by the type's full name.
	/// </summary>
	public sealed class TypeSurrogateSelector
	{
		private static readonly TypeSurrogateSelector s_Instance = new TypeSurrogateSelector();

		private readonly Dictionary<Type, SerializationSurrogateBase> m_ByType = new Dictionary<Type, SerializationSurrogateBase>();
		private readonly Dictionary<string, SerializationSurrogateBase> m_ByName = new Dictionary<string, SerializationSurrogateBase>();
		private readonly Dictionary<int, SerializationSurrogateBase> m_ByCode = new Dictionary<int, SerializationSurrogateBase>();
		private readonly Dictionary<Type, int> m_Codes = new Dictionary<Type, int>();

		private TypeSurrogateSelector()
		{
		}

		public static TypeSurrogateSelector Instance
		{
			get { return s_Instance; }
		}

		/// <summary>Registers the surrogate for its type; a later one for the same type replaces it.</summary>
		public void Register(SerializationSurrogateBase surrogate)
		{
			Register(surrogate, 0);
		}

		/// <summary>Registers the surrogate with the type code (above 0) that stands for its type in the stream.</summary>
		public void Register(SerializationSurrogateBase surrogate, int typeCode)
		{
			lock (m_ByType)
			{
				m_ByType[surrogate.TargetType] = surrogate;
				m_ByName[surrogate.TargetType.FullName] = surrogate;
				if (typeCode > 0)
				{
					m_ByCode[typeCode] = surrogate;
					m_Codes[surrogate.TargetType] = typeCode;
				}
			}
		}

		/// <summary>The surrogate for the type or the nearest of its base types; null when none.</summary>
		internal SerializationSurrogateBase GetSurrogate(Type type)
		{
			lock (m_ByType)
			{
				SerializationSurrogateBase surrogate;
				for (Type t = type; t != null; t = t.BaseType)
				{
					if (m_ByType.TryGetValue(t, out surrogate))
					{
						return surrogate;
					}
				}
				return null;
			}
		}

		internal SerializationSurrogateBase GetSurrogate(string typeName)
		{
			lock (m_ByType)
			{
				SerializationSurrogateBase surrogate;
				return m_ByName.TryGetValue(typeName, out surrogate) ? surrogate : null;
			}
		}

		internal SerializationSurrogateBase GetSurrogate(int typeCode)
		{
			lock (m_ByType)
			{
				SerializationSurrogateBase surrogate;
				return m_ByCode.TryGetValue(typeCode, out surrogate) ? surrogate : null;
			}
		}

		/// <summary>The type code the type was registered with, 0 when none.</summary>
		internal int GetTypeCode(Type type)
		{
			lock (m_ByType)
			{
				int code;
				return m_Codes.TryGetValue(type, out code) ? code : 0;
			}
		}
	}
}
