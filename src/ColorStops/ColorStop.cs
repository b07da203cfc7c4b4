/*
 * A mutable gradient stop that pairs a color with a position. FillFormat divides the position by
 * 100, so 0 to 100 maps to the start and end of the gradient.
 */
namespace ColorStops
{
    using System.Drawing;

    internal class ColorStop
    {
        private Color _Color;

        private float _Position;

        [System.Runtime.CompilerServices.SpecialName]
        public Color GetColor() => _Color;

        [System.Runtime.CompilerServices.SpecialName]
        public void SetColor(Color value) => _Color = value;

        [System.Runtime.CompilerServices.SpecialName]
        public float GetPosition() => _Position;

        [System.Runtime.CompilerServices.SpecialName]
        public void SetPosition(float value) => _Position = value;
    }
}
