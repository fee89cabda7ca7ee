using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace EFB.Tests
{
    /// <summary>
    /// Runs the program as Main joins it on one UI thread, and runs each test's steps there.
    /// Message boxes are answered at once (Answer, else OK) and their texts kept in Messages.
    /// </summary>
    internal static class Ui
    {
        internal static APP.Desktop.MainForm.MainForm Form;
        internal static List<string> Messages = new List<string>();
        internal static string Answer = "Yes";

        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        private static Thread UiThread;

        /// <summary>
        /// Starts the program on its own thread the first time a test needs it.
        /// </summary>
        private static void Boot()
        {
            if (UiThread != null) return;
            ManualResetEvent started = new ManualResetEvent(false);
            Thread thread = UiThread = new Thread(delegate()
            {
                Form = APP.Desktop.Program.Start();
                Form.Show();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                timer.Tick += delegate { AnswerMessageBoxes(); };
                timer.Start();
                started.Set();
                while (true)
                {
                    Action action;
                    if (Work.TryTake(out action, 20)) action();
                    System.Windows.Forms.Application.DoEvents();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.WaitOne();
        }

        /// <summary>
        /// Runs the steps on the UI thread and returns when they end, rethrowing their failure.
        /// </summary>
        internal static void Run(Action action)
        {
            Boot();
            Exception failure = null;
            ManualResetEvent done = new ManualResetEvent(false);
            Work.Add(delegate
            {
                try { action(); }
                catch (Exception ex) { failure = ex; }
                finally { done.Set(); }
            });
            if (!done.WaitOne(120000)) throw new TimeoutException("UI step did not end");
            if (failure != null) throw new Exception("UI step failed", failure);
        }

        internal static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Run(delegate { result = function(); });
            return result;
        }

        /// <summary>
        /// Types the keys as a user would: each goes to the focused control through the form.
        /// </summary>
        internal static void Type(string keys)
        {
            Run(delegate
            {
                // Focus moves when the X server says so: wait for it as a user would.
                for (int i = 0; i < 50 && Focused(Form) == null; i++)
                {
                    Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                }
                foreach (char key in keys)
                {
                    KeyPressEventArgs e = new KeyPressEventArgs(key);
                    Form.CurrentMobileControl.MainForm_KeyPress(Form, e);
                    TextBox focused = Focused(Form) as TextBox;
                    if (!e.Handled && focused != null && key != '\r')
                    {
                        focused.SelectedText = key.ToString();
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
            });
        }

        /// <summary>
        /// Opens a new untitled field book through the File command.
        /// </summary>
        internal static void NewBook()
        {
            Run(delegate { Form.OpenUntitled(); });
        }

        private static Control Focused(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.Focused) return control;
                Control inner = Focused(control);
                if (inner != null) return inner;
            }
            return null;
        }

        private static void AnswerMessageBoxes()
        {
            foreach (Form form in new List<Form>(System.Windows.Forms.Application.OpenForms.Cast()))
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text == null) continue;
                Messages.Add((string)text.GetValue(form));
                Button[] buttons = (Button[])form.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Button choice = null;
                foreach (Button button in buttons)
                {
                    if (button == null) continue;
                    string label = button.Text.Replace("&", "");
                    if (label == Answer || (choice == null && label == "OK")) choice = button;
                    if (choice == null) choice = button;
                }
                choice.PerformClick();
            }
        }

        /// <summary>
        /// The application object behind the form, as the screens see it.
        /// </summary>
        internal static APP.Desktop.Application Application(this APP.Desktop.MainForm.MainForm form)
        {
            return App;
        }

        internal static APP.Desktop.Application App
        {
            get { return (APP.Desktop.Application)typeof(_Common.Survey.PELTELIN.MainForm._MainForm).GetField("App", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
        }

        /// <summary>
        /// The text of a named field of the current hand-held screen.
        /// </summary>
        internal static string Text(string field)
        {
            return Run(delegate
            {
                object screen = Form.CurrentMobileControl;
                for (Type type = screen.GetType(); type != null; type = type.BaseType)
                {
                    FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    if (info != null) return ((Control)info.GetValue(screen)).Text;
                }
                throw new ArgumentException(field);
            });
        }

        /// <summary>
        /// The name under which the current hand-held screen was shown.
        /// </summary>
        internal static string Screen
        {
            get { return Run(() => Form.CurrentMobileControlName); }
        }

        private static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form form in forms) yield return form;
        }
    }
}
