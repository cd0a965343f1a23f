/*
 * Runs a docked panel of eight numbered slots, each holding one monitored group that the
 * dispatcher can call, locate, camp on or remove. Most actions fetch the slot's database row
 * through the module loader's DB interface, change it, write it back, and then adjust that slot's
 * CustomControl. Two reusable message buffers carry rows between these steps. Public handlers such
 * as CallSessionStart, HandleMissedCallAlert, HandleMonitoredGroupEndCallAlert and
 * MonitorGroupHandleCallDisconnected move a slot between the idle, in-session, camped and hold
 * looks. setResourceManager must run before Load, and LoadMonitoredList rebuilds the slots from
 * the stored rows.
 */
using ModuleLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Dispatcher.Exception;
using WeifenLuo.WinFormsUI.Docking;
using DravaVel;
using System.Web.Script.Serialization;

using CustomUIControls;

namespace DispatcherUI
{
    public partial class frmMonitoredGroups : DockContent
    {
        /// <summary>
        /// Assigned in setResourceManager and used for every caption, message text and image in the
        /// class. Nothing that reads strings or images can run before that call, and this includes
        /// Load, which reads the form title from it.
        /// </summary>
        private ResourceManager m_resourceManager;
        /// <summary>
        /// Created here in code rather than placed on the form. FormClosing reads only its Enabled
        /// state.
        /// </summary>
        Button m_btnFormCloseDisable;
        /// <summary>
        /// LoadResource fills these image fields once, and all eight slots share them. A resource
        /// name that is not found leaves its field null, and assigning null to an Image property
        /// shows no picture.
        /// </summary>
        private System.Drawing.Image m_ImgCall;
        private System.Drawing.Image m_ImgLocate;
        /// <summary>
        /// The three LED images match the ChangeImage values: 0 uses m_ImgLedOff, 1 uses m_ImgLedOn
        /// and 2 uses m_ImgLed. SetupMonitoredGroupsUI starts every slot with the off image.
        /// </summary>
        private System.Drawing.Image m_ImgLedOff;
        private System.Drawing.Image m_ImgLed;
        private System.Drawing.Image m_ImgLedOn;
        private System.Drawing.Image m_ImgDeleteMonitoredGroup;
        /// <summary>
        /// The three camp images match the hold, off and camped looks that
        /// UpdateGroupMonitoredCampingImage applies to each slot's camp button.
        /// EnableGroupMonitoredList and DeleteInvalidGroups reset the button to the off image.
        /// </summary>
        private System.Drawing.Image m_ImgCampHold;
        private System.Drawing.Image m_ImgCampOff;
        private System.Drawing.Image m_ImgCamped;
        /// <summary>
        /// Maps a slot (1 to 8) to the group ID this form filled or loaded into it. An entry means
        /// the slot is occupied, and the Locate buttons read the ID from here.
        /// </summary>
        Dictionary<int, string> m_GroupIndexToGroupID;
        Dictionary<int, CMonitoredGroup> m_GroupIDToGroupName;
        /// <summary>
        /// Supplies the DB interface used for every row fetch, write, delete and group lookup in
        /// this class. It also supplies the engine interface that gives the dispatcher ID stamped
        /// on new and replaced rows.
        /// </summary>
        IModuleLoader m_tModuleLoader;
        /// <summary>
        /// Loaded in setResourceManager. HandleGroupInsertion filters it by CDEGroupID to refuse a
        /// group already monitored in another slot.
        /// </summary>
        DataTable m_dtMonitoredList;
        /// <summary>
        /// Host services used across the class: debug and error logging, audit messages, the
        /// current call, presence state, the generic font, the map locate request and the refresh
        /// of the not-monitored view. Nearly every method logs through it, so those methods also
        /// depend on setResourceManager having run.
        /// </summary>
        DravaVel.IUIInterface m_tUIInterface;
        JavaScriptSerializer m_tJSONCreator;
        ArrayList m_tDeletedArray;
        /// <summary>
        /// Non-blocking popup for warnings such as a refused camp or a refused drop.
        /// setResourceManager creates it and SetupMonitoredGroupsUI sets its background and text
        /// areas, so it should not be shown before the form has loaded.
        /// </summary>
        TaskbarNotifier m_taskbarNotifier;
        /// <summary>
        /// Shared scratch buffer that nearly every method reuses: each one resets it and fetches a
        /// slot into it. Any callee that fetches (DeleteMonitoredGroupList,
        /// UpdateMonitoredGroupModified and others) overwrites it, so copy out the fields you need
        /// before calling one, as EndCallAlertOnPosition does.
        /// </summary>
        CDBMonitorGroupMessage m_tDBMonitorGroupMessage;
        /// <summary>
        /// Holds the camped slot's row, reset and fetched again before each use. A -1 from
        /// FetchMonitoredCampedGroupDetails means no slot is camped.
        /// </summary>
        CDBMonitorGroupMessage _campedMonitorGroupDetails;

        /// <summary>
        /// Filled in the constructor in slot order, so list index 0 holds slot 1 and index 7 holds
        /// slot 8. In this class only DeleteInvalidGroups reads it, to find slots without going
        /// through GetMonitroGroupCustomControl.
        /// </summary>
        List<MonitoredGroupControl.CustomControl> _monitorGroupControls = new List<MonitoredGroupControl.CustomControl>();

        /// <summary>
        /// Only controls and empty state are set up here; everything that needs resources waits for
        /// setResourceManager and Load. Handlers are wired after InitializeComponent because the
        /// slot controls must exist first.
        /// </summary>
        public frmMonitoredGroups()
        {
            // A failure anywhere in construction is shown in a window and swallowed. Any field
            // assigned after the failing step stays unset, and later methods that use it would
            // then throw.
            try
            {
                // Creates the eight slot controls and the layout panel. Every following line in
                // the constructor touches those controls, so this call must come first.
                InitializeComponent();

                m_btnFormCloseDisable = new Button();
                m_GroupIndexToGroupID = new Dictionary<int, string>();
                m_GroupIDToGroupName = new Dictionary<int, CMonitoredGroup>();
                m_tJSONCreator = new JavaScriptSerializer();
                m_tDeletedArray = new ArrayList();
                // Handler wiring needs the slot controls from InitializeComponent but no
                // resources, so it can run before setResourceManager. Drag handlers are not
                // attached here.
                InitializeEventHandlers();

                // Both message buffers live as long as the form and are reused by every method
                // instead of being created per call, which is why each method resets them before
                // use.
                m_tDBMonitorGroupMessage = new CDBMonitorGroupMessage();
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);

                _campedMonitorGroupDetails = new CDBMonitorGroupMessage();
                resetDefaultMonitorGroupMessage(ref _campedMonitorGroupDetails);

                // Gives DeleteInvalidGroups all eight slots without the per-slot switch.
                _monitorGroupControls.Add(groupBoxMonitoredGroup1); 
                _monitorGroupControls.Add(groupBoxMonitoredGroup2);
                _monitorGroupControls.Add(groupBoxMonitoredGroup3);
                _monitorGroupControls.Add(groupBoxMonitoredGroup4);
                _monitorGroupControls.Add(groupBoxMonitoredGroup5);
                _monitorGroupControls.Add(groupBoxMonitoredGroup6);
                _monitorGroupControls.Add(groupBoxMonitoredGroup7);
                _monitorGroupControls.Add(groupBoxMonitoredGroup8);

                this.Focus();
            }
            catch (Exception e)
            {
                // Errors are reported through the shared ExceptionManager and not rethrown, so the
                // caller receives a form object in either case.
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
        }


        /// <summary>
        /// Puts a message back to its defaults before each fetch or build, so fields from another
        /// slot never leak into a write. In this class IsSessionActive 0 marks a slot with a call
        /// session in progress and 1 marks an idle slot, so the default of 1 describes an idle row.
        /// IsGroupDeleted defaults to 1, which is why Add and Update set it to 0 explicitly.
        /// </summary>
        private void resetDefaultMonitorGroupMessage(ref CDBMonitorGroupMessage tDBMonitorGroupMessage)
        {
            // ActiveSessionID empty means no group session is recorded. The camping and call code
            // tests it with CompareTo(""), which also depends on this reset putting a string there
            // instead of null.
            tDBMonitorGroupMessage.ActiveSessionID      = "";
            tDBMonitorGroupMessage.CDEGroupID           = "";
            tDBMonitorGroupMessage.DispatcherID         = 0;
            tDBMonitorGroupMessage.GroupDisplayName     = "";
            tDBMonitorGroupMessage.GroupType            = 0;
            tDBMonitorGroupMessage.IsCamped             = false;
            tDBMonitorGroupMessage.IsGroupDeleted       = 1;
            tDBMonitorGroupMessage.IsSessionActive      = 1;
            // 0 is outside the 1-to-8 slot range, so a buffer that was reset but never filled
            // names no real slot.
            tDBMonitorGroupMessage.PositionIndex        = 0;
        }
        /// <summary>
        /// setResourceManager must run before the form loads, because SetupMonitoredGroupsUI reads
        /// m_resourceManager and the taskbar notifier created there.
        /// </summary>
        private void frmMonitoredGroups_Load(object sender, EventArgs e)
        {
            // From this point on every close request is cancelled, because FormClosing reads this
            // button's Enabled state.
            m_btnFormCloseDisable.Enabled = false;
            // Applies images and styling to all slots. Filling the slots with groups is a separate
            // public call, LoadMonitoredList, which expects this setup to have been done.
            SetupMonitoredGroupsUI();
        }

