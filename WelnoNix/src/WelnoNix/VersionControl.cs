/*
 * Reads the local version record from VersionData.xml in the working directory, then downloads and
 * parses the package description at the URL that record holds.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using NLog;

using GarmeNo;

namespace WelnoNix {
	public class VersionControl {
		public Task<VersionData> LoadVersionData() {
			XmlSerializer serializer = new XmlSerializer(typeof(VersionData));

			using (FileStream stream = File.OpenRead("VersionData.xml")) {
				VersionData versionData = (VersionData)serializer.Deserialize(stream);
				// The file is read synchronously; the result is only wrapped in an already
				// completed task.
				return Task.FromResult(versionData);
			}
		}

		public async Task<BinaryPackageData> DownloadPackage(VersionData versionData) {
			BinaryPackageData packageData;

			using (WebClientExt client = new WebClientExt(10000)) {
				// The blocking download runs on a pool thread, and WebClientExt limits the request
				// to 10000 ms.
				string packageDataXml = await Task.Factory.StartNew( () => client.DownloadString(new Uri(versionData.PackageDataUrl)));

				XmlSerializer packageSerializer = new XmlSerializer(typeof(BinaryPackageData));
				using (StringReader reader = new StringReader(packageDataXml)) {
					packageData = packageSerializer.Deserialize(reader) as BinaryPackageData;
				}
			}
				
			return packageData;
		}
	}
}
