/*
 * Holds two scale values, each starting at 1, which the state writer sets from fill and stroke
 * alpha, and writes them as a graphics-state resource object.
 */
using adq;
using aqw;
using awn;
using bxa;
using Client.Settings2;
using Config2;

namespace Transforms2
{
	internal class ScaleTransform : NodeBase
	{
		private float scaleX;

		private float scaleY;

		internal ScaleTransform(IDocumentContext documentContext)
			: base(documentContext)
		{
			scaleX = 1f;
			scaleY = 1f;
		}

		public override void Accept(ContentWriter writer)
		{
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue(FeatureFlags.atbh(570498), FeatureFlags.atbh(570512));
			// Under the PdfA compliance policy, two fixed name values are written instead and the
			// scale values are left out.
			if (aeid.GetSettings().GetPolicy() == ComplianceLevel.PdfA)
			{
				writer.WriteNameValue(FeatureFlags.atbh(570536), FeatureFlags.atbh(570546));
				writer.WriteNameValue(FeatureFlags.atbh(570556), FeatureFlags.atbh(570566));
			}
			else
			{
				writer.WriteNameNumber(FeatureFlags.atbh(570576), scaleX);
				writer.WriteNameNumber(FeatureFlags.atbh(570586), scaleY);
			}
			writer.EndDictionary();
			writer.EndObject();
		}

		internal bool Equals(ScaleTransform other)
		{
			// Both scales must match by exact float equality, and null never matches, so a state
			// with no scale style always gets its first resource written.
			if (other != null && GetScaleX() == other.GetScaleX())
			{
				return GetScaleY() == other.GetScaleY();
			}
			return false;
		}

		internal override RecordKind GetResourceKind()
		{
			return RecordKind.GraphicsState;
		}

		internal float GetScaleX()
		{
			return scaleX;
		}

		internal void SetScaleX(float value)
		{
			scaleX = value;
		}

		internal float GetScaleY()
		{
			return scaleY;
		}

		internal void SetScaleY(float value)
		{
			scaleY = value;
		}
	}
}
