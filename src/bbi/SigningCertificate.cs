using System;
using System.Security.Cryptography.X509Certificates;

namespace bbi
{
	/// <summary>
	/// A certificate a package is signed with: the certificate and its private key (GetCertificate), the
	/// comment written with the signature (GetComment) and the signing time (GetSigningTime), taken when the
	/// signing certificate is made.
	/// </summary>
	public class SigningCertificate
	{
		private X509Certificate2 certificate;
		private string comment;
		private DateTime signingTime;

		public SigningCertificate(X509Certificate2 certificate, string comment)
		{
			this.certificate = certificate;
			this.comment = comment;
			this.signingTime = DateTime.Now;
		}

		internal X509Certificate2 GetCertificate()
		{
			return this.certificate;
		}

		internal string GetComment()
		{
			return this.comment;
		}

		internal DateTime GetSigningTime()
		{
			return this.signingTime;
		}
	}
}
