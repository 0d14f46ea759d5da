/*
 * Talks to a storage web service over HTTP to list a folder, create a folder, or upload one file
 * as multipart form data. Each call builds its address with GetStoredItemUrl and appends a
 * signature from SignUrl. SignUrl requires a logged-in user and picks production or staging
 * credentials from Config. HandleRequest then sends the request and turns the response into a
 * StorageResponse through ExtractStorageResponse. The IsFolderExisted helpers search that result's
 * folder list by decoded name. The only state shared between calls is the static credential
 * strings.
 */
using System;
using System.Net;
using System.Web;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit;
using System.Collections.Generic;
using System.Globalization;

namespace InsightRaaS
{
    class NitrogenRestClient
    {
        /// <summary>
        /// All four credential strings are looked up by key once, at type initialization; SignUrl
        /// chooses between the staging pair and the production pair.
        /// </summary>
        static readonly string CONSUMERKEY_STAGING = HashValue.Instance.GetData("nitrogen_key_stage");
        static readonly string CONSUMERSECRET_STAGING = HashValue.Instance.GetData("nitrogen_sec_stage");
        static readonly string CONSUMERKEY = HashValue.Instance.GetData("nitrogen_key_prod");
        static readonly string CONSUMERSECRET = HashValue.Instance.GetData("nitrogen_sec_prod");

        /// <summary>
        /// GETs the folder URL for folderId with a 10-second timeout. The folder's own details come
        /// back in headers and its contents in the XML body, and both end up in the returned
        /// StorageResponse.
        /// </summary>
        internal static StorageResponse List(AdWebServicesBase adServiceUI, string userId, string serviceId, string folderId)
        {
            string url = GetStoredItemUrl(StorageItemType.Folder, userId, serviceId, folderId, null);
            // The signature is made for the bare URL and then appended directly to it; SignUrl
            // throws before any request exists if the user is not logged in.
            string auth = SignUrl(adServiceUI, url, HttpMethod.Get);
            HttpWebRequest request = WebRequest.Create(url + auth) as HttpWebRequest;
            request.Method = "GET";
            request.Timeout = 10000;
            return HandleRequest(ref request);
        }

        /// <summary>
        /// POSTs to the parent folder's URL with the new name in the x-ads-name header. Each
        /// metadata entry becomes an extra header with its value URL-encoded and its key sent as
        /// given.
        /// </summary>
        internal static StorageResponse CreateFolder(string folderName,
                                                     AdWebServicesBase adServiceUI,
                                                     string userId,
                                                     string serviceId,
                                                     string folderId,
                                                     Dictionary<string, string> metadata)
        {
            string url = GetStoredItemUrl(StorageItemType.Folder, userId, serviceId, folderId, null);
            string auth = SignUrl(adServiceUI, url, HttpMethod.Post);
            HttpWebRequest request = WebRequest.Create(url + auth) as HttpWebRequest;
            request.Method = "POST";
            request.Timeout = 10000;

            // URL-encoding lets names with spaces or non-ASCII characters travel in a header;
            // IsFolderExistedAndGetOwner decodes names before it compares them.
            request.Headers.Add(NitrogenConstants.X_ADS_NAME,
                HttpUtility.UrlEncode(folderName));

            if(metadata != null)
            {
                foreach(var entry in metadata)
                {
                    // Keys are passed unchanged, so each one must already be a valid header name.
                    request.Headers.Add(entry.Key,
                        HttpUtility.UrlEncode(entry.Value));
                }
            }
            return HandleRequest(ref request);
        }

