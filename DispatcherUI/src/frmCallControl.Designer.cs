namespace DispatcherUI
{
    partial class frmCallControl
    {
        /// <summary> 
        ///Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            this.components = new System.ComponentModel.Container();
            this.lblVolume = new System.Windows.Forms.Label();
            this.btnRecord = new System.Windows.Forms.Button();
            this.btnEnd = new System.Windows.Forms.Button();
            this.checkBoxMute = new System.Windows.Forms.CheckBox();
            this.btnTalk = new System.Windows.Forms.Button();
            this.lblTalker = new System.Windows.Forms.Label();
            this.cmbBoxParticipantList = new System.Windows.Forms.ComboBox();
            this.lblPushInformation = new System.Windows.Forms.Label();
            this.toolTipCallControl = new System.Windows.Forms.ToolTip(this.components);
            this.lblTalkerLiteral = new System.Windows.Forms.Label();
            this.lblGroupLiteral = new System.Windows.Forms.Label();
            this.lblGroupName = new System.Windows.Forms.Label();
            this.lblParticipationList = new System.Windows.Forms.Label();
            this.pnlCallType = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.picbxCallTypeBroadcast = new System.Windows.Forms.PictureBox();
            this.lblCallTypeBroadcast = new System.Windows.Forms.Label();
            this.dispPicture = new System.Windows.Forms.PictureBox();
            this.pnlCallType.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picbxCallTypeBroadcast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dispPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // lblVolume
            // 
            this.lblVolume.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblVolume.AutoSize = true;
            this.lblVolume.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVolume.Location = new System.Drawing.Point(10, 324);
            this.lblVolume.Name = "lblVolume";
            this.lblVolume.Size = new System.Drawing.Size(73, 15);
            this.lblVolume.TabIndex = 4;
            this.lblVolume.Text = "VolumeXXX";
            this.lblVolume.Visible = false;
            // 
            // btnRecord
            // 
            this.btnRecord.BackColor = System.Drawing.Color.Transparent;
            this.btnRecord.ForeColor = System.Drawing.Color.Transparent;
            this.btnRecord.Location = new System.Drawing.Point(131, 15);
            this.btnRecord.Name = "btnRecord";
            this.btnRecord.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnRecord.Size = new System.Drawing.Size(50, 50);
            this.btnRecord.TabIndex = 0;
            this.btnRecord.UseVisualStyleBackColor = false;
            this.btnRecord.Click += new System.EventHandler(this.btnRecord_Click);
            this.btnRecord.Paint += new System.Windows.Forms.PaintEventHandler(this.btnRecord_Paint);
            // 
            // btnEnd
            // 
            this.btnEnd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnEnd.Location = new System.Drawing.Point(180, 15);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnEnd.Size = new System.Drawing.Size(50, 50);
            this.btnEnd.TabIndex = 1;
            this.btnEnd.UseVisualStyleBackColor = true;
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
            this.btnEnd.Paint += new System.Windows.Forms.PaintEventHandler(this.btnEnd_Paint);
            // 
            // checkBoxMute
            // 
            this.checkBoxMute.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.checkBoxMute.AutoSize = true;
            this.checkBoxMute.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxMute.Location = new System.Drawing.Point(88, 349);
            this.checkBoxMute.Name = "checkBoxMute";
            this.checkBoxMute.Size = new System.Drawing.Size(15, 14);
            this.checkBoxMute.TabIndex = 2;
            this.checkBoxMute.UseVisualStyleBackColor = true;
            this.checkBoxMute.Visible = false;
            // 
            // btnTalk
            // 
            this.btnTalk.BackColor = System.Drawing.Color.Transparent;
            this.btnTalk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTalk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTalk.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.btnTalk.Location = new System.Drawing.Point(4, 14);
            this.btnTalk.Margin = new System.Windows.Forms.Padding(0);
            this.btnTalk.Name = "btnTalk";
            this.btnTalk.Size = new System.Drawing.Size(125, 125);
            this.btnTalk.TabIndex = 2;
            this.btnTalk.UseVisualStyleBackColor = false;
            this.btnTalk.Click += new System.EventHandler(this.btnTalk_Click);
            this.btnTalk.Paint += new System.Windows.Forms.PaintEventHandler(this.btnTalk_Paint);
            this.btnTalk.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTalk_MouseDown);
            this.btnTalk.MouseLeave += new System.EventHandler(this.btnTalk_MouseLeave);
            this.btnTalk.MouseHover += new System.EventHandler(this.btnTalk_MouseHover);
            this.btnTalk.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnTalk_MouseUp);
            // 
            // lblTalker
            // 
            this.lblTalker.AutoEllipsis = true;
            this.lblTalker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTalker.Location = new System.Drawing.Point(260, 69);
            this.lblTalker.Name = "lblTalker";
            this.lblTalker.Size = new System.Drawing.Size(130, 16);
            this.lblTalker.TabIndex = 0;
            this.lblTalker.Text = "Talker Name";
            this.lblTalker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbBoxParticipantList
            // 
            this.cmbBoxParticipantList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxParticipantList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbBoxParticipantList.FormattingEnabled = true;
            this.cmbBoxParticipantList.Location = new System.Drawing.Point(260, 111);
            this.cmbBoxParticipantList.Name = "cmbBoxParticipantList";
            this.cmbBoxParticipantList.Size = new System.Drawing.Size(130, 21);
            this.cmbBoxParticipantList.TabIndex = 1;
            // 
            // lblPushInformation
            // 
            this.lblPushInformation.AutoSize = true;
            this.lblPushInformation.Location = new System.Drawing.Point(18, 122);
            this.lblPushInformation.Name = "lblPushInformation";
            this.lblPushInformation.Size = new System.Drawing.Size(0, 13);
            this.lblPushInformation.TabIndex = 5;
            this.lblPushInformation.Visible = false;
            // 
            // lblTalkerLiteral
            // 
            this.lblTalkerLiteral.AutoEllipsis = true;
            this.lblTalkerLiteral.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTalkerLiteral.Location = new System.Drawing.Point(128, 69);
            this.lblTalkerLiteral.Name = "lblTalkerLiteral";
            this.lblTalkerLiteral.Size = new System.Drawing.Size(105, 16);
            this.lblTalkerLiteral.TabIndex = 9;
            this.lblTalkerLiteral.Text = "Talker:";
            this.lblTalkerLiteral.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblGroupLiteral
            // 
            this.lblGroupLiteral.AutoEllipsis = true;
            this.lblGroupLiteral.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGroupLiteral.Location = new System.Drawing.Point(128, 90);
            this.lblGroupLiteral.Name = "lblGroupLiteral";
            this.lblGroupLiteral.Size = new System.Drawing.Size(105, 16);
            this.lblGroupLiteral.TabIndex = 10;
            this.lblGroupLiteral.Text = "Group Name:";
            this.lblGroupLiteral.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblGroupName
            // 
            this.lblGroupName.AutoEllipsis = true;
            this.lblGroupName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGroupName.Location = new System.Drawing.Point(260, 90);
            this.lblGroupName.Name = "lblGroupName";
            this.lblGroupName.Size = new System.Drawing.Size(130, 18);
            this.lblGroupName.TabIndex = 11;
            this.lblGroupName.Text = "None";
            this.lblGroupName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblParticipationList
            // 
            this.lblParticipationList.AutoEllipsis = true;
            this.lblParticipationList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParticipationList.Location = new System.Drawing.Point(128, 111);
            this.lblParticipationList.Name = "lblParticipationList";
            this.lblParticipationList.Size = new System.Drawing.Size(105, 16);
            this.lblParticipationList.TabIndex = 12;
            this.lblParticipationList.Text = "Participators:";
            this.lblParticipationList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlCallType
            // 
            this.pnlCallType.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.pnlCallType.Controls.Add(this.tableLayoutPanel1);
            this.pnlCallType.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCallType.Location = new System.Drawing.Point(0, 157);
            this.pnlCallType.Name = "pnlCallType";
            this.pnlCallType.Size = new System.Drawing.Size(551, 15);
            this.pnlCallType.TabIndex = 14;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.picbxCallTypeBroadcast, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCallTypeBroadcast, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(551, 15);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // picbxCallTypeBroadcast
            // 
            this.picbxCallTypeBroadcast.Location = new System.Drawing.Point(178, 3);
            this.picbxCallTypeBroadcast.Name = "picbxCallTypeBroadcast";
            this.picbxCallTypeBroadcast.Size = new System.Drawing.Size(34, 9);
            this.picbxCallTypeBroadcast.TabIndex = 0;
            this.picbxCallTypeBroadcast.TabStop = false;
            // 
            // lblCallTypeBroadcast
            // 
            this.lblCallTypeBroadcast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCallTypeBroadcast.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCallTypeBroadcast.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.lblCallTypeBroadcast.Location = new System.Drawing.Point(218, 0);
            this.lblCallTypeBroadcast.Name = "lblCallTypeBroadcast";
            this.lblCallTypeBroadcast.Size = new System.Drawing.Size(154, 15);
            this.lblCallTypeBroadcast.TabIndex = 1;
            this.lblCallTypeBroadcast.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dispPicture
            // 
            this.dispPicture.Location = new System.Drawing.Point(236, 70);
            this.dispPicture.Name = "dispPicture";
            this.dispPicture.Size = new System.Drawing.Size(16, 16);
            this.dispPicture.TabIndex = 15;
            this.dispPicture.TabStop = false;
            // 
            // frmCallControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(551, 172);
            this.Controls.Add(this.dispPicture);
            this.Controls.Add(this.pnlCallType);
            this.Controls.Add(this.lblTalker);
            this.Controls.Add(this.cmbBoxParticipantList);
            this.Controls.Add(this.lblParticipationList);
            this.Controls.Add(this.lblGroupName);
            this.Controls.Add(this.lblGroupLiteral);
            this.Controls.Add(this.lblTalkerLiteral);
            this.Controls.Add(this.lblPushInformation);
            this.Controls.Add(this.lblVolume);
            this.Controls.Add(this.checkBoxMute);
            this.Controls.Add(this.btnEnd);
            this.Controls.Add(this.btnTalk);
            this.Controls.Add(this.btnRecord);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmCallControl";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCallControl_FormClosing);
            this.Load += new System.EventHandler(this.frmCallControl_Load);
            this.pnlCallType.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picbxCallTypeBroadcast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dispPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnTalk;
        private System.Windows.Forms.Label lblTalker;
        private System.Windows.Forms.ComboBox cmbBoxParticipantList;
        private System.Windows.Forms.Label lblVolume;
        private System.Windows.Forms.Button btnRecord;
        private System.Windows.Forms.Button btnEnd;
        private System.Windows.Forms.CheckBox checkBoxMute;
        private System.Windows.Forms.Label lblPushInformation;
        private System.Windows.Forms.ToolTip toolTipCallControl;
        private System.Windows.Forms.Label lblTalkerLiteral;
        private System.Windows.Forms.Label lblGroupLiteral;
        private System.Windows.Forms.Label lblGroupName;
        private System.Windows.Forms.Label lblParticipationList;
        private System.Windows.Forms.Panel pnlCallType;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox picbxCallTypeBroadcast;
        private System.Windows.Forms.Label lblCallTypeBroadcast;
        private System.Windows.Forms.PictureBox dispPicture;
    }
}
