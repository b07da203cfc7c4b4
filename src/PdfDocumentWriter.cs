using App.Pdf.ColorTables;
using App.Pdf.ImageObjects;
using adq;
using aqw;
using Client.Settings2;
using Config2;
using LocalizedText;
using Metadata8;
using Pdf.Resources;
using Pdf.Security;
using Rendering12;
using System;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// Writes a PDF to a stream. Initialize writes the header and fills the document info from the
/// settings. Pages are added one at a time between BeginPage and EndPage. WriteDocument then writes
/// the shared objects, the cross-reference table and the trailer. Each page is registered in the
/// color table object when it begins and is written out when it ends.
/// </summary>
internal class PdfDocumentWriter
{
	private ContentWriter writer;

	/// <summary>
	/// The public constructor passes false, so WriteDocument does not close the writer.
	/// </summary>
	private bool closeWriter;

	private DocumentInfo documentInfo;

	private ImageObject imageObject;

	private ShapeRenderer currentPage;

	private ConnectionSettings settings;

	private IDocumentContext context;

	private cqn.LinkTable fonts;

	private xp.PdfADocumentInfo securityHandler;

	private amy.OutputIntent annotations;

	/// <summary>
	/// Fresh GUID bytes per writer, written in hex into the trailer's id line.
	/// </summary>
	private byte[] documentId;

	private byte[] instanceId;

	private EncryptionDictionary outline;

	public PdfDocumentWriter(Stream stream, ConnectionSettings settings)
	{
		this.Initialize(stream, settings, false);
	}

	public void WriteDocument()
	{
		this.fonts.WriteLinks(this.writer);
		this.documentInfo.Accept(this.writer);
		this.imageObject.WriteObject(this.writer);
		// The outline object is written only when SetOutline was given a non-null value.
		if (this.Outline() != null)
		{
			this.Outline().WriteObject(this.writer);
		}
		// The value WriteCrossReferenceTable returns is passed on as the offset the trailer ends with.
		int num = this.writer.WriteCrossReferenceTable();
		this.WriteTrailer(num);
		this.writer.WriteRaw(FeatureFlags.atbh(285796));
		if (this.closeWriter)
		{
			this.writer.Close();
		}
	}

	public void BeginPage(float width, float height)
	{
		if (this.currentPage != null)
		{
			throw new InvalidOperationException(FeatureFlags.atbh(285810));
		}
		// The page is entered in the color table object as soon as it begins, before any content
		// is drawn.
		this.currentPage = new ShapeRenderer(this.context, width, height);
		this.imageObject.GetColorTable().AddEntry(this.currentPage.GetIndirectReference());
	}

	public void BeginPageWithSize(SizeF size)
	{
		this.BeginPage(size.Width, size.Height);
	}

	public void EndPage()
	{
		if (this.currentPage == null)
		{
			throw new InvalidOperationException(FeatureFlags.atbh(285932));
		}
		// Reset runs before Accept writes the page, and currentPage is then cleared so the next
		// BeginPage is allowed.
		this.currentPage.Reset();
		this.currentPage.Accept(this.writer);
		this.currentPage = null;
	}

	private void Initialize(Stream stream, ConnectionSettings settings, bool closeWriter)
	{
		// When FeatureFlags.atbg(13884) is true, nothing is set up and every field stays null.
		if (FeatureFlags.atbg(13884))
		{
			return;
		}
		this.closeWriter = closeWriter;
		this.settings = settings;
		this.context = new IDocumentContext(this);
		this.writer = new ContentWriter(stream);
		this.fonts = new cqn.LinkTable();
		this.documentInfo = new DocumentInfo(this.context);
		this.imageObject = new ImageObject(this.context);
		this.writer.WriteLine(FeatureFlags.atbh(285966));
		// PdfA output adds a raw line right after the header line, followed by the four bytes 200
		// to 203 and then bytes 13 and 10.
		if (this.settings.Policy == ComplianceLevel.PdfA)
		{
			this.writer.WriteRaw(FeatureFlags.atbh(285986));
			this.writer.WriteRawByte(200);
			this.writer.WriteRawByte(201);
			this.writer.WriteRawByte(202);
			this.writer.WriteRawByte(203);
			this.writer.WriteRawByte(13);
			this.writer.WriteRawByte(10);
		}
		this.documentInfo.SetSubject(settings.AuthToken);
		this.documentInfo.SetTitle(settings.AlternateHost);
		this.documentInfo.SetKeywords(settings.PrimaryHost);
		this.documentInfo.SetProducer(LocalizedStrings.GetSecondaryLabel());
		this.documentInfo.SetCreationDate(DateTime.UtcNow);
		this.documentInfo.SetCreator(settings.DisplayName);
		// securityHandler and annotations exist only under PdfA and stay null otherwise.
		if (this.context.GetSettings().Policy == ComplianceLevel.PdfA)
		{
			this.securityHandler = new xp.PdfADocumentInfo(this.context, this.documentInfo.CreationDate(), this.documentInfo.Producer(), this.documentInfo.GetSubject());
			this.annotations = new amy.OutputIntent(this.context);
		}
		this.documentId = Guid.NewGuid().ToByteArray();
		this.instanceId = Guid.NewGuid().ToByteArray();
	}

