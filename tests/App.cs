/*
 * Drives the real program end to end for xUnit tests. Run points the data folder at a new
 * temporary directory, starts two WinForms timers, then calls the assembly's entry point, which
 * blocks until the message loop ends. The fast timer answers message boxes and file dialogs that
 * would otherwise block; the slow one fires once, runs the test body against the open forms and
 * closes them. The first error from the body or the UI thread is rethrown after Main returns. All
 * state is static and the environment variable is process-wide, which is why parallel test runs
 * are disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using StickyNotes;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace StickyArt.Tests
{
    // Starts the program through Program.Main on a fresh XDG_DATA_HOME and runs a test inside its message loop;
    // each message box that opens is noted and answered.
    static class App
    {
        /// <summary>
        /// Text of each box answered during the current Run, in the order the ticks found them.
        /// </summary>
        public static readonly List<string> Boxes = new List<string>();
        public static DialogResult Answer = DialogResult.OK;
        public static string DataHome;
        public static string FileName; // what a user types into the next file dialog

        // fresh: false starts the program again on the profile of the last run.
        public static void Run(Action<NoteForm, ClockOptionsForm> body, bool fresh = true)
        {
            if (fresh)
            {
                // A separate random folder per fresh run, so no run sees another's database.
                DataHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "data");
                Directory.CreateDirectory(DataHome);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            }
            Boxes.Clear();
            Answer = DialogResult.OK;
            ExceptionDispatchInfo error = null;
            bool ran = false;
            // Keeps only the first error; later exceptions don't replace it.
            System.Threading.ThreadExceptionEventHandler onError = (sender, e) => error = error ?? ExceptionDispatchInfo.Capture(e.Exception);
            Application.ThreadException += onError;
            HashSet<Form> answered = new HashSet<Form>();
            // Modal boxes and dialogs run their own message loop, which still delivers timer
            // ticks, so polling here can answer them while the body waits.
            Timer boxes = new Timer { Interval = 50 };
            boxes.Tick += delegate
            {
                // Message boxes are found by type name and their text is read from a nonpublic
                // field; setting DialogResult on a modal form closes it.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Boxes.Add((string)Get(box, "msgbox_text"));
                    box.DialogResult = Answer;
                }
                // answered.Add both filters and records, so each visible dialog is filled in once
                // until it hides again.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm" && f.Visible && answered.Add(f)).ToList())
                {
                    // A file dialog shows the same form again next time, maybe before the next tick.
                    dialog.VisibleChanged += delegate { answered.Remove(dialog); };
                    // The dialog form's owner field holds the file dialog object, whose name box
                    // and accept button live there.
                    object owner = Get(dialog, "owner");
                    Get<ComboBox>(owner, "fileNameComboBox").Text = FileName;
                    // Posting the click lets this tick return before the dialog acts on it.
                    dialog.BeginInvoke(new MethodInvoker(Get<Button>(owner, "openSaveButton").PerformClick));
                }
            };
            // Fires once after 300 ms so Main has shown both forms before the body looks them up.
            Timer start = new Timer { Interval = 300 };
            start.Tick += delegate
            {
                start.Stop();
                ran = true;
                List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
                try
                {
                    // Single throws unless exactly one form of each type is open; that throw
                    // becomes the test's error.
                    body(forms.OfType<NoteForm>().Single(), forms.OfType<ClockOptionsForm>().Single());
                }
                catch (Exception ex)
                {
                    error = error ?? ExceptionDispatchInfo.Capture(ex);
                }
                // Any box raised while the forms close is declined.
                Answer = DialogResult.Cancel;
                foreach (Form form in forms.Where(f => !f.IsDisposed))
                {
                    form.Close();
                }
            };
            boxes.Start();
            start.Start();
            // Returns only after the message loop ends, which the start tick brings about by
            // closing the forms.
            typeof(NoteForm).Assembly.EntryPoint.Invoke(null, null);
            // Detached before rethrowing so a failed test leaves nothing hooked for the next Run.
            Application.ThreadException -= onError;
            boxes.Dispose();
            start.Dispose();
            if (error != null)
            {
                error.Throw();
            }
            // ran stays false when the loop ended before the start tick fired.
            if (!ran)
            {
                throw new InvalidOperationException("The program closed before the test could run.");
            }
        }

        public static object Get(object target, string name)
        {
            // Walks up the base types because GetField never returns private fields declared on a
            // base class.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Get(target, name);
        }

        public static void Press(Form form, Keys keys)
        {
            Raise(form, "OnKeyDown", new KeyEventArgs(keys));
        }

        // Calls a protected On... method, as a real key or mouse event would.
        public static void Raise(object target, string method, EventArgs args)
        {
            // The lookup matches the exact runtime type of args, so args must be of the method's
            // declared parameter type.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(target, new object[] { args });
        }
    }
}
