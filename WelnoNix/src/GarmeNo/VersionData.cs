/*
 * Local XML record of a product's name, its current module version and the URL of its package
 * description.
 */
using System;
using System.Xml.Serialization;

namespace GarmeNo {
	[XmlRoot]
	public class VersionData
	{
		[XmlElement]
		public String ProductName
		{ get; set; }
		[XmlElement]
		public ModuleVersion CurrentVersion
		{ get; set; }
		[XmlElement]
		public String PackageDataUrl
		{ get; set; }
	}
}
