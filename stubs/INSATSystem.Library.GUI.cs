// Stand-in for INSATSystem.Library.GUI (part of the INSATSystem.Library utility library):
// SmartPropertyGrid (a PropertyGrid that pulls its object from a functor on a timer), the menu
// helpers that add callback-built items on every Popup (AdditionalMenuItemsNeighbo,
// AdditionalMenuItems, AdditionalMenuHideItems), SimpleInput (a one-value input dialog) and
// ITreeBrowser. Written from the callers in src/, only the members they use.
// Hazard: no type named Timer, Logger or Action may live here (callers import this namespace next
// to System.Windows.Forms).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using INSATSystem.Library.Functors;

namespace INSATSystem.Library.GUI
{
    /// <summary>
    /// PropertyGrid that polls SourceHandler every UpdateInterval and shows the object it returns.
    /// SelectedObject is assigned only when the returned reference differs from the shown one, so
    /// editing is not disturbed by the polling.
    /// </summary>
    public class SmartPropertyGrid : PropertyGrid
    {
        readonly System.Windows.Forms.Timer _updateTimer = new System.Windows.Forms.Timer();
        GetFunctor _sourceHandler;

        /// <summary>
        /// Creates the grid; polling starts once SourceHandler is set.
        /// </summary>
        public SmartPropertyGrid()
        {
            _updateTimer.Interval = 500;
            _updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
        }

        /// <summary>
        /// Polling period (at least 1 ms).
        /// </summary>
        public TimeSpan UpdateInterval
        {
            get { return TimeSpan.FromMilliseconds(_updateTimer.Interval); }
            set { _updateTimer.Interval = (int)Math.Max(1, Math.Min(int.MaxValue, value.TotalMilliseconds)); }
        }

        /// <summary>
        /// Source of the shown object; null stops the polling.
        /// </summary>
        public GetFunctor SourceHandler
        {
            get { return _sourceHandler; }
            set
            {
                _sourceHandler = value;
                _updateTimer.Enabled = value != null && !IsDisposed;
            }
        }

        /// <summary>
        /// Pulls the object from SourceHandler and shows it if it is another reference.
        /// </summary>
        void OnUpdateTimerTick(object sender, EventArgs e)
        {
            if (IsDisposed || _sourceHandler == null)
                return;
            object source;
            try
            {
                source = _sourceHandler();
            }
            catch (Exception ex)
            {
                PrilaNo.Diagnostics.TraceHlp.WriteException(ex);
                return;
            }
            if (!ReferenceEquals(source, SelectedObject))
                SelectedObject = source;
        }

        /// <summary>
        /// Stops and disposes the polling timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _updateTimer.Stop();
                _updateTimer.Tick -= new EventHandler(OnUpdateTimerTick);
                _updateTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Returns the menu items to add (MenuItem instances).
    /// </summary>
    public delegate IEnumerable GetItemsDelegate();

    /// <summary>
    /// Shared code of the menu helpers: remembers the items added last time and replaces them.
    /// </summary>
    internal static class AdditionalMenuHlp
    {
        /// <summary>
        /// Hooks handler to the Popup event of a MenuItem or a ContextMenu.
        /// </summary>
        public static void HookPopup(Menu menu, EventHandler handler)
        {
            if (menu == null)
                throw new ArgumentNullException("menu");
            MenuItem menuItem = menu as MenuItem;
            if (menuItem != null)
            {
                menuItem.Popup += handler;
                return;
            }
            ContextMenu contextMenu = menu as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Popup += handler;
                return;
            }
            throw new ArgumentException("Ожидается MenuItem или ContextMenu: " + menu.GetType().FullName, "menu");
        }

        /// <summary>
        /// Removes from menu the items of added that are still in it, and empties added.
        /// </summary>
        public static void RemoveAdded(Menu menu, ArrayList added)
        {
            foreach (MenuItem item in added)
            {
                if (menu.MenuItems.Contains(item))
                    menu.MenuItems.Remove(item);
            }
            added.Clear();
        }

        /// <summary>
        /// Inserts the delegate's items into menu starting at index (-1 = append), recording
        /// them in added.
        /// </summary>
        public static void Insert(Menu menu, int index, GetItemsDelegate getItems, ArrayList added)
        {
            IEnumerable items = getItems == null ? null : getItems();
            if (items == null)
                return;
            foreach (object entry in items)
            {
                MenuItem item = (MenuItem)entry;
                if (item == null)
                    continue;
                if (item.Parent != null && item.Parent.MenuItems.Contains(item))
                    item.Parent.MenuItems.Remove(item);
                if (index < 0 || index > menu.MenuItems.Count)
                    menu.MenuItems.Add(item);
                else
                    menu.MenuItems.Add(index++, item);
                added.Add(item);
            }
        }
    }

    /// <summary>
    /// On every Popup of parent, puts the delegate's items right after anchor (replacing the
    /// items it put there the previous time). The instance keeps itself alive through the event.
    /// </summary>
    public class AdditionalMenuItemsNeighbo
    {
        readonly MenuItem _anchor;
        readonly Menu _parent;
        readonly GetItemsDelegate _getItems;
        readonly ArrayList _added = new ArrayList();

