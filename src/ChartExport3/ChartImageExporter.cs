/*
 * Renders a workbook chart model to an image. CreateCanvas builds one canvas object, a modern or a
 * legacy chart area chosen from the workbook or the model, and copies onto it the chart-wide
 * settings, category labels, series, axes, drawing shapes and nested charts. The public entry
 * points then pass that canvas to an encoder context that writes a file, writes a stream or
 * returns a bitmap. Every entry point first calls CanRender and does nothing, or returns null, for
 * a chart it rejects. The Apply* helpers each copy one model element onto its canvas counterpart.
 * They share the fields CreateCanvas sets (chartModel, canvas, workbook, useModernLayout,
 * useCachedData), so they are only valid after CreateCanvas has run.
 */
namespace ChartExport3
{
   /// <summary>
   /// Holds the state of one export. CreateCanvas overwrites every shared field on each call, so
   /// one instance converts one chart at a time. Nested charts get their own exporter instance.
   /// Dispose releases whichever chart areas this instance created.
   /// </summary>
   internal class ChartImageExporter : System.IDisposable
   {
      /// <summary>
      /// Model being converted. CreateCanvas sets it, and every Apply* helper reads it instead of
      /// taking it as a parameter.
      /// </summary>
      private bpr.ChartModel2 chartModel;
      /// <summary>
      /// Points to the same object as modernChart or legacyChart, whichever CreateCanvas built
      /// last, so code that works for both layouts uses this reference.
      /// </summary>
      private asc.ChartCanvas canvas;
      private l.ChartArea legacyChart;
      private ChartModel2.ChartArea modernChart;
      private boh.ExportOptions exportOptions;
      /// <summary>
      /// Owning workbook of the current model. Its settings supply number format strings, the style
      /// sheet DPI and the palette.
      /// </summary>
      private Metadata7.Workbook2 workbook;
      /// <summary>
      /// True when the model has a non-empty linked source. It is passed to every GetValues and
      /// GetCategoryLevels call, and it lets cached series names replace live lookups.
      /// </summary>
      private bool useCachedData;
      /// <summary>
      /// Set to true in the constructor, but CreateCanvas recomputes it before anything reads it.
      /// It picks the chart area class and switches the formatting branches for palette, lines,
      /// titles, legend overlay and format indices.
      /// </summary>
      private bool useModernLayout;
      /// <summary>
      /// When true, the layout comes from the model's own layout version rather than the workbook
      /// flag. A Modern version still gives the modern layout and any other version gives the
      /// legacy one.
      /// </summary>
      internal bool forceLegacyLayout;

      private bool disposed;

      /// <summary>
      /// Replaces a null options argument with new default options, so exportOptions is never null
      /// after construction. BuildChart depends on this because it passes null.
      /// </summary>
      internal ChartImageExporter(boh.ExportOptions options)
      {
         // Set for completeness only; CreateCanvas assigns the real value before any rendering
         // reads it.
         useModernLayout = true;
         exportOptions = options;
         if (exportOptions == null)
            exportOptions = new boh.ExportOptions();
      }

      /// <summary>
      /// Rejects a chart whose stored height or width is 0, and rejects Kind69 through Kind72 even
      /// when the size is valid. Every entry point returns early on false, so nothing is written or
      /// built for such charts.
      /// </summary>
      private bool CanRender(bpr.ChartModel2 model)
      {
         if (model.GetSizeInfo().GetHeight() != 0 && model.GetSizeInfo().GetWidth() != 0)
            switch (model.GetChartType())
            {
               case ckw.ActionCode.Kind69:
               case ckw.ActionCode.Kind70:
               case ckw.ActionCode.Kind71:
               case ckw.ActionCode.Kind72:
                  return false;
               default:
                  return true;
            }
         return false;
      }

      /// <summary>
      /// Builds the canvas first, then wraps it in an encoder context sized to the canvas. The
      /// stream may be null when only the canvas or a bitmap is wanted. The context comes back
      /// unsaved, and the caller decides whether to call Save.
      /// </summary>
      private Graphics2.RenderContext Render(bpr.ChartModel2 model, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format)
      {
         CreateCanvas(model);
         int encoderKind = bow.EncoderFactory.DefaultEncoderKind;
         return bow.EncoderFactory.CreateContext(encoderKind, canvas.GetSize().Width, canvas.GetSize().Height, format, exportOptions, stream, canvas);
      }

      /// <summary>
      /// The format is chosen from the file extension alone. BMP is passed to the resolver as the
      /// default, and the resolved format goes on to SaveWithFormat.
      /// </summary>
      internal void SaveByExtension(string fileName, bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
         format = ImageFormats.ImageFormatHelper.ResolveImageFormat(System.IO.Path.GetExtension(fileName), format);
         SaveWithFormat(fileName, format, model);
      }

      /// <summary>
      /// Renders with no stream and takes the bitmap from the context. Returns null when CanRender
      /// rejects the model or no context was created.
      /// </summary>
      internal System.Drawing.Bitmap RenderBitmap(bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return null;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
         Graphics2.RenderContext context = Render(model, null, format);
         if (context != null)
         {
            System.Drawing.Bitmap bitmap = context.GetBitmap();
            return bitmap;
         }
         return null;
      }

      /// <summary>
      /// The file is opened with FileMode.Create only after CanRender passes, so a rejected chart
      /// leaves an existing file unchanged. The using block closes the file even when rendering
      /// throws.
      /// </summary>
      internal void SaveWithFormat(string fileName, System.Drawing.Imaging.ImageFormat format, bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return;
         using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
         {
            Graphics2.RenderContext context = Render(model, stream, format);
            if (context != null)
               context.Save();
         }
      }

      /// <summary>
      /// The quality goes into the shared exportOptions object, cast from long to int. It therefore
      /// stays in effect for later exports through this exporter and for nested exporters built
      /// from the same options.
      /// </summary>
      internal void SaveJpegFile(string fileName, long quality, bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Jpeg;
         exportOptions.SetQuality((int)quality);
         SaveWithFormat(fileName, format, model);
      }

      /// <summary>
      /// Stream version of SaveJpegFile. It changes the shared options in the same way and writes
      /// to the caller's stream without closing it.
      /// </summary>
      internal void WriteJpegStream(System.IO.Stream stream, long quality, bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Jpeg;
         exportOptions.SetQuality((int)quality);
         WriteStream(stream, format, model);
      }

      /// <summary>
      /// Writes to a stream the caller owns. Unlike SaveWithFormat, nothing here closes or disposes
      /// the stream after Save.
      /// </summary>
      internal void WriteStream(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format, bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return;
         Graphics2.RenderContext context = Render(model, stream, format);
         if (context != null)
            context.Save();
      }

      /// <summary>
      /// Builds a computed chart area without writing an image. It uses a temporary exporter with
      /// default options, whose forceLegacyLayout is false. CreateCanvas therefore picks the same
      /// layout as the workbook flag checked here, and the matching chart field is the one that
      /// gets assigned.
      /// </summary>
      internal static asc.ChartCanvas BuildChart(bpr.ChartModel2 model)
      {
         using (ChartImageExporter exporter = new ChartImageExporter(null))
         {
            asc.ChartCanvas chart = null;
            try
            {
               if (model.GetOwner().GetWorkbook().IsModernLayout())
                  chart = exporter.BuildModernChart(model);
               else
                  chart = exporter.BuildLegacyChart(model);
               return chart;
            }
            finally
            {
               // This finally block runs after the return value has been taken and disposes the
               // built chart's surface if it has one. If building throws, chart is still null and
               // nothing is disposed here.
               if (chart != null && chart.GetSurface() != null)
                  chart.GetSurface().Dispose();
            }
         }
      }

      /// <summary>
      /// Precondition: CreateCanvas must choose the legacy layout, because only that path assigns
      /// legacyChart. Rendering uses BMP with no stream only to trigger CreateCanvas, and Calculate
      /// is called on the area before it is returned.
      /// </summary>
      internal l.ChartArea BuildLegacyChart(bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return null;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
         Render(model, null, format);
         legacyChart.Calculate();
         return legacyChart;
      }

      /// <summary>
      /// Modern counterpart of BuildLegacyChart. It requires CreateCanvas to choose the modern
      /// layout, because only then is modernChart assigned.
      /// </summary>
      internal ChartModel2.ChartArea BuildModernChart(bpr.ChartModel2 model)
      {
         if (!CanRender(model))
            return null;
         System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Bmp;
         Render(model, null, format);
         modernChart.Calculate();
         return modernChart;
      }

      /// <summary>
      /// The steps run in a fixed order. The layout and workbook are settled first, then the chart
      /// area is created with the chart-area font. Next come the defaults and the date system, then
      /// chart-wide settings (palette, type, frames, titles), then category labels and series, then
      /// axes, then shapes, then nested charts. A second call replaces the canvas and every shared
      /// field.
      /// </summary>
      private asc.ChartCanvas CreateCanvas(bpr.ChartModel2 model)
      {
         workbook = model.GetOwner().GetWorkbook();
         // With forceLegacyLayout set, only a model whose layout version is Modern gets the modern
         // layout. Otherwise the workbook's IsModernLayout decides.
         if (forceLegacyLayout)
            if (model.GetLayoutVersion() == bex.LayoutVersion.Modern)
               useModernLayout = true;
            else
               useModernLayout = false;
         else
            useModernLayout = workbook.IsModernLayout();
         chartModel = model;
         // Only a non-null, non-empty linked source string turns cached data on. An empty string
         // counts the same as no link.
         useCachedData = (object)model.GetLinkedSource() != null && model.GetLinkedSource().Length > 0;
         // When cached data is used and the model has no series, the series are restored first, so
         // the label and series loops below have something to convert.
         if (useCachedData && model.GetSeriesCollection().Count == 0)
            model.RestoreSeries();
         System.Drawing.Font font = null;
         System.Drawing.Color fontColor = System.Drawing.Color.Empty;
         font = CreateFont(model.GetChartArea().Font);
         // A color is taken only from a non-automatic font with a non-empty color. A color whose
         // alpha is 0 is made opaque by OR-ing its ARGB value with -16777216 (0xFF000000). For
         // example, 0x00FF0000 becomes 0xFFFF0000, which is opaque red. Otherwise fontColor stays
         // Empty.
         if (!model.GetChartArea().Font.Appearance.IsAutomatic() && !model.GetChartArea().Font.GetColor().IsEmpty)
         {
            if (model.GetChartArea().Font.GetColor().A != 0)
               fontColor = model.GetChartArea().Font.GetColor();
            else
               fontColor = System.Drawing.Color.FromArgb(model.GetChartArea().Font.GetColor().ToArgb() | -16777216);
         }
         // The typed field and the shared canvas reference point at the same new area.
         // Layout-specific code uses the typed field, and shared code uses canvas.
         if (useModernLayout)
         {
            modernChart = new ChartModel2.ChartArea(font, fontColor);
            canvas = modernChart;
         }
         else
         {
            legacyChart = new l.ChartArea(font, fontColor);
            canvas = legacyChart;
         }
         canvas.SetDefaults(App.Spreadsheet.WorkbookUtilities.GetDefaultValue());
         // The 1904 flag is read through the chart object's sheet and its owning workbook, not
         // through the workbook field set above.
         canvas.SetDate1904(chartModel.GetChartObject().GetSheet().GetOwner().GetWorkbook().GetSettings().IsDate1904());
         ApplyChartSettings();
         AddSeries();
         ApplyAxes();
         // Shape copying differs by layout. Modern shapes copy properties directly, while legacy
         // shapes have their bounds rescaled from anchors.
         if (useModernLayout)
            AddModernShapes(model, modernChart);
         else
            AddLegacyShapes(model, legacyChart);
         // Nested charts are added last, after this canvas is filled, and each becomes a child
         // canvas.
         AddEmbeddedCharts();
         // The watermark is shown only while the license status is Evaluation. Nested charts turn
         // it off on their own canvases.
         canvas.SetWatermarkVisible(Licensing.LicenseLoader.GetStatus() == Platform.LicenseStatus.Evaluation);
         return canvas;
      }

