/*
 * Helpers around uploaded documents: storing a stream as a blob, encrypting text, checking a file
 * extension against a configured list, and sniffing for executable headers. Each method reads its
 * setting from AppSettings on every call and keeps no state, so they can be called in any order.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;

namespace tellera.utilities.Functions
{
    // Documents in Azure Blob Storage (connection string "azure_storage_connection" of Web.config).
    public class Fnazurestorage
    {
        public bool UploadStream(string container, string blobname, MemoryStream stream)
        {
            // Trim drops leading and trailing slashes, so "/docs/" becomes the container name
            // "docs".
            CloudBlobContainer blobcontainer = CloudStorageAccount.Parse(ConfigurationManager.AppSettings["azure_storage_connection"])
                .CreateCloudBlobClient().GetContainerReference(container.Trim('/'));
            blobcontainer.CreateIfNotExists();
            // The upload reads from the current position, so a stream that was just written and
            // not rewound would upload nothing.
            stream.Position = 0;
            blobcontainer.GetBlockBlobReference(blobname).UploadFromStream(stream);
            // Failures throw from the storage library, which means the method can only ever return
            // true.
            return true;
        }

        // AES with a key made from "encryption_key" of Web.config; the random IV leads the Base64 text.
        public string EncryptData(string text)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 yields 32 bytes, which makes this an AES-256 key; Aes.Create supplies a
                // fresh random IV on every call.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["encryption_key"]));
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // The output is a 16-byte IV followed by the ciphertext, so a decryptor must split
                // off the first 16 bytes to use as the IV.
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        // Allowed: the extensions that "upload_extensions_<filetype>" of Web.config lists.
        public bool CheckIsValidfilename(string extension, string filetype)
        {
            string allowed = ConfigurationManager.AppSettings["upload_extensions_" + filetype];
            // Only the extension is lowercased, while the list entries are not trimmed, so "pdf,
            // jpg" never matches "jpg"; a missing key gives false.
            return allowed != null && allowed.Split(',').Contains(extension.ToLower());
        }

        // Windows (MZ) and ELF programs, and scripts (#!).
        public bool CheckIsExecutable(byte[] bytes)
        {
            // At most four bytes are read, so an empty array yields "" and returns false.
            string head = Encoding.ASCII.GetString(bytes, 0, Math.Min(4, bytes.Length));
            return head.StartsWith("MZ", StringComparison.Ordinal) || head.StartsWith("\u007fELF", StringComparison.Ordinal) || head.StartsWith("#!", StringComparison.Ordinal);
        }
    }
}
