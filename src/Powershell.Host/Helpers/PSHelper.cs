/*
 * Runs PowerShell commands or scripts for an AzurePSHost, each call in a fresh runspace that is
 * disposed when the call ends. CreateRunspace opens the runspace with the host, loads the
 * CloudDriveSnapin snap-in, and mounts global "blob" and "queue" drives from the host's account
 * name, key and endpoints. The Execute methods then run their pipeline, turn an ErrorRecord read
 * from the error pipe into a thrown exception, and return the pipeline output. The script
 * overloads also set variables before the run and write their final values back into the caller's
 * dictionary.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Security;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Helpers
{
    public static class PSHelper
    {
        private const string QUEUEDRIVENAME = "queue";
        private const string BLOBDRIVENAME = "blob";

        /// <summary>
        /// The host must carry Credentials, because the drives are mounted before the command runs.
        /// </summary>
        public static Collection<PSObject> ExecuteCommand(AzurePSHost host, Command command)
        {
            Collection<PSObject> results = new Collection<PSObject>();
            using (Runspace runspace = CreateRunspace(host))
            {
                System.Management.Automation.Runspaces.Pipeline pipeline = runspace.CreatePipeline();
                pipeline.Commands.Add(command);
                results = pipeline.Invoke();

                // Only the first object on the error pipe is examined; if it wraps an ErrorRecord,
                // that record's exception is thrown and the collected results are not returned.
                PSObject error = pipeline.Error.Read() as PSObject;
                if (error != null)
                {
                    ErrorRecord errorRecord = error.BaseObject as ErrorRecord;
                    if (errorRecord != null)
                        throw errorRecord.Exception;
                }
            }

            return results;
        }

        public static Collection<PSObject> ExecuteScript(AzurePSHost host, string[] scripts, Dictionary<string, object> variables)
        {
            Collection<PSObject> results = new Collection<PSObject>();
            using (Runspace runspace = CreateRunspace(host))
            {                
                System.Management.Automation.Runspaces.Pipeline pipeline = runspace.CreatePipeline();
                // All scripts go into one pipeline, so they run in the order given.
                foreach (string script in scripts)
                    pipeline.Commands.AddScript(script);
                // Variables are set before Invoke so the scripts can read them as $name.
                if (variables != null)
                    foreach (KeyValuePair<string, object> variable in variables)
                        runspace.SessionStateProxy.SetVariable(variable.Key, variable.Value);
                results = pipeline.Invoke();

                PSObject error = pipeline.Error.Read() as PSObject;
                if (error != null && error.BaseObject is ErrorRecord)
                {
                    ErrorRecord errorRecord = error.BaseObject as ErrorRecord;
                    if (errorRecord != null)
                        throw errorRecord.Exception;
                }
                else if (variables != null)
                {
                    // Keys are copied to an array because assigning entries while enumerating the
                    // dictionary's own key collection would throw. This write-back only runs when
                    // no ErrorRecord was read, giving callers each variable's value after the
                    // scripts finished.
                    foreach (string key in variables.Keys.ToArray())
                    {
                        variables[key] = runspace.SessionStateProxy.GetVariable(key);
                    }
                }
            }

            return results;
        }

        public static Collection<PSObject> ExecuteScript(AzurePSHost host, string script, Dictionary<string, object> variables)
        {
            return PSHelper.ExecuteScript(host, new string[] { script }, variables);
        }

        public static Collection<PSObject> ExecuteScript(AzurePSHost host, string script)
        {
            return PSHelper.ExecuteScript(host, new string[] { script }, null);
        }

        private static Runspace CreateRunspace(AzurePSHost host)
        {            
            Runspace runspace = RunspaceFactory.CreateRunspace(host);
            // Subscribing before Open lets the host observe the opening transition as well as
            // later state changes.
            runspace.StateChanged += host.RunspaceStateChanged;
            runspace.Open();

            /// Setup the azure snapin
            PSSnapInException ex = null;
            runspace.RunspaceConfiguration.AddPSSnapIn("CloudDriveSnapin", out ex);

            /// preload the credentials
            SecureString ss = new SecureString();
            // The account key is copied character by character into a SecureString because
            // PSCredential takes its password in that form.
            foreach (char c in host.Credentials.AccountKey)
                ss.AppendChar(c);
            var cred = new PSCredential(host.Credentials.AccountName, ss);

            Pipeline p = runspace.CreatePipeline();

            /// Create the azure blob drive and the queue drive
            try
            {
                // The placeholders are provider, root and drive name; the first call yields
                // -psprovider "BlobDrive", -root set to the blob endpoint and -name "blob".
                // -ErrorAction stop makes a failed mount throw from Invoke.
                var script = "new-psdrive -psprovider \"{0}\" -root \"{1}\" -name \"{2}\" -cred $cred -scope \"global\" -ErrorAction stop";

                p.Commands.AddScript(string.Format(
                    CultureInfo.InvariantCulture,
                    script,
                    "BlobDrive",
                    host.Credentials.BlobServiceEndpoint,
                    BLOBDRIVENAME));

                p.Commands.AddScript(string.Format(
                    CultureInfo.InvariantCulture,
                    script,
                    "QueueDrive",
                    host.Credentials.QueueServiceEndpoint,
                    QUEUEDRIVENAME));


                // The scripts reference $cred, so it must be set before Invoke.
                runspace.SessionStateProxy.SetVariable("cred", cred);
                p.Invoke();
            }
            catch
            {
                // The caller never receives this runspace on failure, so it is disposed here
                // before the original exception is rethrown.
                runspace.Dispose();
                throw;
            }
            finally
            {
                if (p != null)
                    p.Dispose();
            }

            return runspace;
        }
    }
}
