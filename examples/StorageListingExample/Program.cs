/*
 * Deserializes a storage listing with XmlSerializer and prints it to the console: the item count,
 * then the folders, then each file with its attributes indented beneath it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using InsightRaaS;

namespace StorageListingExample
{
    /// <summary>
    /// Reads a storage listing (listing.xml beside the program, or the file given) into Response
    /// and prints its folders, files and their attributes.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // The base directory is used rather than the working directory, so the default file is
            // found however the program is started.
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "listing.xml");
            Response response;
            // There is no catch, so a missing or malformed file ends the program with the
            // exception.
            using (var reader = System.IO.File.OpenRead(path))
                response = (Response)new XmlSerializer(typeof(Response)).Deserialize(reader);

            Console.WriteLine("{0} items", response.totalResults);
            // An empty array stands in for null here and in the later loops, so an absent list
            // prints nothing.
            foreach (Folder folder in response.Folders ?? new Folder[0])
                Console.WriteLine("folder {0} ({1})", folder.name, folder.id);
            foreach (InsightRaaS.File file in response.Files ?? new InsightRaaS.File[0])
            {
                Console.WriteLine("file {0} ({1}), {2}, {3} bytes, in {4}", file.name, file.id, file.mimeType, file.fileSize, file.parentId);
                foreach (InsightRaaS.Attribute attribute in file.Attributes ?? new InsightRaaS.Attribute[0])
                    Console.WriteLine("  {0} = {1}", attribute.name, attribute.value);
            }
        }
    }
}
