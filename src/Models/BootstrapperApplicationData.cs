/*
 * XmlSerializer model of the bundle's BootstrapperApplicationData.xml: bundle properties, one
 * entry per package and payload, and an optional launch condition. Deserialize reads the file from
 * beside this assembly. The bootstrapper uses the result to build its model and to check the
 * condition after detection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace FenroTor.UI.Models
{
    /// <summary>
    /// XmlSerializer rejects a root element outside this namespace, and child elements bind only
    /// inside it.
    /// </summary>
    [XmlRoot(Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData", IsNullable = false)]
    public class BootstrapperApplicationData
    {
        public WixBundleProperties WixBundleProperties { get; set; }
        [XmlElement("WixPackageProperties")]  // <---- This is needed to specify the Element item name because of different XML Element (Child Element) tags
        public List<WixPackageProperties> WixPackageProperties { get; set; }
        [XmlElement("WixPayloadProperties")]  // <---- This is needed to specify the Element item name because of different XML Element (Child Element) tags
        public List<WixPayloadProperties> WixPayloadProperties { get; set; }
        /// <summary>
        /// Bound to a direct child element; it stays null when the file has none, which the detect
        /// handler treats as a passed condition.
        /// </summary>
        [XmlElement("WixBalCondition")]
        public WixBalCondition WixBalCondtion { get; set; }
        /// <summary>
        /// Both attributes are plain strings; Condition is handed to the engine to evaluate, and
        /// Message is shown when it is false.
        /// </summary>
        public class WixBalCondition
        {
            [XmlAttribute]
            public string Condition { get; set; }
            [XmlAttribute]
            public string Message { get; set; }
        }
        /// <summary>
        /// Reads BootstrapperApplicationData.xml from the folder of this assembly. The file stream
        /// is closed when the read ends.
        /// </summary>
        public static BootstrapperApplicationData Deserialize()
        {
            string dirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string xmlFile = Path.Combine(dirPath, "BootstrapperApplicationData.xml");
            var serializer = new XmlSerializer(typeof(BootstrapperApplicationData));
            // FileMode.Open throws when the file is missing, so a bundle without it fails before
            // any window exists.
            using (FileStream reader = new FileStream(xmlFile, FileMode.Open))
            {
                return (BootstrapperApplicationData)serializer.Deserialize(reader);
            }
        }
    }

    public class WixPayloadProperties
    {
        [XmlAttribute]
        public string Payload { get; set; }
        [XmlAttribute]
        public string Package { get; set; }
        [XmlAttribute]
        public string Container { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// XmlSerializer parses numeric attributes culture-invariantly; text that is not a number
        /// makes Deserialize throw.
        /// </summary>
        [XmlAttribute]
        public float Size { get; set; }
        [XmlAttribute]
        public string LayoutOnly { get; set; }
    }

    public class WixPackageProperties
    {
        [XmlAttribute]
        public string Package { get; set; }
        /// <summary>
        /// Flag-like attributes are kept as the raw strings from the file; nothing here converts
        /// them.
        /// </summary>
        [XmlAttribute]
        public string Vital { get; set; }
        [XmlAttribute]
        public string DisplayName { get; set; }
        [XmlAttribute]
        public float DownloadSize { get; set; }
        [XmlAttribute]
        public float PackageSize { get; set; }
        [XmlAttribute]
        public float InstalledSize { get; set; }
        [XmlAttribute]
        public string PackageType { get; set; }
        [XmlAttribute]
        public string Permanent { get; set; }
        [XmlAttribute]
        public string LogPathVariable { get; set; }
        [XmlAttribute]
        public string Compressed { get; set; }
        [XmlAttribute]
        public string DisplayInternalUI { get; set; }
        /// <summary>
        /// Must parse as a GUID when present, or Deserialize throws.
        /// </summary>
        [XmlAttribute]
        public Guid ProductCode { get; set; }
        [XmlAttribute]
        public Guid UpgradeCode { get; set; }
        [XmlAttribute]
        public string Version { get; set; }
        [XmlAttribute]
        public string Cache { get; set; }
    }

    public class WixBundleProperties
    {
        [XmlAttribute]
        public string DisplayName { get; set; }
        [XmlAttribute]
        public string LogPathVariable { get; set; }
        [XmlAttribute]
        public string Compressed { get; set; }
        [XmlAttribute]
        public Guid Id { get; set; }
        [XmlAttribute]
        public Guid UpgradeCode { get; set; }
        [XmlAttribute]
        public string PerMachine { get; set; }

    }

}
