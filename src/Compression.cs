/*
 * Builds AES-256 encrypted zip archives from files and unpacks them again, using the zip library's
 * Archive type. Each method creates its own Archive and sets its compression level, password, temp
 * directory and overwrite mode. It then either adds files and calls Zip, or calls Open and then
 * Unzip. No state is kept between calls. Every method returns the output path, except extraction,
 * which returns a success flag.
 */
using System;
using System.Collections;
using Dart.PowerTCP.Zip;		// for compression and encryption

namespace ScanningFramework
{
    public class Compression
    {

        /// <summary>
        /// Encrypts the single file at inPath into an archive written at outPath, and returns
        /// outPath unchanged.
        /// </summary>
        public String prepareToSendEncryptedStream(String inPath, String outPath,
			String inPassword, String dirTemp)
		{

			String rval = outPath;

			// encrypt the file and put it into the temp directory with desired name //
			using Archive archive = new Archive ();
			archive.Comment="";
			archive.CompressionLevel = CompressionLevel.Normal;
			archive.DefaultEncryption = Encryption.AES256;
			archive.Password = inPassword;
			archive.TempFileDirectory = dirTemp;
			archive.PreservePath = false;
            archive.Overwrite = Overwrite.Always;


			// The item has to be added before Zip runs, because Zip writes only the items that are
			// already in the archive.
			ArchiveItem archiveItem = new ArchiveItem(inPath);
			archive.Add (archiveItem);

			archive.Zip (rval);
			archive.Reset ();
			archive.Dispose();


			return rval;

		}	// end prepareToSendEncryptedStream()

		/// <summary>
		/// Opens the archive at inPath, unpacks every entry into dirTemp, and returns dirTemp
		/// joined with the first entry's name by plain concatenation, so dirTemp needs a trailing
		/// separator: "C:\tmp\" with entry "a.txt" gives "C:\tmp\a.txt".
		/// </summary>
		public String receiveEncryptedStream(String inPath, 
			String inPassword, String dirTemp)
		{

			String rval = "";

            using Archive archive = new Archive();
            archive.Open(inPath);
            // The password is set after Open but before Unzip, which is the step that decrypts the
            // entries.
            archive.Password = inPassword;
			archive.DefaultEncryption = Encryption.AES256;
			archive.TempFileDirectory = dirTemp;
            archive.Overwrite = Overwrite.Always;

            // The first entry's name is read while the archive is still open, before Unzip and
            // Reset run.
            rval = dirTemp + archive[0].Name;

            archive.Unzip(dirTemp);
            archive.Reset();
            archive.Dispose();
					

			return rval;

		}	// end receiveEncryptedStream()
	


        /// <summary>
        /// Each element of fileList is cast to String by the foreach, so a non-string element
        /// throws InvalidCastException before anything is zipped.
        /// </summary>
        public String archiveFiles(ArrayList fileList, String outPutArchive, 
			String inPassword, String dirTemp)
        {
            String absPath = outPutArchive;

            using Archive archive = new Archive();

            archive.Comment = "";
            archive.CompressionLevel = CompressionLevel.Normal;
            archive.DefaultEncryption = Encryption.AES256;
            archive.Password = inPassword;
            archive.TempFileDirectory = dirTemp;
            archive.Overwrite = Overwrite.Always;
            archive.PreservePath = false;

            foreach (String fileName in fileList)
            {
                ArchiveItem item = new ArchiveItem(fileName);
                archive.Add(item);
            }

            archive.Zip(absPath);

            archive.Dispose();

            return absPath;


        }	// end archiveFiles()

        /// <summary>
        /// Opens existingArchive, adds the listed files to its entries, and writes the combined
        /// archive to outPutArchive, which can be a different path from the source.
        /// </summary>
        public String addFilesToArchive(ArrayList fileList, 
			String existingArchive, String outPutArchive, 
			String inPassword, String dirTemp)
        {
            String absPath = outPutArchive;

            using Archive archive = new Archive();
            archive.Open(existingArchive);

            archive.Comment = "";
            archive.CompressionLevel = CompressionLevel.Normal;
            archive.DefaultEncryption = Encryption.AES256;
            archive.Password = inPassword;
            archive.TempFileDirectory = dirTemp;
            archive.Overwrite = Overwrite.Always;
            archive.PreservePath = false;

            foreach (String fileName in fileList)
            {
                ArchiveItem item = new ArchiveItem(fileName);
                archive.Add(item);
            }

            archive.Zip(absPath);

            archive.Dispose();

            return absPath;

        }       // end addFilesToArchive()

        // just dump all unzipped archive files into dirDest //
        public bool extractFilesFromArchive(String existingArchive, 
			String inPassword, String dirDest)
        {

            bool rval = false;

            // Any exception, such as a missing archive or a wrong password, is swallowed here and
            // reported only as a false return.
            try
            {

                using Archive archive = new Archive();
                archive.Open(existingArchive);

                archive.Comment = "";
                archive.CompressionLevel = CompressionLevel.Normal;
                archive.DefaultEncryption = Encryption.AES256;
                archive.Password = inPassword;
                // In this method the destination folder also serves as the temp directory.
                archive.TempFileDirectory = dirDest;
                archive.Overwrite = Overwrite.Always;
                archive.PreservePath = false;

                // dump the zip file dirDest //
                archive.Unzip(dirDest);

                archive.Dispose();
                rval = true;

            }
            catch { }

            return rval;


        }       // end extractFilesFromArchive()



    }   // end class Compression

}
