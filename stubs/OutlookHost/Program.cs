// Stand-in for Outlook: a small WinForms program that loads the add-in as Office does (VSTO start-up,
// the ribbon through CreateRibbonExtensibilityObject and GetCustomUI), shows the mails of a folder
// (text files: To and Subject header lines, a blank line, the body) with the Tools menu and the mail
// context menu, and opens mails in inspector windows with the add-in's ribbon buttons.
// Usage: OutlookHost.exe <mail folder>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    /// <summary>
    /// Main adds the Tools popup before loading the add-in, so it exists when the add-in loads, and
    /// unloads the add-in after the explorer window closes; all inspectors share the one Ribbon and
    /// refresh when it is invalidated.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Mono's web requests deadlock on a WinForms context that waits for them.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Outlook.Application app = new Outlook.Application();
            CommandBarControl tools = app.Explorer.CommandBars.ActiveMenuBar.Controls.Add(MsoControlType.msoControlPopup, 30007, null, null, false);
            tools.Caption = "Tools";
            PrivoLor.TBOutlookAddin addIn = new PrivoLor.TBOutlookAddin();
            addIn.Load(app);
            Ribbon ribbon = new Ribbon(addIn.RequestRibbon());
            Application.Run(new ExplorerForm(app, ribbon, Path.GetFullPath(args[0])));
            addIn.Unload();
        }
    }

    /// <summary>The add-in's ribbon: its XML and its callbacks, called by name as Office does.</summary>
    class Ribbon : IRibbonUI
    {
        public readonly object Extension;
        public readonly XElement Group;
        public event Action Invalidated;

        public Ribbon(IRibbonExtensibility extension)
        {
            Extension = extension;
            // Only the Mail.Read ribbon is asked for and is reused for drafts too, unlike Outlook,
            // which asks with each inspector's own ribbon ID.
            XDocument xml = XDocument.Parse(extension.GetCustomUI("Microsoft.Outlook.Mail.Read"));
            // Only the first group is kept, and only its button elements are shown, so other
            // control kinds in the XML are dropped, unlike Office.
            Group = xml.Descendants().First(e => e.Name.LocalName == "group");
            string onLoad = (string)xml.Root.Attribute("onLoad");
            if (onLoad != null) Call(onLoad, this);
        }

        public object Call(string name, object argument)
        {
            return Extension.GetType().GetMethod(name).Invoke(Extension, new[] { argument });
        }

        public void Invalidate() { Invalidated?.Invoke(); }
    }

    class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
    }

    /// <summary>
    /// The explorer window shows no add-in ribbon, so ribbon callbacks only ever see an Inspector
    /// as context.
    /// </summary>
    class ExplorerForm : Form
    {
        private readonly Outlook.Application app;
        private readonly Ribbon ribbon;
        private readonly string folder;
        private readonly ListBox mails = new ListBox { Dock = DockStyle.Fill, Name = "mails" };
        private readonly MenuStrip menu = new MenuStrip();

        public ExplorerForm(Outlook.Application app, Ribbon ribbon, string folder)
        {
            this.app = app;
            this.ribbon = ribbon;
            this.folder = folder;
            Text = "Inbox - Outlook";
            Size = new Size(640, 400);
            foreach (CommandBarControl control in app.Explorer.CommandBars.ActiveMenuBar.Controls)
                menu.Items.Add(MenuItem(control));
            menu.Items.Add(new ToolStripMenuItem("New Mail", null, (s, e) => Open(new Outlook.MailItem(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt"), false))));
            Controls.Add(mails);
            Controls.Add(menu);
            mails.DisplayMember = "Subject";
            mails.DoubleClick += (s, e) => { if (mails.SelectedItem != null) Open((Outlook.MailItem)mails.SelectedItem); };
            mails.MouseUp += ShowContextMenu;
            Activated += (s, e) => LoadMails();
            LoadMails();
        }

        private static ToolStripItem MenuItem(CommandBarControl control)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(control.Caption);
            if (control is CommandBarPopup popup)
                item.DropDownOpening += (s, e) =>
                {
                    item.DropDownItems.Clear();
                    foreach (CommandBarControl child in popup.Controls) item.DropDownItems.Add(MenuItem(child));
                };
            else
                item.Click += (s, e) => ((CommandBarButton)control).Execute();
            if (control is CommandBarPopup) item.DropDownItems.Add("(empty)");
            return item;
        }

        private void LoadMails()
        {
            mails.Items.Clear();
            foreach (string file in Directory.GetFiles(folder, "*.txt").OrderBy(f => f))
                mails.Items.Add(Outlook.MailItem.Load(file));
        }

        private void ShowContextMenu(object sender, MouseEventArgs e)
        {
            int index = mails.IndexFromPoint(e.Location);
            if (e.Button != MouseButtons.Right || index < 0) return;
            mails.SelectedIndex = index;
            CommandBar bar = new CommandBar("Context Menu");
            app.OnItemContextMenuDisplay(bar, new Outlook.Selection(mails.SelectedItem));
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (CommandBarControl control in bar.Controls) strip.Items.Add(MenuItem(control));
            strip.Closed += (s, a) => BeginInvoke((Action)LoadMails);
            strip.Show(mails, e.Location);
        }

        private void Open(Outlook.MailItem mail)
        {
            new InspectorForm(mail, ribbon).Show();
        }
    }

    class InspectorForm : Form
    {
        private readonly Outlook.MailItem mail;
        private readonly Ribbon ribbon;
        private readonly Outlook.Inspector inspector;
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
        private readonly TextBox to = new TextBox { Dock = DockStyle.Top, Name = "to" };
        private readonly TextBox subject = new TextBox { Dock = DockStyle.Top, Name = "subject" };
        private readonly TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, Name = "body" };

        public InspectorForm(Outlook.MailItem mail, Ribbon ribbon)
        {
            this.mail = mail;
            this.ribbon = ribbon;
            inspector = new Outlook.Inspector(mail);
            Size = new Size(560, 400);
            Controls.Add(body);
            Controls.Add(subject);
            Controls.Add(to);
            Controls.Add(buttons);
            foreach (XElement element in ribbon.Group.Elements().Where(e => e.Name.LocalName == "button"))
            {
                XElement button = element;
                Button control = new Button { UseMnemonic = false, Name = (string)button.Attribute("id"), AutoSize = true, TextImageRelation = TextImageRelation.ImageAboveText, Tag = button };
                control.Click += (s, e) => { ribbon.Call((string)button.Attribute("onAction"), Control(button)); if (!IsDisposed) RefreshRibbon(); };
                buttons.Controls.Add(control);
            }
            to.ReadOnly = subject.ReadOnly = body.ReadOnly = mail.Sent;
            to.TextChanged += (s, e) => { if (!mail.Sent) mail.To = to.Text; };
            subject.TextChanged += (s, e) => { if (!mail.Sent) mail.Subject = subject.Text; };
            body.TextChanged += (s, e) => { if (!mail.Sent) mail.Body = body.Text; };
            EventHandler closed = (s, e) => Close();
            mail.Closed += closed;
            FormClosed += (s, e) => { mail.Closed -= closed; ribbon.Invalidated -= RefreshRibbon; };
            ribbon.Invalidated += RefreshRibbon;
            Activated += (s, e) => RefreshRibbon();
            ShowMail();
            RefreshRibbon();
        }

        private RibbonControl Control(XElement button)
        {
            return new RibbonControl { Id = (string)button.Attribute("id"), Context = inspector };
        }

        private object Ask(XElement element, string callback, object fallback)
        {
            string name = (string)element.Attribute(callback);
            return name == null ? fallback : ribbon.Call(name, Control(element));
        }

        private void ShowMail()
        {
            Text = (mail.Subject ?? "Untitled") + " - Message";
            to.Text = mail.To;
            subject.Text = mail.Subject;
            body.Text = mail.Body;
        }

        /// <summary>
        /// Every callback is asked again on each click and each activation, whereas Office keeps
        /// the values until Invalidate is called.
        /// </summary>
        private void RefreshRibbon()
        {
            if (mail.Sent) ShowMail();
            bool groupVisible = (bool)Ask(ribbon.Group, "getVisible", true);
            foreach (Button control in buttons.Controls)
            {
                XElement button = (XElement)control.Tag;
                control.Visible = groupVisible && (bool)Ask(button, "getVisible", true);
                control.Enabled = (bool)Ask(button, "getEnabled", true);
                control.Text = (string)Ask(button, "getLabel", (string)button.Attribute("label"));
                control.Image = (Image)Ask(button, "getImage", null);
            }
        }
    }
}
