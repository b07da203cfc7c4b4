using Config2;

namespace Framing
{
	/// <summary>
	/// The mask of an indexed image in the exported document: an image object of the image's
	/// size whose data is the mask, one byte a pixel, which the image's header refers to.
	/// </summary>
	internal class PayloadFrame : RasterRecording.RasterRecorder
	{
		private readonly byte[] data;
		private readonly int width;
		private readonly int height;

		internal PayloadFrame(adq.IDocumentContext context, byte[] maskData, int width, int height)
			: base(context)
		{
			this.data = maskData;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The same object kind, size and bit depth entries an image header has
		/// (ImageRecording.ImageRecorder), with 8 bits a pixel.
		/// </summary>
		internal override void WriteHeaderExtras(aqw.ContentWriter serializer)
		{
			serializer.WriteNameValue(FeatureFlags.GetString(571162), FeatureFlags.GetString(571176));
			serializer.WriteNameValue(FeatureFlags.GetString(571196), FeatureFlags.GetString(571216));
			serializer.WriteNameInteger(FeatureFlags.GetString(571232), this.width);
			serializer.WriteNameInteger(FeatureFlags.GetString(571248), this.height);
			serializer.WriteNameInteger(FeatureFlags.GetString(571266), 8);
		}

		/// <summary>
		/// The mask bytes go into the stream before the object is written.
		/// </summary>
		public override void WriteObject(aqw.ContentWriter serializer)
		{
			if (this.data != null)
			{
				this.WriteBytes(this.data, 0, this.data.Length);
			}
			base.WriteObject(serializer);
		}
	}
}
