// Stand-in for the NineRays.Windows.Actions library (namespaces NineRays.Windows.Actions and
// NineRays.Windows.Shortcuts): an action list that binds actions to MenuItems and ToolBarButtons.
// A bound target follows its action's Enabled state (and a MenuItem its Text); a click on it runs
// the action's Execute while the action is enabled; UpdateActionLists raises every action's Update;
// TestShortcut runs the action whose Ctrl+key shortcut was pressed. Written from the callers in src/,
// only the members they use.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using NineRays.Windows.Shortcuts;

namespace NineRays.Windows.Shortcuts
{
    /// <summary>
    /// A keyboard shortcut of an action: an optional Ctrl modifier and a key name such as "N".
    /// </summary>
    public class ActionShortcut
    {
        private bool control;
        private string key = string.Empty;

        /// <summary>Whether Ctrl must be held.</summary>
        public bool Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        /// <summary>The key name (a <see cref="Keys"/> name, e.g. "N"); empty means no shortcut.</summary>
        public string Key
        {
            get { return this.key; }
            set { this.key = value == null ? string.Empty : value; }
        }

        // Whether the pressed keys (key code plus modifiers) are this shortcut.
        internal bool Matches(Keys keyData)
        {
            if (this.key.Length == 0)
            {
                return false;
            }
            Keys code;
            try
            {
                code = (Keys)Enum.Parse(typeof(Keys), this.key, true);
            }
            catch (ArgumentException)
            {
                return false;
            }
            Keys modifiers = this.control ? Keys.Control : Keys.None;
            return (keyData & Keys.KeyCode) == code && (keyData & Keys.Modifiers) == modifiers;
        }
    }
}

namespace NineRays.Windows.Actions
{
    /// <summary>
    /// What a bound target takes over from its action besides the enabled state.
    /// </summary>
    [Flags]
    public enum ActionAppearanceOptions
    {
        /// <summary>Only the enabled state.</summary>
        None = 0,
        /// <summary>Bound MenuItems show the action's Text.</summary>
        Text = 1,
        /// <summary>Bound ToolBarButtons show the action's ImageIndex.</summary>
        Image = 2
    }

    /// <summary>Arguments of <see cref="Action.Execute"/>.</summary>
    public class ActionExecuteEventArgs : EventArgs
    {
    }

    /// <summary>Handler of <see cref="Action.Execute"/>.</summary>
    public delegate void ActionExecuteEventHandler(object sender, ActionExecuteEventArgs e);

    /// <summary>Arguments of <see cref="Action.Update"/>: the action to update.</summary>
    public class ActionUpdateEventArgs : EventArgs
    {
        private readonly Action action;

        /// <summary>Creates the arguments for the given action.</summary>
        public ActionUpdateEventArgs(Action action)
        {
            this.action = action;
        }

        /// <summary>The action being updated; handlers set its Enabled.</summary>
        public Action Action
        {
            get { return this.action; }
        }
    }

    /// <summary>Handler of <see cref="Action.Update"/>.</summary>
    public delegate void ActionUpdateEventHandler(object sender, ActionUpdateEventArgs e);

    /// <summary>
    /// A command shared by menu items and toolbar buttons.
    /// </summary>
    public class Action : Component, ISupportInitialize
    {
        private bool enabled = true;
        private string text = string.Empty;
        private string toolTipText = string.Empty;
        private int imageIndex = -1;
        private ActionAppearanceOptions appearanceOptions = ActionAppearanceOptions.Text;
        private readonly ActionShortcut shortcut = new ActionShortcut();
        private readonly ArrayList targets = new ArrayList();
        private readonly ArrayList lists = new ArrayList();
        private bool disposed;