      /// <summary>
      /// Copies chart-wide settings onto the canvas: number formats, style, palette, chart type and
      /// the chart area, plot area, legend and data table. It then decides the title, and for the
      /// special kinds it also copies the 3D view and wall settings.
      /// </summary>
      private void ApplyChartSettings()
      {
         canvas.SetNumberFormats(chartModel.GetOwner().GetWorkbook().GetSettings().GetNumberFormats());
         canvas.SetStyle(chartModel.GetStyle());
         // A style of -1 coming from the model is replaced with style 2.
         if (canvas.GetStyle() == -1)
            canvas.SetStyle(2);
         ApplyPalette(chartModel.GetOwner().GetWorkbook());
         canvas.Type = Converters3.EnumMapper.ToCharacterSet(chartModel.GetChartType());
         canvas.IsRectangularCornered = chartModel.IsRectangularCornered();
         ApplyChartArea();
         ApplyPlotArea();
         ApplyLegend();
         ApplyDataTable();
         // Modern layout: the title is applied only if the model has one and either its scale is
         // unchanged or it has non-empty text. A scaled title with null or empty text is skipped.
         if (useModernLayout)
         {
            if (chartModel.PeekTitle() != null && (!chartModel.GetTitle().GetScaleChanged() || (object)chartModel.GetTitle().GetText() != null && chartModel.GetTitle().GetText() != ""))
               ApplyTitle(chartModel.GetTitle(), canvas.Title, true);
         }
         else if (chartModel.PeekTitle() == null)
         {
            if (chartModel.GetSeriesCollection().Count == 1 && (object)chartModel.GetSeriesCollection().Get(0).GetName() != null)
            {
               string name = GetSeriesName(chartModel.GetSeriesCollection().Get(0));
               if ((object)name != null)
                  canvas.Title.Text = name;
            }
         }
         else if ((object)chartModel.GetTitle().GetText() == null)
         {
            if (chartModel.GetTitle().IsAutoText() && chartModel.GetSeriesCollection().Count == 1 && (object)chartModel.GetSeriesCollection().Get(0).GetName() != null)
            {
               string name = GetSeriesName(chartModel.GetSeriesCollection().Get(0));
               if ((object)name != null)
               {
                  canvas.Title.Text = name;
                  ApplyTitle(chartModel.GetTitle(), canvas.Title, true);
               }
            }
         }
         else if (chartModel.GetTitle().GetText() != "")
            ApplyTitle(chartModel.GetTitle(), canvas.Title, true);
         // Depth, gap, elevation, rotation, scaling and percent settings are copied only for the
         // special chart kinds. Floor and walls are copied only when the model has them.
         if (App.Windows.WindowCollection.IsSpecialKind(chartModel.GetChartType()))
         {
            canvas.GapDepth = chartModel.GetGapDepth();
            canvas.GapWidth = chartModel.GetGapWidth();
            canvas.Elevation = chartModel.GetElevation();
            canvas.Rotation = chartModel.GetRotation();
            canvas.AutoScaling = chartModel.GetAutoScaling();
            canvas.RightAngleAxes = chartModel.GetRightAngleAxes();
            canvas.DepthPercent = chartModel.GetDepthPercent();
            canvas.HeightPercent = chartModel.GetHeightPercent();
            if (chartModel.PeekFloor() != null)
               ApplyFloor(chartModel.GetFloor(), canvas.Floor);
            if (chartModel.PeekWalls() != null)
               ApplyWall(chartModel.GetWalls(), canvas.Walls);
            // The side wall uses its own format if present and otherwise falls back to the shared
            // Walls format.
            if (chartModel.PeekSideWall() != null)
               ApplyWall(chartModel.GetSideWall(), canvas.GetSideWall());
            else if (chartModel.PeekWalls() != null)
               ApplyWall(chartModel.GetWalls(), canvas.GetSideWall());
            // The back wall follows the same fallback. The return only skips the Walls fallback,
            // since nothing comes after it.
            if (chartModel.PeekBackWall() != null)
            {
               ApplyWall(chartModel.GetBackWall(), canvas.GetBackWall());
               return;
            }
            if (chartModel.PeekWalls() != null)
               ApplyWall(chartModel.GetWalls(), canvas.GetBackWall());
         }
      }

      /// <summary>
      /// Each drawing object of kind Chart becomes a child canvas, placed at the object's left and
      /// top. Other kinds are handled by the shape methods, which skip Chart items.
      /// </summary>
      private void AddEmbeddedCharts()
      {
         foreach (bwf.DrawingObject item in chartModel.GetDrawingObjects())
            if (item.GetKind() == bwq.ItemKind.Chart)
            {
               // Chart-kind drawing items are cast to br.ChartSeries to reach the chart model they
               // hold.
               br.ChartSeries embedded = (br.ChartSeries)(object)item;
               bpr.ChartModel2 embeddedModel = embedded.GetChartModel();
               // Each child uses a new exporter that shares this exporter's options object. The
               // child's CreateCanvas adds its own embedded charts, so charts nested inside charts
               // are built recursively.
               ChartImageExporter exporter = new ChartImageExporter(exportOptions);
               asc.ChartCanvas child = exporter.CreateCanvas(embeddedModel);
               child.SetWatermarkVisible(false);
               child.X = item.GetLeft();
               child.Y = item.GetTop();
               canvas.GetChildCharts().Add(child);
            }
      }

      /// <summary>
      /// Adds category labels, then one canvas series per plotted source series, in the order given
      /// by sorting their SortKeys. Series that end up with no points are dropped.
      /// </summary>
      private void AddSeries()
      {
         ApplyCategoryLabels();
         int sortIndex = 0;
         System.Collections.ArrayList keys = new System.Collections.ArrayList();
         // Sort indices are handed out group by group, in series-collection order within each
         // group. For plot groups A, B and series s1(B), s2(A), s3(B), s2 gets 0, s1 gets 1 and s3
         // gets 2. Unplotted series, and series whose group is not among the plot groups, get no
         // key.
         foreach (App.Shapes3.ShapeModel group in chartModel.GetPlotGroups())
         {
            foreach (ae.Cell series in chartModel.GetSeriesCollection())
            {
               if (series.IsPlotted() && (object)series.GetGroup() == (object)group)
               {
                  Sorting5.SortKey key = new Sorting5.SortKey(series);
                  key.SetSortIndex(sortIndex);
                  sortIndex++;
                  keys.Add(key);
               }
            }
         }
         // ArrayList.Sort uses SortKey's own comparison. The index assigned above travels with the
         // key and is stored on the canvas series.
         keys.Sort();
         for (int i = 0; i < keys.Count; i++)
         {
            Sorting5.SortKey key = (Sorting5.SortKey)keys[i];
            Stacking.ChartType chartType = Converters3.EnumMapper.ToCharacterSet(key.GetSource().GetChartType());
            bwa.Series2 series = canvas.NSeries.Add(chartType);
            series.SetSortIndex(key.GetSortIndex());
            ApplySeries(key.GetSource(), series);
            // A series that produced no points is still the last entry, so removing at Count - 1
            // removes exactly that series. Trendlines are added only for series that are kept.
            if (series.Points.Count == 0)
               canvas.NSeries.RemoveAt(canvas.NSeries.Count - 1);
            else if (key.GetSource().GetTrendlines() != null && key.GetSource().GetTrendlines().Count > 0)
               AddTrendlines(series, key.GetSource());
         }
      }

      /// <summary>
      /// Copies one source series onto a canvas series in stages: name, Y values, optional X values
      /// and bubble sizes, then formatting, labels, error bars, connector lines and per-type
      /// settings. Everything after the name sits inside the values check, so a series with no
      /// values gets only its name and its bar shape.
      /// </summary>
      private void ApplySeries(ae.Cell source, bwa.Series2 series)
      {
         series.BarShape = Converters3.EnumMapper.ToFontStyleKind(source.GetBarShape());
         string numberFormat = null;
         bool numberFormatLinked = false;
         // Name precedence: a literal string name comes first, then the cached name when cached
         // data is on, then a live lookup through a renderer built from the series' source kind
         // and context.
         if (source.GetNameData() != null)
            if (source.GetNameData() is string)
               series.Name = source.GetName();
            else if (useCachedData && (object)source.cachedName != null)
               series.Name = source.cachedName;
            else
            {
               bool nameCached = false;
               wt.ControlEntry nameSource = Factories.RendererFactory.CreateRenderer(source.GetSourceKind(), source.GetSourceContext());
               nameSource.Load((byte[])source.GetNameData());
               System.Collections.ArrayList names = nameSource.GetValues(false, useCachedData, ref nameCached);
               // If the lookup reports that it used the cache, the cached name is taken, and only
               // when it is not null. Otherwise the series name stays unset.
               if (nameCached)
               {
                  if ((object)source.cachedName != null)
                     series.Name = source.cachedName;
               }
               else if (names != null && names.Count != 0)
               {
                  // Names that span several cells are formatted value by value with FormatValue
                  // and joined with a looked-up separator string. No separator follows the last
                  // part.
                  series.Name = "";
                  for (int i = 0; i < names.Count; i++)
                  {
                     cos.SeriesValue name = (cos.SeriesValue)names[i];
                     series.Name += FormatValue(name);
                     if (i != names.Count - 1)
                        series.Name += Config2.FeatureFlags.GetString(172590);
                  }
               }
            }
         bool valuesCached = false;
         System.Collections.ArrayList values = source.GetValues().GetValues(true, useCachedData, ref valuesCached);
         if (values != null && values.Count != 0)
         {
            for (int i = 0; i < values.Count; i++)
            {
               cos.SeriesValue value = (cos.SeriesValue)values[i];
               // With PlotVisibleOnly set, values not marked visible are skipped, so the canvas
               // point list can be shorter than the source value list.
               if (!chartModel.PlotVisibleOnly || value.isVisible)
               {
                  double number;
                  // The success flag from TryGetDouble is ignored. Text, boolean, error and empty
                  // values are plotted as 0, while the raw object and its kind stay on the point.
                  TryGetDouble(value, out number);
                  ap.IPoint point = series.Points.Add(number);
                  point.SetValueObject(value.value);
                  point.SetValueKind(Converters3.EnumMapper.ToFrameKind(value.kind));
                  // The value's own format text wins. A non-zero format index is looked up in the
                  // workbook only when that text is null or empty. With empty text and index 0,
                  // the point gets an empty format string.
                  numberFormat = value.text;
                  if ((object)numberFormat == null || numberFormat == "")
                     if (value.numberFormatIndex != 0)
                        numberFormat = workbook.GetSettings().GetNumberFormats().GetFormatString(value.numberFormatIndex);
                  point.SetNumberFormat(numberFormat);
                  point.SetNumberFormatLinked(numberFormatLinked);
                  // How hidden cells show depends on DisplayBlanksAs. NotPlotted makes them blank
                  // points, and Interpolated makes them blank points flagged for interpolation.
                  // Any other setting leaves them as ordinary points holding their number.
                  if (value.isHidden)
                     if (chartModel.GetDisplayBlanksAs() == ble.DataSourceType.NotPlotted)
                        point.SetBlank(true);
                     else if (chartModel.GetDisplayBlanksAs() == ble.DataSourceType.Interpolated)
                     {
                        point.SetInterpolated(true);
                        point.SetBlank(true);
                     }
                  Cells4.CellKind kind = value.kind;
                  if (kind == Cells4.CellKind.Error)
                     point.SetError(true);
               }
            }
            // For the chart kinds in these two ranges, category values become X coordinates,
            // matched to points by position.
            if (App.Windows.WindowCollection.IsInRange60To64(source.GetChartType()) || App.Windows.WindowCollection.IsInRange12Or13(source.GetChartType()))
            {
               bool useIndexAsX = false;
               if (source.GetCategories() != null)
               {
                  // The category list replaces the values list in the same variable. Later blocks
                  // reassign it before they use it.
                  values = source.GetCategories().GetValues(true, useCachedData, ref valuesCached);
                  for (int i = 0; i < values.Count; i++)
                  {
                     cos.SeriesValue xValue = (cos.SeriesValue)values[i];
                     int pointIndex = i;
                     double xNumber;
                     TryGetDouble(xValue, out xNumber);
                     ap.IPoint xPoint = series.Points[pointIndex];
                     xPoint.XValue = xNumber;
                     xPoint.SetXValueObject(xValue.value);
                     xPoint.SetXValueKind(Converters3.EnumMapper.ToFrameKind(xValue.kind));
                     numberFormat = xValue.text;
                     if ((object)numberFormat == null || numberFormat == "")
                        if (xValue.numberFormatIndex != 0)
                           numberFormat = workbook.GetSettings().GetNumberFormats().GetFormatString(xValue.numberFormatIndex);
                     xPoint.SetXNumberFormat(numberFormat);
                     xPoint.SetXNumberFormatLinked(numberFormatLinked);
                     if (xValue.kind == Cells4.CellKind.Error)
                        xPoint.SetXError(true);
                     // A hidden X value with blanks set to NotPlotted only marks that point's X as
                     // blank. It also skips the kind check and the early stop below.
                     if (xValue.isHidden && chartModel.GetDisplayBlanksAs() == ble.DataSourceType.NotPlotted)
                        series.Points[pointIndex].SetXBlank(true);
                     else
                     {
                        // An error X value blanks that point's X. A single text or boolean X value
                        // makes the whole series fall back to index-based X values after the loop.
                        switch (xValue.kind)
                        {
                           case Cells4.CellKind.Error:
                              xPoint.SetXBlank(true);
                              break;
                           case Cells4.CellKind.Text:
                           case Cells4.CellKind.Boolean:
                              useIndexAsX = true;
                              break;
                        }
                        // The loop stops once the last point has its X value, so category values
                        // beyond the point count are ignored.
                        if (pointIndex == series.Points.Count - 1)
                        {
                           break;
                        }
                     }
                  }
               }
               else
                  useIndexAsX = true;
               // Each point gets X = position + 1, with its blank and error X flags cleared. Three
               // points get X values 1, 2 and 3, and any category X assigned above is overwritten.
               // For the 12/13 kinds the category axis major unit is set to 1 to match these
               // whole-number positions.
               if (useIndexAsX)
               {
                  for (int i = 0; i < series.Points.Count; i++)
                  {
                     ap.IPoint indexPoint = series.Points[i];
                     indexPoint.SetXBlank(false);
                     indexPoint.SetXError(false);
                     indexPoint.XValue = i + 1;
                  }
                  if (App.Windows.WindowCollection.IsInRange12Or13(source.GetChartType()))
                     canvas.CategoryAxis.MajorUnit = 1d;
               }
            }
            // Bubble settings and sizes are copied only for the 12/13 kinds and only when the
            // series has bubble sizes. Sizes are assigned to points by position, and the format
            // text is chosen with the same precedence as for values.
            if (App.Windows.WindowCollection.IsInRange12Or13(source.GetChartType()) && source.GetBubbleSizes() != null)
            {
               series.BubbleScale = source.GetBubbleScale();
               series.ShowNegativeBubbles = source.GetShowNegativeBubbles();
               series.SizeRepresents = Converters3.EnumMapper.ToBoolFlag(source.GetSizeRepresents());
               values = source.GetBubbleSizes().GetValues(true, useCachedData, ref valuesCached);
               int bubbleIndex = 0;
               foreach (cos.SeriesValue size in values)
               {
                  int pointIndex = bubbleIndex;
                  double sizeNumber;
                  TryGetDouble(size, out sizeNumber);
                  ap.IPoint bubblePoint = series.Points[pointIndex];
                  bubblePoint.SetBubbleSize(sizeNumber);
                  numberFormat = size.text;
                  if ((object)numberFormat == null || numberFormat == "")
                     if (size.numberFormatIndex != 0)
                        numberFormat = workbook.GetSettings().GetNumberFormats().GetFormatString(size.numberFormatIndex);
                  bubblePoint.SetBubbleNumberFormat(numberFormat);
                  bubblePoint.SetBubbleNumberFormatLinked(numberFormatLinked);
                  bubbleIndex++;
                  // The loop stops once the last point has a size, so extra size values are
                  // ignored.
                  if (pointIndex == series.Points.Count - 1)
                  {
                     break;
                  }
               }
            }
            // Markers are copied only for chart kinds listed in SupportsMarkers.
            if (SupportsMarkers(source.GetChartType()))
               ApplyMarker(source.GetMarker(), series.Marker);
            // The area uses the series' own area first and the group's outline otherwise. The line
            // below uses the series' own line first and the group's shadow otherwise.
            if (source.PeekArea() != null)
               ApplyArea(source.GetArea(), series.Area);
            else if (source.GetGroup().GetOutlineOrNull() != null)
               ApplyArea(source.GetGroup().GetOutlineOrNull(), series.Area);
            if (source.PeekLine() != null)
               ApplyLine(source.GetLine(), series.Line);
            else if (source.GetGroup().GetShadowOrNull() != null)
               ApplyLine(source.GetGroup().GetShadowOrNull(), series.Line);
            // Per-point formatting runs in exactly one of two ways. If stored point formats exist,
            // each point is resolved individually. Otherwise the series format is copied to every
            // point, but only when the series has something non-automatic.
            bool pointsFormatted = false;
            if (source.PeekPointFormats() != null)
            {
               pointsFormatted = true;
               for (int i = 0; i < series.Points.Count; i++)
                  ApplyPointFormat(source, series.Points[i], i);
               // For Kind49 and Kind46 charts the extra point from GetOtherPoint is also
               // formatted. It uses slot Points.Count in the point-format list, one past the last
               // regular point.
               if (chartModel.GetChartType() == ckw.ActionCode.Kind49 || chartModel.GetChartType() == ckw.ActionCode.Kind46)
                  ApplyPointFormat(source, series.GetOtherPoint(), series.Points.Count);
            }
            else if (source.PeekLine() != null && !source.GetLine().IsAutomatic() || (source.PeekArea() != null && source.GetArea().GetFillMode() != bzr.FillMode2.Automatic || (source.PeekMarker() != null && (int)source.GetMarker().GetStyleKind() != 0 || (source.PeekMarker() != null && (int)source.GetMarker().GetTextFormat().GetLineKind() != 0 || source.PeekMarker() != null && source.GetMarker().GetFillFormat().GetFillMode() != bzr.FillMode2.Automatic))))
            {
               pointsFormatted = true;
               for (int i = 0; i < series.Points.Count; i++)
                  ApplySeriesFormatToPoint(source, series.Points[i]);
               if (chartModel.GetChartType() == ckw.ActionCode.Kind49 || chartModel.GetChartType() == ckw.ActionCode.Kind46)
                  ApplySeriesFormatToPoint(source, series.GetOtherPoint());
            }
            // A visible marker turns Line into LineWithMarkers and SmoothLine into
            // SmoothLineWithMarkers. Other chart types keep their type.
            if (series.Marker.MarkerStyle != nc.MarkerStyle.None)
            {
               switch (series.Type)
               {
                  case Stacking.ChartType.Line:
                     series.Type = Stacking.ChartType.LineWithMarkers;
                     break;
                  case Stacking.ChartType.SmoothLine:
                     series.Type = Stacking.ChartType.SmoothLineWithMarkers;
                     break;
               }
            }
            series.PlotOnSecondAxis = source.IsSecondary();
            series.IsColorVaried = source.IsColorVaried();
            if (source.PeekDataLabels() != null)
            {
               ApplyDataLabels(source.GetDataLabels(), series.DataLabels, source.GetChartType());
               // Each point gets its own copy of the series labels only when no per-point pass
               // ran, because both per-point passes already apply labels themselves.
               if (!pointsFormatted)
               {
                  for (int i = 0; i < series.Points.Count; i++)
                     ApplyDataLabels(source.GetDataLabels(), series.Points[i].DataLabels, source.GetChartType());
               }
            }
            if (source.PeekXErrorBar() != null)
               ApplyErrorBar(source.GetXErrorBar(), series.XErrorBar);
            if (source.PeekYErrorBar() != null)
               ApplyErrorBar(source.GetYErrorBar(), series.YErrorBar);
            series.Smooth = source.IsSmooth();
            series.HasDropLines = source.HasDropLines();
            if (source.HasDropLines())
               ApplyLine(source.GetDropLines(), series.DropLines);
            series.SetHasHighLowLines(source.HasHighLowLines());
            if (source.HasHighLowLines())
               ApplyLine(source.GetHighLowLines(), series.GetHighLowLines());
            series.HasLeaderLines = source.HasLeaderLines();
            if (source.HasLeaderLines())
               ApplyLine(source.GetLeaderLines(), series.LeaderLines);
            series.HasUpDownBars = source.HasUpDownBars();
            if (source.HasUpDownBars())
            {
               ApplyUpDownBar(source.GetUpBars(), series.UpBars);
               ApplyUpDownBar(source.GetDownBars(), series.DownBars);
            }
            series.GapWidth = source.GetGapWidth();
            series.Overlap = source.GetOverlap();
            series.SetFirstSliceAngle(source.GetFirstSliceAngle());
            series.DoughnutHoleSize = source.GetDoughnutHoleSize();
            series.SetSecondPlotSize(source.GetSecondPlotSize());
            // Explosion is copied only when it is not the default, and the split type only when
            // splitting is not automatic. Automatic splitting resets the type to Default and
            // leaves SplitValue unchanged.
            if (!source.IsExplosionDefault())
               series.Explosion = source.GetExplosion();
            if (!source.IsSplitAuto())
            {
               series.SplitType = Converters3.EnumMapper.ToLineDashStyle(source.GetSplitType());
               series.SplitValue = source.GetSplitValue();
            }
            else
               series.SplitType = bgf.DashStyleNative.Default;
            series.HasSeriesLines = source.HasSeriesLines();
            if (source.HasSeriesLines())
               ApplyLine(source.GetSeriesLines(), series.SeriesLines);
            series.SetIndex(source.GetIndex());
            series.SetPlotOrder(source.GetPlotOrder());
            // The format index is copied only for the legacy layout.
            if (!useModernLayout)
               series.SetFormatIndex(source.GetFormatIndex());
            series.SetShadowed(source.IsShadowed());
         }
      }

