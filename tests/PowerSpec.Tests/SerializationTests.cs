/*
 * Round-trips objects through the library's BinaryFormatter with surrogates registered on the
 * shared TypeSurrogateSelector. One is found by method name, one reads by version, and a
 * collection surrogate handles List<Holder>. A read under a version below 2.0 gives a Holder
 * without its Item.
 */
using System;
using System.Collections.Generic;
using Torlalor.LorvoRix.Common.Serialization;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class SerializationTests
	{
		public class Item { public string Name; public short Small; public DateTime When; public bool Flag; }

		public class Holder { public double Value; public Item Inner; }

		/// <summary>A surrogate that declares no interface, so the formatter calls its Read/Write by name.</summary>
		public class ItemSurrogate : SerializationSurrogateBase
		{
			public ItemSurrogate() : base(typeof(Item)) { }

			/// <summary>
			/// Reads the fields in the order Write puts them; changing one without the other shifts
			/// every later field.
			/// </summary>
			public object Read(IBinaryReader r) { return new Item { Name = r.ReadString(), Small = r.ReadInt16(), When = r.ReadDateTime(), Flag = r.ReadBoolean() }; }

			public void Write(IBinaryWriter w, object graph) { Item i = (Item)graph; w.Write(i.Name); w.Write(i.Small); w.Write(i.When); w.Write(i.Flag); }
		}

		/// <summary>Before 2.0 a Holder had no Inner.</summary>
		public class HolderSurrogate : SerializationSurrogateBase, ISerializationSurrogate, IVersionBasedSerializer
		{
			public HolderSurrogate() : base(typeof(Holder)) { }

			public object Read(IBinaryReader r) { return new Holder { Value = r.ReadDouble(), Inner = (Item)r.ReadObjectAs(typeof(Item)) }; }

			/// <summary>
			/// Versions below 2.0 read only Value and leave Inner null; 1.5 takes this branch,
			/// while 9.1 goes to the full Read.
			/// </summary>
			public object Read(IBinaryReader r, Version version) { return version < new Version(2, 0) ? new Holder { Value = r.ReadDouble() } : Read(r); }

			public void Write(IBinaryWriter w, object graph) { Holder h = (Holder)graph; w.Write(h.Value); w.WriteObjectAs(h.Inner, typeof(Item)); }
		}

		[Fact]
		public void RegisteredTypesRoundTripInTheLayoutOfTheirVersion()
		{
			TypeSurrogateSelector.Instance.Register(new ItemSurrogate());
			TypeSurrogateSelector.Instance.Register(new HolderSurrogate(), 7);
			TypeSurrogateSelector.Instance.Register(new GenericCollectionSerializationSurrogate<Holder>(typeof(List<Holder>)));
			DateTime when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			List<Holder> list = new List<Holder> { new Holder { Value = 1.5, Inner = new Item { Name = "ä b", Small = -3, When = when, Flag = true } }, new Holder { Value = 2, Inner = new Item() } };
			BinaryFormatter formatter = new BinaryFormatter();

			byte[] data = formatter.ToByteArray(list);
			// A hundred zero bytes after the data are left unread and do not change the result.
			Array.Resize(ref data, data.Length + 100);
			List<Holder> read = (List<Holder>)formatter.FromByteArray(data, new Version(9, 1));
			Assert.Equal(2, read.Count);
			Assert.Equal(1.5, read[0].Value);
			Assert.Equal("ä b", read[0].Inner.Name);
			Assert.Equal(-3, read[0].Inner.Small);
			Assert.Equal(when, read[0].Inner.When);
			Assert.True(read[0].Inner.Flag);
			Assert.Null(read[1].Inner.Name);

			byte[] old = formatter.ToByteArray(new Holder { Value = 7, Inner = new Item() });
			// Twelve bytes remain: the eight of the double Value and the four before it. The 1.5
			// read stops after Value, so the cut-off Item is never needed.
			Array.Resize(ref old, 4 + 8);
			Holder oldHolder = (Holder)formatter.FromByteArray(old, new Version(1, 5), typeof(Holder));
			Assert.Equal(7, oldHolder.Value);
			Assert.Null(oldHolder.Inner);

			// Uri has no registered surrogate, so writing it throws.
			Assert.Throws<System.Runtime.Serialization.SerializationException>(() => formatter.ToByteArray(new Uri("http://localhost/")));
		}
	}
}
