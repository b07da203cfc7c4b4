using System.Security.Cryptography;

namespace bla
{
	/// <summary>
	/// An RSA public key (modulus and exponent) that checks the signature of the licence data.
	/// </summary>
	internal class CipherTransform
	{
		private byte[] modulus;

		private byte[] exponent;

		internal CipherTransform(byte[] modulus, byte[] exponent)
		{
			this.modulus = modulus;
			this.exponent = exponent;
		}

		/// <summary>
		/// Throws a CryptographicException unless signature is the key's SHA-1 signature of data.
		/// A key without modulus or exponent verifies nothing.
		/// </summary>
		internal void aeqq(byte[] data, byte[] signature)
		{
			RSAParameters parameters = new RSAParameters();
			parameters.Modulus = this.modulus;
			parameters.Exponent = this.exponent;
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportParameters(parameters);
				if (!rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature))
				{
					throw new CryptographicException();
				}
			}
		}
	}
}
