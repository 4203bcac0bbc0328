using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;

namespace SoltaLix.NSDSettingsEditor
{
    /// <summary>
    /// Makes the cursor shown while grid rows are dragged: an arrow beside the dragged channels'
    /// names.
    /// </summary>
    public class GridDragImageHelper
    {
        private const int MaxLines = 6;
        private readonly GridView view;

        public GridDragImageHelper(GridView view)
        {
            this.view = view;
        }

        public Cursor GetDragCursor(List<int> rowHandles, Point location)
        {
            return CreateCursor(rowHandles.Select(handle => Convert.ToString(view.GetRow(handle))).ToList());
        }

        /// <summary>
        /// Draws the lines into a 32-bit cursor whose hot spot is the arrow's tip, and loads it from
        /// its .cur bytes. Past MaxLines the rest are counted in one line.
        /// </summary>
        internal static Cursor CreateCursor(List<string> lines)
        {
            if (lines.Count > MaxLines)
                lines = lines.Take(MaxLines - 1).Concat(new[] { string.Format("... {0} more", lines.Count - MaxLines + 1) }).ToList();
            const int width = 200;
            int height = 16 + lines.Count * 16;
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
                {
                    graphics.Clear(Color.Transparent);
                    graphics.FillPolygon(Brushes.Black, new[] { new Point(0, 0), new Point(0, 12), new Point(8, 8) });
                    Rectangle box = new Rectangle(10, 12, width - 11, lines.Count * 16 + 3);
                    graphics.FillRectangle(Brushes.LightYellow, box);
                    graphics.DrawRectangle(Pens.Gray, box);
                    for (int i = 0; i < lines.Count; i++)
                        graphics.DrawString(lines[i], font, Brushes.Black, new RectangleF(12, 14 + i * 16, width - 14, 16));
                }
                return new Cursor(new MemoryStream(CursorBytes(bitmap)));
            }
        }

        private static byte[] CursorBytes(Bitmap bitmap)
        {
            int maskStride = (bitmap.Width + 31) / 32 * 4;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            int imageSize = 40 + bitmap.Width * bitmap.Height * 4 + maskStride * bitmap.Height;
            // Directory: one cursor image, hot spot at 0,0, starting after these 22 bytes.
            writer.Write((short)0); writer.Write((short)2); writer.Write((short)1);
            writer.Write((byte)bitmap.Width); writer.Write((byte)bitmap.Height); writer.Write((short)0);
            writer.Write((short)0); writer.Write((short)0); writer.Write(imageSize); writer.Write(22);
            // Bitmap header: the height counts the colour rows and the mask rows.
            writer.Write(40); writer.Write(bitmap.Width); writer.Write(bitmap.Height * 2);
            writer.Write((short)1); writer.Write((short)32);
            writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            byte[] mask = new byte[maskStride * bitmap.Height];
            for (int y = bitmap.Height - 1; y >= 0; y--)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color color = bitmap.GetPixel(x, y);
                    writer.Write(color.ToArgb());
                    if (color.A == 0) mask[(bitmap.Height - 1 - y) * maskStride + x / 8] |= (byte)(0x80 >> (x % 8));
                }
            }
            writer.Write(mask);
            return stream.ToArray();
        }
    }
}
