using System;
using System.IO;
using OBDAVIO.Lib.Data.Coding;
using OBDAVIO.Lib.Utils;

namespace OBDAVIO.Lib.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: OBDAVIO.Lib.Example <text> <file.xml>");
                return;
            }
            string text = args[0];

            // QR code of the text, saved as a PNG file
            File.WriteAllBytes("qrcode.png", QRCode.Encode(text, 200, true, "OBDAVIO"));
            Console.WriteLine("QR code written to " + Path.GetFullPath("qrcode.png"));

            // encrypt and decrypt the text
            string cipher = EncryptionUtils.Encrypt(text, true, "example passphrase");
            Console.WriteLine("encrypted: " + cipher);
            Console.WriteLine("decrypted: " + EncryptionUtils.Decrypt(cipher, true, "example passphrase"));

            // write the text into a log and read it back
            Log log = new Log("logs", "example.log");
            log.scrivi(text);
            Console.Write("log: " + log.leggLog());

            // trace the text with the name of this method
            EXETracer.EventLog(text, "logs", "trace.log");

            // the XML file's inferred schema, written to the console by InfereSchema
            XmlUtils.InfereSchema(args[1]);
            Console.WriteLine();

            // the text as an address on a map, in the default browser
            bool opened = ExternalRestServicesUtils.OpenBrowserTabToMap(ExternalRestServicesUtils.MapRestServices.GoogleMaps, text);
            Console.WriteLine("map opened in the browser: " + opened);
        }
    }
}
