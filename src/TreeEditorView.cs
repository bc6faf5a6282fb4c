/*
 * Tree view that mirrors the scheme rooted at RootContainer. A 500 ms timer asks a
 * SchemeTreeSynchronizer, created lazily, to update the tree, but only once a root container is
 * set. Mouse moves show the hovered element's OPC description as a tooltip, changing the text only
 * when the pointer reaches another node. RootContainer and TreeImagesManager should be set before
 * the synchronizer is first requested, since it takes both when it is created and is never
 * rebuilt.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using MasterOpc.Configurator;
using TreeViewMS;

using MasterOpc.Configurator.GUI;

using INSATSystem.Library;
using INSATSystem.Library.Timing.Monitoring;

namespace MasterOpc_Gui
{
    #region class TreeEditorView
    public class TreeEditorView : TreeViewMS.TreeViewMS
    {
        #region TreeEditorView Constructor

        private Timer timer = new Timer();
        public TreeEditorView()
        {
            timer.Interval = 500;
            timer.Enabled = true;
            TimerManager.RegisterAndAdvise("TreeEditorView.timer_Tick", timer, timer_Tick);

            toolTip2 = new ToolTip();

            // The tooltip appears 0.7 s after hovering and hides after one second.
            toolTip2.AutoPopDelay = 1000;
            toolTip2.InitialDelay = 700;
            toolTip2.ReshowDelay = 100;

            // The tooltip starts with empty text.
            toolTip2.SetToolTip(this, string.Empty);

            this.MouseMove += new MouseEventHandler(TreeEditorView_MouseMove);
        }
        #endregion TreeEditorView Constructor

        #region Data Members
        private ToolTip toolTip2;
        private IRootContainer _RootContainer;
        public TreeImagesManager TreeImagesManager;
        private SchemeTreeSynchronizer _Synchronizer;
        /// <summary>
        /// Node that the tooltip text was last set for; null when the pointer was last over empty
        /// space.
        /// </summary>
        private TreeNode tnold;
        #endregion Data Members

        #region Public Accessors
        #region RootContainer
        public IRootContainer RootContainer
        {
            get { return _RootContainer; }
            set { _RootContainer = value; }
        }
        #endregion

        #region Synchronizer

        public SchemeTreeSynchronizer Synchronizer
        {
            get
            {
                if (_Synchronizer == null)
                {
                    _Synchronizer = this.CreateSynchronizer();
                }
                return _Synchronizer;
            }
        }

        /// <summary>
        /// Virtual, so a derived view can supply its own synchronizer; the result is cached, so it
        /// is called at most once per view.
        /// </summary>
        protected virtual SchemeTreeSynchronizer CreateSynchronizer()
        {
            return new SchemeTreeSynchronizer(this, _RootContainer, TreeImagesManager);
        }
        #endregion

        #endregion Public Accessors

        #region Destructor

        /// <summary>
        /// The timer is unhooked and disposed before base disposal, so no tick calls UpdateTree on
        /// a disposed tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            timer.Tick -= new EventHandler(timer_Tick);
            timer.Dispose();
            toolTip2.Dispose();
            base.Dispose(disposing);
        }
        #endregion Destructor

        #region Handlers: timer_Tick
        private void timer_Tick(object sender, EventArgs e)
        {
            if (this._RootContainer != null)
            {
                this.Synchronizer.UpdateTree();
            }
        }
        #endregion

        #region TreeEditorView_MouseMove
        private void TreeEditorView_MouseMove(object sender, MouseEventArgs e)
        {
            UpdateToolTip(e.X, e.Y);
        }
        private void UpdateToolTip(int X, int Y)
        {
            string temp_tooltip_text = string.Empty;

            // Empty space, or a node whose Tag is not a scheme element, leaves the text empty.
            TreeNode curTreeNode = GetNodeAt(X, Y);
            if (null != curTreeNode)
            {
                ISchemeElement curElement = curTreeNode.Tag as ISchemeElement;
                if (null != curElement)
                {
                    temp_tooltip_text = curElement.SchemerItem.OpcProperties.Description;
                }
            }
            // для текущего узла мы изменились - установим новый текст для toolTip-
            if (tnold != curTreeNode)
            {
                // Example: moving within node A keeps the text, while moving to B or to empty
                // space sets it once and then leaves it until the node changes again.
                tnold = curTreeNode;
                toolTip2.SetToolTip(this, temp_tooltip_text);
            }
        }
        #endregion
    }
    #endregion class TreeEditorView
}
