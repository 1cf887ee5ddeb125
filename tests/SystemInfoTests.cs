/*
 * Drives the system-information dialog in-process and checks both what it shows and how it rates
 * hardware. The first tests show the dialog with Show, which does not block, and then call
 * getSummary, which returns only once the machine check is done. They read the result through the
 * named child controls. Other tests press buttons, either directly or from a Shown handler inside
 * ShowDialog. Rate bypasses the machine entirely: it passes fixed hardware strings to
 * CreateSummary and reads back the rated fields and the notEnough flag.
 */
using System.Windows.Forms;
using Mellero.Tool;
using Xunit;

// Windows Forms runs one dialog at a time here.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SystemInfoTests
    {
        static T Get<T>(Form dialog, string name) where T : Control
        {
            // Looks up a direct child of the form by its Name. A control nested inside another
            // container is not found, and the result is null.
            return (T)dialog.Controls[name];
        }

        // Shows the dialog as a caller does and waits until its check has finished.
        static SystemInfo Shown(SystemInfo.Mode mode)
        {
            var dialog = new SystemInfo(mode);
            dialog.Show();
            // The caller owns the returned dialog and must dispose it.
            dialog.getSummary();
            return dialog;
        }

        [Fact]
        public void TheCheckListsThisMachineUnderItsRatedSummary()
        {
            using (var dialog = new SystemInfo(SystemInfo.Mode.STANDALONE))
            {
                dialog.Show();
                var summary = dialog.getSummary();

                // Each of the four summary fields must end in " ... " followed by one of the four
                // rating words.
                foreach (var item in new[] { summary.os, summary.cpu, summary.ram, summary.gpu })
                {
                    Assert.Matches(@" \.\.\. (Excellent|Good|Not enough|Not enough or Unknown)$", item);
                }
                // RAM is shown in whole megabytes; RamIsRatedInMegabytes traces the conversion
                // from kilobytes.
                Assert.Matches(@"^\d+ MB \.\.\. ", summary.ram);
                var text = Get<TextBox>(dialog, "textBox_systemInfo").Text;
                // The summary block uses CRLF line ends, while the section headers checked below
                // use a bare LF.
                Assert.StartsWith(SystemInfo.TextSeparator + "\r\nSummary\r\n", text);
                foreach (var type in new[] { "OperatingSystem", "Processor", "DisplayConfiguration", "VideoController", "SoundDevice" })
                {
                    Assert.Contains(SystemInfo.TextSeparator + "\n" + type + "\n" + SystemInfo.TextSeparator + "\n", text);
                }
                Assert.Contains("\nName : ", text);
                Assert.Contains("\nPelsWidth : ", text);
                Assert.Contains("\nOpenGL Version : ", text);
                // After a standalone check, the OpenGL context has been set up and the check
                // button is disabled.
                Assert.True(dialog.kmyInited);
                Assert.False(Get<Button>(dialog, "button_checkOpenGL").Enabled);
            }
        }

        [Fact]
        public void OnlyTheInitialCheckShowsCancelAndTheVersionArea()
        {
            System.Drawing.Rectangle initialBox;
            using (var dialog = Shown(SystemInfo.Mode.INITIAL_CHECK))
            {
                Assert.True(Get<Button>(dialog, "button_cancel").Visible);
                Assert.True(Get<RichTextBox>(dialog, "richTextBox_version").Visible);
                Assert.True(Get<Button>(dialog, "button_checkOpenGL").Visible);
                // The initial check's text box bounds are kept as the reference for the smaller
                // layouts below.
                initialBox = Get<TextBox>(dialog, "textBox_systemInfo").Bounds;
            }
            foreach (var mode in new[] { SystemInfo.Mode.STANDALONE, SystemInfo.Mode.FROM_UTILITY })
            {
                using (var dialog = Shown(mode))
                {
                    var box = Get<TextBox>(dialog, "textBox_systemInfo").Bounds;
                    Assert.False(Get<Button>(dialog, "button_cancel").Visible);
                    Assert.False(Get<RichTextBox>(dialog, "richTextBox_version").Visible);
                    // In the other modes the hidden Cancel button and OK share one location.
                    Assert.Equal(Get<Button>(dialog, "button_cancel").Location, Get<Button>(dialog, "button_ok").Location);
                    // The text box grows upward to the hidden version area's top and keeps its
                    // bottom edge, so it ends up taller.
                    Assert.Equal(Get<RichTextBox>(dialog, "richTextBox_version").Top, box.Top);
                    Assert.True(box.Top < initialBox.Top);
                    Assert.Equal(initialBox.Bottom, box.Bottom);
                    // The OpenGL check button stays visible in STANDALONE and is hidden in
                    // FROM_UTILITY.
                    Assert.Equal(mode == SystemInfo.Mode.STANDALONE, Get<Button>(dialog, "button_checkOpenGL").Visible);
                }
            }
        }

        [Fact]
        public void OkCancelAndCopyDoTheirJobs()
        {
            var dialog = Shown(SystemInfo.Mode.STANDALONE);
            Get<Button>(dialog, "button_ok").PerformClick();
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // The dialog was opened with Show rather than ShowDialog, so closing it through OK
            // disposes it.
            Assert.True(dialog.IsDisposed);

            string copied = null;
            using (dialog = new SystemInfo(SystemInfo.Mode.INITIAL_CHECK))
            {
                // Shown fires inside ShowDialog, so these clicks run in the modal loop. Cancel
                // then ends it, and ShowDialog returns Cancel.
                dialog.Shown += (sender, e) =>
                {
                    dialog.getSummary();
                    Get<Button>(dialog, "button_copyClipbord").PerformClick();
                    copied = Clipboard.GetText();
                    Get<Button>(dialog, "button_cancel").PerformClick();
                };
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                // Copy must put exactly the text box's contents on the clipboard.
                Assert.Equal(Get<TextBox>(dialog, "textBox_systemInfo").Text, copied);
            }
        }

        [Fact]
        public void ButtonsPressedWhileTheQueriesRunStillFinishTheCheck()
        {
            using (var dialog = new SystemInfo(SystemInfo.Mode.INITIAL_CHECK))
            {
                var running = false;
                dialog.Shown += (sender, e) =>
                {
                    // A null summary when the dialog first appears means the queries are still
                    // running when the buttons below are pressed.
                    running = dialog.summary == null;
                    Get<Button>(dialog, "button_checkOpenGL").PerformClick();
                    Get<Button>(dialog, "button_cancel").PerformClick();
                };
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.True(running);
                // getSummary still completes after Cancel. Because the OpenGL check never ran
                // (kmyInited stays false), the GPU is rated Not enough or Unknown.
                Assert.EndsWith(" ... Not enough or Unknown", dialog.getSummary().gpu);
                Assert.False(dialog.kmyInited);
            }
        }

        /// <summary>
        /// The defaults describe a machine rated Excellent in every field. CreateSummary rewrites
        /// the object passed to it, so the text asserted below and the returned summary both hold
        /// the rated strings.
        /// </summary>
        static SystemInfo.SpecSummary Rate(string os = "Microsoft Windows 10 Pro", string cpu = "Intel(R) Core(TM) i7-4770 CPU @ 3.40GHz",
            string ram = "16777216", string gpu = "AMD Radeon HD 7850", string openGL = "4.5.0")
        {
            var summary = new SystemInfo.SpecSummary { os = os, cpu = cpu, ram = ram, gpu = gpu, openGL = openGL };
            using (var dialog = new SystemInfo(SystemInfo.Mode.INITIAL_CHECK))
            {
                var text = dialog.CreateSummary(summary);
                Assert.Contains("\r\nOS : " + summary.os + "\r\nCPU : " + summary.cpu + "\r\nRAM : " + summary.ram + "\r\nGPU : " + summary.gpu + "\r\n", text);
            }
            return summary;
        }

        [Fact]
        public void OsIsRatedByWindowsVersionAndNotEnoughMarksTheSummary()
        {
            var excellent = Rate();
            Assert.Equal("Microsoft Windows 10 Pro ... Excellent", excellent.os);
            // Windows 10 and 11 are both Excellent. Vista is Not enough and sets notEnough.
            Assert.Equal("Microsoft Windows 11 Pro ... Excellent", Rate(os: "Microsoft Windows 11 Pro").os);
            Assert.False(excellent.notEnough);
            var old = Rate(os: "Microsoft Windows Vista Business");
            Assert.Equal("Microsoft Windows Vista Business ... Not enough", old.os);
            Assert.True(old.notEnough);
        }

        [Fact]
        public void GpuIsRatedBySeriesOnBoardCpuAndOpenGL()
        {
            Assert.Equal("AMD Radeon HD 7850 ... Excellent", Rate().gpu);
            // A named series card is rated Good even with an older AMD CPU.
            Assert.Equal("NVIDIA GeForce GT 230 ... Good", Rate(gpu: "NVIDIA GeForce GT 230", cpu: "AMD Athlon 64 X2").gpu);
            Assert.Equal("Intel(R) HD Graphics 4600 ... Good", Rate(gpu: "Intel(R) HD Graphics 4600").gpu);
            // On-board Intel graphics named with a model number and paired with the Core i7-4770
            // is Good. A bare "Intel(R) HD Graphics" paired with an AMD CPU is Not enough or
            // Unknown and sets notEnough.
            var unknown = Rate(gpu: "Intel(R) HD Graphics", cpu: "AMD Athlon 64 X2");
            Assert.Equal("Intel(R) HD Graphics ... Not enough or Unknown", unknown.gpu);
            Assert.True(unknown.notEnough);
            // An OpenGL version of 2.1, or an empty one, drops even the Excellent card to Not
            // enough or Unknown.
            Assert.Equal("AMD Radeon HD 7850 ... Not enough or Unknown", Rate(openGL: "2.1").gpu);
            Assert.Equal("AMD Radeon HD 7850 ... Not enough or Unknown", Rate(openGL: "").gpu);
        }

        [Fact]
        public void CpuIsRatedByFamilyAndGeneration()
        {
            Assert.Equal("Intel(R) Core(TM) i7-4770 CPU @ 3.40GHz ... Excellent", Rate().cpu);
            // The second-generation i5-2400 rates Good and the fourth-generation i7-4770 rates
            // Excellent. An Atom is Not enough or Unknown and sets notEnough.
            Assert.Equal("Intel(R) Core(TM) i5-2400 CPU @ 3.10GHz ... Good", Rate(cpu: "Intel(R) Core(TM) i5-2400 CPU @ 3.10GHz").cpu);
            var atom = Rate(cpu: "Intel(R) Atom(TM) CPU N270");
            Assert.Equal("Intel(R) Atom(TM) CPU N270 ... Not enough or Unknown", atom.cpu);
            Assert.True(atom.notEnough);
        }

        [Fact]
        public void RamIsRatedInMegabytes()
        {
            // The input is in kilobytes and is divided by 1024. 16777216 becomes 16384 MB
            // (Excellent), 4194304 becomes 4096 MB (Good), and 1048576 becomes 1024 MB (Not
            // enough, which sets notEnough).
            Assert.Equal("16384 MB ... Excellent", Rate().ram);
            Assert.Equal("4096 MB ... Good", Rate(ram: "4194304").ram);
            var small = Rate(ram: "1048576");
            Assert.Equal("1024 MB ... Not enough", small.ram);
            Assert.True(small.notEnough);
        }
    }
}
