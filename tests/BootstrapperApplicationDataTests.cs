/*
 * Tests BootstrapperApplicationData.Deserialize by writing BootstrapperApplicationData.xml into
 * the folder of the assembly that defines the type and then reading it back. Each test wraps its
 * own elements in one shared root element and namespace. Both tests write to the same path. So the
 * second test first writes a file that has a condition, then overwrites it with one that has none,
 * and expects nothing from the earlier read to carry over.
 */
using FenroTor.UI.Models;
using System;
using System.IO;
using Xunit;

namespace FenroTor.UI.Tests
{
    /// <summary>
    /// Run reads the bundle data that Burn writes beside the assembly; both cases write and read
    /// the same file, one after the other.
    /// </summary>
    public class BootstrapperApplicationDataTests
    {
        /// <summary>
        /// The {0} placeholder receives the concatenated child elements passed to the Deserialize
        /// helper below.
        /// </summary>
        private const string Root = "<BootstrapperApplicationData xmlns=\"http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData\">{0}</BootstrapperApplicationData>";

        private static BootstrapperApplicationData Deserialize(string elements)
        {
            string folder = Path.GetDirectoryName(typeof(BootstrapperApplicationData).Assembly.Location);
            // This replaces any file already at this path, so each call discards what the previous
            // write left.
            File.WriteAllText(Path.Combine(folder, "BootstrapperApplicationData.xml"), string.Format(Root, elements));
            // Deserialize takes no path here, so the test depends on it reading the file that was
            // just written beside the assembly.
            return BootstrapperApplicationData.Deserialize();
        }

        [Fact]
        public void Deserialize_ReadsBundlePackagesPayloadsAndCondition()
        {
            BootstrapperApplicationData data = Deserialize(
                "<WixBundleProperties DisplayName=\"Setup\" Id=\"{11111111-2222-3333-4444-555555555555}\" PerMachine=\"yes\" />" +
                "<WixPackageProperties Package=\"Core\" DisplayName=\"Core files\" PackageSize=\"2048\" ProductCode=\"{AAAAAAAA-0000-0000-0000-000000000001}\" />" +
                "<WixPackageProperties Package=\"Help\" Vital=\"no\" />" +
                "<WixPayloadProperties Payload=\"Core.msi\" Package=\"Core\" Size=\"4096\" />" +
                "<WixBalCondition Condition=\"VersionNT &gt;= v6.1\" Message=\"Windows 7 or later is needed.\" />");

            Assert.Equal("Setup", data.WixBundleProperties.DisplayName);
            Assert.Equal(new Guid("11111111-2222-3333-4444-555555555555"), data.WixBundleProperties.Id);
            // Both WixPackageProperties elements are expected in document order. The Help entry
            // sets only Package and Vital.
            Assert.Equal(2, data.WixPackageProperties.Count);
            Assert.Equal("Core files", data.WixPackageProperties[0].DisplayName);
            // PackageSize is compared as a float, so the attribute text 2048 must come back as
            // 2048f. Payload Size is checked the same way below.
            Assert.Equal(2048f, data.WixPackageProperties[0].PackageSize);
            Assert.Equal(new Guid("AAAAAAAA-0000-0000-0000-000000000001"), data.WixPackageProperties[0].ProductCode);
            Assert.Equal("no", data.WixPackageProperties[1].Vital);
            Assert.Equal(4096f, Assert.Single(data.WixPayloadProperties).Size);
            // The &gt; entity in the attribute reaches the property as a plain >.
            Assert.Equal("VersionNT >= v6.1", data.WixBalCondtion.Condition);
            Assert.Equal("Windows 7 or later is needed.", data.WixBalCondtion.Message);
        }

        [Fact]
        public void Deserialize_WithoutBalCondition_LeavesItNull()
        {
            // This first write contains a condition, so a null result afterwards cannot come from
            // an older, condition-free file.
            Deserialize("<WixBalCondition Condition=\"1\" Message=\"Read first.\" />");

            BootstrapperApplicationData data = Deserialize("<WixBundleProperties DisplayName=\"Setup\" />");

            Assert.Null(data.WixBalCondtion);
        }
    }
}
