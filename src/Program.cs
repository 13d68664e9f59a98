using System;
using System.Windows.Forms;

namespace PrintJustification
{
    /// <summary>
    /// Started by the calling program as "PrintJustification.exe /ini &lt;file&gt;": carries out the
    /// order in the INI file and writes the outcome back into its [Result] section.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            try
            {
                try
                {
                    Settings.Load();
                }
                catch (Exception ex)
                {
                    Settings.SetResult(Settings.Result.Error, ex.Message);
                }
                if (Settings.IsError())
                    return;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (Settings.ApplicationStartUp == Settings.StartUp.MessageBox)
                {
                    Settings.SetMessageBoxResult(MessageBox.Show(Settings.MessageText, Settings.MessageCaption, Settings.MessageButton, Settings.MessageIcon));
                    Settings.SetResult(Settings.Result.Success, Properties.Resources.ResultSuccess);
                }
                else
                {
                    // No [TextInfo] section leaves the path empty, and so no items.
                    TextInformation textInformation = new TextInformation();
                    if (Settings.TextInfoFilePath != "")
                        textInformation = TextInformation.Load(Settings.TextInfoFilePath);

                    if (textInformation == null)
                        Settings.SetResult(Settings.Result.Error, Properties.Resources.ResultErrorTextInfoFileFormat);
                    else
                        Application.Run(new MainForm(textInformation));
                }
            }
            finally
            {
                Settings.WriteResult();
            }
        }
    }
}
