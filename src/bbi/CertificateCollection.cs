using System.Collections;

namespace bbi
{
	/// <summary>
	/// The certificates a package is signed with, in the order they were added; each gives one
	/// signature part.
	/// </summary>
	public class CertificateCollection : IEnumerable
	{
		private ArrayList certificates = new ArrayList();

		public void Add(SigningCertificate certificate)
		{
			this.certificates.Add(certificate);
		}

		public IEnumerator GetEnumerator()
		{
			return this.certificates.GetEnumerator();
		}
	}
}
