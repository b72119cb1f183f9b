/*
 * Loads the add-in once in a static constructor after preparing a Tools popup, registry values and
 * first-run settings, and records what that load showed and left; tests then change settings
 * through Configure and drive modal dialogs with Answer, whose steps run on a WinForms timer while
 * ShowDialog or the load itself blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivoLor.Tests
{
    /// <summary>
    /// Loads the add-in once, as Outlook does on a first run, and answers its dialogs.
    /// </summary>
    static class Host
    {
        public static readonly Outlook.Application App = new Outlook.Application();
        public static readonly TBOutlookAddin AddIn = new TBOutlookAddin();
        public static readonly List<string> StartupDialogs = new List<string>();
        public static Office.CommandBarPopup Tools;
        public static string[] PathsAfterStartup;

        static Host()
        {
            // As the host does: Mono's web requests deadlock on a WinForms context that waits for them.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Tools = (Office.CommandBarPopup)App.Explorer.CommandBars.ActiveMenuBar.Controls.Add(Office.MsoControlType.msoControlPopup, 30007, null, null, false);
            // A leftover button with the options tag, for the startup test to check the load does
            // not leave two.
            Office.CommandBarControl stale = Tools.Controls.Add(Office.MsoControlType.msoControlButton, null, null, null, false);
            stale.Tag = "SelleNoOptionsMenuItem";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Gal-Or\Gilboa\Directories"))
            {
                key.SetValue("DataDir", "/tmp/g4wdata");
                key.SetValue("TemplatesDir", "/tmp/g4w\\Templates");
            }
            // UpgradeRequired and empty paths set up a first run before the load.
            Properties.Settings.Default.UpgradeRequired = true;
            Properties.Settings.Default.SitePath = Properties.Settings.Default.G4wDllPath = "";
            Properties.Settings.Default.Save();
            // Queued before Load because the load opens the options dialog modally and would
            // block; the step records its name and cancels it.
            Answer(f => { StartupDialogs.Add(f.Name); Click(f, "cancelButton"); });
            AddIn.Load(App);
            PathsAfterStartup = new[] { Properties.Settings.Default.SitePath, Properties.Settings.Default.G4wDllPath };
        }

        /// <summary>
        /// Empty; a call only makes sure the static constructor has run.
        /// </summary>
        public static void Init() { }

        /// <summary>
        /// Saves the settings as the options form does.
        /// </summary>
        public static void Configure(string user, string password, string site)
        {
            Init();
            Properties.Settings.Default.Username = user;
            Properties.Settings.Default.Password = Utils.Cryptography.Encrypt(password);
            Properties.Settings.Default.SitePath = site;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Answers the next modal windows in turn, one step each.
        /// </summary>
        public static void Answer(params Action<Form>[] steps)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            HashSet<Form> seen = new HashSet<Form>();
            // A WinForms timer ticks on the UI thread's message loop, which ShowDialog keeps
            // pumping, every 100 ms.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Takes the newest visible modal form not yet answered, such as a message box over
                // a dialog; seen keeps one form from getting two steps.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && !seen.Contains(f));
                if (form == null) return;
                seen.Add(form);
                queue.Dequeue()(form);
                // If fewer dialogs appear than steps, the timer keeps polling.
                if (queue.Count == 0) { timer.Stop(); timer.Dispose(); }
            };
            timer.Start();
        }

        public static string Text(Form form, string name)
        {
            // The search is recursive; a missing name throws.
            return form.Controls.Find(name, true)[0].Text;
        }

        public static void Type(Form form, string name, string text)
        {
            form.Controls.Find(name, true)[0].Text = text;
        }

        /// <summary>
        /// Clicks a button found by name or by its text.
        /// </summary>
        public static void Click(Form form, string nameOrText)
        {
            // Only direct children of the form are searched, and & is dropped from texts so &OK
            // matches OK.
            form.Controls.OfType<Button>().First(b => b.Name == nameOrText || b.Text.Replace("&", "") == nameOrText).PerformClick();
        }
    }
}
