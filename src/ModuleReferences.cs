/*
 * Loads module references from an XML data file whose path is the given folder path plus a fixed
 * suffix, and fills ModuleRef with one entry per matching element. The file is opened either
 * through StringFunctions.GetEncryptedFile or as a plain FileStream, chosen by the path's last
 * character. Attributes set the device address (parsed as hexadecimal), variant index, diagnostic
 * index, module ID and file name, and the element's first child supplies the description.
 */
using System;
using System.Xml;
using System.IO;

namespace DiagnoseFramework
{
    public class ModuleReferences
    {
        public ModuleReference[] ModuleRef;

        public ModuleReferences(string dataFilePath)
        {
            string filePath = dataFilePath + z.ej(0x5A51F3DC);
            // XmlResolver is null on the reader and on the document below, so no external entities
            // or DTDs are fetched while parsing.
            XmlTextReader reader = new XmlTextReader((StringFunctions.Right(filePath, 1) == z.ej(0x5A51E7F9)) ? StringFunctions.GetEncryptedFile(filePath, z.ej(0x5A51E7F1)) : new FileStream(filePath, FileMode.Open)) {
                WhitespaceHandling = WhitespaceHandling.All,
                XmlResolver = null
            };
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            // The stream is opened before this try, so a missing file still throws; a parse
            // failure is swallowed, the document stays empty, and ModuleRef becomes an empty
            // array.
            try
            {
                document.Load(reader);
            }
            catch
            {
            }
            reader.Close();
            XmlNodeList moduleNodes = document.GetElementsByTagName(z.ej(0x5A51F3E0));
            // The array is sized to the node count, and index walks it in document order.
            ModuleRef = new ModuleReference[moduleNodes.Count];
            int index = 0;
            foreach (XmlNode node in moduleNodes)
            {
                ModuleReference moduleReference = new ModuleReference();
                XmlAttributeCollection attributes = node.Attributes;
                if (attributes != null)
                {
                    foreach (XmlAttribute attribute in attributes)
                    {
                        if (attribute.Name == z.ej(0x5A51F3F5))
                        {
                            // Base 16 parsing turns "1A" into 26; a non-hex value or one above FF
                            // throws and stops the whole constructor.
                            moduleReference.DeviceAddress = Convert.ToByte(attribute.Value, 0x10);
                        }
                        if (attribute.Name == z.ej(0x5A51F30B))
                        {
                            moduleReference.VariantIndex = attribute.Value;
                        }
                        if (attribute.Name == z.ej(0x5A51F316))
                        {
                            moduleReference.DiagnosticIndex = attribute.Value;
                        }
                        if (attribute.Name == z.ej(0x5A51F33C))
                        {
                            moduleReference.ModuleID = attribute.Value;
                        }
                        if (attribute.Name == z.ej(0x5A51EC7F))
                        {
                            moduleReference.FileName = attribute.Value;
                        }
                    }
                }
                // Attributes that are absent leave their fields at default, and InnerText gathers
                // all text beneath the first child node.
                if (node.FirstChild != null)
                {
                    moduleReference.Description = node.FirstChild.InnerText;
                }
                ModuleRef[index] = moduleReference;
                index++;
            }
        }
    }
}