      /// <summary>
      /// Copies the series' look to one point. Line, area and marker each fall back to the group's
      /// shadow, outline and fill respectively. Data labels have no group fallback.
      /// </summary>
      private void ApplySeriesFormatToPoint(ae.Cell source, ap.IPoint point)
      {
         pi.AreaFormatSource line = source.PeekLine() == null ? source.GetGroup().GetShadowOrNull() : source.PeekLine();
         if (line != null)
            ApplyLine(line, point.Border);
         chw.AxisLabelStyle area = source.PeekArea() == null ? source.GetGroup().GetOutlineOrNull() : source.PeekArea();
         if (area != null)
            ApplyArea(area, point.Area);
         ui.CellFormat marker = source.PeekMarker() == null ? source.GetGroup().GetFillOrNull() : source.PeekMarker();
         if (marker != null)
            ApplyMarker(marker, point.Marker);
         bmj.ConditionalRule labels = source.PeekDataLabels();
         if (labels != null)
            ApplyDataLabels(labels, point.DataLabels, source.GetChartType());
         point.SetShadowed(source.IsShadowed());
      }

      /// <summary>
      /// Formats one point from its stored point format at the given index. This is also called
      /// with index Points.Count for the extra point of Kind49/Kind46 charts.
      /// </summary>
      private void ApplyPointFormat(ae.Cell source, ap.IPoint point, int index)
      {
         bge.ConnectorHost pointFormat = source.GetPointFormats().GetAt(index);
         // No format is stored at this slot, so the point is formatted like its series, with group
         // fallbacks. When the series has no data labels, the method returns before touching the
         // labels.
         if (pointFormat == null)
         {
            point.SetShadowed(source.IsShadowed());
            pi.AreaFormatSource line = source.PeekLine();
            if (line == null)
               line = source.GetGroup().GetShadowOrNull();
            if (line != null)
               ApplyLine(line, point.Border);
            chw.AxisLabelStyle area = source.PeekArea();
            if (area == null)
               area = source.GetGroup().GetOutlineOrNull();
            if (area != null)
               ApplyArea(area, point.Area);
            ui.CellFormat marker = source.PeekMarker();
            if (marker == null)
               marker = source.GetGroup().GetFillOrNull();
            if (marker != null)
               ApplyMarker(marker, point.Marker);
            bmj.ConditionalRule labels = source.PeekDataLabels();
            if (labels == null)
            {
               return;
            }
            ApplyDataLabels(labels, point.DataLabels, source.GetChartType());
         }
         else
         {
            // Shadow and explosion come from the point format only, and explosion is copied only
            // when it is not the default. Each other element is resolved as point format, then
            // series, then group, except labels, which have no group fallback.
            point.SetShadowed(pointFormat.GetShadowed());
            if (!pointFormat.IsExplosionDefault())
               point.Explosion = pointFormat.GetExplosion();
            pi.AreaFormatSource pointLine = pointFormat.PeekLine() == null ? source.PeekLine() : pointFormat.PeekLine();
            if (pointLine == null)
               pointLine = source.GetGroup().GetShadowOrNull();
            if (pointLine != null)
               ApplyLine(pointLine, point.Border);
            chw.AxisLabelStyle pointArea = pointFormat.PeekArea() == null ? source.PeekArea() : pointFormat.PeekArea();
            if (pointArea == null)
               pointArea = source.GetGroup().GetOutlineOrNull();
            if (pointArea != null)
               ApplyArea(pointArea, point.Area);
            ui.CellFormat pointMarker = pointFormat.PeekMarker() == null ? source.PeekMarker() : pointFormat.PeekMarker();
            if (pointMarker == null)
               pointMarker = source.GetGroup().GetFillOrNull();
            if (pointMarker != null)
               ApplyMarker(pointMarker, point.Marker);
            bmj.ConditionalRule pointLabels = pointFormat.PeekDataLabels() == null ? source.PeekDataLabels() : pointFormat.PeekDataLabels();
            if (pointLabels != null)
               ApplyDataLabels(pointLabels, point.DataLabels, source.GetChartType());
         }
      }

      /// <summary>
      /// Sets the chart area's frame, then its size from the model's size info, which CanRender
      /// already required to be non-zero.
      /// </summary>
      private void ApplyChartArea()
      {
         ApplyFrame(chartModel.GetChartArea(), canvas.ChartArea);
         canvas.ChartArea.Width = chartModel.GetSizeInfo().GetWidth();
         canvas.ChartArea.Height = chartModel.GetSizeInfo().GetHeight();
      }

      private void ApplyPlotArea()
      {
         ApplyFrame(chartModel.GetPlotArea(), canvas.PlotArea);
         // Only when both bits of mask 24 (8 and 16) are set is the plot area's stored position
         // and size copied. With 24 set, the bits give 24 & 24 == 24. With only 8 set, they give
         // 8, and the copy is skipped.
         if ((chartModel.GetLayoutFlags() & 24) == 24)
         {
            canvas.PlotArea.X = chartModel.GetPlotArea().GetLeft();
            canvas.PlotArea.Y = chartModel.GetPlotArea().GetTop();
            canvas.PlotArea.Width = chartModel.GetPlotArea().Width;
            canvas.PlotArea.Height = chartModel.GetPlotArea().Height;
         }
         canvas.IsInnerMode = chartModel.GetPlotArea().IsInnerMode();
         // Modern layout, inner mode, with a manual size or position: automatic layout is turned
         // off and the inner bounds are used. This runs last, so it overrides the values set just
         // above.
         if (useModernLayout && chartModel.GetPlotArea().IsInnerMode() && (!chartModel.GetPlotArea().IsAutoSize() || !chartModel.GetPlotArea().IsAutoPosition()))
         {
            canvas.PlotArea.SetAutoLayout(false);
            canvas.PlotArea.X = chartModel.GetPlotArea().GetBoundsX();
            canvas.PlotArea.Y = chartModel.GetPlotArea().GetBoundsY();
            canvas.PlotArea.Width = chartModel.GetPlotArea().GetBoundsWidth();
            canvas.PlotArea.Height = chartModel.GetPlotArea().GetBoundsHeight();
         }
      }

