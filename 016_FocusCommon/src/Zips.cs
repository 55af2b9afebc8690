/*
 * Wraps System.IO.Compression to pack one file into a zip and to unpack a zip into a folder.
 * Unpacking makes two passes over the entries: the first resolves each entry's path with
 * GetEntryPath and rejects the whole archive if any path leaves the target folder, and the second
 * creates folders and writes files.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Focus.Common
{
    /// <summary>
    /// Zip压缩与解压（数据库备份、升级包）。
    /// </summary>
    public class Zips
    {
        /// <summary>
        /// 把一个文件压缩为zip文件，zip中只有这一个文件（按原文件名）。已有的zip文件被覆盖。
        /// </summary>
        /// <param name="fileToZip">要压缩的文件（物理路径）</param>
        /// <param name="zipedFile">生成的zip文件（物理路径）</param>
        public void ZipFileMain(string fileToZip, string zipedFile)
        {
            // The missing-input check comes before the existing zip is deleted, so a bad call
            // leaves the old archive in place.
            if (!File.Exists(fileToZip))
                throw new FileNotFoundException("要压缩的文件不存在：" + fileToZip, fileToZip);
            if (File.Exists(zipedFile))
                File.Delete(zipedFile);
            // Create mode requires the file to be absent, hence the delete above.
            using (ZipArchive zip = ZipFile.Open(zipedFile, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(fileToZip, Path.GetFileName(fileToZip), CompressionLevel.Optimal);
            }
        }

        /// <summary>
        /// 解压zip文件，同名文件被覆盖。压缩包中有指向目标目录之外的路径时抛出异常，不解压任何文件。
        /// </summary>
        /// <param name="zipFile">zip文件（物理路径）</param>
        /// <param name="targetDirectory">解压到的目录（物理路径）；为空时解压到zip文件所在目录下与其同名（不含扩展名）的目录</param>
        public void UnZipFile(string zipFile, string targetDirectory)
        {
            // e.g. C:\data\backup.zip with no target directory unpacks into C:\data\backup.
            if (string.IsNullOrEmpty(targetDirectory))
                targetDirectory = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(zipFile)), Path.GetFileNameWithoutExtension(zipFile));
            string root = Path.GetFullPath(targetDirectory);
            // The trailing separator makes the prefix check exact, so a sibling folder such as
            // backup2 does not count as inside backup.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (!GetEntryPath(root, entry).StartsWith(root, StringComparison.Ordinal))
                        throw new IOException("压缩包中含有非法路径：" + entry.FullName);
                }
                Directory.CreateDirectory(root);
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string path = GetEntryPath(root, entry);
                    // Entries whose names end in a slash are directory records and only get a
                    // folder.
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
        }

        /// <summary>
        /// 压缩包条目在目标目录下的完整路径（Windows打包的反斜杠也当作目录分隔符）。
        /// </summary>
        private static string GetEntryPath(string root, ZipArchiveEntry entry)
        {
            string name = entry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
            return Path.GetFullPath(Path.Combine(root, name));
        }
    }
}
