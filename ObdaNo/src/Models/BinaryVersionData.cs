using GarmeNo;
using System;
using System.Xml.Serialization;

namespace ObdaNo.Models
{
    /// <summary>
    /// Deserialized from XML to learn the latest version and where its package data lives.
    /// </summary>
    [XmlRoot]
    public class BinaryVersionData
    {
        //Contains version info about the latest update

        [XmlElement]
        public ModuleVersion Version { get; set; }
        [XmlElement]
        public string PackageDataUrl { get; set; }
    }
}
