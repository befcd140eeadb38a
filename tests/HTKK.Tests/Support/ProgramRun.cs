using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HTKK.Forms;

namespace HTKK.Tests.Support
{
    /// <summary>
    /// Runs the program's own windows the way the program does, for tests under Xvfb: a private copy of the runtime
    /// layout the HTKK build lays out (Project, Pictures, InterfaceIni, InterfaceTemplates, XmlSchema, ReportTemplates), and a UI thread with a
    /// message loop whose timer lets the test act step by step and answer dialogs.
    /// </summary>
    internal static class ProgramRun
    {
        /// <summary>
        /// Five levels up from the test output folder, then the program's build output.
        /// </summary>
        private static readonly string Built = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "HTKK", "bin"));

        /// <summary>Copies the built layout to a new folder and makes its Project folder the working directory; returns the root.</summary>
        public static string NewLayout()
        {
            // A new folder for each layout, so saved declarations and downloaded files never carry
            // over between tests.
            string root = Path.Combine(Path.GetTempPath(), "htkk-run-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in new[] { "Project", "Pictures", "InterfaceIni", "InterfaceTemplates", "XmlSchema", "ReportTemplates" })
                CopyDir(Path.Combine(Built, dir), Path.Combine(root, dir));
            Directory.CreateDirectory(Path.Combine(root, "DataFiles"));
            // Process-wide: relative paths resolve in this copy until the next NewLayout.
            Environment.CurrentDirectory = Path.Combine(root, "Project");
            return root;
        }

        private static void CopyDir(string from, string to)
        {
            // A folder the build does not have is skipped rather than failing the copy.
            if (!Directory.Exists(from)) return;
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>
        /// Runs <paramref name="first"/> in a message loop on an STA thread; <paramref name="step"/> is called on every
        /// timer tick (on the UI thread) until it returns true, then the loop ends (open forms are closed).
        /// </summary>
        public static void Run(Func<Form> first, Func<bool> step, int seconds = 90)
        {
            Exception error = null;
            // The UI thread's exception is kept and rethrown on the calling thread; thrown on the
            // UI thread itself, it would not fail the test.
            var ui = new Thread(() =>
            {
                try
                {
                    // Mono posts every WindowsFormsSynchronizationContext (BackgroundWorker, ProgressForm) through one
                    // control made on the process's first UI thread: remake it on this one.
                    var invoker = new Control();
                    invoker.CreateControl();
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, invoker);
                    // Each run starts as the program does: no main window yet.
                    WinSettings.myHTKKSystems = null;
                    WinSettings.chuyenMSTKhac = false;
                    Form form = first();
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        try
                        {
                            // An exception from step ends the loop the same way as true, after
                            // being recorded.
                            if (!step()) return;
                        }
                        catch (Exception ex) { error = ex; }
                        timer.Stop();
                        // ToArray first: disposing a form removes it from OpenForms while it is
                        // enumerated.
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
                        Application.ExitThread();
                    };
                    form.Shown += (s, e) => timer.Start(); // Mono's timers need this thread's message queue
                    Application.Run(form);
                }
                catch (Exception ex) { error = error ?? ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            // Background, so a UI thread that never finishes does not keep the test process alive
            // after the timeout.
            ui.IsBackground = true;
            ui.Start();
            if (!ui.Join(TimeSpan.FromSeconds(seconds))) throw new TimeoutException("the windows did not finish");
            if (error != null) throw new Exception("on the UI thread: " + error.Message, error);
        }

        /// <summary>
        /// frmFormStart with the tax code typed in and "Đồng ý" pressed; once the main window has shown, <paramref name="step"/>
        /// (main window) on every tick until it returns true (the main window may be hidden meanwhile, e.g. by the editor).
        /// </summary>
        public static void RunMainWindow(string mst, Func<frmHTKKSystems, bool> step)
        {
            frmFormStart start = null;
            bool started = false, shown = false;
            try
            {
                Run(() => start = new frmFormStart(), () =>
                {
                    if (!started)
                    {
                        started = true;
                        ((ComboBox)start.Controls.Find("cboMST", true)[0]).Text = mst;
                        // Posted rather than called, so a modal window the click opens does not
                        // block this tick handler.
                        start.BeginInvoke((Action)((Button)start.Controls.Find("btnDongY", true)[0]).PerformClick);
                        return false;
                    }
                    frmHTKKSystems main = WinSettings.myHTKKSystems;
                    // Latched: once the main window has shown, steps go on even while the editor
                    // hides it.
                    shown |= main != null && main.Visible;
                    return shown && step(main);
                });
            }
            finally
            {
                WinSettings.myHTKKSystems = null; // closed with the loop: the next start must not take it for a running program
            }
        }

        /// <summary>The visible modal dialog of type T, or null.</summary>
        public static T Dialog<T>() where T : Form
        {
            // Modal only, so a non-modal form of the same type is not taken for the dialog.
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
        }

        public static Control[] AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }

        /// <summary>Mono's open/save file dialog, if one is open: the path typed in its file-name box and its Open/Save button
        /// pressed; the name it proposed is returned (null when no dialog is open).</summary>
        public static string AnswerFileDialog(string path)
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");
            if (dialog == null) return null;
            // The file-name box is the one of exactly type ComboBox with DropDown style;
            // subclasses and list-only boxes are passed over.
            ComboBox name = AllControls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            string proposed = name.Text;
            name.Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
            return proposed;
        }

        /// <summary>Presses the dialog's button whose name or text is given.</summary>
        public static void Press(Form dialog, string nameOrText)
        {
            AllControls(dialog).OfType<Button>().First(b => b.Name == nameOrText || b.Text == nameOrText).PerformClick();
        }
    }
}
