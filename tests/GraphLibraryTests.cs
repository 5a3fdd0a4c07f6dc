/*
 * Exercises GraphLibrary through the PlotTest helpers. Each test draws on a bitmap that Begin
 * whitens, then checks single pixels, the bounding box of the ink or the captions of the dialogs
 * the library opens. With the default 0..10 range on 200×200 px, a graph unit is 20 px and y grows
 * upward, so the user point (x, y) lands at pixel (20x, 200 − 20y); most expected rectangles below
 * follow from that. The tests cover drawing features, misuse of the call order (which must report
 * and draw nothing), and the trial period and registration, which depend on the registry value
 * that PlotTest resets around every test.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using Ralrevan;
using Xunit;

namespace GraphLibraryTests
{
    public class GraphLibraryTests : PlotTest
    {
        //=============== 各機能 ===============

        [Fact]
        public void PlotProcedureDrawsUntilPlotEnd()
        {
            Begin();
            graph.DrawLine(0, 5, 10, 5);
            graph.PlotEND();
            graph.DrawLine(5, 0, 5, 10);

            // The first line, y = 5, falls on row 200 − 5·20 = 100. The vertical line drawn after
            // PlotEND would put ink in other rows of column 100, so a single one-pixel row shows
            // that drawing stopped.
            Assert.Equal(new Rectangle(0, 100, 200, 1), InkBounds(new Rectangle(0, 0, 200, 200)));
        }

        [Fact]
        public void AxisInitializeWidensXForAWideFrameAndConvertsCoordinates()
        {
            // Replacing the field before Begin is what gives PlotBEGIN a 400×200 frame.
            bitmap = new Bitmap(400, 200);
            Begin();

            // On 400×200 the y range 0..10 keeps 20 px per unit, so the 400 px width holds 20
            // units and x is widened evenly to −5..15. The point (0,0) then maps to ((0+5)·20,
            // 200) = (100,200), a length of 1 unit is 20 px, and 3 px converts back to 3/20 = 0.15
            // units.
            Assert.Equal(new double[] { -5, 15, 0, 10 }, new[] { graph.getXmin, graph.getXmax, graph.getYmin, graph.getYmax });
            Assert.Equal(new Point(100, 200), graph.Transrate(0, 0));
            Assert.Equal(new Point(300, 0), graph.Transrate(10, 10));
            Assert.Equal(20, graph.Transrate(1.0));
            // The expected rectangle covers x 1..3 and y 1..2. Its left edge is (1+5)·20 = 120,
            // its top is 200 − 2·20 = 160, and its size is 40 × 20 px.
            Assert.Equal(new Rectangle(120, 160, 40, 20), graph.TransrateRect(3, 1, 1, 2));
            Assert.Equal(0.15, graph.Device2User(3), 10);
        }

        [Fact]
        public void AxisInitializeWidensYForATallFrame()
        {
            bitmap = new Bitmap(200, 400);
            Begin();

            // On 200×400 the height holds 20 units, so y becomes −5..15 and (0,0) lands at row 400
            // − (0+5)·20 = 300.
            Assert.Equal(new double[] { 0, 10, -5, 15 }, new[] { graph.getXmin, graph.getXmax, graph.getYmin, graph.getYmax });
            Assert.Equal(new Point(0, 300), graph.Transrate(0, 0));
        }

        [Fact]
        public void ClearWorksAfterPlotBeginWhileDrawingWaitsForAxisInitialize()
        {
            graph.PlotBEGIN(Graphics.FromImage(bitmap), bitmap.Size);
            // AxisInitialize is never called here, so Clear must work without a user range. The
            // fill and the text that follow are expected to leave the red untouched.
            graph.Clear(Color.Red);
            graph.DirectFillRectangle(new Rectangle(0, 0, 50, 50));
            graph.DrawString(0, 0, 10, "text");

            Assert.Equal(Color.Red.ToArgb(), Argb(10, 10));

            // Clear with no colour gives white, so every pixel then matches the background
            // InkBounds skips.
            graph.Clear();
            Assert.Equal(Rectangle.Empty, InkBounds(new Rectangle(0, 0, 200, 200)));
        }

        [Fact]
        public void AxesDrawLineTicksNumbersAndLabelsWithAxisSettings()
        {
            Begin(-5, -5, 5, 5);
            graph.SetAxisColor(Color.Red);
            graph.SetAxisScaleMark(6);
            // With −5..5 on 200 px, a unit is 20 px and the origin sits at pixel (100,100). So
            // (170,100) is x = 3.5 on the X axis line, (100,30) is y = 3.5 on the Y axis line, and
            // the tick for x = 1 is column 120, whose upper half runs over rows 94..99.
            graph.AxisX(-4, 4, 1, 2, "x label", 40);
            graph.AxisY(-4, 4, 1, 2, "y label", 40);

            // 軸線は y = 0 と x = 0, 目盛は両側に 6 px
            Assert.Equal(Color.Red.ToArgb(), Argb(170, 100));
            Assert.Equal(Color.Red.ToArgb(), Argb(100, 30));
            Assert.Equal(new Rectangle(120, 94, 1, 6), InkBounds(new Rectangle(115, 90, 10, 10)));
            // X の数値は目盛の下, Y の数値は目盛の左, ラベルは 40 px 離れる
            Assert.False(InkBounds(new Rectangle(130, 109, 20, 12)).IsEmpty);
            // The boxes lie around x = 2 (column 140) below the axis and y = 2 (row 60) left of
            // it. The two labels are checked at rows 140..151 and columns 45..59.
            Assert.False(InkBounds(new Rectangle(70, 55, 20, 10)).IsEmpty);
            Assert.False(InkBounds(new Rectangle(110, 140, 20, 12)).IsEmpty);
            Assert.False(InkBounds(new Rectangle(45, 70, 15, 20)).IsEmpty);

            graph.ResetAxisParm();
            graph.AxisXu(-4, 4, 1);
            // After ResetAxisParm the axis colour is black again, so the plain AxisXu line passes
            // through (170,100) in black.
            Assert.Equal(Color.Black.ToArgb(), Argb(170, 100));
        }

        [Fact]
        public void FractionalStepsReachMaxAndNumberZeroAsZero()
        {
            bitmap = new Bitmap(400, 400);
            Begin(-0.5, -0.5, 0.5, 0.5);
            // Stepping from −0.3 by 0.1 in floating point need not land exactly on 0 or 0.3. These
            // checks therefore catch a lost last tick and a near-zero sum printed as a long
            // number.
            graph.AxisX(-0.3, 0.3, 0.1, 0.1);
            graph.AxisY(-0.3, 0.3, 0.1, 0.1);

            // 1 単位 400 px: 0.3 の目盛と数値がある
            Assert.True(Inked(320, 198));
            // x = 0.3 is column 200 + 0.3·400 = 320 and y = 0.3 is row 200 − 120 = 80; the two
            // ticks are probed at row 198 and column 198, just beside the axes.
            Assert.False(InkBounds(new Rectangle(310, 206, 20, 14)).IsEmpty);
            Assert.True(Inked(198, 80));
            // 0 の数値は "0" だけの短い文字列
            Assert.True(InkBounds(new Rectangle(180, 206, 40, 14)).Width < 15);
            // The strip just left of the origin and above the X axis must stay empty.
            Assert.Equal(Rectangle.Empty, InkBounds(new Rectangle(165, 190, 20, 9)));
        }

        [Fact]
        public void AxisVariantsPutTicksOnTheirOwnSideAndLeaveTheAxisPen()
        {
            Begin(-5, -5, 5, 5);
            graph.SetAxisColor(Color.Blue);
            graph.AxisXu(-4, 4, 1);
            graph.AxisXd(-4, 4, 1);
            graph.AxisYr(-4, 4, 1);
            graph.AxisYl(-4, 4, 1);

            // Without SetAxisScaleMark the ticks are 3 px long. At x = 1 (column 120), AxisXu
            // fills rows 97..99 and AxisXd fills rows 101..103. At y = 1 (row 80), AxisYr fills
            // columns 101..103 and AxisYl fills columns 97..99.
            Assert.Equal(new Rectangle(120, 97, 1, 3), InkBounds(new Rectangle(115, 90, 10, 10)));
            Assert.Equal(new Rectangle(120, 101, 1, 3), InkBounds(new Rectangle(115, 101, 10, 9)));
            Assert.Equal(new Rectangle(101, 80, 3, 1), InkBounds(new Rectangle(101, 75, 9, 10)));
            Assert.Equal(new Rectangle(97, 80, 3, 1), InkBounds(new Rectangle(90, 75, 10, 10)));

            // 軸のペン設定はそのまま残る
            graph.DrawLine(-5, 3, 5, 3);
            // The line y = 3 is row 100 − 3·20 = 40, so (30,40) lies on it and is blue only if the
            // pen still carries the axis colour.
            Assert.Equal(Color.Blue.ToArgb(), Argb(30, 40));
        }

        [Fact]
        public void ShapesAreDrawnInGraphUnits()
        {
            Begin();
            graph.FillRectangle(3, 3, 1, 1);
            graph.DrawCircle(7, 7, 2);
            graph.SetPenWidth(4);
            graph.DrawDot(2, 8);
            graph.FillPolygon(new double[,] { { 6, 1 }, { 9, 1 }, { 9, 4 } }, FillMode.Alternate);

            // The filled rectangle spans x 1..3 and y 1..3, which is columns 20..59 and rows
            // 140..179. The circle of radius 2 around (7,7) spans pixels 100..180 inclusive, 81
            // px, with its centre (140,60) left empty. The width-4 dot at (2,8) covers 38..41
            // around pixel (40,40).
            Assert.Equal(new Rectangle(20, 140, 40, 40), InkBounds(new Rectangle(0, 120, 80, 80)));
            Assert.Equal(new Rectangle(100, 20, 81, 81), InkBounds(new Rectangle(90, 10, 100, 100)));
            Assert.False(Inked(140, 60));
            Assert.Equal(new Rectangle(38, 38, 4, 4), InkBounds(new Rectangle(20, 20, 40, 40)));
            // The triangle's corners are pixels (120,180), (180,180) and (180,120); (170,170) lies
            // inside it and (130,130) above its slanted side.
            Assert.True(Inked(170, 170));
            Assert.False(Inked(130, 130));
        }

        [Fact]
        public void ArcAnglesCountCounterClockwiseFromXWithYUp()
        {
            Begin();
            // The arc's centre (5,5) is pixel (100,100) and its radius is 80 px; at 60° it passes
            // near (140,31), inside the first box, while the second box lies around 5°–10°, below
            // the 30° start. Pixel (60,60) is user (3,7), up and left of the pie's centre, while
            // (60,140) and (140,140) lie below that centre.
            graph.DrawArc(5, 5, 4, 30, 60);
            graph.FillPie(1, 1, 9, 9, 90, 90);

            // 円弧は 30 度から 90 度まで, 扇形は左上の四半分
            Assert.False(InkBounds(new Rectangle(134, 25, 12, 12)).IsEmpty);
            Assert.True(InkBounds(new Rectangle(170, 85, 15, 14)).IsEmpty);
            Assert.True(Inked(60, 60));
            Assert.False(Inked(60, 140));
            Assert.False(Inked(140, 140));
        }

        [Fact]
        public void BeziersWithAPointCountOtherThan3nPlus1ReportAndDrawNothing()
        {
            Begin();
            double[,] five = new double[,] { { 1, 1 }, { 2, 5 }, { 3, 1 }, { 4, 5 }, { 5, 1 } };
            Point[] two = new Point[] { new Point(0, 0), new Point(10, 10) };

            // Each call with a bad point count must open its own dialog, which gives two captions,
            // and must leave the bitmap white. Four points, 3·1 + 1, do draw.
            Assert.Equal(new[] { "エラー", "エラー" }, CloseMessageBoxes(() =>
            {
                graph.DrawBeziers(five);
                graph.DirectDrawBeziers(two);
            }));
            Assert.Equal(Rectangle.Empty, InkBounds(new Rectangle(0, 0, 200, 200)));

            graph.DrawBeziers(new double[,] { { 1, 1 }, { 2, 5 }, { 3, 1 }, { 4, 5 } });
            Assert.False(InkBounds(new Rectangle(0, 0, 200, 200)).IsEmpty);
        }

        [Fact]
        public void DirectMethodsDrawInDevicePixels()
        {
            Begin();
            graph.DirectFillRectangle(new Rectangle(10, 10, 20, 30));
            graph.DirectDrawLine(100, 150, 190, 150);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(100, 10, 40, 40);
            graph.DirectFillPath(path);

            // Direct calls skip the graph-unit mapping. The rectangle lands exactly on its pixel
            // arguments, the line from column 100 to 190 covers 91 px counting both ends, and the
            // ellipse fills its centre (120,30) but not the bounding-box corner (102,12).
            Assert.Equal(new Rectangle(10, 10, 20, 30), InkBounds(new Rectangle(0, 0, 50, 50)));
            Assert.Equal(new Rectangle(100, 150, 91, 1), InkBounds(new Rectangle(60, 140, 140, 20)));
            Assert.True(Inked(120, 30));
            Assert.False(Inked(102, 12));
        }

        [Fact]
        public void MoveDrawsOnlyWhileThePenIsDown()
        {
            Begin();
            // Move with the pen up only repositions. After PenDown, the move from (1,5) to (9,5)
            // draws columns 20..180 on row 100, which is 161 px, and the move after PenUp adds
            // nothing.
            graph.Move(1, 5);
            graph.PenDown();
            graph.Move(9, 5);
            graph.PenUp();
            graph.Move(9, 1);

            Assert.Equal(new Rectangle(20, 100, 161, 1), InkBounds(new Rectangle(0, 0, 200, 200)));
        }

        [Fact]
        public void PenSettingsApplyToLinesAndFillsTakeThePenRgbWithTheBrushAlpha()
        {
            Begin();
            // The pen colour's alpha of 10 is not used for the fill: with the default brush alpha,
            // pixel (20,180) comes out opaque blue.
            graph.SetPenColor(Color.FromArgb(10, 0, 0, 255));
            graph.FillRectangle(0, 0, 2, 2);
            graph.SetPenColor(Color.Red);
            // Red at brush alpha 128 over white keeps R at 255 and gives G ≈ 255·(255−128)/255 =
            // 127, hence the 120..135 range.
            graph.SetBrushAlpha(128);
            graph.FillRectangle(3, 0, 5, 2);
            graph.SetPenWidth(5);
            graph.SetPenStyle(DashStyle.Dash);
            graph.DrawLine(0, 5, 10, 5);

            Assert.Equal(Color.Blue.ToArgb(), Argb(20, 180));
            Color blend = bitmap.GetPixel(80, 180);
            Assert.Equal(255, blend.R);
            Assert.InRange(blend.G, 120, 135);
            Assert.Equal(5, InkBounds(new Rectangle(0, 90, 200, 20)).Height);
            Assert.True(InkBounds(new Rectangle(0, 90, 200, 20)).Width > 150);
            // The dashed line leaves unpainted columns along its centre row 100, and more than 20
            // of them rule out a solid stroke.
            int gaps = 0;
            for (int x = 0; x < 200; x++)
            {
                if (Inked(x, 100) == false) gaps++;
            }
            Assert.True(gaps > 20);

            // ResetPenParm brings back a 1 px black pen, and y = 8 falls on row 40.
            graph.ResetPenParm();
            graph.DrawLine(0, 8, 10, 8);
            Assert.Equal(new Rectangle(0, 40, 200, 1), InkBounds(new Rectangle(0, 30, 200, 20)));
            Assert.Equal(Color.Black.ToArgb(), Argb(100, 40));
        }

        [Fact]
        public void StringsArePlacedByPositionRotatedAndColoured()
        {
            Begin();
            graph.SetStringColor(Color.Blue);
            // With the third argument 0, the ink is expected in the square below and right of the
            // anchor pixel (100,100). With 8 and a 90° angle, it is expected below and left of
            // that anchor and is taller than wide.
            graph.DrawString(5, 5, 0, 12, "HH");
            Rectangle below = InkBounds(new Rectangle(100, 100, 100, 100));
            graph.DrawString(5, 5, 8, 12, "HH", 90);
            Rectangle rotated = InkBounds(new Rectangle(60, 100, 40, 40));
            graph.SetStringAlpha(0);
            // With string alpha 0 the text at (2,2), pixel (40,160), leaves its area white.
            graph.DrawString(2, 2, 12, "HH");

            Assert.True(below.Width > below.Height);
            Assert.True(rotated.Height > rotated.Width);
            // The sample is compared by channel rather than by exact ARGB, since edge pixels of
            // text need not be pure blue.
            Color ink = bitmap.GetPixel(below.X + 1, below.Y + below.Height / 2);
            Assert.True(ink.B > ink.R);
            Assert.Equal(Rectangle.Empty, InkBounds(new Rectangle(30, 120, 50, 40)));
        }

        //=============== 構文エラー ===============

        [Fact]
        public void ASecondPlotBeginReportsAndKeepsTheFirstGraphics()
        {
            Begin();
            Bitmap second = new Bitmap(200, 200);
            // A new Bitmap starts transparent, not white, so it is cleared first; otherwise
            // InkBounds would count every pixel as ink.
            Graphics.FromImage(second).Clear(Color.White);

            // The rejected PlotBEGIN must leave the first Graphics in place, so the line still
            // reaches the first bitmap and the second stays white.
            Assert.Equal(new[] { "構文エラー" }, CloseMessageBoxes(() => graph.PlotBEGIN(Graphics.FromImage(second), second.Size)));
            graph.DrawLine(0, 5, 10, 5);

            Assert.True(Inked(100, 100));
            Assert.Equal(Rectangle.Empty, InkBounds(second, new Rectangle(0, 0, 200, 200)));
        }

        [Fact]
        public void TwoLibrariesKeepTheirOwnGraphics()
        {
            Begin();
            GraphLibrary other = new GraphLibrary();
            Bitmap second = new Bitmap(200, 200);
            // The second instance's PlotBEGIN is expected not to redirect the first instance's
            // drawing.
            other.PlotBEGIN(Graphics.FromImage(second), second.Size);
            other.Clear();
            other.AxisInitialize(0, 0, 10, 10);
            graph.DrawLine(0, 5, 10, 5);

            Assert.True(Inked(100, 100));
            Assert.Equal(Rectangle.Empty, InkBounds(second, new Rectangle(0, 0, 200, 200)));
        }

        [Fact]
        public void PlotEndAndAxisInitializeWithoutPlotBeginReportAndDrawNothing()
        {
            Assert.Equal(new[] { "構文エラー", "構文エラー" }, CloseMessageBoxes(() =>
            {
                graph.PlotEND();
                graph.AxisInitialize(0, 0, 10, 10);
            }));
            // No assertion follows: the test only requires that drawing without a Graphics returns
            // without throwing.
            graph.DrawLine(0, 5, 10, 5);
        }

        //=============== 試用期間とユーザー登録 ===============

        private void SetTrialStart(int daysAgo)
        {
            // Stores a start time daysAgo days before now, as Unix seconds in a QWord, under the
            // value that PlotTest deletes and restores.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(target);
            key.SetValue(KEYCODE, DateTimeOffset.UtcNow.AddDays(-daysAgo).ToUnixTimeSeconds(), RegistryValueKind.QWord);
            key.Close();
        }

        private long TrialStart()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(target, false);
            // The QWord comes back boxed as a long. The key must already exist here, since
            // OpenSubKey returns null when it does not.
            long start = (long)key.GetValue(KEYCODE);
            key.Close();
            return start;
        }

        [Fact]
        public void AFreshTrialBeginsDrawsAndRecordsItsStart()
        {
            Begin();
            graph.DrawLine(0, 5, 10, 5);

            Assert.True(Inked(100, 100));
            // Begin on a cleared registry must record a start time, and the stored value may
            // differ from now by up to a day either way.
            Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - TrialStart(), -86400, 86400);
        }

        [Fact]
        public void TenOrFewerDaysLeftWarnsAndStillDraws()
        {
            // A start 95 days ago gives one information dialog and then normal drawing.
            SetTrialStart(95);

            Assert.Equal(new[] { "Infomation" }, CloseMessageBoxes(() => Begin()));
            graph.DrawLine(0, 5, 10, 5);

            Assert.True(Inked(100, 100));
        }

        [Fact]
        public void AnExpiredTrialRefusesPlotBegin()
        {
            SetTrialStart(101);
            long start = TrialStart();

            // At 101 days, PlotBEGIN shows the information dialog and refuses. Clear then adds no
            // dialog, and AxisInitialize reports as if PlotBEGIN had never been called.
            Assert.Equal(new[] { "Infomation", "構文エラー" }, CloseMessageBoxes(() =>
            {
                graph.PlotBEGIN(Graphics.FromImage(bitmap), bitmap.Size);
                graph.Clear(Color.Red);
                graph.AxisInitialize(0, 0, 10, 10);
            }));
            graph.DrawLine(0, 5, 10, 5);

            // Pixel (100,100) still has ARGB 0, like an untouched new Bitmap, so neither
            // Clear(Red) nor the line reached it; the stored start also stays unchanged.
            Assert.Equal(Color.Empty.ToArgb(), Argb(100, 100));
            Assert.Equal(start, TrialStart());
        }

        [Fact]
        public void RegistrationRefusesAWrongKeyAndLeavesTheTrial()
        {
            SetTrialStart(30);
            long start = TrialStart();
            // The flag starts true, so the later assertion proves that Registration itself
            // returned false.
            bool registered = true;

            Assert.Equal(new[] { "Infomation" }, CloseMessageBoxes(() => registered = graph.Registration("wrong key")));

            Assert.False(registered);
            Assert.Equal(start, TrialStart());
        }

        [Fact]
        public void RevisionIsTheLibraryRevision()
        {
            Assert.Equal("3.4", graph.Revision);
        }
    }
}
