/*
 * Runs the patch example under mono as a child process against fresh folders, then checks the
 * files it left. MakeApp builds a data folder and an app folder side by side, and each test lays
 * out a patch folder inside app. RunExample then starts the example with the given argument text
 * and turns its exit status into a string. A test that asserts "" on that result fails with the
 * child's error output shown. The tests cover copying, the runs that must write nothing, and a
 * patch entry that points outside the data folder.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class LoaderTests
    {
        // GetEntryAssembly() is null inside the test runner, so the example runs as its own
        // process from a folder of its own, with the patch folder beside it.
        static string MakeApp(out string data)
        {
            // GetRandomFileName gives each call its own root, so tests never share folders. Data
            // sits beside app, not inside it, so copying into data cannot reach the patch folder.
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
            var app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            foreach (var file in new[] { "SgbPatchOverlay.Example.exe", "SgbPatchOverlay.dll" })
            {
                // The example and its library must already sit in the test's output folder;
                // File.Copy throws if either is absent.
                File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, file));
            }
            return app;
        }

        // Returns what a failed run printed on its error stream, and "" for a run that ends without error.
        static string RunExample(string app, string arguments, bool windowsPaths = false)
        {
            // Only the exe path is quoted, so a temp path with spaces stays one argument. The
            // arguments are passed on unchanged, so callers quote the data path themselves, and ""
            // means no argument at all.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "SgbPatchOverlay.Example.exe") + "\" " + arguments) { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = app };
            if (windowsPaths)
            {
                // Mono then reads a backslash in a path as a separator, as Windows does.
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
            }
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A zero exit gives "" whatever the error stream held. A nonzero exit gives the
                // error stream, where mono prints an unhandled exception with its type name.
                return process.ExitCode == 0 ? "" : error;
            }
        }

        [Fact]
        public void ApplyCopiesThePatchIntoTheDataFolder()
        {
            string data;
            var app = MakeApp(out data);
            Directory.CreateDirectory(Path.Combine(app, "patch", "sub"));
            File.WriteAllText(Path.Combine(app, "patch", "a.txt"), "a");
            File.WriteAllText(Path.Combine(app, "patch", "sub", "b.txt"), "b");
            // c.txt exists in both folders, so this checks that the patch's "new" overwrites the
            // data's "old".
            File.WriteAllText(Path.Combine(app, "patch", "c.txt"), "new");
            File.WriteAllText(Path.Combine(data, "c.txt"), "old");
            File.WriteAllText(Path.Combine(data, "kept.txt"), "kept");

            Assert.Equal("", RunExample(app, "\"" + data + "\""));

            Assert.Equal("a", File.ReadAllText(Path.Combine(data, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(data, "sub", "b.txt")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(data, "c.txt")));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(data, "kept.txt")));
            // Four files: a.txt, sub/b.txt, c.txt and kept.txt. This shows that nothing extra was
            // written and that a file only in data survives.
            Assert.Equal(4, Directory.GetFiles(data, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void NoArgumentOrNoPatchFolderWritesNothing()
        {
            string data;
            var app = MakeApp(out data);

            // No patch folder exists beside the exe yet, so a valid data path must leave data
            // empty.
            Assert.Equal("", RunExample(app, "\"" + data + "\""));
            Assert.Empty(Directory.GetFileSystemEntries(data));

            Directory.CreateDirectory(Path.Combine(app, "patch"));
            File.WriteAllText(Path.Combine(app, "patch", "a.txt"), "a");
            // Runs with no argument and then with an empty quoted argument; both must exit
            // cleanly.
            Assert.Equal("", RunExample(app, ""));
            Assert.Equal("", RunExample(app, "\"\""));
            // The three entries are the two copied binaries and patch. An empty path, resolved
            // against the working directory (app), must not have copied a.txt there.
            Assert.Equal(3, Directory.GetFileSystemEntries(app).Length);
            Assert.Empty(Directory.GetFileSystemEntries(data));
        }

        [Fact]
        public void APatchPathOutsideTheDataFolderThrowsBeforeWriting()
        {
            string data;
            var app = MakeApp(out data);
            Directory.CreateDirectory(Path.Combine(app, "patch"));
            // On Linux a backslash is an ordinary file-name character, so this creates one file
            // literally named "..\outside.txt" inside patch. With MONO_IOMAP the example reads
            // that name as a step up out of data.
            File.WriteAllText(Path.Combine(app, "patch", "..\\outside.txt"), "x");

            Assert.Contains("InvalidDataException", RunExample(app, "\"" + data + "\"", true));
            Assert.Empty(Directory.GetFileSystemEntries(data));
            // Data's parent is root, so this also checks that no file was written beside the data
            // folder.
            Assert.False(File.Exists(Path.Combine(data, "..", "outside.txt")));
        }
    }
}
