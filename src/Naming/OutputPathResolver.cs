/*
 * Derives output paths from one file name. GenerateFileName numbers new names in that file's
 * directory, and ResolvePath joins the file name of a path without a scheme onto basePath, which
 * stays empty as the constructor sets it.
 */
using System;
using System.IO;

namespace Naming
{
    class OutputPathResolver
    {
        private string directory;
        private string basePath;
        private string baseName;
        private int counter;


        internal OutputPathResolver(string fileName)
        {
            if (fileName == null)
                throw new NotSupportedException("A filename is required");
            directory = Path.GetDirectoryName(fileName);
            basePath = "";
            baseName = Path.GetFileNameWithoutExtension(fileName);
        }

        internal string GenerateFileName(xa.ImageKind kind)
        {
            // Incremented before use, so for report.emf the first name is report1 followed by
            // FormatName(kind).
            counter++;
            string name = String.Format("{0}{1}{2}", baseName, counter, ImageIO.ImageFormats2.FormatName(kind));
            return Path.Combine(directory, name);
        }

        internal string ResolvePath(string path)
        {
            if (!UriPaths.UriEscaper.ContainsScheme(path))
                return UriPaths.UriEscaper.CombinePath(basePath, Path.GetFileName(path));
            else
                return path;
        }
    }
}
