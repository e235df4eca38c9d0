/*
 * A fixed-size WinForms window with a spinning logo, a progress bar and two buttons. Finish stops
 * the logo and fills the bar to 100 percent; Restart puts the bar back into its sliding animation.
 * LogoView and RoundedProgress each own a 16 ms WinForms timer, which ticks on the UI thread. Each
 * tick moves a field and invalidates the control, and OnPaint reads that field to draw. Both
 * controls dispose their timer with themselves. FlatButton repaints when the mouse enters or
 * leaves it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Safemoney
{
    internal sealed class MainWindow : Form
    {
        public MainWindow()
        {
            Text = "Safemoney";
            BackColor = Ui.Background;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            // The border is fixed and maximize is off, so the absolute bounds below stay valid. In
            // the 320-pixel width, the logo at x 100 to 220 is centred on 160, and the bars at 24
            // to 296 leave 24-pixel margins.
            ClientSize = new Size(320, 330);

            // The logo is 120 by 120 so it draws its design box at scale 1.
            var logo = new LogoView { Bounds = new Rectangle(100, 28, 120, 120) };
            var progress = new RoundedProgress { Bounds = new Rectangle(24, 180, 272, 10) };
            var finish = new FlatButton(true) { Text = "Finish", Bounds = new Rectangle(24, 218, 272, 40) };
            var restart = new FlatButton(false) { Text = "Restart", Bounds = new Rectangle(24, 270, 272, 40) };
            // SetPercent also stops the bar's own timer, so after Finish nothing on the window
            // animates.
            finish.Click += (s, e) =>
            {
                logo.StopSpin();
                progress.SetPercent(100);
            };
            // Only the bar is reset; LogoView has no way to restart its timer, so the logo stays
            // still after a Finish.
            restart.Click += (s, e) => progress.SetIndeterminate();
            Controls.AddRange(new Control[] { logo, progress, finish, restart });
        }
    }

    internal sealed class LogoView : Control
    {
        /// <summary>
        /// The arc's start angle in degrees, kept in [0, 360), and also the angle of the dot.
        /// </summary>
        private float arcAngle;
        private readonly Timer animation;

        public LogoView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // At 2.2 degrees per 16 ms tick, one turn takes about 164 ticks, roughly 2.6 seconds.
            animation = new Timer { Interval = 16 };
            animation.Tick += (s, e) =>
            {
                arcAngle = (arcAngle + 2.2f) % 360f;
                Invalidate();
            };
            animation.Start();
        }

        public void StopSpin()
        {
            animation.Stop();
            // Angle 0 is the 3 o'clock position, since GDI+ measures angles clockwise from the
            // x-axis, so the stopped arc starts there and the dot sits at (98, 60).
            arcAngle = 0f;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Never let a rendering exception escape the paint pipeline and
            // kill the message loop mid-flight.
            try { PaintLogo(e.Graphics); }
            catch
            {
                // If painting fails, the control falls back to a plain background; a second
                // failure is swallowed too.
                try { e.Graphics.Clear(Ui.Background); }
                catch { }
            }
        }

        private void PaintLogo(Graphics graphics)
        {
            graphics.Clear(Ui.Background);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Scaling by the smaller side keeps the 120-unit design box square. A 60 by 90 control
            // gives scale 0.5 and draws the logo in its top-left 60 by 60.
            float scale = Math.Min(Width, Height) / 120f;
            graphics.ScaleTransform(scale, scale);

            var box = new RectangleF(0, 0, 120, 120);
            using (var glow = Diagonal(box, Color.FromArgb(140, 74, 78, 240), Color.FromArgb(140, 46, 196, 255)))
            using (var halo = new Pen(glow, 3f))
                graphics.DrawEllipse(halo, 8, 8, 104, 104);

            using (var gradient = Diagonal(box, Ui.AccentFrom, Ui.AccentTo))
            {
                // The ColorBlend replaces the brush's two end colours with three stops, putting a
                // violet at 55 percent of the diagonal.
                var blend = new ColorBlend
                {
                    Colors = new[] { Ui.AccentFrom, Color.FromArgb(139, 92, 246), Ui.AccentTo },
                    Positions = new[] { 0f, 0.55f, 1f }
                };
                gradient.InterpolationColors = blend;
                using (var outerRing = new Pen(gradient, 8f)) graphics.DrawEllipse(outerRing, 22, 22, 76, 76);
            }

            // The 60-degree arc lies on the same 76-unit circle as the outer ring and is drawn
            // over it.
            using (var arcGradient = Diagonal(box, Color.FromArgb(242, 255, 255, 255), Color.FromArgb(230, 91, 224, 255)))
            using (var arc = new Pen(arcGradient, 8f) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                graphics.DrawArc(arc, 22, 22, 76, 76, arcAngle, 60f);

            // The dot sits on that circle's centre line, centre (60, 60) and radius 38, at the
            // arc's start. At arcAngle 90 it lands at (60, 98), the bottom, because y grows
            // downward.
            double radians = arcAngle * Math.PI / 180.0;
            float dotX = 60f + 38f * (float)Math.Cos(radians);
            float dotY = 60f + 38f * (float)Math.Sin(radians);
            using (var dotBrush = new SolidBrush(Color.FromArgb(91, 224, 255)))
                graphics.FillEllipse(dotBrush, dotX - 3.2f, dotY - 3.2f, 6.4f, 6.4f);

            using (var coreGradient = Diagonal(box, Color.FromArgb(167, 139, 250), Ui.AccentFrom))
            {
                var blend = new ColorBlend
                {
                    Colors = new[] { Color.FromArgb(167, 139, 250), Color.FromArgb(139, 92, 246), Ui.AccentFrom },
                    Positions = new[] { 0f, 0.6f, 1f }
                };
                coreGradient.InterpolationColors = blend;
                graphics.FillEllipse(coreGradient, 40, 40, 40, 40);
            }

            using (var path = new GraphicsPath())
            {
                path.AddEllipse(40, 40, 40, 40);
                // The highlight is brightest at (54, 52), above and left of the core's centre, and
                // fades to fully transparent at the core's edge.
                using (var highlight = new PathGradientBrush(path)
                {
                    CenterPoint = new PointF(54f, 52f),
                    CenterColor = Color.FromArgb(82, 255, 255, 255),
                    SurroundColors = new[] { Color.FromArgb(0, 255, 255, 255) }
                })
                    graphics.FillEllipse(highlight, 40, 40, 40, 40);
            }

            using (var white = new SolidBrush(Color.White))
                graphics.FillEllipse(white, 56, 56, 8, 8);
        }

        /// <summary>
        /// Every gradient spans the whole 120 box rather than its own shape, so colours line up
        /// across the halo, rings and core.
        /// </summary>
        private static LinearGradientBrush Diagonal(RectangleF box, Color from, Color to)
        {
            return new LinearGradientBrush(box, from, to, LinearGradientMode.ForwardDiagonal);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) animation.Dispose();
            base.Dispose(disposing);
        }
    }

    internal sealed class RoundedProgress : Control
    {
        /// <summary>
        /// -1 means indeterminate; 0 to 100 is a fixed fill.
        /// </summary>
        private int percent = -1;
        /// <summary>
        /// The right edge of the 180-pixel sliding segment.
        /// </summary>
        private int offset;
        private readonly Timer animation;

        public RoundedProgress()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            animation = new Timer { Interval = 16 };
            animation.Tick += (s, e) =>
            {
                offset += 7;
                // The segment wraps once its left edge has passed the right end. With Width 272,
                // offset wraps from 455 to 0, and the segment comes back in from x -180.
                if (offset > Width + 180) offset = 0;
                Invalidate();
            };
            animation.Start();
        }

        public void SetIndeterminate()
        {
            percent = -1;
            if (!animation.Enabled) animation.Start();
            Invalidate();
        }

        public void SetPercent(int value)
        {
            // Input is clamped, so 150 shows 100 and -5 shows 0.
            percent = Math.Max(0, Math.Min(100, value));
            animation.Stop();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Ui.Background);
            var track = new Rectangle(0, 0, Width, Height);
            using (GraphicsPath path = Ui.RoundedRect(track, Height / 2))
            using (Brush fill = new SolidBrush(Ui.Surface))
                g.FillPath(fill, path);

            Rectangle barArea;
            if (percent >= 0)
                barArea = new Rectangle(0, 0, (int)(Width * (percent / 100.0)), Height);
            else
                barArea = new Rectangle(offset - 180, 0, 180, Height);

            // A fill of 0 percent gives width 0, so only the empty track is drawn.
            if (barArea.Width <= 0) return;

            using (GraphicsPath clip = Ui.RoundedRect(track, Height / 2))
            {
                // Clipping to the track cuts off the parts of the sliding segment that hang past
                // either rounded end.
                g.SetClip(clip);
                // The gradient spans the full width, so a segment's colour depends on where it is.
                // Max(Width, 1) keeps the brush rectangle from having zero width, which
                // LinearGradientBrush rejects.
                using (var gradient = new LinearGradientBrush(new Rectangle(0, 0, Math.Max(Width, 1), Height), Ui.AccentFrom, Ui.AccentTo, LinearGradientMode.Horizontal))
                using (GraphicsPath bar = Ui.RoundedRect(barArea, Height / 2))
                    g.FillPath(gradient, bar);
                g.ResetClip();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) animation.Dispose();
            base.Dispose(disposing);
        }
    }

    internal sealed class FlatButton : Control
    {
        /// <summary>
        /// True gives a filled gradient button; false gives a tinted one with an outline.
        /// </summary>
        private readonly bool accent;
        private bool hovered;

        public FlatButton(bool accent)
        {
            this.accent = accent;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Cursor = Cursors.Hand;
            Font = Ui.CreateFont(9.5f, FontStyle.Bold);
            MouseEnter += (s, e) => { hovered = true; Invalidate(); };
            MouseLeave += (s, e) => { hovered = false; Invalidate(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Ui.Background);
            // Shrinking by one pixel keeps the outline's right and bottom edges inside the
            // control.
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);
            using (GraphicsPath path = Ui.RoundedRect(rect, 18))
            {
                if (accent)
                using (var gradient = new LinearGradientBrush(new Rectangle(0, 0, Math.Max(Width, 1), Height), hovered ? Lighten(Ui.AccentFrom) : Ui.AccentFrom, hovered ? Lighten(Ui.AccentTo) : Ui.AccentTo, LinearGradientMode.Horizontal))
                    g.FillPath(gradient, path);
                else
                using (Brush fill = new SolidBrush(Color.FromArgb(hovered ? 40 : 26, Ui.AccentFrom.R, Ui.AccentFrom.G, Ui.AccentFrom.B)))
                using (var border = new Pen(Color.FromArgb(102, Ui.AccentFrom.R, Ui.AccentFrom.G, Ui.AccentFrom.B)))
                {
                    g.FillPath(fill, path);
                    g.DrawPath(border, path);
                }
            }
            TextRenderer.DrawText(g, Text, Font, rect, accent ? Color.White : Ui.AccentSoftText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private static Color Lighten(Color color)
        {
            // Each channel gains 22, capped at 255, and the result is opaque. For example, (240,
            // 100, 50) becomes (255, 122, 72).
            return Color.FromArgb(Math.Min(255, color.R + 22), Math.Min(255, color.G + 22), Math.Min(255, color.B + 22));
        }
    }
}
