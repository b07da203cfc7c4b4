/*
 * Holds an image, its codec and its encoder parameters; because this is a struct, setters called
 * on a copy leave the original unchanged.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Imaging9
{
    internal struct ImageSaveOptions
    {
        private Image image;

        private bcw.ImageCodec format;

        private EncoderParameters encoderParameters;

        public void SetImage(Image value) => this.image = value;

        public void SetFormat(bcw.ImageCodec value) => this.format = value;

        public void SetEncoderParameters(EncoderParameters value) => this.encoderParameters = value;
    }
}
