namespace bgb
{
	/// <summary>
	/// A drawing object on its way out, with what the drawing writer knows about it: the export
	/// writer it belongs to (Context), the chart that hosts it, how it is anchored, its index and
	/// the relationship ids made for its picture or chart and its hyperlink.
	/// </summary>
	internal class ItemWrapper
	{
		internal bwf.DrawingObject Shape;
		internal Export.ExportWriter Context;
		internal bool IsNested;

		internal ItemWrapper(Export.ExportWriter writer, bwf.DrawingObject shape)
		{
			this.Context = writer;
			this.Shape = shape;
		}

		/// <summary>
		/// The chart whose drawing this is, or null for a sheet drawing.
		/// </summary>
		internal bpr.ChartModel2 Host
		{
			get { return this.Context.Chart; }
		}

		/// <summary>
		/// A shape in a chart is anchored relative to the chart's size; other shapes follow
		/// their edit mode (absolute, two cells, or else one cell).
		/// </summary>
		internal su.AnchorType Anchor
		{
			get
			{
				if (this.Context.Chart != null)
				{
					return su.AnchorType.RelativeSize;
				}
				switch (this.Shape.GetEditMode())
				{
					case yg.Direction.Absolute:
						return su.AnchorType.Absolute;
					case yg.Direction.TwoCell:
						return su.AnchorType.TwoCell;
					default:
						return su.AnchorType.OneCell;
				}
			}
		}

		/// <summary>
		/// The index the writer gives the object (the one it was read with, when it has one).
		/// </summary>
		internal int ShapeId
		{
			get { return this.Context.GetOrAssignIndex(this.Shape); }
		}

		/// <summary>
		/// True for a picture whose image is linked rather than embedded.
		/// </summary>
		internal bool IsExternal
		{
			get
			{
				Imaging.PictureElement picture = this.Shape as Imaging.PictureElement;
				return picture != null && picture.IsLocked();
			}
		}

		/// <summary>
		/// The relationship id registered for the object's picture or chart, or null.
		/// </summary>
		internal string RelationshipId
		{
			get
			{
				Imaging.PictureElement picture = this.Shape as Imaging.PictureElement;
				if (picture != null)
				{
					object key = picture.IsLocked() ? (object)picture.GetAltText() : picture.GetImageIndex();
					return (string)this.Context.NameMap[key];
				}
				br.ChartSeries series = this.Shape as br.ChartSeries;
				if (series != null)
				{
					foreach (Imaging3.ImageRegistry registry in this.Context.Registries)
					{
						if (registry.Owner == series.GetChart())
						{
							return registry.algo;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The relationship id registered for the object's hyperlink, or null.
		/// </summary>
		internal string HyperlinkId
		{
			get
			{
				if (this.Shape.GetHyperlink() == null)
				{
					return null;
				}
				return (string)this.Context.FieldTextMap[this.Shape.GetHyperlink()];
			}
		}
	}
}