        /// <summary>
        /// Uploads one local file into folderId as a single-part multipart/form-data body. The
        /// whole body is first assembled in a MemoryStream so that its exact length is known before
        /// the request stream opens, which means the file is held fully in memory.
        /// </summary>
        internal static StorageResponse UploadFile(AdWebServicesBase adServiceUI,
                                                           string userId,
                                                           string serviceId,
                                                           string folderId,
                                                           string file,
                                                           Dictionary<string, string> metadata)
        {
            string url = GetStoredItemUrl(StorageItemType.File, userId, serviceId, folderId, null);
            string auth = SignUrl(adServiceUI, url, HttpMethod.Post);
            HttpWebRequest request = WebRequest.Create(url + auth) as HttpWebRequest;

            if (metadata != null)
            {
                foreach (var entry in metadata)
                {
                    request.Headers.Add(entry.Key,
                        HttpUtility.UrlEncode(entry.Value));
                }
            }

            // mulitpart form-data
            string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
            // The body starts with this line and ends with it closed by two dashes, so the part is
            // framed by a boundary on both sides.
            string boundaryLine = "\r\n--" + boundary + "\r\n";

            // The boundary in this header and the one written into the body both come from the
            // same boundary string, so they always match.
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.KeepAlive = true;
            request.Timeout = -1; // infinite request time 
            // Turning off Expect: 100-continue sends the body at once instead of waiting for an
            // interim reply.
            request.ServicePoint.Expect100Continue = false;
            // With write buffering off, ContentLength has to be set before the request stream
            // opens, which is why the body is built and measured first.
            request.AllowWriteStreamBuffering = false;

            Stream memStream = new MemoryStream();

            var requestWriter = new BinaryWriter(memStream);
            requestWriter.Write(Encoding.UTF8.GetBytes(boundaryLine));
            // Opened read-only; AddFileToMultiPartBody reads it to the end and closes it.
            var stream = new FileStream(file, FileMode.Open, FileAccess.Read);
            string filename = Path.GetFileName(file);

            AddFileToMultiPartBody(requestWriter, boundaryLine,
                "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", filename, stream);

            // The length covers the opening boundary, the part headers, the file bytes and the
            // closing delimiter.
            request.ContentLength = memStream.Length;
            var requestStream = request.GetRequestStream();
            // Writing left the position at the end, so it is rewound before the copy.
            memStream.Position = 0;

            byte[] tempBuffer = new byte[memStream.Length];
            memStream.Read(tempBuffer, 0, tempBuffer.Length);
            memStream.Close();
            requestStream.Write(tempBuffer, 0, tempBuffer.Length);

            // Closing the request stream completes the body, and only after that does
            // HandleRequest ask for the response.
            requestWriter.Close();
            requestStream.Close();

            return HandleRequest(ref request);
        }

        /// <summary>
        /// A non-empty x-ads-id header means the response describes a containing folder, so its
        /// name, id, parent, owner and x-ads-meta headers become ParentFolder. The body is always
        /// deserialized as a storage Response element, and a body that isn't that XML makes the
        /// serializer throw.
        /// </summary>
        internal static StorageResponse ExtractStorageResponse(WebResponse response)
        {
            StorageResponse storageResponse = new StorageResponse();

            if(string.IsNullOrEmpty(response.Headers.Get(NitrogenConstants.X_ADS_ID)))
            {
                storageResponse.HasParent = false;
            }
            else
            {
                StorageElement parent = new StorageElement(response.Headers);
                parent.IsFolder = true;
                storageResponse.HasParent = true;
                storageResponse.ParentFolder = parent;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(Response));
            var stream = response.GetResponseStream();
            var responseData = (Response)serializer.Deserialize(stream);

            storageResponse.Response = responseData;
            return storageResponse;
        }

        /// <summary>
        /// Overload that drops the owner id.
        /// </summary>
        internal static bool IsFolderExisted(string folderName, StorageResponse response, out string folderID)
        {
            string owner;
            return IsFolderExistedAndGetOwner(folderName, response, out folderID, out owner);
        }

        /// <summary>
        /// Returns the first folder whose URL-decoded name equals folderName exactly; the
        /// comparison is ordinal and case-sensitive. For example, a stored name "Site+Plans"
        /// decodes to "Site Plans" and matches that argument. Both outs are null when Folders is
        /// null or when no folder matches.
        /// </summary>
        internal static bool IsFolderExistedAndGetOwner(string folderName, StorageResponse response,
            out string folderID, out string ownerID)
        {
            // XmlSerializer leaves Folders null when the element is absent from the body, so this
            // guard is required before iterating.
            if (response.Response.Folders != null)
            {
                foreach (var storedItem in response.Response.Folders)
                {
                    if (HttpUtility.UrlDecode(storedItem.name) == folderName)
                    {
                        folderID = storedItem.id;
                        ownerID = storedItem.ownerId;
                        return true;
                    }
                }
            }
            folderID = null;
            ownerID = null;
            return false;
        }

