namespace Transforms
{
  internal class ByteTransformer
  {
    public static byte[] TransformBytes(byte[] bytes)
    {
      // The digest of Hashing2.BinaryTransform.ComputeHash is returned as is.
      return Hashing2.BinaryTransform.ComputeHash(bytes);
    }
  }
}
