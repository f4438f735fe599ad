/*
 * Gives snap-in tests a running console and helpers to steer it. StartConsole builds the snap-in,
 * shows it and starts a timer that hands each open modal dialog to the next queued answer. Tests
 * queue answers with Answer, Confirm or ShowProperties and only then call Click, and answers are
 * consumed first in, first out. Queue and container names made through NewQueue, Created and
 * NewContainer are recorded so that StopConsole can delete them from the host. StopConsole fails
 * the test if a dialog opened with no answer queued or if a queued answer was never used.
 */
namespace Microsoft.Samples.WindowsAzureMmc.SnapIn.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;
    using Microsoft.Samples.WindowsAzureMmc.Model;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    /// <summary>
    /// Starts the snap-in in the console window and drives it as a user would: selects nodes and list
    /// items, clicks actions and answers the dialogs they open (a timer answers each modal dialog in turn).
    /// </summary>
    public abstract class SnapInConsoleTest
    {
        /// <summary>
        /// Handlers for dialogs still to open; the timer dequeues one for each modal dialog it
        /// finds.
        /// </summary>
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// Texts of dialogs that opened with no handler queued; they are reported as a failure at
        /// cleanup.
        /// </summary>
        private readonly List<string> unexpected = new List<string>();
        /// <summary>
        /// Names to delete from the host at cleanup; queues are deleted only if they still exist,
        /// containers always.
        /// </summary>
        private readonly List<string> queues = new List<string>();
        private readonly List<string> containers = new List<string>();
        private Timer timer;
        protected AzureSnapIn SnapIn;
        protected SnapInConsole Console;
        protected IAzurePSHost Host;
        protected string Id;
        protected string Folder;

        [TestInitialize]
        public void StartConsole()
        {
            // The prefix is "snapin" plus the first ten hex digits of a new GUID, so the queue
            // suffix "list" becomes that prefix followed by "list", distinct from names made by
            // other runs.
            Id = "snapin" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Id)).FullName;
            SnapIn = new AzureSnapIn();
            // The host is taken from the Tag of the root node's first child, so the tests depend
            // on that node order.
            Host = (IAzurePSHost)SnapIn.RootNode.Children[0].Tag;
            Console = new SnapInConsole(SnapIn);
            Console.Show();
            // A Windows Forms timer ticks on the UI thread, and its ticks keep arriving while a
            // modal dialog runs its own message loop; this lets it answer dialogs opened by a
            // blocking Click.
            timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Only a form that is both modal and visible counts, so the console window itself
                // is not picked.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                {
                    if (answers.Count > 0)
                    {
                        answers.Dequeue()(dialog);
                    }
                    else
                    {
                        unexpected.Add(Message(dialog));
                        // Closing an unanswered dialog lets the blocked Click return, so the test
                        // goes on and the failure is reported at cleanup.
                        dialog.Close();
                    }
                }
            };
            timer.Start();
        }

        [TestCleanup]
        public void StopConsole()
        {
            // The timer is stopped first so that no dialog is answered or closed during cleanup.
            timer.Dispose();
            // A queue may already be gone, for example after the delete test, so it is deleted
            // only if the host still returns it.
            queues.ForEach(q => { if (Host.RetrieveQueue(q) != null) Host.DeleteQueue(q); });
            containers.ForEach(Host.DeleteBlobContainer);
            Console.Close();
            Console.Dispose();
            Directory.Delete(Folder, true);
            // The assertions come after all cleanup, so a failing check still leaves no queues,
            // containers or files behind.
            Assert.AreEqual(0, unexpected.Count, "unexpected dialogs: " + string.Join(" | ", unexpected));
            // A leftover answer means that a dialog the test expected never opened.
            Assert.AreEqual(0, answers.Count, "dialogs that did not open");
        }

        protected Control Select(string node)
        {
            // Single throws if no child or more than one child has that display name; the selected
            // view must be a FormView.
            return ((FormView)Console.Select(SnapIn.RootNode.Children.Single(n => n.DisplayName == node))).Control;
        }

        protected static ListView List(Control control, string name)
        {
            // Searches nested controls too; indexing [0] throws if no control has that name.
            return (ListView)control.Controls.Find(name, true)[0];
        }

        protected static ListViewItem Item(ListView list, string text)
        {
            // Returns null when no item has the text and throws when several do.
            return list.Items.Cast<ListViewItem>().SingleOrDefault(i => i.Text == text);
        }

        protected static void SelectItem(ListView list, string text)
        {
            // Throws a NullReferenceException if no item has the text.
            Item(list, text).Selected = true;
        }

        protected void Click(string action)
        {
            // Clicks the first action button whose text matches exactly; First throws if none
            // does.
            Console.ActionsPane.Controls.OfType<Button>().First(b => b.Text == action).PerformClick();
        }

        protected static void Invoke(Control control, string method, EventArgs e)
        {
            // Looks for a non-public instance method whose one parameter is exactly the runtime
            // type of e, so tests can raise protected handlers such as OnColumnClick.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>The next dialog gets these fields ("name=value", a check box "name=True") and OK.</summary>
        protected void Answer(params string[] fields)
        {
            answers.Enqueue(dialog =>
            {
                // Splitting into at most two parts keeps any '=' inside the value, so "a=b=c" sets
                // control a to "b=c".
                foreach (string[] field in fields.Select(f => f.Split(new[] { '=' }, 2)))
                {
                    Control control = dialog.Controls.Find(field[0], true)[0];
                    if (control is CheckBox)
                    {
                        ((CheckBox)control).Checked = bool.Parse(field[1]);
                    }
                    else
                    {
                        control.Text = field[1];
                    }
                }
                // The dialog must have an AcceptButton, or this line throws.
                dialog.AcceptButton.PerformClick();
            });
        }

        /// <summary>The next dialog is a message box; its text goes to the list, then the button is clicked.</summary>
        protected void Confirm(string button, List<string> texts)
        {
            answers.Enqueue(dialog =>
            {
                texts.Add(Message(dialog));
                // Ampersands are removed, so a button shown as "&Yes" matches "Yes".
                Buttons(dialog).First(b => b.Text.Replace("&", string.Empty) == button).PerformClick();
            });
        }

        /// <summary>The next dialog shows properties; its object goes to the list, then it is closed.</summary>
        protected void ShowProperties(List<object> shown)
        {
            answers.Enqueue(dialog =>
            {
                // Single requires exactly one PropertyGrid directly on the dialog.
                shown.Add(dialog.Controls.OfType<PropertyGrid>().Single().SelectedObject);
                dialog.AcceptButton.PerformClick();
            });
        }

        protected string NewQueue(string suffix, params string[] messages)
        {
            string name = Id + suffix;
            // The name is recorded before creation, so cleanup still tries to remove the queue if
            // creating it or adding a message fails.
            queues.Add(name);
            Host.CreateQueue(name);
            foreach (string message in messages)
            {
                Host.CreateMessage(name, message);
            }
            return name;
        }

        protected string Created(string queueOrContainer, bool isQueue)
        {
            (isQueue ? queues : containers).Add(queueOrContainer);
            return queueOrContainer;
        }

        protected string NewContainer(string suffix, bool isPublic, params string[] files)
        {
            string name = Created(Id + suffix, false);
            // The host's flag is passed as the opposite of isPublic.
            Host.CreateBlobContainer(name, !isPublic);
            foreach (string file in files)
            {
                string path = Path.Combine(Folder, file);
                // Each file is written into the test's temp folder and uploaded under its own file
                // name.
                File.WriteAllText(path, "content of " + file);
                Host.UploadBlob(name, file, path);
            }
            return name;
        }

        private static IEnumerable<Button> Buttons(Form dialog)
        {
            // If the dialog's type has a private "buttons" array, its non-null entries are used;
            // otherwise the dialog's own Button controls are.
            FieldInfo field = dialog.GetType().GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic);
            return field != null ? ((Button[])field.GetValue(dialog)).Where(b => b != null) : dialog.Controls.OfType<Button>();
        }

        private static string Message(Form dialog)
        {
            FieldInfo field = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            // Reads a private "msgbox_text" field when the dialog's type has one; otherwise it
            // falls back to the form's caption.
            return field != null ? (string)field.GetValue(dialog) : dialog.Text;
        }
    }
}
