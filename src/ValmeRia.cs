/*
 * Acts as a borderless patcher form whose constructor runs the whole update check before the form
 * is shown. It decrypts version, service ID and game name from a local version file, looks up the
 * caller's public IP, and asks a web service for game details holding two download entries. The
 * local version is compared with those entries to pick a patch URL. With no newer patch, the game
 * is launched and the form closes. Otherwise the patch is downloaded asynchronously with a
 * progress bar, and the completion handler extracts it, deletes the archive, launches the game and
 * closes the form.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;

namespace ValmeRia
{
    public partial class ValmeRia : Form
    {
        WebClient webClient;

        /// <summary>
        /// Installed version, decrypted from the first line of the version file; it is 0 when the
        /// file has fewer than two lines and is then treated as older than any server version.
        /// </summary>
        public int yourVersion;
        /// <summary>
        /// Decrypted from the second line of the version file and sent to GetGameDetailSequence to
        /// select the game.
        /// </summary>
        public int gameServiceID;

        #region Get IP Real

        /// <summary>
        /// Requests the configured IP URL and decodes the body with code page 874. The text is
        /// returned as-is as IPAddress, and any exception is caught and reported in ResultError
        /// instead of being thrown. The constructor reads only IPAddress, so on failure it passes
        /// an empty string to the service.
        /// </summary>
        public OutputGetRealIP GetRealIP()
        {
            OutputGetRealIP result = new OutputGetRealIP() { Result = false, IPAddress = string.Empty, ResultError = string.Empty };
            Stream oStreamGetIP = null;
            try
            {

                string URL_REAL_IPADDRESS = Properties.Settings.Default.URL_REAL_IPADDRESS;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL_REAL_IPADDRESS);
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                oStreamGetIP = response.GetResponseStream();
                // The buffer size comes from the response's ContentLength header, and a single
                // Read call fills it.
                Byte[] bReadByteIP = new Byte[response.ContentLength];
                oStreamGetIP.Read(bReadByteIP, 0, bReadByteIP.Length);
                string output = System.Text.Encoding.GetEncoding(874).GetString(bReadByteIP);

                result.IPAddress = output;

                // An empty body counts as failure even though the request itself succeeded.
                if (result.IPAddress.Length < 1)
                {
                    result.Result = false;
                    result.ResultError = "Cannot get I.P. Address.";
                }
                else
                {
                    result.Result = true;
                }
                return result;

            }
            catch (Exception ex)
            {
                // Network errors and HTTP error statuses raised by GetResponse arrive here, so
                // callers must check Result or ResultError rather than catch.
                result.Result = false;
                result.ResultError = ex.Message;
                return result;
            }
            finally
            {
                // The stream is null when the request failed before a response was obtained, so
                // the close only runs once a stream exists.
                if (oStreamGetIP != null) oStreamGetIP.Close();
            }
        }

        #endregion

        /// <summary>
        /// Result of GetRealIP. When Result is false, IPAddress may be empty and ResultError holds
        /// the reason.
        /// </summary>
        public class OutputGetRealIP
        {

            public bool Result { get; set; }

            public string ResultError { get; set; }

            public string IPAddress { get; set; }

            public OutputGetRealIP()
            {

            }
        }

        /// <summary>
        /// Name or path handed to Process.Start to launch the game. It comes from the optional
        /// third line of the version file and stays empty when that line is absent.
        /// </summary>
        public string gameName = "";
        /// <summary>
        /// The download target and the final delete both use this relative name, so it resolves
        /// against the process's current directory.
        /// </summary>
        public string patchFileName = "Patch.zip";
        /// <summary>
        /// Relative path read once in the constructor and again in UnZip after extraction.
        /// </summary>
        public string versionFileName = "Version";

        /// <summary>
        /// Everything up to starting the download runs here, before Application.Run. When Close is
        /// called here, Program.Main sees the form as disposed and skips running it.
        /// </summary>
        public ValmeRia()
        {
            InitializeComponent();

            if (File.Exists(versionFileName))
            {
                try
                {
                    string[] lines = System.IO.File.ReadAllLines(versionFileName);
                    // Each line is decrypted with DecryptURL_CP and then parsed as an integer. A
                    // decrypt or parse failure goes to the catch block.
                    if (lines.Length > 1 && lines[0] != null && lines[1] != null)
                    {
                        yourVersion = Convert.ToInt32(MISCoreLibrary.ClsDecrypt.DecryptURL_CP(lines[0], "YOUR_DECRYPT_KEY", "YOUR_DECRYPT_IV"));
                        gameServiceID = Convert.ToInt32(MISCoreLibrary.ClsDecrypt.DecryptURL_CP(lines[1], "YOUR_DECRYPT_KEY", "YOUR_DECRYPT_IV"));
                        if (lines.Length > 2) gameName = MISCoreLibrary.ClsDecrypt.DecryptURL_CP(lines[2], "YOUR_DECRYPT_KEY", "YOUR_DECRYPT_IV");
                    }
                    else { yourVersion = 0; }
                }
                catch (Exception)
                {
                    // The rethrow makes the form's construction fail, so resetting the version
                    // only affects the field of a form that is never shown.
                    yourVersion = 0;
                    throw;
                }
            }
            else
            {
                // With no version file there is no service ID to query, so the form closes right
                // after the message.
                yourVersion = 0;
                MessageBox.Show("Missing File Version.");
                Close();
                return;
            }

            // Limits the protocols used for HTTPS to TLS 1.1 and 1.2 before any web request in
            // this process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            wsDL.wsBetaKeyDownload myWs = new wsDL.wsBetaKeyDownload();

            var ipAddress = GetRealIP().IPAddress;

            // The service reply must hold at least two UrlDownload entries, each with a FileName
            // that parses as an integer version.
            var check = myWs.GetGameDetailSequence(gameServiceID, ipAddress);

            // Example: with server versions 5 and 7, a local version of 3 downloads entry 0, a
            // local version of 5 fails 5 < 5 and downloads entry 1, and a local version of 7
            // downloads nothing.
            int serverFileVersion1 = Convert.ToInt32(check.UrlDownload[0].FileName);
            int serverFileVersion2 = Convert.ToInt32(check.UrlDownload[1].FileName);
            
            string urlDownload = string.Empty;
            // Entry 0 is checked first, so when both entries are newer only the first is
            // downloaded in this run.
            if (yourVersion < serverFileVersion1)
            {
                urlDownload = check.UrlDownload[0].UrlDownload;
            }
            else if (yourVersion < serverFileVersion2)
            {
                urlDownload = check.UrlDownload[1].UrlDownload;
            }

            // No newer version was found, so the game is started directly and the form closes.
            if (string.IsNullOrEmpty(urlDownload))
            {
                Process.Start(gameName);
                Close();
                return;
            }


            // DownloadFileAsync returns at once, and the handlers attached before it run later on
            // completion.
            using (WebClient wc = new WebClient())
            {
                wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                // Each call builds a new handler that captures the archive name it will extract.
                wc.DownloadFileCompleted += DownloadFileCompleted(patchFileName);
                wc.DownloadFileAsync(new System.Uri(urlDownload), patchFileName);
            }
        }
        
        /// <summary>
        /// ProgressPercentage runs from 0 to 100, which matches the progress bar's default Maximum
        /// of 100 since the designer sets no range.
        /// </summary>
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// The returned lambda rethrows any download error. Otherwise it updates the status label
        /// and extracts the named archive into the directory holding the executing assembly.
        /// </summary>
        public AsyncCompletedEventHandler DownloadFileCompleted(string filename)
        {
            return ((object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
            {
                if (e.Error != null)
                {
                    throw e.Error;
                }
                
                lb_status.Text = "กำลังติดตั้งไฟล์";
                // The assembly's directory serves as both the archive location and the extraction
                // target.
                var path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                UnZip(Path.Combine(Path.GetDirectoryName(path), filename), Path.GetDirectoryName(path), gameName);
            });
        }
        
        /// <summary>
        /// Runs 7za with the x command, -y to answer yes to its prompts and -o for the output
        /// folder. It blocks the calling thread until the extractor exits.
        /// </summary>
        public void ExtractFile(String sourceArchive, String destination)
        {
            // Given without a directory, so Process.Start must locate the executable on its own.
            String zLoc = "7za.exe";

            try
            {
                // extract the file
                var psi = new ProcessStartInfo()
                {
                    WindowStyle = ProcessWindowStyle.Hidden, //hides the console window
                    FileName = zLoc,
                    Arguments = String.Format("x \"{0}\" -y -o\"{1}\"", sourceArchive, destination)
                };
                // start extraction
                var x7Process = Process.Start(psi);
                // wait for the extraction to complete before continuing
                x7Process.WaitForExit();
            }
            catch(Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Extracts synchronously, refreshes the game name, removes the archive, then launches the
        /// game and closes the form.
        /// </summary>
        public void UnZip(string zipFile, string folderPath, string gameName)
        {
            if (!File.Exists(zipFile))
            {
                // Reached when the downloaded archive is not found at the combined
                // assembly-directory path.
                throw new FileNotFoundException();
            }

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            ExtractFile(zipFile, folderPath);

            try
            {
                string[] lines = System.IO.File.ReadAllLines(versionFileName);
                // Unlike the constructor, this requires three lines; when they exist, the third
                // line replaces the gameName passed in.
                if (lines.Length > 2 && lines[0] != null && lines[1] != null)
                {
                    gameName = MISCoreLibrary.ClsDecrypt.DecryptURL_CP(lines[2], "YOUR_DECRYPT_KEY", "YOUR_DECRYPT_IV");
                }
            }
            catch (Exception)
            {
                throw;
            }
            
            // Deletion uses the relative patch name, not the absolute zipFile path that was
            // extracted.
            if (File.Exists(patchFileName))
            {
                File.Delete(patchFileName);
            }
            
            try
            {
                // If the launch throws, the error message is shown and the exception is rethrown,
                // so Close below is skipped.
                MessageBox.Show("Patch Finish.");
                Process.Start(gameName);
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot open " + gameName);
                throw;
            }
            // Closing the main form ends the message loop started in Program.Main.
            Close();
        }

        /// <summary>
        /// Carries no data; it serves only as the type of the ExtensionData properties.
        /// </summary>
        public class ExtensionDataObject
        {
            public ExtensionDataObject()
            {
            }
        }

        /// <summary>
        /// Property bag describing one downloadable file; each property just reads or writes its
        /// backing field.
        /// </summary>
        public class FilesDownload
        {

            private ExtensionDataObject extensionDataField;

            private string countryCodeField;

            private bool downloadCompletedField;

            private int fileIndexField;

            private string fileNameField;

            private long fileSizeField;

            private string urlDownloadField;

            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            public string CountryCode
            {
                get
                {
                    return this.countryCodeField;
                }
                set
                {
                    this.countryCodeField = value;
                }
            }

            public bool DownloadCompleted
            {
                get
                {
                    return this.downloadCompletedField;
                }
                set
                {
                    this.downloadCompletedField = value;
                }
            }

            public int FileIndex
            {
                get
                {
                    return this.fileIndexField;
                }
                set
                {
                    this.fileIndexField = value;
                }
            }

            public string FileName
            {
                get
                {
                    return this.fileNameField;
                }
                set
                {
                    this.fileNameField = value;
                }
            }

            public long FileSize
            {
                get
                {
                    return this.fileSizeField;
                }
                set
                {
                    this.fileSizeField = value;
                }
            }

            public string UrlDownload
            {
                get
                {
                    return this.urlDownloadField;
                }
                set
                {
                    this.urlDownloadField = value;
                }
            }
        }

        /// <summary>
        /// Property bag for game details whose UrlDownload holds FilesDownload entries. Nothing
        /// here validates or orders that array.
        /// </summary>
        public class GameDetailResult
        {

            private ExtensionDataObject extensionDataField;

            private string fileNameDownloadMainField;

            private long fileSizeDownloadMainField;

            private string gameNameField;

            private int gameServiceIDField;

            private string gameShortNameField;

            private string messageField;

            private FilesDownload[] urlDownloadField;

            private string urlDownloadMainField;

            public ExtensionDataObject ExtensionData
            {
                get
                {
                    return this.extensionDataField;
                }
                set
                {
                    this.extensionDataField = value;
                }
            }

            public string FileNameDownloadMain
            {
                get
                {
                    return this.fileNameDownloadMainField;
                }
                set
                {
                    this.fileNameDownloadMainField = value;
                }
            }

            public long FileSizeDownloadMain
            {
                get
                {
                    return this.fileSizeDownloadMainField;
                }
                set
                {
                    this.fileSizeDownloadMainField = value;
                }
            }

            public string GameName
            {
                get
                {
                    return this.gameNameField;
                }
                set
                {
                    this.gameNameField = value;
                }
            }

            public int GameServiceID
            {
                get
                {
                    return this.gameServiceIDField;
                }
                set
                {
                    this.gameServiceIDField = value;
                }
            }

            public string GameShortName
            {
                get
                {
                    return this.gameShortNameField;
                }
                set
                {
                    this.gameShortNameField = value;
                }
            }

            public string Message
            {
                get
                {
                    return this.messageField;
                }
                set
                {
                    this.messageField = value;
                }
            }

            public FilesDownload[] UrlDownload
            {
                get
                {
                    return this.urlDownloadField;
                }
                set
                {
                    this.urlDownloadField = value;
                }
            }

            public string UrlDownloadMain
            {
                get
                {
                    return this.urlDownloadMainField;
                }
                set
                {
                    this.urlDownloadMainField = value;
                }
            }
        }
    }
}
