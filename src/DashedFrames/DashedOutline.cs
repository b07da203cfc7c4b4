/*
 * Draws a stroked outline whose geometry is given as data handed to a ShapeBuilder: one named
 * adjust value, five operation rules, one style rule, and one path segment made of a move and two
 * cubic curves. Draw reads the first adjust value, or 50000 by default, builds the ShapeBuilder
 * and applies the default render quality. It then asks the builder for paths sized to a rectangle
 * taken from the shape's bounds. Each returned path is stroked with the shape's line pen unless
 * the stroke is none, and none of the paths is filled. The text is drawn afterwards, and the
 * previous smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Config2;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using NamedValues;
using Operations;
using Styles;
using PathSegments;
using PathEngine;
using Points;
using App.Diagrams.Rendering;
using cbf;
using bpd;
using bho;
using cld;

namespace DashedFrames
{
    internal class DashedOutline : ShapeRenderer
    {
        internal DashedOutline( RenderContext newLabel, float newTextLeft, float newTextTop, DiagramShape newTextbox )
            : base( newLabel, newTextLeft, newTextTop, newTextbox )
        {
        }

        internal override void Draw()
        {
            // When feature flag 12964 is enabled, Draw returns at once and draws nothing, not even
            // text.
            if( FeatureFlags.IsEnabled( 12964 ) )
            {
                return;
            }
                
            long   ln_adj1 =   0;
            
            // Missing extra data and an empty adjust list both fall back to 50000. Only the first
            // adjust value is read, and Convert.ToInt64 throws if that value can't be converted to
            // a long.
            if( Format.extra != null)
            {
                if( Format.extra.AdjustValues.Count > 0 )
                {
                    ln_adj1 =	Convert.ToInt64(Format.extra.AdjustValues[0]);
                }
                else
                {
                    ln_adj1   =  50000;
                }                               
            }
            else
            {
                ln_adj1   =  50000;
            }
            
            

            NamedValue[]  av_gdList = new    NamedValue[1];       
            // The adjust value is paired with a name taken from FeatureFlags.GetString.
            av_gdList[0] = new NamedValue( FeatureFlags.GetString(256062),  ln_adj1 );
            NamedValue[] av_gdList2 = av_gdList; 
                        
            // The five rules are built in a fixed order and passed on as one array, and only the
            // last one passes true as its final argument.
            OperationRule[]   amd_AhList = new OperationRule[5];
            amd_AhList[0] = new OperationRule( FeatureFlags.GetString(256074), PropertyKind.EForm3D, -27273042329602L, 27273042316901L, 100000L, false);
            amd_AhList[1] = new OperationRule( FeatureFlags.GetString(256082), PropertyKind.EXYvalue, -27273042329608L, -27273042329612L, 2L, false);
            amd_AhList[2] = new OperationRule( FeatureFlags.GetString(256090), PropertyKind.EXYvalue, -27273042329610L, -27273042329612L, 2L, false);
            amd_AhList[3] = new OperationRule( FeatureFlags.GetString(256098), PropertyKind.EForm3D, -27273042329603L, 3L, 4L, false);
            amd_AhList[4] = new OperationRule( FeatureFlags.GetString(256106), PropertyKind.EForm3D, -27273042329603L, 1L, 4L, true);
            OperationRule[] amd_AhList2 = amd_AhList;

            StyleRule[]   amd_CnxList = new StyleRule[1];
            amd_CnxList[0] = new StyleRule(false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329607L);
            StyleRule[] amd_CnxList2 = amd_CnxList;
                        
            PathSegment[]       amd_CxnListList = new    PathSegment[1];
            // There are three point kinds and fourteen values, which matches two values for the
            // MoveTo point plus six for each cubic curve's three points (2 + 6 + 6).
            amd_CxnListList[0] = new PathSegment( new PointKind[3] { PointKind.MoveTo, PointKind.CubicBezierTo, PointKind.CubicBezierTo }, new long[14] {       -27273042329608L, -27273042329609L, -27273042329613L,
                                                                                                            -27273042329609L, -27273042329612L, -27273042329616L,
                                                                                                            -27273042329612L, -27273042329607L, -27273042329612L,
                                                                                                            -27273042329615L, -27273042329614L, -27273042329611L,
                                                                                                            -27273042329610L, -27273042329611L }, 0L, 0L, PathFillMode.Normal, true, true);
            PathSegment[] amd_CxnListList2 = amd_CxnListList;
                                    
            // The two PointPair arguments reuse constants that also appear in the segment's value
            // list.
            ShapeBuilder  amd_adjusthandle1query = new ShapeBuilder( av_gdList2, amd_AhList2, null, amd_CnxList2, amd_CxnListList2 ,new PointPair( -27273042329608L, -27273042329609L ), new PointPair( -27273042329610L, -27273042329611L ));
            // ApplySource is called once, before BuildPaths asks the builder for geometry.
            amd_adjusthandle1query.ApplySource(RenderQuality.Default);

            float  x = TextInsetTop;
            float  y = TextInsetRight;
            float totalw = Format.Bounds().Width;
            float totalh = Format.Bounds().Height;            
            RectangleF newRectangle = new  RectangleF( x, y, totalw, totalh );                

            // The current smoothing mode is saved before switching to antialiasing, so that the
            // last step can put it back.
            SmoothingMode ceg1 = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
            GraphicsPath graphpath1 = new GraphicsPath();
            graphpath1.AddRectangle(newRectangle);                 
            Brush brush1 = DiagramRenderer.CreatePathBrush( Format.Style(), graphpath1 );
            Pen pen1 = DiagramRenderer.CreateLinePen( Format.Stroke() );

            GraphicsPath[]  graphpath = amd_adjusthandle1query.BuildPaths( newRectangle.X, newRectangle.Y, newRectangle.Width, newRectangle.Height );
            int length2 = graphpath.Length;
            // An empty result ends drawing before the text is drawn.
            if (length2 == 0)
            {
                return;
            }
            for (int i = 0; i < length2; i++)
            {
                // The stroke is checked for each path. A stroke of none draws no lines, but the
                // text is still drawn afterwards.
                if(!Format.Stroke().IsNone())
                {
                    Graphics.DrawPath( pen1, graphpath[i]);
                }                   
            }
            // The text is drawn after the outline, so it lands on top of it.
            base.DrawText();
            Graphics.SetSmoothingMode(ceg1);
        }
    }
}
