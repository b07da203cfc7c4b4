/*
 * Plays back picture data into a DrawingGroup. The reader is wrapped in a PlaybackHost, a
 * PathRenderer collects the output, and one of two players drives playback at the given location
 * and size; the renderer's ClipGroup is returned.
 */
using ady;
using cej;
using Images;
using Metafile.Playback;
using Playback;
using RecordProcessing;
using Rendering8;
using System.Drawing;
using zw;

namespace ShapeRendering4
{
    internal class ShapeRenderer
    {
        public static DrawingGroup RenderImage(ImageElement image)
        {
            IconImageReader reader = new IconImageReader(image.Data());
            return RenderShape(reader, image.Location(), image.Size());
        }

        public static DrawingGroup RenderShape(IconImageReader reader, PointF location, SizeF size)
        {
            PlaybackHost host = new PlaybackHost(reader);
            PathRenderer renderer = new PathRenderer(host);
            // Readers that report EMF-only, EMF+-only or EMF+ dual content go to
            // MetafileRecordPlayer; all others use RecordPlayer.
            if (!reader.IsEmfOnly() && (!reader.IsEmfPlusOnly() && !reader.IsEmfPlusDual()))
            {
                RecordPlayer player = new RecordPlayer(host, renderer);
                player.Play(location, size);
            }
            else
            {
                RecordProcessorBase processor = new MetafileRecordPlayer(host, renderer);
                processor.Process(location, size);
            }
            return renderer.ClipGroup;
        }
    }
}
