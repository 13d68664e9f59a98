/*
 * Paints a ruler strip of dotted tick marks and numeric labels. The strip follows
 * Display.ScrollPosition, so it moves with scrolled content elsewhere. MeasureDirection picks
 * whether ticks run along the width or the height. Spacing and offset come from the static Display
 * values, read fresh on every paint, so a change only shows after the next repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrintJustification
{
    public class MeasureControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        [System.ComponentModel.Browsable(true)]
        public Direction MeasureDirection { get; set; }

        public MeasureControl()
        {
            InitializeComponent();

            // double buffered
            this.DoubleBuffered = true;
        }

        // direction
        public enum Direction
        {
            Horizontal = 0,
            Vertical = 1
        }

        // OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen p = new Pen(SystemColors.WindowFrame))
            {
                // draw line
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                // horizontal line
                if (this.MeasureDirection == Direction.Horizontal)
                {
                    // Tick spacing is 50 PixelUnit01mmX in pixels; if that unit is zero, the float
                    // modulo yields NaN, the loop test fails and no tick is drawn.
                    float interval = Display.PixelUnit01mmX * 50;
                    // C# % keeps the dividend's sign, so with a scroll offset at or below zero the
                    // first tick lands in (0, interval]; e.g. interval 20, scroll -45 gives 20 +
                    // (-5) = 15.
                    float lineX = interval - (Display.ScrollPosition.X % interval * -1);
                    while (lineX < this.Width)
                    {
                        // draw line
                        e.Graphics.DrawLine(p, lineX, this.Height / 2, lineX, this.Height);
                        lineX += interval;
                    }

                    // draw string
                    var sf = new StringFormat() { Alignment = StringAlignment.Center };
                    float labelInterval = Display.PixelUnit01mmX * 100;
                    // Labels thin out when zoomed out: every 100 units normally, 200 at Scaling
                    // 0.5, 500 at 0.25; the exact float comparisons mean any other scaling keeps
                    // 100.
                    if (Display.Scaling == 0.5f)
                    {
                        labelInterval = Display.PixelUnit01mmX * 200;
                    }
                    else if (Display.Scaling == 0.25f)
                    {
                        labelInterval = Display.PixelUnit01mmX * 500;
                    }
                    // Uses the same first-position formula as the ticks, so labels sit on every
                    // second, fourth or tenth tick.
                    float labelX = labelInterval - (Display.ScrollPosition.X % labelInterval * -1);

                    while (labelX < this.Width)
                    {
                        // Adding back the scroll gives the content position, which is then divided
                        // by ten; e.g. unit 2, labelInterval 200, scroll -450: labelX 150, label
                        // (150+450)/2/10 = 30.
                        double labelValue = Math.Round((labelX + (Display.ScrollPosition.X * -1)) / Display.PixelUnit01mmX / 10);

                        // draw string
                        e.Graphics.DrawString(labelValue.ToString(), this.Font, SystemBrushes.WindowText, labelX, 0, sf);
                        labelX += labelInterval;
                    }
                    sf.Dispose();
                }
                // vertical line
                else if (this.MeasureDirection == Direction.Vertical)
                {
                    // The vertical branch repeats the horizontal arithmetic on Y, Height and
                    // PixelUnit01mmY.
                    float interval = Display.PixelUnit01mmY * 50;
                    float lineY = interval - (Display.ScrollPosition.Y % interval * -1);
                    while (lineY < this.Height)
                    {
                        // draw line
                        e.Graphics.DrawLine(p, this.Width / 2, lineY, this.Width, lineY);
                        lineY += interval;
                    }

                    // draw string
                    var sf = new StringFormat() { LineAlignment = StringAlignment.Center };
                    float labelInterval = Display.PixelUnit01mmY * 100;
                    // Only Scaling 0.25 widens vertical label spacing, and only to 200; at 0.5 it
                    // stays 100, unlike the horizontal branch.
                    if (Display.Scaling == 0.25f)
                    {
                        labelInterval = Display.PixelUnit01mmY * 200;
                    }
                    float labelY = labelInterval - (Display.ScrollPosition.Y % labelInterval * -1);

                    while (labelY < this.Height)
                    {
                        double labelValue = Math.Round((labelY + (Display.ScrollPosition.Y * -1)) / Display.PixelUnit01mmY / 10);

                        // draw string
                        e.Graphics.DrawString(labelValue.ToString(), this.Font, SystemBrushes.WindowText, 0, labelY, sf);
                        labelY += labelInterval;
                    }
                    sf.Dispose();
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
        /// Font-based autoscaling with AutoSize; layout is suspended while properties are set, and
        /// ResumeLayout(false) skips an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Name = "MeasureControl";
            this.ResumeLayout(false);
        }
    }
}
