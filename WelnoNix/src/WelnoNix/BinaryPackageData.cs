/*
 * XML package description holding a module version, file names wrapped in a Files element, and a
 * base URL.
 */
using System;
using System.Xml.Serialization;

using GarmeNo;

namespace WelnoNix {
	[XmlRoot]
	public class BinaryPackageData 
	{
		[XmlElement]
		public ModuleVersion Version
		{ get; set; }
		[XmlArray("Files")]
		public String[] Files
		{ get; set; }
		[XmlElement]
		public String BaseUrl
		{ get; set; }
	}
}
