/*
 * Reads a MIME multipart text line by line and collects its parts into a Hashtable keyed by each
 * part's location header, or by its id when no location is given. ParseParts tracks the boundary
 * and per-part headers and copies each part's body into a MemoryStream. It passes that stream to
 * AddPart, which decodes the body according to its content type and stores it. The table lives on
 * the instance and is never cleared, so a second read on the same reader adds to the first result.
 */
namespace MimeParsing
{
    using avj;
    using bbw;
    using Config2;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    internal class MhtmlReader
    {
        /// <summary>
        /// Filled by AddPart and returned by both Read methods. It accumulates across calls.
        /// </summary>
        private Hashtable parts;

        public MhtmlReader()
        {
            this.parts = new Hashtable();
        }

        /// <summary>
        /// The StreamReader created here is not closed by this method, unlike the reader in
        /// ReadFromFile.
        /// </summary>
        public Hashtable ReadFromStream(Stream stream, Encoding encode) => 
            this.ParseParts(new StreamReader(stream, encode), encode);

        public Hashtable ReadFromFile(string filename, Encoding encode)
        {
            // The file reader is closed in the finally block even when parsing throws.
            StreamReader reader = new StreamReader(filename, encode);
            try
            {
                return this.ParseParts(reader, encode);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Line-based scan. Empty lines are skipped between parts. The boundary comes from the line
        /// carrying the boundary header. A part starts at a line that IsBoundary matches against that
        /// boundary, or straight after an encoding header with the expected value.
        /// </summary>
        private Hashtable ParseParts(StreamReader inSr, Encoding encode)
        {
            string locationHeader = FeatureFlags.atbh(113254);
            string typeHeader = FeatureFlags.atbh(113290);
            string tagHeader = FeatureFlags.atbh(113344);
            string idHeader = FeatureFlags.atbh(113372);
            string boundaryHeader = FeatureFlags.atbh(113396);
            string encodingHeader = FeatureFlags.atbh(113418);
            string boundary = null;
            bool inParts = false;
            Stream underStream = null;
            StreamWriter writer = null;
            bool flushAtEnd = false;
            string fileName = null;
            string partId = null;
            string partTag = null;
            string type = null;
            string line;
            while ((line = inSr.ReadLine()) != null)
            {
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.IndexOf(encodingHeader) != -1)
                {
                    // Takes the text that follows the header name and one more character. The
                    // value is trimmed and upper-cased before comparing, so case and surrounding
                    // spaces do not matter. A match lets an unterminated last part still be
                    // stored.
                    string encodingValue = line.Substring(encodingHeader.Length + 1);
                    if (encodingValue.Trim().ToUpper().Equals(FeatureFlags.atbh(113452)))
                    {
                        flushAtEnd = true;
                        inParts = true;
                    }
                }
                // A boundary header line sets or replaces the boundary and is never treated as a
                // line of a part.
                if (line.IndexOf(boundaryHeader) > -1)
                {
                    boundary = line.Substring(line.IndexOf(boundaryHeader) + boundaryHeader.Length);
                    // When the boundary passes both prefix checks, its first and last characters
                    // are dropped.
                    if (boundary.StartsWith(FeatureFlags.atbh(113474)) && boundary.StartsWith(FeatureFlags.atbh(113480)))
                    {
                        boundary = boundary.Substring(1, boundary.Length - 2);
                    }
                    continue;
                }
                if (HeaderParser.IsBoundary(line, boundary))
                {
                    // Once set, inParts stays true, so after the first part every later non-empty
                    // line begins a new part.
                    inParts = true;
                }
                if (!inParts)
                {
                    continue;
                }
                int lineIndex = 0;
                string partLine = line;
                underStream = new MemoryStream();
                writer = new StreamWriter(underStream);
                fileName = null;
                partId = null;
                type = null;
                bool boundaryReached = false;
                // The part's first line is the outer line itself. Further lines are read from the
                // same reader, so the outer loop resumes after the part's closing boundary.
                while (partLine != null)
                {
                    if (partLine.StartsWith(locationHeader))
                    {
                        fileName = HeaderParser.GetHeaderValue(partLine);
                    }
                    if (partLine.StartsWith(idHeader))
                    {
                        partId = HeaderParser.GetHeaderValue(partLine);
                    }
                    if (partLine.StartsWith(tagHeader))
                    {
                        partTag = HeaderParser.GetHeaderValue(partLine);
                    }
                    if (partLine.StartsWith(typeHeader))
                    {
                        type = HeaderParser.GetHeaderValue(partLine);
                    }
                    if (lineIndex > 3)
                    {
                        if (HeaderParser.IsBoundary(partLine, boundary))
                        {
                            boundaryReached = true;
                            break;
                        }
                        writer.WriteLine(partLine);
                    }
                    lineIndex++;
                    // ReadLine returns null at the end of input, which ends the part with
                    // boundaryReached still false.
                    partLine = inSr.ReadLine();
                }
                if (boundaryReached)
                {
                    // A part with neither a location nor an id is stored under the empty string. A
                    // part with only an id is stored under its id.
                    if ((fileName == null) && (partId == null))
                    {
                        fileName = "";
                    }
                    else if ((fileName == null) && (partId != null))
                    {
                        fileName = partId;
                    }
                    writer.Flush();
                    // Rewound so AddPart reads the body from its start.
                    underStream.Position = 0L;
                    this.AddPart(underStream, fileName, type, encode, partTag);
                    // StreamWriter.Close also closes underStream, so anything AddPart keeps must
                    // not depend on that stream staying open.
                    writer.Close();
                }
                else if (flushAtEnd)
                {
                    writer.Flush();
                    underStream.Position = 0L;
                    this.AddPart(underStream, fileName, type, encode, partTag);
                    writer.Close();
                }
            }
            return this.parts;
        }

        /// <summary>
        /// Types absent from the table, a null type, and types mapped to 0, 1, 2 or 5 are dropped.
        /// Type 3 is decoded by ImageReader.DecodeQuotedPrintable and stored as a stream. Type 4 is Base64 text
        /// stored as a ResourceEntry with its tag. Hashtable.Add throws ArgumentException for a
        /// file name already stored.
        /// </summary>
        private void AddPart(Stream itemStream, string filename, string type, Encoding encode, string partTag)
        {
            if (type != null)
            {
                string key = type;
                // The type table is built on the first call and cached in the shared field
                // LookupCache2.ikq. Later calls reuse it.
                if (LookupCache2.LookupCache2.ikq == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6) {
                        { 
                            FeatureFlags.atbh(113486),
                            0
                        },
                        { 
                            FeatureFlags.atbh(113498),
                            1
                        },
                        { 
                            FeatureFlags.atbh(113510),
                            2
                        },
                        { 
                            FeatureFlags.atbh(113526),
                            3
                        },
                        { 
                            FeatureFlags.atbh(113562),
                            4
                        },
                        { 
                            FeatureFlags.atbh(113578),
                            5
                        }
                    };
                    LookupCache2.LookupCache2.ikq = dictionary;
                }
                int num;
                // The lookup is exact and case-sensitive because the dictionary uses the default
                // string comparer.
                if (LookupCache2.LookupCache2.ikq.TryGetValue(key, out num))
                {
                    switch (num)
                    {
                        case 0:
                            return;

                        case 1:
                            return;

                        case 2:
                            return;

                        case 5:
                            return;

                        case 3:
                        {
                            Stream src = ImageReader.DecodeQuotedPrintable(itemStream, encode);
                            this.parts.Add(filename, src);
                            return;
                        }
                        case 4:
                        {
                            StreamReader reader = new StreamReader(itemStream, encode);
                            // The whole body is read as one string. Convert.FromBase64String skips
                            // the line breaks that ParseParts wrote and throws FormatException on
                            // text that is not Base64.
                            byte[] buffer = Convert.FromBase64String(reader.ReadToEnd());
                            ResourceEntry entry = new ResourceEntry();
                            entry.nkr = new MemoryStream(buffer);
                            entry.nks = partTag;
                            this.parts.Add(filename, entry);
                            return;
                        }
                    }
                }
            }
        }
    }
}
