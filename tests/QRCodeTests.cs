/*
 * Checks QR code generation by reading the images back with ZXing. Encode gives PNG bytes, which
 * are loaded into a Bitmap, while EncodeToBitmap gives a Bitmap directly. Each test checks the
 * image size and that the decoded text equals Code.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using OBDAVIO.Lib.Data.Coding;
using Xunit;

namespace OBDAVIO.Lib.Tests
{
    public class QRCodeTests
    {
        private const string Code = "https://example.org/item/42";

        private static string Decode(Bitmap bitmap)
        {
            // Gives null when ZXing finds no code, so a failed read shows up as a mismatch against
            // Code rather than as an exception.
            return new ZXing.BarcodeReader().Decode(bitmap)?.Text;
        }

        private static Bitmap LoadPng(byte[] png)
        {
            return new Bitmap(new MemoryStream(png));
        }

        [Fact]
        public void EncodeGivesSquarePngOfTheCode()
        {
            byte[] bytes = QRCode.Encode(Code, 200);
            Bitmap png = LoadPng(bytes);

            // the bytes end with the PNG's IEND chunk and its CRC, nothing after it
            Assert.Equal(new byte[] { 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 }, bytes.Skip(bytes.Length - 8));
            Assert.Equal(new Size(200, 200), png.Size);
            Assert.Equal(Code, Decode(png));
        }

        [Fact]
        public void EncodeToBitmapGivesSquareBitmapOfTheCode()
        {
            Bitmap bitmap = QRCode.EncodeToBitmap(Code, 150);

            Assert.Equal(new Size(150, 150), bitmap.Size);
            Assert.Equal(Code, Decode(bitmap));
        }

        [Fact]
        public void EncodeWithTitleAndCodeStringAddsThemAroundTheCode()
        {
            Bitmap withText = LoadPng(QRCode.Encode(Code, 200, true, "Item 42"));
            Bitmap plain = LoadPng(QRCode.Encode(Code, 200, false, ""));

            Assert.Equal(200, withText.Width);
            // The title and code string add rows to the image, while its width stays at the
            // requested 200 and the code stays readable.
            Assert.True(withText.Height > 200);
            Assert.Equal(Code, Decode(withText));
            Assert.Equal(new Size(200, 200), plain.Size);
        }
    }
}