	private string ToHex(byte[] data)
	{
		// Writes two uppercase hex digits per byte, so 10 becomes "0A" and 255 becomes "FF", and
		// 16 GUID bytes give 32 characters. The builder capacity is only a starting size.
		StringBuilder stringBuilder = new StringBuilder(data.Length);
		foreach (byte value in data)
		{
			stringBuilder.Append(Convert.ToString((int)value, 16).PadLeft(2, '0'));
		}
		return stringBuilder.ToString().ToUpper();
	}

	private void WriteTrailer(int crossReferenceOffset)
	{
		// When FeatureFlags.atbg(13888) is true, the trailer is skipped, but WriteDocument still
		// writes its final raw text.
		if (FeatureFlags.atbg(13888))
		{
			return;
		}
		this.writer.WriteLine(FeatureFlags.atbh(285992));
		this.writer.BeginDictionary();
		this.writer.WriteNameInteger(FeatureFlags.atbh(286010), this.writer.GetTrailerSize());
		this.writer.WriteNameValue(FeatureFlags.atbh(286024), this.documentInfo.GetIndirectReference());
		this.writer.WriteNameValue(FeatureFlags.atbh(286038), this.imageObject.GetIndirectReference());
		string documentHex = this.ToHex(this.DocumentId());
		string instanceHex = this.ToHex(this.InstanceId());
		ContentWriter contentWriter = this.writer;
		string[] array = new string[5];
		array[0] = FeatureFlags.atbh(286052);
		array[1] = documentHex;
		array[2] = FeatureFlags.atbh(286070);
		array[3] = instanceHex;
		array[4] = FeatureFlags.atbh(286078);
		contentWriter.WriteLine(string.Concat(array));
		// The encryption reference is written only when the settings carry Options.
		if (this.context.GetSettings().Options != null)
		{
			this.writer.WriteNameValue(FeatureFlags.atbh(286086), this.context.GetEncryption().GetIndirectReference());
		}
		this.writer.EndDictionary();
		this.writer.WriteNewLine();
		// A fixed line followed by the offset returned by WriteCrossReferenceTable ends the
		// trailer.
		this.writer.WriteLine(FeatureFlags.atbh(286106));
		this.writer.WriteLine(crossReferenceOffset.ToString());
	}

	public ConnectionSettings Settings() =>
		this.settings;

	public ShapeRenderer CurrentPage() =>
		this.currentPage;

	internal ResourceCache FontSet() =>
		this.GetPageStream().GetDataObject();

	internal cqn.LinkTable Fonts() =>
		this.fonts;

	internal aho.DocumentOutline GetContentStream() =>
		this.imageObject.GetImageFlags();

	/// <summary>
	/// Returns the same object as GetContentStream, just as Fonts and GetLinkTable return one
	/// LinkTable.
	/// </summary>
	internal aho.DocumentOutline GetOutline() =>
		this.GetContentStream();

	internal cqn.LinkTable GetLinkTable() =>
		this.fonts;

	internal ColorTableObject GetPageStream() =>
		this.imageObject.GetColorTable();

	internal xp.PdfADocumentInfo SecurityHandler() =>
		this.securityHandler;

	internal amy.OutputIntent Annotations() =>
		this.annotations;

	internal IDocumentContext Objects() =>
		this.context;

	internal byte[] DocumentId() =>
		this.documentId;

	internal byte[] InstanceId() =>
		this.instanceId;

	internal EncryptionDictionary Outline() =>
		this.outline;

	internal void SetOutline(EncryptionDictionary value)
	{
		this.outline = value;
	}
}
