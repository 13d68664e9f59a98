/*
 * Checks TextInformation and Display in the test process, without starting the program.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace PrintJustification.Tests
{
    /// <summary>Rules that the window's jobs rest on and that the window's tests cannot see.</summary>
    public class RuleTests
    {
        [Fact]
        public void TextItemsShowStarsPerLengthAndTenBars()
        {
            string path = Path.GetTempFileName();
            // Item one is type 0, left 10, top 20, length 3, giving three stars. Item two is type
            // 1, left -5, top 7, length 4, giving ten bars whatever its length.
            File.WriteAllBytes(path, ProgramRun.TextInfo(2, 0, 10, 20, 3, 1, -5, 7, 4));
            TextInformation textInformation = TextInformation.Load(path);
            File.Delete(path);

            Assert.Equal(new[] { "***", "||||||||||" }, textInformation.Items.Select(item => item.Text));
            Assert.Equal(new[] { 10, -5 }, textInformation.Items.Select(item => item.Left));
            Assert.Equal(new[] { 20, 7 }, textInformation.Items.Select(item => item.Top));
        }

        [Fact]
        public void ZoomReportsItsLimitsForTheButtons()
        {
            // From 100 %: twelve quarter steps up to 400 %, fifteen down to 25 %.
            Assert.Equal(Enumerable.Repeat(true, 11).Concat(new[] { false, false }), Enumerable.Range(0, 13).Select(i => Display.ZoomIn()));
            Assert.Equal(Enumerable.Repeat(true, 14).Concat(new[] { false }), Enumerable.Range(0, 15).Select(i => Display.ZoomOut()));
            // Display keeps its scale between calls, so this test relies on starting at 100 %.
            Assert.Equal(0.25f, Display.Scaling);
        }
    }
}
