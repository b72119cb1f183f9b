// Stand-in for Office's Microsoft.Office.Core: command bars (menus and context menus) and the
// ribbon interfaces, called members only. Plain classes where Office has COM interfaces.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars
    {
        public CommandBar ActiveMenuBar { get; } = new CommandBar("Menu Bar");
    }

    public class CommandBar
    {
        public CommandBar(string name) { Name = name; Controls = new CommandBarControls(); }
        public string Name { get; }
        public CommandBarControls Controls { get; }

        // Missing arguments match anything; Visible true skips hidden controls; Recursive searches popups.
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            return Find(Controls, Type, Id, Tag, Visible is bool v && v, Recursive is bool r && r);
        }

        private static CommandBarControl Find(CommandBarControls controls, object type, object id, object tag, bool visible, bool recursive)
        {
            foreach (CommandBarControl c in controls)
            {
                if ((type is MsoControlType t && c.Type != t) || (id is int i && c.Id != i)
                    || (tag is string s && c.Tag != s) || (visible && !c.Visible))
                {
                    if (recursive && c is CommandBarPopup p && Find(p.Controls, type, id, tag, visible, true) is CommandBarControl inner)
                        return inner;
                    continue;
                }
                return c;
            }
            return null;
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> list = new List<CommandBarControl>();
        public int Count { get { return list.Count; } }

        /// <summary>
        /// Parameter, Before and Temporary are ignored and the control is always appended, whereas
        /// Office inserts it at the Before position when one is given. Any type other than a popup
        /// gives a button, whereas Office also makes edit boxes, drop-downs and combo boxes.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl c = Type is MsoControlType t && t == MsoControlType.msoControlPopup
                ? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
            c.Id = Id is int i ? i : 1;
            c.Parent = this;
            list.Add(c);
            return c;
        }

        internal void Remove(CommandBarControl c) { list.Remove(c); }
        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }

    public abstract class CommandBarControl
    {
        public string Caption { get; set; }
        public string Tag { get; set; } = "";
        public int Id { get; set; }
        public bool Visible { get; set; } = true;
        public abstract MsoControlType Type { get; }
        internal CommandBarControls Parent { get; set; }
        /// <summary>
        /// Temporary is ignored, and the control is simply removed from its parent's list.
        /// </summary>
        public void Delete(object Temporary) { Parent.Remove(this); }
    }

    public class CommandBarButton : CommandBarControl
    {
        public override MsoControlType Type { get { return MsoControlType.msoControlButton; } }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>What Office does when the user clicks the button.</summary>
        public void Execute()
        {
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        public override MsoControlType Type { get { return MsoControlType.msoControlPopup; } }
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }
}
