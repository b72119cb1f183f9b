using System.IO;
using System.IO.Compression;

namespace PrivoLor.Utils
{
    /// <summary>
    /// Gzips a file beside itself.
    /// </summary>
    internal static class FileCompressor
    {
        /// <summary>
        /// Writes the gzip of the file to its full name plus the extension, for example
        /// "mail.msg" and ".gz" give "mail.msg.gz".
        /// </summary>
        internal static void CompressToFile(FileInfo file, string extension)
        {
            using (FileStream input = file.OpenRead())
            using (FileStream output = File.Create(file.FullName + extension))
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                input.CopyTo(gzip);
            }
        }
    }
}
