/*
 * Draws a dotted grid across the panel's client area, with lines spaced 50 PixelUnit01mm units
 * apart in each axis. It uses the same first-line formula as the ruler, offset by the panel's own
 * AutoScrollPosition, so the grid moves with the panel's scrolled contents.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrintJustification
{
    public class PageImageControl : Panel
    {
        private System.ComponentModel.IContainer components;

        public PageImageControl()
        {
            InitializeComponent();

            // double buffered
            this.DoubleBuffered = true;
        }

        // OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen p = new Pen(SystemColors.WindowFrame))
            {
                // draw line
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                // horizontal line
                float linespanX = Display.PixelUnit01mmX * 50;
                // AutoScrollPosition is zero or negative when scrolled; e.g. span 20, scroll -30
                // gives -10, so the first line is drawn at 20 - 10 = 10.
                float lineX = linespanX - (this.AutoScrollPosition.X % linespanX * -1);
                while (lineX < this.Width)
                {
                    // draw line
                    e.Graphics.DrawLine(p, lineX, 0, lineX, this.Height);
                    lineX += linespanX;
                }

                // vertical line
                float linespanY = Display.PixelUnit01mmY * 50;
                float lineY = linespanY - (this.AutoScrollPosition.Y % linespanY * -1);
                while (lineY < this.Height)
                {
                    // draw line
                    e.Graphics.DrawLine(p, 0, lineY, this.Width, lineY);
                    lineY += linespanY;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creating the container here gives Dispose a non-null components to release.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
