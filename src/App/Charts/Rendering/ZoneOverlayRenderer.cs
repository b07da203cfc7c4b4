/*
 * Renders a shape whose outline is not computed here but described as data. Two adjust values, a
 * list of named formula rules, link entries, one handle rule, five path segments and two point
 * pairs go to ShapeBuilder, which turns them into GraphicsPath objects for a given rectangle. Draw
 * fills and strokes each returned path with antialiasing on, draws the label, then restores the
 * earlier smoothing mode. DrawText places the label in a fixed inner box of the shape bounds and
 * does not use the path geometry. The numeric tables are read only by ShapeBuilder, so their
 * meaning belongs to that class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Links3;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using Styles;

namespace App.Charts.Rendering {
/// <summary>
/// Construction passes everything to ShapeRenderer. The shape description is rebuilt on each Draw
/// call, and nothing is kept in fields.
/// </summary>
internal class ZoneOverlayRenderer : ShapeRendering5.ShapeRenderer {
    internal ZoneOverlayRenderer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// Returns at once when atbg(12504) is true, so neither the shape nor the label is drawn.
    /// </summary>
    internal override  void Draw() {
        if(Config2.FeatureFlags.atbg(12504))return;
        // Despite their names, width and height hold the raw adjust values from kcd, not sizes,
        // and they go unchanged into the NamedValue pair.
        long width;
        long height;
        // A list with one entry takes the second value's default, 62500. A null list and an empty
        // list both fall back to the same defaults, -20833 and 62500.
        if(Format.juh!=null) if(Format.juh.kcd.Count>0) {
            // Convert.ToInt64 throws for an entry it cannot convert, which stops the whole draw.
            // With more than two entries, those past index 1 are ignored.
            width=Convert.ToInt64(Format.juh.kcd[0]);
            height=Format.juh.kcd.Count>1?Convert.ToInt64(Format.juh.kcd[1]):62500L;
        }
         else { width=-20833L; height=62500L;}
          else { width=-20833L; height=62500L;}
           // The two values are wrapped with names from atbh, the kcd[0] value first and the
           // kcd[1] value second, and they reach ShapeBuilder only through this array.
           NamedValue[] adjustmentValues=new NamedValue[]{new NamedValue(Config2.FeatureFlags.atbh(255110),width),new NamedValue(Config2.FeatureFlags.atbh(255122),height)};
            // Each rule gets a name from atbh, a PropertyKind and three long operands passed as
            // written; the kinds used are 0, 1, 5, 6, 10 and 12. Only the last five rules pass
            // true as the final flag, and all earlier ones pass false. Several rules share the
            // same first operand with the literals 6600, 1800, 4800, 1200 and 600 against 21600.
            OperationRule[] formulae=new OperationRule[]{
                new OperationRule(Config2.FeatureFlags.atbh(255134),(cbf.PropertyKind)0,-27273042329602L,27273042316901L,100000L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255148),(cbf.PropertyKind)0,-27273042329603L,27273042316902L,100000L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255162),(cbf.PropertyKind)1,-27273042329606L,-27273042329612L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255174),(cbf.PropertyKind)1,-27273042329607L,-27273042329613L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255186),(cbf.PropertyKind)6,-27273042329655L,-27273042329612L,-27273042329613L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255194),(cbf.PropertyKind)12,-27273042329656L,-27273042329612L,-27273042329613L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255202),(cbf.PropertyKind)6,-27273042329656L,-27273042329616L,-27273042329617L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255210),(cbf.PropertyKind)12,-27273042329655L,-27273042329616L,-27273042329617L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255218),(cbf.PropertyKind)1,-27273042329606L,-27273042329618L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255226),(cbf.PropertyKind)1,-27273042329607L,-27273042329619L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255234),(cbf.PropertyKind)1,-27273042329620L,0L,-27273042329614L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255242),(cbf.PropertyKind)1,-27273042329621L,0L,-27273042329615L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255250),(cbf.PropertyKind)10,-27273042329622L,-27273042329623L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255258),(cbf.PropertyKind)0,-27273042329604L,6600L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255266),(cbf.PropertyKind)1,-27273042329624L,0L,-27273042329625L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255276),(cbf.PropertyKind)0,-27273042329626L,1L,3L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255286),(cbf.PropertyKind)0,-27273042329604L,1800L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255296),(cbf.PropertyKind)1,-27273042329627L,-27273042329628L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255306),(cbf.PropertyKind)0,-27273042329629L,-27273042329622L,-27273042329624L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255316),(cbf.PropertyKind)0,-27273042329629L,-27273042329623L,-27273042329624L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255326),(cbf.PropertyKind)1,-27273042329630L,-27273042329614L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255336),(cbf.PropertyKind)1,-27273042329631L,-27273042329615L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255346),(cbf.PropertyKind)0,-27273042329604L,4800L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255356),(cbf.PropertyKind)0,-27273042329627L,2L,1L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255366),(cbf.PropertyKind)1,-27273042329634L,-27273042329635L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255376),(cbf.PropertyKind)0,-27273042329636L,-27273042329622L,-27273042329624L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255386),(cbf.PropertyKind)0,-27273042329636L,-27273042329623L,-27273042329624L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255396),(cbf.PropertyKind)1,-27273042329637L,-27273042329614L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255406),(cbf.PropertyKind)1,-27273042329638L,-27273042329615L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255416),(cbf.PropertyKind)0,-27273042329604L,1200L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255426),(cbf.PropertyKind)0,-27273042329604L,600L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255436),(cbf.PropertyKind)1,-27273042329614L,-27273042329642L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255446),(cbf.PropertyKind)1,-27273042329632L,-27273042329641L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255456),(cbf.PropertyKind)1,-27273042329639L,-27273042329628L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255466),(cbf.PropertyKind)0,-27273042329602L,2977L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255474),(cbf.PropertyKind)0,-27273042329603L,3262L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255482),(cbf.PropertyKind)0,-27273042329602L,17087L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255490),(cbf.PropertyKind)0,-27273042329603L,17337L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255498),(cbf.PropertyKind)0,-27273042329602L,67L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255508),(cbf.PropertyKind)0,-27273042329603L,21577L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255518),(cbf.PropertyKind)0,-27273042329602L,21582L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255528),(cbf.PropertyKind)0,-27273042329603L,1235L,21600L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255538),(cbf.PropertyKind)5,-27273042329612L,-27273042329613L,0L,false),
                new OperationRule(Config2.FeatureFlags.atbh(255550),(cbf.PropertyKind)0,-27273042329603L,1L,2L,true),
                new OperationRule(Config2.FeatureFlags.atbh(255560),(cbf.PropertyKind)0,-27273042329602L,1L,2L,true),
                new OperationRule(Config2.FeatureFlags.atbh(255570),(cbf.PropertyKind)0,-27273042329601L,1L,2L,true),
                new OperationRule(Config2.FeatureFlags.atbh(255580),(cbf.PropertyKind)0,-27273042329601L,1L,4L,true),
                new OperationRule(Config2.FeatureFlags.atbh(255590),(cbf.PropertyKind)0,-27273042329601L,3L,4L,true)};
            // Five link entries with three operands each. The third entry passes 0 as its last
            // operand, where the others pass a further value.
            LinkEntry[] links=new LinkEntry[]{
                new LinkEntry(-27273042329650L,-27273042329607L,-27273042329657L),
                new LinkEntry(-27273042329606L,-27273042329651L,-27273042329658L),
                new LinkEntry(-27273042329652L,-27273042329607L,0L),
                new LinkEntry(-27273042329606L,-27273042329653L,-27273042329659L),
                new LinkEntry(-27273042329614L,-27273042329615L,-27273042329654L)};
            // The single handle rule takes a flag and then, for each axis, a value with the bounds
            // -2147483647 and 2147483647 (int.MaxValue and its negation), followed by two more
            // operands.
            StyleRule[] handles=new StyleRule[]{new StyleRule(false,27273042316901L,-2147483647L,2147483647L,27273042316902L,-2147483647L,2147483647L,-27273042329614L,-27273042329615L)};
            // Named locals for the point kinds let the segment tables read as moveTo and arcTo
            // sequences. A none entry ends the kind lists of the first four segments.
            bpd.PointKind moveTo=(bpd.PointKind)1;bpd.PointKind arcTo=(bpd.PointKind)3;bpd.PointKind none=(bpd.PointKind)0;
            // Every segment supplies two values per moveTo and four per arcTo. The first has one
            // moveTo and eleven arcTo for 46 values, the next three have one of each for 6, and
            // the last has eleven moveTo/arcTo pairs for 66, so kinds and values are kept in step.
            // Segments one and five pass 43200 twice after the values and the middle three pass 0.
            // The first four use fill mode 1 with both flags true, and the last uses fill mode 0
            // with its second flag false.
            PathSegment[] cxnLst=new PathSegment[]{
                new PathSegment(new bpd.PointKind[]{moveTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,arcTo,none},
                    new long[]{3900L,14370L,6753L,9190L,-11429249L,7426832L,5333L,7267L,-8646143L,5396714L,4365L,5945L,-8748475L,5983381L,4857L,6595L,-7859164L,7034504L,5333L,7273L,-4722533L,6541615L,6775L,9220L,-2776035L,7816140L,5785L,7867L,37501L,6842000L,6752L,9215L,1347096L,6910353L,7720L,10543L,3974558L,4542661L,4360L,5918L,-16496525L,8804134L,4345L,5945L,-14809710L,9151131L},
                    43200L,43200L,(bho.PathFillMode)1,true,true),
                new PathSegment(new bpd.PointKind[]{moveTo,arcTo,none},
                    new long[]{-27273042329643L,-27273042329615L,-27273042329642L,-27273042329642L,0L,21600000L},
                    0L,0L,(bho.PathFillMode)1,true,true),
                new PathSegment(new bpd.PointKind[]{moveTo,arcTo,none},
                    new long[]{-27273042329644L,-27273042329633L,-27273042329641L,-27273042329641L,0L,21600000L},
                    0L,0L,(bho.PathFillMode)1,true,true),
                new PathSegment(new bpd.PointKind[]{moveTo,arcTo,none},
                    new long[]{-27273042329645L,-27273042329640L,-27273042329628L,-27273042329628L,0L,21600000L},
                    0L,0L,(bho.PathFillMode)1,true,true),
                new PathSegment(new bpd.PointKind[]{moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo,moveTo,arcTo},
                    new long[]{4693L,26177L,4345L,5945L,5204520L,1585770L,6928L,34899L,4360L,5918L,4416628L,686848L,16478L,39090L,6752L,9215L,8257449L,844866L,28827L,34751L,6752L,9215L,387196L,959901L,34129L,22954L,5785L,7867L,-4217541L,4255042L,41798L,15354L,5333L,7273L,1819082L,1665090L,38324L,5426L,4857L,6595L,-824660L,891534L,29078L,3952L,4857L,6595L,-8950887L,1091722L,22141L,4720L,4365L,5945L,-9809656L,1061181L,14000L,5192L,6753L,9190L,-4002417L,739161L,4127L,15789L,6753L,9190L,9459261L,711490L},
                    43200L,43200L,(bho.PathFillMode)0,true,false)};
            // The two PointPair arguments are passed in as well. No geometry exists until
            // BuildPaths is called.
            ShapeBuilder drawing=new ShapeBuilder(adjustmentValues,formulae,links,handles,cxnLst,new PointPair(-27273042329646L,-27273042329647L),new PointPair(-27273042329648L,-27273042329649L));
                drawing.ApplySource((cld.RenderQuality) 0);
                // The path rectangle starts at (TextInsetTop, TextInsetRight) and takes its size
                // from Format.Bounds(); for 200×100 bounds with insets 5 and 8 it is
                // (5,8,200,100).
                float new_x=TextInsetTop;float new_y=TextInsetRight;RectangleF rect=Format.Bounds();float width_z=rect.Width;RectangleF rect_1=Format.Bounds();float height_z=rect_1.Height; RectangleF rectangle=new RectangleF(new_x,new_y,width_z,height_z);
                // The current mode is read with imethod_54 and kept so that imethod_55 can put it
                // back after the paths and the label are drawn.
                SmoothingMode oldSmoothing=Graphics.imethod_54();Graphics.imethod_55(SmoothingMode.AntiAlias);
                Pen p=DiagramRenderer.CreateLinePen(Format.Stroke());
                GraphicsPath[] polygons=drawing.BuildPaths(rectangle.X,rectangle.Y,rectangle.Width,rectangle.Height);
            // With no paths the method returns here, before DrawText and before imethod_55
            // restores the saved mode.
            int count=polygons.Length;if(count==0)return;
            // Every path from BuildPaths is filled and stroked here.
            for(int i=0;i<count;i++){
                // A new brush is made for each path from the style and that path, so each fill is
                // set up per path. A none style skips filling, but stroking still runs.
                if(!Format.Style().GetIsNone()){
                    Brush b=DiagramRenderer.CreatePathBrush(Format.Style(),polygons[i]);Graphics.FillPath(b,polygons[i]);}
                    // Stroking comes after filling, so the outline lies on top of the fill.
                    if(!Format.Stroke().IsEmpty())Graphics.imethod_18(p,polygons[i]);}
                    // The label is drawn while antialiasing is still on, and the earlier mode is
                    // restored afterwards.
                    DrawText();Graphics.imethod_55(oldSmoothing);
    }
    /// <summary>
    /// Skipped when atbg(12508) is true. The label box ignores the path geometry: it starts 16% in
    /// and 23% down from Bounds and is 60% as wide and as high, so Bounds (0,0,200,100) gives
    /// (32,23,120,60).
    /// </summary>
    internal override  void DrawText() {
        if(Config2.FeatureFlags.atbg(12508))return;
        RectangleF rect_small=new RectangleF(Format.Bounds().X+Format.Bounds().Width*0.16f,Format.Bounds().Y+Format.Bounds().Height*0.23f,Format.Bounds().Width*0.6f,Format.Bounds().Height*0.6f);
            // A non-empty stroke of width 2 then shrinks that example box to (33,24,118,58).
            if(!Format.Stroke().IsEmpty())rect_small.Inflate(-(Format.Stroke().Width()/2f),-(Format.Stroke().Width()/2f));
                float RotationByAdj=DiagramRenderer.GetFontSpacing(Format.Font());
                // Alignments 7 and 9 shift the box right by the font spacing, 0 and 8 narrow it by
                // that amount, and all others leave it unchanged. The GetMatrix offsets are added last
                // in every case.
                if(Format.StartArrow()==(Shapes8.TextAlignment)7||Format.StartArrow()==(Shapes8.TextAlignment)9){rect_small.X+=RotationByAdj;} else{ if(Format.StartArrow()== (Shapes8.TextAlignment)0||Format.StartArrow()== (Shapes8.TextAlignment)8){rect_small.Width-=RotationByAdj;}}rect_small.X+=( float)Format.GetMatrix().GetLeft();rect_small.Y+=( float)Format.GetMatrix().GetTop();
                DiagramRenderer.DrawLabel(Graphics,Format,rect_small,Format.Text(),Format.Shadow(),Format.Font(),Format.Color(),Format.StartArrow(),Format.EndArrow());
    }
}
}