        /// <summary>Creates the action and adds it to the container.</summary>
        public Action(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>Runs when the action is executed (a click on a bound target, a shortcut).</summary>
        public event ActionExecuteEventHandler Execute;

        /// <summary>Raised by <see cref="ActionList.UpdateActionLists"/> so the handler can set Enabled.</summary>
        public event ActionUpdateEventHandler Update;

        /// <summary>Whether the action can run; bound targets follow it at once.</summary>
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;
                    this.ApplyToTargets();
                }
            }
        }

        /// <summary>The text shown by bound menu items.</summary>
        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value == null ? string.Empty : value;
                this.ApplyToTargets();
            }
        }

        /// <summary>The tooltip shown by bound toolbar buttons.</summary>
        public string ToolTipText
        {
            get { return this.toolTipText; }
            set
            {
                this.toolTipText = value == null ? string.Empty : value;
                this.ApplyToTargets();
            }
        }

        /// <summary>The image of bound toolbar buttons (with <see cref="ActionAppearanceOptions.Image"/>).</summary>
        public int ImageIndex
        {
            get { return this.imageIndex; }
            set
            {
                this.imageIndex = value;
                this.ApplyToTargets();
            }
        }

        /// <summary>What bound targets take over from the action.</summary>
        public ActionAppearanceOptions AppearanceOptions
        {
            get { return this.appearanceOptions; }
            set
            {
                this.appearanceOptions = value;
                this.ApplyToTargets();
            }
        }

        /// <summary>The keyboard shortcut tested by <see cref="ActionList.TestShortcut"/>.</summary>
        public ActionShortcut Shortcut
        {
            get { return this.shortcut; }
        }

        /// <summary>Begins initialization (nothing is deferred).</summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Ends initialization: the toolbars of bound buttons exist by now, so their clicks are hooked.
        /// </summary>
        public void EndInit()
        {
            foreach (ActionList list in this.lists)
            {
                list.HookToolBars();
            }
            this.ApplyToTargets();
        }

        /// <summary>
        /// Runs the action as a click on a bound target does: raises Execute when the action is enabled.
        /// </summary>
        public void DoExecute()
        {
            if (this.enabled && !this.disposed && this.Execute != null)
            {
                this.Execute(this, new ActionExecuteEventArgs());
            }
        }

        // Raises Update so the handlers can set the enabled state.
        internal void DoUpdate()
        {
            if (!this.disposed && this.Update != null)
            {
                this.Update(this, new ActionUpdateEventArgs(this));
            }
        }

        internal void AddTarget(Component target, ActionList list)
        {
            if (!this.targets.Contains(target))
            {
                this.targets.Add(target);
            }
            if (!this.lists.Contains(list))
            {
                this.lists.Add(list);
            }
            this.ApplyTo(target);
        }

        internal void RemoveTarget(Component target)
        {
            this.targets.Remove(target);
        }

        private void ApplyToTargets()
        {
            foreach (Component target in this.targets)
            {
                this.ApplyTo(target);
            }
        }

        private void ApplyTo(Component target)
        {
            MenuItem menuItem = target as MenuItem;
            if (menuItem != null)
            {
                menuItem.Enabled = this.enabled;
                if ((this.appearanceOptions & ActionAppearanceOptions.Text) != 0 && this.text.Length > 0)
                {
                    menuItem.Text = this.text;
                }
                return;
            }
            ToolBarButton button = target as ToolBarButton;
            if (button != null)
            {
                button.Enabled = this.enabled;
                if (this.toolTipText.Length > 0)
                {
                    button.ToolTipText = this.toolTipText;
                }
                if ((this.appearanceOptions & ActionAppearanceOptions.Image) != 0 && this.imageIndex >= 0)
                {
                    button.ImageIndex = this.imageIndex;
                }
            }
        }

        /// <summary>Marks the action disposed; it no longer runs or updates.</summary>
        protected override void Dispose(bool disposing)
        {
            this.disposed = true;
            this.targets.Clear();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The actions of an <see cref="ActionList"/>.
    /// </summary>
    public class ActionCollection : CollectionBase
    {
        /// <summary>Adds an action (once).</summary>
        public int Add(Action action)
        {
            int index = this.List.IndexOf(action);
            return index >= 0 ? index : this.List.Add(action);
        }

        /// <summary>The action at the index.</summary>
        public Action this[int index]
        {
            get { return (Action)this.List[index]; }
        }
    }

    /// <summary>
    /// Binds actions to menu items and toolbar buttons.
    /// </summary>
    public class ActionList : Component
    {
        private static readonly ArrayList allLists = new ArrayList();

        private readonly ActionCollection actions = new ActionCollection();
        // target (MenuItem or ToolBarButton) -> Action
        private readonly Hashtable bindings = new Hashtable();
        private readonly ArrayList hookedToolBars = new ArrayList();
        private readonly ArrayList hookedMenus = new ArrayList();
        private bool disposed;

        /// <summary>Creates the list, adds it to the container and to the lists UpdateActionLists serves.</summary>
        public ActionList(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            lock (allLists)
            {
                allLists.Add(this);
            }
        }

        /// <summary>The actions of the list; SetAction adds the actions it binds.</summary>
        public ActionCollection Actions
        {
            get { return this.actions; }
        }

        /// <summary>
        /// Binds a MenuItem or ToolBarButton to an action (null unbinds it). The target's Enabled follows
        /// the action and its click runs the action.
        /// </summary>
        public void SetAction(Component target, Action action)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            Action old = (Action)this.bindings[target];
            if (old != null)
            {
                old.RemoveTarget(target);
                this.bindings.Remove(target);
                MenuItem oldItem = target as MenuItem;
                if (oldItem != null)
                {
                    oldItem.Click -= new EventHandler(this.MenuItem_Click);
                }
            }
            if (action == null)
            {
                return;
            }
            this.bindings[target] = action;
            this.actions.Add(action);
            MenuItem menuItem = target as MenuItem;
            if (menuItem != null)
            {
                menuItem.Click += new EventHandler(this.MenuItem_Click);
            }
            action.AddTarget(target, this);
            this.HookToolBars();
        }

        /// <summary>
        /// Runs the enabled action whose shortcut matches the pressed keys and sets handled.
        /// </summary>
        public void TestShortcut(Keys keyData, ref bool handled)
        {
            if (handled || this.disposed)
            {
                return;
            }
            foreach (Action action in this.actions)
            {
                if (action.Enabled && action.Shortcut.Matches(keyData))
                {
                    action.DoExecute();
                    handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Raises Update of every action of every live action list.
        /// </summary>
        public static void UpdateActionLists()
        {
            ActionList[] lists;
            lock (allLists)
            {
                lists = (ActionList[])allLists.ToArray(typeof(ActionList));
            }
            foreach (ActionList list in lists)
            {
                if (list.disposed)
                {
                    continue;
                }
                list.HookToolBars();
                foreach (Action action in new ArrayList(list.actions))
                {
                    action.DoUpdate();
                }
            }
        }

        /// <summary>
        /// Hooks ButtonClick of the toolbars of bound buttons, once per toolbar. A button may get its
        /// toolbar after SetAction, so this runs again at Action.EndInit and UpdateActionLists.
        /// </summary>
        internal void HookToolBars()
        {
            foreach (DictionaryEntry entry in this.bindings)
            {
                // A menu that pops up shows the enabled states of now, not of the last update.
                MenuItem item = entry.Key as MenuItem;
                if (item != null && item.Parent != null && !this.hookedMenus.Contains(item.Parent))
                {
                    if (item.Parent is ContextMenu)
                    {
                        ((ContextMenu)item.Parent).Popup += new EventHandler(this.Menu_Popup);
                    }
                    else if (item.Parent is MenuItem)
                    {
                        ((MenuItem)item.Parent).Popup += new EventHandler(this.Menu_Popup);
                    }
                    this.hookedMenus.Add(item.Parent);
                }
                ToolBarButton button = entry.Key as ToolBarButton;
                if (button == null || button.Parent == null || this.hookedToolBars.Contains(button.Parent))
                {
                    continue;
                }
                button.Parent.ButtonClick += new ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
                this.hookedToolBars.Add(button.Parent);
            }
        }

        private void Menu_Popup(object sender, EventArgs e)
        {
            UpdateActionLists();
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            Action action = (Action)this.bindings[sender];
            if (action != null)
            {
                action.DoExecute();
            }
        }

        private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            Action action = e.Button == null ? null : (Action)this.bindings[e.Button];
            if (action != null)
            {
                action.DoExecute();
            }
        }

        /// <summary>Removes the list from the lists UpdateActionLists serves and unhooks its targets.</summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                lock (allLists)
                {
                    allLists.Remove(this);
                }
                foreach (ToolBar toolBar in this.hookedToolBars)
                {
                    toolBar.ButtonClick -= new ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
                }
                this.hookedToolBars.Clear();
                foreach (DictionaryEntry entry in this.bindings)
                {
                    MenuItem menuItem = entry.Key as MenuItem;
                    if (menuItem != null)
                    {
                        menuItem.Click -= new EventHandler(this.MenuItem_Click);
                    }
                    ((Action)entry.Value).RemoveTarget((Component)entry.Key);
                }
                this.bindings.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
