/*
 * Drives the alignment window through xdotool and checks screenshots and the written [Result]. It
 * covers the red image's size and place and the text item's offset inside it. It also covers ruler
 * ticks meeting the image, margin bounds, zoom limits with scrolling, Cancel, refused TextInfo
 * files, and a test print rendered from its PDF. Screen sizes are expected as ProgramRun.Unit
 * pixels per tenth of a millimetre times the zoom, within AssertNear's tolerance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace PrintJustification.Tests
{
    /// <summary>
    /// The alignment window that StartUp=1 opens, worked as a user works it. The print
    /// image is solid red, 400 x 200 tenths of a millimetre, at margins top 100 and left 200.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// The window title comes from Name, which is how Window finds it. Tray 2 and A5 are used
        /// by the test print.
        /// </summary>
        private const string ini = "[Application]\nStartUp=1\nWidth=800\nHeight=600\nName=PJ Window\n" +
            "[Setting]\nSourceName=Tray 2\nPaperName=A5\nMarginTop=100\nMarginLeft=200\n" +
            "[PrintImage]\nFilePath=image.png\nWidth=400\nHeight=200\n";
        /// <summary>
        /// Optional: without this section, the window shows the image alone.
        /// </summary>
        private const string textInfo = "[TextInfo]\nDeviceFontFace=DejaVu Sans\nDeviceFontHeight=60\nFilePath=items.bin\n";

        // The zoom buttons come first in the tool bar, 32 x 28 pixels with a 3-pixel margin.
        private const int zoomInX = 19, zoomOutX = 57, zoomY = 17;

        private static string Open(ProgramRun run, string extra = "")
        {
            run.WriteRedImage("image.png");
            // one device-font item, five characters, 100 right and 50 down from the margin point
            run.WriteFile("items.bin", ProgramRun.TextInfo(1, 0, 100, 50, 5));
            run.Start(ini + extra);
            return run.Window("PJ Window");
        }

        private static bool Dark(Color c)
        {
            // Red never counts as dark, so only the black text matches inside the image.
            return c.R < 100 && c.G < 100 && c.B < 100;
        }

        /// <summary>The top-left of the dark pixels (the text items) inside the red image.</summary>
        private static Point TextOrigin(Bitmap bitmap, Rectangle red)
        {
            // Offsets are measured from the image's top-left. With no dark pixel, the result is
            // huge values that fail the callers' ranges.
            int left = int.MaxValue, top = int.MaxValue;
            for (int y = red.Top; y < red.Bottom; y++)
            {
                for (int x = red.Left; x < red.Right; x++)
                {
                    if (Dark(bitmap.GetPixel(x, y)))
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                    }
                }
            }
            return new Point(left - red.Left, top - red.Top);
        }

        /// <summary>Positions of the horizontal ruler's tick marks, read just above the page area.</summary>
        private static List<int> HorizontalTicks(Bitmap bitmap, int pageTop)
        {
            // A column counts when any of the six rows just above the page area's top edge is
            // dark; these rows lie within the 24-pixel ruler row.
            return Enumerable.Range(0, bitmap.Width)
                .Where(x => Enumerable.Range(pageTop - 6, 6).Any(y => Dark(bitmap.GetPixel(x, y)))).ToList();
        }

        /// <summary>Positions of the vertical ruler's tick marks, read just left of the page area.</summary>
        private static List<int> VerticalTicks(Bitmap bitmap, int pageLeft)
        {
            return Enumerable.Range(0, bitmap.Height)
                .Where(y => Enumerable.Range(pageLeft - 6, 6).Any(x => Dark(bitmap.GetPixel(x, y)))).ToList();
        }

        /// <summary>Within 2 pixels and 1.5 %, as a stretched image's edges blend into the page.</summary>
        private static void AssertNear(double expected, double actual)
        {
            // For 151.2 expected pixels, the allowed gap is 2 + 2.27, about 4.3.
            Assert.True(Math.Abs(expected - actual) <= 2 + expected * 0.015, $"expected {expected}, got {actual}");
        }

        private static void SetMargin(ProgramRun run, string shownValue, string value)
        {
            // The up-down's window is found by the number it shows. End and four BackSpaces clear
            // up to four digits, and the digits go in as separate keys. Tab then moves focus so
            // the typed value is taken.
            string upDown = run.Window(shownValue);
            run.Click(upDown, 10, 8);
            run.Keys(upDown, "End", "BackSpace", "BackSpace", "BackSpace", "BackSpace", string.Join(" ", value.ToCharArray()), "Tab");
        }

        [Fact]
        public void WindowShowsPageImageItemsAndRulers()
        {
            using (ProgramRun run = new ProgramRun())
            {
                string window = Open(run, textInfo);
                using (Bitmap shot = run.Capture(window))
                {
                    // Without a window manager, Mono leaves out the frame it expects one to draw.
                    Assert.InRange(shot.Width, 800 - 16, 800);
                    Assert.InRange(shot.Height, 600 - 40, 600);

                    Rectangle red = ProgramRun.RedBounds(shot);
                    // At scale 1, the 400 x 200 tenths image is about 151 x 76 pixels.
                    AssertNear(400 * ProgramRun.Unit, red.Width);
                    AssertNear(200 * ProgramRun.Unit, red.Height);

                    Point text = TextOrigin(shot, red);
                    // The item sits 100 and 50 tenths from the margin point, about 37.8 and 18.9
                    // pixels. The allowance to the right and below covers the space DrawString
                    // leaves before the first dark glyph pixel.
                    Assert.InRange(text.X, 100 * ProgramRun.Unit - 1, 100 * ProgramRun.Unit + 6);
                    Assert.InRange(text.Y, 50 * ProgramRun.Unit - 1, 50 * ProgramRun.Unit + 15);

                    // Ticks fall every 5 mm from the page's origin, and the margins are whole ticks,
                    // so a tick of each ruler meets the image's edge.
                    int pageTop = (int)Math.Round(red.Top - 100 * ProgramRun.Unit);
                    int pageLeft = (int)Math.Round(red.Left - 200 * ProgramRun.Unit);
                    List<int> ticks = HorizontalTicks(shot, pageTop);
                    Assert.Contains(ticks, x => Math.Abs(x - red.Left) <= 2);
                    // The next tick to the right, 50 tenths (5 mm) on, about 18.9 pixels further.
                    Assert.Contains(ticks, x => Math.Abs(x - (red.Left + 50 * ProgramRun.Unit)) <= 2);
                    Assert.Contains(VerticalTicks(shot, pageLeft), y => Math.Abs(y - red.Top) <= 2);
                }
                // Escape presses the form's CancelButton and ends the run.
                run.Keys(window, "Escape");
            }
        }

        [Fact]
        public void MarginsMoveTheImageWithinTheirBounds()
        {
            using (ProgramRun run = new ProgramRun())
            {
                string window = Open(run);
                Rectangle before;
                using (Bitmap shot = run.Capture(window))
                    before = ProgramRun.RedBounds(shot);

                // Top goes from 100 to 300, a move of 200 tenths.
                SetMargin(run, "100", "300");
                // 9999 is past MaxMarginLeft (452 when the INI does not set it)
                SetMargin(run, "200", "9999");
                using (Bitmap shot = run.Capture(window))
                {
                    Rectangle after = ProgramRun.RedBounds(shot);
                    AssertNear(before.Top + 200 * ProgramRun.Unit, after.Top);
                    // Left can only reach 452, so the image moves 252 tenths, about 95 pixels.
                    AssertNear(before.Left + 252 * ProgramRun.Unit, after.Left);
                }

                run.Click(run.Window("OK"), 10, 8);
                var result = run.Result();
                Assert.Equal("0", result["ResultCode"]);
                Assert.Equal(ProgramRun.Text("ResultSuccess"), result["Message"]);
                Assert.Equal("300", result["MarginTop"]);
                Assert.Equal("452", result["MarginLeft"]);
            }
        }

        [Fact]
        public void ZoomRedrawsAtScaleBetweenLimitsAndRulersFollowScroll()
        {
            using (ProgramRun run = new ProgramRun())
            {
                string window = Open(run);
                // Four quarter steps from 100 % reach 200 %.
                run.Click(window, zoomInX, zoomY, 4);
                using (Bitmap shot = run.Capture(window))
                {
                    Rectangle red = ProgramRun.RedBounds(shot);
                    AssertNear(400 * 2 * ProgramRun.Unit, red.Width);
                    AssertNear(200 * 2 * ProgramRun.Unit, red.Height);
                    // At 200 %, the page top lies 100 x 2 x Unit, about 76 pixels, above the
                    // image.
                    List<int> ticks = HorizontalTicks(shot, (int)Math.Round(red.Top - 100 * 2 * ProgramRun.Unit));
                    Assert.Contains(ticks, x => Math.Abs(x - (red.Left + 50 * 2 * ProgramRun.Unit)) <= 2);
                }

                // 400 % is the limit; the image now runs past the page area, which scrolls.
                run.Click(window, zoomInX, zoomY, 10);
                // Eight of the ten clicks above reach 400 %; the rest fall on the disabled button.
                Rectangle big;
                using (Bitmap shot = run.Capture(window))
                {
                    big = ProgramRun.RedBounds(shot);
                    AssertNear(200 * 4 * ProgramRun.Unit, big.Height);
                    // Four clicks near the window's bottom-right corner, by the page area's scroll
                    // bars, are expected to scroll it right. The check below sees this as the
                    // image moving left.
                    run.Click(window, shot.Width - 8, shot.Height - 8, 4);
                }
                using (Bitmap shot = run.Capture(window))
                {
                    Rectangle scrolled = ProgramRun.RedBounds(shot);
                    Assert.True(scrolled.Left < big.Left, "the page area did not scroll");
                    List<int> ticks = HorizontalTicks(shot, (int)Math.Round(scrolled.Top - 100 * 4 * ProgramRun.Unit));
                    // The ruler must follow the scroll, so a tick still meets the image's moved
                    // left edge.
                    Assert.Contains(ticks, x => Math.Abs(x - scrolled.Left) <= 2);
                }

                // 25 % is the other limit.
                run.Click(window, zoomOutX, zoomY, 20);
                // Fifteen of the twenty clicks above take 400 % down to 25 %.
                using (Bitmap shot = run.Capture(window))
                {
                    Rectangle red = ProgramRun.RedBounds(shot);
                    AssertNear(400 * 0.25 * ProgramRun.Unit, red.Width);
                }
                run.Keys(window, "Escape");
            }
        }

        [Fact]
        public void CancelWritesNoMargins()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.Keys(Open(run), "Escape");
                var result = run.Result();

                // 1 marks Cancel.
                Assert.Equal("1", result["ResultCode"]);
                Assert.Equal(ProgramRun.Text("ResultCancel"), result["Message"]);
                Assert.False(result.ContainsKey("MarginTop"));
                Assert.False(result.ContainsKey("MarginLeft"));
            }
        }

        /// <summary>
        /// One file declares two items but holds only one; the other has an item of type 2, which
        /// the program refuses.
        /// </summary>
        [Theory]
        [InlineData(2u, new[] { 0, 100, 50, 5 })]
        [InlineData(1u, new[] { 2, 100, 50, 5 })]
        public void RejectedTextInfoFileEndsWithError(uint count, int[] fields)
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.WriteRedImage("image.png");
                run.WriteFile("items.bin", ProgramRun.TextInfo(count, fields));
                var result = run.Start(ini + textInfo).Result();

                Assert.Equal("2", result["ResultCode"]);
                Assert.Equal(ProgramRun.Text("ResultErrorTextInfoFileFormat"), result["Message"]);
            }
        }

        [Fact]
        public void TestPrintUsesPaperAndMargins()
        {
            // The printer in the test environment writes each job as a PDF into ~/PDF. The start
            // time tells the new file apart from older ones.
            string pdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(pdfFolder);
            DateTime start = DateTime.UtcNow;
            using (ProgramRun run = new ProgramRun())
            {
                string window = Open(run, textInfo);
                SetMargin(run, "100", "300");
                // Alt+P is the print button's access key, from the &P in its text.
                run.Keys(window, "alt+p");

                string pdf = null;
                for (int i = 0; i < 120 && pdf == null; i++)
                {
                    Thread.Sleep(500);
                    pdf = Directory.GetFiles(pdfFolder, "*.pdf").FirstOrDefault(file => File.GetLastWriteTimeUtc(file) > start);
                }
                Assert.NotNull(pdf);
                // A moment more, so the PDF is fully written before it is read.
                Thread.Sleep(1000);
                run.Keys(window, "Escape");

                // A5 is 148 x 210 mm, 420 x 595 points.
                string png = Path.Combine(run.Folder, "page");
                Process.Start(new ProcessStartInfo("pdftoppm", $"-r 127 -png -singlefile \"{pdf}\" \"{png}\"") { UseShellExecute = false }).WaitForExit();
                using (Bitmap page = new Bitmap(png + ".png"))
                {
                    // 1480 x 2100 tenths make 740 x 1050 dots.
                    AssertNear(1480 / 2, page.Width);
                    AssertNear(2100 / 2, page.Height);

                    // 127 dots to the inch is half a dot to the tenth of a millimetre.
                    Rectangle red = ProgramRun.RedBounds(page);
                    // Positions count from the paper's corner, since Document_PrintPage takes off
                    // the hard margins. Left 200 and top 300 tenths give 100 and 150 dots, and the
                    // 400 x 200 image gives 200 x 100.
                    AssertNear(100, red.Left);
                    AssertNear(150, red.Top);
                    AssertNear(200, red.Width);
                    AssertNear(100, red.Height);
                    Point text = TextOrigin(page, red);
                    // The item's 100 and 50 tenths give 50 and 25 dots.
                    Assert.InRange(text.X, 50 - 1, 50 + 8);
                    Assert.InRange(text.Y, 25 - 1, 25 + 20);
                }
            }
        }
    }
}
