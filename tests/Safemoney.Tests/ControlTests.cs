using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The controls share one UI thread's timers and message queue under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Safemoney.Tests
{
    internal static class Render
    {
        // Draws the control as it paints itself and reads one pixel.
        public static Color Pixel(Control control, int x, int y)
        {
            // The bitmap matches the control's size, so x and y must lie inside it or GetPixel
            // throws.
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                return bitmap.GetPixel(x, y);
            }
        }

        public static bool IsColour(Color pixel, Color expected)
        {
            // Each channel may differ by up to three steps, so small rendering differences don't
            // fail a match.
            return Math.Abs(pixel.R - expected.R) <= 3 && Math.Abs(pixel.G - expected.G) <= 3 && Math.Abs(pixel.B - expected.B) <= 3;
        }

        // Calls a control's protected OnXxx method, as the window's message loop would.
        public static void Raise(Control control, string name)
        {
            // If no such method takes one EventArgs, GetMethod returns null and Invoke throws.
            typeof(Control).GetMethod("On" + name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        // Runs the timers until the condition holds or two seconds pass.
        public static bool PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 2000) Application.DoEvents();
            // This is checked again, so a timeout returns false and a condition met on the last
            // pump still counts.
            return condition();
        }
    }

    public class RoundedProgressTests
    {
        [Fact]
        public void SetPercentFillsThatShareOfTheTrackClampedTo0Through100()
        {
            using (var progress = new RoundedProgress { Width = 280, Height = 10 })
            {
                progress.SetPercent(50);
                Assert.False(Render.IsColour(Render.Pixel(progress, 60, 5), Ui.Surface));
                // Half of 280 ends the fill at 140, so 220 is still bare track.
                Assert.True(Render.IsColour(Render.Pixel(progress, 220, 5), Ui.Surface));
                progress.SetPercent(150);
                // 150 is clamped to 100, so the fill reaches the right end.
                Assert.False(Render.IsColour(Render.Pixel(progress, 270, 5), Ui.Surface));
                // Let the sweep move first, so a negative value left unclamped would draw its stripe.
                progress.SetIndeterminate();
                Assert.True(Render.PumpUntil(() => !Render.IsColour(Render.Pixel(progress, 10, 5), Ui.Surface)));
                progress.SetPercent(-20);
                Assert.True(Render.IsColour(Render.Pixel(progress, 10, 5), Ui.Surface));
            }
        }
    }

    public class LogoViewTests
    {
        [Fact]
        public void StopSpinFreezesTheDotAtThreeOClock()
        {
            // The shorter side of 240 gives a scale of 2, so the design point (98, 60) lands at (196, 120).
            using (var logo = new LogoView { Width = 240, Height = 300 })
            {
                Color dot = Color.FromArgb(91, 224, 255);
                // Waiting for the dot to leave three o'clock proves the spin is running before it
                // is stopped.
                Assert.True(Render.PumpUntil(() => !Render.IsColour(Render.Pixel(logo, 196, 120), dot)));
                logo.StopSpin();
                // This always runs the full two seconds, giving the timers time to move the dot if
                // it still spins.
                Render.PumpUntil(() => false);
                Assert.True(Render.IsColour(Render.Pixel(logo, 196, 120), dot));
            }
        }
    }

    public class FlatButtonTests
    {
        [Fact]
        public void AccentIsAGradientAndHoverStrengthensBothKinds()
        {
            using (var accent = new FlatButton(true) { Width = 200, Height = 40 })
            using (var plain = new FlatButton(false) { Width = 200, Height = 40 })
            {
                Color left = Render.Pixel(accent, 20, 20), right = Render.Pixel(accent, 180, 20);
                // Left should be redder and right greener.
                Assert.True(left.R > right.R && left.G < right.G);
                Render.Raise(accent, "MouseEnter");
                Assert.True(Render.Pixel(accent, 20, 20).R > left.R);

                Color tint = Render.Pixel(plain, 20, 20);
                Assert.False(Render.IsColour(tint, Ui.Background));
                Render.Raise(plain, "MouseEnter");
                Assert.True(Render.Pixel(plain, 20, 20).B > tint.B);
            }
        }
    }

    public class MainWindowTests
    {
        [Fact]
        public void FinishFillsTheBarAndRestartSweepsAgain()
        {
            using (var window = new MainWindow())
            {
                RoundedProgress progress = window.Controls.OfType<RoundedProgress>().Single();
                FlatButton[] buttons = window.Controls.OfType<FlatButton>().ToArray();
                // This is a point just inside the right end, which only a full bar covers.
                int end = progress.Width - 6;

                Render.Raise(buttons.Single(b => b.Text == "Finish"), "Click");
                Assert.False(Render.IsColour(Render.Pixel(progress, end, 5), Ui.Surface));

                Render.Raise(buttons.Single(b => b.Text == "Restart"), "Click");
                Assert.True(Render.IsColour(Render.Pixel(progress, end, 5), Ui.Surface));
                // The stripe comes back in from the left.
                Assert.True(Render.PumpUntil(() => !Render.IsColour(Render.Pixel(progress, 10, 5), Ui.Surface)));
            }
        }
    }
}
