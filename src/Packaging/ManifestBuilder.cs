/*
 * Signs a package archive read from a stream and writes the signed package back into that stream.
 * SignPackage builds one signature part per certificate: BuildPackageObject hashes relationship
 * and content parts with SHA-1 into a sorted manifest, BuildSignedInfo digests the package and
 * office objects, and BuildSignatureValue RSA-signs the canonical signedInfo. The parts and the
 * output of WriteContentTypes and WriteOriginRelationships go to a writer over a MemoryStream, and
 * the entries written there then replace same-named archive entries. One SHA1 instance,
 * currentCertificate and the locked XmlCanonicalizer.SeenNamespaces table are shared across these
 * steps.
 */
namespace Packaging
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Security.Cryptography;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Xml;
  using App.Signing;
  using App.Signing.Documents;
  using App.Signing.Elements;
  using App.Signing.Named;
  using App.Signing.Nodes;
  using App.Signing.Output;
  using App.Signing.Pairs;
  using App.Signing.Raw;
  using App.Signing.Timestamps;
  using bbi;
  using Settings4;
  using kq;
  using ld;
  
  internal class ManifestBuilder
  {
    /// <summary>
    /// BuildSignatureParts enumerates this collection and casts each item to SigningCertificate, so
    /// an item of any other type makes that foreach throw.
    /// </summary>
    private CertificateCollection certificates;
    /// <summary>
    /// One hasher serves every part digest and the signature hash; each ComputeHash call starts a
    /// fresh hash, so no state carries over between calls.
    /// </summary>
    private SHA1CryptoServiceProvider sha1;
    /// <summary>
    /// The same object is passed to AddChild of every reference that BuildReference creates;
    /// BuildRelationshipsReference builds its own digestAlgorithm instead.
    /// </summary>
    private AttributeElement digestMethod;
    /// <summary>
    /// BuildSignature sets this before BuildPackageObject runs, and only BuildSigningTime reads it;
    /// it is null until the first BuildSignature call.
    /// </summary>
    private SigningCertificate currentCertificate;
    /// <summary>
    /// AddSignatureOrigin uses a match only when it has exactly two capture groups besides the
    /// whole match.
    /// </summary>
    private Regex signaturePartPattern;
    
    public ManifestBuilder(CertificateCollection certificates)
    {
      this.sha1 = new SHA1CryptoServiceProvider();
      this.signaturePartPattern = new Regex(Config2.FeatureFlags.atbh(275546));
      if (certificates == null)
        throw new Exception(Config2.FeatureFlags.atbh(275586));
      this.certificates = certificates;
      this.digestMethod = new AttributeElement(Config2.FeatureFlags.atbh(275642));
      this.digestMethod.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(275670), Config2.FeatureFlags.atbh(275692)));
    }
    
    /// <summary>
    /// Replaces the stream's whole content with the signed package, so the stream must be readable,
    /// seekable and writable: SignPackage reads it, then resets Position and calls SetLength before
    /// writing.
    /// </summary>
    public void Save(Stream stream)
    {
      this.SignPackage(stream);
    }
    
    /// <summary>
    /// Gives keyInfo two children: the public key as XML from ToXmlString(false), which leaves out
    /// private parameters, and the certificate's RawData in Base64 between two atbh strings.
    /// </summary>
    private NamedElement BuildKeyInfo(SigningCertificate certificate)
    {
      NamedElement keyInfo = new NamedElement(Config2.FeatureFlags.atbh(275772), "");
      string keyXml = certificate.GetCertificate().PublicKey.Key.ToXmlString(false);
      NamedElement keyValue = new NamedElement(Config2.FeatureFlags.atbh(275790), keyXml);
      keyInfo.AddChild(keyValue);
      string rawData = Convert.ToBase64String(certificate.GetCertificate().RawData);
      NamedElement x509Data = new NamedElement(Config2.FeatureFlags.atbh(275810), Config2.FeatureFlags.atbh(275830) + rawData + Config2.FeatureFlags.atbh(275868));
      keyInfo.AddChild(x509Data);
      return keyInfo;
    }
    
    /// <summary>
    /// Returns null for an empty name or when entry.GetLength() is not positive. Otherwise it hashes the
    /// raw part bytes with SHA-1.
    /// </summary>
    private NamedElement BuildReference(PackageArchive archive, string partName, string uri)
    {
      if (partName == null || partName.Length <= 0)
        return null;
      ArchiveEntry entry = archive.GetEntry(partName);
      if (entry.GetLength() <= 0L)
        return null;
      Stream partStream = archive.OpenEntry(entry);
      // ComputeHash reads partStream to its end; the 20-byte digest becomes 28 Base64 characters
      // in digestValue.
      byte[] digest = this.sha1.ComputeHash(partStream);
      NamedElement reference = new NamedElement(Config2.FeatureFlags.atbh(275908), "");
      // SortReferences keys each reference by the afls of Attributes[0], so this pair must stay
      // the first attribute added.
      reference.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(275930), uri));
      reference.AddChild(this.digestMethod);
      NamedElement digestValue = new NamedElement(Config2.FeatureFlags.atbh(275940), Convert.ToBase64String(digest));
      reference.AddChild(digestValue);
      return reference;
    }
    
    /// <summary>
    /// The result is correct only after BuildSignature has set currentCertificate.
    /// DateTime.ToString(format) applies the current culture to any culture-sensitive parts of the
    /// format.
    /// </summary>
    private NamedElement BuildSigningTime()
    {
      DateTime signingTime = this.currentCertificate.GetSigningTime();
      string formatted = signingTime.ToString(Config2.FeatureFlags.atbh(275966));
      string value = Config2.FeatureFlags.atbh(276010) + formatted + Config2.FeatureFlags.atbh(276322);
      return new NamedElement(Config2.FeatureFlags.atbh(276438), value);
    }
    
    /// <summary>
    /// The digest covers a transformed rendering, not the entry's raw bytes. The kept relationships
    /// are listed under transform, the reference is rendered and passed with the archive through
    /// AppendTransformed, and the SHA-1 of the UTF-8 result becomes digestValue.
    /// </summary>
    private NamedElement BuildRelationshipsReference(PackageArchive archive, ArchiveEntry entry)
    {
      XmlDocument relationships = new XmlDocument();
      relationships.Load(archive.OpenEntry(entry));
      NamedElement reference = new NamedElement(Config2.FeatureFlags.atbh(276480), "");
      reference.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(276502), "/" + entry.GetName() + Config2.FeatureFlags.atbh(276512)));
      NamedElement transforms = new NamedElement(Config2.FeatureFlags.atbh(276654), "");
      reference.AddChild(transforms);
      NamedElement transform = new NamedElement(Config2.FeatureFlags.atbh(276678), "");
      transform.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(276700), Config2.FeatureFlags.atbh(276722)));
      transforms.AddChild(transform);
      AttributeElement canonicalization = new AttributeElement(Config2.FeatureFlags.atbh(276862));
      canonicalization.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(276884), Config2.FeatureFlags.atbh(276906)));
      transforms.AddChild(canonicalization);
      // The root element is taken to be the second child node, which holds when one node, such as
      // an XML declaration, precedes it. Otherwise the cast throws, or the indexer gives null and
      // the loop fails.
      XmlElement relationshipsElement = (XmlElement) relationships.ChildNodes[1];
      foreach (XmlNode relationship in relationshipsElement.ChildNodes)
      {
        string targetMode = XmlCanonicalizer.GetAttributeValue(relationship, Config2.FeatureFlags.atbh(277004));
        // A relationship is skipped when its targetMode starts with the first atbh prefix, or when
        // its type is missing, empty or starts with the second; each relationship that is kept
        // adds one element under transform.
        if (targetMode == null || !targetMode.StartsWith(Config2.FeatureFlags.atbh(277028)))
        {
          string type = XmlCanonicalizer.GetAttributeValue(relationship, Config2.FeatureFlags.atbh(277048));
          if (type != null && type.Length > 0 && !type.StartsWith(Config2.FeatureFlags.atbh(277064)))
          {
            AttributeElement relationshipReference = new AttributeElement(Config2.FeatureFlags.atbh(277086));
            relationshipReference.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(277144), XmlCanonicalizer.GetAttributeValue(relationship, Config2.FeatureFlags.atbh(277164))));
            transform.AddChild(relationshipReference);
          }
        }
      }
      string canonical = "";
      Hashtable seen;
      // Assigning the table to seen lets Exit release the same object even if SeenNamespaces is
      // reassigned. ClearSeen and the append run inside the lock so that threads do not interleave
      // on that shared static state, and finally releases the lock even when AppendTransformed
      // throws.
      Monitor.Enter(seen = XmlCanonicalizer.SeenNamespaces);
      try
      {
        XmlCanonicalizer.ClearSeen();
        string rendered = "";
        // The reference is rendered before digestAlgorithm and digestValue are added, so the
        // digest covers only the reference and its transforms.
        reference.Render(ref rendered);
        XmlCanonicalizer.AppendTransformed(rendered, ref canonical, archive);
      }
      finally
      {
        Monitor.Exit(seen);
      }
      AttributeElement digestAlgorithm = new AttributeElement(Config2.FeatureFlags.atbh(277172));
      digestAlgorithm.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(277200), Config2.FeatureFlags.atbh(277222)));
      reference.AddChild(digestAlgorithm);
      byte[] digest = this.sha1.ComputeHash(Encoding.UTF8.GetBytes(canonical));
      NamedElement digestValue = new NamedElement(Config2.FeatureFlags.atbh(277302), Convert.ToBase64String(digest));
      reference.AddChild(digestValue);
      return reference;
    }
    
    /// <summary>
    /// Rebuilds the children in the order of each child's first-attribute afls, compared by
    /// SortedList's default comparer, which orders strings by the current culture rather than
    /// ordinally. For example, keys "b" then "a" come back as "a", "b". A repeated key makes Add
    /// throw ArgumentException.
    /// </summary>
    private void SortReferences(NamedElement manifest)
    {
      System.Collections.SortedList sorted = new System.Collections.SortedList();
      foreach (NamedElement reference in manifest.aflu)
      {
        NameValuePair uri = (NameValuePair) reference.Attributes[0];
        sorted.Add(uri.afls, reference);
      }
      manifest.aflu.Clear();
      foreach (object key in sorted.Keys)
        manifest.AddChild((NamedElement) sorted[key]);
    }
    
    /// <summary>
    /// manifest receives one reference for each matching relationships entry, then one for each
    /// content part that has an override or an extension default, and is sorted last.
    /// </summary>
    private NamedElement BuildPackageObject(PackageArchive archive)
    {
      NamedElement packageObject = new NamedElement(Config2.FeatureFlags.atbh(277328), "");
      packageObject.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(277344), Config2.FeatureFlags.atbh(277352)));
      packageObject.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(277386), Config2.FeatureFlags.atbh(277412)));
      NamedElement manifest = new NamedElement(Config2.FeatureFlags.atbh(277544), "");
      NamedElement signatureProperties = this.BuildSigningTime();
      packageObject.AddChild(manifest);
      packageObject.AddChild(signatureProperties);
      foreach (ArchiveEntry entry in archive)
      {
        // Only file entries whose names contain the atbh marker are used; directories are skipped
        // even when the name matches.
        if (entry.GetName().Contains(Config2.FeatureFlags.atbh(277564)) && entry.IsFile())
          manifest.AddChild(this.BuildRelationshipsReference(archive, entry));
      }
      ArchiveEntry contentTypesEntry = archive.GetEntry(Config2.FeatureFlags.atbh(277580));
      XmlDocument contentTypes = new XmlDocument();
      contentTypes.Load(archive.OpenEntry(contentTypesEntry));
      XmlNode typesNode = contentTypes.ChildNodes[1];
      Hashtable overrides = new Hashtable();
      Hashtable defaults = new Hashtable();
      // Each child is cast to XmlElement, so a comment node in the document makes this loop throw.
      foreach (XmlElement element in typesNode.ChildNodes)
      {
        if (element.Name == Config2.FeatureFlags.atbh(277622))
        {
          string partName = XmlCanonicalizer.GetAttributeValue(element, Config2.FeatureFlags.atbh(277642));
          string contentType = XmlCanonicalizer.GetAttributeValue(element, Config2.FeatureFlags.atbh(277662));
          if (!partName.StartsWith(Config2.FeatureFlags.atbh(277688)))
            partName = Config2.FeatureFlags.atbh(277694) + partName;
          // Leading slashes are dropped from the key so that it matches entry.GetName() below,
          // e.g. partName "/a/b.xml" is stored under "a/b.xml". The value becomes the reference
          // uri, and a later element with the same key replaces it.
          overrides[partName.TrimStart(new char[] { '/' })] = partName + Config2.FeatureFlags.atbh(277700) + contentType;
        }
        else if (element.Name == Config2.FeatureFlags.atbh(277730))
        {
          string extension = XmlCanonicalizer.GetAttributeValue(element, Config2.FeatureFlags.atbh(277748));
          string contentType = XmlCanonicalizer.GetAttributeValue(element, Config2.FeatureFlags.atbh(277770));
          // The lookup below uses Path.GetExtension, which keeps the leading period (".png" for
          // "media/a.png"), so a default matches only if this key has that form.
          defaults[Config2.FeatureFlags.atbh(277796) + extension] = Config2.FeatureFlags.atbh(277802) + contentType;
        }
      }
      // An exception while matching or hashing parts ends this loop silently; references already
      // added stay in manifest, and sorting still runs.
      try
      {
        foreach (ArchiveEntry entry in archive)
        {
          // Content parts are chosen by three atbh tests: the name must not end with one string,
          // must not equal another and must start with a third.
          if (!entry.GetName().EndsWith(Config2.FeatureFlags.atbh(277832)) && entry.GetName() != Config2.FeatureFlags.atbh(277846) && entry.GetName().StartsWith(Config2.FeatureFlags.atbh(277888)))
          {
            // An empty part gets no reference (BuildReference returns null) and adds nothing.
            NamedElement reference = null;
            // An override for the exact part name wins; the extension default is used only when no
            // override exists.
            if (overrides[entry.GetName()] != null)
              reference = this.BuildReference(archive, entry.GetName(), (string) overrides[entry.GetName()]);
            else if (defaults[Path.GetExtension(entry.GetName())] != null)
              reference = this.BuildReference(archive, entry.GetName(), Config2.FeatureFlags.atbh(277898) + entry.GetName() + (string) defaults[Path.GetExtension(entry.GetName())]);
            if (reference != null)
              manifest.AddChild(reference);
          }
        }
      }
      catch
      {
      }
      this.SortReferences(manifest);
      return packageObject;
    }
    
    /// <summary>
    /// The certificate comment is placed between two atbh strings as the element content;
    /// BuildSignedInfo later digests the canonical form of this element.
    /// </summary>
    private NamedElement BuildOfficeObject(SigningCertificate certificate)
    {
      string content = Config2.FeatureFlags.atbh(277904) + certificate.GetComment() + Config2.FeatureFlags.atbh(278442);
      NamedElement officeObject = new NamedElement(Config2.FeatureFlags.atbh(279716), content);
      officeObject.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(279732), Config2.FeatureFlags.atbh(279740)));
      return officeObject;
    }
    
    /// <summary>
    /// currentCertificate is set first because BuildPackageObject calls BuildSigningTime. Both
    /// objects are built before signedInfo, which holds their digests, and BuildSignatureValue
    /// signs signedInfo, so the build order follows these inputs.
    /// </summary>
    private RawNode BuildSignature(PackageArchive archive, SigningCertificate certificate, int index)
    {
      this.currentCertificate = certificate;
      RawNode root = new RawNode();
      NamedElement signature = new NamedElement(Config2.FeatureFlags.atbh(279772), "");
      signature.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(279794), Config2.FeatureFlags.atbh(279802)));
      signature.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(279842), Config2.FeatureFlags.atbh(279856)));
      NamedElement packageObject = this.BuildPackageObject(archive);
      NamedElement officeObject = this.BuildOfficeObject(certificate);
      NamedElement signedInfo = this.BuildSignedInfo(packageObject, officeObject);
      signature.AddChild(signedInfo);
      signature.AddChild(this.BuildSignatureValue(certificate, signedInfo));
      signature.AddChild(this.BuildKeyInfo(certificate));
      signature.AddChild(packageObject);
      signature.AddChild(officeObject);
      root.AddChild(signature);
      return root;
    }
    
    /// <summary>
    /// Splits the Base64 text into chunks of up to 72 characters, each preceded by the atbh
    /// separator. A 256-byte signature gives 344 characters: four chunks of 72 and one of 56. An
    /// exact multiple of 72, or empty data, ends with the separator and an empty chunk.
    /// </summary>
    private string FormatBase64Lines(byte[] data)
    {
      string remaining = Convert.ToBase64String(data);
      string result = "";
      string line;
      while (true)
      {
        line = remaining.Substring(0, Math.Min(72, remaining.Length));
        result = result + Config2.FeatureFlags.atbh(279928) + line;
        if (line.Length < 72)
          break;
        remaining = remaining.Substring(72);
      }
      return result;
    }
    
    /// <summary>
    /// The rendered signedInfo is canonicalized under the SeenNamespaces lock, its UTF-8 bytes are
    /// hashed with SHA-1, and that hash is signed with the certificate's private key.
    /// </summary>
    private NamedElement BuildSignatureValue(SigningCertificate certificate, NamedElement signedInfo)
    {
      string canonical = "";
      string rendered = "";
      signedInfo.Render(ref rendered);
      Hashtable seen;
      Monitor.Enter(seen = XmlCanonicalizer.SeenNamespaces);
      try
      {
        XmlCanonicalizer.ClearSeen();
        XmlCanonicalizer.AppendFromXml(rendered, ref canonical);
      }
      finally
      {
        Monitor.Exit(seen);
      }
      // The private key object must be an RSACryptoServiceProvider; a key of another type makes
      // this cast throw InvalidCastException.
      RSACryptoServiceProvider privateKey = (RSACryptoServiceProvider) certificate.GetCertificate().PrivateKey;
      RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(privateKey);
      // CreateSignature receives a hash that is already computed, so the algorithm named here must
      // be the one this.sha1 uses; the formatter does not hash again.
      formatter.SetHashAlgorithm(Config2.FeatureFlags.atbh(279944));
      byte[] hash = this.sha1.ComputeHash(Encoding.UTF8.GetBytes(canonical));
      byte[] signatureBytes = formatter.CreateSignature(hash);
      return new NamedElement(Config2.FeatureFlags.atbh(279956), this.FormatBase64Lines(signatureBytes));
    }
    
    /// <summary>
    /// Produces two SHA-1 digests, one of the canonical packageObject and one of the canonical
    /// officeObject. Each 20-byte digest becomes 28 Base64 characters at parts[1] and parts[3],
    /// between fixed atbh fragments of the content text.
    /// </summary>
    private NamedElement BuildSignedInfo(NamedElement packageObject, NamedElement officeObject)
    {
      string canonical = "";
      string rendered = "";
      packageObject.Render(ref rendered);
      Hashtable seen;
      Monitor.Enter(seen = XmlCanonicalizer.SeenNamespaces);
      try
      {
        // ClearSeen runs before each canonicalization, so entries left in SeenNamespaces by an
        // earlier pass are not reused here.
        XmlCanonicalizer.ClearSeen();
        XmlCanonicalizer.AppendFromXml(rendered, ref canonical);
      }
      finally
      {
        Monitor.Exit(seen);
      }
      // Encoded as UTF-8, as the parts are written and as SignedInfo is hashed.
      byte[] packageDigest = this.sha1.ComputeHash(Encoding.UTF8.GetBytes(canonical));
      // Both strings go back to empty because Render and AppendFromXml receive them by ref, and
      // the office digest must not start from the package object's text.
      rendered = "";
      canonical = "";
      officeObject.Render(ref rendered);
      Hashtable seenAgain;
      Monitor.Enter(seenAgain = XmlCanonicalizer.SeenNamespaces);
      try
      {
        XmlCanonicalizer.ClearSeen();
        XmlCanonicalizer.AppendFromXml(rendered, ref canonical);
      }
      finally
      {
        Monitor.Exit(seenAgain);
      }
      byte[] officeDigest = this.sha1.ComputeHash(Encoding.UTF8.GetBytes(canonical));
      string[] parts = new string[5];
      parts[0] = Config2.FeatureFlags.atbh(279988);
      parts[1] = Convert.ToBase64String(packageDigest);
      parts[2] = Config2.FeatureFlags.atbh(280630);
      parts[3] = Convert.ToBase64String(officeDigest);
      parts[4] = Config2.FeatureFlags.atbh(281006);
      string content = string.Concat(parts);
      return new NamedElement(Config2.FeatureFlags.atbh(281062), content);
    }
    
    /// <summary>
    /// index is incremented before use, so the first certificate's part name holds "1", the second
    /// "2" and so on. Each certificate gets a full BuildSignature run, which recomputes every part
    /// digest.
    /// </summary>
    private TimestampNode BuildSignatureParts(PackageArchive archive)
    {
      TimestampNode signatures = new TimestampNode(Config2.FeatureFlags.atbh(281086));
      int index = 0;
      foreach (SigningCertificate certificate in this.certificates)
      {
        index = index + 1;
        DocumentRoot part = new DocumentRoot(Config2.FeatureFlags.atbh(281120) + index.ToString() + Config2.FeatureFlags.atbh(281160));
        part.AddChild(this.BuildSignature(archive, certificate, index));
        signatures.AddChild(part);
      }
      return signatures;
    }
    
    /// <summary>
    /// The loop casts each child to DocumentRoot and runs before the extra DocumentRoot and
    /// TimestampNode are appended below, so it sees only the parts from BuildSignatureParts.
    /// Groups[0], the whole matched text, becomes the target, and Groups[1] follows an atbh prefix
    /// in the id.
    /// </summary>
    private TimestampNode AddSignatureOrigin(TimestampNode signatures)
    {
      NamedElement relationships = new NamedElement(Config2.FeatureFlags.atbh(281172), "");
      relationships.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(281202), Config2.FeatureFlags.atbh(281216)));
      foreach (DocumentRoot part in signatures.aflu)
      {
        Match match = this.signaturePartPattern.Match(part.aflt);
        if (match.Groups.Count == 3)
        {
          string target = match.Groups[0].Value;
          string id = Config2.FeatureFlags.atbh(281340) + match.Groups[1].Value;
          AttributeElement relationship = new AttributeElement(Config2.FeatureFlags.atbh(281350));
          relationship.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(281378), id));
          relationship.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(281386), Config2.FeatureFlags.atbh(281398)));
          relationship.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(281578), target));
          relationships.AddChild(relationship);
        }
      }
      signatures.AddChild(new DocumentRoot(Config2.FeatureFlags.atbh(281594)));
      TimestampNode relationshipsFolder = new TimestampNode(Config2.FeatureFlags.atbh(281650));
      signatures.AddChild(relationshipsFolder);
      DocumentRoot relationshipsPart = new DocumentRoot(Config2.FeatureFlags.atbh(281696));
      relationshipsFolder.AddChild(relationshipsPart);
      RawNode declaration = new RawNode(Config2.FeatureFlags.atbh(281774));
      relationshipsPart.AddChild(declaration);
      declaration.AddChild(relationships);
      return signatures;
    }
    
    /// <summary>
    /// Everything new is written to buffer first and then merged into the loaded archive. Each
    /// written entry first removes the archive entry with the same name, in its own update, and
    /// only entries that are not directories are added back from written.
    /// </summary>
    private void SignPackage(Stream stream)
    {
      PackageArchive archive = PackageArchive.FromStream(stream);
      MemoryStream buffer = new MemoryStream();
      WriteOptions writer = new WriteOptions((Stream) buffer);
      writer.SetLevel((cbx.CompressionLevel) 2);
      writer.SetMethod((afz.CompressionMethod) 0);
      TimestampNode signatures = this.BuildSignatureParts(archive);
      this.AddSignatureOrigin(signatures);
      OutputContext context = new OutputContext(writer);
      signatures.Write(context);
      // Written after the signature parts; in the merge loop below, each of these entries replaces
      // the archive's entry with the same name.
      this.WriteContentTypes(signatures, archive, writer);
      this.WriteOriginRelationships(signatures, archive, writer);
      writer.Flush();
      // The buffer is reopened only after Flush and Finish, so the written entries can be read back
      // from it.
      writer.Finish();
      buffer.Position = 0L;
      PackageArchive written = PackageArchive.FromStream(buffer);
      foreach (ArchiveEntry entry in written)
      {
        if (archive.FindEntry(entry.GetName(), false) >= 0)
        {
          archive.BeginUpdate();
          archive.RemoveEntry(entry.GetName());
          archive.CommitUpdate();
        }
        archive.BeginUpdate();
        if (!entry.IsDirectory())
        {
          EntryRecord record = new EntryRecord(entry, written);
          archive.AddEntry(record, entry.GetName());
        }
        archive.CommitUpdate();
      }
      // result is filled before the input is truncated because archive was loaded from this same
      // stream; truncating earlier would remove the data archive was read from.
      MemoryStream result = new MemoryStream();
      archive.Save(result);
      stream.Position = 0L;
      stream.SetLength(0L);
      result.WriteTo(stream);
    }
    
    /// <summary>
    /// Loads a document from the archive by an atbh name, adds one element with three attributes
    /// through AddWithIndex, and writes the document through the shared writer.
    /// </summary>
    private void WriteContentTypes(TimestampNode signatures, PackageArchive archive, WriteOptions writer)
    {
      DocumentRoot contentTypes = new DocumentRoot(Config2.FeatureFlags.atbh(281890));
      contentTypes.LoadDocument(archive, Config2.FeatureFlags.atbh(281916));
      AttributeElement defaultElement = new AttributeElement(Config2.FeatureFlags.atbh(281942));
      defaultElement.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(281970), Config2.FeatureFlags.atbh(281978)));
      defaultElement.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(281988), Config2.FeatureFlags.atbh(282000)));
      defaultElement.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(282174), Config2.FeatureFlags.atbh(282190)));
      contentTypes.AddWithIndex(Config2.FeatureFlags.atbh(282246), defaultElement);
      OutputContext context = new OutputContext(writer);
      contentTypes.Write(context);
    }
    
    /// <summary>
    /// The loaded part's first child must be a RawNode whose first child is the relationships
    /// element, or the casts throw. break keeps a relationship from entering toRemove twice, and
    /// removal waits until the loop ends so the list being enumerated does not change during the
    /// loop.
    /// </summary>
    private void RemoveExistingOriginRelationships(DocumentRoot relationshipsPart)
    {
      ArrayList toRemove = new ArrayList();
      RawNode declaration = (RawNode) relationshipsPart.aflu[0];
      NamedElement relationships = (NamedElement) declaration.aflu[0];
      foreach (AttributeElement relationship in relationships.aflu)
      {
        foreach (NameValuePair attribute in relationship.afma)
        {
          if (attribute.afls.StartsWith(Config2.FeatureFlags.atbh(282280)))
          {
            toRemove.Add(relationship);
            break;
          }
        }
      }
      foreach (AttributeElement relationship in toRemove)
        relationships.aflu.Remove(relationship);
    }
    
    /// <summary>
    /// Relationships that RemoveExistingOriginRelationships matches are dropped before
    /// originRelationship is added, so a matching entry is not kept beside the new one. Each
    /// signature part whose aflt starts with an atbh prefix then gets an element with atbh + aflt
    /// as an attribute value.
    /// </summary>
    private void WriteOriginRelationships(TimestampNode signatures, PackageArchive archive, WriteOptions writer)
    {
      DocumentRoot relationshipsPart = new DocumentRoot(Config2.FeatureFlags.atbh(282398));
      relationshipsPart.LoadDocument(archive, Config2.FeatureFlags.atbh(282440));
      this.RemoveExistingOriginRelationships(relationshipsPart);
      AttributeElement originRelationship = new AttributeElement(Config2.FeatureFlags.atbh(282482));
      originRelationship.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(282500), Config2.FeatureFlags.atbh(282522)));
      originRelationship.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(282534), Config2.FeatureFlags.atbh(282560)));
      relationshipsPart.AddAtPath(Config2.FeatureFlags.atbh(282690), originRelationship);
      foreach (OutputNode node in signatures.aflu)
      {
        // By this point signatures also holds the TimestampNode added by AddSignatureOrigin, so
        // each child is type-tested here instead of cast.
        if (node is DocumentRoot)
        {
          DocumentRoot part = (DocumentRoot) node;
          if (part.aflt.StartsWith(Config2.FeatureFlags.atbh(282708)))
          {
            AttributeElement override_ = new AttributeElement(Config2.FeatureFlags.atbh(282748));
            override_.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(282768), Config2.FeatureFlags.atbh(282788) + part.aflt));
            override_.afma.Add(new NameValuePair(Config2.FeatureFlags.atbh(282794), Config2.FeatureFlags.atbh(282820)));
            relationshipsPart.AddAtPath(Config2.FeatureFlags.atbh(282970), override_);
          }
        }
      }
      OutputContext context = new OutputContext(writer);
      relationshipsPart.Write(context);
    }
  }
}
