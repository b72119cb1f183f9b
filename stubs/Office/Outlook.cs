// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), called members only.
// A mail is a plain text file: header lines (To, Subject), a blank line, then the body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Imitates the Outlook mail objects the add-in and test host use; a mail lives as a text file
    /// that Load reads and SaveAs writes, and events fire only when the host calls the raising
    /// methods.
    /// </summary>
    public enum OlSaveAsType { olTXT = 0, olMSG = 3, olMSGUnicode = 9 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }
    public enum OlRecipientSelectors { olShowNone = 0, olShowTo = 1, olShowToCc = 2, olShowToCcBcc = 3 }

    public delegate void ApplicationEvents_11_ItemContextMenuDisplayEventHandler(CommandBar CommandBar, Selection Selection);

    public class Application
    {
        public string Version { get; set; } = "14.0.0.0";
        public Explorer Explorer { get; set; } = new Explorer();
        public NameSpace Session { get; } = new NameSpace();
        public Explorer ActiveExplorer() { return Explorer; }
        public event ApplicationEvents_11_ItemContextMenuDisplayEventHandler ItemContextMenuDisplay;

        /// <summary>What Outlook does before it shows a mail list's context menu.</summary>
        public void OnItemContextMenuDisplay(CommandBar commandBar, Selection selection)
        {
            ItemContextMenuDisplay?.Invoke(commandBar, selection);
        }
    }

    public class Explorer
    {
        public CommandBars CommandBars { get; } = new CommandBars();
    }

    public class NameSpace
    {
        public SelectNamesDialog GetSelectNamesDialog() { return new SelectNamesDialog(); }
    }

    public class Inspector
    {
        public Inspector(object item) { CurrentItem = item; }
        public object CurrentItem { get; }
    }

    public class Selection
    {
        private readonly object[] items;
        public Selection(params object[] items) { this.items = items; }
        public int Count { get { return items.Length; } }
        public object this[int index] { get { return items[index - 1]; } }
    }

    public class MailItem
    {
        public MailItem(string fileName, bool sent)
        {
            FileName = fileName;
            Sent = sent;
        }

        public string FileName { get; }
        public string Subject { get; set; }
        public string Body { get; set; } = "";
        public bool Sent { get; private set; }
        public Recipients Recipients { get; } = new Recipients();

        public string To
        {
            get { return string.Join("; ", Recipients.Names); }
            set
            {
                Recipients.Clear();
                foreach (string name in value.Split(';').Select(n => n.Trim()).Where(n => n != ""))
                    Recipients.Add(name);
            }
        }

        /// <summary>Raised when the item's window is to close.</summary>
        public event EventHandler Closed;

        public static MailItem Load(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName);
            int blank = Array.IndexOf(lines, "");
            if (blank < 0) blank = lines.Length;
            MailItem mail = new MailItem(fileName, true);
            foreach (string line in lines.Take(blank))
            {
                if (line.StartsWith("To:")) mail.To = line.Substring(3).Trim();
                else if (line.StartsWith("Subject:")) mail.Subject = line.Substring(8).Trim();
            }
            mail.Body = string.Join(Environment.NewLine, lines.Skip(blank + 1));
            return mail;
        }

        /// <summary>
        /// Type is ignored and the text layout is always written, unlike Outlook, which saves in
        /// the format asked.
        /// </summary>
        public void SaveAs(string Path, object Type)
        {
            File.WriteAllText(Path, "To: " + To + "\nSubject: " + Subject + "\n\n" + Body + "\n");
        }

        public void Save() { SaveAs(FileName, OlSaveAsType.olTXT); }

        /// <summary>
        /// olPromptForSave closes without asking or saving, unlike Outlook, which prompts.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olSave) Save();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Marks the mail sent and writes it into the Sent folder beside its folder.</summary>
        public void Send()
        {
            Sent = true;
            // Nothing is transmitted, unlike Outlook; a copy goes to a sibling Sent folder, so
            // a/Inbox/x.txt lands in a/Sent/x.txt.
            string sentDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName))), "Sent");
            Directory.CreateDirectory(sentDir);
            SaveAs(System.IO.Path.Combine(sentDir, System.IO.Path.GetFileName(FileName)), OlSaveAsType.olTXT);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Recipient
    {
        public Recipient(string name) { Name = name; }
        public string Name { get; }
        public string Address { get; private set; }
        public bool Resolved { get { return Address != null; } }

        /// <summary>A name resolves when it is an e-mail address.</summary>
        public bool Resolve()
        {
            if (Regex.IsMatch(Name, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) Address = Name;
            return Resolved;
        }
    }

    public class Recipients
    {
        private readonly List<Recipient> list = new List<Recipient>();
        public int Count { get { return list.Count; } }
        public Recipient this[int index] { get { return list[index - 1]; } }
        internal IEnumerable<string> Names { get { return list.Select(r => r.Name); } }

        public Recipient Add(string Name)
        {
            Recipient r = new Recipient(Name);
            list.Add(r);
            return r;
        }

        public void Remove(int Index) { list.RemoveAt(Index - 1); }
        internal void Clear() { list.Clear(); }

        public bool ResolveAll()
        {
            bool all = true;
            foreach (Recipient r in list) all &= r.Resolve();
            return all;
        }
    }

    public class SelectNamesDialog
    {
        public Recipients Recipients { get; } = new Recipients();
        public OlRecipientSelectors NumberOfRecipientSelectors { get; set; }
        public bool AllowMultipleSelection { get; set; }

        /// <summary>Asks for the address of the first name in a small dialog.</summary>
        public void Display()
        {
            // The dialog ignores NumberOfRecipientSelectors and AllowMultipleSelection and keeps
            // one unresolved recipient, where Outlook shows its address book.
            using (Form form = new Form { Text = "Select Names", Width = 360, Height = 130 })
            {
                TextBox address = new TextBox { Name = "address", Left = 10, Top = 10, Width = 320, Text = Recipients.Count > 0 ? Recipients[1].Name : "" };
                Button ok = new Button { Text = "OK", Left = 255, Top = 45, DialogResult = DialogResult.OK };
                form.Controls.AddRange(new Control[] { address, ok });
                form.AcceptButton = ok;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Recipients.Clear();
                    Recipients.Add(address.Text.Trim());
                }
            }
        }
    }
}
