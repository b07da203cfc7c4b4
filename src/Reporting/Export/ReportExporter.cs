/*
 * Collects, for one sheet, the relationships its export needs (drawing, bitmap, attachments,
 * preserved binary data, table parts, hyperlinks, media items, designer documents and label
 * targets), together with the file names and bytes behind them. The constructor runs the
 * collection steps in a fixed order. A step that needs a relationship calls AddGeneratedPart or
 * AddExternalPart, which appends a ConnectionSettings to relations and returns an id numbered by
 * NextNameId; NextNameId skips numbers reserved by RegisterPart. Counters and lists on the shared
 * SiteBuilder (NextCounterA/E/F, NextFreeId, flagV, buildFiles, prefixes, suffixes) are read and
 * advanced, so exporters built on the same SiteBuilder draw file numbers from one sequence. Most
 * steps first check FeatureFlags.atbg, and the many properties expose the same few fields under
 * several names.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ActionKey = Owners.ActionKey;
using Attachment = aj.Attachment;
using AttachmentData = byq.AttachmentData;
using BuildFile = lk.BuildFile;
using ConditionList = cdj.ConditionList;
using ConnectionSettings = App.Data.ConnectionSettings;
using DocumentMetadata = Metadata2.DocumentMetadata;
using DrawingObject = bwf.DrawingObject;
using EnumTextMapper = Converters2.EnumTextMapper;
using ExportWriter = Export.ExportWriter;
using FeatureFlags = Config2.FeatureFlags;
using HyperlinkModel = Links.HyperlinkModel;
using ImageCollector = Imaging7.ImageCollector;
using ImageExportInfo = Export6.ImageExportInfo;
using ItemEntry = Models2.ItemEntry;
using ItemList = gl.ItemList;
using MediaItem = Media.MediaItem;
using PictureElement = Imaging.PictureElement;
using ProjectDocument = Designer.ProjectDocument;
using RecordEntry = Records11.RecordEntry;
using Sheet = Spreadsheet3.Sheet;
using SiteBuilder = Web.Build.SiteBuilder;
using Workbook2 = Metadata7.Workbook2;

namespace Reporting.Export
{
	using ChartModel2 = bpr.ChartModel2;

	internal class ReportExporter
	{
		internal Sheet sheet;

		internal Workbook2 workbook;

		/// <summary>
		/// Taken from the constructor's number argument. AddDrawingPart formats it into the drawing
		/// file name, so two sheets with the same number and suffix would get the same drawing
		/// name.
		/// </summary>
		internal int PageNumber;

		internal int sheetNumber;

		internal SiteBuilder site;

		/// <summary>
		/// Holds one RecordEntry per range from PageBreakSource, in source order. It is null unless
		/// CollectPageBreakLinks found at least one range.
		/// </summary>
		internal ArrayList linkEntries;

		/// <summary>
		/// Set only by AddDrawingPart, and only when HasPages is true; otherwise it stays null.
		/// </summary>
		internal string drawingPath;

		/// <summary>
		/// Holds a ConnectionSettings for each relationship of the sheet, whether reserved through
		/// RegisterPart or generated, in the order they were added.
		/// </summary>
		internal ArrayList relations;

		/// <summary>
		/// The last number handed out by NextNameId. It starts at 0, so with nothing reserved the
		/// first generated id ends in 1.
		/// </summary>
		internal int NameCounter;

		/// <summary>
		/// Numbers parsed from the ids passed to RegisterPart; NextNameId steps over them.
		/// </summary>
		private ArrayList reservedIds;

		/// <summary>
		/// Maps each key of tables.ajfa to the relationship id of its part; AddBinaryParts fills
		/// it. RewriteRelationIds looks ids up here before trying FindTargetById.
		/// </summary>
		internal Hashtable RelationTargets;

		internal string Caption;

		/// <summary>
		/// Created empty in the constructor. CollectImageLinks replaces it when its check passes,
		/// and it ends empty when no picture was linked.
		/// </summary>
		internal ImageCollector imageCollector;

		internal ExportWriter exportWriter;

		/// <summary>
		/// Created by CreateChartStore with Exporter pointing back at this exporter. HasFooters
		/// reads its Annotations, and CollectedImages returns it.
		/// </summary>
		internal ImageCollector ChartStore;

		/// <summary>
		/// Holds one ItemEntry per item from EnsurePivots, filled by CollectMediaItems.
		/// </summary>
		internal ArrayList Hyperlinks;

		/// <summary>
		/// Stays null until CollectImages meets a picture with a macro.
		/// </summary>
		internal ArrayList imageInfos;

		/// <summary>
		/// File name of the sheet bitmap built by AddImagePart, numbered by site.NextFreeId.
		/// </summary>
		internal string ImageExtension;

		/// <summary>
		/// Relationship id of the bitmap part; it stays null when ExportBitmapBytes returned null.
		/// </summary>
		internal string ImagePart;

		/// <summary>
		/// Set only when AddBinaryParts found preserved row data.
		/// </summary>
		internal string dataPartId;

		/// <summary>
		/// Maps a part path to the bytes to be written there. AddBinaryParts fills it for preserved
		/// data and for table parts.
		/// </summary>
		internal Hashtable PartContents;

		/// <summary>
		/// Attachment objects built by AddAttachments, one per note.
		/// </summary>
		internal ArrayList AttachmentParts;

		/// <summary>
		/// Maps each ActionKey whose vzm is empty to the relationship id that ResolveMissingLabels
		/// created for it.
		/// </summary>
		internal Hashtable missingLabels;

		/// <summary>
		/// Collects the parts and relationships of one sheet. number counts every exported sheet
		/// and numbers the drawing part; kindNumber counts the sheets of this sheet's kind.
		/// Existing relationship ids are reserved first, so generated ids never take them.
		/// </summary>
		internal ReportExporter(SiteBuilder site, Sheet sheet, int number, int kindNumber)
		{
			this.site = site;
			this.sheet = sheet;
			// The workbook comes from the builder, not from the sheet.
			this.workbook = site.project;
			this.PageNumber = number;
			this.sheetNumber = kindNumber;
			this.relations = new ArrayList();
			this.reservedIds = new ArrayList();
			this.RelationTargets = new Hashtable();
			this.Hyperlinks = new ArrayList();
			this.PartContents = new Hashtable();
			this.AttachmentParts = new ArrayList();
			this.missingLabels = new Hashtable();
			// Starts empty; CollectImageLinks, which runs near the end, may replace it.
			this.imageCollector = new ImageCollector();
			// Each step below appends to relations in this order, so the order also decides which
			// generated id each part gets. RegisterConnections has to stay first, because
			// NextNameId only skips numbers reserved before it is called.
			this.RegisterConnections();
			this.RegisterLinkTargets();
			this.CreateChartStore();
			this.CreateExportWriter();
			this.CollectPageBreakLinks();
			this.AddDrawingPart();
			this.CollectImages();
			this.CollectMediaItems();
			this.AddAttachments();
			this.AddImagePart();
			this.AddBinaryParts();
			this.AddDesignerParts();
			this.CollectImageLinks();
			this.ResolveMissingLabels();
		}

		internal Sheet akes
		{
			get { return this.sheet; }
		}

		internal Sheet Sheet
		{
			get { return this.sheet; }
		}

		internal Sheet ActiveSheet
		{
			get { return this.sheet; }
		}

		internal Sheet Content
		{
			get { return this.sheet; }
		}

		internal Workbook2 aket
		{
			get { return this.workbook; }
		}

		internal Workbook2 Workbook
		{
			get { return this.workbook; }
		}

		internal SiteBuilder akew
		{
			get { return this.site; }
		}

		internal ExportWriter akff
		{
			get { return this.exportWriter; }
		}

		internal ExportWriter Writer
		{
			get { return this.exportWriter; }
		}

		internal ExportWriter HeaderStore
		{
			get { return this.exportWriter; }
		}

		internal ExportWriter Background
		{
			get { return this.exportWriter; }
		}

		internal ImageCollector akfe
		{
			get { return this.imageCollector; }
		}

		internal ImageCollector TitleStore
		{
			get { return this.imageCollector; }
		}

		/// <summary>
		/// Returns ChartStore, not the imageCollector that akfe and TitleStore return.
		/// </summary>
		internal ImageCollector CollectedImages
		{
			get { return this.ChartStore; }
		}

		/// <summary>
		/// Number of the sheet among the sheets of its kind.
		/// </summary>
		internal int akev
		{
			get { return this.sheetNumber; }
		}

		internal int Index
		{
			get { return this.sheetNumber; }
		}

		/// <summary>
		/// The sheet's relationships.
		/// </summary>
		internal ArrayList akez
		{
			get { return this.relations; }
		}

		internal ArrayList Links
		{
			get { return this.relations; }
		}

		internal ArrayList akex
		{
			// Null when CollectPageBreakLinks did not fill linkEntries.
			get { return this.linkEntries; }
		}

		internal ArrayList RecordEntries
		{
			get { return this.linkEntries; }
		}

		internal Hashtable akfo
		{
			get { return this.missingLabels; }
		}

		internal Hashtable Actions
		{
			get { return this.missingLabels; }
		}

		/// <summary>
		/// File name of the sheet's drawing part; null when the sheet has none.
		/// </summary>
		internal string akey
		{
			get { return this.drawingPath; }
		}

		internal string PageName
		{
			get { return this.drawingPath; }
		}

		/// <summary>
		/// Relationship id of the sheet's binary data part.
		/// </summary>
		internal string akfl
		{
			// Null when the sheet had no preserved row data or when AddBinaryParts returned early.
			get { return this.dataPartId; }
		}

		/// <summary>
		/// Relationship ids of the table parts, by table key.
		/// </summary>
		internal Hashtable TextEntries
		{
			get { return this.RelationTargets; }
		}

		/// <summary>
		/// Looks at each ActionKey in the sheet's outline list whose vzm is null or empty. For each
		/// one it adds a relationship whose target combines site.NextCounterF with site.suffix, and
		/// records the id in missingLabels under that key. Keys that already have a vzm get
		/// nothing. The method runs only when its check passes.
		/// </summary>
		internal void ResolveMissingLabels()
		{
			if (FeatureFlags.atbg(17848))
			{
				ConditionList conditions = this.sheet.EnsureOutline();
				if (conditions != null && conditions.Count != 0)
				{
					for (int num = 0; num < conditions.Count; num++)
					{
						ActionKey actionKey = conditions.GetAt(num);
						if (actionKey.vzm == null || actionKey.vzm.Length <= 0)
						{
							// Each missing label uses up one value of the builder's counter F, so
							// targets stay distinct across sheets that share the builder.
							string target = FeatureFlags.atbh(396270) + this.site.NextCounterF() + this.site.suffix;
							string key = this.AddGeneratedPart(FeatureFlags.atbh(396304), target);
							this.missingLabels[actionKey] = key;
						}
					}
					return;
				}
			}
		}

		/// <summary>
		/// Passes the link resources of the sheet, of each window and of tables.ajex to
		/// workbook.kdy.AddLinks. Nothing happens when the check passes or when the workbook has no
		/// kdy.
		/// </summary>
		internal void RegisterLinkTargets()
		{
			if (FeatureFlags.atbg(17852))
			{
				return;
			}
			if (this.workbook.kdy == null)
			{
				return;
			}
			if (this.sheet.LinksOrNull() != null)
			{
				this.workbook.kdy.AddLinks(this.sheet.LinksOrNull().GetResources());
			}
			for (int num = 0; num < this.sheet.Windows().Count; num++)
			{
				ChartModel2 model = this.sheet.Windows().GetWindowAt(num);
				if (model.PeekItems() != null)
				{
					this.workbook.kdy.AddLinks(model.PeekItems().GetResources());
				}
			}
			if (this.sheet.tables != null)
			{
				this.workbook.kdy.AddLinks(this.sheet.tables.ajex);
				// The markup is rewritten only when tables.ajel is present.
				if (this.sheet.tables.ajel != null)
				{
					this.RewriteRelationIds();
				}
			}
		}

		/// <summary>
		/// Copies tables.ajel character by character. Each relationship-id attribute is replaced by
		/// an id from RelationTargets or FindTargetById; an id that neither of them knows is
		/// written back with its original value inside other wrappers.
		/// </summary>
		private void RewriteRelationIds()
		{
			if (FeatureFlags.atbg(17856))
			{
				string markup = this.sheet.tables.ajel;
				int length = markup.Length;
				StringBuilder stringBuilder = new StringBuilder(length);
				for (int i = 0; i < length; i++)
				{
					char c = markup[i];
					// Matches the six characters space, r, colon, i, d and equals, and assumes the
					// value starts after one quote, at i + 7. For example, in ` r:id="x5"` with
					// the space at i, the value x5 is read from i + 7 up to the next quote.
					if (c == ' ' && i + 5 < length && markup[i + 1] == 'r' && markup[i + 2] == ':' && markup[i + 3] == 'i' && markup[i + 4] == 'd' && markup[i + 5] == '=')
					{
						StringBuilder stringBuilder2 = new StringBuilder(3);
						int num = i + 7;
						while (num < length && markup[num] != '"')
						{
							stringBuilder2.Append(markup[num]);
							num++;
						}
						string text = (string)this.RelationTargets[stringBuilder2.ToString()];
						if (text == null)
						{
							text = this.FindTargetById(stringBuilder2.ToString());
						}
						if (text != null)
						{
							stringBuilder.Append(FeatureFlags.atbh(396454)).Append(text).Append(FeatureFlags.atbh(396472));
						}
						else
						{
							stringBuilder.Append(FeatureFlags.atbh(396478)).Append(stringBuilder2.ToString()).Append(FeatureFlags.atbh(396496));
						}
						// Moves i to the closing quote so that the loop's i++ resumes after it.
						// The matched space and attribute are not copied; only the two appended
						// pieces are. Without a closing quote, num reaches length and the scan
						// ends.
						i = num;
					}
					else
					{
						stringBuilder.Append(c);
					}
				}
				this.sheet.tables.ajel = stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Returns the Account of the first connection in tables.ajer whose Host equals id, or null
		/// if there is none.
		/// </summary>
		private string FindTargetById(string id)
		{
			ArrayList arrayList = this.sheet.tables.ajer;
			for (int i = 0; i < arrayList.Count; i++)
			{
				ConnectionSettings settings = (ConnectionSettings)arrayList[i];
				if (settings.Host == id)
				{
					return settings.Account;
				}
			}
			return null;
		}

		[Markup2.FlagAttribute(true)]
		private void AddAttachments()
		{
			if (FeatureFlags.atbg(17860))
			{
				if (this.sheet.NotesOrNull() == null)
				{
					return;
				}
				int count = this.sheet.NotesOrNull().Count;
				for (int num = 0; num < count; num++)
				{
					AttachmentData data = this.sheet.EnsureNotes().GetAt(num);
					Attachment attachment = new Attachment();
					attachment.aopo = data.GetName();
					attachment.aopq = FeatureFlags.atbh(396502) + this.site.NextCounterE() + FeatureFlags.atbh(396534);
					attachment.aopp = this.AddGeneratedPart(FeatureFlags.atbh(396546), FeatureFlags.atbh(396714) + attachment.aopq);
					attachment.aopr = Encoding.Unicode.GetBytes(data.GetValue());
					this.AttachmentParts.Add(attachment);
					BuildFile buildFile = new BuildFile();
					buildFile.alcz = FeatureFlags.atbh(396724);
					buildFile.alcy = FeatureFlags.atbh(396876) + attachment.aopq;
					this.site.buildFiles.Add(buildFile);
				}
			}
		}

		/// <summary>
		/// Decodes the sheet bitmap only to learn its format. Bitmaps get a fixed name pattern
		/// around the number from site.NextFreeId, and other formats get a name from
		/// EnumTextMapper.BuildImageFileName. Bytes that are not a valid image make
		/// Image.FromStream throw.
		/// </summary>
		private void AddImagePart()
		{
			byte[] array = this.sheet.ExportBitmapBytes();
			if (array == null)
			{
				return;
			}
			MemoryStream stream = new MemoryStream(array);
			Image image = Image.FromStream(stream);
			int num = this.site.NextFreeId();
			if (image.RawFormat.Equals(ImageFormat.Bmp))
			{
				this.ImageExtension = FeatureFlags.atbh(396888) + num + FeatureFlags.atbh(396902);
			}
			else
			{
				this.ImageExtension = EnumTextMapper.BuildImageFileName(FeatureFlags.atbh(396914), num, image.RawFormat);
			}
			this.ImagePart = this.AddGeneratedPart(FeatureFlags.atbh(396928), FeatureFlags.atbh(397078) + this.ImageExtension);
		}

		/// <summary>
		/// Adds one part for the sheet's preserved row data and one for each entry of tables.ajfa.
		/// The bytes go into PartContents and the ids into dataPartId and RelationTargets. The
		/// method is skipped when its check passes or when site.suffix matches a fixed value.
		/// </summary>
		private void AddBinaryParts()
		{
			if (FeatureFlags.atbg(17864))
			{
				return;
			}
			if (this.site.suffix == FeatureFlags.atbh(397100))
			{
				return;
			}
			byte[] array = this.sheet.ActiveRows().GetPreservedData();
			bool flag = false;
			if (array != null && array.Length > 0)
			{
				string text = FeatureFlags.atbh(397112);
				// site.flagV is read and then advanced, so each name uses the old value. With
				// flagV at 4, the data part takes 4, a first table part takes 5, and flagV ends at
				// 6.
				int num = this.site.flagV;
				this.site.flagV = num + 1;
				string fileName = text + num + FeatureFlags.atbh(397180);
				string text2 = this.AddGeneratedPart(FeatureFlags.atbh(397192), FeatureFlags.atbh(397362) + fileName);
				this.dataPartId = text2;
				flag = true;
				this.PartContents.Add(FeatureFlags.atbh(397370) + fileName, array);
				// With custom pages, each part gets its own BuildFile, marked with alcw false.
				if (this.site.hasCustomPages)
				{
					BuildFile buildFile = new BuildFile();
					buildFile.alcy = FeatureFlags.atbh(397378) + fileName;
					buildFile.alcz = FeatureFlags.atbh(397388);
					buildFile.alcw = false;
					this.site.buildFiles.Add(buildFile);
				}
			}
			if (this.sheet.tables != null && this.sheet.tables.ajfa != null && this.sheet.tables.ajfa.Count > 0)
			{
				IEnumerator enumerator = this.sheet.tables.ajfa.Keys.GetEnumerator();
				while (enumerator.MoveNext())
				{
					string text3 = (string)enumerator.Current;
					string text4 = FeatureFlags.atbh(397542);
					int num = this.site.flagV;
					this.site.flagV = num + 1;
					string partName = text4 + num + FeatureFlags.atbh(397610);
					string text5 = this.AddGeneratedPart(FeatureFlags.atbh(397622), FeatureFlags.atbh(397792) + partName);
					// Hashtable.Add throws on a repeated key, but the keys come from ajfa's own
					// key set, so they are distinct within this single call.
					this.RelationTargets.Add(text3, text5);
					this.PartContents.Add(FeatureFlags.atbh(397800) + partName, this.sheet.tables.ajfa[text3]);
					if (this.site.hasCustomPages)
					{
						BuildFile buildFile = new BuildFile();
						buildFile.alcy = FeatureFlags.atbh(397808) + partName;
						buildFile.alcz = FeatureFlags.atbh(397818);
						buildFile.alcw = false;
						this.site.buildFiles.Add(buildFile);
					}
				}
				flag = true;
			}
			// Without custom pages, once any part was made, one default BuildFile with alcw true
			// is added. It is not added if buildFiles already holds an alcw entry whose alcz and
			// lower-cased alcx match the same values, so sheets sharing the site do not add it
			// twice.
			if (flag && !this.site.hasCustomPages)
			{
				int num2 = 0;
				while (num2 < this.site.buildFiles.Count)
				{
					BuildFile existing = (BuildFile)this.site.buildFiles[num2];
					if (!existing.alcw || existing.alcz != FeatureFlags.atbh(397972) || existing.alcx == null || existing.alcx.ToLower() != FeatureFlags.atbh(398126))
					{
						num2++;
						continue;
					}
					return;
				}
				BuildFile defaultFile = new BuildFile();
				defaultFile.alcx = FeatureFlags.atbh(398136);
				defaultFile.alcz = FeatureFlags.atbh(398146);
				defaultFile.alcw = true;
				this.site.buildFiles.Add(defaultFile);
			}
		}

		/// <summary>
		/// Only sheets with drawings get a drawing part. Its name is built from PageNumber and
		/// site.suffix, and its relationship id is not kept.
		/// </summary>
		private void AddDrawingPart()
		{
			if (this.HasPages())
			{
				this.drawingPath = FeatureFlags.atbh(398300) + EnumTextMapper.FormatInt(this.PageNumber) + this.site.suffix;
				this.AddGeneratedPart(FeatureFlags.atbh(398320), FeatureFlags.atbh(398476) + this.drawingPath);
			}
		}

		/// <summary>
		/// Records each picture from EnsurePrintSettings that has a macro. A caption is taken from
		/// site.prefixes only when the picture's image index is non-zero.
		/// </summary>
		private void CollectImages()
		{
			if (FeatureFlags.atbg(17868))
			{
				return;
			}
			for (int i = 0; i < this.sheet.EnsurePrintSettings().Count; i++)
			{
				PictureElement picture = this.sheet.EnsurePrintSettings().GetPicture(i);
				if (picture.GetMacro() != null)
				{
					if (this.imageInfos == null)
					{
						this.imageInfos = new ArrayList();
					}
					ImageExportInfo info = new ImageExportInfo();
					info.Picture = picture;
					if (picture.GetImageIndex() != 0)
					{
						info.Caption = (string)this.site.prefixes[picture.GetImageIndex()];
					}
					this.imageInfos.Add(info);
				}
			}
		}

		/// <summary>
		/// Adds an ItemEntry for each pivot item, linked ones included, but only unlinked items get
		/// a relationship id in Description. Image files use their bare file name. Other items keep
		/// their file name unless they are new or the name is empty; in that case they get a name
		/// built from SheetIndex and the item's position.
		/// </summary>
		private void CollectMediaItems()
		{
			if (FeatureFlags.atbg(17872))
			{
				return;
			}
			int count = this.sheet.EnsurePivots().Count;
			for (int num = 0; num < count; num++)
			{
				MediaItem item = this.sheet.EnsurePivots().GetItem(num);
				ItemEntry entry = new ItemEntry();
				entry.Item = item;
				if (!item.IsLinked())
				{
					if (item.IsImageFile())
					{
						entry.Tag = Path.GetFileName(item.GetFileName());
						entry.Description = this.AddGeneratedPart(FeatureFlags.atbh(398486), FeatureFlags.atbh(398640) + entry.Tag);
					}
					else
					{
						if (!item.IsNew() && item.GetFileName() != null && !(item.GetFileName() == ""))
						{
							entry.Tag = item.GetFileName();
						}
						else
						{
							entry.Tag = FeatureFlags.atbh(398672) + this.sheet.SheetIndex() + FeatureFlags.atbh(398696) + num + FeatureFlags.atbh(398702);
						}
						entry.Description = this.AddGeneratedPart(FeatureFlags.atbh(398714), FeatureFlags.atbh(398872) + entry.Tag);
					}
				}
				// An index of -1 means the item has no owner; any other index is looked up in
				// site.prefixes.
				if (item.GetCurrentIndex() != -1)
				{
					entry.Owner = (string)this.site.prefixes[item.GetCurrentIndex()];
				}
				this.Hyperlinks.Add(entry);
			}
		}

		private void CreateChartStore()
		{
			this.ChartStore = new ImageCollector();
			this.ChartStore.Exporter = this;
		}

		/// <summary>
		/// True when EnsurePivots has items, regardless of the check in CollectMediaItems.
		/// </summary>
		internal bool HasHyperlinks()
		{
			int count = this.sheet.EnsurePivots().Count;
			return count > 0;
		}

		/// <summary>
		/// Applies the same test as CollectImages but without its check: true as soon as one
		/// picture has a macro.
		/// </summary>
		internal bool HasComments()
		{
			for (int i = 0; i < this.sheet.EnsurePrintSettings().Count; i++)
			{
				if (this.sheet.EnsurePrintSettings().GetPicture(i).GetMacro() != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For each ProjectDocument in sheet.validation, adds a relationship whose target carries
		/// the number that site.pid holds for that document. The unboxing throws
		/// NullReferenceException when pid has no entry for the document, and the generated ids are
		/// not kept.
		/// </summary>
		private void AddDesignerParts()
		{
			if (FeatureFlags.atbg(17876) && this.sheet.validation != null && this.sheet.validation.Count != 0)
			{
				for (int i = 0; i < this.sheet.validation.Count; i++)
				{
					ProjectDocument document = this.sheet.validation.GetItem(i);
					int num = (int)this.site.pid[document];
					string target = FeatureFlags.atbh(398904) + num + FeatureFlags.atbh(398958);
					this.AddGeneratedPart(FeatureFlags.atbh(398970), target);
				}
				return;
			}
		}

		/// <summary>
		/// First reserves each existing connection in tables.ajer through RegisterPart, using
		/// Account as id, Secret as type and Location as target, after copying Account into Host.
		/// Only then does it give each tables.ajep entry a generated id in keywords, with aggi as
		/// target, so those ids cannot collide with the reserved ones.
		/// </summary>
		private void RegisterConnections()
		{
			if (FeatureFlags.atbg(17880))
			{
				return;
			}
			if (this.sheet.tables == null)
			{
				return;
			}
			ArrayList arrayList = this.sheet.tables.ajer;
			for (int i = 0; i < arrayList.Count; i++)
			{
				ConnectionSettings settings = (ConnectionSettings)arrayList[i];
				settings.Host = settings.Account;
				this.RegisterPart(settings.Account, settings.Secret, settings.Location);
			}
			arrayList = this.sheet.tables.ajep;
			for (int i = 0; i < arrayList.Count; i++)
			{
				DocumentMetadata metadata = (DocumentMetadata)arrayList[i];
				metadata.keywords = this.AddGeneratedPart(FeatureFlags.atbh(399130), metadata.aggi);
			}
		}

		/// <summary>
		/// When the new writer's akng is set, DocumentTitle receives the id of a relationship that
		/// targets it.
		/// </summary>
		private void CreateExportWriter()
		{
			this.exportWriter = new ExportWriter(this);
			if (this.exportWriter.akng != null)
			{
				this.exportWriter.DocumentTitle = this.AddGeneratedPart(FeatureFlags.atbh(399284), FeatureFlags.atbh(399438) + this.exportWriter.akng);
			}
		}

		/// <summary>
		/// Among the drawing objects, each distinct image index that has a site.suffixes entry gets
		/// one document link in a fresh ImageCollector, keyed in NameTable. If nothing was linked,
		/// the collector is reset and no part is added. Otherwise the collector gets a file name
		/// from site.NextCounterA and, in akob, this sheet's relationship id for that file.
		/// </summary>
		private void CollectImageLinks()
		{
			if (FeatureFlags.atbg(17884) && this.site.suffixes != null && this.site.suffixes.Count != 0)
			{
				this.imageCollector = new ImageCollector();
				ItemList items = this.sheet.ActiveRows().GetDrawingObjects();
				if (items != null && items.Count != 0)
				{
					foreach (DrawingObject drawingObject in items)
					{
						// Each drawing object in the list must be a PictureElement; otherwise the
						// cast throws InvalidCastException.
						PictureElement picture = (PictureElement)(object)drawingObject;
						if (this.site.suffixes.ContainsKey(picture.GetImageIndex()) && !this.imageCollector.NameTable.ContainsKey(picture.GetImageIndex()))
						{
							string text = FeatureFlags.atbh(399466) + (string)this.site.suffixes[picture.GetImageIndex()];
							string value = this.imageCollector.AddDocumentLink(FeatureFlags.atbh(399488), text);
							this.imageCollector.NameTable.Add(picture.GetImageIndex(), value);
						}
					}
					if (this.imageCollector.Entries.Count == 0)
					{
						this.imageCollector = new ImageCollector();
						return;
					}
					this.imageCollector.akoc = FeatureFlags.atbh(399638) + EnumTextMapper.FormatInt(this.site.NextCounterA()) + FeatureFlags.atbh(399662);
					string str = FeatureFlags.atbh(399674) + this.imageCollector.akoc;
					this.imageCollector.akob = this.AddGeneratedPart(FeatureFlags.atbh(399702), str);
				}
				return;
			}
		}

		internal bool HasPages()
		{
			return this.sheet.Drawings() != null && this.sheet.Drawings().Count > 0;
		}

		/// <summary>
		/// True when the chart store holds at least one annotation.
		/// </summary>
		internal bool HasFooters()
		{
			return this.ChartStore.Annotations.Count > 0;
		}

		/// <summary>
		/// True when the sheet's tables object exists and has an ajej.
		/// </summary>
		internal bool HasCaption()
		{
			return this.sheet.tables != null && this.sheet.tables.ajej != null;
		}

		/// <summary>
		/// Unlike most steps, runs only when its check passes. It builds one RecordEntry per range
		/// of PageBreakSource, in order. Classify, run against the workbook's worksheets, sets
		/// Mode, and only modes 0 and 1 get an external relationship, whose id goes in Name.
		/// </summary>
		private void CollectPageBreakLinks()
		{
			if (!FeatureFlags.atbg(17888))
			{
				return;
			}
			if (this.sheet.PageBreakSource() == null || this.sheet.PageBreakSource().Count < 1)
			{
				return;
			}
			int count = this.sheet.PageBreakSource().Count;
			this.linkEntries = new ArrayList(count);
			for (int num = 0; num < count; num++)
			{
				HyperlinkModel link = this.sheet.PageBreakSource().GetRangeAt(num);
				RecordEntry entry = new RecordEntry();
				entry.Data = link;
				entry.Mode = link.Classify(this.workbook.Worksheets());
				if (entry.Mode == 0 || entry.Mode == 1)
				{
					// One substring of the address is replaced before use. In mode 1, an address
					// that contains a further marker also gets a prefix.
					string address = link.Address.Replace(FeatureFlags.atbh(399862), FeatureFlags.atbh(399868));
					if (entry.Mode == 1 && address.IndexOf(FeatureFlags.atbh(399878)) != -1)
					{
						address = FeatureFlags.atbh(399884) + address;
					}
					entry.Name = this.AddExternalPart(FeatureFlags.atbh(399904), address, FeatureFlags.atbh(400062));
				}
				this.linkEntries.Add(entry);
			}
		}

		/// <summary>
		/// Reserves an existing id by parsing everything after its first three characters as the
		/// number; for example, an id whose tail after three characters is 12 reserves 12. An id
		/// shorter than three characters, or one with a non-digit tail, makes Substring or
		/// int.Parse throw. The number is not checked against numbers NextNameId has already handed
		/// out.
		/// </summary>
		internal void RegisterPart(string id, string type, string target)
		{
			int value = int.Parse(id.Substring(3, id.Length - 3));
			this.reservedIds.Add(value);
			ConnectionSettings relation = new ConnectionSettings(id, type, target, null);
			this.relations.Add(relation);
		}

		/// <summary>
		/// The id is a fixed prefix followed by NextNameId; no external mode is stored.
		/// </summary>
		internal string AddGeneratedPart(string type, string target)
		{
			string text = FeatureFlags.atbh(400082) + this.NextNameId();
			ConnectionSettings relation = new ConnectionSettings(text, type, target, null);
			this.relations.Add(relation);
			return text;
		}

		/// <summary>
		/// Works like AddGeneratedPart but stores mode as the fourth field; only
		/// CollectPageBreakLinks calls it.
		/// </summary>
		private string AddExternalPart(string type, string target, string mode)
		{
			string text = FeatureFlags.atbh(400092) + this.NextNameId();
			ConnectionSettings relation = new ConnectionSettings(text, type, target, mode);
			this.relations.Add(relation);
			return text;
		}

		/// <summary>
		/// Advances NameCounter until it lands on an unreserved number. With 2 and 3 reserved and
		/// NameCounter at 1, it tries 2 and 3, returns 4 and leaves NameCounter at 4.
		/// </summary>
		private int NextNameId()
		{
			this.NameCounter = this.NameCounter + 1;
			int num = this.NameCounter;
			while (this.reservedIds.Contains(num))
			{
				this.NameCounter = this.NameCounter + 1;
				num = this.NameCounter;
			}
			return num;
		}
	}
}
