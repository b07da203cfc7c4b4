/*
 * Hands out a fill or stroke brush according to the current brushKind. For the Gradient kind,
 * fills come from gradientFactory for the given bounds and strokes come from gradientFiller for a
 * path and pen. The texture, hatch and picture kinds return the stored brush objects themselves,
 * and any other kind gets a new white solid brush. SetImageBrush switches the kind to Texture and
 * stores the brush built by textureFill. ImageFactory and HatchFactory create their helpers on
 * first use and return the same instance afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Brushes.Gradient;

namespace Brushes2 {
    /// <summary>
    /// 画笔样式类
    /// </summary>
    internal class BrushProvider {
        /// <summary>
        /// 线性渐变画笔渐变参数
        /// </summary>
        private GradientBrushFactory gradientFactory;
        /// <summary>
        /// 画笔填充参数枚举
        /// </summary>
        private bht.BrushKind brushKind;
        /// <summary>
        /// 图片填充辅助类
        /// </summary>
        private TextureFills.TextureFill textureFill;
        /// <summary>
        /// 画笔纹理画刷
        /// </summary>
        private HatchBrush hatchBrush;
        /// <summary>
        /// 图片纹理画刷
        /// </summary>
        private TextureBrush textureBrush;
        /// <summary>
        /// 图片纹理画刷
        /// </summary>
        private TextureBrush pictureBrush;
        /// <summary>
        /// 线条辅助类
        /// </summary>
        private Gradients.GradientFiller gradientFiller;
        /// <summary>
        /// 参数设置类
        /// </summary>
        private Fill.FillStyle fillStyle;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fillStyle">参数设置类</param>
        public BrushProvider(Fill.FillStyle fillStyle)
        {
            this.fillStyle = fillStyle;
            // textureFill is created here because SetImageBrush reads the field directly rather
            // than going through ImageFactory.
            textureFill = new TextureFills.TextureFill();
        }
        internal TextureFills.TextureFill ImageFactory() {
            if (textureFill == null) textureFill = new TextureFills.TextureFill();
            return textureFill;
        }
        internal Gradients.GradientFiller HatchFactory()
        {
            // Within this class gradientFiller is created only here, and GetStrokeBrush's Gradient
            // case reads the field directly, so this must run before a gradient stroke brush is
            // requested.
            if (gradientFiller == null) gradientFiller = new Gradients.GradientFiller();
            return gradientFiller;
        }
        /// <summary>
        /// 图片渐变填充方式
        /// </summary>
        /// <param name="image">图片对象</param>
        /// <param name="path">路径</param>
        internal void SetImageBrush(Image image, GraphicsPath path)
        {
            // The kind is set before the brush is built. If CreateBrush throws, or returns
            // something other than a TextureBrush, the cast fails with brushKind already set to
            // Texture and textureBrush unchanged.
            brushKind = bht.BrushKind.Texture;
            textureBrush = (TextureBrush)this.textureFill.CreateBrush(image, path);
        }

        /// <summary>
        /// 返回画笔
        /// </summary>
        /// <param name="bounds">外接矩形</param>
        /// <returns>新建画笔</returns>
        public Brush GetBrush(RectangleF bounds)
        {
            Brush solidBrush;
            switch (this.brushKind)
            {
                case bht.BrushKind.Gradient:
                    {
                        // Reverse is passed as false, so fill brushes never use the factory's
                        // color swap.
                        solidBrush = this.gradientFactory.CreateBrush(bounds, false);
                        break;
                    }
                case bht.BrushKind.Texture:
                    {
                        // This returns the stored instance itself, so a caller that disposes or
                        // transforms it affects every later call until SetImageBrush replaces it.
                        solidBrush = this.textureBrush;
                        break;
                    }
                case bht.BrushKind.Hatch:
                    {
                        solidBrush = this.hatchBrush;
                        break;
                    }
                case bht.BrushKind.Picture:
                    {
                        solidBrush = this.pictureBrush;
                        break;
                    }
                default:
                    {
                        // Unknown or unset kinds fall back to a white brush that, unlike the
                        // stored brushes, is new on each call.
                        solidBrush = new SolidBrush(Color.White);
                        break;
                    }
            }
            return solidBrush;
        }

        /// <summary>
        /// 返回线条画刷
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="pen">线条对象</param>
        /// <param name="doubleLine">是否双线</param>
        /// <param name="shortenBy">减少的长度</param>
        /// <returns></returns>
        public Brush GetStrokeBrush(GraphicsPath path, Pen pen, bool doubleLine, float shortenBy)
        {
            Brush solidBrush;
            switch (this.brushKind)
            {
                case bht.BrushKind.Gradient:
                    {
                        // Strokes use gradientFiller rather than gradientFactory, passing the
                        // path, pen, double-line flag and shortening length straight through.
                        solidBrush = this.gradientFiller.CreateBrush(path, pen, doubleLine, shortenBy);
                        break;
                    }
                case bht.BrushKind.Texture:
                    {
                        solidBrush = this.textureBrush;
                        break;
                    }
                case bht.BrushKind.Hatch:
                    {
                        solidBrush = this.hatchBrush;
                        break;
                    }
                case bht.BrushKind.Picture:
                    {
                        solidBrush = this.pictureBrush;
                        break;
                    }
                default:
                    {
                        solidBrush = new SolidBrush(Color.White);
                        break;
                    }
            }
            return solidBrush;
        }
    }
}
