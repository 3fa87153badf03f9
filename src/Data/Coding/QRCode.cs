using System;
using System.Linq.Expressions;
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

            // save to memory rather than physically to disk
            MemoryStream msQRCode = new MemoryStream();

            Qrcode qrCode = new Qrcode();

            // build the image
            Bitmap b = qrCode.GenerateQR(barSize, barSize, code);

            // save the stream
            b.Save(msQRCode, System.Drawing.Imaging.ImageFormat.Png);

            // flush the settings
            exeConfigPath = null;

            return msQRCode.GetBuffer(); // return the buffer, it's what we need
        }

        public static byte[] Encode(string code, int barSize, bool showCodeString, string title)
        {
            System.Configuration.Configuration config = null;

            if (string.IsNullOrEmpty(exeConfigPath))
                exeConfigPath = System.Reflection.Assembly.GetCallingAssembly().Location;

            try
            {
                config = ConfigurationManager.OpenExeConfiguration(exeConfigPath);
                return Encode(code, barSize);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static Bitmap EncodeToBitmap(string code, int barSize)
        {
            Bitmap qrCodeBitmap;

            Qrcode qrCode = new Qrcode();

            // build the image
            qrCodeBitmap = qrCode.GenerateQR(barSize, barSize, code);

            return qrCodeBitmap;
        }

        private class Qrcode
        {
            private const int _itemSepHeight = 3;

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
                return bmpBarcode;
            }
        }
    }
}
