/*
 * Shows the print image and its text items at adjustable margins and zoom, and can send a test
 * print. The constructor loads the image, builds the controls, passes the INI margins to the
 * shared Display state and lays out the page. Each margin or zoom change writes into Display and
 * then calls UpdatePage. UpdatePage moves the PictureBox and, through UpdateMeasure, passes the
 * scroll position on to the rulers. DrawPrintContent paints both the screen preview in pixels and
 * the printed page in points, so the two share one layout. OK and Cancel record the outcome in
 * Settings and then close the form, which ends Application.Run.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PrintJustification
{
    /// <summary>
    /// Alignment window. The page area shows the print image and the text items at the margin
    /// point, with a ruler above it and one to its left; the user sets the margins, zooms, test
    /// prints, and ends with OK or Cancel.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TextInformation textInformation;
        private readonly Image printImage;

        private Button zoomInButton;
        private Button zoomOutButton;
        private NumericUpDown marginTopUpDown;
        private NumericUpDown marginLeftUpDown;
        private Button printButton;
        private Button okButton;
        private Button cancelButton;
        private MeasureControl horizontalMeasure;
        private MeasureControl verticalMeasure;
        private PageImageControl pageImage;
        private PictureBox printArea;

        public MainForm(TextInformation textInformation)
        {
            this.textInformation = textInformation;
            this.printImage = Image.FromFile(Settings.PrintImageFilePath);

            InitializeComponent();

            // Display holds the margins, scale and scroll position that this form reads, so it is
            // seeded before the first layout. The UpdatePage call that follows needs the controls
            // built above, because it moves printArea and reads pageImage's scroll.
            Display.Initialize(this, Settings.SettingMarginTop, Settings.SettingMarginLeft);
            this.UpdatePage();
        }

        /// <summary>
        /// Places the print image at the margin point at the current scale, and redraws the page
        /// and the rulers.
        /// </summary>
        private void UpdatePage()
        {
            // AutoScrollPosition is zero or negative, and child bounds are in the page area's
            // client coordinates, so adding it keeps the image at its page place while scrolled.
            // Example: at 0.5 pixels per tenth of a millimetre, MarginLeft 200 gives 100 px, and
            // after 30 px of scroll (X = -30) the left edge lands at 70.
            Point scroll = this.pageImage.AutoScrollPosition;
            this.printArea.Bounds = new Rectangle(
                scroll.X + (int)(Display.MarginLeft * Display.PixelUnit01mmX),
                scroll.Y + (int)(Display.MarginTop * Display.PixelUnit01mmY),
                (int)(Settings.PrintImageWidth * Display.PixelUnit01mmX),
                (int)(Settings.PrintImageHeight * Display.PixelUnit01mmY));
            this.printArea.Invalidate();
            this.pageImage.Invalidate();
            this.UpdateMeasure();
        }

        /// <summary>
        /// The rulers follow the page area's scroll through Display.ScrollPosition.
        /// </summary>
        private void UpdateMeasure()
        {
            // Set before the rulers are invalidated, since they draw from Display rather than from
            // the page control.
            Display.ScrollPosition = this.pageImage.AutoScrollPosition;
            this.horizontalMeasure.Invalidate();
            this.verticalMeasure.Invalidate();
        }

        /// <summary>
        /// Draws the print image with its top-left at (x, y) and the text items at their Left/Top
        /// from there. Lengths in tenths of a millimetre are multiplied by scaleX and scaleY, and
        /// font sizes by scaleY in fontUnit.
        /// </summary>
        private void DrawPrintContent(Graphics g, float x, float y, float scaleX, float scaleY, GraphicsUnit fontUnit)
        {
            // The image is stretched to its INI size in tenths of a millimetre whatever its pixel
            // size: the tests' 40 x 20 pixel image is drawn as 400 x 200 tenths.
            g.DrawImage(this.printImage, x, y, Settings.PrintImageWidth * scaleX, Settings.PrintImageHeight * scaleY);
            foreach (TextInformation.TextItem item in this.textInformation.Items)
            {
                using (Font font = new Font(item.FontFamily, item.FontSize * scaleY, fontUnit))
                {
                    g.DrawString(item.Text, font, Brushes.Black, x + item.Left * scaleX, y + item.Top * scaleY);
                }
            }
        }

        private void PrintArea_Paint(object sender, PaintEventArgs e)
        {
            // Origin 0,0 because UpdatePage has already placed the PictureBox at the margin point.
            this.DrawPrintContent(e.Graphics, 0, 0, Display.PixelUnit01mmX, Display.PixelUnit01mmY, GraphicsUnit.Pixel);
        }

        private void ZoomInButton_Click(object sender, EventArgs e)
        {
            // ZoomIn returns false on the step that reaches 400 %, which disables its button.
            // After any step in, zooming out is possible again; zooming out mirrors this at 25 %.
            this.zoomInButton.Enabled = Display.ZoomIn();
            this.zoomOutButton.Enabled = true;
            this.UpdatePage();
        }

        private void ZoomOutButton_Click(object sender, EventArgs e)
        {
            this.zoomOutButton.Enabled = Display.ZoomOut();
            this.zoomInButton.Enabled = true;
            this.UpdatePage();
        }

        private void MarginUpDown_ValueChanged(object sender, EventArgs e)
        {
            // One handler serves both up-downs, so both values are read each time. The up-downs
            // have already held them within their INI bounds.
            Display.MarginTop = (int)this.marginTopUpDown.Value;
            Display.MarginLeft = (int)this.marginLeftUpDown.Value;
            this.UpdatePage();
        }

        private void PrintButton_Click(object sender, EventArgs e)
        {
            using (PrintDocument document = new PrintDocument())
            {
                // If no tray matches the INI name, the printer's default tray stays; with several
                // matches, the last one wins. Paper sizes below follow the same rule.
                foreach (PaperSource source in document.PrinterSettings.PaperSources)
                {
                    if (source.SourceName == Settings.SettingSourceName)
                        document.DefaultPageSettings.PaperSource = source;
                }
                foreach (PaperSize size in document.PrinterSettings.PaperSizes)
                {
                    if (size.PaperName == Settings.SettingPaperName)
                        document.DefaultPageSettings.PaperSize = size;
                }
                document.PrintPage += Document_PrintPage;
                document.Print();
            }
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Drawn in points, 72 to the inch of 254 tenths of a millimetre. The margins count from
            // the paper's top-left, and the graphics origin lies at the printer's hard margins
            // (hundredths of an inch).
            const float scale = 72f / 254f;
            e.Graphics.PageUnit = GraphicsUnit.Point;
            // Hard margins are hundredths of an inch, 0.72 points each. Example: MarginLeft 300 is
            // 300 x 72 / 254 ≈ 85.0 points, and a hard margin of 25 takes off 18, so drawing
            // starts at 67.0 points from the printable origin.
            float left = Display.MarginLeft * scale - e.PageSettings.HardMarginX * 0.72f;
            float top = Display.MarginTop * scale - e.PageSettings.HardMarginY * 0.72f;
            // Font sizes get the same factor, so FontSize counts as tenths of a millimetre here:
            // 60 gives about 17 points.
            this.DrawPrintContent(e.Graphics, left, top, scale, scale, GraphicsUnit.Point);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            Settings.SetResult(Settings.Result.Success, Properties.Resources.ResultSuccess);
            // Closing ends Application.Run in Program.Main, whose finally block then writes the
            // result.
            this.Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Settings.SetResult(Settings.Result.Cancel, Properties.Resources.ResultCancel);
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                printImage.Dispose();
            base.Dispose(disposing);
        }

        private static NumericUpDown CreateMarginUpDown(int minimum, int maximum, int value)
        {
            // Minimum and Maximum are set before Value, so Value is checked against the INI
            // bounds. Against the default range of 0 to 100, a margin such as 300 would throw.
            return new NumericUpDown() { Minimum = minimum, Maximum = maximum, Value = value, Width = 64 };
        }

        private static Label CreateLabel(string text)
        {
            return new Label() { Text = text, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(8, 0, 0, 0) };
        }

        /// <summary>
        /// Handlers are attached after each up-down's Value is set, so setup raises no
        /// ValueChanged. The tool panel is added last, so docking gives it the top strip and the
        /// table fills the rest. In the table, the rulers take a 24-pixel row and a 32-pixel column
        /// beside the page area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // tool bar
            this.zoomInButton = new Button() { Image = Properties.Resources.zoonin, Size = new Size(32, 28) };
            this.zoomInButton.Click += ZoomInButton_Click;
            this.zoomOutButton = new Button() { Image = Properties.Resources.zoonout, Size = new Size(32, 28) };
            this.zoomOutButton.Click += ZoomOutButton_Click;
            this.marginTopUpDown = CreateMarginUpDown(Settings.SettingMinMarginTop, Settings.SettingMaxMarginTop, Settings.SettingMarginTop);
            this.marginTopUpDown.ValueChanged += MarginUpDown_ValueChanged;
            this.marginLeftUpDown = CreateMarginUpDown(Settings.SettingMinMarginLeft, Settings.SettingMaxMarginLeft, Settings.SettingMarginLeft);
            this.marginLeftUpDown.ValueChanged += MarginUpDown_ValueChanged;
            this.printButton = new Button() { Text = "印刷テスト(&P)", AutoSize = true };
            this.printButton.Click += PrintButton_Click;
            this.okButton = new Button() { Text = "OK" };
            this.okButton.Click += OkButton_Click;
            this.cancelButton = new Button() { Text = "キャンセル" };
            this.cancelButton.Click += CancelButton_Click;

            FlowLayoutPanel toolPanel = new FlowLayoutPanel() { Dock = DockStyle.Top, AutoSize = true };
            toolPanel.Controls.AddRange(new Control[] {
                this.zoomInButton, this.zoomOutButton,
                CreateLabel("上余白(&T)"), this.marginTopUpDown,
                CreateLabel("左余白(&L)"), this.marginLeftUpDown,
                this.printButton, this.okButton, this.cancelButton });

            // page area and rulers; the rulers' origins line up with the page area's
            this.horizontalMeasure = new MeasureControl() { MeasureDirection = MeasureControl.Direction.Horizontal, Dock = DockStyle.Fill, Margin = Padding.Empty };
            this.verticalMeasure = new MeasureControl() { MeasureDirection = MeasureControl.Direction.Vertical, Dock = DockStyle.Fill, Margin = Padding.Empty };
            this.pageImage = new PageImageControl() { Dock = DockStyle.Fill, Margin = Padding.Empty, AutoScroll = true, BackColor = SystemColors.Window };
            this.pageImage.Scroll += (sender, e) => this.UpdateMeasure();
            this.pageImage.MouseWheel += (sender, e) => this.UpdateMeasure();
            this.printArea = new PictureBox();
            this.printArea.Paint += PrintArea_Paint;
            this.pageImage.Controls.Add(this.printArea);

            TableLayoutPanel pagePanel = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            pagePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32));
            pagePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pagePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            pagePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            pagePanel.Controls.Add(this.horizontalMeasure, 1, 0);
            pagePanel.Controls.Add(this.verticalMeasure, 0, 1);
            pagePanel.Controls.Add(this.pageImage, 1, 1);

            this.Controls.Add(pagePanel);
            this.Controls.Add(toolPanel);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.Text = Settings.ApplicationName;
            this.Size = new Size(Settings.ApplicationWidth, Settings.ApplicationHeight);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
