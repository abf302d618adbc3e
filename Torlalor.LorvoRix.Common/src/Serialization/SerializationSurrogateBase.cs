namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;
	using System.Reflection;
	using System.Runtime.ExceptionServices;
	using System.Runtime.Serialization;

	/// <summary>
	/// The base of every surrogate: names the type it serializes. A surrogate's public
	/// Read(IBinaryReader), Read(IBinaryReader, Version) and Write(IBinaryWriter, object) are
	/// called whether or not it declares the interfaces.
	/// </summary>
	public abstract class SerializationSurrogateBase
	{
		private readonly Type m_TargetType;

		protected SerializationSurrogateBase(Type targetType)
		{
			m_TargetType = targetType;
		}

		/// <summary>The type this surrogate reads and writes.</summary>
		public Type TargetType
		{
			get { return m_TargetType; }
		}

		/// <summary>Reads with the version's layout where the surrogate has one, else with its plain Read.</summary>
		internal object ReadObject(IBinaryReader reader, Version version)
		{
			IVersionBasedSerializer versioned = this as IVersionBasedSerializer;
			if (version != null && versioned != null)
			{
				return versioned.Read(reader, version);
			}
			ISerializationSurrogate surrogate = this as ISerializationSurrogate;
			if (surrogate != null)
			{
				return surrogate.Read(reader);
			}
			return Invoke("Read", new[] { typeof(IBinaryReader) }, reader);
		}

		internal void WriteObject(IBinaryWriter writer, object graph)
		{
			ISerializationSurrogate surrogate = this as ISerializationSurrogate;
			if (surrogate != null)
			{
				surrogate.Write(writer, graph);
				return;
			}
			Invoke("Write", new[] { typeof(IBinaryWriter), typeof(object) }, writer, graph);
		}

		private object Invoke(string name, Type[] parameterTypes, params object[] arguments)
		{
			MethodInfo method = GetType().GetMethod(name, parameterTypes);
			if (method == null)
			{
				throw new SerializationException(GetType().FullName + " has no public " + name + " method.");
			}
			try
			{
				return method.Invoke(this, arguments);
			}
			catch (TargetInvocationException exception)
			{
				ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
				throw;
			}
		}
	}
}
