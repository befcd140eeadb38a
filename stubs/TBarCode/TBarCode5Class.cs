// Stand-in for TEC-IT TBarCode 5 (TBarCode5.ocx, COM class TBARCODE5Lib.TBarCode5Class), with the members HTKK calls
// (SpreadPrint2: BarCode, LicenseMe, Text, BCDraw). It draws PDF417 through ZXing.Net. It holds no licence key and
// accepts none, so like the real component without a licence it marks what it draws as a demo.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace TBARCODE5Lib
{
    public class TBarCode5Class
    {
        // Height of a PDF417 row, in modules (the least the standard advises).
        private const int RowHeight = 3;

        // ZXing picks the number of columns for an aspect ratio reckoned with rows 2.0 / 0.357 modules high.
        private const float ZXingRowHeight = 2.0f / 0.357f;

        private const string DemoMark = "DEMO";

        private bool licensed;

        /// <summary>Barcode type; only PDF417 is drawn.</summary>
        public tag_BarCType BarCode { get; set; }

        /// <summary>Data of the barcode: one character per byte (the caller's TCVN3 text).</summary>
        public string Text { get; set; }

        /// <summary>
        /// Licenses the component. No key is known to this stand-in, so none passes: the component stays unlicensed and
        /// BCDraw keeps marking the symbol as a demo.
        /// </summary>
        public void LicenseMe(string sLicensee, tag_licKind eKind, int nLicenses, string sLicenseKey, tag_licProduct eProductID)
        {
            licensed = false;
        }

        /// <summary>
        /// Draws the barcode of Text into the rectangle given in device pixels of hDC, keeping the symbol's proportions;
        /// unlicensed, "DEMO" is written under the symbol. Under Mono the HDC is libgdiplus' Graphics itself, which
        /// GetHdc has marked busy: it is freed while drawing and marked busy again, so the caller's ReleaseHdc still holds.
        /// </summary>
        public void BCDraw(IntPtr hDC, int nLeft, int nTop, int nWidth, int nHeight)
        {
            if (BarCode != tag_BarCType.eBC_PDF417)
                throw new NotSupportedException("TBarCode stand-in: only PDF417 is drawn, not " + BarCode);
            if (string.IsNullOrEmpty(Text) || nWidth <= 0 || nHeight <= 0)
                return;

            int markHeight = licensed ? 0 : nHeight / 8;
            RectangleF area = new RectangleF(nLeft, nTop, nWidth, nHeight - markHeight);

            PDF417EncodingOptions options = new PDF417EncodingOptions
            {
                Margin = 0,
                CharacterSet = "ISO-8859-1",
                DisableECI = true,
                ErrorCorrection = PDF417ErrorCorrectionLevel.AUTO,
                AspectRatio = PDF417AspectRatio.A1,
                ImageAspectRatio = area.Width / area.Height * RowHeight / ZXingRowHeight
            };
            BitMatrix symbol = new PDF417Writer().encode(Text, BarcodeFormat.PDF_417, 0, 0, options.Hints);

            bool mono = Type.GetType("Mono.Runtime") != null;
            if (mono)
                GdipReleaseDC(hDC, hDC);
            try
            {
                Graphics g = Graphics.FromHdc(hDC);
                // libgdiplus wraps a printer's Graphics itself (a bitmap's gets a Graphics of its own).
                bool shared = false;
                if (mono)
                {
                    IntPtr own = g.GetHdc();
                    g.ReleaseHdc(own);
                    shared = own == hDC;
                }
                GraphicsState state = g.Save();
                try
                {
                    g.ResetTransform();
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.SmoothingMode = SmoothingMode.None;
                    RectangleF drawn = DrawSymbol(g, symbol, area);
                    if (!licensed)
                        DrawMark(g, new RectangleF(drawn.Left, drawn.Bottom, drawn.Width, markHeight));
                }
                finally
                {
                    g.Restore(state);
                    // The caller's Graphics must outlive this wrapper.
                    if (shared)
                        GC.SuppressFinalize(g);
                    else
                        g.Dispose();
                }
            }
            finally
            {
                if (mono)
                    GdipGetDC(hDC, out _);
            }
        }

        // Paints the dark modules row by row at the largest size that fits the area, centred across it at its top;
        // returns where the symbol went.
        private static RectangleF DrawSymbol(Graphics g, BitMatrix symbol, RectangleF area)
        {
            float module = Math.Min(area.Width / symbol.Width, area.Height / (symbol.Height * RowHeight));
            float width = module * symbol.Width, rowHeight = module * RowHeight;
            float left = area.Left + (area.Width - width) / 2;
            for (int row = 0; row < symbol.Height; row++)
            {
                float top = area.Top + row * rowHeight;
                for (int col = 0; col < symbol.Width; col++)
                {
                    if (!symbol[col, row])
                        continue;
                    int start = col;
                    while (col + 1 < symbol.Width && symbol[col + 1, row])
                        col++;
                    g.FillRectangle(Brushes.Black, left + start * module, top, (col - start + 1) * module, rowHeight);
                }
            }
            return new RectangleF(left, area.Top, width, symbol.Height * rowHeight);
        }

        // Writes the demo mark into a picture first: libgdiplus writes no text on a printer Graphics in pixel units.
        private static void DrawMark(Graphics g, RectangleF band)
        {
            if (band.Width < 1 || band.Height < 1)
                return;
            using (Bitmap mark = new Bitmap((int)Math.Ceiling(band.Width), (int)Math.Ceiling(band.Height)))
            {
                using (Graphics mg = Graphics.FromImage(mark))
                using (Font font = new Font(FontFamily.GenericSansSerif, band.Height * 0.7f, GraphicsUnit.Pixel))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    mg.DrawString(DemoMark, font, Brushes.Black, new RectangleF(0, 0, mark.Width, mark.Height), format);
                g.DrawImage(mark, band);
            }
        }

        [DllImport("gdiplus.dll")]
        private static extern int GdipGetDC(IntPtr graphics, out IntPtr hdc);

        [DllImport("gdiplus.dll")]
        private static extern int GdipReleaseDC(IntPtr graphics, IntPtr hdc);
    }
}