      /// <summary>
      /// Copies all four primary and secondary axes, hides tick labels for some disabled groups,
      /// and adds the series axis only for chart kinds that have one.
      /// </summary>
      private void ApplyAxes()
      {
         ApplyAxis(chartModel.GetCategoryAxis(), canvas.CategoryAxis);
         ApplyAxis(chartModel.GetValueAxis(), canvas.ValueAxis);
         ApplyAxis(chartModel.GetSecondaryCategoryAxis(), canvas.GetSecondaryCategoryAxis());
         ApplyAxis(chartModel.GetSecondaryValueAxis(), canvas.GetSecondaryValueAxis());
         for (int i = 0; i < chartModel.Groups.Count; i++)
         {
            App.Shapes3.ShapeModel group = chartModel.Groups.GetAt(i);
            // For groups of kind 57–59 that are disabled, a visible group hides the secondary
            // category axis tick labels and a group that is not visible hides the primary ones.
            // Enabled groups change nothing.
            if (App.Windows.WindowCollection.IsInRange57To59(group.Kind))
               if (group.Visible)
               {
                  if (!group.Enabled)
                     canvas.GetSecondaryCategoryAxis().TickLabelPosition = boz.TickLabelPosition.None;
               }
               else if (!group.Enabled)
                  canvas.CategoryAxis.TickLabelPosition = boz.TickLabelPosition.None;
         }
         if (HasSeriesAxis(chartModel))
            ApplyAxis(chartModel.GetSeriesAxis(), canvas.SeriesAxis);
      }

