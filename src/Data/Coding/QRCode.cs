/*
 * Encodes a text as a QR code at error correction level H through ZXing and returns it either as
 * PNG bytes or as a Bitmap, optionally stacking a title above and the encoded text below on a
 * white canvas. The public Encode overloads build a nested Qrcode renderer and pass it to the
 * private Encode, which renders in memory and serialises to PNG. The titled overload caches the
 * calling assembly's location in the static exeConfigPath before opening its configuration, and
 * the private Encode clears that field after each encoding, so the path is looked up again on
 * every titled call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Configuration;

namespace OBDAVIO.Lib.Data.Coding
{
    public class QRCode
    {
        private static string exeConfigPath;
        public static byte[] Encode(string code, int barSize)
        {
            // Plain barcode: no title and no code string, so GenerateQR returns the bare ZXing
            // bitmap.
            return Encode(new Qrcode(), code, barSize);
        }

        private static byte[] Encode(Qrcode qrCode, string code, int barSize)
        {

            // save to memory rather than physically to disk
            MemoryStream msQRCode = new MemoryStream();

            // build the image
            Bitmap b = qrCode.GenerateQR(barSize, barSize, code);

            // save the stream
            using (b)
                b.Save(msQRCode, System.Drawing.Imaging.ImageFormat.Png);

            // flush the settings
            exeConfigPath = null;

            return msQRCode.ToArray(); // return the PNG bytes alone, without the unused end of the buffer
        }

        public static byte[] Encode(string code, int barSize, bool showCodeString, string title)
        {
            System.Configuration.Configuration config = null;

            // Because the private Encode resets exeConfigPath to null, this branch runs on every
            // call, using the assembly that called this method.
            if (string.IsNullOrEmpty(exeConfigPath))
                exeConfigPath = System.Reflection.Assembly.GetCallingAssembly().Location;

            // Any exception, whether from opening the configuration or from rendering, is
            // swallowed and turned into a null result, so callers must check for null.
            try
            {
                config = ConfigurationManager.OpenExeConfiguration(exeConfigPath);
                return Encode(new Qrcode { Title = title, ShowCodeString = showCodeString }, code, barSize);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The returned Bitmap is not disposed here; the caller owns it and must dispose it.
        /// </summary>
        public static Bitmap EncodeToBitmap(string code, int barSize)
        {
            Bitmap qrCodeBitmap;

            Qrcode qrCode = new Qrcode();

            // build the image
            qrCodeBitmap = qrCode.GenerateQR(barSize, barSize, code);

            return qrCodeBitmap;
        }

        /// <summary>
        /// Holds the layout options and the measured item sizes; the size fields keep their values
        /// between GenerateQR calls on one instance, and each public entry point creates a fresh
        /// instance.
        /// </summary>
        private class Qrcode
        {
            /// <summary>
            /// Vertical gap in pixels between stacked items.
            /// </summary>
            private const int _itemSepHeight = 3;

            /// <summary>
            /// SizeF.Empty marks an item as absent, and the layout below tests IsEmpty to decide
            /// whether to reserve space for it.
            /// </summary>
            private SizeF _titleSize = SizeF.Empty;
            private SizeF _barCodeSize = SizeF.Empty;
            private SizeF _codeStringSize = SizeF.Empty;

            public string Title
            {
                get;
                set;
            }

            public bool ShowCodeString
            {
                get;
                set;
            }

            public Bitmap GenerateQR(int width, int height, string text)
            {
                // init barcode
                ZXing.BarcodeWriter bcw = new ZXing.BarcodeWriter();

                // options
                ZXing.Common.EncodingOptions encOpts = new ZXing.Common.EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 0,
                    PureBarcode = false
                };

                // set error correction level
                encOpts.Hints.Add(ZXing.EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H);

                // set the renderer
                bcw.Renderer = new ZXing.Rendering.BitmapRenderer();
                bcw.Options = encOpts;
                bcw.Format = ZXing.BarcodeFormat.QR_CODE;

                System.Drawing.Bitmap bmpBarcode = bcw.Write(text);

                // without title and code string the barcode is the whole image
                if (string.IsNullOrEmpty(Title) && !ShowCodeString)
                    return bmpBarcode;

                Font font = SystemFonts.DefaultFont;

                // measure the items: title above, barcode, code string below
                using (Graphics g = Graphics.FromImage(bmpBarcode))
                {
                    // Measuring with width as the limit makes long text wrap, so the measured
                    // height grows instead of the text overflowing the image.
                    if (!string.IsNullOrEmpty(Title))
                        _titleSize = g.MeasureString(Title, font, width);
                    if (ShowCodeString)
                        _codeStringSize = g.MeasureString(text, font, width);
                }
                _barCodeSize = bmpBarcode.Size;

                // Example: a title 13 high and a barcode 200 high give barCodeTop 16,
                // codeStringTop 219 and, with a code string 13 high, totalHeight 232; without the
                // code string totalHeight is 216.
                float barCodeTop = _titleSize.IsEmpty ? 0 : _titleSize.Height + _itemSepHeight;
                float codeStringTop = barCodeTop + _barCodeSize.Height + _itemSepHeight;
                float totalHeight = _codeStringSize.IsEmpty ? barCodeTop + _barCodeSize.Height : codeStringTop + _codeStringSize.Height;

                // compose the items centred on white
                System.Drawing.Bitmap bmpLayout = new System.Drawing.Bitmap(width, (int)Math.Ceiling(totalHeight));
                using (Graphics g = Graphics.FromImage(bmpLayout))
                using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.Clear(Color.White);
                    if (!_titleSize.IsEmpty)
                        g.DrawString(Title, font, Brushes.Black, new RectangleF(0, 0, width, _titleSize.Height), centred);
                    // The barcode is centred horizontally at (width - barcode width) / 2, which is
                    // 0 when ZXing returns exactly the requested width.
                    g.DrawImage(bmpBarcode, (width - _barCodeSize.Width) / 2, barCodeTop, _barCodeSize.Width, _barCodeSize.Height);
                    if (!_codeStringSize.IsEmpty)
                        g.DrawString(text, font, Brushes.Black, new RectangleF(0, codeStringTop, width, _codeStringSize.Height), centred);
                }
                // The intermediate barcode has been copied into bmpLayout, so only the composed
                // image is returned.
                bmpBarcode.Dispose();

                return bmpLayout;
            }
        }
    }
}
