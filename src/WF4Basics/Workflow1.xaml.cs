/*
 * Builds a workflow activity by loading XAML markup embedded in this assembly into a live
 * instance. The static helper keeps a XamlSchemaContext that is weakly cached and rebuilt from a
 * list of assemblies loaded once on demand. Workflow1's constructor calls InitializeComponent,
 * which finds the embedded resource by name, reads it with a XamlXmlReader over that shared
 * context, and writes the result onto the existing instance through a XamlObjectWriter. The
 * _contentLoaded flag makes loading happen at most once per instance, so a later EndInit call does
 * nothing.
 */
using System.Activities;
using System.Activities.Statements;
using System.Activities.Expressions;
using System.ComponentModel;
using System.Diagnostics;
using System;
using System.Xaml;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
/// <summary>
/// This class is used within this markuptest, it has been added to the project automatically either by the build system or the xamlbuildtask to aid in compilation
/// of the x:Code and x:Class in the xaml, it is deliberately not in the defining namespace so as not to clash with user code which may be in a different file
/// </summary>
namespace XamlStaticHelperNamespace
{
    internal class _XamlStaticHelper
    {
        /// <summary>
        /// Held weakly so the context can be garbage-collected when nothing else uses it;
        /// SchemaContext builds a new one when Target comes back null.
        /// </summary>
        private static System.WeakReference schemaContextField;
        /// <summary>
        /// Filled on first access to AssemblyList and then reused for the process lifetime.
        /// </summary>
        private static System.Collections.Generic.IList<System.Reflection.Assembly> assemblyListField;

        internal static System.Xaml.XamlSchemaContext SchemaContext
        {
            get
            {
                XamlSchemaContext schemaContext = null;
                if ((schemaContextField != null))
                {
                    schemaContext = ((XamlSchemaContext)(schemaContextField.Target));
                    if ((schemaContext != null))
                    {
                        return schemaContext;
                    }
                }
                // The context is built from whatever LoadAssemblies returned.
                if ((AssemblyList.Count > 0))
                {
                    schemaContext = new XamlSchemaContext(AssemblyList);
                }
                else
                {
                    // its invalid to create a context around 0 assemblies
                    schemaContext = new XamlSchemaContext();
                }
                // Each rebuild replaces the weak reference, so the cache follows the most recently
                // created context.
                schemaContextField = new System.WeakReference(schemaContext);
                return schemaContext;
            }
        }

        internal static System.Collections.Generic.IList<System.Reflection.Assembly> AssemblyList
        {
            get
            {
                if ((assemblyListField == null))
                {
                    assemblyListField = LoadAssemblies();
                }
                return assemblyListField;
            }
        }

        /// <summary>
        /// The list holds the framework assemblies first, then Workflow4Basics, which defines the
        /// custom activities, and then the running assembly. Load throws when both of its attempts
        /// fail, so one assembly that cannot be found makes AssemblyList, and with it every XAML
        /// load, fail.
        /// </summary>
        private static System.Collections.Generic.IList<System.Reflection.Assembly> LoadAssemblies()
        {
            System.Collections.Generic.IList<System.Reflection.Assembly> returnValue = new System.Collections.Generic.List<System.Reflection.Assembly>();
            returnValue.Add(Load("Microsoft.CSharp, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"));
            returnValue.Add(Load("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.Activities, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            returnValue.Add(Load("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.ServiceModel.Activities, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            returnValue.Add(Load("System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.Xaml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("System.Xml.Linq, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"));
            returnValue.Add(Load("Workflow4Basics"));
            returnValue.Add(System.Reflection.Assembly.GetExecutingAssembly());
            return returnValue;
        }

        private static System.Reflection.Assembly Load(string assemblyNameVal)
        {
            System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(assemblyNameVal);
            // Read before the try so the catch block can reuse it. It is null for a name that
            // carries no token, such as "Workflow4Basics", and the retry then uses the bare name.
            byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
            System.Reflection.Assembly returnValue = null;
            try
            {
                returnValue = System.Reflection.Assembly.Load(assemblyName.FullName);
            }
            catch (Exception)
            {
                System.Reflection.AssemblyName newAssemblyName = new System.Reflection.AssemblyName(assemblyName.Name);
                if ((publicKeyToken != null))
                {
                    newAssemblyName.SetPublicKeyToken(publicKeyToken);
                }
                returnValue = System.Reflection.Assembly.Load(newAssemblyName);
            }
            return returnValue;
        }
    }
}

namespace WF4Basics
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Workflow1 : System.Activities.Activity, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Set before loading begins, so repeated calls from the constructor and EndInit return at
        /// once.
        /// </summary>
        private bool _contentLoaded;

        public Workflow1()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The object writer uses this instance as the root instead of creating a new object, and
        /// is given private access to Workflow1 so the markup can set its non-public members.
        /// XamlServices.Transform copies the whole node stream from reader to writer. The readers
        /// and the writer are disposed in finally even if parsing throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            string resourceLocater = this.FindResource();
            System.IO.Stream s = typeof(Workflow1).Assembly.GetManifestResourceStream(resourceLocater);
            System.Xml.XmlReader xmlReader = null;
            System.Xaml.XamlReader reader = null;
            System.Xaml.XamlObjectWriter writer = null;
            try
            {
                System.Xaml.XamlSchemaContext schemaContext = global::XamlStaticHelperNamespace._XamlStaticHelper.SchemaContext;
                xmlReader = System.Xml.XmlReader.Create(s);
                System.Xaml.XamlXmlReaderSettings readerSettings = new System.Xaml.XamlXmlReaderSettings();
                readerSettings.LocalAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                readerSettings.AllowProtectedMembersOnRoot = true;
                reader = new System.Xaml.XamlXmlReader(xmlReader, schemaContext, readerSettings);
                System.Xaml.XamlObjectWriterSettings writerSettings = new System.Xaml.XamlObjectWriterSettings();
                writerSettings.RootObjectInstance = this;
                writerSettings.AccessLevel = System.Xaml.Permissions.XamlAccessLevel.PrivateAccessTo(typeof(Workflow1));
                writer = new System.Xaml.XamlObjectWriter(schemaContext, writerSettings);
                System.Xaml.XamlServices.Transform(reader, writer);
            }
            finally
            {
                if ((xmlReader != null))
                {
                    ((System.IDisposable)(xmlReader)).Dispose();
                }
                if ((reader != null))
                {
                    ((System.IDisposable)(reader)).Dispose();
                }
                if ((writer != null))
                {
                    ((System.IDisposable)(writer)).Dispose();
                }
            }
        }

        /// <summary>
        /// Scans the manifest resource names in order and returns the first one that contains
        /// ".HelloWorld.g.xaml" or is exactly "HelloWorld.g.xaml". If none matches, it throws
        /// InvalidOperationException before InitializeComponent opens any stream.
        /// </summary>
        private string FindResource()
        {
            System.Reflection.Assembly resourceAssembly = typeof(Workflow1).Assembly;
            string[] manifestResources = resourceAssembly.GetManifestResourceNames();
            int i = 0;
            for (; (i < manifestResources.Length); i = (i + 1))
            {
                string current = manifestResources[i];
                if ((current.Contains(".HelloWorld.g.xaml") || current.Equals("HelloWorld.g.xaml")))
                {
                    return current;
                }
            }
            throw new System.InvalidOperationException("Resource not found.");
        }

        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// Runs after XAML-driven initialization; because the constructor already loaded the
        /// content, this call normally returns immediately.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            this.InitializeComponent();
        }
    }
}
