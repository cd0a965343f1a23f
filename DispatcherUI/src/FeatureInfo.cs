using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ModuleLoader;
using System.Resources;
using DravaVel;
using DispatcherShared;

namespace DispatcherUI
{
    /// <summary>
    /// This class holds all variables and methods related to features.
    /// </summary>
    public partial class FeatureInfo : Form
    {
        #region Private Members

        /// <summary>
        /// This variable holds the features details.
        /// </summary>
        private List<FeatureDetails> features;

        /// <summary>
        /// This variable holds the resource manager.
        /// </summary>
        private ResourceManager _resourceManager;

        /// <summary>
        /// This variable holds the client capabilities.
        /// </summary>
        private long _cleintCapabilities = 0;

        /// <summary>
        /// This variable defines the ListBox of Image.
        /// </summary>
        private ImageListBox featureList = new ImageListBox();

        /// <summary>
        /// This variable defines the list containing all the images.
        /// </summary>
        private ImageList imageList;

        /// <summary>
        /// This variable holds the tooltip.
        /// </summary>
        private ToolTip tlpGeneric = new ToolTip();

        /// <summary>
        /// This variable holds the index of the image.
        /// </summary>
        private int _index = 0;

        /// <summary>
        /// This vairable holds the image avilable, used in case feature is present | enabled.
        /// </summary>
        private Image _avilable;

        /// <summary>
        /// This variable holds the image unavilable, used in case feature is not present | enabled.
        /// </summary>
        private Image _unavilable;

        #endregion

        #region Public Methods

        /// <summary>
        /// This constructor provides the client capabilties and resource manager.
        /// </summary>
        /// <param name="cleintCapabilities"></param>
        /// <param name="resourceManager"></param>
        public FeatureInfo(long cleintCapabilities, ResourceManager resourceManager)
        {
            InitializeComponent();

            _cleintCapabilities = cleintCapabilities;
            // Both fields must be set before SetResource, which reads the resource manager for the
            // images and texts.
            _resourceManager = resourceManager;

            SetResource();

            //add listbox to pnl
            this.pnlFeatures.Controls.Add(featureList);

            //set style
            SetStyle();

            // Both collections must exist before the two populate calls below. PopulateFeatureInfo
            // must run first, because PopulateImageList reads the IsEnabled flags it sets.
            imageList = new ImageList();
            features = new List<FeatureDetails>();

            //populate details of all features
            PopulateFeatureInfo();

            //populate image list
            PopulateImageList();

            // Enter and Escape both close the window, since btnClose is also the CancelButton.
            AcceptButton = btnClose;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method sets the style.
        /// </summary>
        private void SetStyle()
        {
            featureList.Dock = DockStyle.Fill;
            featureList.DrawMode = DrawMode.OwnerDrawFixed;
            // With OwnerDrawFixed every row gets this same 30-pixel height.
            featureList.ItemHeight = 30;

            featureList.BackColor = System.Drawing.Color.AliceBlue;
            this.lblHeading.BackColor = System.Drawing.Color.AliceBlue;
            this.pnlFooter.BackColor = System.Drawing.Color.AliceBlue;
            this.pnlFeatures.BackColor = System.Drawing.Color.AliceBlue;
        }

        /// <summary>
        /// This method sets the resources.
        /// </summary>
        private void SetResource()
        {
            //set availability image
            _avilable = (Image)_resourceManager.GetObject("FeatureEnabled");

            //set unavilability image
            _unavilable = (Image)_resourceManager.GetObject("FeatureDisabled");

            //window heading
            this.Text = _resourceManager.GetString("supportedFeatureInfo");

            //close btn
            btnClose.Text = _resourceManager.GetString("txtGenericClose");
            tlpGeneric.SetToolTip(btnClose, _resourceManager.GetString("txtGenericClose"));
        }

        /// <summary>
        /// This method populates the image list.
        /// </summary>
        private void PopulateImageList()
        {
            featureList.ImageList = imageList;
            // Each shown feature adds exactly one image and one item, so an item's image index
            // equals its image's position in imageList. Hidden features add neither. For example,
            // if the second of three features is hidden, the third gets index 1.
            foreach (FeatureDetails detail in features)
            {
                //if particular feature needs to be shown in dispatcher
                if (detail.ShowInDispatcher)
                {
                    //populate image with availability icon
                    if (detail.IsEnabled)
                        imageList.Images.Add(_avilable);
                    else
                        imageList.Images.Add(_unavilable);

                    //add to list box
                    featureList.Items.Add(new ListBoxItem(detail.FeatureName, _index));
                    // _index is a field and is never reset. It stays aligned with imageList only
                    // while neither is cleared.
                    _index++;
                }
            }
        }

        /// <summary>
        /// This method populates the feature informations.
        /// </summary>
        private void PopulateFeatureInfo()
        {
            //preparing all features
            features.Add(new FeatureDetails(_resourceManager.GetString("instaPoC"), 0x01, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("missCallAlert"), 0x02, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("endCallAlert"), 0x04, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("location"), 0x08, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("supervisory"), 0x10, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("PoCOverwifi"), 0x10000, false, true));
            features.Add(new FeatureDetails(_resourceManager.GetString("talkgroupscanning"), 0x10000000, false, true));
            // List order is display order, so this 0x20 entry appears after the 0x10000 and
            // 0x10000000 entries despite its lower bit.
            features.Add(new FeatureDetails(_resourceManager.GetString("txtBroadcastGrp_FB"), 0x20, false, true));

            //set enabled features
            SetFeatureAccess(_cleintCapabilities);
        }

        /// <summary>
        /// This method sets the feature access based on the client capabilities.
        /// </summary>
        /// <param name="cleintCapabilities"></param>
        private void SetFeatureAccess(long cleintCapabilities)
        {
            long feature;

            foreach (FeatureDetails detail in features)
            {
                // Any feature whose bit is set in the mask is marked enabled; none is set back to
                // disabled here. For example, a mask of 0x21 enables the 0x01 and 0x20 entries and
                // leaves the rest as constructed.
                feature = cleintCapabilities & detail.FeatureBit;
                if (feature != 0)
                {
                    detail.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// This method is executed when user clicks on the Close button. This exits the current window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            //close window
            this.Close();
        }
        #endregion
    }
}
