/*
 * Drives a single tile in the monitored-groups panel and keeps its buttons, call indicator and
 * drawn name in step with the stored monitored-group row for its position and with engine
 * notifications. Engine events reach PerformAction. Its handlers first write the store and then
 * call HandleState, which picks one look-setting method and, when the TGS feature is on, ends with
 * TGSModeChanged to redraw the priority button from the store. Operator actions arrive through the
 * call, locate, close, camp-or-priority and info buttons and through drops, and most of them check
 * the stored session state and the TGS feature flag before they change anything. A priority pick
 * only sends an engine request through HandlePriority, and the tile shows the new priority once
 * the engine's reply comes back as a TGS add, update or delete action. The priority drop-down is
 * rebuilt on every open and disposed on every close, and the static AllowPriorityDrop flag is
 * shared by all tiles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ModuleLoader;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using DravaVel;
using System.Linq;
using Dispatcher.Exception;

namespace DispatcherUI
{
    /// <summary>
    /// One tile of the monitored-groups panel. Every database lookup is keyed by ControlIndex, the
    /// tile's position, so the tile shows whatever record the store holds for that position. It
    /// reacts to engine events through PerformAction and to the operator through its buttons and
    /// drag-and-drop.
    /// </summary>
    public class MonitorGroupControl : UserControl
    {
        /// <summary>
        /// Host interface used for logging, task-bar warnings, engine requests, the dispatcher's
        /// current call, the configured MaxPriority, and the TGS feature and mode flags that decide
        /// between camping and priorities.
        /// </summary>
        IUIInterface _uiInterface;
        /// <summary>
        /// Supplies the database interface behind every stored-row read and write at this position,
        /// the engine interface that gives the dispatcher ID for a dropped group, and the audit
        /// text and audit details used in audit entries.
        /// </summary>
        IModuleLoader _moduleLoader;
        /// <summary>
        /// The position key used for every lookup, insert, update and delete of this tile's
        /// monitored-group row.
        /// </summary>
        public int ControlIndex { get; private set; }
        /// <summary>
        /// Source of every image and localised string the tile shows. It must be assigned before
        /// LoadResource runs, because that method reads from it straight away.
        /// </summary>
        System.Resources.ResourceManager _resourceManager = null;

        /// <summary>
        /// Choices currently offered by the priority drop-down. PreparePriorityList replaces the
        /// whole list on each open, and the DropDownClosed handler maps the selected combo index
        /// back to an entry here through its Index value.
        /// </summary>
        List<PriorityListDetails> priorityList = new List<PriorityListDetails>();
        bool _isTGSFeatureEnabled;

        /// <summary>
        /// Holds the name that the name button's paint handler draws. The hover tooltip, the tile's
        /// accessible name and the name button's accessible name all read it through this getter.
        /// </summary>
        private string lblGroupName
        {
            set
            {
                // An empty name clears the control's accessible name as well as the stored name.
                if (!String.IsNullOrEmpty(value))
                {
                    // Only a non-empty name updates GroupNameToolTip. The else branch clears the
                    // accessible name and the stored name and leaves the tooltip text as it was.
                    GroupNameToolTip = value;
                    _groupName = value;
                }
                else
                {
                    AccessibleName = string.Empty;
                    _groupName = string.Empty;
                }
                // The name is drawn by the name button's paint handler from _groupName, so a
                // repaint is needed to show the change.
                btnGrpName.Refresh();
            }
            get
            {
                return _groupName;
            }
        }

        /// <summary>
        /// One ToolTip instance per hover target. Each hover handler shows the matching string
        /// property through its own instance for a fixed time.
        /// </summary>
        private ToolTip _campOrPriorityButtonToolTip = new ToolTip();
        private ToolTip _picBoxToolTip = new ToolTip();
        private ToolTip _callButtonToolTip = new ToolTip();
        private ToolTip _locateButtonToolTip = new ToolTip();
        private ToolTip _closeButtonToolTip = new ToolTip();
        private ToolTip _infoButtonToolTip = new ToolTip();
        private ToolTip _groupNameToolTip = new ToolTip();

        /// <summary>
        /// Texts shown by the hover handlers. LoadResource sets the first values, and the state and
        /// priority handlers change the camp-or-priority and indicator texts as the tile changes
        /// state.
        /// </summary>
        public string CloseButtonToolTip { get; set; }
        public string InfoButtonToolTip { get; set; }
        public string CallButtonToolTip { get; set; }
        public string LocateButtonToolTip { get; set; }
        public string CampOrPriorityButtonToolTip { get; set; }
        public string PictureBoxToolTip { get; set; }
        public string GroupNameToolTip { get; set; }
        /// <summary>
        /// This is shared by all tiles. When false, OpenPriorityList returns without showing
        /// anything.
        /// </summary>
        public static Boolean AllowPriorityDrop { get; set; }

        /// <summary>
        /// Font whose family panel2_Paint uses for the name. HandleGroupDeletedFromServer replaces
        /// it with a strikeout copy of the generic font.
        /// </summary>
        Font tFont;
        /// <summary>
        /// Button images loaded once by LoadResource and reused each time the state handlers reset
        /// the tile.
        /// </summary>
        Image m_ImgCall, m_ImgLocate;
        Image _imgPriorityPause;
        /// <summary>
        /// Indicator images as the state handlers use them: m_ImgLedOff for idle, m_ImgLed for an
        /// active session the dispatcher has not joined, and m_ImgLedOn for a joined or connected
        /// call.
        /// </summary>
        Image m_ImgLedOff, m_ImgLed, m_ImgLedOn;
        /// <summary>
        /// Image on the remove button, set once by SetupMonitoredGroupsUI.
        /// </summary>
        Image m_ImgDeleteMonitoredGroup;
        /// <summary>
        /// Camp button images for the camped, not camped and hold states.
        /// UpdateGroupMonitoredCampingImage and HandleGroupAdded choose among them.
        /// </summary>
        Image m_ImgCampHold, m_ImgCampOff, m_ImgCamped;
        private string _groupName;
        /// <summary>
        /// Images for the drop-down items. A new list is built on each open, in the same order as
        /// priorityList.
        /// </summary>
        private ImageList _imgList;
        /// <summary>
        /// Created by PopulateImageList on each open and disposed by the DropDownClosed handler, so
        /// it is only usable between an open and the following close.
        /// </summary>
        private DispatcherImgComboBox imgCmbxPriorityList;
        /// <summary>
        /// The priority last reported for this position: 0 is monitor only, 99 is none, and 1 to
        /// MaxPriority are numbered.
        /// </summary>
        private int _previousPriority;

        /// <summary>
        /// Raised from HandleCamping when this tile camps while the store holds a camp at another
        /// position. Handlers run before this position is written as camped.
        /// </summary>
        public event EventHandler CampStatusChange
        {
            add
            {
                // The loop starts from a snapshot of the current delegate and combines the new
                // handler into that snapshot.
                EventHandler handler = cp;
                EventHandler initialValue;

                // This compare-and-swap loop retries until no other thread replaced cp between the
                // read and the swap, so concurrent adds and removes are not lost.
                do
                {
                    initialValue = handler;
                    EventHandler newValue = (EventHandler)Delegate.Combine(initialValue, value);
                    // CompareExchange stores newValue only if cp still equals initialValue, and it
                    // returns what cp held. If another thread changed cp in between, the returned
                    // value differs and the loop retries from it.
                    handler = System.Threading.Interlocked.CompareExchange(ref cp, newValue, initialValue);
                } while (handler != initialValue);
            }
            // Removal uses the same compare-and-swap loop. Removing a handler that is not
            // subscribed leaves the invocation list unchanged, so the loop ends on its first pass.
            remove
            {
                EventHandler handler = cp;
                EventHandler initialValue;

                do
                {
                    initialValue = handler;
                    EventHandler newValue = (EventHandler)Delegate.Remove(initialValue, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref cp, newValue, initialValue);
                } while (handler != initialValue);
            }
        }

        /// <summary>
        /// This is the backing delegate for CampStatusChange. It is raised directly by
        /// HandleCamping.
        /// </summary>
        EventHandler cp;

        /// <summary>
        /// Builds the tile for one position. It leaves the tile in the empty look set by
        /// SetupMonitoredGroupsUI, and the stored row is read only later, when PerformAction
        /// receives LoadGroups.
        /// </summary>
        public MonitorGroupControl(MonitoredGroupControlInput input)
        {
            InitializeComponent();
            // Drop handling is attached in code. DragEnter must set an effect other than None for
            // DragDrop to be raised at all.
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MonitorGroupControl_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MonitorGroupControl_DragEnter);
            // GotFocus is attached in code. In TGS mode its handler resets the priority button's
            // accessible name to the plain current-priority text.
            this.btnCampAndPriority.GotFocus += new System.EventHandler(this.btnCampAndPriority_GotFocus);
            // Without AllowDrop the DragEnter and DragDrop handlers attached above are never
            // raised.
            this.AllowDrop = true;
            // The interface, loader and resources must be assigned before LoadResource, which
            // reads images and strings and builds the initial button look.
            _uiInterface = input.UiInterface;
            // The loader must be set before LoadResource, since LoadResource reads the generic
            // font and TGS flags through _uiInterface and later handlers reach the store through
            // this loader.
            _moduleLoader = input.ModuleLoader;
            // ControlIndex is fixed at construction and has a private setter, so a tile never
            // changes position after it is built.
            this.ControlIndex = input.ControlIndex;
            _resourceManager = input.Resources;
            // The tile fills whatever cell or panel its parent gives it.
            this.Dock = DockStyle.Fill;
            this.Visible = true;
            // CreateGraphics needs the window handle, so the handle is created here, before the
            // rest of the setup.
            this.CreateGraphics();
            // Double buffering reduces flicker when state changes swap images and background
            // colours.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;

            LoadResource();
            // The empty tile stays out of tab navigation until a group is placed. HandleGroupAdded
            // and the drop path turn TabStop on.
            TabStop = false;
            // This is static, so constructing any tile re-enables the priority list on all tiles.
            AllowPriorityDrop = true;
        }

        /// <summary>
        /// Builds the choices for the priority drop-down in display order: 99 (none) first, then
        /// every free priority from 1 to MaxPriority, then 0 (monitor only). The value the tile
        /// already has is left out for 0 and 99. Example: current priority 3, MaxPriority 5, used
        /// {3,4} gives 99 (Index 0), 1 (1), 2 (2), 5 (3), 0 (4).
        /// </summary>
        private void PreparePriorityList()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // A fresh list on every call, so entries from an earlier open never linger.
            priorityList = new List<PriorityListDetails>();

            // Priorities held by any position come from the store, and only numbers missing from
            // that list are offered. That keeps one number from being picked for two positions
            // through this list.
            List<int> usedPriorities = _moduleLoader.GetDBInterface().GetUsedPriorities();

            int index = 0;

            if (_previousPriority != 99)
            {
                priorityList.Add(new PriorityListDetails
                                 {
                                     Index = index,
                                     Priority = 99,
                                     PriorityText = GetPriorityString(99),
                                     PriorityImage = GetPriorityImage(99),
                                     IsVisible = true
                                 });
                // Index is counted only for entries that are added, so it always equals the
                // entry's position in the list and the combo box.
                index++;
            }

            // The loop runs to the configured MaxPriority. With MaxPriority 0 it adds nothing, so
            // only the 99 and 0 entries can appear.
            for (int i = 1; i <= _uiInterface.ConfigParams.MaxPriority; i++)
            {
                if (!usedPriorities.Contains(i))
                {
                    priorityList.Add(new PriorityListDetails
                                     {
                                         Index =index,
                                         Priority = i,
                                         PriorityText = GetPriorityString(i),
                                         PriorityImage = GetPriorityImage(i),
                                         IsVisible = true
                                     });
                    index++;
                }
            }

            // Index is not advanced after this last entry because nothing follows it. For example,
            // with entries 99, 1 and 2 at indexes 0 to 2, monitor only gets index 3.
            if(_previousPriority != 0)
            {
                priorityList.Add(new PriorityListDetails
                                 {
                                     Index = index,
                                     Priority = 0,
                                     PriorityText = GetPriorityString(0),
                                     PriorityImage = GetPriorityImage(0),
                                     IsVisible = true
                                 });
            }

            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Builds a new drop-down for one open: it refreshes priorityList, adds one image per entry
        /// in list order, creates the combo box and attaches the handlers that commit a choice when
        /// it closes.
        /// </summary>
        private void PopulateImageList()
        {
            PreparePriorityList();
            _imgList = new ImageList();

            // Images are added in the same order as the items below, so an item's position matches
            // its image.
            foreach (var prioriy in priorityList)
            {
                _imgList.Images.Add(GetPriorityImage(prioriy.Priority));
            }

            // DropDownList makes the combo non-editable, so only the listed priorities can be
            // chosen.
            imgCmbxPriorityList = new DispatcherImgComboBox();
            imgCmbxPriorityList.DropDownStyle = ComboBoxStyle.DropDownList;
            imgCmbxPriorityList.SelectedIndexChanged += ImgCmbxPriorityList_SelectedIndexChanged;
            imgCmbxPriorityList.DropDownClosed += imgCmbxPriorityList_DropDownClosed;
            // The handler attached to KeyDown is the method named KeyUp. It runs on every key
            // press while the drop-down has focus and decides whether the close will commit.
            imgCmbxPriorityList.KeyDown += imgCmbxPriorityList_KeyUp;
            imgCmbxPriorityList.ImageList = _imgList;

            foreach (var prioriy in priorityList)
            {
                // Each item carries its PriorityListDetails, so the shown text and the Item point
                // at the same entry that the close handler looks up by index.
                ImageComboBox.ImageComboBoxItem imgCmbItem = new ImageComboBox.ImageComboBoxItem(prioriy);
                imgCmbItem.Text = prioriy.PriorityText;
                imgCmbItem.Item = prioriy;
                imgCmbxPriorityList.Items.Add(imgCmbItem);
                imgCmbxPriorityList.ValueMember = "Text";
            }
        }


        /// <summary>
        /// Sets only the commit flag that imgCmbxPriorityList_DropDownClosed reads. The flag
        /// follows the last key pressed, so Return followed by an arrow key ends up as no commit.
        /// </summary>
        private void imgCmbxPriorityList_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return commits a choice made from the keyboard. Arrow keys and Escape clear
                // the flag, so moving through the list and closing it leaves the priority
                // unchanged.
                if (e.KeyCode == Keys.Return)
                {
                    // Return marks the highlighted entry to be applied when the list closes.
                    shouldChangePriority = true;
                }
                else
                {
                    shouldChangePriority = false;
                }
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, "Can be ignored : " + es.ToString());
            }
        }

        /// <summary>
        /// Raised when the list opens and by Return, and lowered by any other key. The
        /// DropDownClosed handler reads it and then always lowers it in its finally block.
        /// </summary>
        private bool shouldChangePriority = false;
        /// <summary>
        /// Designer component container. Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Commits or discards the operator's choice when the list closes, then tears the drop-down
        /// down so the next open starts from a freshly built list.
        /// </summary>
        private void imgCmbxPriorityList_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                // With the flag lowered the choice is discarded. The finally block still runs on
                // this return, so the drop-down is disposed and focus moves back either way.
                if (!shouldChangePriority)
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER key not pressed");
                    return;
                }

                // SelectedIndex is a position in the combo's items, which matches an entry's Index
                // because both were built from priorityList in the same order.
                int priorityindex = imgCmbxPriorityList.SelectedIndex;

                // SelectedIndex is -1 when nothing is selected, which this range check filters
                // out.
                if (priorityindex >= 0 && priorityindex < priorityList.Count)
                {
                    // Index values are unique because they are assigned in sequence, so
                    // SingleOrDefault finds at most one match. A null result leaves the priority
                    // unchanged.
                    PriorityListDetails selectedPriority = priorityList.Where(q => q.Index == priorityindex).SingleOrDefault();
                    if (selectedPriority != null)
                    {
                        // The request runs from the tile's current priority to the chosen one.
                        // Example: a tile at 2 whose entry at index 1 is priority 1 calls
                        // HandlePriority(2, 1), which sends an Update.
                        HandlePriority(_previousPriority, selectedPriority.Priority);
                    }
                }

                // Focus returns to the priority button after the combo box is disposed.
                tableLayoutPanelControl.Focus();

                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception es)
            {
                // An exception is only logged, and the finally block still disposes the drop-down
                // and resets the flag.
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, "Can be ignored : " + es.ToString());
            }
            finally
            {
                shouldChangePriority = false;
                // The combo box is disposed on every close. OpenPriorityList builds a new one each
                // time, with a priority list that reflects the priorities in use at that moment.
                imgCmbxPriorityList.Dispose();
                // Selecting the priority button after disposal keeps keyboard focus on this tile
                // instead of leaving it on a disposed control.
                btnCampAndPriority.Select();
            }
        }

        private void ImgCmbxPriorityList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Builds a new drop-down, adds it as a child of this tile, opens it over the priority
        /// button and gives it focus, so the operator can pick with the mouse or keyboard.
        /// </summary>
        private void OpenPriorityList()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            if (!AllowPriorityDrop)
            {
                return;
            }
            // PopulateImageList creates the combo box, so it must run before any property of
            // imgCmbxPriorityList is set below.
            PopulateImageList();
            imgCmbxPriorityList.Visible = true;
            // The combo is a child of the tile, so the point from GetComboBoxDisplayLocation is in
            // tile coordinates.
            this.Controls.Add(imgCmbxPriorityList);

            Point center = GetComboBoxDisplayLocation();

            imgCmbxPriorityList.Location = center;
            // DroppedDown is set after the control is added and placed, so the list opens at the
            // computed point.
            imgCmbxPriorityList.DroppedDown = true;
            imgCmbxPriorityList.Focus();

            // The flag is raised after the list is dropped down, so a mouse pick commits when the
            // list closes. A later non-Return key press clears it again in the KeyDown handler.
            shouldChangePriority = true;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Places the priority list at the centre of the priority button, in this control's
        /// coordinates. Example: Left 160, Width 45, Top 4, Height 35 gives Right 205, so X = 205 −
        /// 22 = 183 and Y = 4 + 17 = 21.
        /// </summary>
        private Point GetComboBoxDisplayLocation()
        {
            var center = new System.Drawing.Point(
                    btnCampAndPriority.Right -(btnCampAndPriority.Width/2), btnCampAndPriority.Top + (btnCampAndPriority.Height/2));

            int desktopHorizontalResolution, desktopVerticalResolution, comboboxRightMostPosition, comboboxBottomMostPosition;

            // Only the primary screen's working area is checked, whichever screen the tile is on.
            desktopHorizontalResolution = Screen.PrimaryScreen.WorkingArea.Width;
            desktopVerticalResolution = Screen.PrimaryScreen.WorkingArea.Height;

            // Both far edges are measured in screen coordinates and include a 10-pixel margin, so
            // the list is moved as soon as it comes within 10 pixels of the edge.
            comboboxRightMostPosition = this.PointToScreen(center).X + imgCmbxPriorityList.Width + 10;
            comboboxBottomMostPosition = this.PointToScreen(center).Y + imgCmbxPriorityList.Height + 10;

            // The list is shifted left when it would pass the right edge of the primary screen's
            // working area. Example: on a 1920-wide area, a list 100 wide at screen X 1850 reaches
            // 1960, so X moves left by 110.
            if (comboboxRightMostPosition > desktopHorizontalResolution)
            {
                center.X = center.X - (imgCmbxPriorityList.Width + 10);
            }

            // When the bottom edge would pass the working area's height, Y grows by the list
            // height plus 10. Example: a list 21 high whose centre point maps to screen Y 1070 on
            // a 1080-high area gives 1101, so Y grows by 31.
            if (comboboxBottomMostPosition > desktopVerticalResolution)
            {
                center.Y = center.Y + (imgCmbxPriorityList.Height + 10);
            }

            return center;
        }

        /// <summary>
        /// Sends the engine request for a priority change. Moving from 0 is an Add, moving to 0 is
        /// a Remove, and anything else is an Update. Examples: 0 to 2 is Add, 2 to 0 is Remove, 2
        /// to 5 is Update, and 2 to 99 is also Update with priority 99.
        /// </summary>
        private void HandlePriority(int previousPriority, int nextPriority)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // strAudit is filled by whichever branch sends a request and is written to the audit
            // log in that branch.
            string strAudit = String.Empty;

            // The tooltip is reset to the current priority before the early return, so choosing
            // the same value still restores the tooltip text.
            CampOrPriorityButtonToolTip = GetPriorityString(previousPriority);

            // _previousPriority is not changed here. It changes only when the engine's add, update
            // or delete notification reaches HandleTGScGroupAddAndUpdate.
            if (previousPriority == nextPriority)
            {
                return;
            }

            // A tile at 0 (monitor only) is not yet in the engine's scan list, so any change from
            // 0 is an Add.
            if (previousPriority == 0)
            {
                // The Add request carries only the position and the new priority. The engine's
                // reply returns through PerformAction as a TGS add action.
                _uiInterface.PostEngineNotification(Command.TGSaENGINEREQTGSAdd,
                    new CEngineLayerTGSMessage()
                    {
                        PositionIndex = ControlIndex,
                        Priority = nextPriority,
                    });
                strAudit = String.Format("Assigning priority {0} to group at position {1}", nextPriority, ControlIndex);
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, strAudit));

            }
            else if (nextPriority == 0)
            {
                // The Remove request carries the position and a fixed remove type, and no
                // priority. The reply comes back as a TGS delete, which forces priority 0.
                _uiInterface.PostEngineNotification(Command.TGSaENGINEREQTGSRemove,
                    new CEngineLayerTGSMessage()
                    {
                        PositionIndex = ControlIndex,
                        RemoveType = TGScRemoveType.NWXOTA,
                    });
                strAudit = String.Format("Removing priority {0} from group at position {1}", previousPriority, ControlIndex);
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, strAudit));
            }
            else
            {
                // An Update carries the new priority, which may be 99 (none).
                _uiInterface.PostEngineNotification(Command.TGSaENGINEREQTGSUpdate,
                    new CEngineLayerTGSMessage()
                    {
                        PositionIndex = ControlIndex,
                        Priority = nextPriority,
                    });
                strAudit = String.Format("Updating priority {0} to {1} for group at position {2}", previousPriority, nextPriority, ControlIndex);
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, strAudit));
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Warning, "Setting AllowPriorityDrop: false");
            // AllowPriorityDrop is static, so once a request is sent the priority list stays
            // closed on every tile until something sets it true again. In this class only the
            // constructor does that.
            AllowPriorityDrop = false;

            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        #region HandleCamping
        /// <summary>
        /// Toggles camping for this position when TGS is off. It asks the store which position, if
        /// any, is camped: with none, this position is camped; with this one, it is uncamped; with
        /// another, subscribers hear about it and this position is camped. Camping a group whose
        /// call is already running also starts a join of that call.
        /// </summary>
        private void HandleCamping()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // callingSessionID is read once and reused by the join checks in both camping branches
            // below.
            string callingSessionID = _uiInterface.GetCurrentCallInfo().SessionID;
            // Camping is refused while the dispatcher has a call of its own, identified by a
            // non-empty session ID.
            if (callingSessionID.CompareTo("") != 0)
            {
                _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("frmMonitoredGroupWariningCapmpingEndCall"), NotificationStatus.Warning);
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return;
            }

            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            // Fetch the campedIndex, if any
            if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref monitorGroup))
            {
                // A new object receives this position's own row.
                monitorGroup = new CDBMonitorGroupMessage();
                // If this position has no stored row, nothing is camped and the method ends with
                // only its exit log entry.
                if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
                {
                    // Proxy for the group being valid
                    if (!_moduleLoader.GetDBInterface().IsGroupActive(monitorGroup.CDEGroupID))
                    {
                        // A group that is no longer active cannot be camped, and its row is left
                        // unchanged.
                        _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("frmMonitoredGroupCantnotCampDeletedGroup"), NotificationStatus.Warning);
                        return;
                    }

                    monitorGroup.IsCamped = true;
                    // The row is written as camped before the image changes, so the store and the
                    // button show the same state.
                    _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup);

                    UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCamped);

                    // The audit message records the position and the new IsCamped value, here
                    // True.
                    _uiInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::",
                        this.ControlIndex, " Status::" + monitorGroup.IsCamped.ToString());

                    // A camped group cannot be removed. The close button stays disabled until the
                    // group is uncamped.
                    btnClose.Enabled = false;
                    btnClose.AccessibleDescription = string.Empty;
                    // callingSessionID is empty by this point, so any non-empty ActiveSessionID
                    // starts a join of the call already running on the group.
                    if (monitorGroup.ActiveSessionID.CompareTo("") != 0 && monitorGroup.ActiveSessionID.CompareTo(callingSessionID) != 0)
                    {
                        DravaVel.JoinGroupCallReqDetails joinGroupCallReqDetails = new DravaVel.JoinGroupCallReqDetails();
                        joinGroupCallReqDetails.ID = monitorGroup.CDEGroupID;
                        joinGroupCallReqDetails.SessionID = monitorGroup.ActiveSessionID;
                        joinGroupCallReqDetails.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(monitorGroup.CDEGroupID);
                        // The join uses the group's stored session ID and the member names from
                        // the store, and InitiateCall's result is not checked here.
                        CallStateManager.Instance.InitiateCall(joinGroupCallReqDetails);
                    }
                }
            }
            else if (this.ControlIndex == monitorGroup.PositionIndex)
            {
                // Same monitorGroup unchecked - Turn it off
                monitorGroup.IsCamped = false;
                // Only IsCamped changes. The rest of the row read by the camped lookup is written
                // back as it was.
                _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup);

                // The camp-off image replaces the camped image, while the close button depends on
                // the session check below.
                UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCampOff);

                _uiInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::",
                    this.ControlIndex, " Status::" + monitorGroup.IsCamped.ToString());

                // On uncamp, removal is allowed again only if no call is in progress
                // (IsSessionActive 1).
                if (monitorGroup.IsSessionActive == 1)
                {
                    btnClose.Enabled = true;
                    btnClose.AccessibleDescription = _resourceManager.GetString("txtMonitorRemoveGroup");
                }
            }
            else
            {
                // This position's own row is read here, because monitorGroup holds the row of the
                // other, camped position.
                CDBMonitorGroupMessage curMonitorGroup = new CDBMonitorGroupMessage();
                if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref curMonitorGroup))
                {
                    // Proxy for the group being valid
                    if (!_moduleLoader.GetDBInterface().IsGroupActive(curMonitorGroup.CDEGroupID))
                    {
                        // An inactive group cannot be camped, so the method returns before any
                        // subscriber is notified.
                        _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("frmMonitoredGroupCantnotCampDeletedGroup"), NotificationStatus.Warning);
                        return;
                    }
                    // Subscribers are notified before this position is written as camped. The
                    // event carries this tile as sender and null as its EventArgs.
                    cp(this, null);

                    // Only this position is written as camped here, and the other position's row
                    // is not written in this branch.
                    curMonitorGroup.IsCamped = true;
                    _moduleLoader.GetDBInterface().UpdateMonitoredList(ref curMonitorGroup);

                    UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCamped);
                    _uiInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", this.ControlIndex, " Status::" + curMonitorGroup.IsCamped.ToString());

                    btnClose.Enabled = false;
                    btnClose.AccessibleDescription = string.Empty;
                    // Same join rule as the first camping branch: any non-empty stored session ID
                    // starts a join.
                    if (curMonitorGroup.ActiveSessionID.CompareTo("") != 0 && curMonitorGroup.ActiveSessionID.CompareTo(callingSessionID) != 0)
                    {
                        DravaVel.JoinGroupCallReqDetails joinGroupCallReqDetails = new DravaVel.JoinGroupCallReqDetails();
                        joinGroupCallReqDetails.ID = curMonitorGroup.CDEGroupID;
                        joinGroupCallReqDetails.SessionID = curMonitorGroup.ActiveSessionID;
                        joinGroupCallReqDetails.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(curMonitorGroup.CDEGroupID);
                        CallStateManager.Instance.InitiateCall(joinGroupCallReqDetails);
                    }

                }
            }

            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        #endregion HandleCamping

        /// <summary>
        /// Adds the handler through the CampStatusChange accessor, so it goes through the same
        /// compare-and-swap loop as any other subscription.
        /// </summary>
        public void RegisterForEvents(EventHandler handler)
        {
            CampStatusChange += handler;
        }
        /// <summary>
        /// Exceptions from HandleLocate are logged and not shown to the operator.
        /// </summary>
        private void btnLocate_Click(object sender, EventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                HandleLocate();
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Locates the group at this position on the map after it passes the location check. With
        /// no stored row nothing happens and no exit entry is logged.
        /// </summary>
        private void HandleLocate()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                return;
            }
            // Only the group ID is needed from the row. The location check and the map request
            // both work from it.
            string sGroupID = monitorGroup.CDEGroupID;

            // The group must pass the location check before the map is asked to locate it.
            bool status = _uiInterface.ValidateContactsForLocation(null, new List<object>() { sGroupID }, null);
            if (!status)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return;
            }
            // The map takes a JSON array of group IDs, so one ID "G7" becomes ["G7"].
            string sGroupIDs = "[\"" + sGroupID + "\"]";
            _uiInterface.mapGroupLocate(sGroupIDs);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Starts or joins a call for the group at this position. Any exception from HandleCall is
        /// logged and swallowed, so the button keeps whatever state it had.
        /// </summary>
        private void btnCall_Click(object sender, EventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // The call button is re-enabled only when HandleCall reports 0.
                if (HandleCall() == 0)
                {
                    btnCall.Enabled = true;
                    btnCall.AccessibleDescription = _resourceManager.GetString("txtGenericCall");
                }
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Chooses the call to make from the stored row. If a call is in progress and the group has
        /// a session ID, it joins that call. If a call is in progress with an empty session ID, or
        /// there is no call, it makes a new group call whose source tells HandleOutgoingCall what
        /// to write. With no stored row it does nothing and returns 0.
        /// </summary>
        private int HandleCall()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            // iResult starts at 0 and becomes -1 only for an inactive group or a call that
            // InitiateCall rejects. The caller re-enables the call button on 0.
            int iResult = 0;

            string auditString = String.Empty;

            try
            {
                CDBMonitorGroupMessage monitoredGroup = new CDBMonitorGroupMessage();
                // A missing row skips every branch, so iResult stays 0 and the caller re-enables
                // the call button.
                if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitoredGroup))
                {
                    if (monitoredGroup.IsSessionActive == 0)
                    {
                        // Branch for a call in progress: the group is joined if it has a session
                        // ID, and otherwise a new call is made with the Speeddial source.
                        JoinGroupCallReqDetails sTemp;
                        // The group must still be active. If it is not, an error box is shown and
                        // -1 is returned before any audit entry is written.
                        if (!_moduleLoader.GetDBInterface().IsGroupActive(monitoredGroup.CDEGroupID))
                        {
                            MessageBox.Show(_resourceManager.GetString("txtLogsMsgBoxCaptionGroup") +
                                _resourceManager.GetString("txtLogsMsgBoxTextDoesNotExist"), _resourceManager.GetString("txtLogsMsgBoxCaptionCall"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return -1;
                        }
                        else if (monitoredGroup.ActiveSessionID.CompareTo("") != 0)
                        {
                            // A join leaves iResult at 0, because InitiateCall's result is not
                            // read on this path.
                            sTemp = new JoinGroupCallReqDetails();
                            sTemp.ID = monitoredGroup.CDEGroupID;
                            sTemp.SessionID = monitoredGroup.ActiveSessionID;
                            sTemp.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(monitoredGroup.CDEGroupID);
                            CallStateManager.Instance.InitiateCall(sTemp);

                            auditString = String.Format("Joining ongoing group call for group {0} at position {1}", monitoredGroup.GroupDisplayName, ControlIndex);
                            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, auditString));
                        }
                        else
                        {
                            GroupCallReqDetails reqDetails = new GroupCallReqDetails();
                            reqDetails.ID = monitoredGroup.CDEGroupID;
                            reqDetails.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(monitoredGroup.CDEGroupID);
                            // Speeddial is the source used when the row shows a call in progress
                            // but has an empty session ID, the state that HandleOutgoingCall
                            // writes for a list call.
                            reqDetails.SourceID = MakeCallSource.Speeddial;

                            // Any non-zero result from InitiateCall becomes -1, and the audit text
                            // records that status.
                            if(CallStateManager.Instance.InitiateCall(reqDetails) == 0)
                            {
                                iResult = 0;
                            }
                            else
                            {
                                iResult = -1;
                            }
                            auditString = String.Format("Making group call for group {0} at position {1}. Status: {2}", monitoredGroup.GroupDisplayName, ControlIndex, iResult.ToString());
                            LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, auditString));
                        }
                    }
                    else
                    {
                        // A row whose IsSessionActive is anything other than 0 takes this branch.
                        GroupCallReqDetails reqDetails = new GroupCallReqDetails();
                        reqDetails.ID = monitoredGroup.CDEGroupID;
                        reqDetails.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(monitoredGroup.CDEGroupID);
                        // With no call in progress a new call is made with the MonitoredGroupList
                        // source, which HandleOutgoingCall uses to set the session status.
                        reqDetails.SourceID = MakeCallSource.MonitoredGroupList;

                        if (CallStateManager.Instance.InitiateCall(reqDetails) == 0)
                        {
                            iResult = 0;
                        }
                        else
                        {
                            iResult = -1;
                        }

                        auditString = String.Format("Making group call for group {0} at position {1}. Status: {2}", monitoredGroup.GroupDisplayName, ControlIndex, iResult.ToString());
                        LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, auditString));
                    }
                    _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return iResult;
        }


        /// <summary>
        /// Handles both the toolstrip close item and btnClose, since InitializeComponent attaches
        /// this method to both. In TGS mode a group must first be set back to monitor only.
        /// </summary>
        private void toolStripButtonClose_Click(object sender, EventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // In TGS mode a group that still has a priority other than 0 cannot be removed. It
                // must first be set back to monitor only.
                if (_uiInterface.IsTGSFeatureEnabled && _previousPriority != 0)
                {
                    _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("txtTryingToRemoveTGScGroup"), NotificationStatus.Warning);
                    return;
                }
                // The toolstrip item's accessible description is cleared before the removal runs.
                toolStripButtonClose.AccessibleDescription = string.Empty;
                HandleMonitorGroupClose();
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Removes the group from this position, or only marks it while a call is running. The
        /// store's result decides whether the tile is cleared, and a marked row stays on screen
        /// until HandleEndCallAlert removes it.
        /// </summary>
        private void HandleMonitorGroupClose()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            String strAudit = String.Empty;
            try
            {
                CDBMonitorGroupMessage monitoredGroup = new CDBMonitorGroupMessage();
                // With no stored row the method returns at once, but the finally block still
                // writes its audit entry.
                if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitoredGroup))
                {
                    return;
                }

                if (monitoredGroup.IsSessionActive == 0)
                {
                    // While a call is in progress the row is only marked IsGroupDeleted = 1.
                    // HandleEndCallAlert removes it once the call ends.
                    monitoredGroup.IsGroupDeleted = 1;
                    // strAudit is filled only when the mark is stored. A failed update leaves it
                    // empty for the audit entry in finally.
                    if (0 == _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitoredGroup))
                    {
                        strAudit = string.Format("Group {0} at position {1} is marked for deletion.", monitoredGroup.GroupDisplayName, ControlIndex);
                    }
                }
                else
                {
                    // With no call in progress the position is removed at once, and the tile is
                    // cleared only if the delete reports 0.
                    if (_moduleLoader.GetDBInterface().DeleteFromMonitoredList(this.ControlIndex) == 0)
                    {
                        // GroupDeleted clears the name and disables every action but leaves the
                        // action strip visible, unlike the server-delete look.
                        HandleState(ControlState.GroupDeleted);
                        strAudit = string.Format("Group {0} at position {1} is deleted.", monitoredGroup.GroupDisplayName, ControlIndex);
                        _uiInterface.postAuditMessage("MONITORGROUP", "REMOVED FROM MONITOR GROUPS: " + monitoredGroup.GroupDisplayName + ", AT POSOTION:" + ControlIndex, 0, "");
                    }
                    else
                    {
                        strAudit = string.Format("Unable to remove rroup {0} at position {1}.", monitoredGroup.GroupDisplayName, ControlIndex);
                        MessageBox.Show(_resourceManager.GetString("frmMonitoredGroupUnableToDelete"),
                                "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // The TGS remove audit parameters are set after either branch, including after a
                // failed delete, and use the group's display name.
                string auditString = string.Format(_moduleLoader.GetAuditDetails()[AuditCommands.TGSaMONITORGROUPREMOVE].Message, monitoredGroup.GroupDisplayName);
                _uiInterface.SetAuditParameters(AuditCommands.TGSaMONITORGROUPREMOVE, auditString);
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
                // Exceptions here are shown to the operator in a dialog as well as logged, so they
                // do not reach the click handler's catch.
                ExceptionManager.Instance.Display(es.Message, es, FormDisplayType.CloseOnOK);
            }
            finally
            {
                // The finally block runs on the early return too, so an audit entry is written
                // even when strAudit is still empty.
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, strAudit));
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        #region MonitorGroupControl_DragEnter
        /// <summary>
        /// Any drag over the tile is accepted with the Copy effect. The payload type is only
        /// examined on drop.
        /// </summary>
        private void MonitorGroupControl_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
        #endregion MonitorGroupControl_DragEnter

        #region MonitorGroupControl_DragDrop
        /// <summary>
        /// Turns a drop on this tile into a group placement at this position. Any exception from
        /// the placement is logged, and the tile is left as it was at that point.
        /// </summary>
        private void MonitorGroupControl_DragDrop(object sender, DragEventArgs e)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // A drop whose payload is not a CMonitoredGroup passes null, and the resulting
                // error ends in the catch below.
                HandleGroupDropFromContacts((CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup)));
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }
        #endregion MonitorGroupControl_DragDrop

        /// <summary>
        /// Places a dragged group at this position after a chain of refusals: the group is already
        /// monitored (for nSourceForm 1), it is no longer active, the position has a call in
        /// progress, the dispatcher is already in a call with it, or the position holds a TGS
        /// priority. A free position gets an insert, and an occupied one is overwritten after
        /// confirmation with the new group, uncamped and at priority 0.
        /// </summary>
        private void HandleGroupDropFromContacts(CMonitoredGroup data)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // strAudit is filled on some refusal and replace paths.
            String strAudit = String.Empty;

            try
            {
                // A drag whose nSourceForm is 1 is refused if the group is already monitored at
                // any position, so a group is not placed twice.
                if (data.nSourceForm == 1 && _moduleLoader.GetDBInterface().IsGroupMonitored(data.strGroupID) > 0)
                {
                    MessageBox.Show(_resourceManager.GetString("frmMonitoredGroupReplaceFail"),
                        _resourceManager.GetString("frmMonitoredGroup"), MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                // The group may have been deleted while it was being dragged. In that case the
                // drop is only logged.
                if (!_moduleLoader.GetDBInterface().IsGroupActive(data.strGroupID))
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.Information, "Group deleted while dragging. GrpID: " + data.strGroupID);
                    return;
                }


                // A position with a call in progress (IsSessionActive 0) cannot be replaced by a
                // drop.
                CDBMonitorGroupMessage monitoredGroup = new CDBMonitorGroupMessage();
                // Fetch the position index, if any
                if ((0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitoredGroup))
                && (monitoredGroup.IsSessionActive == 0))
                {
                    strAudit = string.Format("Group {0} is in an active call at positon {1}", monitoredGroup.GroupDisplayName, monitoredGroup.PositionIndex);
                    MessageBox.Show(_resourceManager.GetString("frmMonitoredGroupActiveCantModify"),
                        _resourceManager.GetString("frmMonitoredGroup"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // GetCurrentCallInfo may return null here, and the check below allows for that
                // before comparing group IDs.
                CurrentCallInfo groupInfo = _uiInterface.GetCurrentCallInfo();
                // A group the dispatcher is already in a call with cannot be dropped here.
                if (groupInfo != null && data.strGroupID.CompareTo(groupInfo.GroupID) == 0)
                {
                    strAudit = string.Format("Group {0} is in an active call", monitoredGroup.GroupDisplayName);
                    _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("frmMonitoredGroupAlreadyActiveCantMonitor"), NotificationStatus.Warning);
                    return;
                }
                // In TGS mode a position whose current group has a priority other than 0 cannot be
                // overwritten.
                if (_uiInterface.IsTGSFeatureEnabled && monitoredGroup.Priority != 0)
                {
                    // This check uses the row already stored at this position, not the dragged
                    // group, so it guards the group being replaced.
                    strAudit = string.Format("Group {0} is part of active TGSc group with priority {1}", monitoredGroup.GroupDisplayName, monitoredGroup.Priority);
                    _uiInterface.ShowTaskBar(_resourceManager.GetString("frmMonitoredGroup"), _resourceManager.GetString("txtOverrideTGScGroup"), NotificationStatus.Warning);
                    return;
                }

                CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
                // The new row is built from the drag data and the engine's dispatcher ID, with
                // this tile's position as its key.
                monitorGroup.DispatcherID = _moduleLoader.GetEngineInterface().GetDispatcherID();
                monitorGroup.CDEGroupID = data.strGroupID;
                monitorGroup.GroupType = data.nGroupType;
                monitorGroup.GroupDisplayName = data.strGroupName;
                monitorGroup.PositionIndex = this.ControlIndex;
                monitorGroup.IsCamped = false;
                monitorGroup.IsGroupDeleted = 0;
                // A dropped group always starts uncamped, not deleted, and at priority 0 (monitor
                // only).
                monitorGroup.Priority = 0;

                // The session fields come from the store at drop time, so a group already in a
                // call is stored as busy straight away.
                monitorGroup.ActiveSessionID = _moduleLoader.GetDBInterface().GetActiveSessionID(data.strGroupID);
                monitorGroup.HasDispJoined = _moduleLoader.GetDBInterface().HasDispJoinedGroupCall(monitorGroup.ActiveSessionID);
                // IsSessionActive is 0 when the group has an active session ID and 1 when it has
                // none. The rest of this class reads 0 as a call in progress: the drop, close,
                // call and camp paths all branch on that meaning.
                if (string.IsNullOrEmpty(monitorGroup.ActiveSessionID))
                {
                    monitorGroup.IsSessionActive = 1;
                }
                else
                {
                    monitorGroup.IsSessionActive = 0;
                }

                string replaceConfirmationMessage = null;

                // An empty CDEGroupID means the position is free, so the row is inserted without
                // asking. Otherwise the operator must confirm the replacement.
                if (String.IsNullOrEmpty(monitoredGroup.CDEGroupID))
                {
                    // On insert, the add audit parameters and an audit message are set. The
                    // replace branch writes a different audit message.
                    if (0 == _moduleLoader.GetDBInterface().InsertIntoMoniteredList(ref monitorGroup))
                    {
                        HandleState(ControlState.GroupAdded, monitorGroup);

                        String sAudit = string.Format(_moduleLoader.GetAuditDetails()[AuditCommands.TGSaMONITORGROUPADD].Message, monitorGroup.GroupDisplayName);
                        _uiInterface.SetAuditParameters(AuditCommands.TGSaMONITORGROUPADD, sAudit);
                        _uiInterface.postAuditMessage("MONITORGROUP", "ADD TO MONITOR GROUPS: " + data.strGroupName + ", AT POSOTION:" + ControlIndex, 0, "");
                    }
                }
                else
                {
                    // Replacing a camped group shows its own warning, since the replacement drops
                    // the camp.
                    if (monitoredGroup.IsCamped)
                    {
                        replaceConfirmationMessage = _resourceManager.GetString("frmMonitoredGroupCampedModify");
                    }
                    else
                    {
                        replaceConfirmationMessage = _resourceManager.GetString("frmMonitoredGroupAlreadyMonitored");
                    }
                    // Declining keeps the stored row, but execution still reaches the session
                    // check, TabStop and view refresh below.
                    if (MessageBox.Show(replaceConfirmationMessage, _resourceManager.GetString("frmMonitoredGroup"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // The replacement overwrites the row at this position, so the earlier
                        // group's camp, priority and session fields are all replaced by the new
                        // values.
                        if (0 == _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup))
                        {
                            HandleState(ControlState.GroupAdded, monitorGroup);
                            strAudit = string.Format("Group {0} is added for monitoring at position {1}", monitorGroup.GroupDisplayName, monitorGroup.PositionIndex);
                            _uiInterface.postAuditMessage("MONITORGROUP", "UPDATE TO MONITOR GROUPS: " + data.strGroupName + ", AT POSOTION:" + ControlIndex, 0, "");
                        }
                    }
                }
                // If the group already has a call in progress, the tile shows it as an active
                // session straight away.
                if (_moduleLoader.GetDBInterface().IsGroupMonitoredSessionActive(monitorGroup.CDEGroupID) == 0)
                {
                    // HandleState receives the new row, so HandleCallReceived can choose between
                    // the joined and not-joined indicator from HasDispJoined.
                    HandleState(ControlState.ActiveSession, monitorGroup);
                }

                // A filled position takes part in tab navigation. HandleGroupRemove and
                // HandleGroupDeleted take it out again.
                TabStop = true;
                // The non-monitored view is refreshed on every path that gets this far, including
                // a declined replacement.
                _uiInterface.UpdateNonMonitorView();
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, es.ToString());
            }

        }

        /// <summary>
        /// Loads every image and tooltip text the tile uses, then applies the empty-tile look
        /// through SetupMonitoredGroupsUI. It always returns 0, and the constructor ignores the
        /// result.
        /// </summary>
        private int LoadResource()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The generic font is read once here. HandleGroupDeletedFromServer later replaces
            // tFont with a strikeout copy.
            tFont = _uiInterface.GetGenericFont();
            _imgPriorityPause = (Image)_resourceManager.GetObject("imgPriorityPaused");
            m_ImgCall = (Image)this._resourceManager.GetObject("Call");
            m_ImgLocate = (Image)this._resourceManager.GetObject("Locate");
            m_ImgLedOff = (Image)this._resourceManager.GetObject("ledoff");
            m_ImgLed = (Image)this._resourceManager.GetObject("led");
            m_ImgLedOn = (Image)this._resourceManager.GetObject("ledon");
            m_ImgDeleteMonitoredGroup = (Image)this._resourceManager.GetObject("DeleteMonitoredGroup");
            m_ImgCampOff = (Image)this._resourceManager.GetObject("CampOff");
            m_ImgCamped = (Image)this._resourceManager.GetObject("Camped");
            m_ImgCampHold = (Image)this._resourceManager.GetObject("CampHold");

            CallButtonToolTip = _resourceManager.GetString("txtGenericCall");
            btnCall.AccessibleDescription = _resourceManager.GetString("txtGenericCall");

            LocateButtonToolTip = _resourceManager.GetString("txtGenericLocate");
            btnLocate.AccessibleDescription = _resourceManager.GetString("txtGenericLocate");

            CloseButtonToolTip = _resourceManager.GetString("txtMonitorRemoveGroup");
            // When the info description is missing or empty, the literal "Call Info" is used
            // instead.
            InfoButtonToolTip = String.IsNullOrEmpty(_resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc")) ? "Call Info" : _resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc");
            btnClose.AccessibleDescription = _resourceManager.GetString("txtMonitorRemoveGroup");
            CampOrPriorityButtonToolTip = String.Empty;
            PictureBoxToolTip = String.Empty;

            SetupMonitoredGroupsUI();
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Sets fixed image layouts and the first images on every button for an empty tile. It is
        /// reached through LoadResource and always returns 0.
        /// </summary>
        private int SetupMonitoredGroupsUI()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            this.BorderStyle = BorderStyle.None;
            btnCampAndPriority.ImageAlign = ContentAlignment.MiddleCenter;

            btnClose.ImageAlign = ContentAlignment.MiddleCenter;
            btnClose.TextImageRelation = TextImageRelation.ImageAboveText;
            btnClose.Image = m_ImgDeleteMonitoredGroup;


            btnDispInfo.ImageAlign = ContentAlignment.MiddleCenter;
            btnDispInfo.TextImageRelation = TextImageRelation.ImageAboveText;
            // The info button image is read from resources here rather than cached with the other
            // images.
            btnDispInfo.Image = (Image)_resourceManager.GetObject("imgEnableButton");

            // With TGS on, an empty tile shows the monitor-only image. With TGS off, it shows the
            // camp-off image.
            if (_uiInterface.IsTGSFeatureEnabled)
            {
                SetImageAlignment(0);
                btnCampAndPriority.Image = GetPriorityImage(0);
                CampOrPriorityButtonToolTip = GetPriorityString(0);
            }
            else
            {
                SetImageAlignment(99);
                btnCampAndPriority.Image = this.m_ImgCampOff;
                CampOrPriorityButtonToolTip = _resourceManager.GetString("frmMonitoredGroupCampOff");
            }

            // The indicator starts in the idle image with no tooltip text.
            pictureBoxMissedCall.Image = m_ImgLedOff;
            PictureBoxToolTip = string.Empty;
            btnCall.Image = this.m_ImgCall;
            btnLocate.Image = this.m_ImgLocate;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        private void SetImageAlignment(int priority)
        {
        }

        /// <summary>
        /// Dispatches engine and UI events for this position. TGS add and update share one handler,
        /// and a TGS delete is an update to priority 0.
        /// </summary>
        internal void PerformAction(MonitorGroupActions monitorGroupActions, CUIEvent details = null)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.Warning, "Command received: " + monitorGroupActions.ToString());
            // Actions with no case here fall through to default and only produce the enter and
            // exit log entries.
            switch (monitorGroupActions)
            {
                case MonitorGroupActions.CallReceive:
                    HandleCallReceive(details);
                    break;
                case MonitorGroupActions.CallConnect:
                    HandleCallConnected(details);
                    break;
                case MonitorGroupActions.CallDissconnect:
                    HandleCallDissconnect(details);
                    break;
                case MonitorGroupActions.EndCallAlert:
                    HandleEndCallAlert(details);
                    break;
                case MonitorGroupActions.GroupRename:
                    HandleGroupRename(details);
                    break;
                case MonitorGroupActions.GroupRemove:
                    HandleGroupRemove(details);
                    break;
                case MonitorGroupActions.LoadGroups:
                    try
                    {
                        // Detaching MouseDown only when TGS is off means that in TGS mode both
                        // MouseDown and Click stay attached.
                        if (!_uiInterface.IsTGSFeatureEnabled)
                        {
                            // With TGS off, MouseDown is detached so a left click reaches
                            // HandleCamping only once, through Click. With both attached, one
                            // click would camp the group and the second call would find it camped
                            // and uncamp it. Removing a handler that is not attached does nothing,
                            // so a repeated LoadGroups is harmless.
                            btnCampAndPriority.MouseDown -= new MouseEventHandler(this.btnCampAndPriority_MouseDown);
                        }
                    }
                    catch (Exception ex)
                    {
                        _uiInterface.postLoggertNotification(eLogMesssageType.Critical, ex.ToString());
                    }
                    // LoadControl runs even when detaching the handler threw, because the catch
                    // only logs.
                    LoadControl();
                    break;
                case MonitorGroupActions.OutgoingCall:
                    HandleOutgoingCall(details);
                    break;
                case MonitorGroupActions.DeleteInvalidGroups:
                    DeleteInvalidGroups(details);
                    break;
                case MonitorGroupActions.IncomingCall:
                    HandleIncomingCall(details);
                    break;
                case MonitorGroupActions.TGScGroupAdd:
                    HandleTGScGroupAddAndUpdate(details);
                    break;
                case MonitorGroupActions.TGScGroupUpdate:
                    HandleTGScGroupAddAndUpdate(details);
                    break;
                case MonitorGroupActions.TGScGroupDelete:
                    HandleTGScGroupDelete(details);
                    break;
                case MonitorGroupActions.DispatcherJoinedCall:
                    HandleDispatcherJoinedCall(details);
                    break;
                case MonitorGroupActions.NoDispatcherOnCall:
                    HandleNoDispatcherOnCall(details);
                    break;
                case MonitorGroupActions.DispatchersOnCallList:
                    HandleDispatchersOnCallList(details);
                    break;

                case MonitorGroupActions.InfoException:
                    HandleDispOnCallFecthError(details);
                    break;
                default:
                    break;
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Passes a participant-list fetch error to the call-info popup for the failed session,
        /// with a localised message. The event's own description is only logged.
        /// </summary>
        private void HandleDispOnCallFecthError(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + "PARTICIPANT CALL LIST FETCH ERROR. Description: " + details.m_sDescription);
            GroupInfoMngr.Instance.GetDispatcherOnCallError(details.m_strSessionID,
               _resourceManager.GetString("txt_MntrGrps_CallLstInfo_FetchErr"));
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Forwards the dispatcher list from the event to the call-info popup. The tile's own look
        /// does not change.
        /// </summary>
        private void HandleDispatchersOnCallList(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            GroupInfoMngr.Instance.UpdateDispatchers(details);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Updates the popup's dispatcher list and switches the indicator to the
        /// active-but-not-joined image.
        /// </summary>
        private void HandleNoDispatcherOnCall(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            GroupInfoMngr.Instance.UpdateDispatchers(details);
            pictureBoxMissedCall.Image = m_ImgLed;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Updates the popup list after the dispatcher joins and lights the indicator.
        /// </summary>
        private void HandleDispatcherJoinedCall(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            GroupInfoMngr.Instance.UpdateDispatcherListPostJoinNotify(details);
            pictureBoxMissedCall.Image = m_ImgLedOn;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, DateTime.Now.ToUniversalTime() + " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Records an incoming call for this position. With no stored row the event is ignored and
        /// neither the store nor the look changes.
        /// </summary>
        private void HandleIncomingCall(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                // An incoming call writes the session with status 0 and switches the tile to the
                // in-call look.
                _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(this.ControlIndex, 0, details.m_strSessionID);
                // InCall applies the connected look: lit indicator, green strip, and removal
                // disabled.
                HandleState(ControlState.InCall);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// details is changed in place, so the caller's event object carries priority 0 after this
        /// call.
        /// </summary>
        private void HandleTGScGroupDelete(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // A scan-list delete means the group returns to monitor only, so priority 0 is forced
            // and the add/update path redraws the tile.
            details.Priority = 0;
            HandleTGScGroupAddAndUpdate(details);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Applies a priority the engine has confirmed. It writes the priority to the scan list,
        /// announces the change for screen readers, records it as _previousPriority and redraws the
        /// button. With no stored row at this position the event is ignored and _previousPriority
        /// keeps its value.
        /// </summary>
        private void HandleTGScGroupAddAndUpdate(CUIEvent uiEvent)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();

            // Fetch the position index, if any
            if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                // The priority is taken from the event and set on the fetched row before the
                // scan-list write below.
                monitorGroup.Priority = uiEvent.Priority;

                // The scan list is written with the engine's priority before the tile is redrawn,
                // so TGSModeChanged and later reads show the same value.
                _moduleLoader.GetDBInterface().ModifyScanList(TGSGroupActions.AddIfDoesNotExistOrModify, monitorGroup, false);

                // The change announcement is built from the old _previousPriority, so it has to
                // run before the assignment below. For example, going from 2 to 5 reads as the
                // priority 2 text "changed to" the priority 5 text.
                if(_previousPriority != uiEvent.Priority)
                {
                    btnCampAndPriority.AccessibleName = GetPriorityString(_previousPriority) + " changed to " + GetPriorityString(uiEvent.Priority);
                    btnCampAndPriority.OnAccessibilityChange();
                }
                // From here on the drop-down, the close check and the focus handlers all use the
                // confirmed priority.
                _previousPriority = uiEvent.Priority;

                SetImageAlignment(uiEvent.Priority);
                btnCampAndPriority.Image = GetPriorityImage(uiEvent.Priority);
                btnCampAndPriority.Text = GetPriorityNumber(uiEvent.Priority);
                // Only the tooltip is updated here. The accessible name keeps the "changed to"
                // text until the button gets focus or the mouse enters it.
                CampOrPriorityButtonToolTip = GetPriorityString(uiEvent.Priority);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Updates the store and this tile's buttons when the engine reports an outgoing call for a
        /// group. The event is read as a TGSCallEvent, the group is looked up by its ID, and
        /// nothing happens when the group is not monitored.
        /// </summary>
        public void HandleOutgoingCall(CUIEvent uiEvent)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            TGSCallEvent outgoingCallEvent = uiEvent as TGSCallEvent; 
            int nIndex = 0;

            // IsGroupMonitored returns the position holding the group, above 0 when it is
            // monitored. The status write uses that position, while the button changes apply to
            // this tile.
            nIndex = _moduleLoader.GetDBInterface().IsGroupMonitored(outgoingCallEvent.m_strGroupID);

            // A group is treated as monitored only when the returned position is above 0, so a
            // result of 0 or -1 skips every update.
            if (nIndex > 0)
            {
                // Group and emergency calls both mark that position as in a session, with a null
                // session ID. Calling and removing are then disabled on this tile.
                if (outgoingCallEvent.CallType == CallTypes.NWX_ENG_IND_TYPE_MAKE_GROUP_CALL_OTA
                    || outgoingCallEvent.CallType == CallTypes.NWX_ENG_IND_TYPE_MAKE_EMERGENCY_CALL_OTA)
                {
                    _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nIndex, 0, null);
                    // The toolstrip close item and the call button are disabled while the call
                    // runs. HandleCallDissconnect enables the call button again and sets the close
                    // item from the camp state.
                    toolStripButtonClose.Enabled = false;
                    btnCall.Enabled = false;
                    btnCall.AccessibleDescription = string.Empty;
                }

                // For emergency calls the camp image and list-source status are not touched.
                if (outgoingCallEvent.CallType != CallTypes.NWX_ENG_IND_TYPE_MAKE_EMERGENCY_CALL_OTA)
                {
                    // Camp-on and list calls are the only sources handled here. Any other source
                    // leaves the store as the first branch set it.
                    if (outgoingCallEvent.Source == MakeCallSource.MonitoredGroupCampOn)
                    {
                        if (!_uiInterface.IsTGSFeatureEnabled)
                        {
                            UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCamped);
                        }

                        // A call started by camping disables btnClose whether or not TGS is on.
                        // Only the camp image depends on the TGS flag.
                        btnClose.Enabled = false;
                        btnClose.AccessibleDescription = string.Empty;
                    }
                    else if (outgoingCallEvent.Source == MakeCallSource.MonitoredGroupList)
                    {
                        // A call started from the monitored list stores an empty session ID rather
                        // than null.
                        _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nIndex, 0, "");
                    }
                }
            }

            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Only the missing-row case is handled. A position that still has a stored row is left
        /// exactly as it is.
        /// </summary>
        public void DeleteInvalidGroups(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            // A position with no stored row is reset to the empty-tile look.
            if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                // The current index is invalid, so act as there was no group there
                MoveToInitialState();
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sets the empty-tile look: every action is disabled and the name is cleared. The camp or
        /// priority button follows the TGS setting.
        /// </summary>
        public void MoveToInitialState()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Every part is made visible again, undoing HandleGroupDeletedFromServer, which hides
            // the action strip and its buttons.
            btnClose.Visible = true;
            btnCampAndPriority.Visible = true;
            pictureBoxMissedCall.Visible = true;
            tableLayoutPanelControl.Visible = true;
            pictureBoxMissedCall.Visible = true;
            btnCall.Visible = true;
            btnLocate.Visible = true;
            panelHolder.BackgroundImage = null;
            this.lblGroupName = string.Empty;
            pictureBoxMissedCall.Enabled = false;
            pictureBoxMissedCall.Image = m_ImgLedOff;
            // The call, locate, close, priority and info buttons are all disabled, and their
            // accessible descriptions are cleared, so assistive tools do not describe actions that
            // cannot run.
            btnCall.Enabled = false;
            btnCall.AccessibleDescription = string.Empty;
            btnLocate.Enabled = false;
            btnLocate.AccessibleDescription = string.Empty;
            btnClose.Enabled = false;
            btnCampAndPriority.Enabled = false;
            btnCampAndPriority.AccessibleDescription = string.Empty;
            // The strip colour returns to the default, the same idle colour used by HighLight's
            // NONSELECT case and by HandleCallEnd.
            tableLayoutPanelControl.BackColor = System.Drawing.SystemColors.Control;
            btnCampAndPriority.Text = string.Empty;
            btnCampAndPriority.AccessibleName = string.Empty;
            btnDispInfo.Enabled = false;
            btnDispInfo.AccessibleDescription = string.Empty;
            btnClose.AccessibleDescription = string.Empty;

            if (_uiInterface.IsTGSFeatureEnabled)
            {
                SetImageAlignment(0);
                btnCampAndPriority.Image = GetPriorityImage(0);
                CampOrPriorityButtonToolTip = GetPriorityString(0);
            }
            else
            {
                SetImageAlignment(99);
                btnCampAndPriority.Image = m_ImgCampOff;
                btnCampAndPriority.AccessibleDescription = _resourceManager.GetString("txt_MntrGrps_BtnCampingDesc");
                CampOrPriorityButtonToolTip = _resourceManager.GetString("frmMonitoredGroupCampOff");
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handles a call disconnect for this position. The stored session ID decides whether the
        /// group's call is over or another session is still live.
        /// </summary>
        private void HandleCallDissconnect(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // Only positions above 0 are handled.
                if (ControlIndex > 0)
                {
                    _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                    try
                    {
                        // The call button is enabled before the row is read, so it comes back even
                        // when the position has no stored row.
                        btnCall.Enabled = true;
                        btnCall.AccessibleDescription = _resourceManager.GetString("txtGenericCall");

                        CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
                        if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
                        {
                            // The session ID read here is the one left in the store after the
                            // disconnect, not a value carried by the event.
                            string sSessionID = monitorGroup.ActiveSessionID;

                            // An empty ActiveSessionID after a disconnect means the group's call
                            // is over, so the tile returns to idle and the position's status is
                            // set to 1. Otherwise another session is still live on the group and
                            // the tile keeps showing it.
                            if (sSessionID.CompareTo("") == 0)
                            {
                                // A camped group keeps its close button disabled even after the
                                // call ends.
                                toolStripButtonClose.Enabled = !monitorGroup.IsCamped;
                                // CallEnded restores the idle look, enables calling and closes the
                                // call-info popup.
                                HandleState(ControlState.CallEnded);

                                String auditString = String.Format("Group {0} call ended at position {1}. Blinking stopped", monitorGroup.GroupDisplayName, monitorGroup.PositionIndex);
                                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, auditString));
                                // The store is set to status 1 with a null session ID only after
                                // the tile has been updated.
                                _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(ControlIndex, 1, null);
                            }
                            else
                            {
                                // Another live session keeps the tile grey, and the indicator
                                // reflects whether the dispatcher has joined it.
                                HandleState(ControlState.ActiveSession, monitorGroup);
                            }
                        }
                    }
                    catch (Exception es)
                    {
                        _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
                    }
                    _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stores the connected call's session and switches to the in-call look. Unlike
        /// HandleIncomingCall, it writes without first checking that the position has a row.
        /// </summary>
        private void HandleCallConnected(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // A connected call stores its session ID with status 0 so that later close, drop and
            // camp checks treat the group as busy.
            _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(ControlIndex, 0, details.m_strSessionID);
            HandleState(ControlState.InCall);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Records a call on the group that the dispatcher is not in and may join it automatically.
        /// Any exception ends the method silently, with no log entry.
        /// </summary>
        private void HandleCallReceive(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            try
            {
                // A call the dispatcher is not in is stored as a session and shown as active, the
                // missed-call state.
                _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(ControlIndex, 0, details.m_strSessionID);
                // No row is passed here, so HandleCallReceived always shows the not-joined
                // indicator on this path.
                HandleState(ControlState.ActiveSession);
                String auditString = String.Format("Miss call received for group {0} at {1}. Blinking started.", details.m_strGroupName, ControlIndex);
                LoggerObject.Instance.postLoggertNotification(eLogMesssageType.Audit, _moduleLoader.GetAuditString("MonitorGroups", AuditType.Call, Direction.Request, auditString));

                if (String.IsNullOrEmpty(_uiInterface.GetCurrentCallInfo().SessionID))
                {
                    CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
                    // The row is read only for the camp check, after the session has already been
                    // written above.
                    if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(ControlIndex, ref monitorGroup))
                    {
                        // A camped group is joined automatically only if the dispatcher has no
                        // call, is not off-hook, and TGS is disabled. In every other case the tile
                        // only shows the active session.
                        if (monitorGroup.IsCamped && _uiInterface.GetPresenceState() != DispatcherPresence.DISP_STATUS_OFFHOOK && !_uiInterface.IsTGSFeatureEnabled)
                        {
                            JoinGroupCallReqDetails joinGroupCallReqDetails = new JoinGroupCallReqDetails();
                            joinGroupCallReqDetails.ID = monitorGroup.CDEGroupID;
                            // The join uses the session ID from the event, not the one stored in
                            // the row.
                            joinGroupCallReqDetails.SessionID = details.m_strSessionID;
                            joinGroupCallReqDetails.NameList = _moduleLoader.GetDBInterface().GetGroupMembersName(monitorGroup.CDEGroupID);
                            CallStateManager.Instance.InitiateCall(joinGroupCallReqDetails);
                        }
                    }
                }
            }
            catch
            {
                //NO-OP
            }
        }

        /// <summary>
        /// Runs when a group call ends. It resets the look first, then clears the stored session
        /// and completes any deferred removal. The look changes even when the position has no row.
        /// </summary>
        private void HandleEndCallAlert(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            HandleState(ControlState.CallEnded);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                string sGroupName = monitorGroup.GroupDisplayName;
                // The deferred-delete mark and the camp flag are copied before the row is
                // rewritten, and both decisions below use these copies.
                int nMarkedForDelete = monitorGroup.IsGroupDeleted;
                bool bIsCamped = monitorGroup.IsCamped;
                // The call state is cleared in the stored row before the close button is decided
                // and before any deferred delete runs, so HandleGroupRemove acts on a row with no
                // session.
                monitorGroup.IsSessionActive = 1;
                monitorGroup.ActiveSessionID = string.Empty;
                // The row is written back with the session cleared but with IsGroupDeleted and
                // IsCamped unchanged.
                _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup);
                // A camped group keeps removal disabled after its call ends.
                if (bIsCamped)
                {
                    btnClose.Enabled = false;
                    btnClose.AccessibleDescription = string.Empty;
                }
                else
                {
                    btnClose.Enabled = true;
                    btnClose.AccessibleDescription = _resourceManager.GetString("txtMonitorRemoveGroup");
                }

                // The session status is also written through the separate status call, this time
                // with an empty session ID.
                _moduleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(ControlIndex, 1, "");
                // The group's removal was deferred because a call was running, either by the close
                // button or by LoadControl. Now that the call has ended it is removed.
                if (nMarkedForDelete == 1)
                {
                    // HandleGroupRemove reads the row again, deletes the position and shows the
                    // server-deleted look.
                    HandleGroupRemove(details);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the position was deleted and -1 when there was no row or the delete
        /// failed. The tile then shows the deleted-on-server look.
        /// </summary>
        private int HandleGroupRemove(CUIEvent details)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // success stays -1 unless the delete reports 0, including when an exception is caught.
            int success = -1;
            try
            {
                CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
                if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
                {
                    return -1;
                }
                if (0 == _moduleLoader.GetDBInterface().DeleteFromMonitoredList(this.ControlIndex))
                {
                    // GroupDeleteFromServer hides the action strip. It becomes visible again only
                    // through MoveToInitialState, reached by a later add or by
                    // DeleteInvalidGroups.
                    HandleState(ControlState.GroupDeleteFromServer, monitorGroup);
                    success = 0;
                    _uiInterface.postAuditMessage("MONITORGROUP", "REMOVED FROM MONITOR GROUPS: " + monitorGroup.GroupDisplayName + ", AT POSOTION:" + ControlIndex, 0, "");
                }
                else
                {
                    // A failed delete leaves the row and the look in place, and the operator sees
                    // a message box.
                    MessageBox.Show(_resourceManager.GetString("frmMonitoredGroupUnableToDelete"),
                        "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // The tile leaves tab navigation whether or not the delete succeeded.
                TabStop = false;
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
                ExceptionManager.Instance.Display(es.Message, es, FormDisplayType.CloseOnOK);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return success;
        }

        /// <summary>
        /// Applies a rename event to this position. The new name comes from the event's
        /// m_strGroupName, and with no stored row the event is ignored.
        /// </summary>
        private void HandleGroupRename(CUIEvent details)
        {
            try
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
                if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
                {
                    // The new name is shown only if the store accepts the update.
                    monitorGroup.GroupDisplayName = details.m_strGroupName;
                    // The row is written with the new display name before the tile shows it.
                    if (0 == _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup))
                    {
                        HandleState(ControlState.GroupRenamed, monitorGroup);
                    _uiInterface.postAuditMessage("MONITORGROUP", "RENAME TO MONITOR GROUPS: " + details.m_strGroupName + ", AT POSOTION:" + ControlIndex, 0, "");
                    }
                }
            }
            catch (Exception es)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, " " + es.ToString());
                ExceptionManager.Instance.Display(es.Message, es, FormDisplayType.CloseOnOK);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Brings the tile in line with the store and the group directory at load. No row gives the
        /// empty look, a group missing from the directory is removed or marked, a renamed group
        /// gets its new name, and anything else is shown as added.
        /// </summary>
        private void LoadControl()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            if (-1 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                // The current index is invalid, so act as there was no group there
                MoveToInitialState();
                return;
            }
            // The directory name for the stored group ID is compared with the stored display name
            // to detect a deletion or a rename.
            string sGroupName = _moduleLoader.GetDBInterface().GetGroupName(monitorGroup.CDEGroupID);
            // _previousPriority is loaded from the store before the branches, so the close and
            // priority checks see the stored value even when the group is then deleted.
            _previousPriority = monitorGroup.Priority;
            // An empty name means the group no longer exists in the directory. During a call the
            // row is only marked for deletion, and HandleEndCallAlert removes it later. Otherwise
            // it is deleted at once.
            if (String.IsNullOrEmpty(sGroupName))
            {
                //Group is deleted from the CDE
                if (monitorGroup.IsSessionActive == 0)
                {
                    // The marked row is not redrawn, so the tile keeps its current look until the
                    // call ends.
                    monitorGroup.IsGroupDeleted = 1;
                    _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup);
                }
                else
                {
                    if (0 == _moduleLoader.GetDBInterface().DeleteFromMonitoredList(this.ControlIndex))
                    {
                        // GroupDeleted clears the name and disables actions. It is used here
                        // instead of the server-delete look that HandleGroupRemove uses.
                        HandleState(ControlState.GroupDeleted);
                        _uiInterface.postAuditMessage("MONITORGROUP", "REMOVED FROM MONITOR GROUPS: " + monitorGroup.GroupDisplayName + ", AT POSOTION:" + ControlIndex, 0, "");
                    }
                    else
                    {
                        MessageBox.Show(_resourceManager.GetString("frmMonitoredGroupUnableToDelete"), "",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            else if (monitorGroup.GroupDisplayName.CompareTo(sGroupName) != 0)
            {
                // Group renamed at CDE
                monitorGroup.GroupDisplayName = sGroupName;
                // Example: stored name "Alpha" and directory name "Alpha 2" differ, so the row is
                // rewritten with "Alpha 2" and, if the store accepts it, the tile draws the new
                // name.
                if (0 == _moduleLoader.GetDBInterface().UpdateMonitoredList(ref monitorGroup))
                {
                    HandleState(ControlState.GroupRenamed, monitorGroup);
                    _uiInterface.postAuditMessage("MONITORGROUP", "RENAME TO MONITOR GROUPS: " + sGroupName + ", AT POSOTION:" + ControlIndex, 0, "");
                }
            }
            else
            {
                // Names match, so the tile is set up from the stored row, including its camp or
                // priority display.
                HandleState(ControlState.GroupAdded, monitorGroup);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Recolours the control strip only. Enable states, images and the store are not touched,
        /// and an unlisted state leaves the colour as it is.
        /// </summary>
        public void HighLight(MonitorGroupState monitorGroupHighlight)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.Warning, "Command received: " + monitorGroupHighlight.ToString());

            switch (monitorGroupHighlight)
            {
                // TEST is shown in green, WAITING in grey and NONSELECT in the default control
                // colour, matching the in-call, active and idle colours.
                case MonitorGroupState.TEST:
                    tableLayoutPanelControl.BackColor = System.Drawing.Color.LightGreen;
                    break;
                case MonitorGroupState.WAITING:
                    tableLayoutPanelControl.BackColor = System.Drawing.Color.Gray;
                    break;
                case MonitorGroupState.NONSELECT:
                    tableLayoutPanelControl.BackColor = System.Drawing.SystemColors.Control;
                    break;

                default:
                    break;
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Applies the look for one state, then in TGS mode redraws the priority button from the
        /// store.
        /// </summary>
        private void HandleState(ControlState state, CDBMonitorGroupMessage group = null)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.Warning, "State received: " + state.ToString());

            // Each handler receives group, which may be null. HandleGroupAdded and
            // HandlGroupRename read its name without a check, so callers pass a row for those two
            // states.
            switch (state)
            {
                case ControlState.GroupAdded:
                    HandleGroupAdded(group);
                    break;
                case ControlState.GroupDeleted:
                    HandleGroupDeleted(group);
                    break;
                case ControlState.ActiveSession:
                    HandleCallReceived(group);
                    break;
                case ControlState.InCall:
                    HandleCallConnect(group);
                    break;
                case ControlState.GroupRenamed:
                    HandlGroupRename(group);
                    break;
                case ControlState.CallEnded:
                    HandleCallEnd(group);
                    break;
                case ControlState.GroupDeleteFromServer:
                    HandleGroupDeletedFromServer(group);
                    break;
            }
            // In TGS mode every state change ends by redrawing the priority button from the stored
            // priority. This overrides any camp or priority image the state handler just set.
            if (_uiInterface.IsTGSFeatureEnabled)
            {
                // TGSModeChanged fetches the row again, so a position that was just deleted keeps
                // whatever image the state handler left.
                TGSModeChanged();
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Connected look: lit indicator, green strip, call info enabled and removal disabled. The
        /// call button is left as it is here.
        /// </summary>
        private void HandleCallConnect(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            pictureBoxMissedCall.Image = m_ImgLedOn;
            PictureBoxToolTip = string.Format("{0} {1}", _resourceManager.GetString("txtGenericJoined"), _resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall"));
            tableLayoutPanelControl.BackColor = System.Drawing.Color.LightGreen;
            btnDispInfo.Enabled = true;
            btnClose.Enabled = false;
            btnDispInfo.AccessibleDescription = String.IsNullOrEmpty(_resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc")) ? "Call Info" : _resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc");
            btnClose.AccessibleDescription = string.Empty;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Active-session look: a grey strip, call info enabled and removal disabled while the
        /// session lasts.
        /// </summary>
        private void HandleCallReceived(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // The indicator is lit if the dispatcher has already joined, and shows the missed-call
            // image otherwise.
            if (group != null && group.HasDispJoined)
            {
                pictureBoxMissedCall.Image = m_ImgLedOn;
            }
            else
            {
                pictureBoxMissedCall.Image = m_ImgLed;
            }
            PictureBoxToolTip = string.Format("{0} {1}", _resourceManager.GetString("txtGenericActive"), _resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall"));
            tableLayoutPanelControl.BackColor = System.Drawing.Color.Gray;
            btnClose.Enabled = false;
            btnClose.AccessibleDescription = string.Empty;
            btnDispInfo.Enabled = true;
            btnDispInfo.AccessibleDescription = String.IsNullOrEmpty(_resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc")) ? "Call Info" : _resourceManager.GetString("txt_MntrGrps_BtnCallLstInfoDesc");
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Hides the action strip and disables every action, but unlike HandleGroupDeleted it keeps
        /// the group name. It writes no enter or exit log entries.
        /// </summary>
        private void HandleGroupDeletedFromServer(CDBMonitorGroupMessage group)
        {
            // A strikeout copy of the generic font replaces tFont for a group removed on the
            // server.
            tFont = new System.Drawing.Font(_uiInterface.GetGenericFont(), FontStyle.Strikeout);

            pictureBoxMissedCall.Enabled = false;
            btnCall.Enabled = false;
            btnCall.AccessibleDescription = string.Empty;
            btnLocate.Enabled = false;
            btnLocate.AccessibleDescription = string.Empty;
            btnClose.Enabled = false;
            btnClose.AccessibleDescription = string.Empty;
            btnCampAndPriority.Enabled = false;
            btnCampAndPriority.AccessibleDescription = string.Empty;
            pictureBoxMissedCall.Visible = false;
            btnCall.Visible = false;
            btnLocate.Visible = false;
            tableLayoutPanelControl.Visible = false;
            panelHolder.BackgroundImageLayout = ImageLayout.Stretch;
            // The server-deleted tile leaves tab navigation, and the drop and add paths set
            // TabStop again.
            TabStop = false;

        }

        /// <summary>
        /// Idle look after a call: off indicator, default strip colour, calling enabled and call
        /// info disabled.
        /// </summary>
        private void HandleCallEnd(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            pictureBoxMissedCall.Image = m_ImgLedOff;
            PictureBoxToolTip = string.Empty;
            tableLayoutPanelControl.BackColor = System.Drawing.SystemColors.Control;
            btnCall.Enabled = true;
            btnCall.AccessibleDescription = _resourceManager.GetString("txtGenericCall");
            btnDispInfo.Enabled = false;
            btnDispInfo.AccessibleDescription = string.Empty;
            // The call-info popup is closed through GroupInfoMngr whenever this tile's call ends.
            GroupInfoMngr.Instance.CloseGroupInfo();
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Shows the row's display name. The setter repaints the name button, so the new name
        /// appears at once.
        /// </summary>
        private void HandlGroupRename(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            this.lblGroupName = group.GroupDisplayName;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Empty look after a local delete: it clears the name and disables every action. Unlike
        /// MoveToInitialState, it leaves the priority button's image and the visibility of each
        /// part as they were.
        /// </summary>
        private void HandleGroupDeleted(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            btnClose.Enabled = false;
            btnClose.AccessibleDescription = string.Empty;
            btnCall.Enabled = false;
            btnCall.AccessibleDescription = string.Empty;
            btnCampAndPriority.Enabled = false;
            btnCampAndPriority.AccessibleDescription = string.Empty;
            btnLocate.Enabled = false;
            btnLocate.AccessibleDescription = string.Empty;
            pictureBoxMissedCall.Image = m_ImgLedOff;
            PictureBoxToolTip = string.Empty;
            pictureBoxMissedCall.Enabled = false;
            this.lblGroupName = string.Empty;

            tableLayoutPanelControl.BackColor = System.Drawing.SystemColors.Control;
            btnDispInfo.Enabled = false;
            btnDispInfo.AccessibleDescription = string.Empty;
            TabStop = false;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Shows a newly placed or loaded group. In TGS mode the button shows the stored priority.
        /// Otherwise it shows the camp state, and a camped group keeps removal disabled.
        /// </summary>
        private void HandleGroupAdded(CDBMonitorGroupMessage group)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // Each add starts from the full reset state, so nothing left over from the previous
            // group on this position remains before the enables below.
            MoveToInitialState();
            btnClose.Enabled = true;
            btnClose.AccessibleDescription = _resourceManager.GetString("txtMonitorRemoveGroup");
            btnCall.Enabled = true;
            btnCall.AccessibleDescription = _resourceManager.GetString("txtGenericCall");
            btnCampAndPriority.Enabled = true;
            btnCampAndPriority.AccessibleDescription = _resourceManager.GetString("txtCamping");
            btnLocate.Enabled = true;
            btnLocate.AccessibleDescription = _resourceManager.GetString("txtGenericLocate");
            pictureBoxMissedCall.Enabled = true;
            pictureBoxMissedCall.Image = m_ImgLedOff;
            PictureBoxToolTip = string.Empty;
            // The name is set after MoveToInitialState has cleared it, so the drawn name is always
            // the new group's.
            this.lblGroupName = group.GroupDisplayName;
            tableLayoutPanelControl.BackColor = System.Drawing.SystemColors.Control;
            if (_uiInterface.IsTGSFeatureEnabled)
            {
                // group.Priority comes from the stored row or, for a drop, is always 0.
                SetImageAlignment(group.Priority);
                btnCampAndPriority.Image = GetPriorityImage(group.Priority);
                btnCampAndPriority.Text = GetPriorityNumber(group.Priority);
                btnCampAndPriority.AccessibleName = GetPriorityString(group.Priority);
                CampOrPriorityButtonToolTip = GetPriorityString(group.Priority);
            }
            else
            {
                SetImageAlignment(99);
                if (group.IsCamped)
                {
                    btnCampAndPriority.Image = m_ImgCamped;
                    CampOrPriorityButtonToolTip = _resourceManager.GetString("frmMonitoredGroupCampOn");
                    btnClose.Enabled = false;
                    btnClose.AccessibleDescription = string.Empty;
                }
                else
                {
                    btnCampAndPriority.Image = this.m_ImgCampOff;
                    CampOrPriorityButtonToolTip = this._resourceManager.GetString("frmMonitoredGroupCampOff");
                }
            }
            // A filled tile takes part in tab navigation.
            TabStop = true;
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Updates group's monitored camping image.
        /// </summary>
        /// <param name="campingStatus">The camping status of Monitored group</param>
        public void UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus campingStatus)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            // A status with no case here leaves the button image and tooltip as they were.
            switch (campingStatus)
            {
                case MonitorGroupCampStatus.LedCamped:
                    SetImageAlignment(99);
                    btnCampAndPriority.Image = this.m_ImgCamped;
                    CampOrPriorityButtonToolTip = this._resourceManager.GetString("frmMonitoredGroupCampOn");
                    break;
                case MonitorGroupCampStatus.LedCampOff:
                    SetImageAlignment(99);
                    btnCampAndPriority.Image = this.m_ImgCampOff;
                    CampOrPriorityButtonToolTip = this._resourceManager.GetString("frmMonitoredGroupCampOff");
                    break;
                case MonitorGroupCampStatus.LedCampHold:
                    SetImageAlignment(99);
                    btnCampAndPriority.Image = this.m_ImgCampHold;
                    CampOrPriorityButtonToolTip = this._resourceManager.GetString("frmMonitoredGroupCampHold");
                    break;
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Maps 0 and 99 to their own texts and every other value, including negative or
        /// out-of-range ones, to the numbered text.
        /// </summary>
        private String GetPriorityString(int priority)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            String retval = string.Empty;
            if (priority == 0)
            {
                retval = _resourceManager.GetString("txtPriorityMonitorOnly");
            }
            else if (priority == 99)
            {
                retval = _resourceManager.GetString("txtPriorityNone");
            }
            else
            {
                // Numbered priorities read as the txtPriority text, a space and the number, so
                // priority 4 becomes that text followed by " 4".
                retval = String.Format(_resourceManager.GetString("txtPriority") + " {0}", priority);
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return retval;
        }

        /// <summary>
        /// Picks the button image for a priority. The choice uses IsTGSModeEnabled, while most
        /// other checks in this class use IsTGSFeatureEnabled. Each call reads the resource manager
        /// again, except for the cached pause image.
        /// </summary>
        private Image GetPriorityImage(int priority)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            Image retval = null;
            if (priority == 0)
            {
                // Priority 0 does not depend on the mode flag.
                retval = (Image)_resourceManager.GetObject("imgPriorityMonitorOnly");
            }
            else if (priority == 99)
            {
                // Priority 99 and numbered priorities show their own images only when TGS mode is
                // on, and the pause image otherwise. Priority 0 always shows the monitor-only
                // image.
                if (_uiInterface.IsTGSModeEnabled)
                {
                    retval = (Image)_resourceManager.GetObject("imgPriorityNone");
                }
                else
                {
                    retval = _imgPriorityPause;
                }
            }
            else
            {
                if (_uiInterface.IsTGSModeEnabled)
                {
                    retval = (Image)_resourceManager.GetObject("imgPriority");
                }
                else
                {
                    retval = _imgPriorityPause;
                }
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return retval;
        }

        private String GetPriorityNumber(int priority)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            String retval = string.Empty;
            // Only a numbered priority is drawn as text over the image: 7 gives "7", while 0 and
            // 99 give an empty string.
            if (priority == 0)
            {
                retval = string.Empty;
            }
            else if (priority == 99)
            {
                retval = string.Empty;
            }
            else
            {
                retval = priority.ToString();
            }
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            return retval;
        }

        internal void ChangeFont(Font tHeaderFont, Font tGenericFontFamily)
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sets the camp-off look and re-enables removal without writing to the store.
        /// </summary>
        internal void DisableCamping()
        {
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            UpdateGroupMonitoredCampingImage(MonitorGroupCampStatus.LedCampOff);
            btnClose.Enabled = true;
            btnClose.AccessibleDescription = _resourceManager.GetString("txtMonitorRemoveGroup");
            _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

        }

        /// <summary>
        /// Redraws the priority button from the stored priority. It does nothing when TGS is off or
        /// the position has no row.
        /// </summary>
        internal void TGSModeChanged()
        {
            // Nothing is redrawn while the TGS feature is off, even if a priority is stored.
            if (!_uiInterface.IsTGSFeatureEnabled)
            {
                return;
            }

            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();

            // Fetch the position index, if any
            if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                SetImageAlignment(monitorGroup.Priority);
                btnCampAndPriority.Image = GetPriorityImage(monitorGroup.Priority);
                btnCampAndPriority.Text = GetPriorityNumber(monitorGroup.Priority);
                // Only the image, the number text and the accessible name are refreshed. The
                // tooltip keeps its last text.
                btnCampAndPriority.AccessibleName = GetPriorityString(monitorGroup.Priority);
            }
        }

        /// <summary>
        /// A left click reaches this handler after MouseDown. That is why LoadGroups detaches
        /// MouseDown when TGS is off.
        /// </summary>
        private void btnCampAndPriority_Click(object sender, EventArgs e)
        {
            try
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, "Priority button clicked");
                // The TGS feature flag decides on every click whether the click opens the priority
                // list or toggles camping.
                if (_uiInterface.IsTGSFeatureEnabled)
                {
                    OpenPriorityList();
                }
                else
                {
                    HandleCamping();
                }
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, ex.ToString());
            }
        }
        /// <summary>
        /// Exceptions from the list or the camping path are logged and never passed back to the
        /// caller.
        /// </summary>
        private void btnCampAndPriority_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " ENTER::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, "Priority button click - " + e.Button.ToString());
                // Only left and right buttons open the list or camp. Click is raised for the left
                // button only, so the right button works through this handler alone.
                if (e.Button != System.Windows.Forms.MouseButtons.Left && e.Button != System.Windows.Forms.MouseButtons.Right)
                {                    
                    return;
                }
                // Same choice as the Click handler, so a right click in TGS mode opens the
                // priority list too.
                if (_uiInterface.IsTGSFeatureEnabled)
                {
                    OpenPriorityList();
                }
                else 
                {
                    HandleCamping();
                }
                _uiInterface.postLoggertNotification(eLogMesssageType.Information, " EXIT::" + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                _uiInterface.postLoggertNotification(eLogMesssageType.Critical, ex.ToString());
            }
        }

        private void btnCall_MouseHover(object sender, EventArgs e)
        {
            // The tooltip is shown for 5 seconds.
            _callButtonToolTip.Show(CallButtonToolTip, this.btnCall, 5000);
        }
        /// <summary>
        /// Shows the camp-or-priority text current at hover time, which the state and priority
        /// handlers keep up to date.
        /// </summary>
        private void btnCampAndPriority_MouseHover(object sender, EventArgs e)
        {
            _campOrPriorityButtonToolTip.Show(CampOrPriorityButtonToolTip, this.btnCampAndPriority, 5000);
        }
        /// <summary>
        /// Shows the locate text for 5 seconds.
        /// </summary>
        private void btnLocate_MouseHover(object sender, EventArgs e)
        {
            _locateButtonToolTip.Show(LocateButtonToolTip, this.btnLocate, 5000);
        }
        private void pictureBoxMissedCall_MouseHover(object sender, EventArgs e)
        {
            // An empty tooltip text removes any tooltip instead of showing a blank one.
            if (!String.IsNullOrEmpty(PictureBoxToolTip))
            {
                _picBoxToolTip.Show(PictureBoxToolTip, pictureBoxMissedCall, 5000);
            }
            else
            {
                // RemoveAll clears every tooltip registered on _picBoxToolTip.
                this._picBoxToolTip.RemoveAll();
            }
        }
        private void btnCampAndPriority_GotFocus(object sender, EventArgs e)
        {
            if (_uiInterface.IsTGSFeatureEnabled)
            {
                // Focus restores the plain current-priority name, replacing the "changed to" text
                // set when the engine reported a change.
                btnCampAndPriority.AccessibleName = GetPriorityString(_previousPriority);
            }
        }

        /// <summary>
        /// Reached on every mouse entry. In TGS mode it resets the accessible name even when the
        /// priority has not changed.
        /// </summary>
        private void btnCampAndPriority_MouseEnter(object sender, EventArgs e)
        {
            if (_uiInterface.IsTGSFeatureEnabled)
            {
                // Same as on focus: the mouse entering restores the plain priority name for screen
                // readers.
                btnCampAndPriority.AccessibleName = GetPriorityString(_previousPriority);
            }
        }
        /// <summary>
        /// Shows the info text, which LoadResource fills with a fallback when the resource string
        /// is empty.
        /// </summary>
        private void btnDispInfo_MouseHover(object sender, EventArgs e)
        {
            _infoButtonToolTip.Show(InfoButtonToolTip, btnDispInfo, 5000);
        }
        /// <summary>
        /// Shows the remove text for 5 seconds, whether or not the close button is enabled.
        /// </summary>
        private void btnClose_MouseHover(object sender, EventArgs e)
        {
            _closeButtonToolTip.Show(CloseButtonToolTip, btnClose, 5000);
        }
        /// <summary>
        /// Opens the call-info popup for the session stored at this position, as wide as the tile.
        /// </summary>
        private void btnDispInfo_Click(object sender, EventArgs e)
        {
            System.Drawing.Point point = this.PointToScreen(System.Drawing.Point.Empty);
            // The call-info popup opens directly below the tile with a 2-pixel gap. A tile at
            // screen (300, 500) with height 68 puts it at (300, 570).
            point = new System.Drawing.Point(point.X, point.Y + this.Height + 2);

            CDBMonitorGroupMessage monitorGroup = new CDBMonitorGroupMessage();
            if (0 == _moduleLoader.GetDBInterface().FetchMonitoredGroupDetails(this.ControlIndex, ref monitorGroup))
            {
                // With no stored row the popup is not shown.
                GroupInfoMngr.Instance.Show(point, this.Width, monitorGroup.ActiveSessionID);
            }
        }

        #region panel2_Paint
        /// <summary>
        /// Draws the group name at the top-left in tFont's family at 9.25 points, black.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(System.Drawing.Color.Black))
            {
                e.Graphics.DrawString(lblGroupName, new Font(tFont.FontFamily, 9.25f), brush,
                                  new System.Drawing.PointF(0, 0));
            }
        }
        #endregion

        private void MonitorGroupControl_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Paints the group name over the name button at its top-left corner, in the generic font
        /// and in black.
        /// </summary>
        private void knCustomButton1_Paint(object sender, PaintEventArgs e)
        {
            Graphics kGraph = e.Graphics;
            kGraph.DrawString(lblGroupName, _uiInterface.GetGenericFont(),
                new SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(0, 0));

            // The name button's accessible name is refreshed on every paint, so it follows
            // renames.
            btnGrpName.AccessibleName = "Group " + lblGroupName;
            // The name button is given the Window accessible role on each paint, next to the name
            // set above.
            btnGrpName.AccessibleRole = AccessibleRole.Window;
        }

        /// <summary>
        /// Shows the full group name as a tooltip near the cursor, then raises an accessibility
        /// change on the name button.
        /// </summary>
        private void knCustomButton1_MouseHover(object sender, EventArgs e)
        {
            // The name tooltip appears 10 pixels up and to the left of the cursor, for 2 seconds.
            _groupNameToolTip.Show(lblGroupName, btnGrpName, this.PointToClient(System.Windows.Forms.Cursor.Position).X - 10, this.PointToClient(System.Windows.Forms.Cursor.Position).Y - 10, 2000);
            btnGrpName.OnAccessibilityChange();
        }

        /// <summary>
        /// Leaves key presses on the name button unhandled, so they continue through normal key
        /// processing.
        /// </summary>
        private void knCustomButton1_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = false;
        }

        private void panelHolder_MouseHover(object sender, EventArgs e)
        {
            // Hovering sets the tile's accessible name to the group-description text followed by
            // the group name.
            this.AccessibleName = _resourceManager.GetString("txt_MntrGrps_GrpDesc") + lblGroupName;
        }

        /// <summary>
        /// Declares the GDI call that builds a rounded-rectangle region from corner coordinates and
        /// ellipse width and height.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

        /// <summary>
        /// Only the components container is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // base.Dispose runs in every case, so the control and its child controls are released.
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panelHolder = new System.Windows.Forms.Panel();
            tableLayoutPanelControl = new System.Windows.Forms.TableLayoutPanel();
            pictureBoxMissedCall = new System.Windows.Forms.PictureBox();
            btnCall = new System.Windows.Forms.Button();
            btnLocate = new System.Windows.Forms.Button();
            btnCampAndPriority = new KnCustomControls.KnCustomButton();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            btnGrpName = new KnCustomControls.KnCustomButton();
            panel1 = new System.Windows.Forms.Panel();
            btnDispInfo = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            toolStripLabelGroupName = new System.Windows.Forms.ToolStripLabel();
            toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            toolStripDispOnCall = new System.Windows.Forms.ToolStripButton();
            toolStripSeparatorRmvGrp = new System.Windows.Forms.ToolStripSeparator();
            toolStripGroupName = new System.Windows.Forms.ToolStrip();
            this.panelHolder.SuspendLayout();
            this.tableLayoutPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMissedCall)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStripGroupName.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHolder
            // 
            this.panelHolder.Controls.Add(this.tableLayoutPanelControl);
            this.panelHolder.Controls.Add(this.tableLayoutPanel1);
            this.panelHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHolder.Location = new System.Drawing.Point(0, 0);
            this.panelHolder.Name = "panelHolder";
            this.panelHolder.Padding = new System.Windows.Forms.Padding(4);
            this.panelHolder.Size = new System.Drawing.Size(217, 68);
            this.panelHolder.TabIndex = 0;
            this.panelHolder.MouseHover += new System.EventHandler(this.panelHolder_MouseHover);
            // 
            // tableLayoutPanelControl
            // 
            this.tableLayoutPanelControl.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelControl.ColumnCount = 4;
            this.tableLayoutPanelControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
            this.tableLayoutPanelControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
            this.tableLayoutPanelControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
            this.tableLayoutPanelControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0F));
            this.tableLayoutPanelControl.Controls.Add(this.pictureBoxMissedCall, 0, 0);
            this.tableLayoutPanelControl.Controls.Add(this.btnCall, 1, 0);
            this.tableLayoutPanelControl.Controls.Add(this.btnLocate, 2, 0);
            this.tableLayoutPanelControl.Controls.Add(this.btnCampAndPriority, 3, 0);
            this.tableLayoutPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelControl.Location = new System.Drawing.Point(4, 21);
            this.tableLayoutPanelControl.Name = "tableLayoutPanelControl";
            this.tableLayoutPanelControl.RowCount = 1;
            this.tableLayoutPanelControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100.0F));
            this.tableLayoutPanelControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42.0F));
            this.tableLayoutPanelControl.Size = new System.Drawing.Size(209, 43);
            this.tableLayoutPanelControl.TabIndex = 1;
            // 
            // pictureBoxMissedCall
            // 
            this.pictureBoxMissedCall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxMissedCall.Location = new System.Drawing.Point(4, 4);
            this.pictureBoxMissedCall.Name = "pictureBoxMissedCall";
            this.pictureBoxMissedCall.Size = new System.Drawing.Size(45, 35);
            this.pictureBoxMissedCall.TabIndex = 0;
            this.pictureBoxMissedCall.TabStop = false;
            this.pictureBoxMissedCall.MouseHover += new System.EventHandler(this.pictureBoxMissedCall_MouseHover);
            // 
            // btnCall
            // 
            this.btnCall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCall.Enabled = false;
            this.btnCall.Location = new System.Drawing.Point(56, 4);
            this.btnCall.Name = "btnCall";
            this.btnCall.Size = new System.Drawing.Size(45, 35);
            this.btnCall.TabIndex = 0;
            this.btnCall.UseVisualStyleBackColor = true;
            this.btnCall.Click += new System.EventHandler(this.btnCall_Click);
            this.btnCall.MouseHover += new System.EventHandler(this.btnCall_MouseHover);
            // 
            // btnLocate
            // 
            this.btnLocate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnLocate.Enabled = false;
            this.btnLocate.Location = new System.Drawing.Point(108, 4);
            this.btnLocate.Name = "btnLocate";
            this.btnLocate.Size = new System.Drawing.Size(45, 35);
            this.btnLocate.TabIndex = 1;
            this.btnLocate.UseVisualStyleBackColor = true;
            this.btnLocate.Click += new System.EventHandler(this.btnLocate_Click);
            this.btnLocate.MouseHover += new System.EventHandler(this.btnLocate_MouseHover);
            // 
            // btnCampAndPriority
            // 
            this.btnCampAndPriority.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCampAndPriority.Enabled = false;
            this.btnCampAndPriority.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCampAndPriority.ForeColor = System.Drawing.Color.Red;
            this.btnCampAndPriority.Location = new System.Drawing.Point(160, 4);
            this.btnCampAndPriority.Name = "btnCampAndPriority";
            this.btnCampAndPriority.Size = new System.Drawing.Size(45, 35);
            this.btnCampAndPriority.TabIndex = 2;
            this.btnCampAndPriority.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.btnCampAndPriority.UseVisualStyleBackColor = true;
            this.btnCampAndPriority.Click += new System.EventHandler(this.btnCampAndPriority_Click);
            this.btnCampAndPriority.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnCampAndPriority_MouseDown);
            this.btnCampAndPriority.MouseEnter += new System.EventHandler(this.btnCampAndPriority_MouseEnter);
            this.btnCampAndPriority.MouseHover += new System.EventHandler(this.btnCampAndPriority_MouseHover);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 93.75F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 6.25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 54.0F));
            this.tableLayoutPanel1.Controls.Add(this.btnGrpName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50.0F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(209, 17);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnGrpName
            // 
            this.btnGrpName.AutoSize = true;
            this.btnGrpName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnGrpName.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.btnGrpName.FlatAppearance.BorderSize = 0;
            this.btnGrpName.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnGrpName.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnGrpName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGrpName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGrpName.ForeColor = System.Drawing.Color.Red;
            this.btnGrpName.Location = new System.Drawing.Point(0, 0);
            this.btnGrpName.Margin = new System.Windows.Forms.Padding(0);
            this.btnGrpName.Name = "btnGrpName";
            this.btnGrpName.Size = new System.Drawing.Size(145, 17);
            this.btnGrpName.TabIndex = 0;
            this.btnGrpName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.btnGrpName.UseVisualStyleBackColor = true;
            this.btnGrpName.Paint += new System.Windows.Forms.PaintEventHandler(this.knCustomButton1_Paint);
            this.btnGrpName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.knCustomButton1_KeyPress);
            this.btnGrpName.MouseHover += new System.EventHandler(this.knCustomButton1_MouseHover);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.btnDispInfo);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(172, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(34, 11);
            this.panel1.TabIndex = 1;
            // 
            // btnDispInfo
            // 
            this.btnDispInfo.BackColor = System.Drawing.SystemColors.Control;
            this.btnDispInfo.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDispInfo.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.btnDispInfo.FlatAppearance.BorderSize = 0;
            this.btnDispInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDispInfo.Location = new System.Drawing.Point(0, 0);
            this.btnDispInfo.Margin = new System.Windows.Forms.Padding(5, 5, 5, 10);
            this.btnDispInfo.Name = "btnDispInfo";
            this.btnDispInfo.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.btnDispInfo.Size = new System.Drawing.Size(18, 11);
            this.btnDispInfo.TabIndex = 6;
            this.btnDispInfo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnDispInfo.UseVisualStyleBackColor = false;
            this.btnDispInfo.Click += new System.EventHandler(this.btnDispInfo_Click);
            this.btnDispInfo.MouseHover += new System.EventHandler(this.btnDispInfo_MouseHover);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Location = new System.Drawing.Point(18, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.btnClose.Size = new System.Drawing.Size(16, 11);
            this.btnClose.TabIndex = 1;
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            this.btnClose.MouseHover += new System.EventHandler(this.btnClose_MouseHover);
            // 
            // toolStripLabelGroupName
            // 
            this.toolStripLabelGroupName.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLabelGroupName.Name = "toolStripLabelGroupName";
            this.toolStripLabelGroupName.Size = new System.Drawing.Size(13, 16);
            this.toolStripLabelGroupName.Text = " ";
            this.toolStripLabelGroupName.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonClose.AutoSize = false;
            this.toolStripButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            this.toolStripButtonClose.Size = new System.Drawing.Size(15, 12);
            this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            // 
            // toolStripDispOnCall
            // 
            this.toolStripDispOnCall.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDispOnCall.AutoSize = false;
            this.toolStripDispOnCall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDispOnCall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDispOnCall.Name = "toolStripDispOnCall";
            this.toolStripDispOnCall.Size = new System.Drawing.Size(15, 12);
            // 
            // toolStripSeparatorRmvGrp
            // 
            this.toolStripSeparatorRmvGrp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.toolStripSeparatorRmvGrp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparatorRmvGrp.Name = "toolStripSeparatorRmvGrp";
            this.toolStripSeparatorRmvGrp.Size = new System.Drawing.Size(6, 19);
            // 
            // toolStripGroupName
            // 
            this.toolStripGroupName.AutoSize = false;
            this.toolStripGroupName.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripGroupName.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelGroupName,
            this.toolStripButtonClose,
            this.toolStripDispOnCall,
            this.toolStripSeparatorRmvGrp});
            this.toolStripGroupName.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripGroupName.Location = new System.Drawing.Point(0, 0);
            this.toolStripGroupName.Margin = new System.Windows.Forms.Padding(1);
            this.toolStripGroupName.Name = "toolStripGroupName";
            this.toolStripGroupName.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStripGroupName.Size = new System.Drawing.Size(209, 19);
            this.toolStripGroupName.TabIndex = 0;
            this.toolStripGroupName.TabStop = true;
            this.toolStripGroupName.Visible = false;
            // 
            // MonitorGroupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelHolder);
            this.Controls.Add(this.toolStripGroupName);
            this.Name = "MonitorGroupControl";
            this.Size = new System.Drawing.Size(217, 68);
            this.Load += new System.EventHandler(this.MonitorGroupControl_Load);
            this.panelHolder.ResumeLayout(false);
            this.tableLayoutPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMissedCall)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.toolStripGroupName.ResumeLayout(false);
            this.toolStripGroupName.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Fields for the child controls that InitializeComponent creates and lays out.
        /// </summary>
        public TableLayoutPanel tableLayoutPanelControl;
        public PictureBox pictureBoxMissedCall;
        public Button btnCall;
        public Button btnLocate;
        public System.Windows.Forms.Panel panelHolder;
        public KnCustomControls.KnCustomButton btnCampAndPriority;
        private Panel panel1;
        private Button btnClose;
        public ToolStripLabel toolStripLabelGroupName;
        public ToolStripButton toolStripButtonClose;
        private ToolStripButton toolStripDispOnCall;
        public ToolStripSeparator toolStripSeparatorRmvGrp;
        public ToolStrip toolStripGroupName;
        private Button btnDispInfo;
        private TableLayoutPanel tableLayoutPanel1;
        public KnCustomControls.KnCustomButton btnGrpName;
    }
}//namespace DispatcherUI 
