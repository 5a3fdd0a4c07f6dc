/*
 * Draws plots with GDI+ onto a Graphics object and size that the caller supplies, taking graph
 * (user) coordinates and mapping them to device pixels. A session runs in a fixed order: PlotBEGIN
 * checks the registry-based trial period, guards against a second begin and stores the Graphics
 * and frame size. AxisInitialize then sets the graph range, widens one axis so both axes share one
 * pixels-per-unit scale, and turns on stateProc. After that, the Draw/Fill methods convert
 * coordinates with Transrate and pass them to the Direct methods, which draw only while stateProc
 * is true. PlotEND clears both flags and disposes the Graphics. Pen, brush, string and axis
 * settings are shared instance fields that every later drawing call reads.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace Ralrevan
{
    /// <summary>
    /// One instance tracks a single begin/end session through stateBegin and stateProc. A second
    /// PlotBEGIN before PlotEND is rejected, and drawing outside AxisInitialize..PlotEND is dropped
    /// without any message.
    /// </summary>
    public class GraphLibrary
    {
        private static readonly string revision = "3.4";

        //=============== フィールド ===============

        //======= レジストリ管理関連 =======

        //公式キーコード
        private const long LICENCE = 832;
        //期限延長バージョンアップコード 　プログラム公開時にCHECKTIMEに(LICENCE,(継続期限+10000))なる定数の値を設定する
        //2018/10/13 ver.3.2→Ver.3.3 が期限医延長バージョンアップである
        private const long CHECKTIME = 1539397440;
        //レジストリエントリ(キー)
        private const string target = @"Software\Ralrevan\GraphLibrary";
        //レジストリエントリ(値)
        private const string KEYCODE = "VegaAltair";

        //メッセージ定数
        private const string msgRegOk = "ユーザー登録ありがとうございます" + "\r\n\r\n" + "試用期間の制限が解除されました" + "\r\n"
			+ "引き続きGraphLibraryをご愛用ください" + "\r\n\r\n"
			+ "このライブラリがユーザー様のパソコン利用の" + "\r\n"
			+ "一助となれば作者として幸いです" + "\r\n\r\n"
			+ "ご意見、ご要望がありましたら今後の機能向上に役立たせて" + "\r\n"
			+ "頂きたいと思いますのでメールにてお知らせください";
        /// <summary>
        /// Shown by Registration when the character sum of the key does not equal LICENCE; nothing
        /// is written to the registry in that case.
        /// </summary>
        private const string msgRegError = "ユーザー登録ありがとうございます" + "\r\n\r\n"
			+ "しかし、ライセンスキーが異なっているため制限解除できませんでした" + "\r\n"
			+ "ライセンスキーを確認の上、再度登録してください";
        /// <summary>
        /// Shown by KeyCheck once more than 100 whole days have passed since the stored start time;
        /// PlotBEGIN then returns without storing the Graphics.
        /// </summary>
        private const string msgPeriod = "GraphLibraryのご利用ありがとうございます" + "\r\n" +
		         "試用期間が終了したため、現在利用できません" + "\r\n" +
		         "制限を解除し引き続きご利用いただくためには、" + "\r\n" +
		         "ユーザー登録を行ってください";
        /// <summary>
        /// KeyCheck shows msgHalfwayHead + remaining days + msgHalfwayBody as one message when 10
        /// or fewer days remain.
        /// </summary>
        private const string msgHalfwayHead = "GraphLibraryの試用期間は、残り ";
		private const string msgHalfwayBody = " 日です" + "\r\n\r\n" +
                     "引き続きご利用頂くためには、" + "\r\n" +
                     "ユーザー登録の検討をお願いします";

		//======= 軸パラメータ関連 =======

        //軸パラメータのデフォルト値
        private string scaleFont = "MS UI Gothic";
        /// <summary>
        /// Point size of the tick numbers. SetScaleFontSize clamps it to at least 1, and
        /// ResetAxisParm writes these same literal defaults again, so a changed default has to be
        /// changed in both places.
        /// </summary>
        private int scaleFontSize = 8;
        private string labelFont = "MS UI Gothic";
        private int labelFontSize = 10;
        private Color axisColor = Color.Black;
        private int axisWidth = 1;
        /// <summary>
        /// Tick length in pixels, turned into graph units by Device2User. The tick numbers are
        /// placed axisScaleMark + 3 pixels from the axis, so they clear the tick ends.
        /// </summary>
        private int axisScaleMark = 3;

		//======= プロシージャ実行状態管理関連 =======

        private string msgOverlap = "PlotBEGIN文が重複しています" + "\r\n" + "最初に宣言されたPlotBEGIN文のみ有効です";
        /// <summary>
        /// Shown by PlotEND when no PlotBEGIN is active; that PlotEND call then does nothing else.
        /// </summary>
        private string msgNotBegin = "PlotEND文実行の前に、PlotBEGIN文が宣言されていません";
        /// <summary>
        /// Shown by AxisInitialize when called without an active PlotBEGIN; stateProc is left
        /// false, so later drawing is dropped.
        /// </summary>
        private string msgBefor = "AxisInitialize文実行の前に、PlotBEGIN文が宣言されていません";

		//======= ペンパラメータ関連 =======

        //ペンパラメータのデフォルト値
        private Color penColor = Color.Black;
        /// <summary>
        /// Used both as the Pen width for outlines and as the pixel diameter of the dot in DrawDot.
        /// </summary>
        private int penWidth = 1;
        private DashStyle penStyle = DashStyle.Solid;
        /// <summary>
        /// Alpha for every fill. It is combined with penColor's RGB when the brush is made, so any
        /// alpha already in penColor is ignored for fills.
        /// </summary>
        private int brushAlpha = 255;

		//======= 文字パラメータ関連 =======

        //文字パラメータのデフォルト値
        private string stringFont = "MS Pゴシック";
        private Color stringColor = Color.Black;
        /// <summary>
        /// Alpha applied to the colour passed to DrawString; the colour's own alpha is replaced by
        /// this value.
        /// </summary>
        private int stringAlpha = 255;

		//======= ペン管理関連 =======

        private double penposX;
        /// <summary>
        /// Last position passed to Move, in graph coordinates; it starts at (0,0).
        /// </summary>
        private double penposY;
        /// <summary>
        /// Starts lifted, so the first Move only sets the position and draws nothing.
        /// </summary>
        private Penstatus penCondition = Penstatus.PENUP;

		//======= プロシージャ実行状態管理関連 =======

        //実行状態
        private bool stateBegin = false;
        /// <summary>
        /// True only between a successful AxisInitialize and PlotEND. Every Direct method and the
        /// base DrawString return early while it is false; Clear checks stateBegin instead.
        /// </summary>
        private bool stateProc = false;		//実行中ならtrue

		//======= システム管理関連 =======

        private Double Xmin = 0.0;
        /// <summary>
        /// Graph range set by AxisInitialize and read by Transrate and Device2User. All four are
        /// zero until AxisInitialize runs, so coordinate conversion before that divides by a zero
        /// range.
        /// </summary>
        private Double Ymin = 0.0;
        private Double Xmax = 0.0;
        private Double Ymax = 0.0;
        //PictureBoxに描くグラフィックスオブジェクト
        private Graphics gr = null;
        //フレームの描画領域(Width,Heignt)
        private Size frameSize = new Size();

		//======= プロパティ属性 =======

        //リビジョン情報
        public string Revision
        {
            get { return revision; }
        }

        //グラフ座標
        public double getXmin
        {
            // Returns the range after the aspect-ratio widening in AxisInitialize, so it can
            // differ from the value that was passed in.
            get { return Xmin; }
        }

        public double getXmax
        {
            get { return Xmax; }
        }

        public double getYmin
        {
            get { return Ymin; }
        }

        public double getYmax
        {
            get { return Ymax; }
        }




		//=============== 内部の構造体の定義 ===============

        //ペンの状態
        private enum Penstatus : int
        {
            /// <summary>
            /// Only Move reads this. In PENUP it just relocates the pen; in PENDOWN it also draws a
            /// segment from the old position to the new one.
            /// </summary>
            PENUP = 0,
            PENDOWN = 1,
        }

        //矩形の構造体型定義
        //(2点からRectangleの構造体の内容を編集するコンストラクタ付き)
        //(プロシージャ外からは、応用範囲を限定させるためにあえて書き換えできない状態)
        private class CBox
        {
            /// <summary>
            /// Written only by the constructor; the read-only properties keep the box fixed after
            /// it is built.
            /// </summary>
            private int xVal;
            private int yVal;
            private int widthVal;
            private int heightVal;

            public int X
            {
                get { return xVal; }
            }

            public int Y
            {
                get { return yVal; }
            }

            public int Width
            {
                get { return widthVal; }
            }

            public int Height
            {
                get { return heightVal; }
            }

            //Rectangleの構造体の作成とともに呼び出されるコンストラクタ
            //2つのPointから初期化
            //(四則演算できる人は2点から一意に矩形を決定できるでしょう！)
            //(つまり2点から矩形を決定する判断をコンストラクタの中では行っているということでして、)
            //gr.FillRectangle()やgr.DrawRectangle()へ渡すためのRectangle構造体を作成しています
            public CBox(Point s, Point e)
            {
                // The smaller coordinate becomes the top-left corner and the absolute differences
                // become the size, so the two corners may come in any order. Example: s=(50,10),
                // e=(20,40) gives X=20, Y=10, Width=30, Height=30. This matters because Transrate
                // flips Y, so a graph lower-left corner becomes the device lower corner.
                xVal = Math.Min(s.X, e.X);
                yVal = Math.Min(s.Y, e.Y);
                widthVal = Math.Abs(s.X - e.X);
                heightVal = Math.Abs(s.Y - e.Y);
            }
        }





		//=============== 軸パラメータの設定 ===============

		//目盛文字フォントの指定
        public void SetScaleFont(string font)
        {
            // Only stored here; the name is first used when DrawString builds a Font.
            scaleFont = font;
        }

		//目盛文字ポイントの指定
        public void SetScaleFontSize(int point)
        {

            // Values below 1 are raised to 1; there is no upper limit.
            if (point < 1) point = 1;

            scaleFontSize = point;
        }

		//ラベル文字フォントの指定
        public void SetLabelFont(string font)
        {
            labelFont = font;
        }

		//ラベル文字ポイントの指定
        public void SetLabelFontSize(int point)
        {

            if (point < 1) point = 1;

            labelFontSize = point;
        }

		//軸色の指定
        public void SetAxisColor(Color color)
        {
            axisColor = color;
        }

		//軸線の幅の指定
        public void SetAxisWidth(int width)
        {

            if (width < 1) width = 1;

            axisWidth = width;
        }

		//目盛の長さを指定
        public void SetAxisScaleMark(int length)
        {

            if (length < 1) length = 1;

            axisScaleMark = length;
        }

		//軸パラメータのリセット
        public void ResetAxisParm()
        {
            // Restores the same values as the field initialisers.
            scaleFont = "MS UI Gothic";
            scaleFontSize = 8;
            labelFont = "MS UI Gothic";
            labelFontSize = 10;
            axisColor = Color.Black;
            axisWidth = 1;
            axisScaleMark = 3;
        }





		//=============== 軸の生成 ===============

        //-X軸の生成
        //----------------------------------------------------
        public void AxisX(Double min, Double max, Double step)
        {

            // The tick half-length is converted from pixels to graph units. With smin = delta
            // (negative) and smax = -delta, each tick crosses the axis and sticks out equally on
            // both sides.
            Double delta = (-1) * Device2User(axisScaleMark);

            AxisXLine(min, max, step, delta, -delta);

        }

        public void AxisX(Double min, Double max, Double step, Double lstep)
        {

            // Draws the axis line and ticks first with the 3-argument overload, then adds numbers
            // at every lstep, which may differ from the tick step.
            AxisX(min, max, step);

            Double delta;

            // pos 1 means horizontally centred and top-aligned on the anchor, so each number hangs
            // below the point axisScaleMark + 3 pixels under the axis.
            delta = (-1) * Device2User(axisScaleMark + 3);

            AxisXScale(1, delta, min, max, lstep);
        }

        public void AxisX(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisX(min, max, step, lstep);

            Double delta;

            // The label is centred on the midpoint of min..max, a fixed 20 pixels below the axis.
            delta = (-1) * Device2User(20);

            Double xPos;

            xPos = (max + min) / 2;

            DrawString(xPos, delta, 1, labelFont, labelFontSize, axisColor, label);

        }

        public void AxisX(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisX(min, max, step, lstep);

            Double delta;

            // Same as the label overload, except that off replaces the fixed 20-pixel distance
            // below the axis.
            delta = (-1) * Device2User(off);

            Double xPos;

            xPos = (max + min) / 2;

            DrawString(xPos, delta, 1, labelFont, labelFontSize, axisColor, label);
        }
        //----------------------------------------------------




        //-X軸(上方)の生成
        //----------------------------------------------------
        public void AxisXu(Double min, Double max, Double step)
        {

            // Ticks run from 0 up to +delta, so they stand only above the axis.
            Double delta = Device2User(axisScaleMark);

            AxisXLine(min, max, step, 0, delta);

        }

        public void AxisXu(Double min, Double max, Double step, Double lstep)
        {

            AxisXu(min, max, step);

            Double delta;

            delta = Device2User(axisScaleMark + 3);

            // pos 7 means centred and bottom-aligned, so the numbers sit above the anchor point on
            // this upper side.
            AxisXScale(7, delta, min, max, lstep);

        }

        public void AxisXu(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisXu(min, max, step, lstep);

            Double delta;

            delta = Device2User(20);

            Double xPos;

            xPos = (max + min) / 2;

            // Label centred on the midpoint, 20 pixels above the axis, with its bottom edge on the
            // anchor.
            DrawString(xPos, delta, 7, labelFont, labelFontSize, axisColor, label);
 
        }

        public void AxisXu(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisXu(min, max, step, lstep);

            Double delta;

            delta = Device2User(off);

            Double xPos;

            xPos = (max + min) / 2;

            DrawString(xPos, delta, 7, labelFont, labelFontSize, axisColor, label);
        }
        //----------------------------------------------------




        //-X軸(下方)の生成
        //----------------------------------------------------
        public void AxisXd(Double min, Double max, Double step)
        {

            // Ticks run from -delta to 0, so they hang only below the axis.
            Double delta = (-1) * Device2User(axisScaleMark);

            AxisXLine(min, max, step, delta, 0);

        }

        public void AxisXd(Double min, Double max, Double step, Double lstep)
        {

            AxisXd(min, max, step);

            Double delta;

            delta = (-1) * Device2User(axisScaleMark + 3);

            // Same placement as AxisX: centred numbers hanging below the axis.
            AxisXScale(1, delta, min, max, lstep);
        }

        public void AxisXd(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisXd(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(20);

            Double xPos;

            xPos = (max + min) / 2;

            DrawString(xPos, delta, 1, labelFont, labelFontSize, axisColor, label);

        }

        public void AxisXd(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisXd(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(off);

            Double xPos;

            xPos = (max + min) / 2;

            DrawString(xPos, delta, 1, labelFont, labelFontSize, axisColor, label);

        }
        //-----------------------------------------------------


        //X軸描画の下請け
        //-----------------------------------------------------
        private void AxisXLine(Double min, Double max, Double step, Double smin, Double smax)
        {

            // Overwrites the shared pen colour, width and style and does not restore them, so
            // drawing after any axis call uses the axis pen until the caller sets the pen again.
            SetPenColor(axisColor);
            SetPenWidth(axisWidth);
            SetPenStyle(DashStyle.Solid);

            // The axis always lies on graph y = 0, not on the frame edge. If 0 is outside the Y
            // range, the line falls outside the frame.
            DrawLine(min, 0, max, 0);

            // step must be positive. Ticks are counted from min rather than added up, so rounding
            // cannot push the last tick past max.
            for (int i = 0; i <= Math.Floor((max - min) / step + 1e-9); i++)
            {
                // The 1e-9 in the loop bound lets a quotient that lands just under a whole number
                // still count. Example: min=0, max=0.3, step=0.1 gives 2.9999999999999996; floor
                // after adding 1e-9 is 3, so four ticks are drawn at 0, 0.1, 0.2 and about 0.3.
                Double unit = min + i * step;
                DrawLine(unit, smin, unit, smax);
            }
        }
        //-----------------------------------------------------




        private void AxisXScale(int pos, Double offset, Double min, Double max, Double step)
        {

            // Numbers are counted like the ticks, and a value within rounding of 0 is shown as 0.
            for (int i = 0; i <= Math.Floor((max - min) / step + 1e-9); i++)
            {
                Double unit = min + i * step;
                // Example: min=-0.3, step=0.1, i=3 gives about 5.6e-17 instead of 0. Since that is
                // below step*1e-9, it is set to 0 so the label reads 0 rather than an exponent
                // form.
                if (Math.Abs(unit) < step * 1e-9) unit = 0;
                DrawString(unit, offset, pos, scaleFont, scaleFontSize, axisColor, unit.ToString());
            }
        }





        //-Y軸の生成
        //-----------------------------------------------------
        public void AxisY(Double min, Double max, Double step)
        {

            // Tick spans from -delta to +delta horizontally, crossing the vertical axis at each
            // step.
            Double delta = (-1) * Device2User(axisScaleMark);

            AxisYLine(min, max, step, delta, (-1) * delta);

        }

        public void AxisY(Double min, Double max, Double step, Double lstep)
        {

            AxisY(min, max, step);

            Double delta;

            delta = (-1) * Device2User(axisScaleMark + 3);

            // pos 5 means right-aligned and vertically centred, so each number ends just left of
            // its anchor, axisScaleMark + 3 pixels left of the axis.
            AxisYScale(5, delta, min, max, lstep);
        }

        public void AxisY(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisY(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(20);

            Double yPos;

            yPos = (max + min) / 2;

            // Angle 90 makes DrawString rotate by 270 in GDI+ terms (clockwise on screen), so the
            // text reads bottom to top. With pos 7 its bottom edge faces the axis, which keeps the
            // label left of the anchor and clear of the numbers.
            DrawString(delta, yPos, 7, labelFont, labelFontSize, axisColor, label, 90);

        }

        public void AxisY(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisY(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(off);

            Double yPos;

            yPos = (max + min) / 2;

            DrawString(delta, yPos, 7, labelFont, labelFontSize, axisColor, label, 90);

        }
        //-----------------------------------------------------




        //-Y軸(右方)の生成
        //-----------------------------------------------------
        public void AxisYr(Double min, Double max, Double step)
        {

            // Ticks run from 0 to +delta, so they point only to the right.
            Double delta = Device2User(axisScaleMark);

            AxisYLine(min, max, step, 0, delta);

        }

        public void AxisYr(Double min, Double max, Double step, Double lstep)
        {

            AxisYr(min, max, step);

            Double delta;

            delta = Device2User(axisScaleMark + 3);

            // pos 3 means left-aligned and vertically centred, so the numbers start just right of
            // their anchors.
            AxisYScale(3, delta, min, max, lstep);
        }

        public void AxisYr(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisYr(min, max, step, lstep);

            Double delta;

            delta = Device2User(20);

            Double yPos;

            yPos = (max + min) / 2;

            // With the same upward-reading rotation, pos 1 puts the text's top on the anchor, so
            // the label sits to the right of it.
            DrawString(delta, yPos, 1, labelFont, labelFontSize, axisColor, label, 90);

        }

        public void AxisYr(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisYr(min, max, step, lstep);

            Double delta;

            delta = Device2User(off);

            Double yPos;

            yPos = (max + min) / 2;

            DrawString(delta, yPos, 1, labelFont, labelFontSize, axisColor, label, 90);

        }
        //-----------------------------------------------------




        //-Y軸(左方)の生成
        //-----------------------------------------------------
        public void AxisYl(Double min, Double max, Double step)
        {

            // Ticks run from -delta to 0, so they point only to the left.
            Double delta = (-1) * Device2User(axisScaleMark);

            AxisYLine(min, max, step, delta, 0);

        }

        public void AxisYl(Double min, Double max, Double step, Double lstep)
        {

            AxisYl(min, max, step);

            Double delta;

            delta = (-1) * Device2User(axisScaleMark + 3);

            // Same placement as AxisY: right-aligned numbers to the left of the axis.
            AxisYScale(5, delta, min, max, lstep);
        }

        public void AxisYl(Double min, Double max, Double step, Double lstep, string label)
        {

            AxisYl(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(20);

            Double yPos;

            yPos = (max + min) / 2;

            DrawString(delta, yPos, 7, labelFont, labelFontSize, axisColor, label, 90);

        }

        public void AxisYl(Double min, Double max, Double step, Double lstep, string label, int off)
        {

            AxisYl(min, max, step, lstep);

            Double delta;

            delta = (-1) * Device2User(off);

            Double yPos;

            yPos = (max + min) / 2;

            DrawString(delta, yPos, 7, labelFont, labelFontSize, axisColor, label, 90);

        }
        //-----------------------------------------------------




        //Y軸描画の下請け
        //-----------------------------------------------------
        private void AxisYLine(Double min, Double max, Double step, Double smin, Double smax)
        {

            // Same shared-pen overwrite as AxisXLine, so drawing after any Y-axis call also uses
            // the axis pen settings.
            SetPenColor(axisColor);
            SetPenWidth(axisWidth);
            SetPenStyle(DashStyle.Solid);

            // The Y axis always lies on graph x = 0.
            DrawLine(0, min, 0, max);

            for (int i = 0; i <= Math.Floor((max - min) / step + 1e-9); i++)
            {
                Double unit = min + i * step;
                // Same tick counting as AxisXLine, with the horizontal tick drawn at each y value.
                DrawLine(smin, unit, smax, unit);
            }
        }
        //-----------------------------------------------------



        private void AxisYScale(int pos, Double offset, Double min, Double max, Double step)
        {

            for (int i = 0; i <= Math.Floor((max - min) / step + 1e-9); i++)
            {
                Double unit = min + i * step;
                // Same rounding-to-zero step as AxisXScale, so a near-zero y value is labelled 0.
                if (Math.Abs(unit) < step * 1e-9) unit = 0;
                DrawString(offset, unit, pos, scaleFont, scaleFontSize, axisColor, unit.ToString());
            }
        }





		//=============== 時刻計測 ===============

		//
        // 指定された日時の Unix 時刻を返します。
        //
        // 引数1. 日時
        //
        // 戻値 Unix 時刻
        //
        private Int64 ToUnixTime(DateTime dt)
        {

			// Unix 時刻を計算
            DateTimeOffset dtOffset = new DateTimeOffset(dt.Ticks, new TimeSpan(+9, 0, 0));
            // dt's ticks are read as a time at a fixed UTC+9 offset, whatever the machine's zone,
            // before the value is turned into seconds since the Unix epoch.
            return dtOffset.ToUnixTimeSeconds();
        }


		//
        // 指定された Unix 時刻の日時を返します。
        //
        // 引数1. Unix 時刻
        //
        // 戻値 日付時刻
        //
        private DateTime FromUnixTime(Int64 unixTime)
        {

			//unixTimeをDateTimeに変換
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;

        }





		//=============== 制限管理 ===============

		//期限チェック
        //----------------------------------
        private bool KeyCheck()
		{

            //レジストリオブジェクトの取得
            RegistryKey key1 = Registry.CurrentUser.OpenSubKey(target, false);

            //期間試用中
            if (key1 == null)
            {
                // No key yet means a first run. The current time is stored as a QWord start mark,
                // which begins the trial period, and the call reports success.
                key1 = Registry.CurrentUser.CreateSubKey(target);
                Int64 getDotNetTime = ToUnixTime(DateTime.Now);
                key1.SetValue(KEYCODE, getDotNetTime, RegistryValueKind.QWord);
                key1.Close();
                return true;
            }

            //値の取得 8バイト整数型で取得
            Int64 favoretNumber1 = (Int64)key1.GetValue(KEYCODE);

            //リソースの解放
            key1.Close();

            //期間満了ライセンスの場合
			if (favoretNumber1 == CHECKTIME)
			{
				// A stored value equal to CHECKTIME is the mark written by Registration; the
				// elapsed-days check is skipped entirely.
				return true;	//期間制限なし！喜びましょう(^^)
			}
			else
			{

            //経過時間日数の算出
            //試用開始日より起算し、残りの使用可能日数を表示
                TimeSpan ts = DateTime.Now - FromUnixTime(favoretNumber1);
                // ts.Days counts whole elapsed days, truncated, and days 0 through 100 are
                // allowed. Example: 95 days gives left = 5, so the warning shows 5 and the call
                // returns true; 101 days shows msgPeriod and returns false.
                if (ts.Days <= 100)
				{

			    int left = 100 - ts.Days;
					if (left <= 10)
					{
						// Shown on every KeyCheck call, so on every PlotBEGIN, during the last 10
						// days.
						MessageBox.Show(msgHalfwayHead + left.ToString() + msgHalfwayBody, "Infomation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					return true;
				}
				else
				{
					MessageBox.Show(msgPeriod, "Infomation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
			}
        }





		//ユーザー登録要求
        //----------------------------------
        public bool Registration(string keycode)
        {

            // GetSum adds the UTF-16 code unit values of the key. On a match, CHECKTIME is written
            // to the same value KeyCheck reads, which makes later checks skip the day count.
            if (GetSum(keycode) == LICENCE)
            {
                // CreateSubKey opens the key if it already exists, so this overwrites any stored
                // trial start time.
                RegistryKey key2 = Registry.CurrentUser.CreateSubKey(target);
                key2.SetValue(KEYCODE, CHECKTIME, RegistryValueKind.QWord);
                key2.Close();
                MessageBox.Show(msgRegOk, "Infomation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }
            else
            {
                MessageBox.Show(msgRegError, "Infomation", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }




        //モジュール管理
        //キーの総和を算出
        private long GetSum(string keycode)
        {
            // An empty key sums to 0; a null key throws at keycode.Length.
            long sum = 0;
            for (int i = 0; i < keycode.Length; i++)
            {
                //Unicordeであれば上位に2バイト格納されるため"keycode[i] && 0x0FF"として最下位バイトを
                //抜き出す必要はない
                sum += keycode[i];
            }
            return sum;
        }






		//=============== 製図ツール ===============

        //直線の作図
        public void DirectDrawLine(int x1, int y1, int x2, int y2)
        {

            // Coordinates here are device pixels with no conversion. The call returns silently
            // before AxisInitialize or after PlotEND.
            if (stateProc == false) return;

            // A new Pen is built from the current shared settings on each call and disposed right
            // after, so setting changes take effect on the next call.
            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawLine(pen, x1, y1, x2, y2);
            pen.Dispose();
        }

        public void DirectDrawLine(Point Sp, Point Ep)
        {
            DirectDrawLine(Sp.X, Sp.Y, Ep.X, Ep.Y);
        }





        //四角形の作図
        public void DirectDrawRectangle(Rectangle rect)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawRectangle(pen, rect);
            pen.Dispose();
        }

        public void DirectFillRectangle(Rectangle rect)
        {

            if (stateProc == false) return;

            // Fills use penColor's RGB with brushAlpha; there is no separate fill colour.
            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillRectangle(brush, rect);
            brush.Dispose();

        }





        //楕円の作図
        public void DirectDrawEllipse(Rectangle rect)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawEllipse(pen, rect);
            pen.Dispose();
        }

        public void DirectFillEllipse(Rectangle rect)
        {

            if (stateProc == false) return;

            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillEllipse(brush, rect);
            brush.Dispose();

        }





        //円の作図
        public void DirectDrawCircle(Point center, int r)
        {

            // The bounding square has side 2r centred on the point. Example: center (100,100),
            // r=10 gives rect (90,90,20,20). The stateProc check happens in DirectDrawEllipse.
            Rectangle rect = new Rectangle();

            rect.X = center.X - r;
            rect.Y = center.Y - r;
            rect.Width = 2 * r;
            rect.Height = 2 * r;

            DirectDrawEllipse(rect);
        }

        public void DirectFillCircle(Point center, int r)
        {

            Rectangle rect = new Rectangle();

            rect.X = center.X - r;
            rect.Y = center.Y - r;
            rect.Width = 2 * r;
            rect.Height = 2 * r;

            DirectFillEllipse(rect);
        }





        //円弧の作図
        public void DirectDrawArc(Rectangle rect, float start, float sweep)
        {

            if (stateProc == false) return;

            // GDI+ measures angles clockwise from +x because device y points down. Negating both
            // values makes start and sweep counterclockwise, as in math. Example: start=30,
            // sweep=60 becomes 330 and -60, which draws visually from 30° to 90°.
            start = 360 - start;
            sweep = -sweep;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawArc(pen, rect, start, sweep);
            pen.Dispose();
        }

        public void DirectDrawPie(Rectangle rect, float start, float sweep)
        {

            if (stateProc == false) return;

            // Same angle flip as DirectDrawArc.
            start = 360 - start;
            sweep = -sweep;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawPie(pen, rect, start, sweep);
            pen.Dispose();
        }

        public void DirectFillPie(Rectangle rect, float start, float sweep)
        {

            if (stateProc == false) return;

            // Same angle flip as DirectDrawArc; the pie is filled with penColor RGB and
            // brushAlpha.
            start = 360 - start;
            sweep = -sweep;

            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillPie(brush, rect, start, sweep);
            brush.Dispose();
        }





        //多角形の作図
        public void DirectDrawPolygon(Point[] points)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawPolygon(pen, points);
            pen.Dispose();
        }

        public void DirectFillPolygon(Point[] points, FillMode mode)
        {

            if (stateProc == false) return;

            // The mode decides how overlapping parts of a self-crossing polygon are filled.
            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillPolygon(brush, points, mode);
            brush.Dispose();

        }





        //折れ線の作図
        public void DirectDrawLines(Point[] points)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawLines(pen, points);
            pen.Dispose();

        }





        //カーブの作図
        public void DirectDrawCurve(Point[] points, float tension)
        {

            if (stateProc == false) return;

            // Negative tension is raised to 0, which gives straight segments between points; there
            // is no upper limit.
            if (tension < 0)
            {
                tension = 0;
            }

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawCurve(pen, points, tension);
            pen.Dispose();

        }

        public void DirectDrawClosedCurve(Point[] points, float tension)
        {

            if (stateProc == false) return;

            if (tension < 0)
            {
                tension = 0;
            }

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            // Only an outline is drawn; the FillMode argument is passed because this
            // DrawClosedCurve overload requires one.
            gr.DrawClosedCurve(pen, points, tension, FillMode.Winding);
            pen.Dispose();

        }





        //ベジェ曲線の作図
        public void DirectDrawBezier(Point point1, Point point2, Point point3, Point point4)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawBezier(pen, point1, point2, point3, point4);
            pen.Dispose();

        }

        public void DirectDrawBeziers(Point[] points)
        {

            if (stateProc == false) return;

            // A Bezier chain needs 3n+1 points (4, 7, 10, ...). Any other count shows a message
            // box and nothing is drawn.
            if ((points.GetLength(0) - 1) % 3 != 0)
            {
                MessageBox.Show("DirectDrawBeziers : 配列の要素数が不正です", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawBeziers(pen, points);
            pen.Dispose();

        }





        //領域の作図
        public void DirectFillRegion(Region region)
        {

            if (stateProc == false) return;

            // The region is given in device coordinates and is filled with penColor RGB and
            // brushAlpha.
            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillRegion(brush, region);
            brush.Dispose();

        }





        //パスの作図
        public void DirectDrawPath(GraphicsPath path)
        {

            if (stateProc == false) return;

            Pen pen = new Pen(penColor, penWidth);
            pen.DashStyle = penStyle;
            gr.DrawPath(pen, path);
            pen.Dispose();

        }

        public void DirectFillPath(GraphicsPath path)
        {

            if (stateProc == false) return;

            SolidBrush brush = new SolidBrush(Color.FromArgb(brushAlpha, penColor.R, penColor.G, penColor.B));
            gr.FillPath(brush, path);
            brush.Dispose();

        }





        //ペンを移動
        public void Move(Double x, Double y)
        {

            // The segment goes from the stored position to the new one, both converted with
            // Transrate. Example: PenUp, Move(0,0), PenDown, Move(1,1) draws one segment, and a
            // following Move(2,0) continues from (1,1).
            if (penCondition == Penstatus.PENDOWN)
            {
                DirectDrawLine(Transrate(penposX, penposY), Transrate(x, y));
            }

            // The position is updated even while the pen is up, so the next drawn segment starts
            // here.
            penposX = x;
            penposY = y;

        }





        //点の作図
        public void DrawDot(Double x, Double y)
        {

            Point Sp = Transrate(x, y);
            Rectangle rect = new Rectangle();

            // penWidth/2 is integer division. Width 4 gives an offset of 2 and a 4x4 dot centred
            // on the point; width 1 gives offset 0 and a 1x1 dot.
            rect.X = Sp.X - penWidth / 2;
            rect.Y = Sp.Y - penWidth / 2;
            rect.Width = penWidth;
            rect.Height = penWidth;

            DirectFillEllipse(rect);

        }





        //線の作図
        public void DrawLine(Double x1, Double y1, Double x2, Double y2)
        {

            DirectDrawLine(Transrate(x1, y1), Transrate(x2, y2));

        }





        //四角形の作図
        public void DrawRectangle(Double x1, Double y1, Double x2, Double y2)
        {
            // TransrateRect sorts the corners after the Y flip, so any two opposite corners in
            // graph units work.
            DirectDrawRectangle(TransrateRect(x1, y1, x2, y2));
        }

        public void FillRectangle(Double x1, Double y1, Double x2, Double y2)
        {
            DirectFillRectangle(TransrateRect(x1, y1, x2, y2));
        }





        //楕円の作図
        public void DrawEllipse(Double x1, Double y1, Double x2, Double y2)
        {
            DirectDrawEllipse(TransrateRect(x1, y1, x2, y2));
        }

        public void FillEllipse(Double x1, Double y1, Double x2, Double y2)
        {
            DirectFillEllipse(TransrateRect(x1, y1, x2, y2));
        }





        //円の作図
        public void DrawCircle(Double x, Double y, Double r)
        {
            // r is in graph units. Since AxisInitialize makes both axes use the same
            // pixels-per-unit scale, the circle stays round on screen.
            DrawEllipse(x - r, y - r, x + r, y + r);
        }

        public void FillCircle(Double x, Double y, Double r)
        {
            FillEllipse(x - r, y - r, x + r, y + r);
        }





        //円弧の作図
        public void DrawArc(Double x1, Double y1, Double x2, Double y2, float start, float sweep)
        {
            // Angles use the counterclockwise convention of DirectDrawArc.
            DirectDrawArc(TransrateRect(x1, y1, x2, y2), start, sweep);
        }

        public void DrawArc(Double x, Double y, Double r, float start, float sweep)
        {
            // Bounding square of side 2r around (x,y) in graph units; the angles are passed on
            // unchanged.
            DrawArc(x - r, y - r, x + r, y + r, start, sweep);
        }

        public void DrawPie(Double x1, Double y1, Double x2, Double y2, float start, float sweep)
        {
            DirectDrawPie(TransrateRect(x1, y1, x2, y2), start, sweep);
        }

        public void FillPie(Double x1, Double y1, Double x2, Double y2, float start, float sweep)
        {
            DirectFillPie(TransrateRect(x1, y1, x2, y2), start, sweep);
        }





        //多角形の作図
        public void DrawPolygon(Double[,] array)
        {

            // Each row of array is one vertex: column 0 is x and column 1 is y. Further columns
            // are ignored, and fewer than two columns throws.
            int vertex;
            Point[] points;

            vertex = array.GetLength(0);
            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectDrawPolygon(points);

        }

        public void FillPolygon(Double[,] array, FillMode mode)
        {

            int vertex;
            Point[] points;

            // Same row layout as DrawPolygon; mode is passed through to DirectFillPolygon.
            vertex = array.GetLength(0);
            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectFillPolygon(points, mode);

        }





        //折れ線の作図
        public void DrawLines(Double[,] array)
        {

            int vertex;
            Point[] points;

            // Same row layout as DrawPolygon; the points are joined in row order without closing
            // the shape.
            vertex = array.GetLength(0);
            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectDrawLines(points);

        }





        //カーブの作図
        public void DrawCurve(Double[,] array, float tension)
        {

            int vertex;
            Point[] points;

            // Same row layout as DrawPolygon; the tension is clamped by DirectDrawCurve.
            vertex = array.GetLength(0);
            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectDrawCurve(points, tension);

        }





        public void DrawClosedCurve(Double[,] array, float tension)
        {

            int vertex;
            Point[] points;

            // Same row layout as DrawPolygon; the curve also joins the last point back to the
            // first.
            vertex = array.GetLength(0);
            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectDrawClosedCurve(points, tension);

        }





        //ベジェ曲線の作図
        public void DrawBezier(Double[,] array)
        {

            // Exactly four rows are needed; any other count returns without a message, unlike
            // DrawBeziers.
            if (array.GetLength(0) != 4) return;

            Point point1;
            Point point2;
            Point point3;
            Point point4;

            point1 = Transrate(array[0, 0], array[0, 1]);
            point2 = Transrate(array[1, 0], array[1, 1]);
            point3 = Transrate(array[2, 0], array[2, 1]);
            point4 = Transrate(array[3, 0], array[3, 1]);

            DirectDrawBezier(point1, point2, point3, point4);

        }


        public void DrawBeziers(Double[,] array)
        {

            int vertex;
            Point[] points;

            vertex = array.GetLength(0);

            // The point count is checked before conversion, so a bad array shows the message
            // without calling Transrate. DirectDrawBeziers runs the same check again.
            if ((vertex - 1) % 3 != 0)
            {
                MessageBox.Show("DrawBeziers : 配列の要素数が不正です", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            points = new Point[vertex];

            for (int i = 0; i < vertex; i++)
            {
                points[i] = Transrate(array[i, 0], array[i, 1]);
            }

            DirectDrawBeziers(points);

        }





		//=============== プロシージャ宣言と初期化(PlotBEGIN,AxisInitialize) ===============

        //PlotBEGIN文
        public void PlotBEGIN(Graphics obj, Size size)
        {

            // KeyCheck runs first, so an expired trial leaves stateBegin false. A later
            // AxisInitialize then reports msgBefor and nothing is drawn.
            if (KeyCheck() == false) return; //期限チェック
            if (BeginCheck() == false) return; //構文チェック

            //描画対象とサイズを保存
            gr = obj;
            // This size drives all coordinate scaling, so it should match the area the Graphics
            // actually draws into.
            frameSize = size;
        }

        private bool BeginCheck()
        {

            // The first call claims the session. On a duplicate, the message is shown and
            // PlotBEGIN keeps the Graphics from the first call.
            if (stateBegin == false)
            {
                stateBegin = true;
                return true;
            }

            MessageBox.Show(msgOverlap, "構文エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }


        //PlotEND文
        public void PlotEND()
        {

            if (stateBegin == false)
            {
                MessageBox.Show(msgNotBegin, "構文エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            //PlotBEGIN文の復帰
            stateBegin = false;
            // Disposes the Graphics passed to PlotBEGIN. The caller must not use it afterwards,
            // and each new session needs a fresh Graphics through PlotBEGIN.
            stateProc = false;
            gr.Dispose();
        }


        //AxisInitialize文
        public void AxisInitialize(double xmin, double ymin, double xmax, double ymax)
        {

            // Set before the check and cleared again when there is no active PlotBEGIN.
            stateProc = true;

            if (stateBegin == false)
            {
                stateProc = false;
                MessageBox.Show(msgBefor, "構文エラー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // 縦横比の計算
            // gdV = 1 に規格化した縦横比
            // gdH = 1 に規格化した縦横比
            // sLr 補正係数

            Xmin = xmin;
            Ymin = ymin;
            Xmax = xmax;
            Ymax = ymax;

            // gdV is height/width of the frame, gdH is |yrange/xrange|, and one axis range is
            // widened by their ratio so both axes share a scale. Example: frame 400x300 with x and
            // y both 0..10 gives gdV = 0.75, gdH = 1, sLr = 0.75. The first branch then makes X
            // run from -1.667 to 11.667, so both axes use 30 px per unit.
            double gdV = (double)frameSize.Height / frameSize.Width;
            double gdH = Math.Abs((Ymax - Ymin) / (Xmax - Xmin));
            double sLr = gdV / gdH;

            // If the graph is relatively taller than the frame, X is stretched about its centre;
            // otherwise Y is stretched about its centre (sLr > 1). Either way, the requested range
            // stays inside the new one.
            if (gdH >= gdV)
            {
                double centx = (Xmax + Xmin) / 2;
                Xmax = (Xmax - centx) / sLr + centx;
                Xmin = (Xmin - centx) / sLr + centx;
            }
            else
            {
                double centy = (Ymax + Ymin) / 2;
                Ymax = (Ymax - centy) * sLr + centy;
                Ymin = (Ymin - centy) * sLr + centy;
            }

        }




        // グラフからデバイス座標へ変換
        public Point Transrate(Double x, Double y)
        {

            Double tmX;
            Double tmY;

            // Y is flipped so larger graph y is higher on screen. With the AxisInitialize example
            // above, (5,5) maps to tmX = 30 * 6.667 = 200 and tmY = 300 - 30 * 5 = 150.
            tmX = frameSize.Width / (Xmax - Xmin) * (x - Xmin);
            tmY = -frameSize.Height / (Ymax - Ymin) * (y - Ymin) + frameSize.Height;

            // The cast truncates toward zero rather than rounding.
            return new Point((int)tmX, (int)tmY);

        }


        //長さのグラフからデバイス座標への変換
        public int Transrate(Double length)
        {

            // Uses only the X scale, which equals the Y scale after AxisInitialize.
            return (int)(frameSize.Width / (Xmax - Xmin) * length);

        }


        //グラフ座標矩形からデバイス矩形への変換
        public Rectangle TransrateRect(Double x1, Double y1, Double x2, Double y2)
        {

            CBox box;

            // Both corners are converted first, then CBox orders them, because the Y flip swaps
            // top and bottom.
            box = new CBox(Transrate(x1, y1), Transrate(x2, y2));

            return new Rectangle(box.X, box.Y, box.Width, box.Height);

        }


        //デバイス座標からグラフ座標への変換
        public double Device2User(int delta)
        {

            // Inverse of the length form of Transrate. At 30 px per unit, a delta of 3 pixels
            // gives 0.1 graph units.
            return (Xmax - Xmin) / frameSize.Width * delta;
        }





		//=============== システム管理系 ===============

        public void Clear(Color color)
        {

            // Checks stateBegin rather than stateProc, so clearing works after PlotBEGIN even
            // before AxisInitialize.
            if (stateBegin == false) return;

            gr.Clear(color);

        }


        public void Clear()
        {

            Clear(Color.White);

        }





		//=============== プロシージャ宣言の実行(ペンと文字) ===============

		//ペンの管理
        //-----------------------------
        //ペンの書き込み制御

        public void PenUp()
        {

            // Only Move reads the pen state; the other drawing methods always draw.
            penCondition = Penstatus.PENUP;

        }

        public void PenDown()
        {

            penCondition = Penstatus.PENDOWN;

        }





		//ペン色の指定
        public void SetPenColor(Color color)
        {
            penColor = color;
        }


        //ペン幅の指定
        public void SetPenWidth(int width)
        {

            // Values below 1 are raised to 1.
            if (width < 1) width = 1;

            penWidth = width;
        }


        //ペンスタイルの指定
        public void SetPenStyle(DashStyle style)
        {
            penStyle = style;
        }


        //透明度の指定
        public void SetBrushAlpha(int alpha)
        {

            // Clamped to the 0..255 range that Color.FromArgb accepts.
            if (alpha < 0) alpha = 0;
            if (alpha > 255) alpha = 255;

            brushAlpha = alpha;
        }


        //ペンパラメータのリセット
        public void ResetPenParm()
        {

            // Lifts the pen as well as restoring the defaults; the stored pen position is left
            // unchanged.
            penCondition = Penstatus.PENUP;

            penColor = Color.Black;
            penWidth = 1;
            penStyle = DashStyle.Solid;
            brushAlpha = 255;

        }





        //文字の表示
        //-------------------------------

		//文字フォントの指定
        public void SetStringFont(string font)
        {
            // Used by the shorter DrawString overloads that take no font argument.
            stringFont = font;
        }


		//文字色の指定
        public void SetStringColor(Color color)
        {
            stringColor = color;
        }


		//文字透明度の指定
        public void SetStringAlpha(int alpha)
        {

            // Clamped to 0..255, as for brushAlpha.
            if (alpha < 0) alpha = 0;
            if (alpha > 255) alpha = 255;

            stringAlpha = alpha;
        }




        //文字描画の基礎(それほど用いない脅威のオーバーロード)
        public void DrawString(Double x, Double y, int pos, string font, int size, Color color, string msg, float angle)
        {

            if (stateProc == false) return;

            StringFormat strFormat = new StringFormat();

		//文字位置の調整
            switch (pos)
            {
                // pos is a 3x3 grid: pos % 3 picks horizontal near/center/far, and pos / 3 picks
                // vertical top/center/bottom. Values outside 0..8 keep the StringFormat defaults,
                // which match case 0.
                case 0:
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.LineAlignment = StringAlignment.Near;
                    break;
                case 1:
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Near;
                    break;
                case 2:
                    strFormat.Alignment = StringAlignment.Far;
                    strFormat.LineAlignment = StringAlignment.Near;
                    break;
                case 3:
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.LineAlignment = StringAlignment.Center;
                    break;
                case 4:
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Center;
                    break;
                case 5:
                    strFormat.Alignment = StringAlignment.Far;
                    strFormat.LineAlignment = StringAlignment.Center;
                    break;
                case 6:
                    strFormat.Alignment = StringAlignment.Near;
                    strFormat.LineAlignment = StringAlignment.Far;
                    break;
                case 7:
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Far;
                    break;
                case 8:
                    strFormat.Alignment = StringAlignment.Far;
                    strFormat.LineAlignment = StringAlignment.Far;
                    break;
            }

		//画用のブラシを作る
            Point sp = Transrate(x, y);

            SolidBrush mySB = new SolidBrush(Color.FromArgb(stringAlpha, color.R, color.G, color.B));

            if (angle != 0)
            {
                // angle is counterclockwise in degrees. GDI+ rotates clockwise on screen, hence
                // 360 - angle, with the rotation centred on the text anchor.
                RotateAt(gr, sp.X, sp.Y, 360-angle);

            }

            // The Font constructor takes size in points, so the text size does not follow the
            // graph scale.
            Font myFont = new Font(font, size);
            gr.DrawString(msg, myFont, mySB, sp.X, sp.Y, strFormat);

            if (angle != 0)
            {
                // Clears the whole transform, including any transform set on the Graphics before
                // this call, so later drawing is not rotated.
                gr.ResetTransform();
            }

            mySB.Dispose();
            myFont.Dispose();
            strFormat.Dispose();

        }

        //文字列を回転させるときに用いるお助け関数
        private void RotateAt(Graphics gr, int cx, int cy, float angle)
        {
            // Each step is appended, so the order is: move the anchor to the origin, rotate, then
            // move back, which gives a rotation about (cx,cy).
            gr.ResetTransform();
            gr.TranslateTransform(-cx, -cy, MatrixOrder.Append);
            gr.RotateTransform(angle, MatrixOrder.Append);
            gr.TranslateTransform(cx, cy, MatrixOrder.Append);
        }





        //文字を描画(読みやすさを考慮してそこそこオーバーロードしているのでお間違えなく)
        public void DrawString(Double x, Double y, int pos, string font, int size, Color color, string msg)
        {
            // Same as the base overload with no rotation.
            DrawString(x, y, pos, font, size, color, msg, 0);
        }

        public void DrawString(Double x, Double y, int pos, int size, string msg, float angle)
        {
            // Uses stringFont and stringColor instead of explicit font and colour arguments.
            DrawString(x, y, pos, stringFont, size, stringColor, msg, angle);
        }

        public void DrawString(Double x, Double y, int pos, int size, string msg)
        {
            // Uses stringFont and stringColor with no rotation.
            DrawString(x, y, pos, stringFont, size, stringColor, msg, 0);
        }

        public void DrawString(Double x, Double y, int size, string msg, float angle)
        {
            // pos 0 anchors the text's top-left corner at (x,y).
            DrawString(x, y, 0, stringFont, size, stringColor, msg, angle);
        }

        public void DrawString(Double x, Double y, int size, string msg)
        {
            // Top-left anchored, unrotated text in the shared font and colour.
            DrawString(x, y, 0, stringFont, size, stringColor, msg, 0);
        }

    }
}
