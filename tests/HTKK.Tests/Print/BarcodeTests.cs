/*
 * Checks that a PDF417 symbol drawn with TBarCode into a fixed rectangle of a white page decodes
 * back through ZXing to exactly its text and leaves no ink outside that rectangle. Symbol builds a
 * text of a chosen body length, Draw renders it, and the theory runs a short body and a
 * 960-character one. PrintTests also uses Draw to read back the program's own symbols.
 */
using System;
using System.Drawing;
using System.Text;
using TBARCODE5Lib;
using Xunit;
using ZXing;
using ZXing.Common;

namespace HTKK.Tests.Print
{
    public class BarcodeTests
    {
        // The rectangle SpreadPrint2 gives BCDraw for one symbol, in device pixels.
        private static readonly Rectangle Place = new Rectangle(150, 50, 1000, 420);

        // A symbol as frmHTKKPrintOption cuts it: prefix, up to 960 characters of TCVN3 text (one byte per character), '#'.
        private static string Symbol(int bodyLength)
        {
            StringBuilder body = new StringBuilder();
            // The record is repeated, each with a different amount, until the body is long enough;
            // the next line cuts it to exactly bodyLength, so 40 keeps only the start of the first
            // record.
            for (int i = 0; body.Length < bodyLength; i++)
                body.Append("<S01><S>C«ng ty TNHH Hoµng Anh~0100109106~" + (1250000 + i * 731) + "~~1~</S></S01>");
            return "aa525010100109106   0120240010011" + body.ToString(0, bodyLength) + "#";
        }

        internal static Bitmap Draw(string text)
        {
            // The margins leave white space on every side: 1300 by 520 pixels, 150 left and right,
            // 50 above and below.
            Bitmap page = new Bitmap(Place.Right + 150, Place.Bottom + 50);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                TBarCode5Class barcode = new TBarCode5Class();
                barcode.BarCode = tag_BarCType.eBC_PDF417;
                barcode.LicenseMe("YOUR_LICENSEE_NAME", tag_licKind.eLicKindDeveloper, 10000, "YOUR_LICENSE_KEY", tag_licProduct.eLicProd2D);
                barcode.Text = text;
                IntPtr hDc = g.GetHdc();
                barcode.BCDraw(hDc, Place.X, Place.Y, Place.Width, Place.Height);
                g.ReleaseHdc(hDc);
            }
            return page;
        }

        [Theory]
        [InlineData(40)]
        [InlineData(960)]
        public void DrawnSymbolReadsBackAsTheTextAndStaysInItsRectangle(int bodyLength)
        {
            string text = Symbol(bodyLength);
            using (Bitmap page = Draw(text))
            {
                BarcodeReader reader = new BarcodeReader
                {
                    Options = new DecodingOptions { PossibleFormats = new[] { BarcodeFormat.PDF_417 }, TryHarder = true, CharacterSet = "ISO-8859-1" }
                };
                Result read = reader.Decode(page);
                Assert.NotNull(read);
                Assert.Equal(text, read.Text);

                // Every pixel outside Place must stay light, with red above 128.
                for (int y = 0; y < page.Height; y++)
                    for (int x = 0; x < page.Width; x++)
                        if (!Place.Contains(x, y))
                            Assert.True(page.GetPixel(x, y).R > 128, "ink outside the rectangle at " + x + "," + y);
            }
        }
    }
}
