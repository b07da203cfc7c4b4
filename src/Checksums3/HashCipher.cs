/*
 * Wraps one MD5 instance: hash in steps with TransformBlock and then TransformFinal and read the
 * digest through HashValue, or hash a whole array with ComputeHash. Reset starts a new stepwise
 * hash.
 */
using System.Security.Cryptography;

namespace Checksums3
{
	internal class HashCipher
	{
		private System.Security.Cryptography.MD5 md5;
		public HashCipher()
		{
			this.md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		}
		public void Reset()
		{
			this.md5.Initialize();
		}
		public void TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
		{
			this.md5.TransformBlock(input, inputOffset, inputCount, output, outputOffset);
		}
		public void TransformFinal(byte[] input, int inputOffset, int inputCount)
		{
			this.md5.TransformFinalBlock(input, inputOffset, inputCount);
		}
		/// <summary>
		/// The MD5 Hash property is only available after TransformFinal or ComputeHash has finished
		/// a hash.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] HashValue()
		{
			return this.md5.Hash;
		}
		public byte[] ComputeHash(byte[] data)
		{
			return this.md5.ComputeHash(data);
		}
	}
}
