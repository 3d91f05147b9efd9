using System.IO;
using System.IO.Compression;

namespace MELNEMEX.OrderWater.Commons
{
    /// <summary>
    /// Unpacks a zip file into a folder, replacing files that are already there.
    /// </summary>
    public static class ZipUtil
    {
        public static void UnZipFile(string zipFile, string folder)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.Combine(folder, entry.FullName);
                    if (entry.Name.Length == 0)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
        }
    }
}
