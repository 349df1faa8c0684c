/*
 * Tests of WelnoNix version handling: reading VersionData.xml from the working directory, and
 * ordering ModuleVersion values with the comparison operators.
 */
using System.IO;
using GarmeNo;
using WelnoNix;
using Xunit;

namespace WelralinPrint.Tests
{
    public class WelnoNixTests
    {
        [Fact]
        public void LoadVersionData_ReadsTheFileInTheWorkingDirectory()
        {
            // TempFolder makes a fresh folder the working directory, so the relative file name
            // below is written and found there, and the folder is deleted afterwards.
            using (new TempFolder())
            {
                File.WriteAllText("VersionData.xml",
                    "<VersionData><ProductName>Welralin Print</ProductName>" +
                    "<CurrentVersion><Major>2</Major><Minor>5</Minor><Build>1</Build><Revision>7</Revision></CurrentVersion>" +
                    "<PackageDataUrl>http://localhost:8088/updates/BinaryPackageData.xml</PackageDataUrl></VersionData>");

                // .Result blocks until the load finishes.
                VersionData data = new VersionControl().LoadVersionData().Result;

                Assert.Equal("Welralin Print", data.ProductName);
                Assert.Equal("2.5.1.7", data.CurrentVersion.ToString());
                // ToString(2) keeps only the major and minor parts.
                Assert.Equal("2.5", data.CurrentVersion.ToString(2));
                Assert.Equal("http://localhost:8088/updates/BinaryPackageData.xml", data.PackageDataUrl);
            }
        }

        [Fact]
        public void ModuleVersion_ComparesPartByPart()
        {
            ModuleVersion V(int major, int minor, int build, int revision) =>
                new ModuleVersion { Major = major, Minor = minor, Build = build, Revision = revision };

            Assert.True(V(1, 2, 3, 5) > V(1, 2, 3, 4));
            // Parts are compared from major down, so a higher major wins whatever the lower parts
            // hold.
            Assert.True(V(2, 0, 0, 0) > V(1, 9, 9, 9));
            // Minor 1 is below minor 10, so the comparison is numeric, not textual.
            Assert.True(V(1, 1, 0, 0) < V(1, 10, 0, 0));
            // Equal versions are neither greater nor less.
            Assert.False(V(1, 2, 3, 4) > V(1, 2, 3, 4));
            Assert.False(V(1, 2, 3, 4) < V(1, 2, 3, 4));
            Assert.True(V(1, 2, 4, 0) > V(1, 2, 3, 9));
        }
    }
}
