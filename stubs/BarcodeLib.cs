// Stand-in for BarcodeLib (not served here): the members Products_Framework.GenerateBarcodeImage sets.
// The CODE93 encoding is handed on to ZXing.Net; the bars and the label under them are drawn here.
using System.Drawing;
using ZXing;
using ZXing.OneD;

namespace BarcodeLib
{
    public enum TYPE { CODE93 }

    public enum AlignmentPositions { CENTER }

    public enum LabelPositions { BOTTOMCENTER }

    public class Barcode
    {
        public AlignmentPositions Alignment { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public LabelPositions LabelPosition { get; set; }
        public bool IncludeLabel { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.White;
        public Image EncodedImage { get; private set; }

        /// <summary>
        /// The type argument, Alignment and LabelPosition are ignored in this stub; BarcodeLib
        /// honours them.
        /// </summary>
        public Image Encode(TYPE type, string data)
        {
            var labelHeight = IncludeLabel ? Height / 5 : 0;
            var matrix = new Code93Writer().encode(data, BarcodeFormat.CODE_93, Width, 1);
            var image = new Bitmap(Width, Height);
            using (var graphics = Graphics.FromImage(image))
            using (var bars = new SolidBrush(ForeColor))
            {
                graphics.Clear(BackColor);
                var scale = (float)Width / matrix.Width;
                for (var x = 0; x < matrix.Width; x++)
                    if (matrix[x, 0])
                        graphics.FillRectangle(bars, x * scale, 0, scale, Height - labelHeight);
                if (IncludeLabel)
                    using (var font = new Font(FontFamily.GenericMonospace, labelHeight * 0.6f, GraphicsUnit.Pixel))
                    using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        graphics.DrawString(data, font, bars, new RectangleF(0, Height - labelHeight, Width, labelHeight), format);
            }
            EncodedImage = image;
            return image;
        }
    }
}
