using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ValmeRia.Tests
{
    // The test output folder is the game folder: ValmeRia.exe lies in it and runs with it as working directory.
    public class PatcherTests
    {
        readonly List<string> shown = new List<string>();

        public PatcherTests()
        {
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(PatcherTests).Assembly.Location);
            File.Delete("Version");
        }

        // Runs the patcher as its Main does, answering each message box and noting its text.
        void RunPatcher()
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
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
                typeof(ValmeRia).Assembly.EntryPoint.Invoke(null, null);
            }
            finally
            {
                timer.Dispose();
            }
        }

        [Fact]
        public void MissingVersionEndsAfterTheMessage()
        {
            RunPatcher();

            Assert.Equal(new[] { "Missing File Version." }, shown);
        }
    }
}
