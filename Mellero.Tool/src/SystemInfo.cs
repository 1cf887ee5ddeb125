/*
 * A Windows Forms dialog that collects OS, CPU, display, video and sound details through WMI,
 * reads the OpenGL version through SharpKmy, and grades the machine against fixed thresholds. On
 * Load, doCheck awaits GetSystemInfo, which runs one WMI class query at a time on a worker thread,
 * gathering property lines and filling a SpecSummary that it stores in summary. doCheck then lists
 * those lines, calls button_checkOpenGL_Click to add the OpenGL version, and puts the text from
 * CreateSummary in front before setting loaded. getSummary pumps messages until loaded is set, so
 * a caller can wait for the graded result without awaiting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.Threading.Tasks;
using SharpKmy;

namespace Mellero.Tool
{
    public partial class SystemInfo : Form
    {
        /// <summary>
        /// Only INITIAL_CHECK shows Cancel and the version area. FROM_UTILITY also hides button_checkOpenGL.
        /// </summary>
        public enum Mode
        {
            INITIAL_CHECK = 0,
            STANDALONE,
            FROM_UTILITY
        }

        /// <summary>
        /// Frames each WMI section header and the summary header, and follows each object's
        /// property block.
        /// </summary>
        public const string TextSeparator = "--------------------------------------------------";

        /// <summary>
        /// Fixed at construction and read again by button_checkOpenGL_Click to decide whether to
        /// register the window handle.
        /// </summary>
        Mode mode;

        /// <summary>
        /// Holds raw WMI values that CreateSummary later grades in place; ram holds
        /// TotalVisibleMemorySize as text in kilobytes until CreateSummary turns it into megabytes.
        /// </summary>
        public class SpecSummary
        {
            public string os;
            public string ram;
            public string cpu;
            public string gpu;
            public string cpuFamily;
            public string openGL;

            /// <summary>
            /// Set true by CreateSummary when any part grades below Good, and never reset to false
            /// there.
            /// </summary>
            public bool notEnough;
        }

        /// <summary>
        /// Null until GetSystemInfo has finished all of its queries.
        /// </summary>
        public SpecSummary summary;
        public bool kmyInited;

        public SystemInfo(Mode mode)
        {
            this.InitializeComponent();
            this.mode = mode;

            if (mode != Mode.INITIAL_CHECK)
            {
                this.button_cancel.Visible = false;
                this.button_ok.Location = this.button_cancel.Location;

                // バージョン確認ボタン付近を非表示に
                this.richTextBox_version.Visible = false;
                // Keeps the text box's bottom edge fixed while its top moves up to the version
                // area, e.g. Top 120, Height 200, version Top 20 gives a bottom of 320 and a new
                // height of 300.
                var newHeight = this.textBox_systemInfo.Height + this.textBox_systemInfo.Top - this.richTextBox_version.Top;
                this.textBox_systemInfo.Top = this.richTextBox_version.Top;
                this.textBox_systemInfo.Height = newHeight;
                this.StartPosition = FormStartPosition.CenterParent;
            }

            if (mode == Mode.FROM_UTILITY)
            {
                this.button_checkOpenGL.Visible = false;
            }

        }

        /// <summary>
        /// Polled by getSummary and set only after the graded summary has been written.
        /// </summary>
        volatile bool loaded = false;
        public async void doCheck()
        {
            if (!loaded)
            {
                this.textBox_systemInfo.Text = "";

                // Started from Load on the UI thread, so the continuation comes back through the
                // WinForms synchronization context and can update the text box.
                var infos = await GetSystemInfo();
                foreach (var s in infos)
                {
                    this.textBox_systemInfo.Text += s + System.Environment.NewLine;
                }

                // kmyEditorの初期化
                this.button_checkOpenGL_Click(null, null);

                // サマリ
                this.textBox_systemInfo.Text = CreateSummary(this.summary) + "\n" +  this.textBox_systemInfo.Text;

                // Set last so getSummary never returns a summary that has not been graded.
                loaded = true;
            }
        }

        private void SystemInfo_Load(object sender, EventArgs e)
        {
            doCheck();
        }

        /// <summary>
        /// Blocks the caller but keeps the message loop running with DoEvents, so Load and the
        /// awaited continuations in doCheck can still run and eventually set loaded.
        /// </summary>
        public SpecSummary getSummary()
        {
            while (!this.loaded)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            return this.summary;
        }

        /// <summary>
        /// スペックを評価してサマリを作成する
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        public string CreateSummary(SpecSummary summary)
        {
            // A substring match on the WMI Caption, so e.g. "Microsoft Windows 10 Pro" grades
            // Excellent.
            if(
                summary.os.IndexOf("Windows 7") >= 0 // Windows7
                || summary.os.IndexOf("Windows 8") >= 0 // Windows8
                || summary.os.IndexOf("Windows 10") >= 0 // Windows10
                || summary.os.IndexOf("Windows 11") >= 0 // Windows11
                )
            {
                summary.os += " ... Excellent";
            }
            else{
                summary.os += " ... Not enough";
                summary.notEnough = true;
            }

            // openGL is filled only by button_checkOpenGL_Click, so this must run after it, which is the
            // order doCheck keeps. It stays null when the dialog closed first, read as unknown.
            var glver = (summary.openGL ?? "").Split('.');
            int glverMaj = 99;
            if(glver.Length > 0)
            {
                int.TryParse( glver[0] , out glverMaj );
            }
            if (glverMaj < 3)
            {
                summary.gpu += " ... Not enough or Unknown";
                summary.notEnough = true;
            }
            else
            {
                // GPU names are matched by model number patterns, e.g. "NVIDIA GeForce GTX 1060"
                // matches 10.0 and "AMD Radeon R9 200 Series" matches R9, both Excellent.
                if(
                    // AMD系
                    System.Text.RegularExpressions.Regex.IsMatch(summary.gpu,@"Radeon.*?\b(5..0|6..0|7..0|8..0|R7|R9)(\b|M|D)")
                    || System.Text.RegularExpressions.Regex.IsMatch(summary.gpu,@"GeForce.*?\b(4..|5.0|6.0|7.0|TITAN|9.0|10.0)(\b|M)")
                    )
                {
                    summary.gpu += " ... Excellent";
                }
                else if(
                    System.Text.RegularExpressions.Regex.IsMatch(summary.gpu,@"Radeon.*?\b(4..0)(\b|M|D)")
                    || System.Text.RegularExpressions.Regex.IsMatch(summary.gpu,@"GeForce.*?\b(2.0|3.0)(\b|M)")
                    // onboad系
                    || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"Core.*?(i3|i5|i7).*?(4..0|5..0|6..0|3...U|4...U|5...U)")
                    || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"(Pentium|Celeron).*?(N|G|J)(2..0|3..0)")
                    || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"(Xeon.*?E3|Core.*?M.*?Y)")
                )
                {
                    summary.gpu += " ... Good";
                }
                else
                {
                    summary.gpu += " ... Not enough or Unknown";
                    summary.notEnough = true;
                }
            }

            // The GPU checks above read summary.cpu before its grade suffix is appended here, e.g.
            // "Intel(R) Core(TM) i7-6700" matches 6..0 and grades Excellent.
            if(
                System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"Core.*?(i3|i5|i7).*?(4..0|5..0|6..0)")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"(Xeon.*?(E3|E5|E7|3..0|4..0|5..0|6..0|7..0))")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"AMD.*?(A8|A10|FX)")
            )
            {
                summary.cpu += " ... Excellent";
            }
            else if(
                System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"Core.*?(i3|i5|i7).*?(..0|2..0|3..0|4..0|5..0|6..0|3...U|4...U|5...U)")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"(Pentium|Celeron).*?(N|G|J)(1..0|2..0|3..0)")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"(Xeon.*?(E3|E5|E7|3..0|4..0|5..0|6..0|7..0)|Core.*?M.*?Y)")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"Core(TM)2")
                || System.Text.RegularExpressions.Regex.IsMatch(summary.cpu,@"AMD.*?((Athlon .*?(64|II))|Phenom|A4|A6|A8|A10|FX)")
            )
            {
                summary.cpu += " ... Good";
            }
            else
            {
                summary.cpu += " ... Not enough or Unknown";
                summary.notEnough = true;
            }

            // ram must be decimal text in kilobytes, and integer division drops the remainder,
            // e.g. 16669388 / 1024 = 16278 MB, which is Excellent.
            var ramInt = int.Parse(summary.ram)/1024;
            summary.ram = ramInt + " MB";
            // Limits sit a little below 8192 and 2048 MB, so visible memory slightly short of 8 GB
            // or 2 GB still reaches that tier; 4100000 KB gives 4003 MB, graded Good.
            if(ramInt > 7900)
            {
                summary.ram += " ... Excellent";
            }
            else if(ramInt > 1900)
            {
                summary.ram += " ... Good";
            }
            else
            {
                summary.ram += " ... Not enough";
                summary.notEnough = true;
            }

            // Uses CRLF line ends, while doCheck joins this text to the list with a single "\n".
            var ret = TextSeparator + "\r\nSummary\r\n" + TextSeparator + "\r\n";
            ret += "OS : " + summary.os + "\r\n";
            ret += "CPU : " + summary.cpu + "\r\n";
            ret += "RAM : " + summary.ram + "\r\n";
            ret += "GPU : " + summary.gpu + "\r\n\r\n";

            return ret;
        }

        /// <summary>
        /// スペックを取得する
        /// </summary>
        /// <returns></returns>
        public async Task< IEnumerable<string> > GetSystemInfo()
        {
            // Order matters: types[0], types[1] and types[3] pick which properties fill the
            // summary, and each name is prefixed with Win32_ to form the WMI class.
            var types = new string[]
            {
                "OperatingSystem",
                "Processor",
                "DisplayConfiguration",
                "VideoController",
                "SoundDevice",
            };
            // infos and result are shared with each worker lambda, but each task is awaited before
            // the next starts, so only one writes at a time.
            var infos = new List<string>();
            var result = new SpecSummary();

            foreach( var type in types )
            {
                Action task = () =>
                {
                    var managementClass = new ManagementClass(string.Format("Win32_{0}", type));
                    if( managementClass != null )
                    {
                        var instances = managementClass.GetInstances();

                        var counter = 0;
                        foreach (ManagementObject o in instances)
                        {
                            // Numbers objects only when a class has several, e.g. two video
                            // controllers give "#0" and "#1" before their property blocks.
                            if( instances.Count > 1 )
                            {
                                infos.Add(string.Format("#{0}", counter));
                                ++counter;
                            }

                            foreach (PropertyData p in o.Properties)
                            {
                                infos.Add( string.Format("{0} : {1}" , p.Name , p.Value ) );

                                // summary用
                                if( type == types[0] && p.Name == "Caption" )
                                {
                                    result.os = p.Value.ToString();
                                }
                                else if( type == types[0] && p.Name == "TotalVisibleMemorySize" )
                                {
                                    result.ram = p.Value.ToString();
                                }
                                else if( type == types[1] && p.Name == "Name" )
                                {
                                    result.cpu = p.Value.ToString();
                                }
                                else if( type == types[1] && p.Name == "Description" )
                                {
                                    result.cpuFamily = p.Value.ToString();
                                }
                                else if( type == types[3] && p.Name == "Caption" )
                                {
                                    var val = p.Value.ToString();
                                    // The first caption is kept unless a later one names Radeon or
                                    // GeForce, so a discrete card listed after integrated graphics
                                    // wins.
                                    if( string.IsNullOrEmpty(result.gpu) || val.IndexOf("Radeon")>=0 || val.IndexOf("GeForce")>=0 )
                                    {
                                        result.gpu = val;
                                    }
                                }
                            }
                            infos.Add(TextSeparator);
                            infos.Add("");
                        }
                    } 
                };
                // Header lines are added before the task runs, so each section's header comes
                // before its properties.
                infos.Add(TextSeparator);
                infos.Add(type);
                infos.Add(TextSeparator);
                await Task.Run( task );
            }

            // Stored only after all five queries, which is the non-null summary that
            // button_checkOpenGL_Click waits for.
            this.summary = result;
            return infos;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Clipboard.SetText throws on an empty string, hence the length check.
        /// </summary>
        private void button_copyClipbord_Click(object sender, EventArgs e)
        {
            if (this.textBox_systemInfo.Text.Length > 0)
            {
                Clipboard.SetText(this.textBox_systemInfo.Text);
            }
        }

        private unsafe void button_checkOpenGL_Click(object sender, EventArgs e)
        {
            // Once a dialog result is set, the form is closing and the OpenGL query is skipped.
            // Until the queries have made the summary, doCheck runs this itself when they finish.
            if (this.DialogResult != DialogResult.None || this.summary == null)
            {
                return;
            }

            if (this.mode != Mode.FROM_UTILITY)
            {
                // ウィンドウを非表示にするのでYukarKomoreditorに登録しておく
                SharpKmy.Entry.addSubWindowContext(this.Handle);
            }

            // The version text is then graded by CreateSummary, which doCheck calls after this
            // method.
            this.summary.openGL = new string( SharpKmy.Entry.getOpenGLVersion() );
            this.textBox_systemInfo.Text += "\nOpenGL Version : "+this.summary.openGL;

            this.kmyInited = true;
            // Disabled so the OpenGL query runs only once, whether doCheck or the user triggered
            // it.
            this.button_checkOpenGL.Enabled = false;
        }

        private void richTextBox_version_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Opens the clicked link text with the shell's default handler.
            System.Diagnostics.Process.Start(e.LinkText);
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // When shown with ShowDialog, setting DialogResult alone closes the form, so there is
            // no Close call here.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
