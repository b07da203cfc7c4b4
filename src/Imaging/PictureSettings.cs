namespace Imaging
{
	/// <summary>
	/// The four numeric settings a layout markup entry gives a picture (read from its cx, cy,
	/// shadow and animated attributes and applied when above zero); kept with the picture.
	/// </summary>
	internal class PictureSettings
	{
		private double pitch;
		private double pan;
		private double speed;
		private double gain;

		internal void SetPitch(double value)
		{
			this.pitch = value;
		}

		internal void SetPan(double value)
		{
			this.pan = value;
		}

		internal void SetSpeed(double value)
		{
			this.speed = value;
		}

		internal void SetGain(double value)
		{
			this.gain = value;
		}
	}
}
