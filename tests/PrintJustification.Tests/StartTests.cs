/*
 * Runs the program on INIs that hold a fault or ask for a message box, and checks what [Result]
 * then holds. Messages are compared with the program's own resource texts.
 */
using System.IO;
using Xunit;

namespace PrintJustification.Tests
{
    /// <summary>INI errors and the message box, run as the calling program runs them.</summary>
    public class StartTests
    {
        /// <summary>
        /// A StartUp=1 order that passes the source, paper and left-margin checks; each case
        /// appends MarginTop and later sections.
        /// </summary>
        private const string window = "[Application]\nStartUp=1\n[Setting]\nSourceName=Tray 1\nPaperName=A4\nMarginLeft=0\n";

        /// <summary>
        /// MarginTop -128 is refused, while -127 passes on to the image check. MinMarginLeft=10
        /// puts MarginLeft 0 below its bound.
        /// </summary>
        [Theory]
        [InlineData("[Application]\nWidth=300\n", "ResultErrorIniApplicationStartUp")]
        [InlineData("[Application]\nStartUp=7\n", "ResultErrorIniApplicationStartUp")]
        [InlineData("[Application]\nStartUp=2\n[Message]\nCaption=c\n", "ResultErrorIniMessageText")]
        [InlineData("[Application]\nStartUp=2\n[Message]\nText=t\nCaption=\n", "ResultErrorIniMessageCaption")]
        [InlineData("[Application]\nStartUp=1\n[Setting]\nPaperName=A4\n", "ResultErrorIniSettingSourceName")]
        [InlineData(window + "MarginTop=-128\n", "ResultErrorIniSettingMarginTop")]
        [InlineData(window + "MarginTop=-127\n[PrintImage]\nFilePath=none.png\n", "ResultErrorIniPrintImageFilePath")]
        [InlineData(window + "MarginTop=0\nMinMarginLeft=10\n", "ResultErrorIniSettingMarginLeft")]
        public void IniErrorEndsWithItsMessage(string ini, string message)
        {
            using (ProgramRun run = new ProgramRun())
            {
                // The stale key shows that [Result] is rewritten rather than merged.
                var result = run.Start("[Result]\nStale=1\n" + ini).Result();

                // 2 marks an error; the window tests show 0 for OK and 1 for Cancel.
                Assert.Equal("2", result["ResultCode"]);
                Assert.Equal(ProgramRun.Text(message), result["Message"]);
                Assert.False(result.ContainsKey("Stale"));
            }
        }

        [Fact]
        public void TextInfoSectionNeedsItsFile()
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.WriteRedImage("image.png");
                // The section names a file that does not exist, which has its own error rather
                // than the format error.
                var result = run.Start(window + "MarginTop=0\n[PrintImage]\nFilePath=image.png\nWidth=100\nHeight=100\n[TextInfo]\nFilePath=none.bin\n").Result();

                Assert.Equal(ProgramRun.Text("ResultErrorIniTextInfoFilePath"), result["Message"]);
            }
        }

        /// <summary>
        /// Without /ini and an existing file, nothing is written, not even an INI, so the folder
        /// stays empty.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("/ini missing.ini")]
        [InlineData("/INI")]
        public void NoIniWritesNothing(string arguments)
        {
            using (ProgramRun run = new ProgramRun())
            {
                run.StartWith(arguments).WaitExit();

                Assert.Empty(Directory.GetFiles(run.Folder));
            }
        }

        [Fact]
        public void MessageBoxAnswerIsWritten()
        {
            using (ProgramRun run = new ProgramRun())
            {
                // 0x24: Yes and No buttons, question icon. Tab moves from Yes to No.
                run.Start("[Application]\nStartUp=2\n[Message]\nText=Print now?\nCaption=PJ Question\nType=36\n");
                run.Keys(run.Window("PJ Question"), "Tab", "Return");
                var result = run.Result();

                Assert.Equal("0", result["ResultCode"]);
                Assert.Equal(ProgramRun.Text("ResultSuccess"), result["Message"]);
                // 7 is DialogResult.No.
                Assert.Equal("7", result["MessageBoxResult"]);
            }
        }
    }
}
