/*
 * Tests the utility classes through their public calls: encryption round trips with both key
 * modes, the Log writer and reader, both EXETracer overloads and XML schema inference. The tests
 * that write files all use the folder field, so each one reads only what its own calls wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using OBDAVIO.Lib.Utils;
using Xunit;

namespace OBDAVIO.Lib.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named folder,
        /// and the Single() reads of trace.log find just one line.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "obdavio-tests", Guid.NewGuid().ToString("N"));

        [Fact]
        public void EncryptDecryptRoundTrips()
        {
            const string text = "Via Roma 1, Milano";
            string hashed = EncryptionUtils.Encrypt(text, true, "any passphrase");
            // The false flag is paired with a 24-character passphrase, so this cipher comes from
            // the unhashed key mode.
            string plainKey = EncryptionUtils.Encrypt(text, false, "a 24-byte TripleDES key!");

            Assert.NotEqual(text, hashed);
            Assert.Equal(text, EncryptionUtils.Decrypt(hashed, true, "any passphrase"));
            Assert.Equal(text, EncryptionUtils.Decrypt(plainKey, false, "a 24-byte TripleDES key!"));
        }

        [Fact]
        public void DecryptWithAnotherKeyDoesNotGiveTheTextBack()
        {
            string cipher = EncryptionUtils.Encrypt("Via Roma 1, Milano", true, "right key");
            // A wrong key may throw CryptographicException, which is swallowed and leaves back
            // null, or it may give other text; the assertion holds in both cases.
            string back = null;
            try
            {
                back = EncryptionUtils.Decrypt(cipher, true, "wrong key");
            }
            catch (CryptographicException)
            {
            }

            Assert.NotEqual("Via Roma 1, Milano", back);
        }

        [Fact]
        public void LogWritesIntoNewFolderAndReadsBack()
        {
            Log log = new Log(folder, "app.log");
            log.scrivi("prima riga");
            log.scrivi("seconda riga");

            // Each scrivi call ends its line with CRLF, and Log creates the folder, which did not
            // exist before.
            Assert.Equal("prima riga\r\nseconda riga\r\n", log.leggLog());
        }

        [Fact]
        public void EventLogNamesTheCallerAsError()
        {
            EXETracer.EventLog("three-argument", folder, "trace.log");

            string line = File.ReadAllLines(Path.Combine(folder, "trace.log")).Single();
            Assert.Contains("ERROR - three-argument", line);
            // The caller's method name appears between a colon and a hash, so the tracer finds it
            // by itself; nameof keeps the check in step with renames.
            Assert.Contains(":" + nameof(EventLogNamesTheCallerAsError) + "#", line);
        }

        [Fact]
        public void EventLogWithTypeNamesTheCaller()
        {
            EXETracer.EventLog(CMDLOGType.Warning, CMDLOGLevel.Mid, "five-argument", folder, "trace.log");

            string line = File.ReadAllLines(Path.Combine(folder, "trace.log")).Single();
            Assert.Contains("WARNING - five-argument", line);
            Assert.Contains(":" + nameof(EventLogWithTypeNamesTheCaller) + "#", line);
        }

        [Fact]
        public void InfereSchemaDeclaresRootAndRepeatedChild()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "fleet.xml");
            File.WriteAllText(file, "<fleet><vehicle>AB123CD</vehicle><vehicle>EF456GH</vehicle></fleet>");

            XmlSchema schema = XmlUtils.InfereSchema(file).Single();

            XmlSchemaElement root = (XmlSchemaElement)schema.Elements[new XmlQualifiedName("fleet")];
            XmlSchemaSequence children = (XmlSchemaSequence)((XmlSchemaComplexType)root.ElementSchemaType).Particle;
            XmlSchemaElement child = children.Items.Cast<XmlSchemaElement>().Single();
            Assert.Equal("vehicle", child.Name);
            // Two vehicle siblings make inference give maxOccurs unbounded inside the root's
            // sequence.
            Assert.Equal("unbounded", child.MaxOccursString);
        }
    }
}
