using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageFormats {
	/// <summary>
	/// Small helpers for image formats and points.
	/// </summary>
	internal static class ImageFormatHelper {
		/// <summary>
		/// The image format whose installed encoder lists the given file extension (".png" or
		/// "png", case ignored); the fallback when no encoder lists it.
		/// </summary>
		internal static ImageFormat ResolveImageFormat(string extension, ImageFormat fallback) {
			if (extension == null)
				return fallback;
			string pattern = "*." + extension.TrimStart('.').ToUpperInvariant();
			if (pattern.Length <= 2)
				return fallback;
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders()) {
				if (codec.FilenameExtension == null)
					continue;
				foreach (string part in codec.FilenameExtension.Split(';')) {
					if (part.Trim().ToUpperInvariant() == pattern)
						return new ImageFormat(codec.FormatID);
				}
			}
			return fallback;
		}

		/// <summary>
		/// A copy of the point, so that the caller may change it without touching the source.
		/// </summary>
		internal static PointF ClonePoint(PointF point) => new PointF(point.X, point.Y);
	}
}
