using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Schema;

namespace OBDAVIO.Lib.Utils
{
    public static class XmlUtils
    {

        /// <summary>
        /// Infers schemas from the XML file and prints each one to the console before returning
        /// them.
        /// </summary>
        public static IEnumerable<XmlSchema> InfereSchema(string fileUri)
        {

            //  Create an XmlReader
            XmlReader reader = XmlReader.Create(fileUri);

            //  Create an XmlSchemaSet
            XmlSchemaSet schemaSet = new XmlSchemaSet();

            //  Create the XmlSchemaInference object and specify options
            XmlSchemaInference schemaInference = new XmlSchemaInference();

            //  Use the schema inference subclass to create the XmlSchemaSet
            using (reader)
                schemaSet = schemaInference.InferSchema(reader);
            //write schema
            foreach (XmlSchema s in schemaSet.Schemas())
            {
                s.Write(Console.Out);
            }

            // Malformed XML throws from InferSchema rather than returning an empty sequence.
            return schemaSet.Schemas().Cast<XmlSchema>();
        }
    }
}
