/*
 * Each ProgramRun owns a fresh temp folder. It writes the INI and input files there, starts the
 * program under mono with the INI path, and afterwards reads back the [Result] section. Window,
 * Click, Keys and Capture drive and screenshot the running program through xdotool and the screen,
 * with fixed pauses to let it redraw. RedBounds then finds the red print image in a capture. Start
 * or StartWith must be called before WaitExit, Result, Window or Click. Dispose kills a program
 * that is still running and deletes the folder. Tests run one at a time because they share the
 * display and the mouse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrintJustification.Tests
{
    /// <summary>
    /// Runs PrintJustification.exe as the calling program does, "mono PrintJustification.exe /ini
    /// file", in a folder of its own, and works its windows with xdotool on the X display that the
    /// tests run under.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        /// <summary>Pixels per tenth of a millimetre at scale 1 on a 96 DPI display.</summary>
        public const float Unit = 96f / 254f;

        /// <summary>
        /// Unique per instance, so runs do not see each other's files.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "pj-" + Guid.NewGuid().ToString("N"));
        public string IniPath => Path.Combine(Folder, "order.ini");
        private Process process;

        public ProgramRun()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>The text of one of the program's string resources.</summary>
        public static string Text(string name)
        {
            // Read from the program's own assembly, so tests compare against the exact messages it
            // writes.
            return new System.Resources.ResourceManager("PrintJustification.Properties.Resources", typeof(Settings).Assembly).GetString(name);
        }

        public void WriteFile(string name, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(Folder, name), data);
        }

        /// <summary>A solid red PNG, so that the print image can be found on screen.</summary>
        public void WriteRedImage(string name)
        {
            // It is stretched to the INI Width and Height on screen and paper, which blurs its
            // edges; RedBounds allows for that.
            using (Bitmap image = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(Color.Red);
                image.Save(Path.Combine(Folder, name), ImageFormat.Png);
            }
        }

        /// <summary>A TextInfo file: a count, then type, left, top and length for each item.</summary>
        public static byte[] TextInfo(uint count, params int[] fields)
        {
            // Each value is a 4-byte little-endian integer, and fields are not checked against
            // count, so tests can write files the program must refuse. Example: TextInfo(1, 0,
            // 100, 50, 5) gives 20 bytes.
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(count);
                foreach (int field in fields)
                    writer.Write(field);
                return stream.ToArray();
            }
        }

        public ProgramRun Start(string ini)
        {
            // UTF-8 without a byte-order mark, so the file starts with the first section header.
            File.WriteAllText(IniPath, ini, new UTF8Encoding(false));
            return StartWith("/ini \"" + IniPath + "\"");
        }

        public ProgramRun StartWith(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintJustification.exe");
            // Standard error is redirected so WaitExit can look for exception text. The working
            // directory is the INI's own folder, so the tests' relative file names resolve there.
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = Folder,
                RedirectStandardError = true,
            });
            return this;
        }

        public void WaitExit()
        {
            Assert.True(process.WaitForExit(60000), "the program did not end");
            // An exception reported on standard error fails the test even when the result looks
            // right.
            Assert.DoesNotContain("Exception", process.StandardError.ReadToEnd());
        }

        /// <summary>Ends the run and reads the keys of the INI's [Result] section.</summary>
        public Dictionary<string, string> Result()
        {
            // The program writes [Result] as it ends, so the file is read only after exit.
            WaitExit();
            Dictionary<string, string> result = new Dictionary<string, string>();
            bool inResult = false;
            foreach (string line in File.ReadAllLines(IniPath))
            {
                // A header line switches sections. A repeated key keeps its last value, and a
                // value may itself contain '='.
                if (line.StartsWith("["))
                    inResult = line.Trim() == "[Result]";
                else if (inResult && line.Contains("="))
                    result[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return result;
        }

        public static string Xdo(params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process xdo = Process.Start(info))
            {
                string output = xdo.StandardOutput.ReadToEnd();
                xdo.WaitForExit();
                return output;
            }
        }

        /// <summary>Waits for the X window titled name; Mono also names a control's window by its text.</summary>
        public string Window(string name)
        {
            for (int i = 0; i < 120; i++)
            {
                // Anchored, so a window showing 100 does not also match 1000. The name is used as
                // a pattern as it stands.
                string found = Xdo("search", "--name", "\"^" + name + "$\"").Trim();
                if (found != "")
                {
                    // The pause lets the found window finish drawing before it is clicked or
                    // captured. The first of several matches is used.
                    Thread.Sleep(1000);
                    return found.Split('\n')[0];
                }
                Assert.False(process.HasExited, "the program ended before showing " + name);
                Thread.Sleep(500);
            }
            throw new TimeoutException("no window " + name);
        }

        public void Click(string window, int x, int y, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Xdo("mousemove", "--window", window, x.ToString(), y.ToString(), "click", "1");
                Thread.Sleep(150);
            }
            Thread.Sleep(700);
        }

        public void Keys(string window, params string[] keys)
        {
            // --sync waits until the window has focus, so the keys go to it.
            Xdo("windowfocus", "--sync", window);
            // Keys are joined by spaces, so one argument may hold several keys, as SetMargin's
            // digits do.
            Xdo("key", string.Join(" ", keys));
            Thread.Sleep(700);
        }

        public Bitmap Capture(string window)
        {
            Dictionary<string, int> geometry = new Dictionary<string, int>();
            // getwindowgeometry --shell prints KEY=value lines, among them X, Y, WIDTH and HEIGHT.
            foreach (string line in Xdo("getwindowgeometry", "--shell", window).Split('\n'))
            {
                if (line.Contains("="))
                    geometry[line.Substring(0, line.IndexOf('='))] = int.Parse(line.Substring(line.IndexOf('=') + 1));
            }
            Bitmap bitmap = new Bitmap(geometry["WIDTH"], geometry["HEIGHT"]);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(geometry["X"], geometry["Y"], 0, 0, bitmap.Size);
            return bitmap;
        }

        /// <summary>The bounding box of the red (the print image), to where its stretched edges are half blended.</summary>
        public static Rectangle RedBounds(Bitmap bitmap)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    // Pure red passes. A pixel blended with the white page passes until green and
                    // blue reach 128, about half way.
                    if (c.R > 200 && c.G < 128 && c.B < 128)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            // Empty when no red is found. Right and bottom get one added because FromLTRB's far
            // edges are exclusive.
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        public void Dispose()
        {
            // A run left open by a failed assertion is killed before its folder is deleted.
            if (process != null && process.HasExited == false)
                process.Kill();
            Directory.Delete(Folder, true);
        }
    }
}