        /// <summary>
        /// Same result as IsFolderExistedAndGetOwner under the shorter name.
        /// </summary>
        internal static bool IsFolderExisted(string folderName, StorageResponse response,
            out string folderID, out string ownerID)
        {
            return IsFolderExistedAndGetOwner(folderName, response, out folderID, out ownerID);
        }

        /// <summary>
        /// Segments are joined without encoding, so ids must already be safe to place in a URL
        /// path. For example, File with user "u1", service "s1", folder "f1" and no fileId gives
        /// StorageLocation + "/files/v1/user/u1/service/s1/folder/f1". A type other than File or
        /// Folder returns null.
        /// </summary>
        internal static string GetStoredItemUrl(StorageItemType type,
                                                string userId,
                                                string serviceId,
                                                string folderId,
                                                string fileId)
        {

            string url = null;
            if (type == StorageItemType.File)
            {
                url = NitrogenConstants.StorageLocation + "/files/v1/user/" +
                    userId + "/service/" + serviceId + "/folder/" + folderId;

                // A null or empty fileId yields the folder's file-collection URL, which is the one
                // UploadFile posts to.
                if (!string.IsNullOrEmpty(fileId))
                {
                    url += "/file/" + fileId;
                }
            }
            else if (type == StorageItemType.Folder)
            {
                url = NitrogenConstants.StorageLocation + "/folders/v1/user/" +
                    userId + "/service/" + serviceId + "/folder/" + folderId;
            }

            return url;
        }

        /// <summary>
        /// Writes the part headers, the file bytes and the closing delimiter, then closes the
        /// source stream. The template takes {0} as the field name (always "file"), {1} as the file
        /// name and {2} as the MIME type. With boundary B the body reads \r\n--B\r\n, the headers,
        /// the bytes, then \r\n--B--\r\n, because TrimEnd strips only the trailing CRLF.
        /// </summary>
        private static void AddFileToMultiPartBody(
          BinaryWriter requestWriter, string boundaryLine, string headerTemplate,
          string filename, Stream stream)
        {
            // Create a mime type for the file. We don't know, but it shouldn't matter that much.
            // http://msdn.microsoft.com/en-us/library/ms775147.aspx
            string mimeType = "application/octet-stream";
            // Invariant culture keeps the header text independent of the user's locale.
            string fileHeader = string.Format(CultureInfo.InvariantCulture, headerTemplate, "file", filename, mimeType);
            byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(fileHeader);
            requestWriter.Write(fileHeaderBytes);
            byte[] buffer = new byte[1024 * 4];
            int bytesRead;
            // Read returns 0 only at end of stream, so the loop copies the whole file in 4 KB
            // chunks, and a final short read writes just bytesRead bytes.
            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                requestWriter.Write(buffer, 0, bytesRead);
            }

            // The closing delimiter: the boundary line with two trailing dashes.
            byte[] boundaryBytes = Encoding.UTF8.GetBytes(boundaryLine.TrimEnd() + "--\r\n");
            // Don't close the request stream yet.
            requestWriter.Write(boundaryBytes); // write the closing Boundary after the Content.

            stream.Close();
        }

        /// <summary>
        /// The response is disposed only after ExtractStorageResponse has read its body. Any
        /// failure, including an HTTP error status that GetResponse raises as a WebException, is
        /// rethrown as a plain Exception that carries only the message.
        /// </summary>
        private static StorageResponse HandleRequest(ref HttpWebRequest request)
        {
            try
            {
                using (var response = request.GetResponse())
                {
                    if (response != null)
                    {
                        return ExtractStorageResponse(response);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Signs with an empty parameter list in form parsing mode, using the key pair that
        /// Config.DeployForProduction selects.
        /// </summary>
        private static string SignUrl(AdWebServicesBase adServiceUI, string url, Autodesk.Revit.HttpMethod method)
        {
            if (!adServiceUI.IsLoggedIn()) throw new AuthenticationException();
            List<RequestParam> param = new List<RequestParam>();
            string key = Config.DeployForProduction ? CONSUMERKEY : CONSUMERKEY_STAGING;
            string sec = Config.DeployForProduction ? CONSUMERSECRET : CONSUMERSECRET_STAGING;

            return adServiceUI.SignRequest(url, param, method, ParsingMode.Form, key, sec);
        }

    }
}