        /// <summary>
        /// Must be called before the form is shown. The steps run in this order because
        /// LoadResource needs the resource manager and UI interface assigned just above. Always
        /// returns 0; a failure is only shown in a window.
        /// </summary>
        public int setResourceManager(ref ResourceManager tResourceManager
                                        , ref IModuleLoader tModuleInterface
                                        , DravaVel.IUIInterface tUIInterface)
        {
            try
            {
                // Both ref parameters are only read here. The fields hold the same object
                // references the caller passed in.
                m_resourceManager = tResourceManager;
                m_tModuleLoader = tModuleInterface;
                m_tUIInterface = tUIInterface;
                // The monitored list is read into a DataTable here, and this class loads it
                // nowhere else. HandleGroupInsertion runs its duplicate-group filter against this
                // table.
                m_dtMonitoredList = m_tModuleLoader.GetDBInterface().GetMonitredList();
                LoadResource();
                // The notifier is created after LoadResource and before Load. The form's Load
                // step, through SetupMonitoredGroupsUI, then sets its background bitmap and its
                // title and content rectangles.
                m_taskbarNotifier = new TaskbarNotifier(m_tUIInterface);
                m_taskbarNotifier.SetResources();
                // GroupInfoMngr is reached through its static Instance. It receives the same
                // resource manager and module loader as this form.
                var instance = GroupInfoMngr.Instance;
                instance.Initialize(tResourceManager, m_tModuleLoader);

            }
            catch (Exception e)
            {
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            return 0;
        }
        /// <summary>
        /// Loads the nine slot images and then sets each control's camping literal. Returns 0 in
        /// every case. An exception here goes up to setResourceManager's catch, which shows it, so
        /// the rest of setResourceManager is skipped.
        /// </summary>
        private int LoadResource()
        {
            // The enter and exit lines use the runtime type name and the current method name. For
            // this form the enter line reads ENTER::DispatcherUI.frmMonitoredGroups.LoadResource,
            // and the same pattern appears in most methods.
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // ResourceManager.GetObject returns null for a missing name, so a missing image leaves
            // its field null instead of failing here.
            m_ImgCall                   = (System.Drawing.Image)m_resourceManager.GetObject("Call");
            m_ImgLocate                 = (System.Drawing.Image)m_resourceManager.GetObject("Locate");
            m_ImgLedOff                 = (System.Drawing.Image)m_resourceManager.GetObject("ledoff");
            m_ImgLed                    = (System.Drawing.Image)m_resourceManager.GetObject("led");
            m_ImgLedOn                  = (System.Drawing.Image)m_resourceManager.GetObject("ledon");
            m_ImgDeleteMonitoredGroup   = (System.Drawing.Image)m_resourceManager.GetObject("DeleteMonitoredGroup");

            m_ImgCampOff                = (System.Drawing.Image)m_resourceManager.GetObject("CampOff");
            m_ImgCamped                 = (System.Drawing.Image)m_resourceManager.GetObject("Camped");
            m_ImgCampHold               = (System.Drawing.Image)m_resourceManager.GetObject("CampHold");

            // Needs m_resourceManager for the camp-off text, which is why it runs here and not in
            // the constructor.
            SetCustomControlLiterals();

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        /// <summary>
        /// Being public, it can be called again at any time. Each call sets every slot's camping
        /// text to the camp-off string and clears the call activity tooltip, whatever the slot's
        /// real camping state.
        /// </summary>
        public void SetCustomControlLiterals()
        {
            // Every child of the layout panel is cast to CustomControl, so any other kind of
            // control added there would throw InvalidCastException.
            foreach (MonitoredGroupControl.CustomControl control in tableLayoutPanelMonitoredGroups.Controls)
            {
                control.CampingLiteral = m_resourceManager.GetString("frmMonitoredGroupCampOff");
                control.CallActivityToolTip = string.Empty;
            }
        }
        /// <summary>
        /// Hides the close button, camp button and LED of all eight slots by calling each per-slot
        /// helper. The helpers change only Visible, not Enabled.
        /// </summary>
        private void DisableAllControls()
        {
            DisableMonitoredGroup1();
            DisableMonitoredGroup2();
            DisableMonitoredGroup3();
            DisableMonitoredGroup4();
            DisableMonitoredGrou5();
            DisableMonitoredGroup6();
            DisableMonitoredGroup7();
            DisableMonitoredGroup8();
        }
        /// <summary>
        /// Hides slot 1's close button, camp button and LED. The other seven DisableMonitoredGroupN
        /// methods do the same for their own slot.
        /// </summary>
        private void DisableMonitoredGroup1()
        {
            groupBoxMonitoredGroup1.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup1.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup1.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup2()
        {
            groupBoxMonitoredGroup2.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup2.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup2.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup3()
        {
            groupBoxMonitoredGroup3.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup3.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup3.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup4()
        {
            groupBoxMonitoredGroup4.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup4.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup4.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGrou5()
        {
            groupBoxMonitoredGroup5.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup5.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup5.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup6()
        {
            groupBoxMonitoredGroup6.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup6.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup6.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup7()
        {
            groupBoxMonitoredGroup7.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup7.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup7.pictureBoxMissedCall.Visible = false;
        }
        private void DisableMonitoredGroup8()
        {
            groupBoxMonitoredGroup8.toolStripButtonClose.Visible = false;
            groupBoxMonitoredGroup8.toolStripButtonCampOff.Visible = false;
            groupBoxMonitoredGroup8.pictureBoxMissedCall.Visible = false;
        }
        /// <summary>
        /// Shows the same three controls of slot 1 again. Their Enabled state is left as it was, so
        /// a disabled control becomes visible but stays inert.
        /// </summary>
        private void EnableMonitoredGroup1()
        {
            groupBoxMonitoredGroup1.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup1.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup1.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup2()
        {
            groupBoxMonitoredGroup2.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup2.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup2.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup3()
        {
            groupBoxMonitoredGroup3.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup3.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup3.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup4()
        {
            groupBoxMonitoredGroup4.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup4.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup4.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGrou5()
        {
            groupBoxMonitoredGroup5.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup5.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup5.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup6()
        {
            groupBoxMonitoredGroup6.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup6.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup6.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup7()
        {
            groupBoxMonitoredGroup7.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup7.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup7.pictureBoxMissedCall.Visible = true;
        }
        private void EnableMonitoredGroup8()
        {
            groupBoxMonitoredGroup8.toolStripButtonClose.Visible = true;
            groupBoxMonitoredGroup8.toolStripButtonCampOff.Visible = true;
            groupBoxMonitoredGroup8.pictureBoxMissedCall.Visible = true;
        }

        /// <summary>
        /// Runs from Load, so the images from LoadResource must already be set. Every slot starts
        /// with the off LED and the delete and camp-off icons.
        /// </summary>
        private int SetupMonitoredGroupsUI()
        {
            // Title and accessible description share one resource string. GetString returns null
            // for a missing name, so both would become null.
            Text = m_resourceManager.GetString("frmMonitoredGroupsName");
            AccessibleDescription = m_resourceManager.GetString("frmMonitoredGroupsName");

            groupBoxMonitoredGroup1.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            // Each slot block removes the border, centres both toolbar icons, turns off scaling
            // for the delete icon only, and assigns the delete and camp-off images. Slots 2 to 8
            // repeat the same settings.
            groupBoxMonitoredGroup1.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup1.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup1.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup1.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup1.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup1.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup2.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup2.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup2.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup2.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup2.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup2.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup3.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup3.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup3.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup3.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup3.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup3.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup4.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup4.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup4.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup4.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup4.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup4.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup5.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup5.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup5.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup5.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup5.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup5.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup6.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup6.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup6.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup6.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup6.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup6.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup7.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup7.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup7.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup7.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup7.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup7.toolStripButtonCampOff.Image = m_ImgCampOff;

            groupBoxMonitoredGroup8.BorderStyle = BorderStyle.None;
            groupBoxMonitoredGroup8.toolStripButtonCampOff.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup8.toolStripButtonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            groupBoxMonitoredGroup8.toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            groupBoxMonitoredGroup8.toolStripButtonClose.Image = m_ImgDeleteMonitoredGroup;
            groupBoxMonitoredGroup8.toolStripButtonCampOff.Image = m_ImgCampOff;



            // The LED size mode, the off LED, and the call and locate images are then applied to
            // all eight slots. This is the look an empty or idle slot keeps until a stored row or
            // a call event changes it.
            groupBoxMonitoredGroup1.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup2.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup3.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup4.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup5.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup6.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup7.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup8.pictureBoxMissedCall.SizeMode = PictureBoxSizeMode.CenterImage;
            groupBoxMonitoredGroup1.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup2.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup3.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup4.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup5.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup6.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup7.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup8.pictureBoxMissedCall.Image = m_ImgLedOff;
            groupBoxMonitoredGroup1.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup2.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup3.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup4.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup5.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup6.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup7.btnCall.Image = m_ImgCall;
            groupBoxMonitoredGroup8.btnCall.Image = m_ImgCall;
            
            groupBoxMonitoredGroup1.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup2.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup3.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup4.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup5.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup6.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup7.btnLocate.Image = m_ImgLocate;
            groupBoxMonitoredGroup8.btnLocate.Image = m_ImgLocate;

            
            // The notifier gets its own Bitmap copy of the resource image. The title box spans y 8
            // to 23 and the content box starts at y 25, so they do not overlap; both are 200 wide.
            m_taskbarNotifier.SetBackgroundBitmap((System.Drawing.Image)new System.Drawing.Bitmap((System.Drawing.Image)m_resourceManager.GetObject("MonitorGroupNotification")), System.Drawing.Color.FromArgb(255, 0, 255));
            m_taskbarNotifier.EnableSelectionRectangle  = false;
            m_taskbarNotifier.TitleRectangle            = new System.Drawing.Rectangle(35, 8, 200, 15);
            m_taskbarNotifier.ContentRectangle          = new System.Drawing.Rectangle(25, 25, 200, 50);

            // Returns 0 in every case. An exception, for example from a missing notification
            // bitmap passed to the Bitmap constructor, is not caught here.
            return 0;
        }
        /// <summary>
        /// Rebuilds all eight slots from the database. Each stored slot is checked against the
        /// current group list: a group that no longer exists is removed, a renamed group has its
        /// new name written back, and camping or session state is restored on the controls.
        /// </summary>
        public int LoadMonitoredList()
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // One catch covers the whole loop. An exception on one slot stops the remaining slots
            // from loading, and it is logged and shown in a window.
            try
            {
                // Slot numbers are 1-based, matching GetMonitroGroupCustomControl.
                for (int i = 1; i <= 8; i++)
                {
                    // The buffer is reset before each fetch, so nothing from the previous slot's
                    // row stays in fields the fetch does not fill.
                    resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                    // -1 marks an empty slot, which keeps the default look set in
                    // SetupMonitoredGroupsUI.
                    if(-1 ==  m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(i, ref m_tDBMonitorGroupMessage))
                    {
                        continue;
                    }
                    // Trimming must come before the name comparison below; leftover padding would
                    // make an unchanged name look renamed.
                    m_tDBMonitorGroupMessage.GroupDisplayName   = m_tDBMonitorGroupMessage.GroupDisplayName.Trim();
                    m_tDBMonitorGroupMessage.CDEGroupID         = m_tDBMonitorGroupMessage.CDEGroupID.Trim();

                    // The trimmed ID is looked up in the current group list. The result picks one
                    // of three branches below: the group is gone, it was renamed, or it is
                    // unchanged.
                    string strCDEGroupName = m_tModuleLoader.GetDBInterface().GetGroupName(m_tDBMonitorGroupMessage.CDEGroupID);
                    // An empty name from GetGroupName means the group is gone from the group list.
                    if (strCDEGroupName.CompareTo("") == 0)
                    {
                        //When the Monitor group is not in the group list then remove the item from the database.
                        int iRet = DeleteMonitoredGroupList(m_tDBMonitorGroupMessage.PositionIndex);
                        // Enable runs after the delete on purpose. The delete's own Disable
                        // cleared the name, so this restores it and Disable with true below then
                        // shows the old name struck out. When the delete is deferred (1), the slot
                        // stays enabled with its old name until the call ends.
                        HandleEnableMonitoredGroups(m_tDBMonitorGroupMessage.PositionIndex, m_tDBMonitorGroupMessage.GroupDisplayName);
                        if (iRet == 0)
                        {
                            // The struck-out look also sets IsInvalidated. A later
                            // DeleteInvalidGroups call then turns this slot into an empty one.
                            HandleDisableMonitoredGroups(m_tDBMonitorGroupMessage.PositionIndex, m_tDBMonitorGroupMessage.GroupDisplayName, true);
                        }
                    }
                    else if (m_tDBMonitorGroupMessage.GroupDisplayName.CompareTo(strCDEGroupName) != 0)
                    {
                        // ContainsKey guards the Add, which would throw on a key left from an
                        // earlier load.
                        if (!m_GroupIndexToGroupID.ContainsKey(m_tDBMonitorGroupMessage.PositionIndex))
                        {
                            // The slot is recorded under its stored CDEGroupID, which the Locate
                            // button for that slot reads.
                            m_GroupIndexToGroupID.Add(m_tDBMonitorGroupMessage.PositionIndex, m_tDBMonitorGroupMessage.CDEGroupID);
                        }
                        // The map entry is added first so the slot counts as occupied. The current
                        // group name is then written into the row and the label.
                        UpdateMonitoredGroupModified(m_tDBMonitorGroupMessage.PositionIndex, strCDEGroupName);
                        // UpdateMonitoredGroupModified has fetched the row into the shared buffer
                        // again. The session and camping checks below therefore read that fetch,
                        // which now carries the new name.
                        HandleEnableMonitoredGroups(m_tDBMonitorGroupMessage.PositionIndex, strCDEGroupName);
                    }
                    else
                    {

                        // Unchanged name: the slot is mapped to its ID and enabled with the
                        // trimmed stored name.
                        if (!m_GroupIndexToGroupID.ContainsKey(m_tDBMonitorGroupMessage.PositionIndex))
                        {
                            m_GroupIndexToGroupID.Add(m_tDBMonitorGroupMessage.PositionIndex, m_tDBMonitorGroupMessage.CDEGroupID);
                        }
                        HandleEnableMonitoredGroups(m_tDBMonitorGroupMessage.PositionIndex, m_tDBMonitorGroupMessage.GroupDisplayName);
                    }
                    // A camped slot whose session is in progress gets a new group call at once, if
                    // the group still exists. HandleMakeCall treats source MONITOR_SETUP as camped
                    // and shows the camped icon with close locked.
                    if (m_tDBMonitorGroupMessage.IsSessionActive == 0 && m_tDBMonitorGroupMessage.IsCamped)
                    {
                        // When the group is no longer active, nothing more is done for this camped
                        // slot. It then shows neither the camped icon nor the activity LED.
                        if (m_tModuleLoader.GetDBInterface().IsGroupActive(m_tDBMonitorGroupMessage.CDEGroupID))
                        {
                            GroupCallReqDetails groupCallReqDetails = new GroupCallReqDetails();
                            groupCallReqDetails.ID = m_tDBMonitorGroupMessage.CDEGroupID;
                            groupCallReqDetails.NameList = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                            groupCallReqDetails.SourceID = MakeCallSource.MONITOR_SETUP;
                            CallStateManager.Instance.InitiateCall(groupCallReqDetails);
                        }
                    }
                    else if (m_tDBMonitorGroupMessage.IsSessionActive == 0)
                    {
                        // In session but not camped: the slot gets the eLedImage.LED look and its
                        // close button is locked, the same look a missed-call alert gives.
                        ChangeImage(m_tDBMonitorGroupMessage.PositionIndex, (int)eLedImage.LED);
                        DisableCloseButton(m_tDBMonitorGroupMessage.PositionIndex);
                    }
                    else if (m_tDBMonitorGroupMessage.IsCamped)
                    {
                        // Idle but camped: the camped icon is shown and close is locked. No call
                        // is placed, because no session is in progress on the row.
                        UpdateGroupMonitoredCampingImage(m_tDBMonitorGroupMessage.PositionIndex, MonitorGroupCampStatus.LedCamped);
                        DisableCloseButton(m_tDBMonitorGroupMessage.PositionIndex);
                    }
                }

            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Returns 0 even after an exception, so the caller cannot detect a failed load from
            // the return value.
            return 0;
        }

        private void frmMonitoredGroups_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The hidden button serves only as a flag. Load disables it and nothing in this class
            // enables it again, so the panel refuses every close request.
            e.Cancel = !m_btnFormCloseDisable.Enabled;
        }
        /// <summary>
        /// Wires click and hover handlers for each slot's call, locate, close and camp buttons.
        /// Each handler forwards to a shared method with its fixed slot number. Adding a slot means
        /// adding handlers here, a case in GetMonitroGroupCustomControl, an entry in
        /// _monitorGroupControls, and raising the bound of 8 in LoadMonitoredList.
        /// </summary>
        private void InitializeEventHandlers()
        {
            groupBoxMonitoredGroup1.btnCall.Click += new EventHandler(btnCall1_Click);
            groupBoxMonitoredGroup1.btnLocate.Click += new EventHandler(btnLocate1_Click);
            groupBoxMonitoredGroup1.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose1_Click);
            groupBoxMonitoredGroup1.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff1_Click);
            groupBoxMonitoredGroup1.btnCall.MouseHover += new EventHandler(btnCall1_MouseHover);
            groupBoxMonitoredGroup1.btnLocate.MouseHover += new EventHandler(btnLocate1_MouseHover);
            groupBoxMonitoredGroup1.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose1_MouseHover);
            groupBoxMonitoredGroup1.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff1_MouseHover);

            groupBoxMonitoredGroup2.btnCall.Click += new EventHandler(btnCall2_Click);
            groupBoxMonitoredGroup2.btnLocate.Click += new EventHandler(btnLocate2_Click);
            groupBoxMonitoredGroup2.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose2_Click);
            groupBoxMonitoredGroup2.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff2_Click);
            groupBoxMonitoredGroup2.btnCall.MouseHover += new EventHandler(btnCall2_MouseHover);
            groupBoxMonitoredGroup2.btnLocate.MouseHover += new EventHandler(btnLocate2_MouseHover);
            groupBoxMonitoredGroup2.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose2_MouseHover);
            groupBoxMonitoredGroup2.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff2_MouseHover);

            groupBoxMonitoredGroup3.btnCall.Click += new EventHandler(btnCall3_Click);
            groupBoxMonitoredGroup3.btnLocate.Click += new EventHandler(btnLocate3_Click);
            groupBoxMonitoredGroup3.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose3_Click);
            groupBoxMonitoredGroup3.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff3_Click);
            groupBoxMonitoredGroup3.btnCall.MouseHover += new EventHandler(btnCall3_MouseHover);
            groupBoxMonitoredGroup3.btnLocate.MouseHover += new EventHandler(btnLocate3_MouseHover);
            groupBoxMonitoredGroup3.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose3_MouseHover);
            groupBoxMonitoredGroup3.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff3_MouseHover);

            groupBoxMonitoredGroup4.btnCall.Click += new EventHandler(btnCall4_Click);
            groupBoxMonitoredGroup4.btnLocate.Click += new EventHandler(btnLocate4_Click);
            groupBoxMonitoredGroup4.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose4_Click);
            groupBoxMonitoredGroup4.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff4_Click);
            groupBoxMonitoredGroup4.btnCall.MouseHover += new EventHandler(btnCall4_MouseHover);
            groupBoxMonitoredGroup4.btnLocate.MouseHover += new EventHandler(btnLocate4_MouseHover);
            groupBoxMonitoredGroup4.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose4_MouseHover);
            groupBoxMonitoredGroup4.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff4_MouseHover);

            groupBoxMonitoredGroup5.btnCall.Click += new EventHandler(btnCall5_Click);
            groupBoxMonitoredGroup5.btnLocate.Click += new EventHandler(btnLocate5_Click);
            groupBoxMonitoredGroup5.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose5_Click);
            groupBoxMonitoredGroup5.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff5_Click);
            groupBoxMonitoredGroup5.btnCall.MouseHover += new EventHandler(btnCall5_MouseHover);
            groupBoxMonitoredGroup5.btnLocate.MouseHover += new EventHandler(btnLocate5_MouseHover);
            groupBoxMonitoredGroup5.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose5_MouseHover);
            groupBoxMonitoredGroup5.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff5_MouseHover);

            groupBoxMonitoredGroup6.btnCall.Click += new EventHandler(btnCall6_Click);
            groupBoxMonitoredGroup6.btnLocate.Click += new EventHandler(btnLocate6_Click);
            groupBoxMonitoredGroup6.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose6_Click);
            groupBoxMonitoredGroup6.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff6_Click);
            groupBoxMonitoredGroup6.btnCall.MouseHover += new EventHandler(btnCall6_MouseHover);
            groupBoxMonitoredGroup6.btnLocate.MouseHover += new EventHandler(btnLocate6_MouseHover);
            groupBoxMonitoredGroup6.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose6_MouseHover);
            groupBoxMonitoredGroup6.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff6_MouseHover);

            groupBoxMonitoredGroup7.btnCall.Click += new EventHandler(btnCall7_Click);
            groupBoxMonitoredGroup7.btnLocate.Click += new EventHandler(btnLocate7_Click);
            groupBoxMonitoredGroup7.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose7_Click);
            groupBoxMonitoredGroup7.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff7_Click);
            groupBoxMonitoredGroup7.btnCall.MouseHover += new EventHandler(btnCall7_MouseHover);
            groupBoxMonitoredGroup7.btnLocate.MouseHover += new EventHandler(btnLocate7_MouseHover);
            groupBoxMonitoredGroup7.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose7_MouseHover);
            groupBoxMonitoredGroup7.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff7_MouseHover);

            groupBoxMonitoredGroup8.btnCall.Click += new EventHandler(btnCall8_Click);
            groupBoxMonitoredGroup8.btnLocate.Click += new EventHandler(btnLocate8_Click);
            groupBoxMonitoredGroup8.toolStripButtonClose.Click += new EventHandler(toolStripButtonClose8_Click);
            groupBoxMonitoredGroup8.toolStripButtonCampOff.Click += new EventHandler(toolStripButtonCampOff8_Click);
            groupBoxMonitoredGroup8.btnCall.MouseHover += new EventHandler(btnCall8_MouseHover);
            groupBoxMonitoredGroup8.btnLocate.MouseHover += new EventHandler(btnLocate8_MouseHover);
            groupBoxMonitoredGroup8.toolStripButtonClose.MouseHover += new EventHandler(toolStripButtonClose8_MouseHover);
            groupBoxMonitoredGroup8.toolStripButtonCampOff.MouseHover += new EventHandler(toolStripButtonCampOff8_MouseHover);
        }
        /// <summary>
        /// Validates a drop onto a slot and then adds or replaces the group there. Returns -1 when
        /// the slot has a session in progress or the dropped group is the dispatcher's current
        /// call. Returns 1 when the user declines a replace or the group is already monitored
        /// elsewhere. Otherwise returns 0.
        /// </summary>
        private int HandleGroupInsertion(int nPositionIndex, CMonitoredGroup data)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Stays false for an empty slot, so only an occupied slot can get the camped wording
            // in the replace prompt.
            bool bIsCamped = false;
            // Starts at 1, so every path that reaches neither an add nor a confirmed replace
            // reports 1.
            int nResult = 1;
            resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
            // A 0 result means the slot has a stored row. An empty slot skips the session and
            // camping checks and goes straight to the current-call test.
            if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
            {
                if (m_tDBMonitorGroupMessage.IsSessionActive == 0)
                {
                    MessageBox.Show(m_resourceManager.GetString("frmMonitoredGroupActiveCantModify")
                                    , m_resourceManager.GetString("frmMonitoredGroup")
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Asterisk);
                    return -1;
                }
                // Kept only to choose the warning text if the slot is to be replaced.
                bIsCamped = m_tDBMonitorGroupMessage.IsCamped;
            }
            CurrentCallInfo tCurrCallInfo = m_tUIInterface.GetCurrentCallInfo();
            // The null check guards the comparison. With no current call, any group may go on to
            // the duplicate check.
            if (tCurrCallInfo != null
                && data.strGroupID.CompareTo(tCurrCallInfo.GroupID) == 0)
            {
                m_taskbarNotifier.Show(   m_resourceManager.GetString("frmMonitoredGroup")
                                        , m_resourceManager.GetString("frmMonitoredGroupAlreadyActiveCantMonitor")
                                        , 500
                                        , 3000
                                        , 500, NotificationStatus.Warning);
                return -1;

            }
            // DataTable.Select takes a filter expression, so quotes in the ID are doubled and a
            // null ID becomes empty. For example, ID A'B gives CDEGroupID = 'A''B'.
            string sSelectMonitredGroup = "CDEGroupID = '" + (data.strGroupID ?? "").Replace("'", "''") + "'";
            DataRow[] foundrows = m_dtMonitoredList.Select(sSelectMonitredGroup);
            // No row means the group is not yet monitored in any slot; a group already monitored
            // elsewhere is refused below.
            if ( foundrows.Count() == 0)
            {
                // The map is the occupancy test: an occupied slot is replaced only after the user
                // confirms.
                if (m_GroupIndexToGroupID.ContainsKey(nPositionIndex))
                {
                    // The two texts differ only in wording for a camped slot. Both ask the same
                    // Yes/No question, and No leaves nResult at 1.
                    string strText = null;
                    if (bIsCamped)
                    {
                        strText = m_resourceManager.GetString("frmMonitoredGroupCampedModify");
                    }
                    else
                    {
                        strText = m_resourceManager.GetString("frmMonitoredGroupAlreadyMonitored");
                    }
                    if (MessageBox.Show(strText
                                        , m_resourceManager.GetString("frmMonitoredGroup")
                                        , MessageBoxButtons.YesNo
                                        , MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // A replace writes IsCamped false, so a camped group loses camping when
                        // its slot is overwritten.
                        UpdateMonitoredGroupList(nPositionIndex, data, m_GroupIndexToGroupID[nPositionIndex].ToString());
                        // The result 0 depends only on the user's Yes. Whether the map and the
                        // look actually change depends on the database update inside
                        // UpdateMonitoredGroupList.
                        nResult = 0;
                    }
                }
                else
                {
                    // Reached only when the slot has no map entry, which keeps the Add inside
                    // AddMonitoredGroupList from meeting an existing key.
                    AddMonitoredGroupList(nPositionIndex, data);
                    // AddMonitoredGroupList returns 0 whatever the insert result, so a drop counts
                    // as accepted even if the database insert fails.
                    nResult = 0;
                }
            }
            else
            {
                // Any row with this group ID refuses the drop, including a row in the target slot
                // itself. Dropping a group onto the slot that already holds it therefore shows
                // this box too.
                MessageBox.Show( m_resourceManager.GetString("frmMonitoredGroupReplaceFail")
                               , m_resourceManager.GetString("frmMonitoredGroup")
                               , MessageBoxButtons.OK
                               , MessageBoxIcon.Asterisk);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return nResult;
        }
        /// <summary>
        /// The map entry and the enabled look follow only a successful insert; a failed insert
        /// leaves the slot as it was. Add throws on an existing key, so this must be reached only
        /// for a slot not yet in the map.
        /// </summary>
        private int AddMonitoredGroupList(int nPositionIndex, CMonitoredGroup data)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
            // The current dispatcher ID reported by the engine interface is stamped on the row.
            m_tDBMonitorGroupMessage.DispatcherID       = m_tModuleLoader.GetEngineInterface().GetDispatcherID();
            m_tDBMonitorGroupMessage.CDEGroupID         = data.strGroupID;
            m_tDBMonitorGroupMessage.GroupType          = data.nGroupType;
            m_tDBMonitorGroupMessage.PositionIndex      = nPositionIndex;
            m_tDBMonitorGroupMessage.GroupDisplayName   = data.strGroupName;
            m_tDBMonitorGroupMessage.IsSessionActive    = 1;
            m_tDBMonitorGroupMessage.IsGroupDeleted     = 0;
            m_tDBMonitorGroupMessage.IsCamped           = false;

            // Only a 0 result from the insert counts as success. Any other value leaves the map,
            // the slot's look and the audit log untouched.
            if (0 == m_tModuleLoader.GetDBInterface().InsertIntoMoniteredList(ref m_tDBMonitorGroupMessage))
            {
                m_GroupIndexToGroupID.Add(nPositionIndex, data.strGroupID);
                HandleEnableMonitoredGroups(nPositionIndex, data.strGroupName);
                // The audit text joins the name and the slot. For example, group Alpha at slot 3
                // gives ADD TO MONITOR GROUPS: Alpha, AT POSOTION:3.
                m_tUIInterface.postAuditMessage("MONITORGROUP"
                                               , "ADD TO MONITOR GROUPS: " + data.strGroupName + ", AT POSOTION:" + nPositionIndex
                                               , 0
                                               , "");
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Returns 0 whatever the insert result, so callers cannot tell success from failure by
            // the return value.
            return 0;
        }
        /// <summary>
        /// Overwrites the slot row with the new group. Fields not set here keep the reset defaults,
        /// so the new row starts idle with no session ID.
        /// </summary>
        private int UpdateMonitoredGroupList(int nPositionIndex, CMonitoredGroup data, string strExistingGroupID)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The row is built from scratch rather than fetched, unlike in
            // UpdateMonitoredGroupModified. The old row's session ID and session mark are replaced
            // by the reset values.
            resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
            m_tDBMonitorGroupMessage.DispatcherID       = m_tModuleLoader.GetEngineInterface().GetDispatcherID();
            m_tDBMonitorGroupMessage.CDEGroupID         = data.strGroupID;
            m_tDBMonitorGroupMessage.GroupType          = data.nGroupType;
            m_tDBMonitorGroupMessage.GroupDisplayName   = data.strGroupName;
            m_tDBMonitorGroupMessage.PositionIndex      = nPositionIndex;
            m_tDBMonitorGroupMessage.IsCamped           = false;
            m_tDBMonitorGroupMessage.IsGroupDeleted     = 0;

            // Only a 0 result updates the map and the slot. The indexer assignment replaces the
            // existing entry, and it would also add the key if it were missing.
            if (0 == m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage))
            {
                m_GroupIndexToGroupID[nPositionIndex] = data.strGroupID;
                HandleEnableMonitoredGroups(nPositionIndex, data.strGroupName);
                // Same audit format as the insert, with the UPDATE prefix and the new group's
                // name.
                m_tUIInterface.postAuditMessage("MONITORGROUP"
                                               , "UPDATE TO MONITOR GROUPS: " + data.strGroupName + ", AT POSOTION:" + nPositionIndex
                                               , 0
                                               , "");
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return 0;
        }
        /// <summary>
        /// Event overload: reads the slot and the new name from the event and returns the int
        /// overload's result, which is always 0.
        /// </summary>
        public int UpdateMonitoredGroupModified(CUIEvent data)
        {
            return UpdateMonitoredGroupModified(data.m_nPositionIndex, data.m_strGroupName);
        }
        /// <summary>
        /// Only the display name changes. The row is fetched, its name replaced and the row written
        /// back, so camping and session fields are kept.
        /// </summary>
        public int UpdateMonitoredGroupModified(int nPositionIndex, string strGroupName)
        {
            try
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);

                if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
                {
                    m_tDBMonitorGroupMessage.GroupDisplayName = strGroupName;
                    // The label and the audit follow only a 0 result from the write. A fetch that
                    // finds no row does nothing and still returns 0.
                    if (0 == m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage))
                    {
                        HandleModifiedMonitoredGroups(nPositionIndex, strGroupName);
                        m_tUIInterface.postAuditMessage("MONITORGROUP"
                                                        , "RENAME TO MONITOR GROUPS: " + strGroupName + ", AT POSOTION:" + nPositionIndex
                                                        , 0
                                                        , "");
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and shown but not rethrown. The method still writes its exit
                // line and returns 0.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return 0;
        }
        /// <summary>
        /// Returns -1 when the slot is empty or a write fails. Returns 1 when the slot has a
        /// session in progress, in which case removal is deferred by flagging IsGroupDeleted.
        /// Returns 0 when the row is gone and the slot has been cleared. IsServerDeleted only
        /// changes how the cleared slot looks.
        /// </summary>
        public int DeleteMonitoredGroupList(int nPositionIndex, bool IsServerDeleted = false)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Starts at -1. An empty slot, a failed write, or an exception before a success
            // assignment all report -1.
            int returnValue = -1;
            try
            {
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                if (-1 == m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage))
                {
                    return returnValue;
                }
                // A slot with a call in progress is not removed now; EndCallAlertOnPosition
                // completes the delete when that call ends.
                if (m_tDBMonitorGroupMessage.IsSessionActive == 0)
                {
                    // Only the deferred-delete flag is written. The row, the map entry and the
                    // slot's look all stay as they are until the call ends.
                    m_tDBMonitorGroupMessage.IsGroupDeleted = 1;
                    if (0 == m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage))
                    {
                        returnValue = 1;
                    }
                }
                else
                {
                    // Idle slot: the row is removed outright, and the map and look change only if
                    // the removal reports 0.
                    if (0 == m_tModuleLoader.GetDBInterface().DeleteFromMonitoredList(nPositionIndex))
                    {
                        // The name passed is empty. With IsServerDeleted false this clears the
                        // label. With true, the label keeps its current text, because
                        // DisableGroupMonitoredList blanks the label only in the false case.
                        HandleDisableMonitoredGroups(nPositionIndex, "", IsServerDeleted);
                        // Removing the map entry frees the slot for HandleGroupInsertion. Remove
                        // on a missing key just returns false.
                        m_GroupIndexToGroupID.Remove(nPositionIndex);
                        returnValue = 0;
                        // The audit uses GroupDisplayName from the fetch above. It is still in the
                        // buffer, because the delete call takes only the index.
                        m_tUIInterface.postAuditMessage("MONITORGROUP"
                                                        , "REMOVED FROM MONITOR GROUPS: " + m_tDBMonitorGroupMessage.GroupDisplayName + ", AT POSOTION:" + nPositionIndex
                                                        , 0
                                                        , "");
                    }
                    else
                    {
                        // A failed delete of an idle row shows a box with an empty caption and
                        // leaves returnValue at -1. The slot and its map entry are kept.
                        MessageBox.Show(m_resourceManager.GetString("frmMonitoredGroupUnableToDelete")
                                     , ""
                                     , MessageBoxButtons.OK
                                     , MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return returnValue;
        }

        /// <summary>
        /// Slots are 1-based, and any other index gives null. Every caller uses the result
        /// directly, so the index must be 1 to 8.
        /// </summary>
        MonitoredGroupControl.CustomControl GetMonitroGroupCustomControl(int nPositionIndex)
        {
            switch (nPositionIndex)
            {
                case 1:
                    return groupBoxMonitoredGroup1;
                case 2:
                    return groupBoxMonitoredGroup2;
                case 3:
                    return groupBoxMonitoredGroup3;
                case 4:
                    return groupBoxMonitoredGroup4;
                case 5:
                    return groupBoxMonitoredGroup5;
                case 6:
                    return groupBoxMonitoredGroup6;
                case 7:
                    return groupBoxMonitoredGroup7;
                case 8:
                    return groupBoxMonitoredGroup8;
                // Covers 0 and negative indexes. CallSessionStart and
                // MonitorGroupHandleCallDisconnected test for a position above 0 before they reach
                // calls that use it.
                default:
                    return null;
            }
        }

        private void HandleEnableMonitoredGroups(int nPositionIndex, string strGroupName)
        {
            EnableGroupMonitoredList(GetMonitroGroupCustomControl(nPositionIndex), strGroupName);
        }
        /// <summary>
        /// Changes only the label text. The font, the enabled state and the camping look stay as
        /// they are.
        /// </summary>
        private void HandleModifiedMonitoredGroups(int nPositionIndex,string strGroupName)
        {
            GetMonitroGroupCustomControl(nPositionIndex).toolStripLabelGroupName.Text = strGroupName;
        }
        /// <summary>
        /// IsServerDeleted defaults to false, which gives the empty-slot look.
        /// </summary>
        private void HandleDisableMonitoredGroups(int nPositionIndex, string strGroupName, bool IsServerDeleted = false)
        {
            DisableGroupMonitoredList(GetMonitroGroupCustomControl(nPositionIndex), strGroupName, IsServerDeleted);
        }

        /// <summary>
        /// Undoes both disabled looks: it restores visibility, background and IsInvalidated, and
        /// replaces the strikeout font with the generic font. The camp icon goes back to off.
        /// </summary>
        private void EnableGroupMonitoredList(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup, string strGroupName)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Visibility is restored first, because the server-deleted look hides these controls.
            groupBoxMonitoredGroup.tableLayoutPanelControl.Visible = true;
            groupBoxMonitoredGroup.pictureBoxMissedCall.Visible = true;
            groupBoxMonitoredGroup.btnCall.Visible = true;
            groupBoxMonitoredGroup.btnLocate.Visible = true;

            groupBoxMonitoredGroup.panelHolder.BackgroundImage = null;
            
            groupBoxMonitoredGroup.IsInvalidated = false;
            groupBoxMonitoredGroup.toolStripLabelGroupName.Text = strGroupName;
            // The font is taken from the host on each call, so the label follows the host's
            // current generic font rather than any font set earlier by ApplyFontSettings.
            groupBoxMonitoredGroup.toolStripLabelGroupName.Font = m_tUIInterface.GetGenericFont();
            groupBoxMonitoredGroup.pictureBoxMissedCall.Enabled = true;
            groupBoxMonitoredGroup.btnCall.Enabled = true;
            groupBoxMonitoredGroup.btnLocate.Enabled = true;
            // Close is always enabled here. Callers that need it locked, such as the camped and
            // in-session branches of LoadMonitoredList, call DisableCloseButton after this.
            groupBoxMonitoredGroup.toolStripButtonClose.Enabled = true;
            groupBoxMonitoredGroup.toolStripButtonCampOff.Enabled = true;
            // Only the image goes back to camp-off. CampingLiteral keeps whatever text it had.
            groupBoxMonitoredGroup.toolStripButtonCampOff.Image = m_ImgCampOff;
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Greys out a slot. With IsServerDeleted, the name stays visible and struck out, the
        /// controls are hidden, and IsInvalidated marks the slot for DeleteInvalidGroups. Otherwise
        /// the name is cleared and the slot looks empty.
        /// </summary>
        private void DisableGroupMonitoredList(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup, string strGroupName, bool IsServerDeleted)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // The strikeout font is built from slot 1's label font, whichever slot is passed in.
            System.Drawing.Font strikeFont = null;
            strikeFont                          = new System.Drawing.Font(groupBoxMonitoredGroup1.toolStripLabelGroupName.Font, System.Drawing.FontStyle.Strikeout);
            groupBoxMonitoredGroup.toolStripLabelGroupName.Font = strikeFont;
            groupBoxMonitoredGroup.pictureBoxMissedCall.Enabled = false;
            groupBoxMonitoredGroup.btnCall.Enabled              = false;
            groupBoxMonitoredGroup.btnLocate.Enabled            = false;
            groupBoxMonitoredGroup.toolStripButtonClose.Enabled = false;
            groupBoxMonitoredGroup.toolStripButtonCampOff.Enabled = false;
            // RemoveLiteral is cleared in both looks.
            groupBoxMonitoredGroup.RemoveLiteral = string.Empty;
            
            if (IsServerDeleted) 
            {
                groupBoxMonitoredGroup.IsInvalidated = true;
                groupBoxMonitoredGroup.pictureBoxMissedCall.Visible = false;
                groupBoxMonitoredGroup.btnCall.Visible = false;
                groupBoxMonitoredGroup.btnLocate.Visible = false;
                groupBoxMonitoredGroup.tableLayoutPanelControl.Visible = false;
                // Only the layout is set to Stretch. This method does not assign the background
                // image itself.
                groupBoxMonitoredGroup.panelHolder.BackgroundImageLayout = ImageLayout.Stretch;
            }
            else
            {
                groupBoxMonitoredGroup.toolStripLabelGroupName.Text = "";
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// The three camping looks are camped, off and hold. Hold is shown while another call is in
        /// progress and goes back to camped when that call disconnects; the row's IsCamped is not
        /// changed by hold.
        /// </summary>
        private void UpdateGroupMonitoredCampingImage(int nPositionIndex, MonitorGroupCampStatus campingStatus)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            // Each case resolves the control again for each property. Only the camping text and
            // the camp button image change here, and locking the close button is left to the
            // caller.
            switch (campingStatus)
            {
                case MonitorGroupCampStatus.LedCamped:
                    GetMonitroGroupCustomControl(nPositionIndex).CampingLiteral = m_resourceManager.GetString("frmMonitoredGroupCampOn");
                    GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonCampOff.Image = m_ImgCamped;
                    break;
                case MonitorGroupCampStatus.LedCampOff:
                    GetMonitroGroupCustomControl(nPositionIndex).CampingLiteral = m_resourceManager.GetString("frmMonitoredGroupCampOff");
                    GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonCampOff.Image = m_ImgCampOff;
                    break;
                case MonitorGroupCampStatus.LedCampHold:
                    GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonCampOff.Image = m_ImgCampHold;
                    GetMonitroGroupCustomControl(nPositionIndex).CampingLiteral = m_resourceManager.GetString("frmMonitoredGroupCampHold");
                    break;
                // Any other status leaves the slot unchanged.
                default:
                    break;
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Toggles camping for a slot, and at most one slot is camped at a time. With no slot
        /// camped, this slot becomes camped. Clicking the camped slot un-camps it. Clicking any
        /// other slot moves camping here. Nothing changes while the dispatcher has a call in
        /// progress.
        /// </summary>
        private void toolStripButtonCampOff_Click(int nPositionIndex)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);


            // Any non-empty session ID on the dispatcher's current call blocks every camping
            // change. The user only sees a warning popup.
            string call_SessionId = m_tUIInterface.GetCurrentCallInfo().SessionID;
            if (call_SessionId.CompareTo("") != 0)
            {
                m_taskbarNotifier.Show(m_resourceManager.GetString("frmMonitoredGroup")
                                       , m_resourceManager.GetString("frmMonitoredGroupWariningCapmpingEndCall")
                                       , 500
                                       , 3000
                                       , 500,NotificationStatus.Warning);
                m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return;
            }
            // A -1 here means no slot is camped yet.
            resetDefaultMonitorGroupMessage(ref _campedMonitorGroupDetails);
            if (-1 == m_tModuleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref _campedMonitorGroupDetails))
            {
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                // If no row is found for this slot, the click ends with no change and no message.
                if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
                {
                    // A group that is no longer active cannot be camped; the click is refused with
                    // a notice and the row is left unchanged.
                    if (!m_tModuleLoader.GetDBInterface().IsGroupActive(m_tDBMonitorGroupMessage.CDEGroupID))
                    {
                        m_taskbarNotifier.Show(m_resourceManager.GetString("frmMonitoredGroup")
                                               , m_resourceManager.GetString("frmMonitoredGroupCantnotCampDeletedGroup")
                                               , 500
                                               , 3000
                                               , 500, NotificationStatus.Warning);
                        return;
                    }              
                    // The icon, the audit and the close lock follow the write whatever
                    // UpdateMonitoredList returns.
                    m_tDBMonitorGroupMessage.IsCamped = true;
                    m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage);
                    UpdateGroupMonitoredCampingImage(nPositionIndex, MonitorGroupCampStatus.LedCamped);
                    // The bool is written as text, e.g. " Status::True".
                    m_tUIInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", nPositionIndex, " Status::" + m_tDBMonitorGroupMessage.IsCamped);
                    // Close is locked so a camped slot cannot be removed. Un-camping through this
                    // handler unlocks it again when the slot is idle.
                    DisableCloseButton(nPositionIndex);

                    // call_SessionId is empty at this point, so this joins whenever the slot
                    // already has a session ID recorded.
                    if (m_tDBMonitorGroupMessage.ActiveSessionID.CompareTo("") != 0
                        && m_tDBMonitorGroupMessage.ActiveSessionID.CompareTo(call_SessionId) != 0)
                    {
                        // The join uses the session ID stored on the slot. HandleMissedCallAlert,
                        // CallSessionStart and SetControlAccess write that ID.
                        JoinGroupCallReqDetails tJoinGroupReqDetails      = new JoinGroupCallReqDetails();
                        tJoinGroupReqDetails.ID                      = m_tDBMonitorGroupMessage.CDEGroupID;
                        tJoinGroupReqDetails.SessionID               = m_tDBMonitorGroupMessage.ActiveSessionID;
                        tJoinGroupReqDetails.NameList                = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                        CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails);
                    }
                }
            }
            else if (nPositionIndex == _campedMonitorGroupDetails.PositionIndex)
            {
                // _campedMonitorGroupDetails already holds this slot's row from the camped fetch
                // above. It is written back with IsCamped false without a second fetch.
                _campedMonitorGroupDetails.IsCamped = false;
                m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref _campedMonitorGroupDetails);
                UpdateGroupMonitoredCampingImage(nPositionIndex, MonitorGroupCampStatus.LedCampOff);
                m_tUIInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", nPositionIndex, " Status::" + _campedMonitorGroupDetails.IsCamped);
                // Close is unlocked only for an idle slot (1). A slot with a session in progress
                // keeps close locked until its call ends.
                if (_campedMonitorGroupDetails.IsSessionActive == 1)
                {
                    EnableCloseButton(nPositionIndex);
                }
            }
            else
            {
                // Moving camping from another slot to this one. This is refused if this slot's
                // group is gone; otherwise the old camped slot is cleared first.
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                // If no row is found for the new slot, the old camped slot stays camped and
                // nothing changes.
                if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
                {
                    if (!m_tModuleLoader.GetDBInterface().IsGroupActive(m_tDBMonitorGroupMessage.CDEGroupID))
                    {
                        m_taskbarNotifier.Show(m_resourceManager.GetString("frmMonitoredGroup")
                                               , m_resourceManager.GetString("frmMonitoredGroupCantnotCampDeletedGroup")
                                               , 500
                                               , 3000
                                               , 500, NotificationStatus.Warning);
                        return;
                    }
                    // The old camped row is cleared and written before the new one is set, so the
                    // rows never show two camped slots at once.
                    _campedMonitorGroupDetails.IsCamped = false;
                    m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref _campedMonitorGroupDetails);
                    UpdateGroupMonitoredCampingImage(_campedMonitorGroupDetails.PositionIndex, MonitorGroupCampStatus.LedCampOff);
                    m_tUIInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", nPositionIndex, " Status::" + _campedMonitorGroupDetails.IsCamped);
                    
                    // The old slot's close button comes back only if that slot is idle.
                    if (_campedMonitorGroupDetails.IsSessionActive == 1)
                    {
                        EnableCloseButton(_campedMonitorGroupDetails.PositionIndex);
                    }

                    m_tDBMonitorGroupMessage.IsCamped = true;
                    m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage);
                    UpdateGroupMonitoredCampingImage(nPositionIndex, MonitorGroupCampStatus.LedCamped);
                    m_tUIInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", nPositionIndex, " Status::" + m_tDBMonitorGroupMessage.IsCamped);
                    DisableCloseButton(nPositionIndex);
                    // Same join rule as the first branch: a session ID already stored on the new
                    // slot is joined at once.
                    if (m_tDBMonitorGroupMessage.ActiveSessionID.CompareTo("") != 0
                        && m_tDBMonitorGroupMessage.ActiveSessionID.CompareTo(call_SessionId) != 0)
                    {
                        JoinGroupCallReqDetails tJoinGroupReqDetails      = new JoinGroupCallReqDetails();
                        tJoinGroupReqDetails.ID                      = m_tDBMonitorGroupMessage.CDEGroupID;
                        tJoinGroupReqDetails.SessionID               = m_tDBMonitorGroupMessage.ActiveSessionID;
                        tJoinGroupReqDetails.NameList                = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                        CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails);
                    }
                }
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Runs when a call is made to a group. IsGroupMonitored gives the slot number, or a value
        /// of 0 or less when the group is not monitored. A secure call takes precedence over the
        /// call source.
        /// </summary>
        public void HandleMakeCall(string cdeGroupID, CallTypes callType, MakeCallSource source)
        {
            int nPositionIndex = 0;
            nPositionIndex = m_tModuleLoader.GetDBInterface().IsGroupMonitored(cdeGroupID);

            // A result of 0 or below means the group is not monitored, and nothing happens. On a
            // non-secure call, sources other than MONITOR_SETUP and DISPATCHER_MONITOR also leave
            // the slot unchanged.
            if (nPositionIndex > 0)
            {
                if (callType == CallTypes.secure)
                {            
                    // The secure path writes the in-session mark with a null session ID and locks
                    // close and call. This happens even when the call came from the slot's own
                    // button or from MONITOR_SETUP.
                    HandleOutgoingCallAlert(nPositionIndex);
                }
                else if (source == MakeCallSource.MONITOR_SETUP)
                {
                    // This source comes from LoadMonitoredList re-calling a camped slot. Only the
                    // look changes here; the row is not written.
                    UpdateGroupMonitoredCampingImage(nPositionIndex, MonitorGroupCampStatus.LedCamped);
                    DisableCloseButton(nPositionIndex);
                }
                else if(source == MakeCallSource.DISPATCHER_MONITOR)
                {
                    // A call placed from the slot's own call button: the row is marked in session
                    // with no session ID yet.
                    m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nPositionIndex, 0, "");
                }
            }
        }
        /// <summary>
        /// The indexer throws KeyNotFoundException for a slot with no mapped ID. The ID is sent as
        /// a one-element JSON array; for example, G1 gives ["G1"].
        /// </summary>
        private void btnLocate1_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[1];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate2_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[2];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }

        /// <summary>
        /// Each slot wrapper forwards to btnCall_Click with its number. A result of 0 re-enables
        /// that slot's call button, and any other result leaves the button as it was.
        /// </summary>
        private void btnCall1_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(1);
            if (_result == 0)
            {
                groupBoxMonitoredGroup1.btnCall.Enabled = true;
            }
        }
        private void btnCall3_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(3);
            if (_result == 0)
            {
                groupBoxMonitoredGroup3.btnCall.Enabled = true;
            }
        }
        private void btnCall2_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(2);
            if (_result == 0)
            {
                groupBoxMonitoredGroup2.btnCall.Enabled = true;
            }
        }
        private void btnCall4_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(4);
            if (_result == 0)
            {
                groupBoxMonitoredGroup4.btnCall.Enabled = true;
            }
        }
        private void btnCall5_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(5);
            if (_result == 0)
            {
                groupBoxMonitoredGroup5.btnCall.Enabled = true;
            }
        }
        private void btnCall6_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(6);
            if (_result == 0)
            {
                groupBoxMonitoredGroup6.btnCall.Enabled = true;
            }
        }
        private void btnCall7_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(7);
            if (_result == 0)
            {
                groupBoxMonitoredGroup7.btnCall.Enabled = true;
            }
        }
        private void btnCall8_Click(object sender, EventArgs e)
        {
            int _result = btnCall_Click(8);
            if (_result == 0)
            {
                groupBoxMonitoredGroup8.btnCall.Enabled = true;
            }
        }

        /// <summary>
        /// Calls the slot's group. With a session in progress, the existing session is joined if
        /// its ID is known; otherwise a new call is started. An idle slot always starts a new call.
        /// An empty slot or an exception ends in EVENT_FAILURE, and exceptions are only logged.
        /// </summary>
        private int btnCall_Click(int nPositionIndex)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Starts at 0. The join path below leaves it unchanged, so a join returns 0.
            int returnValue = 0;
            try
            {
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                // If no row is found for the slot, the code falls through to the EVENT_FAILURE
                // return at the end.
                if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
                {
                    if (m_tDBMonitorGroupMessage.IsSessionActive == 0)
                    {
                        // A group removed while the slot was in session cannot be called, so the
                        // user gets an error box instead.
                        if (!m_tModuleLoader.GetDBInterface().IsGroupActive(m_tDBMonitorGroupMessage.CDEGroupID))
                        {
                            MessageBox.Show(m_resourceManager.GetString("txtLogsMsgBoxCaptionGroup") + m_resourceManager.GetString("txtLogsMsgBoxTextDoesNotExist")
                                            , m_resourceManager.GetString("txtLogsMsgBoxCaptionCall")
                                            , MessageBoxButtons.OK
                                            , MessageBoxIcon.Error);
                            return (int)eEventResult.EVENT_FAILURE;
                        }

                        // A stored session ID means the group session is running, so the
                        // dispatcher joins it instead of starting another.
                        if (m_tDBMonitorGroupMessage.ActiveSessionID.CompareTo("") != 0)
                        {
                            JoinGroupCallReqDetails tJoinGroupReqDetails = new JoinGroupCallReqDetails();
                            tJoinGroupReqDetails.ID = m_tDBMonitorGroupMessage.CDEGroupID;
                            tJoinGroupReqDetails.SessionID = m_tDBMonitorGroupMessage.ActiveSessionID;
                            tJoinGroupReqDetails.NameList = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                            CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails);
                        }
                        else
                        {
                            // Session in progress but no session ID recorded yet: a new call is
                            // started with source DISPATCHER_LIST.
                            GroupCallReqDetails tJoinGroupReqDetails = new GroupCallReqDetails();
                            tJoinGroupReqDetails.ID         = m_tDBMonitorGroupMessage.CDEGroupID;
                            tJoinGroupReqDetails.NameList   = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                            tJoinGroupReqDetails.SourceID = MakeCallSource.DISPATCHER_LIST;
                            if (CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails) == 0)
                            {
                                returnValue = (int)eEventResult.EVENT_FAILURE;
                            }
                        }
                    }
                    else
                    {
                        // Idle slot: source DISPATCHER_MONITOR is what makes HandleMakeCall mark
                        // the row in session.
                        GroupCallReqDetails tJoinGroupReqDetails = new GroupCallReqDetails();
                        // The member names are read from the DB for the group ID and sent with the
                        // call request.
                        tJoinGroupReqDetails.ID         = m_tDBMonitorGroupMessage.CDEGroupID;
                        tJoinGroupReqDetails.NameList   = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                        tJoinGroupReqDetails.SourceID = MakeCallSource.DISPATCHER_MONITOR;
                        if (CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails) == 0)
                        {
                            returnValue = (int)eEventResult.EVENT_OK;
                        }
                        else
                        {
                            returnValue = (int)eEventResult.EVENT_FAILURE;
                        }
                    }
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return returnValue;
                }
            }
            catch (Exception e)
            {
                // Errors here are only logged, with no window, unlike most handlers in this class.
                // The method then returns EVENT_FAILURE.
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + e.ToString());
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return (int)eEventResult.EVENT_FAILURE;
        }
        private void btnLocate3_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[3];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate4_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[4];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate5_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[5];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate6_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[6];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate7_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[7];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }
        private void btnLocate8_Click(object sender, EventArgs e)
        {
            string strIDi       = m_GroupIndexToGroupID[8];
            string strIDs       = "[\"" + strIDi + "\"]";
            m_tUIInterface.mapGroupLocate(strIDs);
        }

        /// <summary>
        /// Each slot's camp and close buttons forward to the shared handlers with the slot number.
        /// The close handler discards DeleteMonitoredGroupList's result.
        /// </summary>
        private void toolStripButtonCampOff8_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(8);
        }
        private void toolStripButtonClose8_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(8);
        }
        private void toolStripButtonCampOff7_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(7);
        }
        private void toolStripButtonClose7_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(7);
        }
        private void toolStripButtonCampOff6_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(6);
        }
        private void toolStripButtonClose6_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(6);
        }
        private void toolStripButtonCampOff5_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(5);
        }
        private void toolStripButtonClose5_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(5);
        }
        private void toolStripButtonCampOff4_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(4);
        }
        private void toolStripButtonClose4_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(4);
        }
        private void toolStripButtonCampOff3_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(3);
        }
        private void toolStripButtonClose3_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(3);
        }
        private void toolStripButtonCampOff2_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(2);
        }
        private void toolStripButtonClose2_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(2);
        }
        private void toolStripButtonCampOff1_Click(object sender, EventArgs e)
        {
            toolStripButtonCampOff_Click(1);
        }
        private void toolStripButtonClose1_Click(object sender, EventArgs e)
        {
            DeleteMonitoredGroupList(1);
        }
        private void toolStripButtonCampOff1_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose1_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup1.toolStripButtonClose);
        }
        private void toolStripButtonCampOff2_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose2_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup2.toolStripButtonClose);
        }
        private void toolStripButtonCampOff3_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose3_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup3.toolStripButtonClose);
        }
        private void toolStripButtonCampOff4_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose4_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup4.toolStripButtonClose);
        }
        private void toolStripButtonCampOff5_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose5_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup5.toolStripButtonClose);
        }
        private void toolStripButtonCampOff6_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose6_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup6.toolStripButtonClose);
        }
        private void toolStripButtonCampOff7_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose7_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup7.toolStripButtonClose);
        }
        private void toolStripButtonCampOff8_MouseHover(object sender, EventArgs e)
        {
        }
        private void toolStripButtonClose8_MouseHover(object sender, EventArgs e)
        {
            showCloseToolTip(groupBoxMonitoredGroup8.toolStripButtonClose);
        }
        private void showCloseToolTip(ToolStripButton tControl)
        {
        }
        /// <summary>
        /// Shows the generic call text on the form's shared ToolTip, anchored to the hovered
        /// button.
        /// </summary>
        private void showCallToolTip(IWin32Window tControl)
        {
            toolTipMonitoredGroups.Show(m_resourceManager.GetString("txtGenericCall"), tControl);
        }
        private void showLocateToolTip(IWin32Window tControl)
        {
            toolTipMonitoredGroups.Show(m_resourceManager.GetString("txtGenericLocate"), tControl);
        }
        /// <summary>
        /// Each call and locate hover handler passes its own slot's button as the tooltip anchor.
        /// </summary>
        private void btnCall1_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup1.btnCall);
        }
        private void btnLocate1_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup1.btnLocate);
        }
        private void btnCall2_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup2.btnCall);
        }
        private void btnLocate2_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup2.btnLocate);
        }
        private void btnCall3_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup3.btnCall);
        }
        private void btnLocate3_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup3.btnLocate);
        }
        private void btnCall4_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup4.btnCall);
        }
        private void btnLocate4_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup4.btnLocate);
        }
        private void btnCall5_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup5.btnCall);
        }
        private void btnLocate5_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup5.btnLocate);
        }
        private void btnCall6_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup6.btnCall);
        }
        private void btnLocate6_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup6.btnLocate);
        }
        private void btnCall7_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup7.btnCall);
        }
        private void btnLocate7_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup7.btnLocate);
        }
        private void btnCall8_MouseHover(object sender, EventArgs e)
        {
            showCallToolTip(groupBoxMonitoredGroup8.btnCall);
        }
        private void btnLocate8_MouseHover(object sender, EventArgs e)
        {
            showLocateToolTip(groupBoxMonitoredGroup8.btnLocate);
        }


        /// <summary>
        /// A monitored group has a session the dispatcher is not in. The session is recorded on the
        /// slot and shown first. The dispatcher then joins automatically only when not on a call,
        /// when the slot is camped, and when presence is not BUSY.
        /// </summary>
        public void HandleMissedCallAlert(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {     
                // Written before the fetch below, so the row read back already carries this
                // session.
                m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(tEvent.m_nPositionIndex, 0, tEvent.m_strSessionID);
                MissedCallAlertOnPosition(tEvent.m_nPositionIndex);
                // IsNullOrEmpty is used here, so a null session ID also counts as no current call.
                if(string.IsNullOrEmpty(m_tUIInterface.GetCurrentCallInfo().SessionID))
                {
                    resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                    // The three tests run left to right and stop at the first false. The fetch
                    // fills the buffer before IsCamped is read, and presence is checked only for a
                    // camped slot.
                    if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tEvent.m_nPositionIndex, ref m_tDBMonitorGroupMessage) == 0 && m_tDBMonitorGroupMessage.IsCamped && m_tUIInterface.GetPresenceState() != DispatcherPresence.BUSY)
                    {
                          JoinGroupCallReqDetails tJoinGroupReqDetails = new JoinGroupCallReqDetails();
                          tJoinGroupReqDetails.ID = m_tDBMonitorGroupMessage.CDEGroupID;
                          // The session ID comes from the event, and it was just written to the
                          // row above.
                          tJoinGroupReqDetails.SessionID = tEvent.m_strSessionID;
                          tJoinGroupReqDetails.NameList = m_tModuleLoader.GetDBInterface().GetGroupMembersName(m_tDBMonitorGroupMessage.CDEGroupID);
                          CallStateManager.Instance.InitiateCall(tJoinGroupReqDetails);
                    }
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

        }
        /// <summary>
        /// Resolves the slot and applies the LED and close lock through the control overload.
        /// </summary>
        private void MissedCallAlertOnPosition(int nPositionIndex)
        {
            MissedCallAlertOnPosition(GetMonitroGroupCustomControl(nPositionIndex));
        }
        /// <summary>
        /// An outgoing secure call to a monitored group. The slot is marked in session with no
        /// session ID, and close and call stay locked until the end-call alert.
        /// </summary>
        public void HandleOutgoingCallAlert(int nPositionIndex)
        {
            try
            {

                // Written before the look changes, so the row is marked in session even if the
                // control update then throws into the catch.
                m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nPositionIndex, 0, null);
                OutgoingCallAlertOnPosition(GetMonitroGroupCustomControl(nPositionIndex));
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
        }
        /// <summary>
        /// Also used on disconnect. With no session ID on the row, the slot returns to idle: close
        /// is unlocked, the LED goes off and the row is marked 1. With a session ID the group
        /// session is still running, so the activity LED stays.
        /// </summary>
        public void HandleMonitoredGroupCallError(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The call button is re-enabled before the fetch, so it comes back even when the
                // slot has no row.
                EnableCallButton(tEvent);
                resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tEvent.m_nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
                {
                    string monitoredGroupSessionId = m_tDBMonitorGroupMessage.ActiveSessionID;
                    if (monitoredGroupSessionId.CompareTo("") == 0)
                    {
                        EnableCloseButton(tEvent.m_nPositionIndex);
                        // 0 is the off-LED case in ChangeImage, which also clears the activity
                        // tooltip.
                        ChangeImage(tEvent.m_nPositionIndex, 0);
                        // Marks the row idle (1) with a null session ID.
                        m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(tEvent.m_nPositionIndex, 1, null);
                    }
                    else
                    {
                        // The row still has a session ID: close stays as it was, and the row keeps
                        // its in-session mark.
                        ChangeImage(tEvent.m_nPositionIndex, (int)eLedImage.LED);
                    }
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Resolves the slot and passes the raw value on. An index outside 1 to 8 gives null, and
        /// the overload then throws.
        /// </summary>
        private void ChangeImage(int nPositionIndex, int eLedImage)
        {
            ChangeImage(GetMonitroGroupCustomControl(nPositionIndex), eLedImage);
        }
        /// <summary>
        /// Maps 0, 1 and 2 to the off, on and active LED images, with their highlights and
        /// tooltips; any other value leaves the slot unchanged. Inside this overload, eLedImage
        /// names the int parameter, which hides the enum type of the same name.
        /// </summary>
        private void ChangeImage(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup, int eLedImage)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            switch (eLedImage)
            {
                case 0:
                    groupBoxMonitoredGroup.pictureBoxMissedCall.Image = m_ImgLedOff;
                    groupBoxMonitoredGroup.HighLight(MonitorGroupState.CampedListening);

                    groupBoxMonitoredGroup.CallActivityToolTip = string.Empty;
                    break;
                case 1:
                    groupBoxMonitoredGroup.pictureBoxMissedCall.Image = m_ImgLedOn;
                    groupBoxMonitoredGroup.HighLight(MonitorGroupState.SendReceived);
                    // The tooltip joins two resource strings with one space; for example, strings
                    // A and B give "A B".
                    groupBoxMonitoredGroup.CallActivityToolTip = string.Format("{0} {1}", this.m_resourceManager.GetString("txtGenericJoined"), this.m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall"));
                    break;
                case 2:
                    groupBoxMonitoredGroup.pictureBoxMissedCall.Image = m_ImgLed;
                    groupBoxMonitoredGroup.HighLight(MonitorGroupState.Actived);
                    groupBoxMonitoredGroup.CallActivityToolTip = string.Format("{0} {1}", this.m_resourceManager.GetString("txtGenericActive"), this.m_resourceManager.GetString("txtGenericCallTypePrearrangedGroupCall"));
                    break;
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Only Enabled changes. Visibility is untouched, so a close button hidden by another
        /// method stays hidden.
        /// </summary>
        private void EnableCloseButton(int nPositionIndex)
        {
            GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonClose.Enabled = true;
        }
        private void DisableCloseButton(int nPositionIndex)
        {
            GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonClose.Enabled = false;
        }
        /// <summary>
        /// Public entry for events that need only the call button restored. It catches errors
        /// around the int overload, which has its own catch as well.
        /// </summary>
        public void EnableCallButton(CUIEvent tEvent)
        {
            try
            {
                EnableCallButton(tEvent.m_nPositionIndex);
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }

        }
        /// <summary>
        /// The try also covers an index outside 1 to 8, for which GetMonitroGroupCustomControl
        /// gives null.
        /// </summary>
        public void EnableCallButton(int nPositionIndex)
        {
            try
            {
                GetMonitroGroupCustomControl(nPositionIndex).btnCall.Enabled = true;
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
        }
       
        /// <summary>
        /// Shows the camped slot as on hold while another call runs. The audit status logged is the
        /// row's IsCamped, which hold leaves true.
        /// </summary>
        private void DisbaleCampingOnAnotherCallInprogress(CUIEvent tEvent)
        {
            resetDefaultMonitorGroupMessage(ref _campedMonitorGroupDetails);
            // A 0 result means some slot is camped. With none camped, nothing happens.
            if (m_tModuleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref _campedMonitorGroupDetails) == 0)
            {
                UpdateGroupMonitoredCampingImage(_campedMonitorGroupDetails.PositionIndex, MonitorGroupCampStatus.LedCampHold);
                m_tUIInterface.postAuditMessage("CAMPEDGROUP", "Camped Status Updated at Position::", _campedMonitorGroupDetails.PositionIndex, " Status::" + _campedMonitorGroupDetails.IsCamped);
            }
        }
        
        /// <summary>
        /// Any incoming call puts the camped slot, if there is one, on hold. Errors are logged and
        /// shown.
        /// </summary>
        public void MonitorGroupHandleIncomingCall(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                DisbaleCampingOnAnotherCallInprogress(tEvent);
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// A position above 0 means the ended call was on a monitored slot, which gets the same
        /// cleanup as a call error. Any camped slot then goes from hold back to camped.
        /// </summary>
        public void MonitorGroupHandleCallDisconnected(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Position 0 or below means the ended call was not on a monitored slot, so only
                // the camped-slot step runs.
                if (tEvent.m_nPositionIndex > 0)
                {
                    HandleMonitoredGroupCallError(tEvent);
                }
                // The camped slot goes back to camped on every disconnect, even one for a
                // different slot. This undoes the hold set by an incoming call or by
                // CallSessionStart.
                resetDefaultMonitorGroupMessage(ref _campedMonitorGroupDetails);
                if (m_tModuleLoader.GetDBInterface().FetchMonitoredCampedGroupDetails(ref _campedMonitorGroupDetails) == 0)
                {
                    m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, "Call Ended During Camped Monitor Group::" + _campedMonitorGroupDetails.GroupDisplayName + " Position::" + _campedMonitorGroupDetails.PositionIndex);
                    UpdateGroupMonitoredCampingImage(_campedMonitorGroupDetails.PositionIndex, MonitorGroupCampStatus.LedCamped);
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// A call on a monitored slot records the session and lights that slot, and if the slot is
        /// not the camped one, the camped slot is put on hold. A call on no slot (index 0 or less)
        /// always puts the camped slot on hold.
        /// </summary>
        public void CallSessionStart(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                if (tEvent.m_nPositionIndex > 0)
                {
                    // The session ID is recorded on the row first, so later joins and call errors
                    // can read it.
                    m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(tEvent.m_nPositionIndex, 0, tEvent.m_strSessionID);
                    CallSessionStart(tEvent.m_nPositionIndex);
                    resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
                    // The camped slot is not put on hold by its own call. A call on a slot that is
                    // not camped holds whichever slot is camped. If no row is found, the hold is
                    // skipped.
                    if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(tEvent.m_nPositionIndex, ref m_tDBMonitorGroupMessage) == 0 && !m_tDBMonitorGroupMessage.IsCamped)
                    {
                        DisbaleCampingOnAnotherCallInprogress(tEvent);
                    }
                }
                else
                {
                    // A call on no monitored slot holds the camped slot as well.
                    DisbaleCampingOnAnotherCallInprogress(tEvent);
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        private void CallSessionStart (int nPositionIndex) 
        {
        
            ChangeImage(nPositionIndex, (int)eLedImage.LED_SEND_RECEIVED);
        }
        /// <summary>
        /// Sets only the Enabled state of the slot's camp button.
        /// </summary>
        private void UpdateCampingButton(int nPositionIndex, bool isEnable)
        {
            GetMonitroGroupCustomControl(nPositionIndex).toolStripButtonCampOff.Enabled = isEnable;
        }
        /// <summary>
        /// When the expired list is present, each listed slot is ended and m_nPositionIndex is
        /// ignored.
        /// </summary>
        public void HandleMonitoredGroupEndCallAlert(CUIEvent tEvent)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                if (tEvent.m_tMonitercallAlertExpired != null)
                {
                    // Slots are ended in list order. The catch is outside the loop, so an
                    // exception on one slot stops the remaining slots.
                    for (int i = 0; i < tEvent.m_tMonitercallAlertExpired.Count; i++)
                    {
                        EndCallAlertOnPosition((int)tEvent.m_tMonitercallAlertExpired[i]);
                    }
                }
                else
                {
                    // Without a list, only the event's own slot is ended.
                    EndCallAlertOnPosition(tEvent.m_nPositionIndex);
                }
            }
            catch (Exception e)
            {
                m_tUIInterface.postLoggertNotification(eLogMesssageType.ERROR_MSG, " " + e.ToString());
                ExceptionManager.Instance.Display(e.Message, e, FormDisplayType.WINDOW);
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Runs when a slot's call ends. The control is updated first. The row is then fetched and
        /// its flags copied to locals, because DeleteMonitoredGroupList below fetches into the
        /// shared buffer again.
        /// </summary>
        private void EndCallAlertOnPosition(int nPositionIndex)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            // The control look changes even when the fetch below finds no row. In that case only
            // the look and the call button change.
            EndCallAlertOnPosition(GetMonitroGroupCustomControl(nPositionIndex));
            resetDefaultMonitorGroupMessage(ref m_tDBMonitorGroupMessage);
            if (m_tModuleLoader.GetDBInterface().FetchMonitoredGroupDetails(nPositionIndex, ref m_tDBMonitorGroupMessage) == 0)
            {
                string strGroupName     = m_tDBMonitorGroupMessage.GroupDisplayName;
                int    iGroupDeleted    = m_tDBMonitorGroupMessage.IsGroupDeleted;
                bool   bIsCamped        = m_tDBMonitorGroupMessage.IsCamped;
                // The session is marked idle in the row, and again through
                // UpdateMonitoredListSessionStatus, before any delete. DeleteMonitoredGroupList
                // removes only idle rows. On a row still marked in session it would just set
                // IsGroupDeleted again and return 1.
                m_tDBMonitorGroupMessage.IsSessionActive = 1;
                m_tModuleLoader.GetDBInterface().UpdateMonitoredList(ref m_tDBMonitorGroupMessage);
                // A camped slot keeps its close button locked even when idle; only un-camping
                // unlocks it.
                if (bIsCamped)
                {
                    // Even though the row is now idle, the close button stays locked for a camped
                    // slot.
                    DisableCloseButton(nPositionIndex);
                }
                else
                {
                    EnableCloseButton(nPositionIndex);
                }
                m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nPositionIndex, 1, "");
                // IsGroupDeleted 1 is the deferred delete that DeleteMonitoredGroupList leaves
                // when asked to remove a slot mid-call. Passing true gives the server-deleted
                // look: the name stays struck out, the controls are hidden and IsInvalidated is
                // set.
                if (iGroupDeleted == 1)
                {
                    DeleteMonitoredGroupList(nPositionIndex, true);
                }
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Close and call stay locked until EndCallAlertOnPosition runs for this slot.
        /// </summary>
        private void OutgoingCallAlertOnPosition(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            groupBoxMonitoredGroup.toolStripButtonClose.Enabled = false;
            groupBoxMonitoredGroup.btnCall.Enabled              = false;

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        private void MissedCallAlertOnPosition(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            // Sets the LED and locks close only. The call button stays enabled, so the dispatcher
            // can join the session from the slot through btnCall_Click.
            ChangeImage(groupBoxMonitoredGroup, (int)eLedImage.LED);
            groupBoxMonitoredGroup.toolStripButtonClose.Enabled = false;

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// The call button comes back here; the close button is decided by the int overload
        /// according to camping.
        /// </summary>
        private void EndCallAlertOnPosition(MonitoredGroupControl.CustomControl groupBoxMonitoredGroup)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            
            // Applies the eLedImage.LED_SEND_RECEIVED_CAMPED_LISTENING value through ChangeImage.
            ChangeImage(groupBoxMonitoredGroup, (int)eLedImage.LED_SEND_RECEIVED_CAMPED_LISTENING);
            
            groupBoxMonitoredGroup.btnCall.Enabled              = true;

            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void groupBoxMonitoredGroup1_DragDrop(object sender, DragEventArgs e)
        {
            // GetData returns null when the drag holds no CMonitoredGroup; the shared handler
            // ignores null.
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(1, data);
        }
        /// <summary>
        /// Every drag is accepted on enter; the payload is checked on drop.
        /// </summary>
        private void groupBoxMonitoredGroup1_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
       
        /// <summary>
        /// Slots 2 to 8 follow the same pattern as slot 1: read the payload, then forward it with
        /// the slot number.
        /// </summary>
        private void groupBoxMonitoredGroup2_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(2, data);
        }
        private void groupBoxMonitoredGroup2_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
       
        private void groupBoxMonitoredGroup3_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(3, data);
        }
        private void groupBoxMonitoredGroup3_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
        
        private void groupBoxMonitoredGroup4_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(4, data);
        }
        private void groupBoxMonitoredGroup4_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
       
        private void groupBoxMonitoredGroup5_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(5, data);
        }
        private void groupBoxMonitoredGroup5_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
        
        private void groupBoxMonitoredGroup6_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(6, data);
        }
        private void groupBoxMonitoredGroup6_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
        
        private void groupBoxMonitoredGroup7_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(7, data);
        }
        private void groupBoxMonitoredGroup7_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
       
        private void groupBoxMonitoredGroup8_DragDrop(object sender, DragEventArgs e)
        {
            CMonitoredGroup data = (CMonitoredGroup)e.Data.GetData(typeof(CMonitoredGroup));
            groupBoxMonitoredGroup_DragDrop(8, data);
        }

        /// <summary>
        /// Turns slots marked IsInvalidated by a server delete back into empty, disabled slots.
        /// Clearing IsInvalidated inside the loop is fine: Where is evaluated lazily, but the list
        /// itself is not changed.
        /// </summary>
        public void DeleteInvalidGroups()
       {
           var controls = _monitorGroupControls.Where(control => control.IsInvalidated);
           foreach (var binvalidateControlData in controls)
            {
                // Visibility comes back for everything the server-deleted look hid, but Enabled
                // stays false. The slot then looks empty and inert until a group is dropped on it.
                // The row and the map entry were removed earlier, on the delete's success path.
                binvalidateControlData.toolStripButtonClose.Visible             = true;
                binvalidateControlData.toolStripButtonCampOff.Visible           = true;
                binvalidateControlData.pictureBoxMissedCall.Visible             = true;
                binvalidateControlData.tableLayoutPanelControl.Visible          = true;
                binvalidateControlData.pictureBoxMissedCall.Visible             = true;
                binvalidateControlData.btnCall.Visible                          = true;
                binvalidateControlData.btnLocate.Visible                        = true;
                binvalidateControlData.panelHolder.BackgroundImage              = null;
                binvalidateControlData.IsInvalidated                            = false;
                binvalidateControlData.toolStripLabelGroupName.Text             = string.Empty;
                // The strikeout font is replaced with the host's generic font, and the label text
                // is cleared.
                binvalidateControlData.toolStripLabelGroupName.Font             = m_tUIInterface.GetGenericFont();
                binvalidateControlData.pictureBoxMissedCall.Enabled             = false;
                binvalidateControlData.btnCall.Enabled                          = false;
                binvalidateControlData.btnLocate.Enabled                        = false;
                binvalidateControlData.toolStripButtonClose.Enabled             = false;
                binvalidateControlData.toolStripButtonCampOff.Enabled           = false;
                binvalidateControlData.toolStripButtonCampOff.Image             = m_ImgCampOff;
            }
        }

        /// <summary>
        /// Null data is ignored. A group dragged from the history view is refused when
        /// IsGroupMonitoredSessionActive returns 0, with the same notice HandleGroupInsertion uses.
        /// </summary>
        private void groupBoxMonitoredGroup_DragDrop(int nPositionIndex, CMonitoredGroup data)
        {
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " ENTER::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (data != null )
            {        
                // History-view drops are checked first. The && skips the database call for every
                // other source.
                if (data.nSourceForm == (int)eMonitoredDragSource.HISTORYVIEW
                    && m_tModuleLoader.GetDBInterface().IsGroupMonitoredSessionActive(data.strGroupID) == 0)
                {
                    m_taskbarNotifier.Show(m_resourceManager.GetString("frmMonitoredGroup")
                                           , m_resourceManager.GetString("frmMonitoredGroupAlreadyActiveCantMonitor")
                                           , 500
                                           , 3000
                                           , 500, NotificationStatus.Information);
                    return ;
                }
                else if (HandleGroupInsertion(nPositionIndex, data) == 0)
                {
                    // A group from the not-monitored view arrives with a live session. The new
                    // slot is therefore marked in session with that ID and shown as active, and
                    // the other view is refreshed.
                    if (data.nSourceForm == (int)eMonitoredDragSource.NOTMONITOREDVIEW)
                    {
                        // The call button is re-enabled and then the session is recorded.
                        // SetControlAccess locks close but leaves call enabled, so the dispatcher
                        // can join from the slot.
                        EnableCallButton(nPositionIndex);
                        SetControlAccess(nPositionIndex, data.strSessionID);
                        // The host is asked to refresh the not-monitored view after the row and
                        // the look have changed.
                        m_tUIInterface.UpdateNonMonitorView();
                    }
                }
            }
            m_tUIInterface.postLoggertNotification(eLogMesssageType.DEBUG_MSG, " EXIT::" + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void groupBoxMonitoredGroup8_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }
       
        /// <summary>
        /// Records the session on the slot and applies the missed-call look, which locks close.
        /// </summary>
        private void SetControlAccess(int nPositionIndex, String strSessionID)
        {
            // Marks the row in session (0) with the dragged session's ID before changing the look.
            m_tModuleLoader.GetDBInterface().UpdateMonitoredListSessionStatus(nPositionIndex, 0, strSessionID);
            MissedCallAlertOnPosition(nPositionIndex);
        }
        /// <summary>
        /// Sets each slot's group-name label to the given generic font. A later
        /// EnableGroupMonitoredList or DeleteInvalidGroups sets the font again from GetGenericFont,
        /// and a disable replaces it with a strikeout font.
        /// </summary>
        public void ApplyFontSettings(System.Drawing.Font tHeaderFont, System.Drawing.Font tGenericFontFamily)
        {
            // Slots are resolved by number through GetMonitroGroupCustomControl, so all eight
            // labels change in one call.
            GetMonitroGroupCustomControl(1).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(2).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(3).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(4).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(5).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(6).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(7).toolStripLabelGroupName.Font = tGenericFontFamily;
            GetMonitroGroupCustomControl(8).toolStripLabelGroupName.Font = tGenericFontFamily;
        }
    }
}
