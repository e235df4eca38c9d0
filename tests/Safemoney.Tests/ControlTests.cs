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
        public static Bitmap Draw(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        public static bool IsColour(Color pixel, Color expected)
        {
            return Math.Abs(pixel.R - expected.R) <= 3 && Math.Abs(pixel.G - expected.G) <= 3 && Math.Abs(pixel.B - expected.B) <= 3;
        }

        // Calls a control's protected OnXxx method, as the window's message loop would.
        public static void Raise(Control control, string name)
        {
            typeof(Control).GetMethod("On" + name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        // Runs the timers until the condition holds or two seconds pass.
        public static bool PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 2000) Application.DoEvents();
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
                using (Bitmap half = Render.Draw(progress))
                {
                    Assert.False(Render.IsColour(half.GetPixel(60, 5), Ui.Surface));
                    Assert.True(Render.IsColour(half.GetPixel(220, 5), Ui.Surface));
                }
                progress.SetPercent(150);
                using (Bitmap full = Render.Draw(progress))
                    Assert.False(Render.IsColour(full.GetPixel(270, 5), Ui.Surface));
                // Let the sweep move first, so a negative value left unclamped would draw its stripe.
                progress.SetIndeterminate();
                Assert.True(Render.PumpUntil(() => { using (Bitmap b = Render.Draw(progress)) return !Render.IsColour(b.GetPixel(10, 5), Ui.Surface); }));
                progress.SetPercent(-20);
                using (Bitmap none = Render.Draw(progress))
                    Assert.True(Render.IsColour(none.GetPixel(10, 5), Ui.Surface));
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
                Assert.True(Render.PumpUntil(() => { using (Bitmap b = Render.Draw(logo)) return !Render.IsColour(b.GetPixel(196, 120), dot); }));
                logo.StopSpin();
                Render.PumpUntil(() => false);
                using (Bitmap stopped = Render.Draw(logo))
                    Assert.True(Render.IsColour(stopped.GetPixel(196, 120), dot));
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
                using (Bitmap b = Render.Draw(accent))
                {
                    Color left = b.GetPixel(20, 20), right = b.GetPixel(180, 20);
                    Assert.True(left.R > right.R && left.G < right.G);
                    Render.Raise(accent, "MouseEnter");
                    using (Bitmap hovered = Render.Draw(accent))
                        Assert.True(hovered.GetPixel(20, 20).R > left.R);
                }
                using (Bitmap b = Render.Draw(plain))
                {
                    Color tint = b.GetPixel(20, 20);
                    Assert.False(Render.IsColour(tint, Ui.Background));
                    Render.Raise(plain, "MouseEnter");
                    using (Bitmap hovered = Render.Draw(plain))
                        Assert.True(hovered.GetPixel(20, 20).B > tint.B);
                }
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
                int end = progress.Width - 6;

                Render.Raise(buttons.Single(b => b.Text == "Finish"), "Click");
                using (Bitmap full = Render.Draw(progress))
                    Assert.False(Render.IsColour(full.GetPixel(end, 5), Ui.Surface));

                Render.Raise(buttons.Single(b => b.Text == "Restart"), "Click");
                using (Bitmap restarted = Render.Draw(progress))
                    Assert.True(Render.IsColour(restarted.GetPixel(end, 5), Ui.Surface));
                // The stripe comes back in from the left.
                Assert.True(Render.PumpUntil(() => { using (Bitmap b = Render.Draw(progress)) return !Render.IsColour(b.GetPixel(10, 5), Ui.Surface); }));
            }
        }
    }
}
