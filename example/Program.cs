/*
 * Opens a window that shows a sine curve. The constructor draws the whole plot once with
 * GraphLibrary into an off-screen bitmap, then gives the finished bitmap to a picture box that
 * fills the form. The calls run in the order the library's tests expect: PlotBEGIN, Clear,
 * AxisInitialize, then the axes, the curve and the text, and finally PlotEND.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ralrevan;

namespace Example
{
    public class ExampleForm : Form
    {
        private PictureBox pictureBox = new PictureBox();

        public ExampleForm()
        {
            Text = "GraphLibrary";
            ClientSize = new Size(480, 360);
            pictureBox.Dock = DockStyle.Fill;
            Controls.Add(pictureBox);

            Bitmap canvas = new Bitmap(pictureBox.Width, pictureBox.Height);
            GraphLibrary graph = new GraphLibrary();

            graph.PlotBEGIN(Graphics.FromImage(canvas), pictureBox.Size);
            graph.Clear();
            graph.AxisInitialize(-1, -1.5, 7, 1.5);
            graph.AxisX(0, 6, 0.5, 1, "x");
            graph.AxisY(-1, 1, 0.25, 0.5, "sin x");

            // y = sin x を折れ線で描く
            Double[,] curve = new Double[61, 2];
            for (int i = 0; i <= 60; i++)
            {
                // Sixty-one samples at steps of 0.1 cover x from 0 to 6, the same span as the X
                // axis drawn above.
                curve[i, 0] = i / 10.0;
                curve[i, 1] = Math.Sin(i / 10.0);
            }
            graph.SetPenColor(Color.Blue);
            graph.SetPenWidth(2);
            graph.DrawLines(curve);

            graph.DrawString(3, 1.3, 1, 12, "y = sin x");
            graph.PlotEND();

            pictureBox.Image = canvas;
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new ExampleForm());
        }
    }
}
