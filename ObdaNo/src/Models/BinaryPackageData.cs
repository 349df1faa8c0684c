using GarmeNo;
using System;
using System.Xml.Serialization;

namespace ObdaNo.Models
{
    [XmlRoot]
    public class BinaryPackageData
    {
        //Contains all the info needed to download the update

        [XmlElement]
        public ModuleVersion Version { get; set; }
        /// <summary>
        /// Serialized as a Files element with one child per file name.
        /// </summary>
        [XmlArray("Files")]
        public string[] Files { get; set; }
        [XmlElement]
        public string BaseUrl { get; set; }
    }
}