      /// <summary>
      /// Copies one model axis onto a canvas axis. The model's member names are used as they stand,
      /// so several pairs connect differently named members: IsTextAxis sets IsVisible, Gridlines
      /// sets AxisLine, DisplayUnit sets CategoryType, Minimum and Maximum set the tick marks, and
      /// TickLabelPosition sets the display unit.
      /// </summary>
      private void ApplyAxis(Charting.Axes.Axis source, aru.IChartAxis axis)
      {
         axis.IsVisible = source.IsTextAxis;
         axis.SetCaption(source.captionText);
         axis.AxisBetweenCategories = source.IsBetweenTicks;
         // In the legacy layout a date axis always places the axis between categories, whatever
         // the model says.
         if (!useModernLayout && source.AxisType == bvf.AxisType.Date)
            axis.AxisBetweenCategories = true;
         if (source.GridlinesInternal() != null)
            ApplyLine(source.Gridlines, axis.AxisLine);
         axis.CategoryType = Converters3.EnumMapper.ToFillMode(source.DisplayUnit);
         // Unit scales are copied only when DisplayUnit is not Category. The base unit scale is
         // copied only when IsMaximumAuto is false.
         if (source.DisplayUnit != ky.AxisDisplayUnit.Category)
         {
            axis.SetBaseUnitAuto(source.IsMaximumAuto);
            if (!source.IsMaximumAuto)
               axis.BaseUnitScale = Converters3.EnumMapper.ToVisualState(source.MaximumSetting);
            axis.MajorUnitScale = Converters3.EnumMapper.ToVisualState(source.MajorUnitSetting);
            axis.MinorUnitScale = Converters3.EnumMapper.ToVisualState(source.MinorUnitSetting);
         }
         axis.CrossType = Converters3.EnumMapper.ToBorderStyle(source.CrossType);
         // A custom crossing takes the model's cross value. An automatic crossing on a logarithmic
         // axis crosses at 1. Any other case leaves CrossAt as the canvas axis has it.
         if (source.CrossType == boe.AxisValueMode.Custom)
            axis.CrossAt = source.CrossValue;
         else if (source.CrossType == boe.AxisValueMode.Automatic && source.IsLogScale)
            axis.CrossAt = 1d;
         axis.IsLogarithmic = source.IsLogScale;
         axis.LogBase = source.LogBase;
         axis.IsPlotOrderReversed = source.IsReversed;
         axis.SetMajorUnitAuto(source.IsMajorAutoInternal);
         // Manual major and minor units pass through RoundToPrecision, which returns values above
         // 1 unchanged and only adjusts long decimal fractions.
         if (!source.IsMajorAutoInternal)
            axis.MajorUnit = RoundToPrecision(source.MajorUnit);
         axis.SetMinorUnitAuto(source.IsMinorAutoInternal);
         if (!source.IsMinorAutoInternal)
            axis.MinorUnit = RoundToPrecision(source.MinorUnit);
         axis.SetMaxValueAuto(source.IsDefaultValueInternal);
         // A DateTime bound is converted to a serial number using the workbook's 1904 setting. Any
         // other bound is unboxed as double and rounded like the units.
         if (!source.IsDefaultValueInternal)
         {
            if (source.RawValue is System.DateTime)
               axis.MaxValue = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)source.RawValue, chartModel.GetChartObject().GetSheet().GetOwner().GetWorkbook().GetSettings().IsDate1904());
            else
               axis.MaxValue = RoundToPrecision((double)source.RawValue);
         }
         axis.SetMinValueAuto(source.IsBlankInternal);
         if (!source.IsBlankInternal)
         {
            if (source.NumericValue is System.DateTime)
               axis.MinValue = App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)source.NumericValue, chartModel.GetChartObject().GetSheet().GetOwner().GetWorkbook().GetSettings().IsDate1904());
            else
               axis.MinValue = RoundToPrecision((double)source.NumericValue);
         }
         // A missing gridline object turns the canvas gridlines off explicitly rather than leaving
         // them at their defaults.
         if (source.MajorGridlinesInternal() != null)
            ApplyLine(source.MajorGridlines, axis.MajorGridLines);
         else
            axis.MajorGridLines.Formatting = cit.TextFormatting2.None;
         if (source.MinorGridlinesInternal() != null)
            ApplyLine(source.MinorGridlines, axis.MinorGridLines);
         else
            axis.MinorGridLines.Formatting = cit.TextFormatting2.None;
         // An axis title is applied when it has non-empty text or is auto-text. Null or empty
         // manual text leaves the canvas title untouched.
         if (source.TitleInternal() != null && ((object)source.Title.GetText() != null && source.Title.GetText() != "" || source.Title.IsAutoText()))
            ApplyTitle(source.Title, axis.Title, false);
         // Tick marks, tick label position, spacing and tick label format are copied only when the
         // model axis is marked dirty. Otherwise the canvas keeps its defaults.
         if (source.IsDirty)
         {
            axis.MajorTickMark = Converters3.EnumMapper.ToRenderQuality(source.Minimum);
            axis.MinorTickMark = Converters3.EnumMapper.ToRenderQuality(source.Maximum);
            axis.TickLabelPosition = Converters3.EnumMapper.ToSortOrder(source.Reference);
            axis.SetTickLabelSpacingAuto(source.IsTickLabelSpacingAuto);
            if (!source.IsTickLabelSpacingAuto)
               axis.TickLabelSpacing = source.TickLabelSpacing;
            axis.TickMarkSpacing = source.TickMarkSpacing;
            if (source.TickLabelsInternal() != null)
               ApplyTickLabels(source, source.TickLabels, axis.TickLabels);
         }
         // A TickLabelPosition value other than 0 enables the display unit. Whether its label
         // shows, and with what frame, follows IsAxisLineVisible and AxisLine.
         if ((int)source.TickLabelPosition != 0)
         {
            axis.DisplayUnit.SetUnit(Converters3.EnumMapper.ToNativeResult(source.TickLabelPosition));
            if (source.IsAxisLineVisible)
            {
               axis.DisplayUnit.SetLabelShown(true);
               ApplyDisplayUnitLabel(source.AxisLine, axis.DisplayUnit);
            }
            else
               axis.DisplayUnit.SetLabelShown(false);
         }
      }

      /// <summary>
      /// A chart without a legend hides it. A chart whose legend model is absent shows a legend
      /// with canvas defaults. Otherwise frame, position, overlay, shadow, manual size and entries
      /// are copied.
      /// </summary>
      private void ApplyLegend()
      {
         if (!chartModel.HasLegend())
         {
            canvas.IsLegendShown = false;
            return;
         }
         canvas.IsLegendShown = true;
         if (chartModel.PeekLegend() == null)
            return;
         Ui.ScalableViews.ScalableForm legendModel = chartModel.GetLegend();
         auq.IChartLegend legend = canvas.Legend;
         legend.SetScaleChanged(legendModel.GetScaleChanged());
         ApplyFrame(legendModel, legend.GetFrame());
         legend.SetPosition(Converters3.EnumMapper.ToPrintRange(legendModel.GetScaleMode()));
         legend.GetFrame().SetAutoPosition(legendModel.IsAutoPosition());
         legend.GetFrame().SetOverlay(legendModel.IsOverlay());
         legend.GetFrame().SetShadow(legendModel.HasShadow());
         // Legacy layout: a right-side legend that is not overlaid is forced to overlay while the
         // plot area is fully automatic in size and position.
         if (!useModernLayout)
         {
            cft.Category position = legendModel.GetScaleMode();
            if (position == cft.Category.Right && !legend.GetFrame().IsOverlay() && chartModel.GetPlotArea().IsAutoPosition() && chartModel.GetPlotArea().IsAutoSize())
               legend.GetFrame().SetOverlay(true);
         }
         // A manually placed legend keeps the model's width and height. An auto-positioned legend
         // is sized by the canvas.
         if (!legendModel.IsAutoPosition())
         {
            legend.GetFrame().Width = legendModel.Width;
            legend.GetFrame().Height = legendModel.Height;
         }

         if (legendModel.PeekChildCollection() != null)
            ApplyLegendEntries();
      }

      /// <summary>
      /// Adds one canvas entry per model entry, keyed by its item index, with the entry's font. A
      /// color with zero alpha is made opaque, and IsDeleted takes the entry's GetEnabled value.
      /// </summary>
      private void ApplyLegendEntries()
      {
         Ui.ScalableViews.ScalableForm legendModel = chartModel.GetLegend();
         auq.IChartLegend legend = canvas.Legend;
         for (int i = 0; i < legendModel.GetChildCollection().Count; i++)
         {
            Legends.LegendEntry entryModel = legendModel.GetChildCollection().GetAt(i);
            ajn.ISeries entry = legend.LegendEntries.Add(entryModel.GetItemIndex());
            entry.Font = CreateFont(entryModel.GetTextStyle());
            if (!entryModel.GetTextStyle().GetColor().IsEmpty)
               if (entryModel.GetTextStyle().GetColor().A == 0)
                  entry.FontColor = System.Drawing.Color.FromArgb(entryModel.GetTextStyle().GetColor().ToArgb() | -16777216);
               else
                  entry.FontColor = entryModel.GetTextStyle().GetColor();
            entry.IsDeleted = entryModel.GetEnabled();
         }
      }

      /// <summary>
      /// The data table's visibility always follows the model. Border, font and show flags are
      /// copied only when the table is shown.
      /// </summary>
      private void ApplyDataTable()
      {
         canvas.IsDataTableShown = chartModel.HasDataTable();
         if (!chartModel.HasDataTable())
            return;
         ChartData2.ChartDataTable tableModel = chartModel.GetDataTable();
         aen.IChartDataTable table = canvas.ChartDataTable;
         ApplyLine(tableModel.GetTableSettings(), table.Border);
         // A font is copied only when a text style resolves or a series index other than -1 is
         // set. The font color is always forced fully opaque through Opaque.
         if (tableModel.ResolveTextStyle() != null || tableModel.GetSeriesIndex() != -1)
         {
            table.Font = CreateFont(tableModel.GetTextStyle());
            if (!tableModel.GetTextStyle().GetColor().IsEmpty)
               table.FontColor = Opaque(tableModel.GetTextStyle().GetColor());
         }
         table.SetShowBorder(tableModel.GetShowBorder());
         table.SetShowOutline(tableModel.GetShowOutline());
         table.IsOutlineShown = tableModel.GetShowShadow();
         table.SetShowFill(tableModel.GetShowFill());
      }

      /// <summary>
      /// Adds every visible drawing object except nested charts as a shape, converting its kind and
      /// copying its properties directly. Nested charts are handled by AddEmbeddedCharts.
      /// </summary>
      private void AddModernShapes(bpr.ChartModel2 model, ChartModel2.ChartArea chart)
      {
         if (model.PeekDrawingObjects() != null && model.PeekDrawingObjects().Count != 0)
         {
            foreach (bwf.DrawingObject item in model.GetDrawingObjects())
               if (!item.IsHidden() && item.GetKind() != bwq.ItemKind.Chart)
               {
                  Diagramming.DiagramShape shape = chart.GetShapes().Add(Export7.ImageExporter.ConvertElementType(item.GetKind()));
                  Export7.ImageExporter.CopyProperties(item, shape);
               }
         }
      }

      /// <summary>
      /// Adds visible non-chart drawing objects to a legacy chart. Each anchor is converted into a
      /// rectangle in 4000-unit relative space, which is then scaled into the chart area inside a
      /// padding margin.
      /// </summary>
      private void AddLegacyShapes(bpr.ChartModel2 model, l.ChartArea chart)
      {
         if (model.PeekDrawingObjects() != null && model.PeekDrawingObjects().Count != 0)
         {
            int padding = Charting11.AxisScaleHelper.DefaultLabelPadding;
            foreach (bwf.DrawingObject item in model.GetDrawingObjects())
               if (!item.IsHidden() && item.GetKind() != bwq.ItemKind.Chart)
               {
                  Diagram.Shape shape = chart.GetShapes().Add(App.Rendering.ElementRenderer.MapElementType(item.GetKind()));
                  App.Rendering.ElementRenderer.FillLayoutInfo(item, shape);
                  Layout6.PanelState anchor = item.GetPlacement().GetPanelState();
                  System.Drawing.Rectangle relative = System.Drawing.Rectangle.Empty;
                  // The anchor mode decides the relative rectangle. Absolute subtracts the stored
                  // margins, Scaled turns the stored size into 4000ths of the chart size, and any
                  // other mode keeps only the position with zero size.
                  if (anchor.GetMode() == yg.Direction.Absolute)
                     relative = new System.Drawing.Rectangle(anchor.GetLeftMargin(), anchor.GetTopMargin(), anchor.GetBottomMargin() - anchor.GetLeftMargin(), anchor.GetRightMargin() - anchor.GetTopMargin());
                  else if (anchor.GetMode() == yg.Direction.Scaled)
                     relative = new System.Drawing.Rectangle(anchor.GetLeftMargin(), anchor.GetTopMargin(), (int)(4000f * anchor.GetBottomMargin() / chart.Width), (int)(4000f * anchor.GetRightMargin() / chart.Height));
                  else
                     relative = new System.Drawing.Rectangle(anchor.GetLeftMargin(), anchor.GetTopMargin(), 0, 0);
                  System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Empty;
                  // The drawable area is the chart size minus padding on both sides, clamped at 0.
                  // With padding 10 and width 420 the available width is 400, so a relative Left
                  // of 1000 gives X = 1000 * 400 / 4000 + 10 = 110, and a relative Width of 2000
                  // gives 200.
                  int availableWidth = chart.Width - 2 * padding;
                  int availableHeight = chart.Height - 2 * padding;
                  if (availableWidth < 0)
                     availableWidth = 0;
                  if (availableHeight < 0)
                     availableHeight = 0;
                  bounds.X = (int)(relative.Left * availableWidth / 4000f) + padding;
                  bounds.Y = (int)(relative.Top * availableHeight / 4000f) + padding;
                  bounds.Width = (int)(relative.Width * availableWidth / 4000f);
                  bounds.Height = (int)(relative.Height * availableHeight / 4000f);
                  shape.SetLeft(bounds.X);
                  shape.SetTop(bounds.Y);
                  shape.SetWidth(bounds.Width);
                  shape.SetHeight(bounds.Height);
               }
         }
      }

      /// <summary>
      /// Fills a category label list from one category source. The source is read as multi-level
      /// when any series on the same axis side has multi-level values. Single-level labels return
      /// null. Multi-level labels return the created items per level, with each deeper item nested
      /// under the latest item of the level above.
      /// </summary>
      private System.Collections.ArrayList[] AddCategoryLabels(bool secondary, wt.ControlEntry source, aoc.DataPointList labels, ref bool hasLabels)
      {
         int levelCount = 1;
         bool multiLevel = false;
         hasLabels = true;
         // The first series on the requested side with multi-level values decides the read mode.
         // Series on the other axis side are ignored.
         for (int i = 0; i < chartModel.GetSeriesCollection().Count; i++)
         {
            wt.ControlEntry values = chartModel.GetSeriesCollection().Get(i).GetValues();
            if (chartModel.GetSeriesCollection().Get(i).IsSecondary() == secondary && values != null && values.IsMultiLevel())
            {
               multiLevel = true;
               break;
            }
         }
         // levelCount is filled by the read. A null or empty result leaves the label list
         // untouched, and hasLabels stays true.
         System.Collections.ArrayList levels = source.GetCategoryLevels(multiLevel, useCachedData, ref levelCount);
         if (levels == null || levels.Count == 0)
            return null;
         // Single level: only visible values are added when PlotVisibleOnly is set. A non-zero
         // format index overrides the value's format text. The custom flag is copied only for
         // dates.
         if (levelCount == 1)
         {
            for (int i = 0; i < levels.Count; i++)
            {
               cos.SeriesValue value = (cos.SeriesValue)levels[i];
               if (!chartModel.PlotVisibleOnly || value.isVisible)
               {
                  bem.CategoryItem item = labels.AddLabel(value.value);
                  item.SetHidden(value.isHidden);
                  item.SetNumberFormat(value.text);
                  if (value.kind == Cells4.CellKind.Date)
                     item.SetCustom(value.isCustom);
                  if (value.numberFormatIndex != 0)
                     item.SetNumberFormat(workbook.GetSettings().GetNumberFormats().GetFormatString(value.numberFormatIndex));
               }
            }
            // If every value was filtered out, one hidden empty label is added and hasLabels
            // becomes false, so the list is never left empty.
            hasLabels = !(labels.Count == 0);
            if (!hasLabels)
            {
               bem.CategoryItem empty = labels.AddLabel("");
               empty.SetHidden(true);
            }
            return null;
         }
         // Multi-level: levels holds one value list per level. Items are walked by index across
         // all levels, and the length of level 0 sets the item count.
         int count = levels.Count;
         System.Collections.ArrayList[] sourceLevels = new System.Collections.ArrayList[count];
         System.Collections.ArrayList[] result = new System.Collections.ArrayList[count];
         for (int i = 0; i < result.Length; i++)
         {
            sourceLevels[i] = (System.Collections.ArrayList)levels[i];
            result[i] = new System.Collections.ArrayList();
         }
         int itemCount = sourceLevels[0].Count;
         System.Collections.ArrayList parentLevel = null;
         bem.CategoryItem parent = null;
         bool started = false;
         for (int index = 0; index < itemCount; index++)
         {
            started = false;
            for (int level = 0; level < sourceLevels.Length; level++)
            {
               cos.SeriesValue value = (cos.SeriesValue)sourceLevels[level][index];
               // A level adds an item at an index when any of these holds: it is index 0, an upper
               // level already added one at this index, it is the last level, or the value is
               // non-null and not an empty string. For levels ["A","","B"] over ["x","y","z"], y
               // is added under A and z under B.
               if (index == 0 || started || level == sourceLevels.Length - 1 || value.value != null && (!(value.value is string) || !((string)value.value == "")))
               {
                  started = true;
                  bem.CategoryItem item;
                  if (level == 0)
                     item = labels.AddLabel(value.value);
                  else
                  {
                     // Index 0 adds an item on every level, so a deeper level always finds a
                     // parent at the end of the level above.
                     parentLevel = result[level - 1];
                     parent = (bem.CategoryItem)parentLevel[parentLevel.Count - 1];
                     item = parent.GetChildren().AddLabel(value.value);
                  }
                  item.SetHidden(value.isHidden);
                  item.SetNumberFormat(value.text);
                  if (value.kind == Cells4.CellKind.Date)
                     item.SetCustom(value.isCustom);
                  if (value.numberFormatIndex != 0)
                     item.SetNumberFormat(workbook.GetSettings().GetNumberFormats().GetFormatString(value.numberFormatIndex));
                  result[level].Add(item);
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Takes category labels from at most one series per axis side: the first series on that side
      /// that has categories and is not a special-case kind.
      /// </summary>
      private void ApplyCategoryLabels()
      {
         if (chartModel.GetSeriesCollection().Count == 0)
            return;
         bool primaryDone = false;
         bool secondaryDone = false;
         bool primaryHasLabels = true;
         bool secondaryHasLabels = true;
         foreach (ae.Cell series in chartModel.GetSeriesCollection())
         {
            // A series without categories marks its side as done, so later series on that side
            // supply no labels.
            if (series.GetCategories() == null)
               if (series.IsSecondary())
                  secondaryDone = true;
               else
                  primaryDone = true;
            else
            {
               if (series.IsSecondary())
               {
                  if (!secondaryDone && !App.Windows.WindowCollection.IsSpecialCase(series.GetChartType()))
                  {
                     AddCategoryLabels(true, series.GetCategories(), canvas.NSeries.GetSecondaryCategoryLabels(), ref secondaryHasLabels);
                     secondaryDone = true;
                  }
               }
               else if (!primaryDone && !App.Windows.WindowCollection.IsSpecialCase(series.GetChartType()))
               {
                  AddCategoryLabels(false, series.GetCategories(), canvas.NSeries.GetCategoryLabels(), ref primaryHasLabels);
                  primaryDone = true;
               }
               // The loop ends early only once both sides are done. This check runs only after a
               // series that has categories.
               if (secondaryDone && primaryDone)
                  break;
            }
         }
      }

      /// <summary>
      /// Resolves a series name for title text. It returns null when the series has no name data or
      /// the lookup yields nothing, and the cached name when the lookup reports that it used the
      /// cache. Live values are formatted and joined with a looked-up separator.
      /// </summary>
      private string GetSeriesName(ae.Cell series)
      {
         if (series.GetNameData() == null)
            return null;
         if (series.GetNameData() is string)
            return series.GetName();
         bool usedCache = false;
         wt.ControlEntry nameSource = Factories.RendererFactory.CreateRenderer(series.GetSourceKind(), series.GetSourceContext());
         nameSource.Load((byte[])series.GetNameData());
         System.Collections.ArrayList values = nameSource.GetValues(false, useCachedData, ref usedCache);
         if (usedCache)
            return series.cachedName;
         if (values == null || values.Count == 0)
            return null;
         string text = "";
         for (int i = 0; i < values.Count; i++)
         {
            cos.SeriesValue value = (cos.SeriesValue)values[i];
            Masking.MaskBuffer formatted;
            // Empty format text formats the value with a null format. Null or non-empty text is
            // passed as the format. Unlike FormatValue, format indices are not consulted here.
            if ((object)value.text != null && value.text == "")
               formatted = workbook.GetSettings().GetNumberFormats().Format(null, value.value, false);
            else
               formatted = workbook.GetSettings().GetNumberFormats().Format(value.text, value.value, false);
            text += formatted.Text();
            if (i != values.Count - 1)
               text += Config2.FeatureFlags.GetString(172596);
         }
         return text;
      }

      /// <summary>
      /// Formats one name value for display. Dates are converted from their serial number before
      /// formatting. An empty format becomes null. A value with no object or empty text returns its
      /// text unchanged.
      /// </summary>
      private string FormatValue(cos.SeriesValue value)
      {
         Cells4.CellKind kind = value.kind;
         if (kind == Cells4.CellKind.Date)
         {
            if (value.value != null && value.GetValueText() != "")
            {
               double number = 0d;
               try
               {
                  // A date whose stored object cannot be unboxed as double returns its raw text
                  // instead of being formatted.
                  number = (double)value.value;
               }
               catch
               {
                  return value.GetValueText();
               }
               string format = null;
               format = value.text;
               if ((object)format == null || format == "")
                  if (value.numberFormatIndex != 0)
                     format = workbook.GetSettings().GetNumberFormats().GetFormatString(value.numberFormatIndex);
               // The date system comes from the workbook reached through the model's sheet. A
               // serial number is turned into a DateTime before formatting, so date format strings
               // apply.
               System.DateTime date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(number, chartModel.GetSheet().GetWorkbook().GetSettings().IsDate1904());
               // An empty format string is passed to Format as null.
               if ((object)format != null && format == "")
                  format = null;
               Masking.MaskBuffer formatted = workbook.GetSettings().GetNumberFormats().Format(format, (object)date, false);
               return formatted.Text();
            }
            return value.GetValueText();
         }
         if (value.value != null && value.GetValueText() != "")
         {
            string format = null;
            format = value.text;
            if ((object)format == null || format == "")
               if (value.numberFormatIndex != 0)
                  format = workbook.GetSettings().GetNumberFormats().GetFormatString(value.numberFormatIndex);
            if ((object)format != null && format == "")
               format = null;
            Masking.MaskBuffer formatted = workbook.GetSettings().GetNumberFormats().Format(format, value.value, false);
            return formatted.Text();
         }
         return value.GetValueText();
      }

      /// <summary>
      /// Yields the plotted number for a value. Only numbers, and dates or times with non-empty
      /// text, give their real value. Errors, text, booleans and unlisted kinds give 0 with true.
      /// Empty values, and dates with empty text, give 0 with false.
      /// </summary>
      private bool TryGetDouble(cos.SeriesValue value, out double number)
      {
         switch (value.kind)
         {
            default:
               number = 0d;
               return true;
            case Cells4.CellKind.Number:
               // A number whose object does not convert still counts as success, with value 0.
               try
               {
                  number = System.Convert.ToDouble(value.value);
               }
               catch
               {
                  number = 0d;
               }
               return true;
            case Cells4.CellKind.Empty:
               number = 0d;
               return false;
            case Cells4.CellKind.Date:
            case Cells4.CellKind.Time:
               if (value.GetValueText() != "")
               {
                  number = System.Convert.ToDouble(value.value);
                  return true;
               }
               number = 0d;
               return false;
            case Cells4.CellKind.Error:
            case Cells4.CellKind.Text:
            case Cells4.CellKind.Boolean:
               number = 0d;
               return true;
         }
      }

      /// <summary>
      /// Replaces the canvas palette. The modern layout uses up to 12 theme colors. The legacy
      /// layout reorders the workbook palette.
      /// </summary>
      private void ApplyPalette(Metadata7.Workbook2 book)
      {
         if (useModernLayout)
         {
            Styling3.FillStyle[] themeColors = book.Theme.Colors;
            // Slots beyond the theme's color count keep the default Color value, so a theme with
            // 10 colors leaves slots 10 and 11 empty.
            System.Drawing.Color[] palette = new System.Drawing.Color[12];
            for (int i = 0; i < palette.Length; i++)
            {
               if (i >= themeColors.Length)
               {
                  break;
               }
               palette[i] = themeColors[i].GetColor();
            }
            canvas.ChangePalette(palette);
            return;
         }
         else
         {
            // The legacy palette skips entries 0–7. Entries from 24 up come first, followed by
            // entries 8–23. With 64 entries the array holds 56 colors: entries 24–63 fill slots
            // 0–39 and entries 8–23 fill slots 40–55.
            System.Collections.SortedList colors = book.GetStyleSheet().GetPalette().GetColors();
            System.Drawing.Color[] customPalette = new System.Drawing.Color[colors.Count - 8];
            int index = 0;
            for (int i = 24; i < colors.Count; i++)
            {
               int rgb = (int)colors[(object)i];
               // Red is stored in the low byte and blue in the third byte, so 0x00336699 gives red
               // 0x99, green 0x66 and blue 0x33. The resulting color is fully opaque.
               int red = rgb & 255;
               int green = (rgb & 65280) >> 8;
               int blue = (rgb & 16711680) >> 16;
               customPalette[index++] = System.Drawing.Color.FromArgb(red, green, blue);
            }
            for (int i = 8; i < 24; i++)
            {
               int rgb = (int)colors[(object)i];
               int red = rgb & 255;
               int green = (rgb & 65280) >> 8;
               int blue = (rgb & 16711680) >> 16;
               customPalette[index++] = System.Drawing.Color.FromArgb(red, green, blue);
            }
            canvas.ChangePalette(customPalette);
         }
      }

      /// <summary>
      /// When the marker does not need a refresh, its size is converted from points to pixels at
      /// the style sheet DPI and rounded. Size 7 at 96 dpi gives 7 * 96 / 72 + 0.5 = 9.83, which
      /// truncates to 9.
      /// </summary>
      private void ApplyMarker(ui.CellFormat marker, byi.IDataPointMarker target)
      {
         if (!marker.needsRefresh)
            target.MarkerSize = (int)(marker.GetFontSize() * workbook.GetStyleSheet().GetDpi() / 72f + 0.5f);
         target.MarkerStyle = Converters3.EnumMapper.ToPlacementCode(marker.GetStyleKind());
         pi.AreaFormatSource line = marker.PeekTextFormat();
         if (line != null)
            ApplyLine(line, target.Border);
         chw.AxisLabelStyle area = marker.PeekFillFormat();
         if (area != null)
            ApplyArea(area, target.Area);
      }

      private void ApplyUpDownBar(Binding2.BindingHost source, bau.IChartElement target)
      {
         if (source.PeekDataBinding() != null)
            ApplyArea(source.GetDataBinding(), target.Area);
         if (source.PeekViewBinding() != null)
            ApplyLine(source.GetViewBinding(), target.Border);
      }

      /// <summary>
      /// Expands error amounts. A single value is repeated once per point format of the series,
      /// while several values are copied one for one. Only each value's raw object is kept.
      /// </summary>
      private System.Collections.ArrayList GetErrorValues(ae.Cell series, wt.ControlEntry source)
      {
         bool usedCache = false;
         System.Collections.ArrayList values = source.GetValues(true, useCachedData, ref usedCache);
         System.Collections.ArrayList result = new System.Collections.ArrayList();
         if (values.Count == 1)
         {
            int count = series.GetPointFormats().GetCount();
            object value = ((cos.SeriesValue)values[0]).value;
            for (int i = 0; i < count; i++)
               result.Add(value);
         }
         else
         {
            for (int i = 0; i < values.Count; i++)
            {
               object value = ((cos.SeriesValue)values[i]).value;
               result.Add(value);
            }
         }
         return result;
      }

      /// <summary>
      /// Copies type, amount and direction. When the source range value is 0 and the direction is
      /// Both or Plus, explicit plus and minus values are loaded, and an empty plus or minus range
      /// sets the type to None while the other list may still be set.
      /// </summary>
      private void ApplyErrorBar(ChartDataSources.ChartDataSource source, aav.IErrorBar errorBar)
      {
         errorBar.Type = Converters3.EnumMapper.ToLineCap(source.GetSourceRange());
         errorBar.Amount = source.GetOffset();
         errorBar.DisplayType = Converters3.EnumMapper.ToTextAlign(source.GetAxis());
         if ((int)source.GetSourceRange() == 0 && (source.GetAxis() == ccb.Direction.Both || source.GetAxis() == ccb.Direction.Plus))
         {
            wt.ControlEntry plusSource = source.GetLabelRange();
            if (plusSource.IsEmpty())
               errorBar.Type = ErrorKinds.ErrorBarType.None;
            else
            {
               System.Collections.ArrayList plusValues = GetErrorValues(source.GetSheet(), plusSource);
               if (plusValues != null)
                  errorBar.SetPlusValues(plusValues.ToArray());
            }
            wt.ControlEntry minusSource = source.GetValueRange();
            if (minusSource.IsEmpty())
               errorBar.Type = ErrorKinds.ErrorBarType.None;
            else
            {
               System.Collections.ArrayList minusValues = GetErrorValues(source.GetSheet(), minusSource);
               if (minusValues != null)
                  errorBar.SetMinusValues(minusValues.ToArray());
            }
         }
         errorBar.SetLinked(source.IsLinked());
         ApplyLine(source, errorBar.Border);
      }

      /// <summary>
      /// Copies one label definition. A deleted definition only clears the text. Otherwise text,
      /// rich text, show flags, separator, position, frame, inherited font, number format,
      /// rotation, alignment and manual layout are copied.
      /// </summary>
      private void ApplyDataLabels(bmj.ConditionalRule labels, ael.IDataLabel target, ckw.ActionCode chartType)
      {
         if (labels.IsDeleted())
         {
            target.Text = "";
            return;
         }
         // Manual text sets the label text, with null becoming empty. Rich text with one run, or
         // with runs that share one format, sets the frame font from the first run. Mixed runs are
         // kept as separate pieces. Auto text leaves the text as the canvas sets it.
         if (!labels.IsAutoText())
            if ((object)labels.GetText() == null)
               target.Text = "";
            else
            {
               target.Text = labels.GetText();
               if (labels.GetRichTextRuns() != null)
               {
                  bool uniformFormat = false;
                  if (labels.GetRichTextRuns().Count > 1)
                     uniformFormat = AddRichText(labels.GetRichTextRuns(), labels.GetText(), target.GetRichText());
                  if (uniformFormat || labels.GetRichTextRuns().Count == 1)
                  {
                     Spreadsheet.Columns.ColumnInfo run = (Spreadsheet.Columns.ColumnInfo)labels.GetRichTextRuns()[0];
                     target.GetFrame().Font = CreateFont(run.GetStyle());
                     if (!run.GetStyle().GetColor().IsEmpty)
                        if (run.GetStyle().GetColor().A == 0)
                           target.GetFrame().FontColor = System.Drawing.Color.FromArgb(run.GetStyle().GetColor().ToArgb() | -16777216);
                        else
                           target.GetFrame().FontColor = run.GetStyle().GetColor();
                  }
               }
            }
         target.IsCategoryNameShown = labels.ShowCategoryName();
         target.IsLegendKeyShown = labels.ShowLegendKey();
         target.IsPercentageShown = labels.ShowPercentage();
         target.IsSeriesNameShown = labels.ShowSeriesName();
         target.IsValueShown = labels.ShowValue();
         target.IsBubbleSizeShown = labels.ShowBubbleSize();
         target.Separator = Converters3.EnumMapper.ToDisplayMode(labels.GetSeparator());
         // A label at the default position takes the chart type's default from
         // GetDefaultLabelPosition. Other positions are mapped from the model.
         if (labels.usesDefaultPosition)
            target.SetPosition(GetDefaultLabelPosition(chartType));
         else
            target.SetPosition(Converters3.EnumMapper.ToScrollBarKind(labels.GetPosition()));
         ApplyFrame(labels, target.GetFrame());
         // A label with no font of its own, whose parent is a point format, takes the font and
         // color of its series' labels if those have a font. Zero-alpha colors are made opaque.
         if (labels.PeekFont() == null && labels.FontIndex() == -1 && labels.GetParent() != null && labels.GetParent() is bge.ConnectorHost)
         {
            bge.ConnectorHost host = (bge.ConnectorHost)labels.GetParent();
            ae.Cell owner = host.GetSeries();
            if (owner.GetDataLabels().PeekFont() != null || owner.GetDataLabels().FontIndex() != -1)
            {
               target.GetFrame().Font = CreateFont(owner.GetDataLabels().Font);
               if (!owner.GetDataLabels().Font.GetColor().IsEmpty)
                  if (owner.GetDataLabels().Font.GetColor().A == 0)
                     target.GetFrame().FontColor = System.Drawing.Color.FromArgb(owner.GetDataLabels().Font.GetColor().ToArgb() | -16777216);
                  else
                     target.GetFrame().FontColor = owner.GetDataLabels().Font.GetColor();
            }
         }
         target.LinkedSource = labels.IsNumberFormatLinked();
         // Unlinked labels take a non-zero format index before any format string. Linked labels
         // keep the source format.
         if (!labels.IsNumberFormatLinked())
            if (labels.GetNumberFormatIndex() != 0)
               target.SetNumberFormat(workbook.GetSettings().GetNumberFormats().GetFormatString(labels.GetNumberFormatIndex()));
            else if ((object)labels.GetNumberFormat() != null && labels.GetNumberFormat() != "")
               target.SetNumberFormat(labels.GetNumberFormat());
         target.Rotation = labels.GetRotation();
         target.TextHorizontalAlignment = Converters3.EnumMapper.ToAlignment(labels.GetHorizontalAlignment());
         target.TextVerticalAlignment = Converters3.EnumMapper.ToAlignment(labels.GetVerticalAlignment());
         // Manual layout uses the outer box, and inner layout uses the inner box. Without either,
         // the canvas positions the label.
         if (labels.HasManualLayout())
         {
            target.GetFrame().SetOuterLayout(true);
            target.GetFrame().X = labels.X;
            target.GetFrame().Y = labels.Y;
            target.GetFrame().Width = labels.Width;
            target.GetFrame().Height = labels.Height;
         }
         else if (labels.HasInnerLayout())
         {
            target.GetFrame().SetOuterLayout(false);
            target.GetFrame().X = labels.GetInnerX();
            target.GetFrame().Y = labels.GetInnerY();
            target.GetFrame().Width = labels.GetInnerWidth();
            target.GetFrame().Height = labels.GetInnerHeight();
         }
      }

      /// <summary>
      /// Adds each run's text, font and opaque color to the target. It returns true only when every
      /// run has the first run's font and RGB color. In that case the pieces are cleared again, so
      /// the caller applies one frame font instead.
      /// </summary>
      private bool AddRichText(System.Collections.ArrayList runs, string text, axm.ILabelCollection target)
      {
         bool uniformFormat = true;
         System.Drawing.Color firstColor = System.Drawing.Color.Empty;
         System.Drawing.Font firstFont = null;
         for (int i = 0; i < runs.Count; i++)
         {
            Spreadsheet.Columns.ColumnInfo run = (Spreadsheet.Columns.ColumnInfo)runs[i];
            string part = text.Substring(run.GetStartIndex(), run.GetEndIndex());
            System.Drawing.Font font = CreateFont(run.GetStyle());
            if (i == 0)
            {
               firstFont = font;
               firstColor = run.GetStyle().GetColor();
            }
            else if (uniformFormat)
            {
               // Alpha is ignored when comparing colors. Runs differing only in transparency still
               // count as uniform.
               if (!FontsEqual(firstFont, font) || (firstColor.R != run.GetStyle().GetColor().R || firstColor.G != run.GetStyle().GetColor().G || firstColor.B != run.GetStyle().GetColor().B))
                  uniformFormat = false;
            }
            target.Add(part, font, System.Drawing.Color.FromArgb(255, run.GetStyle().GetColor()), acl.LegendEntryKind.Text);
         }

         if (uniformFormat)
            target.Clear();
         return uniformFormat;
      }

      /// <summary>
      /// Default label position by chart kind: Kind44–49 use BestFit. The kinds in the InsideEnd
      /// list and the Right list use those positions. The OutsideEnd list and every unlisted kind
      /// use OutsideEnd.
      /// </summary>
      private cie.LabelPosition GetDefaultLabelPosition(ckw.ActionCode chartType)
      {
         switch (chartType)
         {
            case ckw.ActionCode.Kind44:
            case ckw.ActionCode.Kind45:
            case ckw.ActionCode.Kind46:
            case ckw.ActionCode.Kind47:
            case ckw.ActionCode.Kind48:
            case ckw.ActionCode.Kind49:
               return cie.LabelPosition.BestFit;
            case ckw.ActionCode.Kind0:
            case ckw.ActionCode.Kind1:
            case ckw.ActionCode.Kind2:
            case ckw.ActionCode.Kind3:
            case ckw.ActionCode.Kind4:
            case ckw.ActionCode.Kind5:
            case ckw.ActionCode.Kind7:
            case ckw.ActionCode.Kind8:
            case ckw.ActionCode.Kind10:
            case ckw.ActionCode.Kind11:
            case ckw.ActionCode.Kind15:
            case ckw.ActionCode.Kind16:
            case ckw.ActionCode.Kind19:
            case ckw.ActionCode.Kind20:
            case ckw.ActionCode.Kind22:
            case ckw.ActionCode.Kind23:
            case ckw.ActionCode.Kind25:
            case ckw.ActionCode.Kind26:
            case ckw.ActionCode.Kind29:
            case ckw.ActionCode.Kind30:
            case ckw.ActionCode.Kind32:
            case ckw.ActionCode.Kind33:
            case ckw.ActionCode.Kind35:
            case ckw.ActionCode.Kind36:
            case ckw.ActionCode.Kind51:
            case ckw.ActionCode.Kind52:
            case ckw.ActionCode.Kind54:
            case ckw.ActionCode.Kind55:
               return cie.LabelPosition.OutsideEnd;
            case ckw.ActionCode.Kind6:
            case ckw.ActionCode.Kind9:
            case ckw.ActionCode.Kind14:
            case ckw.ActionCode.Kind17:
            case ckw.ActionCode.Kind18:
            case ckw.ActionCode.Kind21:
            case ckw.ActionCode.Kind24:
            case ckw.ActionCode.Kind27:
            case ckw.ActionCode.Kind28:
            case ckw.ActionCode.Kind31:
            case ckw.ActionCode.Kind34:
            case ckw.ActionCode.Kind50:
            case ckw.ActionCode.Kind53:
            case ckw.ActionCode.Kind56:
               return cie.LabelPosition.InsideEnd;
            default:
               return cie.LabelPosition.OutsideEnd;
            case ckw.ActionCode.Kind12:
            case ckw.ActionCode.Kind13:
            case ckw.ActionCode.Kind37:
            case ckw.ActionCode.Kind38:
            case ckw.ActionCode.Kind39:
            case ckw.ActionCode.Kind40:
            case ckw.ActionCode.Kind41:
            case ckw.ActionCode.Kind42:
            case ckw.ActionCode.Kind43:
            case ckw.ActionCode.Kind60:
            case ckw.ActionCode.Kind61:
            case ckw.ActionCode.Kind62:
            case ckw.ActionCode.Kind63:
            case ckw.ActionCode.Kind64:
               return cie.LabelPosition.Right;
         }
      }

      /// <summary>
      /// Only these six chart kinds get a series axis copied in ApplyAxes.
      /// </summary>
      private bool HasSeriesAxis(bpr.ChartModel2 model)
      {
         switch (model.GetChartType())
         {
            default:
               return false;
            case ckw.ActionCode.Kind56:
            case ckw.ActionCode.Kind3:
            case ckw.ActionCode.Kind17:
            case ckw.ActionCode.Kind27:
            case ckw.ActionCode.Kind34:
            case ckw.ActionCode.Kind43:
               return true;
         }
      }

      /// <summary>
      /// Values above 1 are returned unchanged. For others with more than 15 counted digits, the
      /// value is scaled by 10^(digits - 16), rounded to 15 places, and scaled back. With 18
      /// counted digits this means multiplying by 100, rounding, and dividing by 100, which rounds
      /// the value at its 17th decimal place.
      /// </summary>
      private double RoundToPrecision(double value)
      {
         if (value > 1d)
            return value;
         int digits = CountDecimalDigits(value);
         if (digits > 15)
         {
            double scaled = value * System.Math.Pow(10d, (double)(digits - 15 - 1));
            double rounded = System.Math.Round(scaled, 15);
            double result = rounded * System.Math.Pow(10d, (double)(16 - digits));
            return result;
         }
         return value;
      }

      /// <summary>
      /// Counts 1 plus the number of characters after the current culture's decimal separator in
      /// the value's ToString text. Exponent text is first expanded into plain digits.
      /// </summary>
      private int CountDecimalDigits(double value)
      {
         char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
         int count = 1;
         string digits = "";
         string text = value.ToString();
         int upperIndex = text.IndexOf(Config2.FeatureFlags.GetString(172602));
         int lowerIndex = text.IndexOf(Config2.FeatureFlags.GetString(172608));
         // Exponent form is detected when either looked-up marker occurs after the first
         // character. The text is then split on 'E' or 'e', whichever was found, into mantissa and
         // exponent.
         if (upperIndex > 0 || lowerIndex > 0)
         {
            string[] parts;
            if (upperIndex > 0)
               parts = text.Split(new char[] { 'E' });
            else
               parts = text.Split(new char[] { 'e' });
            // A leading minus sign is removed so that separator positions count digits only.
            if (parts[0][0] == '-')
               parts[0] = parts[0].Substring(1);
            int separatorIndex = parts[0].IndexOf(separator);
            int exponent = System.Math.Abs(System.Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
               digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
               if (parts[1][0] == '-')
               {
                  // For a negative exponent, shift is the number of places the separator must move
                  // left beyond the existing integer digits. A positive shift prepends looked-up
                  // text shift times and puts the separator after the first character. A negative
                  // shift moves the separator inside the digits.
                  int shift = exponent - (separatorIndex - 1);
                  if (shift > 0)
                  {
                     for (; shift > 0; shift--)
                        digits = Config2.FeatureFlags.GetString(172614) + digits;
                     digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
                  }
                  else if (shift < 0)
                     digits = string.Concat(digits.Substring(0, separatorIndex + shift), separator, digits.Substring(separatorIndex + shift));
               }
               else
               {
                  // A positive exponent only appends looked-up text and never adds a separator, so
                  // such values count 1.
                  for (; exponent > 0; exponent--)
                     digits += Config2.FeatureFlags.GetString(172620);
               }
            }
            else
            {
               // A mantissa without a separator follows the same rules, using its full length as
               // the number of integer digits.
               digits = parts[0];
               if (parts[1][0] == '-')
               {
                  int shift = exponent - (digits.Length - 1);
                  if (shift > 0)
                  {
                     for (; shift > 0; shift--)
                        digits = Config2.FeatureFlags.GetString(172626) + digits;
                     digits = string.Concat(digits[0].ToString(), separator, digits.Substring(1));
                  }
                  else if (shift < 0)
                     digits = string.Concat(digits.Substring(0, digits.Length + shift), separator, digits.Substring(digits.Length + shift));
               }
               else
               {
                  for (; exponent > 0; exponent--)
                     digits += Config2.FeatureFlags.GetString(172632);
               }
            }
            text = digits;
         }
         // Every character after the first separator adds one. For the text "0.125" the separator
         // is at index 1 and three characters follow, so the count is 4. Text with no separator
         // counts 1.
         int separatorPosition = text.IndexOf(separator, 0);
         if (separatorPosition > 0)
         {
            for (int i = separatorPosition + 1; i < text.Length; i++)
               count++;
         }
         return count;
      }

      /// <summary>
      /// Copies the display unit label's frame, alignment and rotation. Its text is set only when
      /// non-empty, so an empty text leaves the canvas default.
      /// </summary>
      private void ApplyDisplayUnitLabel(Reporting.ReportLabel label, byh.IDisplayUnit target)
      {
         ApplyFrame(label, target.GetLabelFrame());
         target.TextHorizontalAlignment = Converters3.EnumMapper.ToAlignment(label.GetAlignment());
         target.TextVerticalAlignment = Converters3.EnumMapper.ToAlignment(label.GetAnchor());
         target.Rotation = label.GetRotation();
         if ((object)label.GetDisplayText() != null && label.GetDisplayText() != "")
            target.SetText(label.GetDisplayText());
      }

      /// <summary>
      /// A font is copied only when a formatter or style index exists, and its color is always made
      /// opaque. Unlinked labels prefer the format string over the format index, the reverse of
      /// data labels. Rotation is copied only when it is not automatic.
      /// </summary>
      private void ApplyTickLabels(Charting.Axes.Axis axis, Charting.Labels2.TickLabels labels, cea.ITickLabels target)
      {
         if (labels.TextFormatterInternal() != null || labels.StyleIndex != -1)
         {
            target.Font = CreateFont(labels.TextFormatter);
            if (!labels.TextFormatter.GetColor().IsEmpty)
               target.FontColor = Opaque(labels.TextFormatter.GetColor());
         }
         target.LinkedSource = labels.IsNumberFormatLinked;
         if (!labels.IsNumberFormatLinked)
         {
            int formatIndex = labels.NumberFormatIndex;
            string format = labels.FormatText;
            if ((object)format != null && format != "")
               target.SetNumberFormat(format);
            else if (formatIndex != 0)
               target.SetNumberFormat(workbook.GetSettings().GetNumberFormats().GetFormatString(formatIndex));
         }
         target.Offset = labels.LabelOffset;
         if (!labels.IsRotationAuto)
            target.Rotation = labels.RotationAngle;
      }

      /// <summary>
      /// Copies border, area, font and manual placement from a model frame onto a canvas element. A
      /// font color is copied only for a non-automatic, non-empty color, with zero alpha forced to
      /// opaque.
      /// </summary>
      private void ApplyFrame(bgt.FontInfo2 source, bau.IChartElement element)
      {
         ApplyLine(source.GetBorder(), element.Border);
         ApplyArea(source.GetArea(), element.Area);
         if (source.PeekFont() != null || source.FontIndex() != -1)
         {
            element.Font = CreateFont(source.Font);
            if (!source.Font.Appearance.IsAutomatic())
               if (!source.Font.GetColor().IsEmpty)
                  if (source.Font.GetColor().A == 0)
                     element.FontColor = System.Drawing.Color.FromArgb(source.Font.GetColor().ToArgb() | -16777216);
                  else
                     element.FontColor = source.Font.GetColor();
         }
         // A manual size or a manual position alone is enough to switch off automatic layout and
         // copy all four bounds.
         if (!source.IsAutoSize() || !source.IsAutoPosition())
         {
            element.SetAutoLayout(false);
            element.X = source.GetLeft();
            element.Y = source.GetTop();
            element.Width = source.Width;
            element.Height = source.Height;
         }
      }

      /// <summary>
      /// Copies a chart or axis title. The frame and font follow the same rules as ApplyFrame.
      /// Placement differs by layout, and auto text is resolved from the series name or from
      /// looked-up strings.
      /// </summary>
      private void ApplyTitle(aq.AxisTitle title, bzs.IChartTitle target, bool isChartTitle)
      {
         ApplyLine(title.GetBorder(), target.GetFrame().Border);
         ApplyArea(title.GetArea(), target.GetFrame().Area);
         if (title.PeekFont() != null || title.FontIndex() != -1)
         {
            target.GetFrame().Font = CreateFont(title.Font);
            if (!title.Font.Appearance.IsAutomatic())
               if (!title.Font.GetColor().IsEmpty)
                  if (title.Font.GetColor().A == 0)
                     target.GetFrame().FontColor = System.Drawing.Color.FromArgb(title.Font.GetColor().ToArgb() | -16777216);
                  else
                     target.GetFrame().FontColor = title.Font.GetColor();
         }
         // Modern layout: coordinates are copied only for titles that are not auto-sized, but the
         // outer-layout flag always follows the manual X/Y flags. Legacy layout copies both only
         // for titles that are not auto-sized.
         if (useModernLayout)
         {
            if (!title.IsAutoSize())
            {
               target.GetFrame().X = title.GetLeft();
               target.GetFrame().Y = title.GetTop();
            }
            target.GetFrame().SetOuterLayout(title.HasManualX() || title.HasManualY());
         }
         else if (!title.IsAutoSize())
         {
            target.GetFrame().X = title.GetLeft();
            target.GetFrame().Y = title.GetTop();
            target.GetFrame().SetOuterLayout(title.HasManualX() || title.HasManualY());
         }
         // Auto positioning is switched on for every title after the placement above.
         target.GetFrame().SetAutoPosition(true);
         target.Rotation = title.GetRotation();
         // Auto text: a modern chart title with one series, or of kind 44–49, whose first series
         // has a name shows that name, or a looked-up text when no name resolves. Other modern
         // chart titles get another looked-up text, and legacy chart titles keep the text set by
         // the caller. An axis title gets looked-up text only when it has a linked source.
         if (title.IsAutoText())
         {
            if (isChartTitle)
            {
               if (useModernLayout)
               {
                  if ((chartModel.GetSeriesCollection().Count == 1 || App.Windows.WindowCollection.IsInRange44To49(chartModel.GetChartType())) && (object)chartModel.GetSeriesCollection().Get(0).GetName() != null)
                  {
                     string name = GetSeriesName(chartModel.GetSeriesCollection().Get(0));
                     if ((object)name != null)
                        canvas.Title.Text = name;
                     else
                        target.Text = Config2.FeatureFlags.GetString(172638);
                  }
                  else
                     target.Text = Config2.FeatureFlags.GetString(172664);
               }
            }
            else if (title.linkedSource != null)
               target.Text = Config2.FeatureFlags.GetString(172690);
         }
         else if ((object)title.GetText() == null)
            target.Text = "";
         else
         {
            // Manual title text is set first. Rich text runs then either stay as separate pieces
            // or collapse into one frame font, the same way as for data labels.
            target.Text = title.GetText();
            if (title.GetRichTextRuns() != null)
            {
               bool uniformFormat = false;
               if (title.GetRichTextRuns().Count > 1)
                  uniformFormat = AddRichText(title.GetRichTextRuns(), title.GetText(), target.GetRichText());
               if (uniformFormat || title.GetRichTextRuns().Count == 1)
               {
                  Spreadsheet.Columns.ColumnInfo run = (Spreadsheet.Columns.ColumnInfo)title.GetRichTextRuns()[0];
                  target.GetFrame().Font = CreateFont(run.GetStyle());
                  if (!run.GetStyle().GetColor().IsEmpty)
                     if (run.GetStyle().GetColor().A == 0)
                        target.GetFrame().FontColor = System.Drawing.Color.FromArgb(run.GetStyle().GetColor().ToArgb() | -16777216);
                     else
                        target.GetFrame().FontColor = run.GetStyle().GetColor();
               }
            }
         }
         target.TextHorizontalAlignment = Converters3.EnumMapper.ToAlignment(title.GetHorizontalAlignment());
         target.TextVerticalAlignment = Converters3.EnumMapper.ToAlignment(title.GetVerticalAlignment());
      }

      /// <summary>
      /// Builds a GDI+ font from a cell format. Style flags come from the format's getters as
      /// written: bold, italic, strikeout from IsDefaultWrap, and underline from a non-zero
      /// GetNumberFormat.
      /// </summary>
      private System.Drawing.Font CreateFont(App.Formatting2.CellFormat format)
      {
         System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
         if (format.IsBold())
            style |= System.Drawing.FontStyle.Bold;
         if (format.IsItalic())
            style |= System.Drawing.FontStyle.Italic;
         if (format.IsDefaultWrap())
            style |= System.Drawing.FontStyle.Strikeout;
         if ((int)format.GetNumberFormat() != 0)
            style |= System.Drawing.FontStyle.Underline;
         double size = format.GetFontSize();
         string name = format.GetFontName();
         try
         {
            return new System.Drawing.Font(name, (float)size, style);
         }
         catch
         {
            FontMetrics.TextMetrics2 metrics = Fonts2.FontManager.GetFont(name, style, false);
            return new System.Drawing.Font(format.GetFontName(), (float)size, metrics.Style());
         }
      }

      /// <summary>
      /// Compares only name, size and the four style flags. Unit and character set are not
      /// compared.
      /// </summary>
      private bool FontsEqual(System.Drawing.Font first, System.Drawing.Font second)
      {
         if (first.Name != second.Name)
            return false;
         if (first.Size != second.Size)
            return false;
         if (first.Bold != second.Bold)
            return false;
         if (first.Italic != second.Italic)
            return false;
         if (first.Strikeout != second.Strikeout)
            return false;
         if (first.Underline != second.Underline)
            return false;
         return true;
      }

      /// <summary>
      /// Copies a line. Null source changes nothing, an invisible line turns drawing off, and an
      /// automatic line stays automatic. Otherwise kind and color are copied, followed by
      /// layout-specific width and style.
      /// </summary>
      private void ApplyLine(pi.AreaFormatSource source, btu.ILineFormat line)
      {
         if (source == null)
            return;
         if (!source.IsVisible())
         {
            line.Formatting = cit.TextFormatting2.None;
            return;
         }
         if (source.IsAutomatic())
         {
            line.Formatting = cit.TextFormatting2.Automatic;
            return;
         }
         line.Formatting = Converters3.EnumMapper.ToWrapMode(source.GetLineKind());
         // An empty color means automatic color. Any other color gets its alpha from the
         // percentage through WithAlpha.
         if (source.GetColor().IsEmpty)
            line.SetAutoColor(true);
         else
         {
            line.SetAutoColor(false);
            line.Color = WithAlpha(source.GetColor(), source.GetAlphaPercent());
         }
         if (useModernLayout)
         {
            // Modern widths convert points to pixels at the owner's DPI: 1.5 points at 96 dpi is
            // 1.5 * 96 / 72 = 2. Caps, dashes, joins, compound lines, arrows and an optional
            // gradient follow.
            if (source.HasWeight())
               line.LineStyle.Width = source.GetWeightInPoints() * chartModel.GetOwner().GetDpi() / 72d;
            line.LineStyle.SetCapType(Converters3.EnumMapper.ToLayoutKind(source.GetCapType()));

            line.LineStyle.DashStyle = Converters3.EnumMapper.ToGradientShape(source.GetDashType());
            line.LineStyle.SetJoinType(Converters3.EnumMapper.ToTabPosition(source.GetJoinType()));
            line.LineStyle.SetCompoundType(Converters3.EnumMapper.ToPaddingMode(source.GetCompoundType()));
            line.LineStyle.SetBeginArrowType(Converters3.EnumMapper.ToSelectionMode(source.GetBeginArrowType()));
            line.LineStyle.SetBeginArrowWidth(Converters3.EnumMapper.ToJoinStyle(source.GetBeginArrowWidth()));
            line.LineStyle.SetBeginArrowLength(Converters3.EnumMapper.ToPenAlignment(source.GetBeginArrowLength()));
            line.LineStyle.SetEndArrowType(Converters3.EnumMapper.ToSelectionMode(source.GetEndArrowType()));
            line.LineStyle.SetEndArrowWidth(Converters3.EnumMapper.ToJoinStyle(source.GetEndArrowWidth()));
            line.LineStyle.SetEndArrowLength(Converters3.EnumMapper.ToPenAlignment(source.GetEndArrowLength()));
            if (source.GetGradient() == null)
            {
               return;
            }
            ApplyGradient(source.GetGradient(), line.GradientFill);
            return;
         }

         // The legacy layout ignores modern styling and takes the legacy dash style and legacy
         // weight instead.
         line.LineStyle.DashStyle = Converters3.EnumMapper.FromGradientShape(source.GetLegacyDashStyle());
         line.LineStyle.Width = Converters3.EnumMapper.ToStepCount(source.GetLegacyWeight());
      }

      /// <summary>
      /// Copies fill mode, solid colors with alpha, an optional fill format and invert-if-negative.
      /// A null source leaves the area unchanged.
      /// </summary>
      private void ApplyArea(chw.AxisLabelStyle source, alc.IArea area)
      {
         if (source == null)
            return;
         area.Formatting = Converters3.EnumMapper.ToDockStyle(source.GetFillMode());
         if (source.GetFillMode() == bzr.FillMode2.Solid)
         {
            if (!source.GetBackgroundColor().IsEmpty)
               area.BackgroundColor = WithAlpha(source.GetBackgroundColor(), source.GetAlphaPercent());
            if (!source.GetForegroundColor().IsEmpty)
               area.ForegroundColor = WithAlpha(source.GetForegroundColor(), source.GetAlphaPercent());
         }
         if (source.HasFillFormat())
            ApplyFill(source.GetFillFormat(), area);

         area.InvertIfNegative = source.GetInvertIfNegative();
      }

      /// <summary>
      /// Only gradient, texture and pattern fills change the area. Any other fill kind returns
      /// without touching it.
      /// </summary>
      private void ApplyFill(cae.CellValue fill, alc.IArea area)
      {
         uy.IFillFormat fillFormat = area.FillFormat;
         switch (fill.fillKind)
         {
            default:
               return;
            case cjf.ChartObjectKind.Gradient:
               area.Formatting = cit.TextFormatting2.Gradient;
               ApplyGradient(fill.GetGradient(), fillFormat.GradientFill);
               return;
            case cjf.ChartObjectKind.Texture:
               area.Formatting = cit.TextFormatting2.Texture;
               Pictures2.PictureItem picture = fill.GetPicture();
               byte[] data = picture.ExportBytes;
               // The texture image is decoded from the picture's exported bytes through
               // Image.FromStream, and the picture settings are applied before the image is set.
               System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
               System.Drawing.Image image = System.Drawing.Image.FromStream((System.IO.Stream)stream);
               ApplyPicture(fill, picture, fillFormat.TextureFill);
               fillFormat.TextureFill.SetImage(image);
               return;
            case cjf.ChartObjectKind.Pattern:
               area.Formatting = cit.TextFormatting2.Pattern;
               // Pattern colors are made fully opaque before the hatch pattern is set.
               System.Drawing.Color foreground = Opaque(fill.GetBaseFill().GetForegroundColor());
               System.Drawing.Color background = Opaque(fill.GetBaseFill().GetBackgroundColor());
               fillFormat.SetPattern(foreground, background, Converters3.EnumMapper.ToHatchStyle(fill.GetHatchStyle()));
               return;
         }
      }

      /// <summary>
      /// Copies angle, gradient type and path type, then adds one stop per gradient point. A stop's
      /// alpha is its percent scaled to 0–255, so 100 gives 255 and 50 gives 127, and its position
      /// is the point's value.
      /// </summary>
      private void ApplyGradient(Charting4.Series2 gradient, cdn.IGradientFill fill)
      {
         fill.Angle = gradient.GetAngle();
         fill.SetGradientType(Converters3.EnumMapper.ToCursorStyle(gradient.GetChartKind()));
         fill.SetPathType(Converters3.EnumMapper.ToImageFormat(gradient.GetLayoutPosition()));
         for (int i = 0; i < gradient.GetPoints().Count; i++)
         {
            ChartData.DataPoint stop = gradient.GetPoints().GetAt(i);
            int red = stop.CreateStyle().GetColor().R;
            int green = stop.CreateStyle().GetColor().G;
            int blue = stop.CreateStyle().GetColor().B;
            System.Drawing.Color color = System.Drawing.Color.FromArgb((stop.GetPercent() * 255) / 100, red, green, blue);
            fill.GradientStops.Add(color, (float)stop.GetValue());
         }
      }

      /// <summary>
      /// Transparency is always copied. The remaining settings are skipped for a null picture.
      /// UsesGrayscale turns on tiling and copies offsets, scales, alignment and mirroring.
      /// Otherwise the stretch settings are copied.
      /// </summary>
      private void ApplyPicture(cae.CellValue fill, Pictures2.PictureItem picture, bxw.IImageFill target)
      {
         target.Transparency = fill.GetBaseFill().GetAlphaPercent();
         if (picture == null)
            return;
         target.SetTiled(picture.UsesGrayscale);
         if (picture.UsesGrayscale)
         {
            target.OffsetX = picture.GrayscaleSettings.GetWidth();
            target.OffsetY = picture.GrayscaleSettings.GetHeight();
            target.ScaleX = picture.GrayscaleSettings.GetThickness();
            target.ScaleY = picture.GrayscaleSettings.GetDepth();
            target.SetAlignment(Converters3.EnumMapper.ToFilterKind(picture.GrayscaleSettings.GetAnchorPosition()));
            target.MirrorType = Converters3.EnumMapper.ToShadowKind(picture.GrayscaleSettings.GetBrushStyle());
            return;
         }
         target.SetStretchKind(Converters3.EnumMapper.ToAccentKind(picture.ColorSettings.GetKind()));
         target.SetStretchLeft(picture.ColorSettings.GetLeft());
         target.SetStretchTop(picture.ColorSettings.GetTop());
         target.SetStretchRight(picture.ColorSettings.GetRight());
         target.SetStretchBottom(picture.ColorSettings.GetBottom());
         target.SetStretchOption(picture.ColorSettings.GetOption());
      }

      /// <summary>
      /// Adds one canvas trendline per model trendline, mapping fields by their getters as they
      /// stand. Order is copied only for polynomial trendlines and Period only for moving averages,
      /// while labels, equation and R-squared flags are copied for every kind.
      /// </summary>
      private void AddTrendlines(bwa.Series2 series, ae.Cell source)
      {
         foreach (ChartModel.ChartSeries trendlineModel in source.GetTrendlines())
         {
            bjp.TrendlineType type = Converters3.EnumMapper.ToSmoothing(trendlineModel.GetChartType());
            int index = series.GetTrendlines().Add(type);
            bob.IItem trendline = series.GetTrendlines()[index];
            trendline.IsNameAuto = trendlineModel.GetUseDefaultName();
            if (!trendlineModel.GetUseDefaultName())
               trendline.Name = trendlineModel.GetName();
            ApplyLine(trendlineModel, trendline.Border);
            if (type == bjp.TrendlineType.Polynomial)
               trendline.Order = trendlineModel.GetThickness();
            else if (type == bjp.TrendlineType.MovingAverage)
               trendline.Period = trendlineModel.GetStackOrder();
            trendline.Forward = trendlineModel.GetGapWidth();
            trendline.Backward = trendlineModel.GetSpacing();
            ApplyDataLabels(trendlineModel.GetDataLabels(), trendline.DataLabels, source.GetChartType());
            // The intercept is copied only when the model marks it as set, so the canvas default
            // applies otherwise.
            if (trendlineModel.IsBubbleScaleSet())
               trendline.Intercept = trendlineModel.GetBubbleScale();
            trendline.DisplayEquation = trendlineModel.GetHasDataLabels();
            trendline.DisplayRSquared = trendlineModel.GetHasErrorBars();
            trendline.SetSeriesIndex(trendlineModel.GetSeriesIndex());
         }
      }

      /// <summary>
      /// Floors and walls reuse the area and line copy, taking the fill from the element itself and
      /// the line from its border.
      /// </summary>
      private void ApplyFloor(bvx.LineInfo source, iy.IFloor floor)
      {
         ApplyArea(source, floor.Area);
         ApplyLine(source.GetBorder(), floor.Border);
      }

      private void ApplyWall(cjl.ChartWall source, cai.IWall wall)
      {
         ApplyArea(source, wall.Area);
         ApplyLine(source.GetBorder(), wall.Border);
      }

      /// <summary>
      /// Scales a 0–100 percentage to an alpha byte using integer arithmetic: 50 gives 127, 100
      /// gives 255 and 0 gives 0.
      /// </summary>
      private System.Drawing.Color WithAlpha(System.Drawing.Color color, int percent) => System.Drawing.Color.FromArgb(percent * 255 / 100, color);

      /// <summary>
      /// Keeps the RGB channels and forces alpha to 255.
      /// </summary>
      private System.Drawing.Color Opaque(System.Drawing.Color color) => System.Drawing.Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);

      /// <summary>
      /// Only the listed kinds get markers. Kind59 and every unlisted kind return false.
      /// </summary>
      private bool SupportsMarkers(ckw.ActionCode chartType)
      {
         switch (chartType)
         {
            case ckw.ActionCode.Kind37:
            case ckw.ActionCode.Kind38:
            case ckw.ActionCode.Kind39:
            case ckw.ActionCode.Kind40:
            case ckw.ActionCode.Kind41:
            case ckw.ActionCode.Kind42:
            case ckw.ActionCode.Kind43:
            case ckw.ActionCode.Kind57:
            case ckw.ActionCode.Kind58:
            case ckw.ActionCode.Kind60:
            case ckw.ActionCode.Kind61:
            case ckw.ActionCode.Kind62:
            case ckw.ActionCode.Kind63:
            case ckw.ActionCode.Kind64:
               return true;
            case ckw.ActionCode.Kind59:
               return false;
         }
         return false;
      }

      /// <summary>
      /// The finalizer path only marks the object disposed. Chart areas are released only through
      /// Dispose().
      /// </summary>
      ~ChartImageExporter()
      {
         Dispose(false);
      }

      public void Dispose()
      {
         Dispose(true);
         System.GC.SuppressFinalize((object)this);
      }

      /// <summary>
      /// Disposes whichever of the two chart areas this instance created, once. Further calls do
      /// nothing because of the disposed flag.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (!disposed)
         {
            if (disposing)
            {
               if (legacyChart != null)
                  legacyChart.Dispose();
               if (modernChart != null)
                  modernChart.Dispose();
            }
            disposed = true;
         }
      }
   }
}
