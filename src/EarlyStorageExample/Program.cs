/*
 * Runs one AzurePSHost against local development storage from start to end and prints each result.
 * It creates, uploads, lists, downloads and deletes BLOB containers, then creates, fills, peeks
 * at, purges and deletes a queue. All three names share a time-of-day suffix, so runs started at
 * different moments get their own containers and queue, and the listings are filtered by that
 * suffix. The steps depend on their order: the listings, the download and the deletes need the
 * earlier uploads, and the checks after each delete read the state back. The using block disposes
 * of the host when it ends, also when a step throws.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Samples.WindowsAzureMmc.Model.Storage;
using Microsoft.Samples.WindowsAzureMmc.Powershell.Host;

namespace EarlyStorageExample
{
    /// <summary>
    /// Runs the operations of the earlier storage host (Powershell.Host.Early) against development storage
    /// on 127.0.0.1 and prints what came back.
    /// Arguments: a local folder to upload, a local folder to download the container to.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The development storage account name and key, the same values the snap-in's Settings use
        /// as defaults.
        /// </summary>
        private const string Account = "devstoreaccount1";
        private const string Key = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

        public static int Main(string[] args)
        {
            // Anything other than exactly two arguments prints the usage and returns 1 before any
            // storage call.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: EarlyStorageExample.exe <folder to upload> <folder to download to>");
                return 1;
            }

            // Trimming the trailing separator makes "folder" and "folder" followed by a separator
            // reach UploadContainer in the same form.
            string source = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            string target = Path.GetFullPath(args[1]);
            // HHmmssfff runs from hours down to milliseconds of UTC time, so 14:05:09.123 gives
            // 140509123 and names such as earlypub140509123; the invariant culture keeps the
            // digits the same on any machine.
            string suffix = DateTime.UtcNow.ToString("HHmmssfff", CultureInfo.InvariantCulture);
            string publicName = "earlypub" + suffix;
            string privateName = "earlypriv" + suffix;
            string queueName = "earlyq" + suffix;

            // The two URIs are the emulator's BLOB and queue endpoints, the same ones the
            // snap-in's settings use by default.
            using (AzurePSHost host = new AzurePSHost(Account, Key, true, new Uri("http://127.0.0.1:10000"), new Uri("http://127.0.0.1:10001"), null))
            {
                // Progress messages the host raises during the calls below are echoed with an
                // indent.
                host.OnProgress += message => Console.WriteLine("  progress: " + message);
                Console.WriteLine("runspace state: " + host.State);

                // BLOBS
                PrintContainer("created container", host.CreateBlobContainer(publicName, false));
                // Only the first file the folder lists is uploaded as a single BLOB, under its own
                // file name; an empty folder makes this index throw before anything is uploaded.
                string file = Directory.GetFiles(source)[0];
                AzureBlob blob = host.UploadBlob(publicName, Path.GetFileName(file), file);
                Console.WriteLine("uploaded file: {0}, {1} bytes, {2}", blob.Name, blob.Size, blob.Url);
                // The snap-in passes the negation of its Public check box in this place, so false
                // above matches a public container and true here a private one, as the names say.
                PrintContainer("uploaded folder as container", host.UploadContainer(source, privateName, true));

                foreach (AzureBlobContainer container in host.RetrieveBlobContainers())
                {
                    // The listing covers every container of the account, so only this run's two
                    // are printed, matched on the suffix with an ordinal comparison.
                    if (container.Name.EndsWith(suffix, StringComparison.Ordinal))
                    {
                        PrintContainer("listed container", container);
                    }
                }

                foreach (string name in new string[] { publicName, privateName })
                {
                    // The pattern * lists every BLOB: the single file in the public container, the
                    // whole folder in the private one.
                    foreach (AzureBlob item in host.RetrieveBlobs(name, "*"))
                    {
                        Console.WriteLine("listed blob: {0}, {1} bytes, {2}, {3}", item.Name, item.Size, item.LastWriteTimeUtc.ToString("u", CultureInfo.InvariantCulture), item.Url);
                    }
                }

                // The private container is written into the target folder; the recursive listing
                // after it shows what arrived, subfolders included.
                host.DownloadContainer(privateName, target);
                foreach (string downloaded in Directory.GetFiles(target, "*", SearchOption.AllDirectories))
                {
                    Console.WriteLine("downloaded: {0}, {1} bytes", downloaded, new FileInfo(downloaded).Length);
                }

                // The BLOB is deleted by the path part of its URL rather than by container and
                // name; the count printed next shows what the container still holds.
                host.DeleteBlob(blob.Url.AbsolutePath);
                Console.WriteLine("deleted blob {0}; blobs left in {1}: {2}", blob.Name, publicName, host.RetrieveBlobs(publicName, "*").Count);
                host.DeleteBlobContainer(publicName);
                host.DeleteBlobContainer(privateName);
                // A non-null result is printed as True, so this line shows whether each container
                // can still be retrieved after its delete.
                Console.WriteLine("deleted containers; still there: {0}, {1}", host.RetrieveBlobContainer(publicName) != null, host.RetrieveBlobContainer(privateName) != null);

                // QUEUES
                AzureQueue queue = host.CreateQueue(queueName);
                // Length is read from the object CreateQueue returned, before any message is
                // added.
                Console.WriteLine("created queue: {0}, length {1}, {2}", queue.Name, queue.Length, queue.Path);
                foreach (string text in new string[] { "first message", "second message", "third message" })
                {
                    // The value CreateMessage returns is printed next to each text.
                    Console.WriteLine("added message \"{0}\": {1}", text, host.CreateMessage(queueName, text));
                }

                // The queue is read again, so this length reflects the three adds.
                Console.WriteLine("queue length: {0}", host.RetrieveQueue(queueName).Length);
                foreach (AzureQueue item in host.RetrieveQueues())
                {
                    if (item.Name == queueName)
                    {
                        Console.WriteLine("listed queue: {0}, length {1}", item.Name, item.Length);
                    }
                }

                // At most 32 messages are peeked, the limit the snap-in's queue view also uses;
                // peeking leaves them in the queue, so the purge below still has something to
                // remove.
                foreach (AzureMessage message in host.PeekMessages(queueName, 32, true))
                {
                    Console.WriteLine("peeked message {0}: \"{1}\", inserted {2}", message.Id, message.ContentAsString, message.InsertionTime.ToString("u", CultureInfo.InvariantCulture));
                }

                host.PurgeQueue(queueName);
                // Both the reported length and a fresh peek are printed, so the output shows the
                // purge in two ways.
                Console.WriteLine("purged; queue length: {0}, peeked: {1}", host.RetrieveQueue(queueName).Length, host.PeekMessages(queueName, 32, true).Count);
                host.DeleteQueue(queueName);
                // As with the containers, True here means the queue could still be retrieved after
                // its delete.
                Console.WriteLine("deleted queue; still there: {0}", host.RetrieveQueue(queueName) != null);
            }

            return 0;
        }

        /// <summary>
        /// Prints one container line, for example "created container: earlypub140509123, public, "
        /// followed by its URL.
        /// </summary>
        private static void PrintContainer(string what, AzureBlobContainer container)
        {
            Console.WriteLine("{0}: {1}, {2}, {3}", what, container.Name, container.IsPublic ? "public" : "private", container.Url);
        }
    }
}
