/*
 * Main window of a scheme configuration editor. It shows the scheme tree, a property grid, message
 * and frame logs and a values pane as dockable panes, and turns menu and toolbar actions into
 * calls on an IDesignCore, its Schemer and a scheme editor. Two UI timers drive the form. A 200 ms
 * tick refreshes which actions are enabled, rebuilds the values page when the tree selection moves
 * and records the change-tick baseline; a 500 ms tick updates the title, the redocking lock and
 * the saved window and column layout. File dialogs run through RunDialog on an STA thread and hand
 * their results back in static fields, so every dialog body must clear dialogState.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using MasterOpc_Gui._images.IconsForDockingTabs;
using INSATSystem.Library;
using INSATSystem.Library.Functors;
using INSATSystem.Library.GUI;
using INSATSystem.Library.Timing.Monitoring;
using PrilaNo.Diagnostics;
using INSATSystem.Library.Logging;

using MasterOpc.Configurator;
using MasterOpc.Configurator.GUI;
using MasterOpc.Engine;

using MasterOpc_Gui.Gui.AboutDialog;

namespace MasterOpc_Gui
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The message, frame and values panes are created in InitializeDockControls, not in
		/// InitializeComponent. They reach the dock panel only when Form1_Load adds them to
		/// dockManager.
		/// </summary>
		private Logger_Control loggerControl;
		private LogFrames_View framesControl;
		/// <summary>
		/// Hosts whichever right page SynchronizeRightPages created for the current tree selection.
		/// Its InnerControl is replaced on each selection change, which is why
		/// ValuesGridSynchronizer looks up its grid again on every call.
		/// </summary>
		private DynamicControlAdapter itemsControl;
		/// <summary>
		/// Each node's Tag carries the scheme object that CurrentTreeObject, GetCurrentTreeObjects
		/// and the editors work on.
		/// </summary>
		private TreeEditorView AddressSpace_Tree;
        /// <summary>
        /// The grid is not given a SelectedObject; its SourceHandler pulls the object to show from
        /// GetSelectedObjectForPropertyGrid.
        /// </summary>
        [Using]
		private INSATSystem.Library.GUI.SmartPropertyGrid propertyGrid1;
		/// <summary>
		/// Wraps panel_dock. It registers the panes, loads and saves their layout and carries the
		/// AllowRedocking lock that timer_Tick keeps in step with the configuration.
		/// </summary>
		private DockContentManager dockManager;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ToolBar toolBar1;

		private System.Windows.Forms.MenuItem menuItem1;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton Load_Button;
		private System.Windows.Forms.ToolBarButton Save_Button;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ToolBarButton AddHost_ToolButton;
		private System.Windows.Forms.ToolBarButton separator1_ToolButton;
		private System.Windows.Forms.ToolBarButton separator2_ToolButton;
		private System.Windows.Forms.ImageList Toolbar_ImageList;
		private System.Windows.Forms.ImageList Tree_ImageList;
		private System.Windows.Forms.ToolBarButton AddItem_ToolButton;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem New_MenuItem;
		private System.Windows.Forms.MenuItem Open_MenuItem;
		private System.Windows.Forms.MenuItem About_MenuItem;
		private System.Windows.Forms.MenuItem Save_MenuItem;
		private System.Windows.Forms.MenuItem SaveAs_MenuItem;
		private System.Windows.Forms.MenuItem SetAsDefault_MenuItem;
		private System.Windows.Forms.MenuItem Exit_MenuItem;
		private System.Windows.Forms.MenuItem Delete_MenuItem;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem ToRuntime_MenuItem;
		private System.Windows.Forms.MenuItem Help_MenuItem;
		private System.Windows.Forms.MenuItem ToDesign_MenuItem;
        private NineRays.Windows.Actions.ActionList actions;
        private NineRays.Windows.Actions.Action action_File_New;
        private NineRays.Windows.Actions.Action action_File_Open;
        private NineRays.Windows.Actions.Action action_File_Save;
        private NineRays.Windows.Actions.Action action_File_SaveAs;
        private NineRays.Windows.Actions.Action action_File_SetDefault;
        private NineRays.Windows.Actions.Action action_File_Exit;
        private System.Windows.Forms.ToolBarButton toolBarButton_New;
        private NineRays.Windows.Actions.Action action_Edit_Cut;
        private NineRays.Windows.Actions.Action action_Edit_Copy;
        private NineRays.Windows.Actions.Action action_Edit_Paste;
        private NineRays.Windows.Actions.Action action_Edit_Delete;
        private NineRays.Windows.Actions.Action action_Edit_Properties;
        private System.Windows.Forms.ToolBarButton toolBarButton_Cut;
        private System.Windows.Forms.ToolBarButton toolBarButton_Copy;
        private System.Windows.Forms.ToolBarButton toolBarButton_Paste;
        private System.Windows.Forms.ToolBarButton toolBarButton_Delete;
        private NineRays.Windows.Actions.Action action_AddItemsFromMap;
        private System.Windows.Forms.ToolBarButton toolBarButton_Add_Items;
        private System.Windows.Forms.ToolBarButton toolBarButton_AddItemsFromMap;
        private NineRays.Windows.Actions.Action action_Mode_ToRuntime;
        private NineRays.Windows.Actions.Action action_Mode_ToDesign;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton_ToRuntime;
        private System.Windows.Forms.ToolBarButton toolBarButton_ToDesign;
        private NineRays.Windows.Actions.Action action_Refresh;
        private NineRays.Windows.Actions.Action action_Help_Help;
        private NineRays.Windows.Actions.Action action_Help_About;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton_Help_Help;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton toolBarButton_AddGroup;
        private System.Windows.Forms.ContextMenu AddressSpaceTree_ContextMenu;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menu_AddItemsFromMap;
        private System.Windows.Forms.MenuItem menu_Edit;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem_Tools;
        private System.Windows.Forms.MenuItem menuItem_Tools_ShowConfig;
        private NineRays.Windows.Actions.Action action_Tools_ShowConfig;
        private NineRays.Windows.Actions.Action action_help_aboutDriver;
        private System.Windows.Forms.MenuItem menuItem13;
        private NineRays.Windows.Actions.Action action_File_Export;
        private NineRays.Windows.Actions.Action action_File_Import;
        private System.Windows.Forms.MenuItem Export_MenuItem;
        private System.Windows.Forms.MenuItem Import_MenuItem;
        private System.Windows.Forms.MenuItem menuItem18;
        private NineRays.Windows.Actions.Action action_Edit_SortByName;
        private System.Windows.Forms.MenuItem menuItem_SortByName;
        private NineRays.Windows.Actions.Action action_Edit_Clone;
        private System.Windows.Forms.MenuItem menuItem_Clone;
        private System.Windows.Forms.ToolBarButton toolBarButton_SortByName;
        private System.Windows.Forms.MenuItem menuItem19;
        private NineRays.Windows.Actions.Action action_Edit_SortByReverseName;
        private System.Windows.Forms.MenuItem menuItem20;
        private System.Windows.Forms.ToolBarButton toolBarButton_SortByReverseName;
        private System.Windows.Forms.MenuItem menuItem21;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private NineRays.Windows.Actions.Action action_Edit_StoreLibrary;
        private NineRays.Windows.Actions.Action action_Edit_LoadLibrary;
        private System.Windows.Forms.ToolBarButton toolBarButton_StoreLibrary;
        private System.Windows.Forms.ToolBarButton toolBarButton_LoadLibrary;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.MenuItem menuItem24;
        private System.Windows.Forms.MenuItem menuItem_DumpState;
        private System.Windows.Forms.MenuItem menuItem25;
        private System.Windows.Forms.MenuItem menuItem26;
        private System.Windows.Forms.MenuItem menuItem_ServerInfo;
        private System.Windows.Forms.MenuItem menuItem27;
        private System.Windows.Forms.MenuItem menuItem28;
        private System.Windows.Forms.MenuItem menu_ShowTraceForm;
        private System.Windows.Forms.MenuItem menuItem_Edit_Libraries;
        private System.Windows.Forms.MenuItem menuItem_Edit_Elements;
        private System.Windows.Forms.MenuItem menuItem_Edit_CustomLibraries;
        private System.Windows.Forms.MenuItem menuItem_OpenTimerMonitoring;
        private NineRays.Windows.Actions.Action action_Tools_ShowTimerMonitoring;
        private System.Windows.Forms.MenuItem menuItem8;
        private NineRays.Windows.Actions.Action action_ElementStart;
        private NineRays.Windows.Actions.Action action_ElementStop;
        private System.Windows.Forms.MenuItem menuItem30;
        private System.Windows.Forms.MenuItem menuItem31;
        private System.Windows.Forms.MenuItem menuItem32;
        private System.Windows.Forms.MenuItem menuItem33;
        private System.Windows.Forms.MenuItem menuItem34;
        private System.Windows.Forms.MenuItem menuItem35;
        private System.Windows.Forms.MenuItem menuItem_context_Elements;
        private System.Windows.Forms.MenuItem menuItem_context_DriverMethods;
        private NineRays.Windows.Actions.Action action_IncrementProperties;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem menuItem36;
        private NineRays.Windows.Actions.Action action_Edit_MoveUp;
        private System.Windows.Forms.ToolBarButton toolBarButton_Edit_MoveUp;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private NineRays.Windows.Actions.Action action_Edit_MoveDown;
        private System.Windows.Forms.MenuItem menuItem37;
        private System.Windows.Forms.ToolBarButton toolBarButton_Edit_MoveDown;
        private WeifenLuo.WinFormsUI.DockPanel panel_dock;
        private NineRays.Windows.Actions.Action action_Windows_ShowTree;
        private NineRays.Windows.Actions.Action action_Windows_Messages;
        private NineRays.Windows.Actions.Action action_Windows_Properties;
        private System.Windows.Forms.MenuItem menuItem39;
        private System.Windows.Forms.MenuItem menuItem40;
        private System.Windows.Forms.MenuItem menuItem41;
        private NineRays.Windows.Actions.Action action_Windows_DefaultLayout;
        private System.Windows.Forms.MenuItem menuItem42;
        private System.Windows.Forms.MenuItem menuItem43;
        private System.Windows.Forms.MenuItem menuItem_LockLayout;
        private NineRays.Windows.Actions.Action action_Windows_LockLayout;
        private System.Windows.Forms.MenuItem menuItem_Windows;
        private System.Windows.Forms.HelpProvider helpProvider;
        private System.Windows.Forms.MenuItem menuItem_Edit_LibrariesFirstSplitter;
        private NineRays.Windows.Actions.Action action_Windows_Frames;
        private NineRays.Windows.Actions.Action action_Windows_ItemValues;
        private System.Windows.Forms.MenuItem menuItem29;
        private System.Windows.Forms.MenuItem menuItem38;
        private LoggerComboBox comboLogger;

        /// <summary>
        /// Root change tick recorded when the project was last treated as unchanged.
        /// IsProjectChanged compares the live tick against it.
        /// </summary>
        private long lastSchemeChangeTick;
        /// <summary>
        /// Ticks of update_Timer since UpdateSchemeChangeTick last ran. It stops advancing once it
        /// passes the limit, so the baseline is recorded once per reset.
        /// </summary>
        private int changeTickUpdateCounter;
        /// <summary>
        /// With a limit of 1 the baseline is taken on the second tick after a reset. Tick one moves
        /// the counter from 0 to 1, tick two records the tick and moves it to 2, and later ticks
        /// skip the block.
        /// </summary>
        private const int CHANGE_TICK_UPDATE_COUNTER_LIMIT = 1;

        [Using]
        private IDisposable serverLocker;

        /// <summary>
        /// Each is created on first use by its property below. ValuesGridSynchronizer may replace
        /// its instance when the values grid changes.
        /// </summary>
        private FormPositionSynchronizer _mainWndPosSynch;
        private ItemValuesGridColumnsSynchronizer _valuesViewSynch;
        private MessagesGridColumnsSynchronizer _messagesGridSynchronizer;
        private FramesGridColumnsSynchronizer _framesGridSynchronizer;

		/// <summary>
		/// Set once in the constructor. Many members test it for null, but DockConfigFileName,
		/// Schemer, ProjectFileFilter and the file, library and settings commands read it directly
		/// and need a core.
		/// </summary>
		private IDesignCore _core;
		public IDesignCore Core
		{
			get
			{
				return _core;
			}
		}

		private void SetCore( IDesignCore core )
		{
			_core = core;
		}

		/// <summary>
		/// Registered on the Windows Forms thread-exception event, so exceptions that reach the UI
		/// message loop are logged here instead of showing the framework's default error dialog.
		/// </summary>
		private  static void OnThreadException( object sender, ThreadExceptionEventArgs args )
		{
			TraceHlp.WriteException( args.Exception );
		}

		static private void InitOnThreadException()
		{
			Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
		}

        /// <summary>
        /// Restarts the baseline countdown rather than reading the tick at once. Until update_Tick
        /// records the new baseline about two ticks later, up to roughly 400 ms, IsProjectChanged
        /// still compares against the old one.
        /// </summary>
        private void UpdateSchemeChangeTick()
        {
            changeTickUpdateCounter = 0;
        }

        private void _RememberSchemeChangeTick()
        {
            // The tick is read only when a core exists and its root implements IChangeTickable.
            // Otherwise the previous baseline is kept unchanged.
            IChangeTickable tickBearer = Core != null
                ? Core.Root as IChangeTickable
                : null;

            if (tickBearer != null)
            {
                lastSchemeChangeTick = tickBearer.TickKeeper.ChangeTick;
            }
        }

        /// <summary>
        /// With no core, or a root without change ticks, this reports changed, so
        /// OrderToSaveProject still prompts before close, open and new. Example: a baseline of 5
        /// against a live tick of 7 gives true; after a save resets the counter, the tick after
        /// next records 7 and the result turns false.
        /// </summary>
        private bool IsProjectChanged
        {
            get
            {
                IChangeTickable tickBearer = Core != null
                    ? Core.Root as IChangeTickable
                    : null;

                if (tickBearer == null)
                {
                    return true;
                }

                return lastSchemeChangeTick != tickBearer.TickKeeper.ChangeTick;
            }
        }

        /// <summary>
        /// False without a core, so Open, New and Import stay enabled before a core exists.
        /// </summary>
        private bool IsRunTime
        {
            get
            {
                return Core != null
                    && Core.Processing.IsRunTime;
            }
        }

		/// <summary>
		/// InitializeComponent runs first because every later step uses the actions and panel_dock
		/// it creates. SetCore must come before InitializeDockControls, because RootLink and
		/// Context copy Core when they are first built there.
		/// </summary>
		public MainForm( IDesignCore Core, IDisposable serverLocker )
		{
			InitializeComponent();

			SetCore( Core );
            this.serverLocker = serverLocker;

            // Для перехвата исключений
			InitOnThreadException();

			if( MasterOpc.MasterOpc_BuildConfig_Defaults.IsEnableLogging )
			{
				Logger.EnableLogging();
			}

			// Both start disabled. action_AddItemsFromMap later gets its state from its Update
			// handler on the timer. action_Edit_Properties has no Update handler and no menu or
			// button bound to it, so nothing shown here enables it.
			action_AddItemsFromMap.Enabled = false;
			action_Edit_Properties.Enabled = false;

			InitializeDockControls();

            // для опроса - все действия UpdateAction вызываются на один таймер
			InitUpdateActionsTimer();

            // Arms the baseline countdown, so the root tick present when the timer has run twice
            // counts as unchanged.
            UpdateSchemeChangeTick();

            if ( Core != null )
            {
                comboLogger.Logger = Core.Logger;
            }
		}

        /// <summary>
        /// Builds the five dockable panes. Form1_Load later registers them with dockManager
        /// together with their icons and then applies the saved layout.
        /// </summary>
        private void InitializeDockControls()
        {
            AddressSpace_Tree = new TreeEditorView();
            AddressSpace_Tree.ContextMenu = AddressSpaceTree_ContextMenu;

            AddressSpace_Tree.HideSelection = false;
            AddressSpace_Tree.ImageList = this.Tree_ImageList;
            AddressSpace_Tree.Name = "Переменные";
            AddressSpace_Tree.RootContainer = null;
            AddressSpace_Tree.MouseDown += new MouseEventHandler(AddressSpace_Tree_MouseDown);

            AddressSpace_Tree.Text = "Переменные";

            // RootContainer is cleared first and then set to RootLink. Because RootLink reads Root
            // from the core on each access, the tree follows New and Open without being
            // reassigned.
            AddressSpace_Tree.RootContainer = this.RootLink;
            AddressSpace_Tree.TreeImagesManager =
                new MasterOpc.Configurator.GUI.TreeImagesManager(Tree_ImageList);

            // Вызов конструктора для добавляемых вручную контралов

            // propertyGrid1
            this.propertyGrid1 = new INSATSystem.Library.GUI.SmartPropertyGrid();
            this.propertyGrid1.CommandsVisibleIfAvailable = true;
            this.propertyGrid1.LargeButtons = false;
            this.propertyGrid1.LineColor = SystemColors.ScrollBar;
            this.propertyGrid1.Name = "Свойства";
            // Refresh interval of 100 ms, parsed from a TimeSpan string.
            this.propertyGrid1.UpdateInterval = TimeSpan.Parse("00:00:00.1000000");
            this.propertyGrid1.ViewBackColor = SystemColors.Window;
            this.propertyGrid1.ViewForeColor = SystemColors.WindowText;
            this.propertyGrid1.Text = "Свойства";

            // The grid asks for its object through this functor, so selection changes reach it
            // without events. GetSelectedObjectForPropertyGrid caches the wrapper between these
            // calls.
            this.propertyGrid1.SourceHandler = new GetFunctor(GetSelectedObjectForPropertyGrid);

            // Context is first read here. That read builds the shared AppContext holding this form
            // and the core, which the log panes and every right page receive.
            this.loggerControl = new Logger_Control(this.Context);
            this.loggerControl.Name = "Сообщения";
            this.loggerControl.Text = "Сообщения";
            this.framesControl = new LogFrames_View(this.Context);
            this.framesControl.Text = this.framesControl.Name = "Отладочная информация";
            this.itemsControl = new DynamicControlAdapter();
            this.itemsControl.Text = this.itemsControl.Name = "Значения переменных";

            this.dockManager = new DockContentManager(this.panel_dock);
        }

        /// <summary>
        /// Both timers are created with the form. update_Timer runs every 200 ms from the
        /// constructor on, and updateUiTimer runs every 500 ms from Form1_Load on. Dispose stops
        /// both before fields are disposed.
        /// </summary>
        private System.Windows.Forms.Timer update_Timer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer updateUiTimer = new System.Windows.Forms.Timer();

        private System.DateTime LastChildsChangingTick = DateTime.UtcNow;
        /// <summary>
        /// Looks the icon up among manifest resources scoped by the namespace of DummyTabIcons. Any
        /// failure, including a missing resource, is logged and returns null, which Form1_Load
        /// passes to dockManager.AddControl as the pane icon.
        /// </summary>
        private Icon LoadIcon(string iconResourceFileName)
        {
            try
            {
                using (Stream strm = Assembly.GetAssembly(GetType()).GetManifestResourceStream(
                    typeof(DummyTabIcons),
                    iconResourceFileName))
                {
                    return new Icon(strm);
                }
            }
            catch (Exception exc)
            {
                TraceHlp.WriteException(exc);
            }
            return null;
        }

        /// <summary>
        /// Runs every 200 ms on the UI thread. UpdateActionLists gives the actions' Update handlers
        /// below their chance to set Enabled, UpdateTreeIfChanged rebuilds the values page only
        /// when the selection has moved, and the counter block records the change-tick baseline
        /// once per reset. Exceptions are logged here, so they do not reach the thread-exception
        /// handler.
        /// </summary>
        private void update_Tick(object sender, System.EventArgs e)
        {
            try
            {
                NineRays.Windows.Actions.ActionList.UpdateActionLists();

                UpdateTreeIfChanged();

                if ( changeTickUpdateCounter <= CHANGE_TICK_UPDATE_COUNTER_LIMIT )
                {
                    if ( changeTickUpdateCounter == CHANGE_TICK_UPDATE_COUNTER_LIMIT )
                    {
                        _RememberSchemeChangeTick();
                    }

                    changeTickUpdateCounter++;
                }
            }
            catch (Exception exc)
            {
                TraceHlp.WriteException(exc);
            }
        }

        /// <summary>
        /// Registers the 200 ms timer with TimerManager under a fixed name together with
        /// update_Tick, sets the interval and starts it. DoneUpdateActionsTimer undoes both the
        /// start and the handler.
        /// </summary>
        private void InitUpdateActionsTimer()
        {
		    TimerManager.RegisterAndAdvise("MainForm.update_Timer", update_Timer,
			    new EventHandler( this.update_Tick ));
            this.update_Timer.Interval = 200;
            this.update_Timer.Start();
        }

        private void DoneUpdateActionsTimer()
        {
            this.update_Timer.Stop();
            this.update_Timer.Tick -= new EventHandler(this.update_Tick);
        }

        /// <summary>
        /// The timers are stopped before the fields are disposed, so their ticks cannot touch
        /// disposed objects.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                DoneUpdateActionsTimer();
                this.updateUiTimer.Stop();
                this.updateUiTimer.Tick -= new EventHandler(this.timer_Tick);
                Disposer.DisposeAllFields(this);
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Runs when the form first loads. It builds the first right page, points the help provider
        /// at Help\Opc.chm under the startup folder, attaches the dynamic menu helpers, starts the
        /// 500 ms UI timer and checks for clashing library names. It then registers the five panes
        /// and applies the saved layout, and finally restores the window and grid columns from the
        /// configuration.
        /// </summary>
        private void Form1_Load( object sender, System.EventArgs e)
        {
            UpdateTree();
            this.Activate();

            string helpFile = Path.Combine( Application.StartupPath, "Help\\Opc.chm" );
            this.helpProvider.HelpNamespace = helpFile;

            // The helper objects are not stored. Each one gets a placeholder item or menu and a
            // delegate that supplies items. The delegates read the current Editor, so the items
            // they return follow the selection and the mode.
            new AdditionalMenuItemsNeighbo( menuItem_Edit_Libraries,
                menu_Edit,
                new GetItemsDelegate( GetDriverLibraryMenuItems ) );
            new AdditionalMenuItems( menuItem_Edit_CustomLibraries,
                new GetItemsDelegate( GetCustomLibraryMenuItems ) );

            new AdditionalMenuHideItems( this.AddressSpaceTree_ContextMenu,
                new GetItemsDelegate( GetElementsMenuItems ) );

            new AdditionalMenuItemsNeighbo( menuItem_context_DriverMethods,
                this.AddressSpaceTree_ContextMenu,
                new GetItemsDelegate( GetDriverMethodsForElement ) );

            updateUiTimer.Interval = 500;
            updateUiTimer.Enabled = true;
		    TimerManager.RegisterAndAdvise("MainForm.updateUiTimer", updateUiTimer,
			    new EventHandler( this.timer_Tick ));

            // With IsHideInsatInfo set, the toolkit About item is removed from the Help menu. The
            // action behind it stays in the action list.
            if( MasterOpc.MasterOpc_BuildConfig.IsHideInsatInfo )
            {
                this.menuItem5.MenuItems.Remove( this.About_MenuItem );
            }

            this.CheckSameLibraryNames();

            // All panes are registered first, and only then does LoadDockConfiguration apply a
            // stored or built-in layout to them.
            dockManager.AddControl( this.AddressSpace_Tree, this.LoadIcon( "TreeItems.ico" ) );
            dockManager.AddControl( this.propertyGrid1, this.LoadIcon( "PropertiesIcon.ico" ) );
            dockManager.AddControl( this.loggerControl, this.LoadIcon( "LoggerMessages.ico" ) );
            dockManager.AddControl( this.framesControl, this.LoadIcon( "LoggerFrames.ico" ) );
            dockManager.AddControl( this.itemsControl, this.LoadIcon( "ClientItems.ico" ) );

            LoadDockConfiguration();

            // The first synchronization applies the stored window bounds and column widths to the
            // UI. Later calls from timer_Tick copy the UI back into the configuration.
            if ( Core != null )
            {
                SynchronizeGuiPersist( Core.Config );
            }
        }

        private IGuiSynchronizer MainWndPositionSynchronizer
        {
            get
            {
                if ( _mainWndPosSynch == null )
                {
                    _mainWndPosSynch = new FormPositionSynchronizer( this );
                }

                return _mainWndPosSynch;
            }
        }

        /// <summary>
        /// The values grid belongs to the current right page, so it is looked up on every call, and
        /// a new synchronizer is made when the grid differs. A fresh synchronizer starts
        /// unsynchronized, so a new grid first receives the saved widths and only then reports its
        /// own.
        /// </summary>
        private IGuiSynchronizer ValuesGridSynchronizer
        {
            get
            {
                System.Windows.Forms.DataGrid dataGrid = null;
                // The inner control is cast to Items_View. A null inner control gives a null grid,
                // which DataGridColumnsSynchronizer.Synchronize ignores.
                Items_View itemsView = (Items_View)itemsControl.InnerControl;
                if ( itemsView != null )
                {
                    dataGrid = itemsView.DataGrid;
                }

                if ( _valuesViewSynch == null
                    || _valuesViewSynch.DataGrid != dataGrid )
                {
                    _valuesViewSynch = new ItemValuesGridColumnsSynchronizer( dataGrid );
                }

                return _valuesViewSynch;
            }
        }

        /// <summary>
        /// Bound once to loggerControl's grid. That control is not replaced anywhere here, so one
        /// instance serves the form's whole life; FramesGridSynchronizer works the same way for
        /// framesControl.
        /// </summary>
        public IGuiSynchronizer MessagesGridSynchronizer
        {
            get
            {
                if ( _messagesGridSynchronizer == null )
                {
                    _messagesGridSynchronizer = new MessagesGridColumnsSynchronizer( this.loggerControl.DataGrid );
                }

                return _messagesGridSynchronizer;
            }
        }

        public IGuiSynchronizer FramesGridSynchronizer
        {
            get
            {
                if ( _framesGridSynchronizer == null )
                {
                    _framesGridSynchronizer = new FramesGridColumnsSynchronizer( this.framesControl.DataGrid );
                }

                return _framesGridSynchronizer;
            }
        }

        /// <summary>
        /// Builds a new array on each call. Reading ValuesGridSynchronizer here is what lets it
        /// swap in a synchronizer for a new grid.
        /// </summary>
        private IGuiSynchronizer[] AllGuiSynchronizers
        {
            get
            {
                return new IGuiSynchronizer[]
                {
                    MainWndPositionSynchronizer,
                    ValuesGridSynchronizer,
                    MessagesGridSynchronizer,
                    FramesGridSynchronizer
                };
            }
        }

        /// <summary>
        /// On its first call after creation or Reset, each synchronizer applies the configuration
        /// to the UI. On that call and every later one it writes the UI back into the
        /// configuration.
        /// </summary>
        private void SynchronizeGuiPersist( IGuiPersistance config )
        {
            foreach ( IGuiSynchronizer synchronizer in AllGuiSynchronizers )
            {
                synchronizer.Synchronize( config );
            }
        }

        /// <summary>
        /// Restores the built-in dock layout and then the default window and column settings.
        /// </summary>
        private void LoadDefaultGui()
        {
            this.LoadDockConfigurationFromResource();
            LoadDefaultConfig();
        }

        /// <summary>
        /// Reset makes every synchronizer apply values again. Synchronizing against a throwaway
        /// DefaultGui applies its defaults and writes the UI back into that instance. The next
        /// timer_Tick finds the synchronizers already synchronized and copies the default layout
        /// into Core.Config.
        /// </summary>
        private void LoadDefaultConfig()
        {
            foreach ( IGuiSynchronizer synchronizer in AllGuiSynchronizers )
            {
                synchronizer.Reset();
            }

            SynchronizeGuiPersist( new DefaultGui() );
        }

        /// <summary>
        /// Lies in the configuration directory of Core.Config, so it needs a core. It is read at
        /// load and written in MainForm_Closed.
        /// </summary>
        private string DockConfigFileName
        {
            get
            {
                return Path.Combine( Core.Config.ConfigDirectory, "dockConfig.xml" );
            }
        }

        /// <summary>
        /// Uses the saved layout file when it exists and the embedded default otherwise. Any
        /// exception while loading is logged, and the panes keep whatever layout they had.
        /// </summary>
        private void LoadDockConfiguration()
        {
            try
            {
                if ( File.Exists( DockConfigFileName ) )
                {
                    dockManager.LoadConfiguration( DockConfigFileName );
                }
                else
                {
                    LoadDockConfigurationFromResource();
                }
            }
            catch ( Exception e )
            {
                TraceHlp.WriteException( e );
            }
        }

        /// <summary>
        /// Reads DefaultDockConfig.xml from the resources scoped by DummyTabIcons. It is used when
        /// no saved file exists and by the default-layout command.
        /// </summary>
        private void LoadDockConfigurationFromResource()
        {
            try
            {
                using ( Stream str = Assembly.GetAssembly(
                    GetType()).GetManifestResourceStream( typeof(DummyTabIcons), "DefaultDockConfig.xml" ) )
                {
                    dockManager.LoadConfiguration( str );
                }
            }
            catch ( Exception exc )
            {
                TraceHlp.WriteException( exc );
            }
        }

        /// <summary>
        /// Context-menu items for the selected element's driver methods, one SimpleMenuItem per
        /// method. Any other selection, or none, gives an empty list.
        /// </summary>
        private IEnumerable GetDriverMethodsForElement()
        {
            ArrayList ret = new ArrayList();
            object treeObject = this.CurrentTreeObject;
            if ( treeObject is ISchemeElement )
            {
                ISchemeElement element = (ISchemeElement)treeObject;
                foreach( ISchemeElementMethod method in element.Data.Methods )
                {
                    ret.Add( new SimpleMenuItem( this, element, method ) );
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Opens a modeless viewer of the root's change ticks for the given core. The form is not
        /// tracked afterwards.
        /// </summary>
        public static void ShowChangeTickViewer( IDesignCore core )
        {
            RootChangeTickForm wf = new RootChangeTickForm( core );
            wf.Show();
        }

        /// <summary>
        /// These three delegates read Editor on each call, so the dynamic menus follow whether the
        /// design or the runtime editor is active.
        /// </summary>
        private IEnumerable GetElementsMenuItems()
        {
            return this.Editor.ElementsMenuItems;
        }
        private IEnumerable GetDriverLibraryMenuItems()
        {
            return this.Editor.DriverLibraryMenuItems;
        }

        private IEnumerable GetCustomLibraryMenuItems()
        {
            return this.Editor.CustomLibraryMenuItems;
        }

        /// <summary>
        /// Reports library names that occur more than once across driver and custom libraries.
        /// Driver headers are added first, so the first header seen for a name is kept and each
        /// later one is reported against it. Example: one driver library and two custom libraries
        /// all named 'A' give two messages, each pairing the driver library's display name with one
        /// custom display name. Without a core nothing is checked.
        /// </summary>
        private void CheckSameLibraryNames()
        {
            ArrayList libNames = new ArrayList();
            if ( Core != null )
            {
                libNames.AddRange( this.Core.SchemeLibraryManager.DriverSchemeLibraryHeaders );
                libNames.AddRange( this.Core.SchemeLibraryManager.CustomSchemeLibraryHeaders );

                Hashtable table = new Hashtable();
                foreach ( LibraryHeader header in libNames )
                {
                    string name = header.Name;
                    if ( table.ContainsKey( name ) )
                    {
                        LibraryHeader oldHeader = (LibraryHeader)table[ name ];
                        Core.AddMessage( string.Format(
                            "Найдены библиотеки с одинаковым именем '{0}'. Названия: '{1}' и '{2}'",
                            name, oldHeader.DisplayName, header.DisplayName ) );
                    }
                    else
                    {
                        table[ name ] = header;
                    }
                }
            }
        }

        /// <summary>
        /// A DialogCancelException from the save prompt cancels the close. Any other exception, such
        /// as a failed save, is logged, shown to the user and cancels the close too.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // base.OnClosing runs only after OrderToSaveProject returns. When the prompt cancels,
            // Closing subscribers get no event.
            try
            {
                OrderToSaveProject();
                base.OnClosing(e);
            }
            catch ( DialogCancelException cancelExc )
            {
                Core.AddMessage( cancelExc.Message );
                e.Cancel = true;
            }
            catch ( Exception exc )
            {
                TraceHlp.WriteException( exc );
                MessageBox.Show( this, exc.Message, "Сохранение" );
                e.Cancel = true;
            }
        }

		private void ShowSaveProjectPrompt()
		{
			string FN = INSATSystem.Library.StringHlp.IsEmpty( this.FileName ) ? "проекте" : this.FileName;
			ResForDialog = MessageBox.Show(this, string.Format("Сохранить изменения в {0} ?",FN), "Сохранение", MessageBoxButtons.YesNoCancel);
			dialogState = 0;
			return;
		}

		/// <summary>
		/// Shows the save prompt only when the project changed. Yes saves, No continues without
		/// saving, and Cancel throws DialogCancelException so the caller can abort the close, open
		/// or new. A Save As cancelled after Yes leaves the project unnamed and throws the same way.
		/// </summary>
		private void OrderToSaveProject()
		{
            if( this.IsProjectChanged )
			{
				// FN is the project's file name, or a fixed word when the project has none. It
				// fills the prompt text.
				string FN = INSATSystem.Library.StringHlp.IsEmpty( this.FileName ) ? "проекте" : this.FileName;
				switch(MessageBox.Show( this, string.Format("Сохранить изменения в {0} ?",FN), "Сохранение", MessageBoxButtons.YesNoCancel))
				{
					// An empty FileName after SaveProject also covers RunDialog refusing because
					// another dialog was running. In that case Save As is skipped silently and the
					// close, open or new is aborted here.
					case DialogResult.Yes:
						SaveProject();
						if( INSATSystem.Library.StringHlp.IsEmpty( this.FileName ) )
							throw new DialogCancelException();
						break;
					// No matches neither case and falls through, so the project stays unsaved and
					// the caller carries on.
					case DialogResult.Cancel:
						throw new DialogCancelException("Сохранение");
				}
			}
			return;
		}

		/// <summary>
		/// Empty when there is no core or schemer. The prompts, SaveProject, SetDefault and the
		/// title treat that as an unnamed project.
		/// </summary>
		private string FileName
		{
			get
			{
                if ( Core != null && Core.Schemer != null )
                {
                    return Core.Schemer.FileName;
                }
				return string.Empty;
			}
		}

        /// <summary>
        /// Rebuilds nothing itself. The check for a moved selection lives in UpdateRightPages,
        /// which UpdateTree calls.
        /// </summary>
        private void UpdateTreeIfChanged()
        {
            this.UpdateTree();
        }

		private void UpdateTree()
		{
            this.UpdateRightPages();
		}

		/// <summary>
		/// Called by the property grid through its SourceHandler. The wrapper is rebuilt only when
		/// the selected object or its read-only state differs from the last call, so the grid keeps
		/// the same object between polls. Example: an element picked in design mode gets a writable
		/// wrapper. After a switch to run time with that element under a started element that has
		/// IsMonoliteRuntime set, the state turns true and a read-only wrapper replaces it.
		/// </summary>
		public object GetSelectedObjectForPropertyGrid()
		{
            if ( SelectedObject != oldObjectForPropertyGrid
                || oldIsPropertiesReadonly != (bool)this.IsItemsPropertiesReadOnly() )
			{
                wrapperForPropertyGrid = new ReadOnlyPropertiesWrapper(
                    SelectedObject,
                    new GetFunctor(IsItemsPropertiesReadOnly) );
				oldObjectForPropertyGrid = SelectedObject;
				oldIsPropertiesReadonly = (bool)IsItemsPropertiesReadOnly();
			}
            return wrapperForPropertyGrid;
		}

		/// <summary>
		/// Cache for GetSelectedObjectForPropertyGrid: the object and the read-only state that the
		/// current wrapper was built for.
		/// </summary>
		private object oldObjectForPropertyGrid = null;
        private object wrapperForPropertyGrid;
        private bool oldIsPropertiesReadonly;

        /// <summary>
        /// Returns a boxed bool because GetFunctor returns object. Properties become read-only only
        /// in run time, and only for elements inside a started subtree with IsMonoliteRuntime set.
        /// </summary>
        private object IsItemsPropertiesReadOnly()
        {
            if ( Core != null )
            {
                return Core.Processing.IsRunTime && this.IsSelectedElementInRuntime;
            }
            return false;
        }

        /// <summary>
        /// False for no selection and for objects that are not scheme elements, such as Core.Config
        /// shown by the settings command.
        /// </summary>
        private bool IsSelectedElementInRuntime
        {
            get
            {
                ISchemeElement elem = this.SelectedObject as ISchemeElement;
                if ( elem == null )
                {
                    return false;
                }

                return IsInRuntime_SelectedElement( elem );
            }
        }

        /// <summary>
        /// Walks from the element up through its parents to the tree root. It returns true at the
        /// first element that is started and has IsMonoliteRuntime set. Example: an item whose
        /// grandparent is such an element counts as in runtime even when the item itself is not
        /// started. Reaching the root without a match gives false.
        /// </summary>
        private bool IsInRuntime_SelectedElement( ISchemeElement element )
        {
            if ( element.Data.IsStarted && element.Data.IsMonoliteRuntime )
            {
                return true;
            }

            if ( element != element.TreeServices.Root )
            {
                return IsInRuntime_SelectedElement( element.TreeElement.Parent );
            }

            return false;
        }

        /// <summary>
        /// _oldEditorObject remembers the tree object last seen, so SelectedObject can tell a new
        /// tree selection from an override set through its setter.
        /// </summary>
        private object _oldEditorObject = null;
        private object _selectedObject;

        /// <summary>
        /// Follows the tree selection, but a value set through the setter wins until the tree
        /// selection changes. Example: the settings command sets Core.Config, and the grid shows it
        /// until another node is selected, when the getter switches back to that node's object.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if ( _oldEditorObject != CurrentTreeObject )
                {
                    _oldEditorObject = _selectedObject = CurrentTreeObject;
                }
                return _selectedObject;
            }

            set
            {
                _selectedObject = value;
            }
        }

        /// <summary>
        /// The setter ignores its value and only asks UpdateRightPages to check the selection.
        /// </summary>
        private object CurrentTreeObject
        {
            get
            {
                if ( this.AddressSpace_Tree.SelectedNode == null )
                {
                    return null;
                }
                return this.AddressSpace_Tree.SelectedNode.Tag;
            }
            set
            {
                this.UpdateRightPages();
            }
        }

        /// <summary>
        /// Built fresh on each read from the current tree object and the core.
        /// SynchronizeRightPages reads its RightPages from it.
        /// </summary>
        private SelectedElementInfo CurrentTreeElementInfo
        {
            get
            {
                RightPageInfo info = new RightPageInfo();
                info.Core = this.Core;
                return SelectedElementInfo.GetInfoForObject( this.CurrentTreeObject, info );
            }
        }

        /// <summary>
        /// Created on first use, which happens in InitializeDockControls, and keeps the Core seen
        /// at that moment.
        /// </summary>
        private AppContext Context
        {
            get
            {
                if ( _context == null )
                {
                    _context = new AppContext();
                    _context.Form = this;
                    _context.Core = this.Core;
                }
                return _context;
            }
        }

        /// <summary>
        /// The flag stops a call made during a rebuild from starting a second one, and finally
        /// clears it even when a page constructor throws. Old_CurrentTreeObject is updated only
        /// after SynchronizeRightPages succeeds, so a failed rebuild is tried again on the next 200
        /// ms tick.
        /// </summary>
        private void UpdateRightPages()
        {
            try
            {
                if ( isUpdate )
                {
                    return;
                }
                isUpdate = true;
                if ( this.Old_CurrentTreeObject != CurrentTreeObject )
                {
                    SynchronizeRightPages();

                    Old_CurrentTreeObject = CurrentTreeObject;
                }
            }
            finally
            {
                isUpdate = false;
            }
        }

        [Using]
        private AppContext _context;

        /// <summary>
        /// Only the first page type listed for the selection is used, because the loop breaks after
        /// it. That type needs a constructor taking the AppContext and must implement IRightPage.
        /// With no page types the previous page stays. Context help is refreshed in every case.
        /// </summary>
        private void SynchronizeRightPages()
        {
            Type[] pageTypes = this.CurrentTreeElementInfo.RightPages;
            foreach ( Type pageType in pageTypes )
            {
                Control gridItemsControl  = (Control)Activator.CreateInstance(
                    pageType,new object[]{this.Context} );
                IRightPage irp = (IRightPage)gridItemsControl;
                irp.SelectedObject = this.CurrentTreeObject;
                itemsControl.InnerControl = gridItemsControl;
                break;
            }
            SetContextHelpForRightPages();
        }

        /// <summary>
        /// The tree object the current right page was built for, compared by reference in
        /// UpdateRightPages.
        /// </summary>
        private object Old_CurrentTreeObject = null;

        private bool isUpdate = false;

        /// <summary>
        /// Built from the core's extension and description. Example: extension 'cfg' with
        /// description 'Project' gives 'Project (*.cfg)|*.cfg|All files (*.*)|*.*'.
        /// </summary>
        public string ProjectFileFilter
        {
            get
            {
                string ext = Core.ProjectFileExtention;
                string description = Core.ProjectFileDescription;
                return string.Format( "{1} (*.{0})|*.{0}|All files (*.*)|*.*",
                    ext, description );
            }
        }

		/// <summary>
		/// Shared by Export and by Import, which opens the chosen XML file through OpenProject.
		/// </summary>
		private string ExportFileFilter = "Xml-документ (*.xml)|*.xml|Все файлы (*.*)|*.*";


		private MasterOpc.Engine.ISchemer Schemer
		{
			get
			{
				return Core.Schemer;
			}
		}

        /// <summary>
        /// A Cancel in the save prompt throws DialogCancelException out of OpenProject before any
        /// file dialog opens. action_File_Open_Execute and action_File_Import_Execute do not catch
        /// it.
        /// </summary>
        private void OpenProject( string filter )
        {
            OrderToSaveProject();
            PrivateFilter = filter;
            // The file dialog runs through RunDialog. OpenProjectFromDialog reads its results only
            // after RunDialog has returned, and only when RunDialog ran the dialog.
            if( RunDialog( new DialogBody ( ShowOpenProjectDialog ) ) )
                OpenProjectFromDialog();
        }

		/// <summary>
		/// Filter that ShowOpenProjectDialog reads on the dialog thread. OpenProject sets it just
		/// before RunDialog.
		/// </summary>
		string PrivateFilter = null;

		/// <summary>
		/// Dialog body that RunDialog runs. It must set dialogState to 0 when finished, or
		/// RunDialog keeps waiting.
		/// </summary>
		private void ShowOpenProjectDialog()
		{
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = this.PrivateFilter;
            openDialog.InitialDirectory =
                Path.Combine( Application.StartupPath, "ServerConfig" );
			// Stores the result in static fields because this method cannot return values to the
			// waiting caller.
			ResForDialog = openDialog.ShowDialog();
            NameFileForDialog = openDialog.FileName;
			dialogState = 0;
			return;
		}

		/// <summary>
		/// Loads only when the dialog returned OK, then rebuilds the right page and arms a new
		/// change-tick baseline. Only DialogCancelException is caught here; other exceptions from
		/// Load leave this method.
		/// </summary>
		private void OpenProjectFromDialog()
		{
			try
			{
				if( ResForDialog == DialogResult.OK )
				{
                    using ( new ShowWaitCursor ( this ) )
                    {
                        Schemer.Load( NameFileForDialog );
                        UpdateTree();
                        UpdateSchemeChangeTick();
                    }
				}
				dialogState = 0;
			}
			catch(DialogCancelException ex)
			{
				dialogState = 0;
				TraceHlp.WriteException(ex);
			}
			return;
		}

		private delegate void DialogBody();

		/// <summary>
		/// Runs the given body on a separate STA thread and blocks the caller, while still pumping
		/// messages, until the body signals completion through dialogState. Under Mono, whose Windows
		/// Forms does not serve windows of two threads safely, the body runs on the calling thread, so
		/// the dialog's modal loop is the UI thread's own. Results come back only through
		/// the static fields ResForDialog, NameFileForDialog and FileNameFromDialog. Returns false,
		/// running nothing, when another dialog body is still running.
		/// </summary>
		private bool RunDialog( DialogBody body )
		{
			// dialogState equal to 2 means a dialog body is already running. A second request
			// returns false at once without running its body, so the caller reads no results left
			// over from the earlier call.
			if( dialogState == 2 )
				return false;
			// The flag is set before either branch. A body running on the Mono path also makes a
			// nested request return false until the body clears the flag.
			dialogState = 2;
			if( Type.GetType( "Mono.Runtime" ) != null )
			{
				body();
				return true;
			}
			// Runs the dialog on its own STA thread because common file dialogs need a
			// single-threaded apartment. The calling UI thread stays here until the worker sets
			// dialogState back to 0, so every body passed to RunDialog must clear dialogState on every
			// path or this loop never exits.
			Thread thread = new Thread( new System.Threading.ThreadStart( body.Invoke ) );
			thread.SetApartmentState( ApartmentState.STA );
			thread.Start();
			while(dialogState == 2)
			{
				// DoEvents keeps the form repainting and answering input while the dialog runs on
				// its own thread. A command started meanwhile that calls RunDialog finds the busy
				// flag and gets false.
				Application.DoEvents();
				// With no handles, MsgWaitForMultipleObjects waits up to 300 ms or until a queued
				// message matching the wake mask arrives. The loop then checks the flag again
				// without spinning.
				MsgWaitForMultipleObjects( 0, null, false, 300, Qs_AllEvents );
			}
			return true;
		}

		/// <summary>
		/// Handshake flag shared with the dialog body: 2 while a dialog body runs and 0 once it
		/// has finished. It is static, so it is shared by every MainForm instance.
		/// </summary>
		private static int dialogState = 0;

		/// <summary>
		/// Result of the last dialog run through RunDialog. It is static and starts at OK, so a
		/// caller that reads it when no dialog body has run sees OK.
		/// </summary>
		static private DialogResult ResForDialog = DialogResult.OK;

		/// <summary>
		/// Wake mask for the wait in RunDialog, built as a sum of several queue-status flags.
		/// </summary>
		private const uint Qs_AllEvents = ( 0x0001 + 0x0002 + 0x0004 + 0x0008 + 0x0010 + 0x0020 + 0x0040 + 0x0080 + 0x0100);

		/// <summary>
		/// Imported from user32. RunDialog calls it with zero handles, so it works as a sleep that
		/// wakes on queued messages.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="MsgWaitForMultipleObjects" )]
		private static extern int MsgWaitForMultipleObjects(int nCount,  System.IntPtr[] pHandles, bool bWaitAll,
			uint dwMilliseconds,  uint dwWakeMask );

		/// <summary>
		/// File name picked in the last Open or Save As dialog run through RunDialog. The caller
		/// reads it after RunDialog returns.
		/// </summary>
		static private string NameFileForDialog = string.Empty;

		/// <summary>
		/// Result path for ShowLoadLibraryDialog only. Unlike the other dialog results it is an
		/// instance field. It is written on the dialog thread and read after RunDialog returns.
		/// </summary>
		private string FileNameFromDialog;
		
		/// <summary>
		/// If RunDialog refuses because another dialog is running, nothing is saved and no error is
		/// raised.
		/// </summary>
		private void SaveAsProject()
		{
			if( RunDialog( new DialogBody( ShowSaveAsProjectDialog ) ) )
				SaveAsProjectFromDialog();
		}

		/// <summary>
		/// Save As dialog body that RunDialog runs. dialogState is cleared on every path so
		/// RunDialog can return.
		/// </summary>
		private void ShowSaveAsProjectDialog()
		{
			try
			{
				SaveFileDialog saveDialog =
                    new SaveFileDialog();

				// ProjectFileFilter reads the core's extension and description here, on the dialog
				// thread.
				saveDialog.Filter = this.ProjectFileFilter;

                saveDialog.InitialDirectory =
                    Path.Combine( Application.StartupPath, "ServerConfig" );

                ResForDialog = saveDialog.ShowDialog();
				NameFileForDialog = saveDialog.FileName;
				dialogState = 0;
			}
			catch(DialogCancelException ex)
			{
				dialogState = 0;
                Core.AddMessage(ex.Message);
			}
			dialogState = 0;
		}


		/// <summary>
		/// A dialog result of Cancel is turned into DialogCancelException and caught here. The
		/// cancel is reported as a message, and callers such as SaveProject see a normal return;
		/// OrderToSaveProject sees the project still unnamed.
		/// </summary>
		private void SaveAsProjectFromDialog()
		{
			try
			{
                if (ResForDialog == DialogResult.Cancel)
                    throw new DialogCancelException("Сохранение");

				if( ResForDialog == DialogResult.OK )
				{
					using ( new ShowWaitCursor ( this ) )
					{
						Schemer.Save(NameFileForDialog);
                        UpdateSchemeChangeTick();
					}
				}
			}
			catch(DialogCancelException ex)
			{
				dialogState = 0;
				Core.AddMessage(ex.Message);
			}
			dialogState = 0;
		}

		/// <summary>
		/// A named project is saved to its own file, and an unnamed one goes through Save As.
		/// Either successful save arms a new change-tick baseline.
		/// </summary>
		private void SaveProject()
		{
			if( !INSATSystem.Library.StringHlp.IsEmpty( this.FileName ) )
			{
				using ( new ShowWaitCursor ( this ) )
				{
					Schemer.Save();
                    UpdateSchemeChangeTick();
				}
			}
			else
			{
				SaveAsProject();
			}
		}

		/// <summary>
		/// RunDialog's result is ignored because the body does the export itself. A refused request
		/// exports nothing.
		/// </summary>
		private void ExportProject()
		{
			RunDialog( new DialogBody( ExportProjectWithDialog ) );
		}

		private void ExportProjectWithDialog()
		{
			string fName = null;
			using ( SaveFileDialog saveDialog = new SaveFileDialog() )
			{
				saveDialog.Filter = ExportFileFilter;
				saveDialog.RestoreDirectory = true;
				DialogResult res = saveDialog.ShowDialog();
				// dialogState is cleared as soon as the dialog closes; the export below is written on the
				// UI thread through Invoke, so it neither races with edits nor uses the form from here.
				dialogState = 0;
				if (res == DialogResult.OK)
				{
					fName = saveDialog.FileName;
				}
			}
			if (fName == null) return;
            // Invoke blocks the dialog thread until the export finishes. On Mono the body already
            // runs on the UI thread, where Invoke runs the delegate directly.
            this.Invoke( new MethodInvoker( delegate
            {
                using ( new ShowWaitCursor( this ) )
                {
                    // The scheme is saved to a temporary file named by TempFileDeleter.
                    // SaveLoadPersist.AddCommentary then builds the chosen export file from it
                    // while the using block is still open.
                    using ( TempFileDeleter deleter = new TempFileDeleter() )
                    {
                        string tempFileName = deleter.Name;
                        this.Schemer.Save( tempFileName );
                        MasterOpc.Configurator.SaveLoadPersist.AddCommentary( tempFileName, fName );
                    }
                }
            } ) );
		}

        /// <summary>
        /// Built once on first use. It takes the selection through GetCurrentTreeObjects, so it
        /// acts on every selected node.
        /// </summary>
        private MasterOpc.Engine.ISchemeEditor DesignEditor
        {
            get
            {
                if ( _designSchemeEditor == null )
                {
                    _designSchemeEditor = new DesignSchemeEditor(
                        this.RootLink,
                        new GetSchemeElementsHandler( this.GetCurrentTreeObjects ),
                        Core );
                }
                return _designSchemeEditor;
            }
        }

        /// <summary>
        /// Built once on first use. It gets a single selected element from the tree's Synchronizer.
        /// </summary>
        private MasterOpc.Engine.ISchemeEditor RuntimeEditor
        {
            get
            {
                if ( _runtimeSchemeEditor == null )
                {
                    _runtimeSchemeEditor = new RuntimeSchemeEditor(
                        this.RootLink,
                        new GetSchemeElementHandler( this.AddressSpace_Tree.Synchronizer.GetSelectedElement ) );
                }
                return _runtimeSchemeEditor;
            }
        }

		/// <summary>
		/// The runtime editor is chosen only in run time, and only when the selection lies inside a
		/// started subtree with IsMonoliteRuntime set. Otherwise, and without a core, the design
		/// editor handles actions. Example: in run time with an element outside any such subtree
		/// selected, Copy still goes to the design editor. The Update handlers read this every
		/// tick, so the choice follows the selection.
		/// </summary>
		private MasterOpc.Engine.ISchemeEditor Editor
		{
			get
			{
                if ( Core != null )
                {
                    if ( Core.Processing.IsRunTime && IsSelectedElementInRuntime )
                    {
                        return RuntimeEditor;
                    }
                    else
                    {
                        return DesignEditor;
                    }
                }
                else
                {
                    return DesignEditor;
                }
			}
		}

		private MasterOpc.Engine.ISchemeEditor _designSchemeEditor;
		private MasterOpc.Engine.ISchemeEditor _runtimeSchemeEditor;

		private RootContainer _RootRef = null;

		/// <summary>
		/// Created once on first use and passed to the tree and to both editors.
		/// </summary>
		public RootContainer RootLink
		{
			get
			{
				if( _RootRef == null )
				{
					_RootRef = new RootContainer(Core);
				}
				return _RootRef;
			}
		}

        /// <summary>
        /// Selects the node under the pointer for any mouse button, so a right click makes the
        /// context menu act on the clicked node. A click on empty space clears the selection.
        /// </summary>
        private void AddressSpace_Tree_MouseDown( object sender, MouseEventArgs e )
        {
            this.AddressSpace_Tree.SelectedNode = this.AddressSpace_Tree.GetNodeAt( e.X, e.Y );
        }

        /// <summary>
        /// The action list matches the key against the actions' shortcuts, and the key is marked
        /// handled only when one matched.
        /// </summary>
        private void Form1_KeyDown( object sender, KeyEventArgs e )
        {
            bool handled = false;
            actions.TestShortcut( e.KeyData, ref handled );
            e.Handled = handled;
        }

        /// <summary>
        /// Runs after each right-page rebuild, so the two log panes and the current values page
        /// each get their own help topic.
        /// </summary>
        private void SetContextHelpForRightPages()
        {
            SetContextHelpForRightPage( this.loggerControl );
            SetContextHelpForRightPage( this.framesControl );
            SetContextHelpForRightPage( this.itemsControl.InnerControl );
        }

        /// <summary>
        /// Null controls are skipped. A control that is not an IRightPage gets no topic and is
        /// logged as an error.
        /// </summary>
        private void SetContextHelpForRightPage( Control control )
        {
            if ( control == null )
            {
                return;
            }

            IRightPage page = control as IRightPage;
            if ( page != null )
            {
                SetContextHelp( control, page.HelpTopicPath );
                return;
            }

            TraceHlp.WriteException( new FException( "Control '{0}' is not IRightPage",
                new object[] { control.Text } ) );
        }

        private void SetContextHelp( Control ctrl, string topicPath )
        {
            this.helpProvider.SetShowHelp( ctrl, true );
            this.helpProvider.SetHelpKeyword( ctrl, topicPath );
            this.helpProvider.SetHelpNavigator( ctrl, HelpNavigator.Topic );
        }

        /// <summary>
        /// Runs only after a close that OnClosing did not cancel. It saves the configuration and
        /// then the dock layout to DockConfigFileName.
        /// </summary>
        private void MainForm_Closed( object sender, System.EventArgs e )
        {
            Core.Config.Save();
            dockManager.SaveConfiguration( DockConfigFileName );
        }

        /// <summary>
        /// Runs every 500 ms. It refreshes the title, copies AllowRedocking from the configuration
        /// into the dock manager when the two differ, and runs the GUI synchronizers. After their
        /// first call these write the window bounds and column widths back into Core.Config.
        /// </summary>
        private void timer_Tick( object sender, System.EventArgs e )
        {
            UpdateWindowTitleText();

            if ( Core != null )
            {
                IGuiPersistance guiConfig = Core.Config;
                if ( dockManager.AllowRedocking != guiConfig.AllowRedocking )
                {
                    dockManager.AllowRedocking = guiConfig.AllowRedocking;
                }
            }

            if ( Core != null )
            {
                SynchronizeGuiPersist( Core.Config );
            }
        }

        /// <summary>
        /// The title is assigned only when it differs from the current caption, so the 500 ms tick
        /// leaves an unchanged caption alone.
        /// </summary>
        private void UpdateWindowTitleText()
        {
            string title;
            if ( Core != null )
            {
                title = MainFormTitle.CreateTitleText( this.FileName,
                    Core.Config.DefaultFileName,
                    Core.DriverInfo,
                    Core.ToolkitFeatures );
            }
            else
            {
                title = "No Core";
            }

            if ( this.Text != title )
            {
                this.Text = title;
            }
        }

        private string FindAboutDriverFromMasterOpcConfig()
        {
            return null;
        }

        /// <summary>
        /// Creates the driver's About form from a type name. Type.GetType with throwOnError set
        /// throws for an unknown name; that error is logged and gives null, as does a null name.
        /// </summary>
        private Form CreateAboutDialog( string aboutDialog )
        {
            try
            {
                if ( aboutDialog == null )
                {
                    return null;
                }

                Type dialogType = Type.GetType( aboutDialog, true );
                if ( dialogType == null )
                {
                    return null;
                }

                return (Form)Activator.CreateInstance( dialogType );
            }
            catch ( Exception exc )
            {
                TraceHlp.WriteException( exc );
            }
            return null;
        }

        /// <summary>
        /// DriverInfo.AboutDialog, or the fallback when that is null. The Update handler reads it
        /// every tick, and the command reads it twice when it runs.
        /// </summary>
        private string AboutDriverDialogString
        {
            get
            {
                string aboutDialog = Core.DriverInfo.AboutDialog;
                if ( aboutDialog == null )
                {
                    aboutDialog = FindAboutDriverFromMasterOpcConfig();
                }
                return aboutDialog;
            }
        }

        /// <summary>
        /// The key passed to the editor for Cut must match the one checked in
        /// action_Edit_Cut_Update. The other edit commands use plain names.
        /// </summary>
        private void action_Edit_Cut_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Editor.ExecuteAction( "12F62404-7431-49e7-8154-FBCF73944138", new object[0] );
            }
        }

        private void action_Edit_Copy_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Editor.ExecuteAction( "Copy", new object[0] );
            }
        }

        private void action_Edit_Paste_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Editor.ExecuteAction( "Paste", new object[0] );
            }
        }

        /// <summary>
        /// Each Update handler runs from the 200 ms timer and asks the current Editor whether its
        /// named action can run. The name must match the one its Execute handler passes.
        /// </summary>
        private void action_Edit_Paste_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "Paste" );
        }

        private void action_Edit_Delete_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Editor.ExecuteAction( "Remove", new object[0] );
            }
        }

        private void action_AddItemsFromMap_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Editor.ExecuteAction( "InsertCardItems", new object[0] );
        }

        private void action_Edit_Properties_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
        }

        /// <summary>
        /// Switches the core to run time, after which the Update handlers enable only the opposite
        /// command. Editor, the read-only properties and the element start and stop commands all
        /// follow this flag.
        /// </summary>
        private void action_Mode_ToRuntime_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Core.Processing.IsRunTime = true;
            }
        }

        private void action_Mode_ToDesign_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Core.Processing.IsRunTime = false;
            }
        }

        private void action_Refresh_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                UpdateTree();
            }
        }

        private void action_Help_Help_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            System.Windows.Forms.Help.ShowHelp( this, Path.Combine( Application.StartupPath, "MasterOpc.chm" ) );
        }

        private void action_Help_About_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            AboutBox aboutBox = new AboutBox( Core );
            aboutBox.ShowDialog( this );
        }

        /// <summary>
        /// Without a core, both mode commands stay enabled.
        /// </summary>
        private void action_Mode_ToDesign_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            if ( Core != null )
            {
                e.Action.Enabled = Core.Processing.IsRunTime;
                return;
            }
            e.Action.Enabled = true;
        }

        private void action_Mode_ToRuntime_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            if ( Core != null )
            {
                e.Action.Enabled = !Core.Processing.IsRunTime;
                return;
            }
            e.Action.Enabled = true;
        }

        private void action_Edit_Delete_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "Remove" );
        }

        private void action_AddItemsFromMap_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "InsertCardItems" );
        }

        private void action_Edit_Copy_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "Copy" );
        }

        private void action_Edit_Cut_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "12F62404-7431-49e7-8154-FBCF73944138" );
        }

        /// <summary>
        /// Overrides SelectedObject with the configuration, so the property grid shows it until the
        /// tree selection changes. It then brings the property pane forward.
        /// </summary>
        private void action_Tools_ShowConfig_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            SelectedObject = Core.Config;
            dockManager.Show( propertyGrid1 );
        }

        /// <summary>
        /// Any error while creating or showing the dialog is logged and not shown to the user.
        /// </summary>
        private void action_help_aboutDriver_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            try
            {
                if ( !StringHlp.IsEmpty( AboutDriverDialogString ) )
                {
                    Form aboutDialog = CreateAboutDialog( AboutDriverDialogString );
                    if ( aboutDialog != null )
                    {
                        aboutDialog.ShowDialog();
                    }
                }
            }
            catch ( Exception exc )
            {
                TraceHlp.WriteException( exc );
            }
        }

        /// <summary>
        /// Enabled only when a dialog type name is known.
        /// </summary>
        private void action_help_aboutDriver_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = !StringHlp.IsEmpty( AboutDriverDialogString );
        }

        private void action_File_Export_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            ExportProject();
        }

        private void action_File_Export_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
        }

        private void action_File_Import_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            OpenProject( ExportFileFilter );
        }

        /// <summary>
        /// Import, Open and New replace the project, so each is enabled only outside run time.
        /// </summary>
        private void action_File_Import_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = !IsRunTime;
        }

        private void action_Edit_SortByName_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Editor.ExecuteAction( "SortByName", new object[0] );
        }

        private void action_Edit_SortByName_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "SortByName" );
        }

        private void action_File_SaveAs_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
        }

        private void action_File_Open_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = !IsRunTime;
        }

        private void action_File_New_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = !IsRunTime;
        }

        private void action_Edit_Clone_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "Duplicate" );
        }

        /// <summary>
        /// Asks for a count prefilled with 1 and duplicates only for values from 1 to 50. Zero,
        /// negative values and 51 or more close the dialog with no effect. Example: entering 3
        /// passes the boxed 3 to the Duplicate action.
        /// </summary>
        private void action_Edit_Clone_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            if ( Editor.IsActionExecuteable( "Duplicate" ) )
            {
                using ( SimpleInput input = new SimpleInput() )
                {
                    input.Type = typeof( int );
                    input.Value = 1;
                    input.Text = "Количество (0-50)";
                    if ( input.ShowDialog() == DialogResult.OK )
                    {
                        using ( new ShowWaitCursor( this ) )
                        {
                            int count = (int)input.Value;
                            if ( count > 0 && count <= 50 )
                            {
                                Editor.ExecuteAction( "Duplicate", new object[] { input.Value } );
                            }
                        }
                    }
                }
            }
        }

        private void action_Edit_SortByReverseName_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "SortByReverseName" );
        }

        private void action_Edit_SortByReverseName_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Editor.ExecuteAction( "SortByReverseName", new object[0] );
        }

        /// <summary>
        /// Asks for a library name until it gets one that SchemeLibraryManager does not already
        /// know. A clash offers Retry or Cancel, and cancelling either dialog ends the command
        /// without saving. The file is then written into LibrariesFolder, which is created if
        /// missing, under the name plus libraryExt. Example: the prefilled name gives
        /// 'Библиотека.m_opc_lib'.
        /// </summary>
        private void action_Edit_StoreLibrary_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            string libraryName = string.Empty;
            while ( StringHlp.IsEmpty( libraryName ) )
            {
                using ( SimpleInput input = new SimpleInput() )
                {
                    input.Type = typeof( string );
                    input.Value = "Библиотека";
                    input.Text = "Имя библиотеки";
                    if ( input.ShowDialog( this ) == DialogResult.OK )
                    {
                        if ( Core.SchemeLibraryManager.FindSchemeLibrary( (string)input.Value ) == null )
                        {
                            libraryName = (string)input.Value;
                        }
                        else if ( MessageBox.Show( this, "Библиотека с таким именем уже есть, введите другое имя",
                            "MasterOpc", MessageBoxButtons.RetryCancel ) != DialogResult.Retry )
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }

            if ( !Directory.Exists( Core.Config.LibrariesFolder ) )
            {
                Directory.CreateDirectory( Core.Config.LibrariesFolder );
            }

            string libraryFileName = Path.Combine( Core.Config.LibrariesFolder,
                string.Format( "{0}.{1}", libraryName, libraryExt ) );
            using ( new ShowWaitCursor( this ) )
            {
                Editor.ExecuteAction( "StoreLibrary", new object[] { libraryFileName } );
            }
        }

        private void action_Edit_StoreLibrary_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "StoreLibrary" );
        }

        /// <summary>
        /// Dialog body for loading a library. It sets ResForDialog and FileNameFromDialog on both
        /// branches, then releases RunDialog through dialogState.
        /// </summary>
        private void ShowLoadLibraryDialog()
        {
            using ( OpenFileDialog openDialog = new OpenFileDialog() )
            {
                openDialog.Filter = libraryFilter;
                openDialog.RestoreDirectory = true;
                openDialog.InitialDirectory =
                    Path.Combine( Application.StartupPath, "ServerLibraries" );
                if ( openDialog.ShowDialog() == DialogResult.OK )
                {
                    ResForDialog = DialogResult.OK;
                    FileNameFromDialog = openDialog.FileName;
                }
                else
                {
                    ResForDialog = DialogResult.Cancel;
                    FileNameFromDialog = null;
                }
            }
            dialogState = 0;
        }

        /// <summary>
        /// The library file dialog runs through RunDialog. The library is loaded only when the
        /// dialog returned OK. A version mismatch is shown to the user, and any other error is only
        /// logged.
        /// </summary>
        private void action_Edit_LoadLibrary_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            if ( RunDialog( new DialogBody( ShowLoadLibraryDialog ) ) && ResForDialog == DialogResult.OK )
            {
                try
                {
                    using ( new ShowWaitCursor( this ) )
                    {
                        Editor.ExecuteAction( "LoadLibrary", new object[] { FileNameFromDialog } );
                    }
                }
                catch ( UncompartibleLibraryException libExc )
                {
                    MessageBox.Show( libExc.Message, "MasterOPC" );
                }
                catch ( Exception exc )
                {
                    TraceHlp.WriteException( exc );
                }
            }
        }

        private void action_Edit_LoadLibrary_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "LoadLibrary" );
        }

        /// <summary>
        /// Tags of every selected node, for commands that work on several elements at once.
        /// CurrentTreeObject gives only the single SelectedNode.
        /// </summary>
        private ICollection GetCurrentTreeObjects()
        {
            ArrayList ret = new ArrayList();
            foreach ( TreeNode node in this.AddressSpace_Tree.SelectedNodes )
            {
                ret.Add( node.Tag );
            }
            return ret;
        }

        private void menuItem_DumpState_Click( object sender, System.EventArgs e )
        {
            using ( new ShowWaitCursor( this ) )
            {
                Core.DumpState();
            }
        }

        private void menuItem_ServerInfo_Click( object sender, System.EventArgs e )
        {
            new ServerInfoDialog( Core ).Show();
        }

        private void menu_ShowTraceForm_Click( object sender, System.EventArgs e )
        {
            INSATSystem.Library.Logging.Logger.ShowTraceForm();
        }

        private void action_Tools_ShowTimerMonitoring_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            new TimingFormCreator().CreateFormIfNotExists();
        }

        private void menuItem8_Click( object sender, System.EventArgs e )
        {
            ThreadMonitoringForm.ShowForm();
        }

        /// <summary>
        /// Start sets both IsStarted and IsPermanentStarted, and Stop clears both. A selection that
        /// is not an element does nothing.
        /// </summary>
        private void action_ElementStart_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            ISchemeElement element = CurrentTreeObject as ISchemeElement;
            if ( element != null )
            {
                element.Data.IsStarted = true;
                element.Data.IsPermanentStarted = true;
            }
        }

        /// <summary>
        /// Start is offered only in run time, for a startable element that is not started. Stop
        /// mirrors this for a started one.
        /// </summary>
        private void action_ElementStart_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            ISchemeElement element = CurrentTreeObject as ISchemeElement;
            e.Action.Enabled = IsRunTime
                && element != null
                && element.Data.IsStartable
                && !element.Data.IsStarted;
        }

        private void action_ElementStop_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            ISchemeElement element = CurrentTreeObject as ISchemeElement;
            if ( element != null )
            {
                element.Data.IsStarted = false;
                element.Data.IsPermanentStarted = false;
            }
        }

        private void action_ElementStop_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            ISchemeElement element = CurrentTreeObject as ISchemeElement;
            e.Action.Enabled = IsRunTime
                && element != null
                && element.Data.IsStartable
                && element.Data.IsStarted;
        }

        /// <summary>
        /// The dialog gets the editor chosen at this moment and all selected tree objects, and runs
        /// modally.
        /// </summary>
        private void action_IncrementProperties_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            SchemeEditorHlp.EditGroupPropertiesArgs args = new SchemeEditorHlp.EditGroupPropertiesArgs();
            args.Editor = Editor;
            args.Elements = GetCurrentTreeObjects();
            using ( IncrementPropertiesDialog dialog = new IncrementPropertiesDialog( args ) )
            {
                dialog.ShowDialog();
            }
        }

        private void action_IncrementProperties_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "IncrementProperties" );
        }

        private void action_Edit_MoveUp_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Editor.ExecuteAction( "MoveUp", new object[0] );
        }

        private void action_Edit_MoveUp_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "MoveUp" );
        }

        private void action_Edit_MoveDown_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Editor.ExecuteAction( "MoveDown", new object[0] );
        }

        private void action_Edit_MoveDown_Update( object sender, NineRays.Windows.Actions.ActionUpdateEventArgs e )
        {
            e.Action.Enabled = Editor.IsActionExecuteable( "MoveDown" );
        }

        /// <summary>
        /// Asks to save first; a Cancel there is logged and nothing is created. After New, the
        /// right page is rebuilt and a new change-tick baseline is armed.
        /// </summary>
        private void action_File_New_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            try
            {
                OrderToSaveProject();
                using ( new ShowWaitCursor( this ) )
                {
                    Schemer.New();
                    UpdateTree();
                    UpdateSchemeChangeTick();
                }
            }
            catch ( DialogCancelException ex )
            {
                TraceHlp.WriteException( ex );
            }
        }

        private void action_File_Open_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            OpenProject( ProjectFileFilter );
        }

        private void action_File_Save_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            SaveProject();
        }

        private void action_File_SaveAs_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            SaveAsProject();
        }

        /// <summary>
        /// Stores the current file name as the default project. An unnamed project stores an empty
        /// string.
        /// </summary>
        private void action_File_SetDefault_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Core.Config.DefaultFileName = this.FileName;
        }

        private void action_File_ApplicationOptions_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
        }

        /// <summary>
        /// Close goes through OnClosing, so the save prompt can still cancel the exit.
        /// </summary>
        private void action_File_Exit_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            Close();
        }

        private void action_Windows_ShowTree_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            dockManager.Show( AddressSpace_Tree );
        }

        private void action_Windows_Messages_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            dockManager.Show( loggerControl );
        }

        private void action_Windows_ItemValues_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            dockManager.Show( itemsControl );
        }

        private void action_Windows_Frames_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            dockManager.Show( framesControl );
        }

        private void action_Windows_Properties_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            dockManager.Show( propertyGrid1 );
        }

        private void action_Windows_DefaultLayout_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            LoadDefaultGui();
        }

        /// <summary>
        /// Flips the lock in the configuration and in the dock manager together. timer_Tick keeps
        /// copying the configuration value into the dock manager, so the configuration is the value
        /// that lasts.
        /// </summary>
        private void action_Windows_LockLayout_Execute( object sender, NineRays.Windows.Actions.ActionExecuteEventArgs e )
        {
            IGuiPersistance guiConfig = Core.Config;
            dockManager.AllowRedocking = guiConfig.AllowRedocking = !guiConfig.AllowRedocking;
        }

        /// <summary>
        /// The lock item is checked while redocking is disallowed.
        /// </summary>
        private void menuItem_Windows_Popup( object sender, System.EventArgs e )
        {
            menuItem_LockLayout.Checked = !dockManager.AllowRedocking;
        }

        private void MainForm_Relocated( object sender, System.EventArgs e )
        {
        }

        /// <summary>
        /// Counts the custom-library items. With any items, the first placeholder stays a
        /// separator; with none, it becomes a disabled text entry.
        /// </summary>
        private void menuItem_Edit_CustomLibraries_Popup( object sender, System.EventArgs e )
        {
            IEnumerable items = GetCustomLibraryMenuItems();
            int count = 0;
            foreach ( object item in items )
            {
                count++;
            }

            if ( count > 0 )
            {
                menuItem_Edit_LibrariesFirstSplitter.Text = "-";
                return;
            }

            menuItem_Edit_LibrariesFirstSplitter.Text = "Нет";
            menuItem_Edit_LibrariesFirstSplitter.Enabled = false;
        }

		/// <summary>
		/// Hands the tree and editors the core's current Root on every read. A New or Open that
		/// replaces the root is picked up without reassigning anything. With no core, Root is null.
		/// </summary>
		public class RootContainer : MasterOpc.Configurator.IRootContainer
		{
			IDesignCore core;

			public RootContainer( IDesignCore core )
			{
				this.core = core;
			}

			#region IRootContainer Members

			public ISchemeElement Root
			{
				get
				{
                    if ( core == null )
                    {
                        return null;
                    }
					return (ISchemeElement)core.Root;
				}
			}

			#endregion
		}

        /// <summary>
        /// Presents an object's properties to the property grid and forces every property read-only
        /// while the functor returns true. The property list is built once from the object passed
        /// in, but the read-only state is asked again on each GetIsReadOnly call. Unwrap hands back
        /// the wrapped object for every component.
        /// </summary>
        public class ReadOnlyPropertiesWrapper : WrappedPropertyDescriptors
        {
            private object obj;
            private GetFunctor getIsReadOnly;

            public ReadOnlyPropertiesWrapper( object obj, GetFunctor getIsReadOnly )
                : base( CreateProperties( obj ) )
            {
                this.obj = obj;
                this.getIsReadOnly = getIsReadOnly;
            }

            public override bool GetIsReadOnly( bool sourceValue, PropertyDescriptor sourceProperty )
            {
                if ( !(bool)getIsReadOnly() )
                {
                    return sourceValue;
                }
                return true;
            }

            public override object Unwrap( object component, PropertyDescriptor sourceProperty )
            {
                return obj;
            }

            /// <summary>
            /// Null gives an empty collection, and scheme elements get the properties from
            /// SchemeElementConverter. Any other object gets its properties and fields.
            /// </summary>
            protected static ICollection CreateProperties( object obj )
            {
                if ( obj == null )
                {
                    return PropertyDescriptorHlp.NewEmptyPropDescrCollection;
                }

                if ( obj is ISchemeElement )
                {
                    return GetSchemeElementProperties( obj as ISchemeElement );
                }

                return PropertyDescriptorHlp.GetPropertiesAndFields( obj );
            }

            protected static ICollection GetSchemeElementProperties( ISchemeElement schemeElement )
            {
                TypeConverter converter = new SchemeElementConverter();
                return converter.GetProperties( null, schemeElement, new Attribute[0] );
            }
        }

        /// <summary>
        /// Base of the GUI synchronizers. isSynchronized stays false until a Synchronize call has
        /// applied the configuration to the UI, and Reset clears it so the next call applies the
        /// configuration again.
        /// </summary>
        public abstract class IGuiSynchronizer
        {
            protected bool isSynchronized = false;
            public abstract void Synchronize( IGuiPersistance config );
            public void Reset()
            {
                this.isSynchronized = false;
            }
        }

        /// <summary>
        /// Keeps the main window's bounds and state in the configuration. The first call moves and
        /// sizes the form from the configuration. Every call, including that one, writes the bounds
        /// back only while the window is Normal, so a maximized or minimized form keeps the last
        /// normal rectangle. Example: maximizing saves the Maximized state and leaves
        /// MainWindowPosition unchanged.
        /// </summary>
        public class FormPositionSynchronizer : IGuiSynchronizer
        {
            System.Windows.Forms.Form form;
            public FormPositionSynchronizer( System.Windows.Forms.Form form )
            {
                this.form = form;
            }
            public override void Synchronize( IGuiPersistance config )
            {
                if ( !isSynchronized )
                {
                    this.form.Location = config.MainWindowPosition.Location;
                    this.form.Size = config.MainWindowPosition.Size;
                    this.form.WindowState = config.MainWindowState;

                    isSynchronized = true;
                }
                // True on every call once the block above has run, so the write-back also runs on
                // the first call.
                if ( isSynchronized )
                {
                    if (
                        this.form.WindowState == FormWindowState.Normal
                        )
                    {
                        config.MainWindowPosition = new Rectangle(
                        this.form.Location, this.form.Size );
                    }

                    if ( this.form.WindowState != config.MainWindowState )
                    {
                        config.MainWindowState = this.form.WindowState;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a grid's column widths in the configuration. Nothing happens without a grid, and
        /// the widths are first applied only once the grid has columns. Empty or missing saved
        /// widths fall back to DefaultGui's. After that, each call copies the grid's non-empty
        /// widths back into the configuration.
        /// </summary>
        public abstract class DataGridColumnsSynchronizer : IGuiSynchronizer
        {
            public System.Windows.Forms.DataGrid DataGrid = null;
            protected abstract int[] GetConfigColumns( IGuiPersistance config );
            protected abstract void SetConfigColumns( IGuiPersistance config, int[] value );
            public DataGridColumnsSynchronizer( System.Windows.Forms.DataGrid dataGrid )
            {
                this.DataGrid = dataGrid;
            }
            public override void Synchronize( IGuiPersistance config )
            {
                if ( this.DataGrid == null )
                {
                    return;
                }

                // Example: with no saved widths, the first call after the grid gets columns
                // applies the defaults and marks itself synchronized. The same call then stores
                // those widths in the configuration.
                if (!isSynchronized && DataGridColumnsHlp.GetWidthes(this.DataGrid).Length > 0) {
                    int[] columns = GetConfigColumns(config);
                    if (columns == null || columns.Length == 0)
                        columns = GetConfigColumns(new DefaultGui());
                    DataGridColumnsHlp.SetWidthes(columns, DataGrid);
                    isSynchronized = true;
                }
                if (isSynchronized)
                {
                    int[] dataGridColumns = DataGridColumnsHlp.GetWidthes(this.DataGrid);
                    if (dataGridColumns != null && dataGridColumns.Length > 0)
                    {
                        SetConfigColumns(config, dataGridColumns);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the message grid to MessagesGridColumns. The two subclasses below do the same for
        /// the frame and item-value grids.
        /// </summary>
        public class MessagesGridColumnsSynchronizer : DataGridColumnsSynchronizer
        {
            public MessagesGridColumnsSynchronizer(System.Windows.Forms.DataGrid dataGrid)
                : base( dataGrid )
            {
            }

            protected override int[] GetConfigColumns( IGuiPersistance config )
            {
                return config.MessagesGridColumns;
            }

            protected override void SetConfigColumns( IGuiPersistance config, int[] value )
            {
                config.MessagesGridColumns = value;
            }
        }

        public class FramesGridColumnsSynchronizer : DataGridColumnsSynchronizer
        {
            public FramesGridColumnsSynchronizer( System.Windows.Forms.DataGrid dataGrid )
                : base( dataGrid )
            {
            }

            protected override int[] GetConfigColumns( IGuiPersistance config )
            {
                return config.FramesGridColumns;
            }

            protected override void SetConfigColumns( IGuiPersistance config, int[] value )
            {
                config.FramesGridColumns = value;
            }
        }

        public class ItemValuesGridColumnsSynchronizer : DataGridColumnsSynchronizer
        {
            public ItemValuesGridColumnsSynchronizer( System.Windows.Forms.DataGrid dataGrid )
                : base( dataGrid )
            {
            }

            protected override int[] GetConfigColumns( IGuiPersistance config )
            {
                return config.ItemValuesGridColumns;
            }

            protected override void SetConfigColumns( IGuiPersistance config, int[] value )
            {
                config.ItemValuesGridColumns = value;
            }
        }

        private static string AboutDialogTypeNameKey = "AboutDialogType";

        /// <summary>
        /// StoreLibrary appends this extension to the chosen name, and libraryFilter builds the
        /// load filter from it: the description with '(*.m_opc_lib)|*.m_opc_lib', then an all-files
        /// entry.
        /// </summary>
        private static string libraryExt = "m_opc_lib";
        private static string libraryDesc = "Библиотеки MasterOPC";

        private static string libraryFilter = string.Format(
            "{1} (*.{0})|*.{0}|All files (*.*)|*.*",
            libraryExt, libraryDesc );

        /// <summary>
        /// Builds the menus, context menu, toolbar, image lists and actions, and wires the Load,
        /// Closed and KeyDown handlers. actions.SetAction binds each menu item and toolbar button
        /// to an action, so one action drives its Edit-menu, context-menu and toolbar entries
        /// alike. Items with the text '-' such as menuItem_Edit_Libraries and
        /// menuItem_context_DriverMethods are placeholders that the Form1_Load helpers fill. The
        /// four add buttons that have no action are hidden. The dock panes are created later, in
        /// InitializeDockControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (MainForm));
            this.AddressSpaceTree_ContextMenu = new System.Windows.Forms.ContextMenu ();
            this.menuItem17 = new System.Windows.Forms.MenuItem ();
            this.menuItem2 = new System.Windows.Forms.MenuItem ();
            this.menuItem4 = new System.Windows.Forms.MenuItem ();
            this.menuItem3 = new System.Windows.Forms.MenuItem ();
            this.menuItem19 = new System.Windows.Forms.MenuItem ();
            this.menuItem10 = new System.Windows.Forms.MenuItem ();
            this.menuItem6 = new System.Windows.Forms.MenuItem ();
            this.menuItem34 = new System.Windows.Forms.MenuItem ();
            this.menuItem33 = new System.Windows.Forms.MenuItem ();
            this.menuItem35 = new System.Windows.Forms.MenuItem ();
            this.menuItem_context_DriverMethods = new System.Windows.Forms.MenuItem ();
            this.menuItem_context_Elements = new System.Windows.Forms.MenuItem ();
            this.Tree_ImageList = new System.Windows.Forms.ImageList (this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu (this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem ();
            this.New_MenuItem = new System.Windows.Forms.MenuItem ();
            this.Open_MenuItem = new System.Windows.Forms.MenuItem ();
            this.Save_MenuItem = new System.Windows.Forms.MenuItem ();
            this.SaveAs_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem18 = new System.Windows.Forms.MenuItem ();
            this.Export_MenuItem = new System.Windows.Forms.MenuItem ();
            this.Import_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem9 = new System.Windows.Forms.MenuItem ();
            this.SetAsDefault_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem11 = new System.Windows.Forms.MenuItem ();
            this.Exit_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menu_Edit = new System.Windows.Forms.MenuItem ();
            this.menuItem14 = new System.Windows.Forms.MenuItem ();
            this.menuItem15 = new System.Windows.Forms.MenuItem ();
            this.menuItem16 = new System.Windows.Forms.MenuItem ();
            this.Delete_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem_Clone = new System.Windows.Forms.MenuItem ();
            this.menuItem36 = new System.Windows.Forms.MenuItem ();
            this.menuItem37 = new System.Windows.Forms.MenuItem ();
            this.menuItem12 = new System.Windows.Forms.MenuItem ();
            this.menuItem24 = new System.Windows.Forms.MenuItem ();
            this.menu_AddItemsFromMap = new System.Windows.Forms.MenuItem ();
            this.menuItem7 = new System.Windows.Forms.MenuItem ();
            this.menuItem22 = new System.Windows.Forms.MenuItem ();
            this.menuItem_Edit_CustomLibraries = new System.Windows.Forms.MenuItem ();
            this.menuItem_Edit_LibrariesFirstSplitter = new System.Windows.Forms.MenuItem ();
            this.menuItem21 = new System.Windows.Forms.MenuItem ();
            this.menuItem_SortByName = new System.Windows.Forms.MenuItem ();
            this.menuItem20 = new System.Windows.Forms.MenuItem ();
            this.menuItem_Edit_Elements = new System.Windows.Forms.MenuItem ();
            this.menuItem_Edit_Libraries = new System.Windows.Forms.MenuItem ();
            this.menuItem23 = new System.Windows.Forms.MenuItem ();
            this.menuItem31 = new System.Windows.Forms.MenuItem ();
            this.menuItem32 = new System.Windows.Forms.MenuItem ();
            this.menuItem30 = new System.Windows.Forms.MenuItem ();
            this.ToRuntime_MenuItem = new System.Windows.Forms.MenuItem ();
            this.ToDesign_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem_Tools = new System.Windows.Forms.MenuItem ();
            this.menuItem_Tools_ShowConfig = new System.Windows.Forms.MenuItem ();
            this.menuItem27 = new System.Windows.Forms.MenuItem ();
            this.menuItem_ServerInfo = new System.Windows.Forms.MenuItem ();
            this.menuItem26 = new System.Windows.Forms.MenuItem ();
            this.menuItem_DumpState = new System.Windows.Forms.MenuItem ();
            this.menuItem28 = new System.Windows.Forms.MenuItem ();
            this.menu_ShowTraceForm = new System.Windows.Forms.MenuItem ();
            this.menuItem_OpenTimerMonitoring = new System.Windows.Forms.MenuItem ();
            this.menuItem8 = new System.Windows.Forms.MenuItem ();
            this.menuItem_Windows = new System.Windows.Forms.MenuItem ();
            this.menuItem39 = new System.Windows.Forms.MenuItem ();
            this.menuItem41 = new System.Windows.Forms.MenuItem ();
            this.menuItem38 = new System.Windows.Forms.MenuItem ();
            this.menuItem40 = new System.Windows.Forms.MenuItem ();
            this.menuItem29 = new System.Windows.Forms.MenuItem ();
            this.menuItem43 = new System.Windows.Forms.MenuItem ();
            this.menuItem42 = new System.Windows.Forms.MenuItem ();
            this.menuItem_LockLayout = new System.Windows.Forms.MenuItem ();
            this.menuItem5 = new System.Windows.Forms.MenuItem ();
            this.Help_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem25 = new System.Windows.Forms.MenuItem ();
            this.About_MenuItem = new System.Windows.Forms.MenuItem ();
            this.menuItem13 = new System.Windows.Forms.MenuItem ();
            this.toolBar1 = new System.Windows.Forms.ToolBar ();
            this.toolBarButton_New = new System.Windows.Forms.ToolBarButton ();
            this.Load_Button = new System.Windows.Forms.ToolBarButton ();
            this.Save_Button = new System.Windows.Forms.ToolBarButton ();
            this.separator1_ToolButton = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Cut = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Copy = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Paste = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Delete = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Edit_MoveUp = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Edit_MoveDown = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_SortByName = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_SortByReverseName = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton ();
            this.AddHost_ToolButton = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_AddGroup = new System.Windows.Forms.ToolBarButton ();
            this.AddItem_ToolButton = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Add_Items = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_AddItemsFromMap = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_LoadLibrary = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_StoreLibrary = new System.Windows.Forms.ToolBarButton ();
            this.separator2_ToolButton = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_ToRuntime = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_ToDesign = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton ();
            this.toolBarButton_Help_Help = new System.Windows.Forms.ToolBarButton ();
            this.Toolbar_ImageList = new System.Windows.Forms.ImageList (this.components);
            this.actions = new NineRays.Windows.Actions.ActionList (this.components);
            this.action_Edit_Cut = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_Copy = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_Paste = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_Delete = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_Clone = new NineRays.Windows.Actions.Action (this.components);
            this.action_AddItemsFromMap = new NineRays.Windows.Actions.Action (this.components);
            this.action_ElementStart = new NineRays.Windows.Actions.Action (this.components);
            this.action_ElementStop = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_New = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_Open = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_Save = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_SaveAs = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_Export = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_Import = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_SetDefault = new NineRays.Windows.Actions.Action (this.components);
            this.action_File_Exit = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_MoveUp = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_MoveDown = new NineRays.Windows.Actions.Action (this.components);
            this.action_IncrementProperties = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_StoreLibrary = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_LoadLibrary = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_SortByName = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_SortByReverseName = new NineRays.Windows.Actions.Action (this.components);
            this.action_Mode_ToRuntime = new NineRays.Windows.Actions.Action (this.components);
            this.action_Mode_ToDesign = new NineRays.Windows.Actions.Action (this.components);
            this.action_Tools_ShowConfig = new NineRays.Windows.Actions.Action (this.components);
            this.action_Tools_ShowTimerMonitoring = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_ShowTree = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_Properties = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_ItemValues = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_Messages = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_Frames = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_DefaultLayout = new NineRays.Windows.Actions.Action (this.components);
            this.action_Windows_LockLayout = new NineRays.Windows.Actions.Action (this.components);
            this.action_Help_Help = new NineRays.Windows.Actions.Action (this.components);
            this.action_Help_About = new NineRays.Windows.Actions.Action (this.components);
            this.action_help_aboutDriver = new NineRays.Windows.Actions.Action (this.components);
            this.action_Edit_Properties = new NineRays.Windows.Actions.Action (this.components);
            this.action_Refresh = new NineRays.Windows.Actions.Action (this.components);
            this.helpProvider = new System.Windows.Forms.HelpProvider ();
            this.panel_dock = new WeifenLuo.WinFormsUI.DockPanel ();
            this.comboLogger = new MasterOpc_Gui.LoggerComboBox ();
            this.action_Edit_Cut.BeginInit ();
            this.action_Edit_Copy.BeginInit ();
            this.action_Edit_Paste.BeginInit ();
            this.action_Edit_Delete.BeginInit ();
            this.action_Edit_Clone.BeginInit ();
            this.action_AddItemsFromMap.BeginInit ();
            this.action_ElementStart.BeginInit ();
            this.action_ElementStop.BeginInit ();
            this.action_File_New.BeginInit ();
            this.action_File_Open.BeginInit ();
            this.action_File_Save.BeginInit ();
            this.action_File_SaveAs.BeginInit ();
            this.action_File_Export.BeginInit ();
            this.action_File_Import.BeginInit ();
            this.action_File_SetDefault.BeginInit ();
            this.action_File_Exit.BeginInit ();
            this.action_Edit_MoveUp.BeginInit ();
            this.action_Edit_MoveDown.BeginInit ();
            this.action_IncrementProperties.BeginInit ();
            this.action_Edit_StoreLibrary.BeginInit ();
            this.action_Edit_LoadLibrary.BeginInit ();
            this.action_Edit_SortByName.BeginInit ();
            this.action_Edit_SortByReverseName.BeginInit ();
            this.action_Mode_ToRuntime.BeginInit ();
            this.action_Mode_ToDesign.BeginInit ();
            this.action_Tools_ShowConfig.BeginInit ();
            this.action_Tools_ShowTimerMonitoring.BeginInit ();
            this.action_Windows_ShowTree.BeginInit ();
            this.action_Windows_Properties.BeginInit ();
            this.action_Windows_ItemValues.BeginInit ();
            this.action_Windows_Messages.BeginInit ();
            this.action_Windows_Frames.BeginInit ();
            this.action_Windows_DefaultLayout.BeginInit ();
            this.action_Windows_LockLayout.BeginInit ();
            this.action_Help_Help.BeginInit ();
            this.action_Help_About.BeginInit ();
            this.action_help_aboutDriver.BeginInit ();
            this.action_Edit_Properties.BeginInit ();
            this.action_Refresh.BeginInit ();
            this.SuspendLayout ();
            this.AddressSpaceTree_ContextMenu.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																					      this.menuItem17,
																					      this.menuItem2,
																					      this.menuItem4,
																					      this.menuItem3,
																					      this.menuItem19,
																					      this.menuItem10,
																					      this.menuItem6,
																					      this.menuItem34,
																					      this.menuItem33,
																					      this.menuItem35,
																					      this.menuItem_context_DriverMethods,
																					      this.menuItem_context_Elements});
            this.actions.SetAction (this.menuItem17, this.action_Edit_Cut);
            this.menuItem17.Index = 0;
            this.menuItem17.Text = "Вырезать";
            this.actions.SetAction (this.menuItem2, this.action_Edit_Copy);
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Копировать";
            this.actions.SetAction (this.menuItem4, this.action_Edit_Paste);
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "Вставить";
            this.actions.SetAction (this.menuItem3, this.action_Edit_Delete);
            this.menuItem3.Index = 3;
            this.menuItem3.Text = "Удалить";
            this.actions.SetAction (this.menuItem19, this.action_Edit_Clone);
            this.menuItem19.Index = 4;
            this.menuItem19.Text = "Дублировать";
            this.menuItem10.Index = 5;
            this.menuItem10.Text = "-";
            this.actions.SetAction (this.menuItem6, this.action_AddItemsFromMap);
            this.menuItem6.Index = 6;
            this.menuItem6.Text = "Добавить переменные из карты";
            this.menuItem34.Index = 7;
            this.menuItem34.Text = "-";
            this.actions.SetAction (this.menuItem33, this.action_ElementStart);
            this.menuItem33.Index = 8;
            this.menuItem33.Text = "Опрос элемента";
            this.actions.SetAction (this.menuItem35, this.action_ElementStop);
            this.menuItem35.Index = 9;
            this.menuItem35.Text = "Останов элемента";
            this.menuItem_context_DriverMethods.Index = 10;
            this.menuItem_context_DriverMethods.Text = "-";
            this.menuItem_context_Elements.Index = 11;
            this.menuItem_context_Elements.Text = "-";
            this.Tree_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("Tree_ImageList.ImageStream")));
            this.Tree_ImageList.TransparentColor = System.Drawing.Color.Lime;
            this.Tree_ImageList.Images.SetKeyName (0, "");
            this.Tree_ImageList.Images.SetKeyName (1, "");
            this.Tree_ImageList.Images.SetKeyName (2, "");
            this.Tree_ImageList.Images.SetKeyName (3, "");
            this.Tree_ImageList.Images.SetKeyName (4, "");
            this.Tree_ImageList.Images.SetKeyName (5, "");
            this.Tree_ImageList.Images.SetKeyName (6, "");
            this.Tree_ImageList.Images.SetKeyName (7, "");
            this.Tree_ImageList.Images.SetKeyName (8, "");
            this.mainMenu1.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem1,
																			 this.menu_Edit,
																			 this.menuItem23,
																			 this.menuItem_Tools,
																			 this.menuItem27,
																			 this.menuItem_Windows,
																			 this.menuItem5});
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.New_MenuItem,
																			 this.Open_MenuItem,
																			 this.Save_MenuItem,
																			 this.SaveAs_MenuItem,
																			 this.menuItem18,
																			 this.Export_MenuItem,
																			 this.Import_MenuItem,
																			 this.menuItem9,
																			 this.SetAsDefault_MenuItem,
																			 this.menuItem11,
																			 this.Exit_MenuItem});
            this.menuItem1.Text = "Файл";
            this.actions.SetAction (this.New_MenuItem, this.action_File_New);
            this.New_MenuItem.Index = 0;
            this.New_MenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.New_MenuItem.Text = "Создать";
            this.actions.SetAction (this.Open_MenuItem, this.action_File_Open);
            this.Open_MenuItem.Index = 1;
            this.Open_MenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.Open_MenuItem.Text = "Открыть";
            this.actions.SetAction (this.Save_MenuItem, this.action_File_Save);
            this.Save_MenuItem.Index = 2;
            this.Save_MenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.Save_MenuItem.Text = "Сохранить";
            this.actions.SetAction (this.SaveAs_MenuItem, this.action_File_SaveAs);
            this.SaveAs_MenuItem.Index = 3;
            this.SaveAs_MenuItem.Text = "Сохранить как...";
            this.menuItem18.Index = 4;
            this.menuItem18.Text = "-";
            this.actions.SetAction (this.Export_MenuItem, this.action_File_Export);
            this.Export_MenuItem.Index = 5;
            this.Export_MenuItem.Text = "Экспорт";
            this.actions.SetAction (this.Import_MenuItem, this.action_File_Import);
            this.Import_MenuItem.Index = 6;
            this.Import_MenuItem.Text = "Импорт";
            this.menuItem9.Index = 7;
            this.menuItem9.Text = "-";
            this.actions.SetAction (this.SetAsDefault_MenuItem, this.action_File_SetDefault);
            this.SetAsDefault_MenuItem.Index = 8;
            this.SetAsDefault_MenuItem.Text = "Установить по умолчанию";
            this.menuItem11.Index = 9;
            this.menuItem11.Text = "-";
            this.actions.SetAction (this.Exit_MenuItem, this.action_File_Exit);
            this.Exit_MenuItem.Index = 10;
            this.Exit_MenuItem.Text = "Выход";
            this.menu_Edit.Index = 1;
            this.menu_Edit.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem14,
																			 this.menuItem15,
																			 this.menuItem16,
																			 this.Delete_MenuItem,
																			 this.menuItem_Clone,
																			 this.menuItem36,
																			 this.menuItem37,
																			 this.menuItem12,
																			 this.menuItem24,
																			 this.menu_AddItemsFromMap,
																			 this.menuItem7,
																			 this.menuItem22,
																			 this.menuItem_Edit_CustomLibraries,
																			 this.menuItem21,
																			 this.menuItem_SortByName,
																			 this.menuItem20,
																			 this.menuItem_Edit_Elements,
																			 this.menuItem_Edit_Libraries});
            this.menu_Edit.Text = "Правка";
            this.actions.SetAction (this.menuItem14, this.action_Edit_Cut);
            this.menuItem14.Index = 0;
            this.menuItem14.Text = "Вырезать";
            this.actions.SetAction (this.menuItem15, this.action_Edit_Copy);
            this.menuItem15.Index = 1;
            this.menuItem15.Text = "Копировать";
            this.actions.SetAction (this.menuItem16, this.action_Edit_Paste);
            this.menuItem16.Index = 2;
            this.menuItem16.Text = "Вставить";
            this.actions.SetAction (this.Delete_MenuItem, this.action_Edit_Delete);
            this.Delete_MenuItem.Index = 3;
            this.Delete_MenuItem.Text = "Удалить";
            this.actions.SetAction (this.menuItem_Clone, this.action_Edit_Clone);
            this.menuItem_Clone.Index = 4;
            this.menuItem_Clone.Text = "Дублировать";
            this.actions.SetAction (this.menuItem36, this.action_Edit_MoveUp);
            this.menuItem36.Index = 5;
            this.menuItem36.Text = "Переместить вверх";
            this.actions.SetAction (this.menuItem37, this.action_Edit_MoveDown);
            this.menuItem37.Index = 6;
            this.menuItem37.Text = "Переместить вниз";
            this.actions.SetAction (this.menuItem12, this.action_IncrementProperties);
            this.menuItem12.Index = 7;
            this.menuItem12.Text = "Изменить значения свойств выделенных элементов";
            this.menuItem24.Index = 8;
            this.menuItem24.Text = "-";
            this.actions.SetAction (this.menu_AddItemsFromMap, this.action_AddItemsFromMap);
            this.menu_AddItemsFromMap.Index = 9;
            this.menu_AddItemsFromMap.Text = "Добавить переменные из карты";
            this.actions.SetAction (this.menuItem7, this.action_Edit_StoreLibrary);
            this.menuItem7.Index = 10;
            this.menuItem7.Text = "Сохранить в библиотеку";
            this.actions.SetAction (this.menuItem22, this.action_Edit_LoadLibrary);
            this.menuItem22.Index = 11;
            this.menuItem22.Text = "Вставить из библиотеки";
            this.menuItem_Edit_CustomLibraries.Index = 12;
            this.menuItem_Edit_CustomLibraries.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																				 this.menuItem_Edit_LibrariesFirstSplitter});
            this.menuItem_Edit_CustomLibraries.Text = "Доступные библиотеки";
            this.menuItem_Edit_CustomLibraries.Popup += new System.EventHandler (this.menuItem_Edit_CustomLibraries_Popup);
            this.menuItem_Edit_LibrariesFirstSplitter.Enabled = false;
            this.menuItem_Edit_LibrariesFirstSplitter.Index = 0;
            this.menuItem_Edit_LibrariesFirstSplitter.Text = "-";
            this.menuItem21.Index = 13;
            this.menuItem21.Text = "-";
            this.actions.SetAction (this.menuItem_SortByName, this.action_Edit_SortByName);
            this.menuItem_SortByName.Index = 14;
            this.menuItem_SortByName.Text = "Сортировать";
            this.actions.SetAction (this.menuItem20, this.action_Edit_SortByReverseName);
            this.menuItem20.Index = 15;
            this.menuItem20.Text = "Сортировать  (обр.)";
            this.menuItem_Edit_Elements.Index = 16;
            this.menuItem_Edit_Elements.Text = "-";
            this.menuItem_Edit_Libraries.Index = 17;
            this.menuItem_Edit_Libraries.Text = "-";
            this.menuItem23.Index = 2;
            this.menuItem23.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem31,
																			 this.menuItem32,
																			 this.menuItem30,
																			 this.ToRuntime_MenuItem,
																			 this.ToDesign_MenuItem});
            this.menuItem23.Text = "Режим";
            this.actions.SetAction (this.menuItem31, this.action_ElementStart);
            this.menuItem31.Index = 0;
            this.menuItem31.Text = "Опрос элемента";
            this.actions.SetAction (this.menuItem32, this.action_ElementStop);
            this.menuItem32.Index = 1;
            this.menuItem32.Text = "Останов элемента";
            this.menuItem30.Index = 2;
            this.menuItem30.Text = "-";
            this.actions.SetAction (this.ToRuntime_MenuItem, this.action_Mode_ToRuntime);
            this.ToRuntime_MenuItem.Index = 3;
            this.ToRuntime_MenuItem.Text = "Опрос";
            this.actions.SetAction (this.ToDesign_MenuItem, this.action_Mode_ToDesign);
            this.ToDesign_MenuItem.Index = 4;
            this.ToDesign_MenuItem.Text = "Останов";
            this.menuItem_Tools.Index = 3;
            this.menuItem_Tools.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem_Tools_ShowConfig});
            this.menuItem_Tools.Text = "Настройки";
            this.actions.SetAction (this.menuItem_Tools_ShowConfig, this.action_Tools_ShowConfig);
            this.menuItem_Tools_ShowConfig.Index = 0;
            this.menuItem_Tools_ShowConfig.Text = "Показать настройки программы";
            this.menuItem27.Index = 4;
            this.menuItem27.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem_ServerInfo,
																			 this.menuItem26,
																			 this.menuItem_DumpState,
																			 this.menuItem28,
																			 this.menu_ShowTraceForm,
																			 this.menuItem_OpenTimerMonitoring,
																			 this.menuItem8});
            this.menuItem27.Text = "Утилиты";
            this.menuItem_ServerInfo.Index = 0;
            this.menuItem_ServerInfo.Text = "Информация о сервере";
            this.menuItem_ServerInfo.Click += new System.EventHandler (this.menuItem_ServerInfo_Click);
            this.menuItem26.Index = 1;
            this.menuItem26.Text = "-";
            this.menuItem_DumpState.Index = 2;
            this.menuItem_DumpState.Text = "Сохранить состояние сервера";
            this.menuItem_DumpState.Click += new System.EventHandler (this.menuItem_DumpState_Click);
            this.menuItem28.Index = 3;
            this.menuItem28.Text = "-";
            this.menu_ShowTraceForm.Index = 4;
            this.menu_ShowTraceForm.Text = "Открыть окно трассировки";
            this.menu_ShowTraceForm.Click += new System.EventHandler (this.menu_ShowTraceForm_Click);
            this.actions.SetAction (this.menuItem_OpenTimerMonitoring, this.action_Tools_ShowTimerMonitoring);
            this.menuItem_OpenTimerMonitoring.Index = 5;
            this.menuItem_OpenTimerMonitoring.Text = "Открыть окно мониторинга времени";
            this.menuItem8.Index = 6;
            this.menuItem8.Text = "Открыть окно мониторинга потоков";
            this.menuItem8.Click += new System.EventHandler (this.menuItem8_Click);
            this.menuItem_Windows.Index = 5;
            this.menuItem_Windows.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.menuItem39,
																			 this.menuItem41,
																			 this.menuItem38,
																			 this.menuItem40,
																			 this.menuItem29,
																			 this.menuItem43,
																			 this.menuItem42,
																			 this.menuItem_LockLayout});
            this.menuItem_Windows.Text = "Окна";
            this.menuItem_Windows.Popup += new System.EventHandler (this.menuItem_Windows_Popup);
            this.actions.SetAction (this.menuItem39, this.action_Windows_ShowTree);
            this.menuItem39.Index = 0;
            this.menuItem39.Text = "Переменные";
            this.actions.SetAction (this.menuItem41, this.action_Windows_Properties);
            this.menuItem41.Index = 1;
            this.menuItem41.Text = "Свойства";
            this.actions.SetAction (this.menuItem38, this.action_Windows_ItemValues);
            this.menuItem38.Index = 2;
            this.menuItem38.Text = "Значения";
            this.actions.SetAction (this.menuItem40, this.action_Windows_Messages);
            this.menuItem40.Index = 3;
            this.menuItem40.Text = "Сообщения";
            this.actions.SetAction (this.menuItem29, this.action_Windows_Frames);
            this.menuItem29.Index = 4;
            this.menuItem29.Text = "Отладочная информация";
            this.menuItem43.Index = 5;
            this.menuItem43.Text = "-";
            this.actions.SetAction (this.menuItem42, this.action_Windows_DefaultLayout);
            this.menuItem42.Index = 6;
            this.menuItem42.Text = "Расположить по умолчанию";
            this.actions.SetAction (this.menuItem_LockLayout, this.action_Windows_LockLayout);
            this.menuItem_LockLayout.Index = 7;
            this.menuItem_LockLayout.Text = "Зафиксировать";
            this.menuItem5.Index = 6;
            this.menuItem5.MenuItems.AddRange (new System.Windows.Forms.MenuItem[] {
																			 this.Help_MenuItem,
																			 this.menuItem25,
																			 this.About_MenuItem,
																			 this.menuItem13});
            this.menuItem5.Text = "Помощь";
            this.actions.SetAction (this.Help_MenuItem, this.action_Help_Help);
            this.Help_MenuItem.Index = 0;
            this.Help_MenuItem.Text = "Справка";
            this.menuItem25.Index = 1;
            this.menuItem25.Text = "-";
            this.actions.SetAction (this.About_MenuItem, this.action_Help_About);
            this.About_MenuItem.Index = 2;
            this.About_MenuItem.Text = "Об OPC-инструментарии";
            this.actions.SetAction (this.menuItem13, this.action_help_aboutDriver);
            this.menuItem13.Index = 3;
            this.menuItem13.Text = "О программе";
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange (new System.Windows.Forms.ToolBarButton[] {
																			  this.toolBarButton_New,
																			  this.Load_Button,
																			  this.Save_Button,
																			  this.separator1_ToolButton,
																			  this.toolBarButton_Cut,
																			  this.toolBarButton_Copy,
																			  this.toolBarButton_Paste,
																			  this.toolBarButton_Delete,
																			  this.toolBarButton4,
																			  this.toolBarButton_Edit_MoveUp,
																			  this.toolBarButton_Edit_MoveDown,
																			  this.toolBarButton5,
																			  this.toolBarButton_SortByName,
																			  this.toolBarButton_SortByReverseName,
																			  this.toolBarButton1,
																			  this.AddHost_ToolButton,
																			  this.toolBarButton_AddGroup,
																			  this.AddItem_ToolButton,
																			  this.toolBarButton_Add_Items,
																			  this.toolBarButton_AddItemsFromMap,
																			  this.toolBarButton_LoadLibrary,
																			  this.toolBarButton_StoreLibrary,
																			  this.separator2_ToolButton,
																			  this.toolBarButton_ToRuntime,
																			  this.toolBarButton_ToDesign,
																			  this.toolBarButton2,
																			  this.toolBarButton3,
																			  this.toolBarButton_Help_Help});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.Toolbar_ImageList;
            this.toolBar1.Location = new System.Drawing.Point (0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size (736, 28);
            this.toolBar1.TabIndex = 0;
            this.actions.SetAction (this.toolBarButton_New, this.action_File_New);
            this.toolBarButton_New.ImageIndex = 0;
            this.toolBarButton_New.Name = "toolBarButton_New";
            this.toolBarButton_New.ToolTipText = "Создать новую конфигурацию";
            this.actions.SetAction (this.Load_Button, this.action_File_Open);
            this.Load_Button.ImageIndex = 1;
            this.Load_Button.Name = "Load_Button";
            this.Load_Button.ToolTipText = "Открыть конфигурацию";
            this.actions.SetAction (this.Save_Button, this.action_File_Save);
            this.Save_Button.ImageIndex = 2;
            this.Save_Button.Name = "Save_Button";
            this.Save_Button.ToolTipText = "Сохранить конфигурацию";
            this.separator1_ToolButton.Name = "separator1_ToolButton";
            this.separator1_ToolButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.actions.SetAction (this.toolBarButton_Cut, this.action_Edit_Cut);
            this.toolBarButton_Cut.ImageIndex = 3;
            this.toolBarButton_Cut.Name = "toolBarButton_Cut";
            this.toolBarButton_Cut.ToolTipText = "Вырезать";
            this.actions.SetAction (this.toolBarButton_Copy, this.action_Edit_Copy);
            this.toolBarButton_Copy.ImageIndex = 4;
            this.toolBarButton_Copy.Name = "toolBarButton_Copy";
            this.toolBarButton_Copy.ToolTipText = "Копировать";
            this.actions.SetAction (this.toolBarButton_Paste, this.action_Edit_Paste);
            this.toolBarButton_Paste.ImageIndex = 5;
            this.toolBarButton_Paste.Name = "toolBarButton_Paste";
            this.toolBarButton_Paste.ToolTipText = "Вставить";
            this.actions.SetAction (this.toolBarButton_Delete, this.action_Edit_Delete);
            this.toolBarButton_Delete.ImageIndex = 6;
            this.toolBarButton_Delete.Name = "toolBarButton_Delete";
            this.toolBarButton_Delete.ToolTipText = "Удалить";
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.actions.SetAction (this.toolBarButton_Edit_MoveUp, this.action_Edit_MoveUp);
            this.toolBarButton_Edit_MoveUp.ImageIndex = 21;
            this.toolBarButton_Edit_MoveUp.Name = "toolBarButton_Edit_MoveUp";
            this.toolBarButton_Edit_MoveUp.ToolTipText = "Переместить выделенные элементы вверх";
            this.actions.SetAction (this.toolBarButton_Edit_MoveDown, this.action_Edit_MoveDown);
            this.toolBarButton_Edit_MoveDown.ImageIndex = 22;
            this.toolBarButton_Edit_MoveDown.Name = "toolBarButton_Edit_MoveDown";
            this.toolBarButton_Edit_MoveDown.ToolTipText = "Переместить выделенные элементы вниз";
            this.toolBarButton5.Name = "toolBarButton5";
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.actions.SetAction (this.toolBarButton_SortByName, this.action_Edit_SortByName);
            this.toolBarButton_SortByName.ImageIndex = 17;
            this.toolBarButton_SortByName.Name = "toolBarButton_SortByName";
            this.toolBarButton_SortByName.ToolTipText = "Сортировать вложенные элементы по имени";
            this.actions.SetAction (this.toolBarButton_SortByReverseName, this.action_Edit_SortByReverseName);
            this.toolBarButton_SortByReverseName.ImageIndex = 18;
            this.toolBarButton_SortByReverseName.Name = "toolBarButton_SortByReverseName";
            this.toolBarButton_SortByReverseName.ToolTipText = "Сортировать вложенные элементы по имени в обратном порядке";
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.AddHost_ToolButton.ImageIndex = 7;
            this.AddHost_ToolButton.Name = "AddHost_ToolButton";
            this.AddHost_ToolButton.Visible = false;
            this.toolBarButton_AddGroup.ImageIndex = 16;
            this.toolBarButton_AddGroup.Name = "toolBarButton_AddGroup";
            this.toolBarButton_AddGroup.Visible = false;
            this.AddItem_ToolButton.ImageIndex = 8;
            this.AddItem_ToolButton.Name = "AddItem_ToolButton";
            this.AddItem_ToolButton.Visible = false;
            this.toolBarButton_Add_Items.ImageIndex = 9;
            this.toolBarButton_Add_Items.Name = "toolBarButton_Add_Items";
            this.toolBarButton_Add_Items.Visible = false;
            this.actions.SetAction (this.toolBarButton_AddItemsFromMap, this.action_AddItemsFromMap);
            this.toolBarButton_AddItemsFromMap.ImageIndex = 10;
            this.toolBarButton_AddItemsFromMap.Name = "toolBarButton_AddItemsFromMap";
            this.toolBarButton_AddItemsFromMap.ToolTipText = "Добавить переменные из карты";
            this.actions.SetAction (this.toolBarButton_LoadLibrary, this.action_Edit_LoadLibrary);
            this.toolBarButton_LoadLibrary.ImageIndex = 20;
            this.toolBarButton_LoadLibrary.Name = "toolBarButton_LoadLibrary";
            this.toolBarButton_LoadLibrary.ToolTipText = "Вставить элемент из библиотеки";
            this.actions.SetAction (this.toolBarButton_StoreLibrary, this.action_Edit_StoreLibrary);
            this.toolBarButton_StoreLibrary.ImageIndex = 19;
            this.toolBarButton_StoreLibrary.Name = "toolBarButton_StoreLibrary";
            this.toolBarButton_StoreLibrary.ToolTipText = "Сохранить выделенный элемент в библиотеку";
            this.separator2_ToolButton.Name = "separator2_ToolButton";
            this.separator2_ToolButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.actions.SetAction (this.toolBarButton_ToRuntime, this.action_Mode_ToRuntime);
            this.toolBarButton_ToRuntime.ImageIndex = 12;
            this.toolBarButton_ToRuntime.Name = "toolBarButton_ToRuntime";
            this.toolBarButton_ToRuntime.ToolTipText = "Начать опрос устройства";
            this.actions.SetAction (this.toolBarButton_ToDesign, this.action_Mode_ToDesign);
            this.toolBarButton_ToDesign.ImageIndex = 13;
            this.toolBarButton_ToDesign.Name = "toolBarButton_ToDesign";
            this.toolBarButton_ToDesign.ToolTipText = "Остановить опрос устройства";
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.toolBarButton3.Visible = false;
            this.actions.SetAction (this.toolBarButton_Help_Help, this.action_Help_Help);
            this.toolBarButton_Help_Help.ImageIndex = 15;
            this.toolBarButton_Help_Help.Name = "toolBarButton_Help_Help";
            this.toolBarButton_Help_Help.ToolTipText = "Справка";
            this.Toolbar_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("Toolbar_ImageList.ImageStream")));
            this.Toolbar_ImageList.TransparentColor = System.Drawing.Color.Lime;
            this.Toolbar_ImageList.Images.SetKeyName (0, "");
            this.Toolbar_ImageList.Images.SetKeyName (1, "");
            this.Toolbar_ImageList.Images.SetKeyName (2, "");
            this.Toolbar_ImageList.Images.SetKeyName (3, "");
            this.Toolbar_ImageList.Images.SetKeyName (4, "");
            this.Toolbar_ImageList.Images.SetKeyName (5, "");
            this.Toolbar_ImageList.Images.SetKeyName (6, "");
            this.Toolbar_ImageList.Images.SetKeyName (7, "");
            this.Toolbar_ImageList.Images.SetKeyName (8, "");
            this.Toolbar_ImageList.Images.SetKeyName (9, "");
            this.Toolbar_ImageList.Images.SetKeyName (10, "");
            this.Toolbar_ImageList.Images.SetKeyName (11, "");
            this.Toolbar_ImageList.Images.SetKeyName (12, "");
            this.Toolbar_ImageList.Images.SetKeyName (13, "");
            this.Toolbar_ImageList.Images.SetKeyName (14, "");
            this.Toolbar_ImageList.Images.SetKeyName (15, "");
            this.Toolbar_ImageList.Images.SetKeyName (16, "");
            this.Toolbar_ImageList.Images.SetKeyName (17, "");
            this.Toolbar_ImageList.Images.SetKeyName (18, "");
            this.Toolbar_ImageList.Images.SetKeyName (19, "");
            this.Toolbar_ImageList.Images.SetKeyName (20, "");
            this.Toolbar_ImageList.Images.SetKeyName (21, "");
            this.Toolbar_ImageList.Images.SetKeyName (22, "");
            this.actions.Actions.Add (this.action_File_New);
            this.actions.Actions.Add (this.action_File_Open);
            this.actions.Actions.Add (this.action_File_Save);
            this.actions.Actions.Add (this.action_File_SaveAs);
            this.actions.Actions.Add (this.action_File_SetDefault);
            this.actions.Actions.Add (this.action_File_Exit);
            this.actions.Actions.Add (this.action_Edit_Cut);
            this.actions.Actions.Add (this.action_Edit_Copy);
            this.actions.Actions.Add (this.action_Edit_Paste);
            this.actions.Actions.Add (this.action_Edit_Delete);
            this.actions.Actions.Add (this.action_AddItemsFromMap);
            this.actions.Actions.Add (this.action_Edit_Properties);
            this.actions.Actions.Add (this.action_Mode_ToRuntime);
            this.actions.Actions.Add (this.action_Mode_ToDesign);
            this.actions.Actions.Add (this.action_Refresh);
            this.actions.Actions.Add (this.action_Help_Help);
            this.actions.Actions.Add (this.action_Help_About);
            this.actions.Actions.Add (this.action_Tools_ShowConfig);
            this.actions.Actions.Add (this.action_help_aboutDriver);
            this.actions.Actions.Add (this.action_File_Export);
            this.actions.Actions.Add (this.action_File_Import);
            this.actions.Actions.Add (this.action_Edit_SortByName);
            this.actions.Actions.Add (this.action_Edit_Clone);
            this.actions.Actions.Add (this.action_Edit_SortByReverseName);
            this.actions.Actions.Add (this.action_Edit_StoreLibrary);
            this.actions.Actions.Add (this.action_Edit_LoadLibrary);
            this.actions.Actions.Add (this.action_Tools_ShowTimerMonitoring);
            this.actions.Actions.Add (this.action_ElementStart);
            this.actions.Actions.Add (this.action_ElementStop);
            this.actions.Actions.Add (this.action_IncrementProperties);
            this.actions.Actions.Add (this.action_Edit_MoveUp);
            this.actions.Actions.Add (this.action_Edit_MoveDown);
            this.actions.Actions.Add (this.action_Windows_ShowTree);
            this.actions.Actions.Add (this.action_Windows_Messages);
            this.actions.Actions.Add (this.action_Windows_Properties);
            this.actions.Actions.Add (this.action_Windows_ItemValues);
            this.actions.Actions.Add (this.action_Windows_Frames);
            this.actions.Actions.Add (this.action_Windows_DefaultLayout);
            this.actions.Actions.Add (this.action_Windows_LockLayout);
            this.action_Edit_Cut.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Cut.ImageIndex = 3;
            this.action_Edit_Cut.Text = "Вырезать";
            this.action_Edit_Cut.ToolTipText = "Вырезать";
            this.action_Edit_Cut.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Cut_Execute);
            this.action_Edit_Cut.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_Cut_Update);
            this.action_Edit_Copy.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Copy.ImageIndex = 4;
            this.action_Edit_Copy.Text = "Копировать";
            this.action_Edit_Copy.ToolTipText = "Копировать";
            this.action_Edit_Copy.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Copy_Execute);
            this.action_Edit_Copy.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_Copy_Update);
            this.action_Edit_Paste.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Paste.ImageIndex = 5;
            this.action_Edit_Paste.Text = "Вставить";
            this.action_Edit_Paste.ToolTipText = "Вставить";
            this.action_Edit_Paste.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Paste_Execute);
            this.action_Edit_Paste.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_Paste_Update);
            this.action_Edit_Delete.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Delete.ImageIndex = 6;
            this.action_Edit_Delete.Text = "Удалить";
            this.action_Edit_Delete.ToolTipText = "Удалить";
            this.action_Edit_Delete.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Delete_Execute);
            this.action_Edit_Delete.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_Delete_Update);
            this.action_Edit_Clone.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Clone.Text = "Дублировать";
            this.action_Edit_Clone.ToolTipText = "Дублировать";
            this.action_Edit_Clone.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Clone_Execute);
            this.action_Edit_Clone.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_Clone_Update);
            this.action_AddItemsFromMap.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_AddItemsFromMap.ImageIndex = 10;
            this.action_AddItemsFromMap.Text = "Добавить переменные из карты";
            this.action_AddItemsFromMap.ToolTipText = "Добавить переменные из карты";
            this.action_AddItemsFromMap.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_AddItemsFromMap_Execute);
            this.action_AddItemsFromMap.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_AddItemsFromMap_Update);
            this.action_ElementStart.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_ElementStart.Text = "Опрос элемента";
            this.action_ElementStart.ToolTipText = "Перевести текущий элемент в режим опроса";
            this.action_ElementStart.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_ElementStart_Execute);
            this.action_ElementStart.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_ElementStart_Update);
            this.action_ElementStop.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_ElementStop.Text = "Останов элемента";
            this.action_ElementStop.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_ElementStop_Execute);
            this.action_ElementStop.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_ElementStop_Update);
            this.action_File_New.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_New.ImageIndex = 0;
            this.action_File_New.Shortcut.Control = true;
            this.action_File_New.Shortcut.Key = "N";
            this.action_File_New.Text = "Создать";
            this.action_File_New.ToolTipText = "Создать новую конфигурацию";
            this.action_File_New.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_New_Execute);
            this.action_File_New.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_File_New_Update);
            this.action_File_Open.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_Open.ImageIndex = 1;
            this.action_File_Open.Shortcut.Control = true;
            this.action_File_Open.Shortcut.Key = "O";
            this.action_File_Open.Text = "Открыть";
            this.action_File_Open.ToolTipText = "Открыть конфигурацию";
            this.action_File_Open.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_Open_Execute);
            this.action_File_Open.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_File_Open_Update);
            this.action_File_Save.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_Save.ImageIndex = 2;
            this.action_File_Save.Shortcut.Control = true;
            this.action_File_Save.Shortcut.Key = "S";
            this.action_File_Save.Text = "Сохранить";
            this.action_File_Save.ToolTipText = "Сохранить конфигурацию";
            this.action_File_Save.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_Save_Execute);
            this.action_File_SaveAs.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_SaveAs.Text = "Сохранить как...";
            this.action_File_SaveAs.ToolTipText = "Сохранить конфигурацию под другим именем";
            this.action_File_SaveAs.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_SaveAs_Execute);
            this.action_File_SaveAs.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_File_SaveAs_Update);
            this.action_File_Export.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_Export.Text = "Экспорт";
            this.action_File_Export.ToolTipText = "Экспорт конфигурации";
            this.action_File_Export.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_Export_Execute);
            this.action_File_Export.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_File_Export_Update);
            this.action_File_Import.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_Import.Text = "Импорт";
            this.action_File_Import.ToolTipText = "Импорт конфигурации";
            this.action_File_Import.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_Import_Execute);
            this.action_File_Import.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_File_Import_Update);
            this.action_File_SetDefault.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_SetDefault.Text = "Установить по умолчанию";
            this.action_File_SetDefault.ToolTipText = "Установить конфигурацию загружаемой по умолчанию";
            this.action_File_SetDefault.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_SetDefault_Execute);
            this.action_File_Exit.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_File_Exit.Text = "Выход";
            this.action_File_Exit.ToolTipText = "Закрыть программу";
            this.action_File_Exit.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_File_Exit_Execute);
            this.action_Edit_MoveUp.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_MoveUp.ImageIndex = 21;
            this.action_Edit_MoveUp.Text = "Переместить вверх";
            this.action_Edit_MoveUp.ToolTipText = "Переместить выделенные элементы вверх";
            this.action_Edit_MoveUp.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_MoveUp_Execute);
            this.action_Edit_MoveUp.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_MoveUp_Update);
            this.action_Edit_MoveDown.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_MoveDown.ImageIndex = 22;
            this.action_Edit_MoveDown.Text = "Переместить вниз";
            this.action_Edit_MoveDown.ToolTipText = "Переместить выделенные элементы вниз";
            this.action_Edit_MoveDown.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_MoveDown_Execute);
            this.action_Edit_MoveDown.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_MoveDown_Update);
            this.action_IncrementProperties.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_IncrementProperties.Text = "Изменить значения свойств выделенных элементов";
            this.action_IncrementProperties.ToolTipText = "Изменить значения свойств выделенных элементов";
            this.action_IncrementProperties.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_IncrementProperties_Execute);
            this.action_IncrementProperties.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_IncrementProperties_Update);
            this.action_Edit_StoreLibrary.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_StoreLibrary.ImageIndex = 19;
            this.action_Edit_StoreLibrary.Text = "Сохранить в библиотеку";
            this.action_Edit_StoreLibrary.ToolTipText = "Сохранить выделенный элемент в библиотеку";
            this.action_Edit_StoreLibrary.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_StoreLibrary_Execute);
            this.action_Edit_StoreLibrary.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_StoreLibrary_Update);
            this.action_Edit_LoadLibrary.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_LoadLibrary.ImageIndex = 20;
            this.action_Edit_LoadLibrary.Text = "Вставить из библиотеки";
            this.action_Edit_LoadLibrary.ToolTipText = "Вставить элемент из библиотеки";
            this.action_Edit_LoadLibrary.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_LoadLibrary_Execute);
            this.action_Edit_LoadLibrary.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_LoadLibrary_Update);
            this.action_Edit_SortByName.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_SortByName.ImageIndex = 17;
            this.action_Edit_SortByName.Text = "Сортировать";
            this.action_Edit_SortByName.ToolTipText = "Сортировать вложенные элементы по имени";
            this.action_Edit_SortByName.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_SortByName_Execute);
            this.action_Edit_SortByName.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_SortByName_Update);
            this.action_Edit_SortByReverseName.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_SortByReverseName.ImageIndex = 18;
            this.action_Edit_SortByReverseName.Text = "Сортировать  (обр.)";
            this.action_Edit_SortByReverseName.ToolTipText = "Сортировать вложенные элементы по имени в обратном порядке";
            this.action_Edit_SortByReverseName.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_SortByReverseName_Execute);
            this.action_Edit_SortByReverseName.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Edit_SortByReverseName_Update);
            this.action_Mode_ToRuntime.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Mode_ToRuntime.ImageIndex = 12;
            this.action_Mode_ToRuntime.Text = "Опрос";
            this.action_Mode_ToRuntime.ToolTipText = "Начать опрос устройства";
            this.action_Mode_ToRuntime.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Mode_ToRuntime_Execute);
            this.action_Mode_ToRuntime.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Mode_ToRuntime_Update);
            this.action_Mode_ToDesign.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Mode_ToDesign.ImageIndex = 13;
            this.action_Mode_ToDesign.Text = "Останов";
            this.action_Mode_ToDesign.ToolTipText = "Остановить опрос устройства";
            this.action_Mode_ToDesign.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Mode_ToDesign_Execute);
            this.action_Mode_ToDesign.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_Mode_ToDesign_Update);
            this.action_Tools_ShowConfig.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Tools_ShowConfig.Text = "Показать настройки программы";
            this.action_Tools_ShowConfig.ToolTipText = "Показать настройки программы";
            this.action_Tools_ShowConfig.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Tools_ShowConfig_Execute);
            this.action_Tools_ShowTimerMonitoring.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Tools_ShowTimerMonitoring.Text = "Открыть окно мониторинга времени";
            this.action_Tools_ShowTimerMonitoring.ToolTipText = "Открыть окно мониторинга времени";
            this.action_Tools_ShowTimerMonitoring.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Tools_ShowTimerMonitoring_Execute);
            this.action_Windows_ShowTree.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_ShowTree.Text = "Переменные";
            this.action_Windows_ShowTree.ToolTipText = "Показать дерево переменных";
            this.action_Windows_ShowTree.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_ShowTree_Execute);
            this.action_Windows_Properties.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_Properties.Text = "Свойства";
            this.action_Windows_Properties.ToolTipText = "Показать свойства";
            this.action_Windows_Properties.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_Properties_Execute);
            this.action_Windows_ItemValues.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_ItemValues.Text = "Значения";
            this.action_Windows_ItemValues.ToolTipText = "Показать значения переменных выбранной ветки";
            this.action_Windows_ItemValues.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_ItemValues_Execute);
            this.action_Windows_Messages.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_Messages.Text = "Сообщения";
            this.action_Windows_Messages.ToolTipText = "Показать сообщения";
            this.action_Windows_Messages.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_Messages_Execute);
            this.action_Windows_Frames.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_Frames.Text = "Отладочная информация";
            this.action_Windows_Frames.ToolTipText = "Показать отладочную информацию";
            this.action_Windows_Frames.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_Frames_Execute);
            this.action_Windows_DefaultLayout.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_DefaultLayout.Text = "Расположить по умолчанию";
            this.action_Windows_DefaultLayout.ToolTipText = "Восстановить расположение по умолчанию";
            this.action_Windows_DefaultLayout.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_DefaultLayout_Execute);
            this.action_Windows_LockLayout.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Windows_LockLayout.Text = "Зафиксировать";
            this.action_Windows_LockLayout.ToolTipText = "Зафиксировать расположение окон";
            this.action_Windows_LockLayout.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Windows_LockLayout_Execute);
            this.action_Help_Help.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Help_Help.ImageIndex = 15;
            this.action_Help_Help.Text = "Справка";
            this.action_Help_Help.ToolTipText = "Справка";
            this.action_Help_Help.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Help_Help_Execute);
            this.action_Help_About.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Help_About.Text = "Об OPC-инструментарии";
            this.action_Help_About.ToolTipText = "Об OPC-инструментарии";
            this.action_Help_About.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Help_About_Execute);
            this.action_help_aboutDriver.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_help_aboutDriver.Text = "О программе";
            this.action_help_aboutDriver.ToolTipText = "Сведения О программе";
            this.action_help_aboutDriver.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_help_aboutDriver_Execute);
            this.action_help_aboutDriver.Update += new NineRays.Windows.Actions.ActionUpdateEventHandler (this.action_help_aboutDriver_Update);
            this.action_Edit_Properties.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Edit_Properties.Text = "Свойства";
            this.action_Edit_Properties.ToolTipText = "Свойства";
            this.action_Edit_Properties.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Edit_Properties_Execute);
            this.action_Refresh.AppearanceOptions = NineRays.Windows.Actions.ActionAppearanceOptions.Text;
            this.action_Refresh.ImageIndex = 14;
            this.action_Refresh.Text = "Обновить";
            this.action_Refresh.ToolTipText = "Обновить";
            this.action_Refresh.Execute += new NineRays.Windows.Actions.ActionExecuteEventHandler (this.action_Refresh_Execute);
            this.helpProvider.HelpNamespace = "";
            this.panel_dock.ActiveAutoHideContent = null;
            this.panel_dock.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.panel_dock.BackgroundImage = ((System.Drawing.Image)(resources.GetObject ("panel_dock.BackgroundImage")));
            this.panel_dock.Font = new System.Drawing.Font ("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.panel_dock.Location = new System.Drawing.Point (0, 32);
            this.panel_dock.Name = "panel_dock";
            this.panel_dock.Size = new System.Drawing.Size (736, 40);
            this.panel_dock.TabIndex = 6;
            this.comboLogger.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.comboLogger.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLogger.Location = new System.Drawing.Point (0, 76);
            this.comboLogger.Name = "comboLogger";
            this.comboLogger.Size = new System.Drawing.Size (736, 21);
            this.comboLogger.TabIndex = 5;
            this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
            this.ClientSize = new System.Drawing.Size (736, 97);
            this.Controls.Add (this.panel_dock);
            this.Controls.Add (this.comboLogger);
            this.Controls.Add (this.toolBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "MasterOpc сервер";
            this.Load += new System.EventHandler (this.Form1_Load);
            this.Closed += new System.EventHandler (this.MainForm_Closed);
            this.Move += new System.EventHandler (this.MainForm_Relocated);
            this.Resize += new System.EventHandler (this.MainForm_Relocated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler (this.Form1_KeyDown);
            this.action_Edit_Cut.EndInit ();
            this.action_Edit_Copy.EndInit ();
            this.action_Edit_Paste.EndInit ();
            this.action_Edit_Delete.EndInit ();
            this.action_Edit_Clone.EndInit ();
            this.action_AddItemsFromMap.EndInit ();
            this.action_ElementStart.EndInit ();
            this.action_ElementStop.EndInit ();
            this.action_File_New.EndInit ();
            this.action_File_Open.EndInit ();
            this.action_File_Save.EndInit ();
            this.action_File_SaveAs.EndInit ();
            this.action_File_Export.EndInit ();
            this.action_File_Import.EndInit ();
            this.action_File_SetDefault.EndInit ();
            this.action_File_Exit.EndInit ();
            this.action_Edit_MoveUp.EndInit ();
            this.action_Edit_MoveDown.EndInit ();
            this.action_IncrementProperties.EndInit ();
            this.action_Edit_StoreLibrary.EndInit ();
            this.action_Edit_LoadLibrary.EndInit ();
            this.action_Edit_SortByName.EndInit ();
            this.action_Edit_SortByReverseName.EndInit ();
            this.action_Mode_ToRuntime.EndInit ();
            this.action_Mode_ToDesign.EndInit ();
            this.action_Tools_ShowConfig.EndInit ();
            this.action_Tools_ShowTimerMonitoring.EndInit ();
            this.action_Windows_ShowTree.EndInit ();
            this.action_Windows_Properties.EndInit ();
            this.action_Windows_ItemValues.EndInit ();
            this.action_Windows_Messages.EndInit ();
            this.action_Windows_Frames.EndInit ();
            this.action_Windows_DefaultLayout.EndInit ();
            this.action_Windows_LockLayout.EndInit ();
            this.action_Help_Help.EndInit ();
            this.action_Help_About.EndInit ();
            this.action_help_aboutDriver.EndInit ();
            this.action_Edit_Properties.EndInit ();
            this.action_Refresh.EndInit ();
            this.ResumeLayout (false);
            this.PerformLayout ();
        }
	}
}