        /// <summary>
        /// Hooks the Popup event of parent (a MenuItem or a ContextMenu).
        /// </summary>
        /// <param name="anchor">Пункт, после которого вставляются пункты.</param>
        /// <param name="parent">Меню, содержащее anchor.</param>
        /// <param name="getItems">Источник пунктов.</param>
        public AdditionalMenuItemsNeighbo(MenuItem anchor, Menu parent, GetItemsDelegate getItems)
        {
            _anchor = anchor;
            _parent = parent;
            _getItems = getItems;
            AdditionalMenuHlp.HookPopup(parent, new EventHandler(OnPopup));
        }

        void OnPopup(object sender, EventArgs e)
        {
            AdditionalMenuHlp.RemoveAdded(_parent, _added);
            int anchorIndex = _parent.MenuItems.IndexOf(_anchor);
            AdditionalMenuHlp.Insert(_parent, anchorIndex < 0 ? -1 : anchorIndex + 1, _getItems, _added);
        }
    }

    /// <summary>
    /// On every Popup of a menu (MenuItem or ContextMenu), appends the delegate's items at its
    /// end (replacing the items it appended the previous time).
    /// </summary>
    public class AdditionalMenuHideItems
    {
        readonly Menu _menu;
        readonly GetItemsDelegate _getItems;
        readonly ArrayList _added = new ArrayList();

        /// <summary>
        /// Hooks the Popup event of menu.
        /// </summary>
        /// <param name="menu">Меню (MenuItem или ContextMenu).</param>
        /// <param name="getItems">Источник пунктов.</param>
        public AdditionalMenuHideItems(Menu menu, GetItemsDelegate getItems)
        {
            _menu = menu;
            _getItems = getItems;
            AdditionalMenuHlp.HookPopup(menu, new EventHandler(OnPopup));
        }

        void OnPopup(object sender, EventArgs e)
        {
            AdditionalMenuHlp.RemoveAdded(_menu, _added);
            AdditionalMenuHlp.Insert(_menu, -1, _getItems, _added);
        }
    }

    /// <summary>
    /// On every Popup of a menu item, appends the delegate's items to its sub-items (replacing
    /// the items it appended the previous time).
    /// </summary>
    public class AdditionalMenuItems : AdditionalMenuHideItems
    {
        public AdditionalMenuItems(MenuItem menuItem, GetItemsDelegate getItems)
            : base(menuItem, getItems)
        {
        }
    }

    /// <summary>
    /// A form shown once: created and shown when there is none, else the open one activated.
    /// </summary>
    internal static class SingleForm
    {
        public static T Show<T>(ref T form) where T : Form, new()
        {
            if (form == null || form.IsDisposed)
            {
                form = new T();
                form.Show();
            }
            else
            {
                if (form.WindowState == FormWindowState.Minimized)
                    form.WindowState = FormWindowState.Normal;
                if (!form.Visible)
                    form.Show();
                form.Activate();
            }
            return form;
        }
    }

    /// <summary>
    /// Dialog asking for one value of a given type; Text is the prompt.
    /// </summary>
    public class SimpleInput : Form
    {
        readonly TextBox _textBox;
        readonly Button _okButton;
        readonly Button _cancelButton;
        Type _type = typeof(string);
        object _value;

        /// <summary>
        /// Builds the dialog: a text box and the OK / Cancel buttons.
        /// </summary>
        public SimpleInput()
        {
            _textBox = new TextBox();
            _textBox.Name = "textBox_Value";
            _textBox.Location = new Point(8, 8);
            _textBox.Size = new Size(304, 20);
            _textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _textBox.TabIndex = 0;

            _okButton = new Button();
            _okButton.Name = "button_OK";
            _okButton.Text = "OK";
            _okButton.Location = new Point(156, 38);
            _okButton.Size = new Size(75, 23);
            _okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _okButton.TabIndex = 1;
            _okButton.Click += new EventHandler(OnOkClick);

            _cancelButton = new Button();
            _cancelButton.Name = "button_Cancel";
            _cancelButton.Text = "Отмена";
            _cancelButton.Location = new Point(237, 38);
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancelButton.TabIndex = 2;
            _cancelButton.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(320, 70);
            Controls.Add(_textBox);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Type of the value (null means string).
        /// </summary>
        public Type Type
        {
            get { return _type; }
            set { _type = value ?? typeof(string); }
        }

        /// <summary>
        /// The value: set before showing (it fills the text box); after OK, the converted text.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _textBox.Text = ValueToText(value);
            }
        }

        /// <summary>
        /// Text of a value through the converter of Type.
        /// </summary>
        string ValueToText(object value)
        {
            if (value == null)
                return string.Empty;
            try
            {
                return TypeDescriptor.GetConverter(_type).ConvertToString(value);
            }
            catch (Exception)
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Converts the text to Type; on success closes with OK, otherwise says why and stays.
        /// </summary>
        void OnOkClick(object sender, EventArgs e)
        {
            string text = _textBox.Text;
            object converted = null;
            string error = null;
            try
            {
                converted = TypeDescriptor.GetConverter(_type).ConvertFromString(text);
                if (converted == null && _type.IsValueType)
                    error = "пустое значение";
            }
            catch (Exception ex)
            {
                error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
            if (error != null)
            {
                MessageBox.Show(this,
                    string.Format("Значение «{0}» не подходит ({1}): {2}", text, _type.Name, error),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _textBox.Focus();
                _textBox.SelectAll();
                return;
            }
            _value = converted;
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Gives a tree's children and node names.
    /// </summary>
    public interface ITreeBrowser
    {
        /// <summary>
        /// Children of member.
        /// </summary>
        ICollection Childs(object member);

        /// <summary>
        /// Shown name of member.
        /// </summary>
        string Name(object member);
    }
}
