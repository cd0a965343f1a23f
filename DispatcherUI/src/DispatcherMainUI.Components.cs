/*
 * Lays out the main dispatcher form. A top header holds a picture box, the dispatcher name, phone
 * and presence picker, and help, reset-layout and logout buttons, with logout disabled at first. A
 * themed docking panel fills the rest of the form. The layout also hooks two background workers,
 * the controls, and the form's load, close and key events to their handlers. Three small helpers
 * join two values with a comma, and one method refreshes the contacts view.
 */
#region Using directives

using CommonInterfaceInfrastructure;
using DeviceMonitor;
using DravaVel;
using ModuleLoader;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

#endregion Using directives

namespace DispatcherUI
{
    /// <summary>
    /// Cover Class
    /// </summary>
    public partial class DispatcherMainUI : System.Windows.Forms.Form, IUIInterface
    {
        #region Public Methods
        #endregion Public Methods

        #region Public Class Events
        #endregion Public Class Events

        #region Event Handlers
        #endregion Event Handlers

        #region Initilize slidableUI
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            this.backgroundWorkerLoadLibrary = new System.ComponentModel.BackgroundWorker();
            this.panelMainHeader = new System.Windows.Forms.Panel();
            this.pnlDispatcherInfo = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblNameTitle = new System.Windows.Forms.Label();
            this.lblDispatcherName = new System.Windows.Forms.Label();
            this.lblPhoneNoTitle = new System.Windows.Forms.Label();
            this.lblPhoneNo = new System.Windows.Forms.Label();
            this.lblPresenceTitle = new System.Windows.Forms.Label();
            this.imgCmbBoxDispatcherPresence = new DravaVel.DispatcherImgComboBox();
            this.pnlLogout = new System.Windows.Forms.Panel();
            this.btnHelpLink = new System.Windows.Forms.Button();
            this.btnLogOut = new System.Windows.Forms.Button();
            this.picMapProviderStatus = new System.Windows.Forms.PictureBox();
            this.pictureBoxInternetConnectivity = new System.Windows.Forms.PictureBox();
            this.btnResetLayout = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblTimerDisplay = new System.Windows.Forms.Label();
            this.toolTipMainWindow = new System.Windows.Forms.ToolTip(this.components);
            this.deviceBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.dockPanelMainController = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.panelMainHeader.SuspendLayout();
            this.pnlDispatcherInfo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlLogout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMapProviderStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternetConnectivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorkerLoadLibrary
            // 
            this.backgroundWorkerLoadLibrary.WorkerReportsProgress = true;
            this.backgroundWorkerLoadLibrary.WorkerSupportsCancellation = true;
            this.backgroundWorkerLoadLibrary.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerLoadLibrary_DoWork);
            this.backgroundWorkerLoadLibrary.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerLoadLibrary_ProgressChanged);
            this.backgroundWorkerLoadLibrary.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerLoadLibrary_RunWorkerCompleted);
            // 
            // panelMainHeader
            // 
            this.panelMainHeader.Controls.Add(this.pnlDispatcherInfo);
            this.panelMainHeader.Controls.Add(this.pnlLogout);
            this.panelMainHeader.Controls.Add(this.pictureBox1);
            this.panelMainHeader.Controls.Add(this.lblTimerDisplay);
            this.panelMainHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMainHeader.Location = new System.Drawing.Point(0, 0);
            this.panelMainHeader.Name = "panelMainHeader";
            this.panelMainHeader.Size = new System.Drawing.Size(1028, 43);
            this.panelMainHeader.TabIndex = 0;
            // 
            // pnlDispatcherInfo
            // 
            this.pnlDispatcherInfo.Controls.Add(this.tableLayoutPanel1);
            this.pnlDispatcherInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDispatcherInfo.Location = new System.Drawing.Point(174, 0);
            this.pnlDispatcherInfo.Name = "pnlDispatcherInfo";
            this.pnlDispatcherInfo.Size = new System.Drawing.Size(668, 43);
            this.pnlDispatcherInfo.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.imgCmbBoxDispatcherPresence, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(668, 43);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblNameTitle);
            this.panel1.Controls.Add(this.lblDispatcherName);
            this.panel1.Controls.Add(this.lblPhoneNoTitle);
            this.panel1.Controls.Add(this.lblPhoneNo);
            this.panel1.Controls.Add(this.lblPresenceTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(534, 19);
            this.panel1.TabIndex = 3;
            // 
            // lblNameTitle
            // 
            this.lblNameTitle.AutoSize = true;
            this.lblNameTitle.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblNameTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lblNameTitle.Location = new System.Drawing.Point(280, 0);
            this.lblNameTitle.Name = "lblNameTitle";
            this.lblNameTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblNameTitle.Size = new System.Drawing.Size(39, 16);
            this.lblNameTitle.TabIndex = 4;
            this.lblNameTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDispatcherName
            // 
            this.lblDispatcherName.AutoSize = true;
            this.lblDispatcherName.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDispatcherName.Location = new System.Drawing.Point(319, 0);
            this.lblDispatcherName.Name = "lblDispatcherName";
            this.lblDispatcherName.Padding = new System.Windows.Forms.Padding(0, 3, 10, 0);
            this.lblDispatcherName.Size = new System.Drawing.Size(20, 16);
            this.lblDispatcherName.TabIndex = 5;
            this.lblDispatcherName.Text = " ";
            this.lblDispatcherName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPhoneNoTitle
            // 
            this.lblPhoneNoTitle.AutoSize = true;
            this.lblPhoneNoTitle.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPhoneNoTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lblPhoneNoTitle.Location = new System.Drawing.Point(339, 0);
            this.lblPhoneNoTitle.Name = "lblPhoneNoTitle";
            this.lblPhoneNoTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblPhoneNoTitle.Size = new System.Drawing.Size(90, 16);
            this.lblPhoneNoTitle.TabIndex = 6;
            this.lblPhoneNoTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPhoneNo
            // 
            this.lblPhoneNo.AutoSize = true;
            this.lblPhoneNo.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPhoneNo.Location = new System.Drawing.Point(429, 0);
            this.lblPhoneNo.Name = "lblPhoneNo";
            this.lblPhoneNo.Padding = new System.Windows.Forms.Padding(0, 3, 10, 0);
            this.lblPhoneNo.Size = new System.Drawing.Size(20, 16);
            this.lblPhoneNo.TabIndex = 7;
            this.lblPhoneNo.Text = " ";
            this.lblPhoneNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPresenceTitle
            // 
            this.lblPresenceTitle.AutoSize = true;
            this.lblPresenceTitle.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPresenceTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
            this.lblPresenceTitle.Location = new System.Drawing.Point(449, 0);
            this.lblPresenceTitle.Name = "lblPresenceTitle";
            this.lblPresenceTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblPresenceTitle.Size = new System.Drawing.Size(85, 16);
            this.lblPresenceTitle.TabIndex = 8;
            this.lblPresenceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // imgCmbBoxDispatcherPresence
            // 
            this.imgCmbBoxDispatcherPresence.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgCmbBoxDispatcherPresence.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.imgCmbBoxDispatcherPresence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.imgCmbBoxDispatcherPresence.ImageList = null;
            this.imgCmbBoxDispatcherPresence.Indent = 0;
            this.imgCmbBoxDispatcherPresence.ItemHeight = 12;
            this.imgCmbBoxDispatcherPresence.Location = new System.Drawing.Point(543, 12);
            this.imgCmbBoxDispatcherPresence.Name = "imgCmbBoxDispatcherPresence";
            this.imgCmbBoxDispatcherPresence.Size = new System.Drawing.Size(122, 18);
            this.imgCmbBoxDispatcherPresence.TabIndex = 9;
            this.imgCmbBoxDispatcherPresence.SelectedIndexChanged += new System.EventHandler(this.imgCmbBoxDispatcherPresence_SelectedIndexChanged);
            // 
            // pnlLogout
            // 
            this.pnlLogout.Controls.Add(this.btnHelpLink);
            this.pnlLogout.Controls.Add(this.btnLogOut);
            this.pnlLogout.Controls.Add(this.picMapProviderStatus);
            this.pnlLogout.Controls.Add(this.pictureBoxInternetConnectivity);
            this.pnlLogout.Controls.Add(this.btnResetLayout);
            this.pnlLogout.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlLogout.Location = new System.Drawing.Point(842, 0);
            this.pnlLogout.Name = "pnlLogout";
            this.pnlLogout.Size = new System.Drawing.Size(186, 43);
            this.pnlLogout.TabIndex = 10;
            // 
            // btnHelpLink
            // 
            this.btnHelpLink.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnHelpLink.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnHelpLink.Location = new System.Drawing.Point(52, 3);
            this.btnHelpLink.Name = "btnHelpLink";
            this.btnHelpLink.Size = new System.Drawing.Size(39, 37);
            this.btnHelpLink.TabIndex = 11;
            this.btnHelpLink.UseVisualStyleBackColor = true;
            this.btnHelpLink.Click += new System.EventHandler(this.btnHelpLink_Click);
            // 
            // btnLogOut
            // 
            this.btnLogOut.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnLogOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnLogOut.Enabled = false;
            this.btnLogOut.Location = new System.Drawing.Point(142, 3);
            this.btnLogOut.Name = "btnLogOut";
            this.btnLogOut.Size = new System.Drawing.Size(40, 37);
            this.btnLogOut.TabIndex = 13;
            this.btnLogOut.UseVisualStyleBackColor = true;
            this.btnLogOut.Click += new System.EventHandler(this.btnLogOut_Click);
            this.btnLogOut.MouseHover += new System.EventHandler(this.btnLogOut_MouseHover);
            // 
            // picMapProviderStatus
            // 
            this.picMapProviderStatus.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.picMapProviderStatus.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picMapProviderStatus.Location = new System.Drawing.Point(9, 3);
            this.picMapProviderStatus.Name = "picMapProviderStatus";
            this.picMapProviderStatus.Size = new System.Drawing.Size(39, 37);
            this.picMapProviderStatus.TabIndex = 17;
            this.picMapProviderStatus.TabStop = false;
            this.picMapProviderStatus.MouseHover += new System.EventHandler(this.picMapProviderStatus_MouseHover);
            // 
            // pictureBoxInternetConnectivity
            // 
            this.pictureBoxInternetConnectivity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pictureBoxInternetConnectivity.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBoxInternetConnectivity.Location = new System.Drawing.Point(-32, 3);
            this.pictureBoxInternetConnectivity.Name = "pictureBoxInternetConnectivity";
            this.pictureBoxInternetConnectivity.Size = new System.Drawing.Size(39, 37);
            this.pictureBoxInternetConnectivity.TabIndex = 18;
            this.pictureBoxInternetConnectivity.TabStop = false;
            this.pictureBoxInternetConnectivity.Visible = false;
            // 
            // btnResetLayout
            // 
            this.btnResetLayout.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnResetLayout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnResetLayout.Location = new System.Drawing.Point(97, 3);
            this.btnResetLayout.Name = "btnResetLayout";
            this.btnResetLayout.Size = new System.Drawing.Size(39, 37);
            this.btnResetLayout.TabIndex = 12;
            this.btnResetLayout.UseVisualStyleBackColor = true;
            this.btnResetLayout.Click += new System.EventHandler(this.btnResetLayout_Click);
            this.btnResetLayout.MouseHover += new System.EventHandler(this.btnResetLayout_MouseHover);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(174, 43);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // lblTimerDisplay
            // 
            this.lblTimerDisplay.AutoSize = true;
            this.lblTimerDisplay.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTimerDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTimerDisplay.ForeColor = System.Drawing.Color.DimGray;
            this.lblTimerDisplay.Location = new System.Drawing.Point(1028, 0);
            this.lblTimerDisplay.Name = "lblTimerDisplay";
            this.lblTimerDisplay.Size = new System.Drawing.Size(0, 26);
            this.lblTimerDisplay.TabIndex = 12;
            // 
            // deviceBackgroundWorker
            // 
            this.deviceBackgroundWorker.WorkerReportsProgress = true;
            this.deviceBackgroundWorker.WorkerSupportsCancellation = true;
            this.deviceBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.deviceBackgroundWorker_DoWork);
            // 
            // dockPanelMainController
            // 
            this.dockPanelMainController.ActiveAutoHideContent = null;
            this.dockPanelMainController.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanelMainController.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanelMainController.DockLeftPortion = 0.27D;
            this.dockPanelMainController.DockTopPortion = 0.21D;
            this.dockPanelMainController.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanelMainController.Location = new System.Drawing.Point(0, 43);
            this.dockPanelMainController.Name = "dockPanelMainController";
            this.dockPanelMainController.Size = new System.Drawing.Size(1028, 699);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanelMainController.Theme = new DispatcherDockTheme(dockPanelSkin1);
            this.dockPanelMainController.TabIndex = 14;
            // 
            // DispatcherMainUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 742);
            this.Controls.Add(this.dockPanelMainController);
            this.Controls.Add(this.panelMainHeader);
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.Name = "DispatcherMainUI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DispatcherMainUI_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DispatcherMainUI_FormClosed);
            this.Load += new System.EventHandler(this.DispatcherMainUI_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DispatcherMainUI_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DispatcherMainUI_KeyUp);
            this.panelMainHeader.ResumeLayout(false);
            this.panelMainHeader.PerformLayout();
            this.pnlDispatcherInfo.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlLogout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMapProviderStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternetConnectivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Initilize slidableUI

        #region Private Class Methods

        /// <summary>
        /// Uses string.Concat, so a null argument becomes empty text: 5 and 7 give "5,7", and null
        /// and 7 give ",7".
        /// </summary>
        private static object JoinWithComma(object first, object second)
        {
            return string.Concat(first, ",", second);
        }

        private static object JoinPairWithComma(object first, object second)
        {
            return string.Concat(first, ",", second);
        }

        private static object JoinValuesWithComma(object first, object second)
        {
            return string.Concat(first, ",", second);
        }

        #endregion Private Class Methods
        
        #region Button Click event handler
        #endregion Button Click event handler



        private void UpdateDockPanelList()
        {
            ModuleLoader.CUIEvent tEvent1 = new ModuleLoader.CUIEvent();
            // Passes a freshly built event object by reference, so the callee may replace it.
            _frmContactsGroups.updateContacts(ref tEvent1);
        }
    }
}
