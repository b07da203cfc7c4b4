/*
 * Wraps the output of TransformBytes in a Guid, whose constructor requires exactly 16 bytes.
 */
namespace Identifiers
{
  using System;
  using Transforms;
  
  internal class GuidConverter
  {
    [Markup2.FlagAttribute(true)]
    internal static Guid BytesToGuid(byte[] bytes)
    {
      return new Guid(ByteTransformer.TransformBytes(bytes));
    }
  }
}
