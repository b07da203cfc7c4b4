/*
 * Reads named manifest resources and returns them as byte arrays or streams, with each name
 * fetched by key from FeatureFlags. Each read method opens its stream through OpenManifestStream
 * and passes it to StreamHelper.ReadAllBytes. DownloadStream instead fetches an address with
 * WebRequest and buffers the whole response in memory.
 */
namespace Resources
{
	//статические методы, возвращают содержимое ресурсов этой сборки
	internal class ResourceLoader
	{

		internal static byte[] ReadSchemaBytes()
		{
			System.IO.Stream str = OpenManifestStream(Config2.FeatureFlags.GetString(216190));
			return aqh.StreamHelper.ReadAllBytes(str, true);
		}

		internal static byte[] ReadDataBytes()
		{
			System.IO.Stream str = OpenManifestStream(Config2.FeatureFlags.GetString(216238));
			return aqh.StreamHelper.ReadAllBytes(str, true);
		}

		internal static byte[] ReadIndexBytes()
		{
			System.IO.Stream str = OpenManifestStream(
				Config2.FeatureFlags.GetString(216294));
			return aqh.StreamHelper.ReadAllBytes(str, true);
		}

    internal static byte[] ReadEmbeddedBytes()
    {
      using (var str = OpenManifestStream(
        Config2.FeatureFlags.GetString(216350)
        ))
      {
        return aqh.StreamHelper.ReadAllBytes(str, false);
      }
    }

    internal static byte[] ReadPackageBytes()
    {
      using (var str = OpenManifestStream(
        Config2.FeatureFlags.GetString(216412)
        ))
      {
        return aqh.StreamHelper.ReadAllBytes(str, false);
      }
    }

		[Markup2.Flag(true)]
		public static System.IO.Stream OpenResourceStream()
		{
			return OpenManifestStream(
				Config2.FeatureFlags.GetString(216490)
				);
		}

		[Markup2.Flag(true)]
		public static byte[] ReadResourceBytes()
		{
			using(var s = OpenResourceStream())
			{
				return aqh.StreamHelper.ReadAllBytes(s, false);
			}
		}


		public ResourceLoader(){}

		/// <summary>
		/// GetCallingAssembly gives the assembly of the method that called this one;
		/// GetManifestResourceStream returns null when no resource has that name.
		/// </summary>
		internal static System.IO.Stream OpenManifestStream(string name)
		{
			return System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
		}

    internal static System.IO.Stream DownloadStream(string address)
    {
      var request = System.Net.WebRequest.Create(address);
      var response = request.GetResponse();

      var ms = new System.IO.MemoryStream();
      using (var stream = response.GetResponseStream())
      {
        crq.ConversionHelper.CopyStream(stream, ms);
      }
      // The response is copied into memory and rewound to the start so the caller reads from the
      // beginning; the caller owns the returned stream.
      ms.Position = 0;
      return ms;
    }

	}
}
