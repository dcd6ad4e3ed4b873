using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ValmeRia.Tests
{
    // The test output folder is the game folder: ValmeRia.exe lies in it and runs with it as working directory.
    // The stand-in server (stubs/server.py) answers on the addresses of the test config, stubs/ValmeRia.exe.config.
    public class PatcherTests
    {
        readonly List<string> shown = new List<string>();

        static PatcherTests()
        {
            // Mono's settings provider reads the config beside the entry assembly, which the test domain lacks.
            var section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/ValmeRia.Properties.Settings");
            foreach (SettingElement setting in section.Settings)
            {
                Properties.Settings.Default[setting.Name] = setting.Value.ValueXml.InnerText;
            }
        }

        public PatcherTests()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(PatcherTests).Assembly.Location);
            foreach (string file in new[] { "Version", "Patch.zip", "started.log" }) File.Delete(file);
        }

        // Lays the stand-in game (version 1), or with a patch's Version when one is given.
        static void LayGame(string versionOfPatch = null)
        {
            foreach (string file in Directory.GetFiles("game")) File.Copy(file, Path.GetFileName(file), true);
            if (versionOfPatch != null)
            {
                using (ZipArchive zip = ZipFile.OpenRead(Path.Combine("patches", versionOfPatch + ".zip")))
                {
                    zip.GetEntry("Version").ExtractToFile("Version", true);
                }
            }
        }

        // Runs the patcher as its Main does (or the step given), answering each message box and noting its text;
        // a patcher still open after 20 seconds is ended, so that the test fails rather than hangs.
        void RunPatcher(Action step = null)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                if (DateTime.Now > deadline) Application.ExitThread();
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text == null) continue;
                    shown.Add((string)text.GetValue(form));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                (step ?? (() => typeof(ValmeRia).Assembly.EntryPoint.Invoke(null, null)))();
            }
            finally
            {
                timer.Dispose();
            }
        }

        // What the game stand-in recorded once it was started.
        static string GameStarted()
        {
            for (int i = 0; i < 50 && !File.Exists("started.log"); i++) Thread.Sleep(100);
            Thread.Sleep(100);
            return File.ReadAllText("started.log").Trim();
        }

        [Fact]
        public void MissingVersionEndsAfterTheMessage()
        {
            RunPatcher();

            Assert.Equal(new[] { "Missing File Version." }, shown);
        }

        [Fact]
        public void UpToDateStartsTheGameWithoutDownloading()
        {
            LayGame("3");

            RunPatcher();

            Assert.Equal("Game version 1 started", GameStarted());
            Assert.Empty(shown);
            Assert.False(File.Exists("Patch.zip"));
        }

        [Theory]
        [InlineData(null, "2")]
        [InlineData("2", "3")]
        public void DownloadsAndInstallsTheNextPatch(string versionOfPatch, string installed)
        {
            LayGame(versionOfPatch);

            RunPatcher();

            Assert.Equal(new[] { "Patch Finish." }, shown);
            Assert.Equal("Game version " + installed + " started", GameStarted());
            Assert.False(File.Exists("Patch.zip"));
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine("patches", installed + ".zip")))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    Assert.Equal(new StreamReader(entry.Open()).ReadToEnd(), File.ReadAllText(entry.FullName));
                }
            }
        }

        [Fact]
        public void VersionWithoutGameNameInstallsTheNextPatch()
        {
            LayGame();
            File.WriteAllLines("Version", File.ReadAllLines("Version").Take(2));

            RunPatcher();

            Assert.Equal(new[] { "Patch Finish." }, shown);
            Assert.Equal("Game version 2 started", GameStarted());
        }

        // An up-to-date patcher installs patch 2 with its Version cut to two lines, without the game name.
        [Fact]
        public void PatchVersionWithoutGameNameStartsTheGameNamedBefore()
        {
            LayGame("3");
            var patcher = new ValmeRia();
            GameStarted();
            File.Delete("started.log");
            LayGame("2");
            File.WriteAllLines("Version", File.ReadAllLines("Version").Take(2));
            File.Copy(Path.Combine("patches", "2.zip"), "Patch.zip");
            using (ZipArchive zip = ZipFile.Open("Patch.zip", ZipArchiveMode.Update))
            {
                zip.GetEntry("Version").Delete();
                zip.CreateEntryFromFile("Version", "Version");
            }

            RunPatcher(() => patcher.UnZip(Path.GetFullPath("Patch.zip"), Environment.CurrentDirectory, patcher.gameName));

            Assert.Equal(new[] { "Patch Finish." }, shown);
            Assert.Equal("Game version 2 started", GameStarted());
        }

        [Fact]
        public void ExtractFileFailsWithoutTheExtractor()
        {
            Environment.CurrentDirectory = Path.GetFullPath("game"); // holds no 7za.exe

            Assert.ThrowsAny<Exception>(() => Patcher().ExtractFile(Path.Combine("..", "patches", "2.zip"), "."));
        }

        [Fact]
        public void GetRealIPReturnsTheAddressTheServiceSent()
        {
            ValmeRia.OutputGetRealIP result = Patcher().GetRealIP();

            Assert.True(result.Result);
            Assert.Equal("127.0.0.1", result.IPAddress);
        }

        [Fact]
        public void GetRealIPFailsWhereNothingAnswers()
        {
            string address = Properties.Settings.Default.URL_REAL_IPADDRESS;
            Properties.Settings.Default["URL_REAL_IPADDRESS"] = "http://127.0.0.1:1/PublicIP.aspx";
            try
            {
                ValmeRia.OutputGetRealIP result = Patcher().GetRealIP();

                Assert.False(result.Result);
                Assert.NotEmpty(result.ResultError);
            }
            finally
            {
                Properties.Settings.Default["URL_REAL_IPADDRESS"] = address;
            }
        }

        // A patcher whose constructor has not run: GetRealIP alone, without the patch check.
        static ValmeRia Patcher()
        {
            var patcher = (ValmeRia)FormatterServices.GetUninitializedObject(typeof(ValmeRia));
            GC.SuppressFinalize(patcher);
            return patcher;
        }
    }
}
