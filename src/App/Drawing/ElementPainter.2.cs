namespace App.Drawing {

    /// <summary>
    /// The names DiagramShape.Render calls the painters by. They follow the order the painters
    /// are declared in, from DrawShapePainter on; each passes its arguments to that painter.
    /// </summary>
    internal partial struct ElementPainter {
        internal static void adqw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawShapePainter(ctx, shape);
        }

        internal static void adqx(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawGuardedShapePainter(ctx, shape);
        }

        internal static void adqy(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDialGauge(ctx, shape);
        }

        internal static void adqz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedRectangleShape(ctx, shape);
        }

        internal static void adra(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCutCornerShape(ctx, shape);
        }

        internal static void adrb(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTriangleShape(ctx, shape);
        }

        internal static void adrc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTriangleShape2(ctx, shape);
        }

        internal static void adrd(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTabShape(ctx, shape);
        }

        internal static void adre(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedRectangleShape2(ctx, shape);
        }

        internal static void adrf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDiamondShape(ctx, shape);
        }

        internal static void adrg(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPentagonShape(ctx, shape);
        }

        internal static void adrh(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedBannerShape(ctx, shape);
        }

        internal static void adri(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawChamferedRectangleShape(ctx, shape);
        }

        internal static void adrj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawMultiCornerShape(ctx, shape);
        }

        internal static void adrk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBevelShape(ctx, shape);
        }

        internal static void adrl(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCornerShapeBuilder(ctx, shape);
        }

        internal static void adrm(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawSimpleCornerShapeBuilder(ctx, shape);
        }

        internal static void adrn(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCutCornerShapeBuilder(ctx, shape);
        }

        internal static void adro(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedRectangleShape3(ctx, shape);
        }

        internal static void adrp(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawArrowCap(ctx, shape);
        }

        internal static void adrq(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCalloutShape(ctx, shape);
        }

        internal static void adrr(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawShapePainter2(ctx, shape);
        }

        internal static void adrs(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTabShape2(ctx, shape);
        }

        internal static void adrt(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCalloutArrowPath(ctx, shape);
        }

        internal static void adru(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawSevenPointShapePath(ctx, shape);
        }

        internal static void adrv(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCalloutShape2(ctx, shape);
        }

        internal static void adrw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawThickArrowPath(ctx, shape);
        }

        internal static void adrx(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTenPointShapePath(ctx, shape);
        }

        internal static void adry(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBevelShape2(ctx, shape);
        }

        internal static void adrz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCylinderShape(ctx, shape);
        }

        internal static void adsa(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDiamondWithCrossShape(ctx, shape);
        }

        internal static void adsb(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCornerCutFrameShape(ctx, shape);
        }

        internal static void adsc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCutCornerShape2(ctx, shape);
        }

        internal static void adsd(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawFramePathBuilder(ctx, shape);
        }

        internal static void adse(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedRectangleShape4(ctx, shape);
        }

        internal static void adsf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPieShape(ctx, shape);
        }

        internal static void adsg(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBevelRectShape(ctx, shape);
        }

        internal static void adsh(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPolygonPathBuilder(ctx, shape);
        }

        internal static void adsi(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOverlayRenderer(ctx, shape);
        }

        internal static void adsj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRectangleRenderer(ctx, shape);
        }

        internal static void adsk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTwoValueShapeOverlay(ctx, shape);
        }

        internal static void adsl(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawThreeValueShapeOverlay(ctx, shape);
        }

        internal static void adsm(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCornerRoundPainter(ctx, shape);
        }

        internal static void adsn(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawScallopFramePainter(ctx, shape);
        }

        internal static void adso(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossOutline(ctx, shape);
        }

        internal static void adsp(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawMathMinusShape(ctx, shape);
        }

        internal static void adsq(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossShape(ctx, shape);
        }

        internal static void adsr(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawEqualShape(ctx, shape);
        }

        internal static void adss(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStackedBarShape(ctx, shape);
        }

        internal static void adst(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBracketShape(ctx, shape);
        }

        internal static void adsu(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCylinderShape2(ctx, shape);
        }

        internal static void adsv(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawHexagonPathBuilder(ctx, shape);
        }

        internal static void adsw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDecagonShape(ctx, shape);
        }

        internal static void adsx(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDodecagonShape(ctx, shape);
        }

        internal static void adsy(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPieSliceShape(ctx, shape);
        }

        internal static void adsz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPieShape2(ctx, shape);
        }

        internal static void adta(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawLabelOutline(ctx, shape);
        }

        internal static void adtb(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawSegmentPathPainter(ctx, shape);
        }

        internal static void adtc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawLightningShape(ctx, shape);
        }

        internal static void adtd(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBevelFrame(ctx, shape);
        }

        internal static void adte(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawEllipseRingShape(ctx, shape);
        }

        internal static void adtf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBlockArcShape(ctx, shape);
        }

        internal static void adtg(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawArrowShapePainter(ctx, shape);
        }

        internal static void adth(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRectangleShape(ctx, shape);
        }

        internal static void adti(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDividedRectangleShape(ctx, shape);
        }

        internal static void adtj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawGridBoxPainter(ctx, shape);
        }

        internal static void adtk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawWaveShape(ctx, shape);
        }

        internal static void adtl(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawQuadPathBuilder(ctx, shape);
        }

        internal static void adtm(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTrapezoidPathBuilder(ctx, shape);
        }

        internal static void adtn(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPentagonPathBuilder(ctx, shape);
        }

        internal static void adto(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTagShape(ctx, shape);
        }

        internal static void adtp(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCanShape(ctx, shape);
        }

        internal static void adtq(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawAsteriskShape(ctx, shape);
        }

        internal static void adtr(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawQuadShape(ctx, shape);
        }

        internal static void adts(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDiamondShape2(ctx, shape);
        }

        internal static void adtt(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTrianglePathBuilder(ctx, shape);
        }

        internal static void adtu(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawScrollShape(ctx, shape);
        }

        internal static void adtv(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTabShape3(ctx, shape);
        }

        internal static void adtw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCurvedArrowShape(ctx, shape);
        }

        internal static void adtx(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawScrollPainter(ctx, shape);
        }

        internal static void adty(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedTabPainter(ctx, shape);
        }

        internal static void adtz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedTabPathBuilder(ctx, shape);
        }

        internal static void adua(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCalloutShape3(ctx, shape);
        }

        internal static void adub(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBadgeShape(ctx, shape);
        }

        internal static void aduc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossArrowShape(ctx, shape);
        }

        internal static void adud(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCloudShape(ctx, shape);
        }

        internal static void adue(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTextOutline(ctx, shape);
        }

        internal static void aduf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedTabRectangleShape(ctx, shape);
        }

        internal static void adug(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawArcCornerShape(ctx, shape);
        }

        internal static void aduh(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawFrameOutline(ctx, shape);
        }

        internal static void adui(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTabbedRectangleShape(ctx, shape);
        }

        internal static void aduj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedPolygonShape(ctx, shape);
        }

        internal static void aduk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRouteGraphLayer(ctx, shape);
        }

        internal static void adul(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawArrowShape(ctx, shape);
        }

        internal static void adum(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPentagonShape2(ctx, shape);
        }

        internal static void adun(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawHexagonShape(ctx, shape);
        }

        internal static void aduo(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPentagonArrowShape(ctx, shape);
        }

        internal static void adup(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawArrowShape2(ctx, shape);
        }

        internal static void aduq(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawWarpedTextShape(ctx, shape);
        }

        internal static void adur(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossShape2(ctx, shape);
        }

        internal static void adus(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPolygonStarShape(ctx, shape);
        }

        internal static void adut(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawHexagonShape2(ctx, shape);
        }

        internal static void aduu(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawHeptagonShape(ctx, shape);
        }

        internal static void aduv(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOctagonShape(ctx, shape);
        }

        internal static void aduw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStar10Shape(ctx, shape);
        }

        internal static void adux(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStar12Shape(ctx, shape);
        }

        internal static void aduy(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStar16Shape(ctx, shape);
        }

        internal static void aduz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStar24Shape(ctx, shape);
        }

        internal static void adva(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawStar32Shape(ctx, shape);
        }

        internal static void advb(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCalloutShape4(ctx, shape);
        }

        internal static void advc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCurvedFlagPathBuilder(ctx, shape);
        }

        internal static void advd(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawButtonPainter(ctx, shape);
        }

        internal static void adve(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawSlantShape(ctx, shape);
        }

        internal static void advf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOverlayRenderer2(ctx, shape);
        }

        internal static void advg(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedOutline(ctx, shape);
        }

        internal static void advh(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedArrowPath(ctx, shape);
        }

        internal static void advi(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawNotchedArrowShape(ctx, shape);
        }

        internal static void advj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossArrowPath(ctx, shape);
        }

        internal static void advk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawCrossShape3(ctx, shape);
        }

        internal static void advl(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBatteryIcon(ctx, shape);
        }

        internal static void advm(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawTwoEdgeShape(ctx, shape);
        }

        internal static void advn(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBarRenderer(ctx, shape);
        }

        internal static void advo(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawZigzagShape(ctx, shape);
        }

        internal static void advp(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawWedgeRenderer(ctx, shape);
        }

        internal static void advq(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawMultiZigzagShape(ctx, shape);
        }

        internal static void advr(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawLinearBevelShape(ctx, shape);
        }

        internal static void advs(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawMarkerShape(ctx, shape);
        }

        internal static void advt(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawFilledBoxRenderer(ctx, shape);
        }

        internal static void advu(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBracketShape2(ctx, shape);
        }

        internal static void advv(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawChevronRenderer(ctx, shape);
        }

        internal static void advw(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOutlineRenderer(ctx, shape);
        }

        internal static void advx(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawFilledFrameRenderer(ctx, shape);
        }

        internal static void advy(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawZoneOverlayRenderer(ctx, shape);
        }

        internal static void advz(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedCornerShape(ctx, shape);
        }

        internal static void adwa(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawRoundedTabShape(ctx, shape);
        }

        internal static void adwb(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawFlatTabShape(ctx, shape);
        }

        internal static void adwc(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOutlineTabShape(ctx, shape);
        }

        internal static void adwd(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBezierTabShape(ctx, shape);
        }

        internal static void adwe(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawBracketShape3(ctx, shape);
        }

        internal static void adwf(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawDashedOutline(ctx, shape);
        }

        internal static void adwg(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawShapeDrawer(ctx, shape);
        }

        internal static void adwh(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawChartSeriesPainter(ctx, shape);
        }

        internal static void adwi(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawGraphPathLayer(ctx, shape);
        }

        internal static void adwj(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPathShape(ctx, shape);
        }

        internal static void adwk(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawGradientShape(ctx, shape);
        }

        internal static void adwl(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawGaugeShape(ctx, shape);
        }

        internal static void adwm(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawPathOverlayPainter(ctx, shape);
        }

        internal static void adwn(Graphics2.RenderContext ctx, Diagramming.DiagramShape shape) {
            DrawOutlineRectangleLayer(ctx, shape);
        }
    }
}
