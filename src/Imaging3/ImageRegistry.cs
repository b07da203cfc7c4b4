/*
 * Collects the images and package relationships of one chart part. The constructor creates an
 * ExportWriter over this registry and, if the writer's akng is set, registers a first relation for
 * it. RegisterImage then stores each non-empty image and gives it the next id from AddRelation.
 * Ids derive from the size of Relations, so removing entries would let a later id repeat an
 * earlier one.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using App.Data;

namespace Imaging3
{
	internal class ImageRegistry
	{
		internal ImageRegistry(Web.Build.SiteBuilder context, bpr.ChartModel2 owner)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.CurrentIndex = -1;
			this.Images = new ArrayList();
			this.Relations = new ArrayList();
			this.Context = context;
			this.Owner = owner;
			this.Source = new Export.ExportWriter(this);
			// Without akng there is no writer and no first relation, so the first image gets the
			// id ending in 1 instead of 2.
			if (this.Source.akng == null)
			{
				this.Source = null;
				return;
			}
			this.Source.DocumentTitle = this.AddRelation(Config2.FeatureFlags.atbh(433468), Config2.FeatureFlags.atbh(433638) + this.Source.akng, null);
		}

		internal string RegisterImage(byte[] data)
		{
			if (data != null && data.Length != 0)
			{
				ImageCache.CachedImage cachedImage = new ImageCache.CachedImage();
				cachedImage.Data = data;
				// Image.FromStream throws ArgumentException when the bytes are not a readable
				// image. Only the image's RawFormat is used, as input to BuildImageFileName.
				Image image = Image.FromStream(new MemoryStream(data));
				cachedImage.MimeType = Converters2.EnumTextMapper.BuildImageFileName(Config2.FeatureFlags.atbh(433666), this.Context.NextFreeId(), image.RawFormat);
				this.Images.Add(cachedImage);
				cachedImage.RelationId = this.AddRelation(Config2.FeatureFlags.atbh(433680), Config2.FeatureFlags.atbh(433830) + cachedImage.MimeType, null);
				return cachedImage.RelationId;
			}
			return null;
		}

		private string AddRelation(string type, string target, string mode)
		{
			// Each id is the fixed prefix plus Count + 1, taken before the add. For example, the
			// third relation gets the prefix followed by 3.
			string text = Config2.FeatureFlags.atbh(433852) + (this.Relations.Count + 1);
			ConnectionSettings value = new ConnectionSettings(text, type, target, mode);
			this.Relations.Add(value);
			return text;
		}

		internal bpr.ChartModel2 Owner;

		internal int CurrentIndex;

		internal ArrayList Images;

		internal ArrayList Relations;

		internal string BaseName;

		internal Export.ExportWriter Source;

		internal Web.Build.SiteBuilder Context;

		/// <summary>
		/// Number of the chart this registry belongs to.
		/// </summary>
		internal int algl;

		/// <summary>
		/// Relationship id made for the chart.
		/// </summary>
		internal string algo;

		/// <summary>
		/// The chart's number (algl) and the relationships of its drawing part (Relations) under
		/// the names the package exporters read them by.
		/// </summary>
		internal int Index
		{
			get { return this.algl; }
		}

		/// <summary>
		/// LinkEntries and algn return the same Relations list, so a change made through one is
		/// seen through the other.
		/// </summary>
		internal ArrayList LinkEntries
		{
			get { return this.Relations; }
		}

		internal ArrayList algn
		{
			get { return this.Relations; }
		}
	}
}
