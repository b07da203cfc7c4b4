/*
 * Stands for a region object in the handle table, carrying only its id and reporting
 * GraphicType.Region, with no geometry.
 */
using System.Drawing;

namespace Regions
{
	internal class RegionObject : IGraphicObject
	{
		private uint id;
		internal RegionObject()
		{
		}
		GraphicType IGraphicObject.Type
		{
			get
			{
				return GraphicType.Region;
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		public uint GetObjectId()
		{
			return this.id;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetObjectId(uint value)
		{
			this.id = value;
		}
	}
}
