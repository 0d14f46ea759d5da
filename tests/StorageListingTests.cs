/*
 * Checks that XmlSerializer reads a storage listing into a Response, with one file and its
 * attributes and one folder, by deserializing the constant once and reading the fields back.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using InsightRaaS;
using Xunit;

namespace Tests
{
    public class StorageListingTests
    {
        const string Listing =
            "<Response xmlns=\"http://ns.autodesk.com/storage/v1\">" +
            "<itemsPerPage>2</itemsPerPage><totalResults>2</totalResults>" +
            "<Files><File><Attributes><Attribute><name>x-ads-meta-view</name><value>3D</value></Attribute></Attributes>" +
            "<name>sun.png</name><id>f1</id><ownerId>u1</ownerId><fileSize>1024</fileSize><mimeType>image/png</mimeType></File></Files>" +
            "<Folders><Folder><name>Renders</name><id>d1</id><ownerId>u1</ownerId></Folder></Folders>" +
            "</Response>";

        [Fact]
        public void ReadsAStorageListingOfFoldersFilesAndAttributesIntoResponse()
        {
            var response = (Response)new XmlSerializer(typeof(Response)).Deserialize(new StringReader(Listing));

            Assert.Equal(2, response.totalResults);
            // Single throws unless exactly one file was read, so a dropped or duplicated element
            // fails the test.
            var file = response.Files.Single();
            Assert.Equal("sun.png", file.name);
            Assert.Equal(1024, file.fileSize);
            // The attribute is found by its name, not its position.
            Assert.Equal("3D", file.Attributes.Single(a => a.name == "x-ads-meta-view").value);
            var folder = response.Folders.Single();
            Assert.Equal("Renders", folder.name);
            Assert.Equal("d1", folder.id);
        }
    }
}
