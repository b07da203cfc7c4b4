/*
 * Base for objects that write themselves through BinaryDataWriter; Serialize runs Write into a new
 * MemoryStream and returns it with Position after the written bytes, so a reader must rewind
 * first.
 */
using Binary;
using System.IO;

namespace Serialization3
{
	internal abstract class BinaryRecord
	{
		[Markup2.FlagAttribute(true)]
		internal abstract void Write(BinaryDataWriter writer);

		internal MemoryStream Serialize()
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryDataWriter writer = new BinaryDataWriter(memoryStream);
			this.Write(writer);
			return memoryStream;
		}
	}
}
