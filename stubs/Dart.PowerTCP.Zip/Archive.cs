// Stand-in for the commercial zip component Dart.PowerTCP.Zip, which no registry serves.
// It holds only the members that ScanningFramework's Compression calls and hands the real
// work, WinZip AES-256 encrypted zip archives, to SharpZipLib.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Dart.PowerTCP.Zip
{
    public enum CompressionLevel { Normal }

    public enum Encryption { AES256 }

    public enum Overwrite { Always }

    public class ArchiveItem
    {
        // the zip this item was loaded from by Archive.Open, or null for a file given to Add
        internal string SourceArchive;

        public ArchiveItem(string path)
        {
            Name = path;
        }

        public string Name { get; }
    }

    public class Archive : IDisposable
    {
        private readonly List<ArchiveItem> items = new List<ArchiveItem>();

        public string Comment { get; set; }
        public CompressionLevel CompressionLevel { get; set; }
        public Encryption DefaultEncryption { get; set; }
        public string Password { get; set; }
        public string TempFileDirectory { get; set; }
        public bool PreservePath { get; set; }
        public Overwrite Overwrite { get; set; }

        public ArchiveItem this[int index]
        {
            get { return items[index]; }
        }

        public void Add(ArchiveItem item)
        {
            items.Add(item);
        }

        // Loads the entries' names only; their content is read under Password when needed.
        public void Open(string path)
        {
            using (ZipFile zip = new ZipFile(path))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (entry.IsFile)
                        items.Add(new ArchiveItem(entry.Name) { SourceArchive = path });
                }
            }
        }

        public void Zip(string path)
        {
            using (ZipOutputStream output = new ZipOutputStream(File.Create(path)))
            {
                output.SetLevel(6);     // CompressionLevel.Normal
                if (DefaultEncryption == Encryption.AES256)
                    output.Password = Password;

                foreach (ArchiveItem item in items)
                {
                    string name = item.Name;
                    if (item.SourceArchive == null)
                        name = PreservePath ? ZipEntry.CleanName(item.Name) : Path.GetFileName(item.Name);

                    ZipEntry entry = new ZipEntry(name) { DateTime = DateTime.Now };
                    if (DefaultEncryption == Encryption.AES256)
                        entry.AESKeySize = 256;
                    output.PutNextEntry(entry);
                    output.Write(ReadItem(item));
                    output.CloseEntry();
                }
            }
        }

        public void Unzip(string directory)
        {
            foreach (ArchiveItem item in items)
            {
                if (item.SourceArchive != null)
                    File.WriteAllBytes(Path.Combine(directory, item.Name), ReadItem(item));
            }
        }

        public void Reset()
        {
            items.Clear();
        }

        public void Dispose()
        {
            items.Clear();
        }

        private byte[] ReadItem(ArchiveItem item)
        {
            if (item.SourceArchive == null)
                return File.ReadAllBytes(item.Name);

            using (ZipFile zip = new ZipFile(item.SourceArchive))
            using (MemoryStream content = new MemoryStream())
            {
                zip.Password = Password;
                using (Stream input = zip.GetInputStream(zip.GetEntry(item.Name)))
                    input.CopyTo(content);
                return content.ToArray();
            }
        }
    }
}
