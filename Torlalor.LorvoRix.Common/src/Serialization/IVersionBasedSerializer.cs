namespace Torlalor.LorvoRix.Common.Serialization
{
	using System;

	/// <summary>
	/// A surrogate whose layout depends on the version of the program that wrote the data.
	/// </summary>
	public interface IVersionBasedSerializer
	{
		object Read(IBinaryReader reader, Version version);
	}
}
