/*
 * Base class for the GraphLibrary tests. xUnit creates a new instance for each test, so every test
 * gets a fresh GraphLibrary and a new 200×200 bitmap, and the constructor deletes the trial record
 * in the current user's registry so a fresh trial begins. Dispose puts back the value that was
 * there before. The helpers measure ink against a white background and collect the captions of
 * dialogs opened during an action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using Ralrevan;
using Xunit;

// 試用期間のレジストリを共有するため、テストは一つずつ実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GraphLibraryTests
{
    // 各テストを新しい試用期間で始め、レジストリを元の状態に戻す
    public class PlotTest : IDisposable
    {
        /// <summary>
        /// Registry path and value name under which the library keeps its trial start; the tests
        /// read and write it directly.
        /// </summary>
        protected const string target = @"Software\Ralrevan\GraphLibrary";
        protected const string KEYCODE = "VegaAltair";

        /// <summary>
        /// Records whether the key existed before the test, and its trial value, so that Dispose
        /// can restore them.
        /// </summary>
        private readonly bool keyExisted;
        private readonly object savedValue;

        protected GraphLibrary graph = new GraphLibrary();
        protected Bitmap bitmap = new Bitmap(200, 200);

        public PlotTest()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(target, false);
            keyExisted = key != null;
            if (keyExisted)
            {
                savedValue = key.GetValue(KEYCODE);
                key.Close();
            }
            // Passing false lets the delete finish quietly when the key is missing.
            Registry.CurrentUser.DeleteSubKeyTree(target, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(target, false);
            if (keyExisted)
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(target);
                // Only the trial value is written back, and only if it was present; a key that
                // existed without it is recreated empty.
                if (savedValue != null) key.SetValue(KEYCODE, savedValue, RegistryValueKind.QWord);
                key.Close();
            }
            bitmap.Dispose();
        }

        // 白紙のビットマップに PlotBEGIN する (200x200 で 0..10 なら 1 単位 20 px, 原点は左下)
        protected void Begin(double xmin, double ymin, double xmax, double ymax)
        {
            graph.PlotBEGIN(Graphics.FromImage(bitmap), bitmap.Size);
            graph.Clear();
            graph.AxisInitialize(xmin, ymin, xmax, ymax);
        }

        protected void Begin()
        {
            Begin(0, 0, 10, 10);
        }

        // 白以外の画素を含む最小の矩形 (何も描かれていなければ Rectangle.Empty)
        protected Rectangle InkBounds(Bitmap image, Rectangle area)
        {
            // right stays −1 until a non-white pixel turns up, which marks the empty case. Because
            // the found pixels are inclusive, FromLTRB gets right + 1 and bottom + 1; a single ink
            // pixel at (5,7), for example, gives Rectangle(5,7,1,1).
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    // The comparison is by ARGB, so any transparent or off-white pixel counts as
                    // ink.
                    if (image.GetPixel(x, y).ToArgb() == Color.White.ToArgb()) continue;
                    left = Math.Min(left, x);
                    top = Math.Min(top, y);
                    right = Math.Max(right, x);
                    bottom = Math.Max(bottom, y);
                }
            }
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        protected Rectangle InkBounds(Rectangle area)
        {
            return InkBounds(bitmap, area);
        }

        protected bool Inked(int x, int y)
        {
            return InkBounds(new Rectangle(x, y, 1, 1)).IsEmpty == false;
        }

        protected int Argb(int x, int y)
        {
            return bitmap.GetPixel(x, y).ToArgb();
        }

        // action の中で出たメッセージボックスを閉じ、その見出しを返す
        protected static List<string> CloseMessageBoxes(Action action)
        {
            List<string> captions = new List<string>();
            // A Windows Forms timer ticks on this thread only while a message loop runs. A modal
            // window opened by action runs such a loop, which lets the tick close it while action
            // is still blocked.
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += (sender, e) =>
            {
                // The list is copied first because closing a form changes Application.OpenForms
                // during the loop. Captions are kept in the order the windows are closed.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    captions.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            action();
            // The timer is disposed once action returns, so no later tick can close other windows.
            timer.Dispose();
            return captions;
        }
    }
}
