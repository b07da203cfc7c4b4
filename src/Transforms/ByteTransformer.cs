namespace Transforms
{
  internal class ByteTransformer
  {
    public static byte[] TransformBytes(byte[] bytes)
    {
      // The result of adz.BinaryTransform.afqm is returned as is.
      return adz.BinaryTransform.afqm(bytes);
    }
  }
}
