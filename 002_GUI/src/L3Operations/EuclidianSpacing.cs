/*
 * A Windows Forms dialog that edits a caller-supplied CEuclidianSpacing operator. The caller must
 * set Operator and fill Labels before showing it. Labels supplies the choices for every label
 * combo box, and OriginalImage is passed on when a zone is picked. On Shown, missing label fields
 * trigger a reset to defaults, and SetControlsValues copies the operator into the controls. From
 * then on, each control's change handler writes straight back into the operator, so edits land
 * immediately rather than on OK. The mode radio pair switches between the horizontal and vertical
 * layouts, which share the same operator fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using Agora.Utilities;
using Agora.Model.OperatorLevel3;

namespace GUI.L3Operations
{
    /// <summary>
    /// Form to set the parameters of the operator "euclidian spacing".
    /// </summary>
    public class EuclidianSpacing : Form
    {
        /// <summary>
        /// Get or set the image the user has opened.
        /// </summary>
        public Bitmap OriginalImage { get; set; }

        /// <summary>
        /// Get or set the availables labels.
        /// </summary>
        public List<string> Labels { get; set; }

        /// <summary>
        /// Get or set the availables Dimensions.
        /// </summary>
        public int NbDimensions { get; set; }

        /// <summary>
        /// Get or set the operator.
        /// </summary>
        public CEuclidianSpacing Operator { get; set; }

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing && (components != null)) { components.Dispose(); } base.Dispose(disposing); }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds and places every control. Each property is set before its handler is attached, so
        /// no handler runs here while Operator may still be null. The left and top label combos
        /// share the Child0 handler, and the right and bottom combos share the Child1 handler. Both
        /// X tolerance boxes share one handler, and both Y tolerance boxes share another. The
        /// Maximum buttons start checked; Minimum, Exact and the mode-specific tolerance boxes
        /// start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbxReplace = new System.Windows.Forms.CheckBox();
            this.cbNewEOCLabel = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbParentLabel = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlHorizontalZone = new System.Windows.Forms.Panel();
            this.buttonSelectsOnImage = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.pnlLeftEOC = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.cbLeftEOCLabel = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.grpbxHorizontalMode = new System.Windows.Forms.GroupBox();
            this.tbHorizontalYTolerance = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tbHorizontalXSpacing = new System.Windows.Forms.TextBox();
            this.tbHorizontalXTolerance = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.rbHorizontalMaximum = new System.Windows.Forms.RadioButton();
            this.rbHorizontalMinimum = new System.Windows.Forms.RadioButton();
            this.label15 = new System.Windows.Forms.Label();
            this.rbHorizontalExact = new System.Windows.Forms.RadioButton();
            this.pnlRightEOC = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this.cbRightEOCLabel = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.pnlBottomEOC = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.cbBottomEOCLabel = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.pnlTopEOC = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.cbTopEOCLabel = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.pnlVerticalZone = new System.Windows.Forms.Panel();
            this.rbModeHorizontal = new System.Windows.Forms.RadioButton();
            this.rbModeVertical = new System.Windows.Forms.RadioButton();
            this.grpbxMode = new System.Windows.Forms.GroupBox();
            this.grpbxVerticalMode = new System.Windows.Forms.GroupBox();
            this.tbVerticalXTolerance = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tbVerticalYSpacing = new System.Windows.Forms.TextBox();
            this.tbVerticalYTolerance = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rbVerticalMaximum = new System.Windows.Forms.RadioButton();
            this.rbVerticalMinimum = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.rbVerticalExact = new System.Windows.Forms.RadioButton();
            this.pnlLeftEOC.SuspendLayout();
            this.grpbxHorizontalMode.SuspendLayout();
            this.pnlRightEOC.SuspendLayout();
            this.pnlBottomEOC.SuspendLayout();
            this.pnlTopEOC.SuspendLayout();
            this.grpbxMode.SuspendLayout();
            this.grpbxVerticalMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxReplace
            // 
            this.cbxReplace.Location = new System.Drawing.Point(400, 40);
            this.cbxReplace.Name = "cbxReplace";
            this.cbxReplace.Size = new System.Drawing.Size(100, 20);
            this.cbxReplace.TabIndex = 32;
            this.cbxReplace.Text = "Replace child";
            this.cbxReplace.UseVisualStyleBackColor = true;
            this.cbxReplace.CheckedChanged += new System.EventHandler(this.cbxReplace_CheckedChanged);
            // 
            // cbNewEOCLabel
            // 
            this.cbNewEOCLabel.FormattingEnabled = true;
            this.cbNewEOCLabel.Location = new System.Drawing.Point(110, 40);
            this.cbNewEOCLabel.Name = "cbNewEOCLabel";
            this.cbNewEOCLabel.Size = new System.Drawing.Size(280, 21);
            this.cbNewEOCLabel.TabIndex = 31;
            this.cbNewEOCLabel.SelectedIndexChanged += new System.EventHandler(this.cbNewEOCLabel_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.TabIndex = 30;
            this.label3.Text = "Label of new EOC:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbParentLabel
            // 
            this.cbParentLabel.FormattingEnabled = true;
            this.cbParentLabel.Location = new System.Drawing.Point(110, 10);
            this.cbParentLabel.Name = "cbParentLabel";
            this.cbParentLabel.Size = new System.Drawing.Size(280, 21);
            this.cbParentLabel.TabIndex = 27;
            this.cbParentLabel.SelectedIndexChanged += new System.EventHandler(this.cbParentLabel_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.TabIndex = 26;
            this.label1.Text = "Label of parent:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlHorizontalZone
            // 
            this.pnlHorizontalZone.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pnlHorizontalZone.Location = new System.Drawing.Point(160, 230);
            this.pnlHorizontalZone.Name = "pnlHorizontalZone";
            this.pnlHorizontalZone.Size = new System.Drawing.Size(170, 80);
            this.pnlHorizontalZone.TabIndex = 34;
            // 
            // buttonSelectsOnImage
            // 
            this.buttonSelectsOnImage.Location = new System.Drawing.Point(210, 240);
            this.buttonSelectsOnImage.Name = "buttonSelectsOnImage";
            this.buttonSelectsOnImage.Size = new System.Drawing.Size(70, 60);
            this.buttonSelectsOnImage.TabIndex = 40;
            this.buttonSelectsOnImage.Text = "Selects zone on image...";
            this.buttonSelectsOnImage.UseVisualStyleBackColor = true;
            this.buttonSelectsOnImage.Click += new System.EventHandler(this.btnSelectsOnImage_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(520, 450);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(80, 30);
            this.buttonReset.TabIndex = 43;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(700, 450);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 30);
            this.buttonCancel.TabIndex = 42;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(610, 450);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 30);
            this.buttonOK.TabIndex = 41;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // pnlLeftEOC
            // 
            this.pnlLeftEOC.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlLeftEOC.Controls.Add(this.label9);
            this.pnlLeftEOC.Controls.Add(this.cbLeftEOCLabel);
            this.pnlLeftEOC.Controls.Add(this.label11);
            this.pnlLeftEOC.Location = new System.Drawing.Point(30, 210);
            this.pnlLeftEOC.Name = "pnlLeftEOC";
            this.pnlLeftEOC.Size = new System.Drawing.Size(130, 120);
            this.pnlLeftEOC.TabIndex = 33;
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(10, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(110, 40);
            this.label9.TabIndex = 30;
            this.label9.Text = "LEFT EOC";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbLeftEOCLabel
            // 
            this.cbLeftEOCLabel.FormattingEnabled = true;
            this.cbLeftEOCLabel.Location = new System.Drawing.Point(10, 80);
            this.cbLeftEOCLabel.Name = "cbLeftEOCLabel";
            this.cbLeftEOCLabel.Size = new System.Drawing.Size(110, 21);
            this.cbLeftEOCLabel.TabIndex = 29;
            this.cbLeftEOCLabel.SelectedIndexChanged += new System.EventHandler(this.cbChild0Label_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(10, 59);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(110, 23);
            this.label11.TabIndex = 28;
            this.label11.Text = "Label:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpbxHorizontalMode
            // 
            this.grpbxHorizontalMode.Controls.Add(this.tbHorizontalYTolerance);
            this.grpbxHorizontalMode.Controls.Add(this.label12);
            this.grpbxHorizontalMode.Controls.Add(this.label13);
            this.grpbxHorizontalMode.Controls.Add(this.tbHorizontalXSpacing);
            this.grpbxHorizontalMode.Controls.Add(this.tbHorizontalXTolerance);
            this.grpbxHorizontalMode.Controls.Add(this.label14);
            this.grpbxHorizontalMode.Controls.Add(this.rbHorizontalMaximum);
            this.grpbxHorizontalMode.Controls.Add(this.rbHorizontalMinimum);
            this.grpbxHorizontalMode.Controls.Add(this.label15);
            this.grpbxHorizontalMode.Controls.Add(this.rbHorizontalExact);
            this.grpbxHorizontalMode.Location = new System.Drawing.Point(520, 60);
            this.grpbxHorizontalMode.Name = "grpbxHorizontalMode";
            this.grpbxHorizontalMode.Size = new System.Drawing.Size(260, 190);
            this.grpbxHorizontalMode.TabIndex = 38;
            this.grpbxHorizontalMode.TabStop = false;
            this.grpbxHorizontalMode.Text = "Horizontal Mode";
            // 
            // tbHorizontalYTolerance
            // 
            this.tbHorizontalYTolerance.Location = new System.Drawing.Point(120, 160);
            this.tbHorizontalYTolerance.Name = "tbHorizontalYTolerance";
            this.tbHorizontalYTolerance.Size = new System.Drawing.Size(60, 20);
            this.tbHorizontalYTolerance.TabIndex = 43;
            this.tbHorizontalYTolerance.TextChanged += new System.EventHandler(this.tbYTolerance_TextChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(30, 160);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(100, 20);
            this.label12.TabIndex = 44;
            this.label12.Text = "Y TOLERANCE :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(10, 140);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(210, 20);
            this.label13.TabIndex = 42;
            this.label13.Text = "Vertical Alignement of EOCs\' Centers :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbHorizontalXSpacing
            // 
            this.tbHorizontalXSpacing.Location = new System.Drawing.Point(80, 20);
            this.tbHorizontalXSpacing.Name = "tbHorizontalXSpacing";
            this.tbHorizontalXSpacing.Size = new System.Drawing.Size(60, 20);
            this.tbHorizontalXSpacing.TabIndex = 40;
            this.tbHorizontalXSpacing.TextChanged += new System.EventHandler(this.tbXSpacing_TextChanged);
            // 
            // tbHorizontalXTolerance
            // 
            this.tbHorizontalXTolerance.Enabled = false;
            this.tbHorizontalXTolerance.Location = new System.Drawing.Point(120, 110);
            this.tbHorizontalXTolerance.Name = "tbHorizontalXTolerance";
            this.tbHorizontalXTolerance.Size = new System.Drawing.Size(60, 20);
            this.tbHorizontalXTolerance.TabIndex = 6;
            this.tbHorizontalXTolerance.TextChanged += new System.EventHandler(this.tbXTolerance_TextChanged);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(10, 20);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(80, 20);
            this.label14.TabIndex = 41;
            this.label14.Text = "X SPACING :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbHorizontalMaximum
            // 
            this.rbHorizontalMaximum.AutoSize = true;
            this.rbHorizontalMaximum.Checked = true;
            this.rbHorizontalMaximum.Location = new System.Drawing.Point(10, 50);
            this.rbHorizontalMaximum.Name = "rbHorizontalMaximum";
            this.rbHorizontalMaximum.Size = new System.Drawing.Size(149, 17);
            this.rbHorizontalMaximum.TabIndex = 34;
            this.rbHorizontalMaximum.TabStop = true;
            this.rbHorizontalMaximum.Text = "Specify Maximum Spacing";
            this.rbHorizontalMaximum.UseVisualStyleBackColor = true;
            // 
            // rbHorizontalMinimum
            // 
            this.rbHorizontalMinimum.AutoSize = true;
            this.rbHorizontalMinimum.Enabled = false;
            this.rbHorizontalMinimum.Location = new System.Drawing.Point(10, 70);
            this.rbHorizontalMinimum.Name = "rbHorizontalMinimum";
            this.rbHorizontalMinimum.Size = new System.Drawing.Size(146, 17);
            this.rbHorizontalMinimum.TabIndex = 35;
            this.rbHorizontalMinimum.Text = "Specify Minimum Spacing";
            this.rbHorizontalMinimum.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.Enabled = false;
            this.label15.Location = new System.Drawing.Point(30, 110);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(90, 20);
            this.label15.TabIndex = 7;
            this.label15.Text = "X TOLERANCE :";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbHorizontalExact
            // 
            this.rbHorizontalExact.AutoSize = true;
            this.rbHorizontalExact.Enabled = false;
            this.rbHorizontalExact.Location = new System.Drawing.Point(10, 90);
            this.rbHorizontalExact.Name = "rbHorizontalExact";
            this.rbHorizontalExact.Size = new System.Drawing.Size(138, 17);
            this.rbHorizontalExact.TabIndex = 36;
            this.rbHorizontalExact.Text = "Specify Exact Spacing :";
            this.rbHorizontalExact.UseVisualStyleBackColor = true;
            // 
            // pnlRightEOC
            // 
            this.pnlRightEOC.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlRightEOC.Controls.Add(this.label16);
            this.pnlRightEOC.Controls.Add(this.cbRightEOCLabel);
            this.pnlRightEOC.Controls.Add(this.label17);
            this.pnlRightEOC.Location = new System.Drawing.Point(330, 210);
            this.pnlRightEOC.Name = "pnlRightEOC";
            this.pnlRightEOC.Size = new System.Drawing.Size(130, 130);
            this.pnlRightEOC.TabIndex = 40;
            // 
            // label16
            // 
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(10, 10);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(110, 40);
            this.label16.TabIndex = 30;
            this.label16.Text = "RIGHT EOC";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbRightEOCLabel
            // 
            this.cbRightEOCLabel.FormattingEnabled = true;
            this.cbRightEOCLabel.Location = new System.Drawing.Point(10, 80);
            this.cbRightEOCLabel.Name = "cbRightEOCLabel";
            this.cbRightEOCLabel.Size = new System.Drawing.Size(110, 21);
            this.cbRightEOCLabel.TabIndex = 29;
            this.cbRightEOCLabel.SelectedIndexChanged += new System.EventHandler(this.cbChild1Label_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(10, 59);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(110, 23);
            this.label17.TabIndex = 28;
            this.label17.Text = "Label:";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBottomEOC
            // 
            this.pnlBottomEOC.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlBottomEOC.Controls.Add(this.label19);
            this.pnlBottomEOC.Controls.Add(this.cbBottomEOCLabel);
            this.pnlBottomEOC.Controls.Add(this.label20);
            this.pnlBottomEOC.Location = new System.Drawing.Point(180, 350);
            this.pnlBottomEOC.Name = "pnlBottomEOC";
            this.pnlBottomEOC.Size = new System.Drawing.Size(130, 130);
            this.pnlBottomEOC.TabIndex = 46;
            // 
            // label19
            // 
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label19.Location = new System.Drawing.Point(10, 10);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(110, 40);
            this.label19.TabIndex = 30;
            this.label19.Text = "BOTTOM EOC";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbBottomEOCLabel
            // 
            this.cbBottomEOCLabel.FormattingEnabled = true;
            this.cbBottomEOCLabel.Location = new System.Drawing.Point(10, 80);
            this.cbBottomEOCLabel.Name = "cbBottomEOCLabel";
            this.cbBottomEOCLabel.Size = new System.Drawing.Size(110, 21);
            this.cbBottomEOCLabel.TabIndex = 29;
            this.cbBottomEOCLabel.SelectedIndexChanged += new System.EventHandler(this.cbChild1Label_SelectedIndexChanged);
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(10, 59);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(110, 23);
            this.label20.TabIndex = 28;
            this.label20.Text = "Label:";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTopEOC
            // 
            this.pnlTopEOC.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlTopEOC.Controls.Add(this.label21);
            this.pnlTopEOC.Controls.Add(this.cbTopEOCLabel);
            this.pnlTopEOC.Controls.Add(this.label22);
            this.pnlTopEOC.Location = new System.Drawing.Point(180, 70);
            this.pnlTopEOC.Name = "pnlTopEOC";
            this.pnlTopEOC.Size = new System.Drawing.Size(130, 120);
            this.pnlTopEOC.TabIndex = 44;
            // 
            // label21
            // 
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label21.Location = new System.Drawing.Point(10, 10);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(110, 40);
            this.label21.TabIndex = 30;
            this.label21.Text = "TOP EOC";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbTopEOCLabel
            // 
            this.cbTopEOCLabel.FormattingEnabled = true;
            this.cbTopEOCLabel.Location = new System.Drawing.Point(10, 80);
            this.cbTopEOCLabel.Name = "cbTopEOCLabel";
            this.cbTopEOCLabel.Size = new System.Drawing.Size(110, 21);
            this.cbTopEOCLabel.TabIndex = 29;
            this.cbTopEOCLabel.SelectedIndexChanged += new System.EventHandler(this.cbChild0Label_SelectedIndexChanged);
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(10, 59);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(110, 23);
            this.label22.TabIndex = 28;
            this.label22.Text = "Label:";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlVerticalZone
            // 
            this.pnlVerticalZone.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pnlVerticalZone.Location = new System.Drawing.Point(200, 190);
            this.pnlVerticalZone.Name = "pnlVerticalZone";
            this.pnlVerticalZone.Size = new System.Drawing.Size(90, 160);
            this.pnlVerticalZone.TabIndex = 45;
            // 
            // rbModeHorizontal
            // 
            this.rbModeHorizontal.AutoSize = true;
            this.rbModeHorizontal.Checked = true;
            this.rbModeHorizontal.Location = new System.Drawing.Point(10, 20);
            this.rbModeHorizontal.Name = "rbModeHorizontal";
            this.rbModeHorizontal.Size = new System.Drawing.Size(72, 17);
            this.rbModeHorizontal.TabIndex = 47;
            this.rbModeHorizontal.TabStop = true;
            this.rbModeHorizontal.Text = "Horizontal";
            this.rbModeHorizontal.UseVisualStyleBackColor = true;
            this.rbModeHorizontal.CheckedChanged += new System.EventHandler(this.rbModeHorizontal_CheckedChanged);
            // 
            // rbModeVertical
            // 
            this.rbModeVertical.AutoSize = true;
            this.rbModeVertical.Location = new System.Drawing.Point(190, 20);
            this.rbModeVertical.Name = "rbModeVertical";
            this.rbModeVertical.Size = new System.Drawing.Size(60, 17);
            this.rbModeVertical.TabIndex = 48;
            this.rbModeVertical.Text = "Vertical";
            this.rbModeVertical.UseVisualStyleBackColor = true;
            this.rbModeVertical.CheckedChanged += new System.EventHandler(this.rbModeVertical_CheckedChanged);
            // 
            // grpbxMode
            // 
            this.grpbxMode.Controls.Add(this.rbModeHorizontal);
            this.grpbxMode.Controls.Add(this.rbModeVertical);
            this.grpbxMode.Location = new System.Drawing.Point(520, 10);
            this.grpbxMode.Name = "grpbxMode";
            this.grpbxMode.Size = new System.Drawing.Size(260, 50);
            this.grpbxMode.TabIndex = 49;
            this.grpbxMode.TabStop = false;
            this.grpbxMode.Text = "Mode";
            // 
            // grpbxVerticalMode
            // 
            this.grpbxVerticalMode.Controls.Add(this.tbVerticalXTolerance);
            this.grpbxVerticalMode.Controls.Add(this.label2);
            this.grpbxVerticalMode.Controls.Add(this.label4);
            this.grpbxVerticalMode.Controls.Add(this.tbVerticalYSpacing);
            this.grpbxVerticalMode.Controls.Add(this.tbVerticalYTolerance);
            this.grpbxVerticalMode.Controls.Add(this.label5);
            this.grpbxVerticalMode.Controls.Add(this.rbVerticalMaximum);
            this.grpbxVerticalMode.Controls.Add(this.rbVerticalMinimum);
            this.grpbxVerticalMode.Controls.Add(this.label6);
            this.grpbxVerticalMode.Controls.Add(this.rbVerticalExact);
            this.grpbxVerticalMode.Location = new System.Drawing.Point(520, 250);
            this.grpbxVerticalMode.Name = "grpbxVerticalMode";
            this.grpbxVerticalMode.Size = new System.Drawing.Size(260, 190);
            this.grpbxVerticalMode.TabIndex = 50;
            this.grpbxVerticalMode.TabStop = false;
            this.grpbxVerticalMode.Text = "Vertical Mode";
            // 
            // tbVerticalXTolerance
            // 
            this.tbVerticalXTolerance.Location = new System.Drawing.Point(120, 160);
            this.tbVerticalXTolerance.Name = "tbVerticalXTolerance";
            this.tbVerticalXTolerance.Size = new System.Drawing.Size(60, 20);
            this.tbVerticalXTolerance.TabIndex = 43;
            this.tbVerticalXTolerance.TextChanged += new System.EventHandler(this.tbXTolerance_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(30, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.TabIndex = 44;
            this.label2.Text = "X TOLERANCE :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(210, 20);
            this.label4.TabIndex = 42;
            this.label4.Text = "Horizontal Alignement of EOCs\' Centers :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbVerticalYSpacing
            // 
            this.tbVerticalYSpacing.Location = new System.Drawing.Point(80, 20);
            this.tbVerticalYSpacing.Name = "tbVerticalYSpacing";
            this.tbVerticalYSpacing.Size = new System.Drawing.Size(60, 20);
            this.tbVerticalYSpacing.TabIndex = 40;
            this.tbVerticalYSpacing.TextChanged += new System.EventHandler(this.tbYSpacing_TextChanged);
            // 
            // tbVerticalYTolerance
            // 
            this.tbVerticalYTolerance.Enabled = false;
            this.tbVerticalYTolerance.Location = new System.Drawing.Point(120, 110);
            this.tbVerticalYTolerance.Name = "tbVerticalYTolerance";
            this.tbVerticalYTolerance.Size = new System.Drawing.Size(60, 20);
            this.tbVerticalYTolerance.TabIndex = 6;
            this.tbVerticalYTolerance.TextChanged += new System.EventHandler(this.tbYTolerance_TextChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(10, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 20);
            this.label5.TabIndex = 41;
            this.label5.Text = "Y SPACING :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbVerticalMaximum
            // 
            this.rbVerticalMaximum.AutoSize = true;
            this.rbVerticalMaximum.Checked = true;
            this.rbVerticalMaximum.Location = new System.Drawing.Point(10, 50);
            this.rbVerticalMaximum.Name = "rbVerticalMaximum";
            this.rbVerticalMaximum.Size = new System.Drawing.Size(149, 17);
            this.rbVerticalMaximum.TabIndex = 34;
            this.rbVerticalMaximum.TabStop = true;
            this.rbVerticalMaximum.Text = "Specify Maximum Spacing";
            this.rbVerticalMaximum.UseVisualStyleBackColor = true;
            // 
            // rbVerticalMinimum
            // 
            this.rbVerticalMinimum.AutoSize = true;
            this.rbVerticalMinimum.Enabled = false;
            this.rbVerticalMinimum.Location = new System.Drawing.Point(10, 70);
            this.rbVerticalMinimum.Name = "rbVerticalMinimum";
            this.rbVerticalMinimum.Size = new System.Drawing.Size(146, 17);
            this.rbVerticalMinimum.TabIndex = 35;
            this.rbVerticalMinimum.Text = "Specify Minimum Spacing";
            this.rbVerticalMinimum.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.Enabled = false;
            this.label6.Location = new System.Drawing.Point(30, 110);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(90, 20);
            this.label6.TabIndex = 7;
            this.label6.Text = "Y TOLERANCE :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbVerticalExact
            // 
            this.rbVerticalExact.AutoSize = true;
            this.rbVerticalExact.Enabled = false;
            this.rbVerticalExact.Location = new System.Drawing.Point(10, 90);
            this.rbVerticalExact.Name = "rbVerticalExact";
            this.rbVerticalExact.Size = new System.Drawing.Size(138, 17);
            this.rbVerticalExact.TabIndex = 36;
            this.rbVerticalExact.Text = "Specify Exact Spacing :";
            this.rbVerticalExact.UseVisualStyleBackColor = true;
            // 
            // EuclidianSpacing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(790, 491);
            this.Controls.Add(this.buttonSelectsOnImage);
            this.Controls.Add(this.grpbxVerticalMode);
            this.Controls.Add(this.grpbxMode);
            this.Controls.Add(this.pnlBottomEOC);
            this.Controls.Add(this.pnlTopEOC);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.pnlRightEOC);
            this.Controls.Add(this.grpbxHorizontalMode);
            this.Controls.Add(this.pnlLeftEOC);
            this.Controls.Add(this.cbxReplace);
            this.Controls.Add(this.cbNewEOCLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbParentLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlHorizontalZone);
            this.Controls.Add(this.pnlVerticalZone);
            this.Name = "EuclidianSpacing";
            this.Text = "EuclidianRelationHorizontal";
            this.Shown += new System.EventHandler(this.EuclidianSpacing_Shown);
            this.pnlLeftEOC.ResumeLayout(false);
            this.grpbxHorizontalMode.ResumeLayout(false);
            this.grpbxHorizontalMode.PerformLayout();
            this.pnlRightEOC.ResumeLayout(false);
            this.pnlBottomEOC.ResumeLayout(false);
            this.pnlTopEOC.ResumeLayout(false);
            this.grpbxMode.ResumeLayout(false);
            this.grpbxMode.PerformLayout();
            this.grpbxVerticalMode.ResumeLayout(false);
            this.grpbxVerticalMode.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer-created controls; the label fields are static captions that are set only in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.CheckBox cbxReplace;
        private System.Windows.Forms.ComboBox cbNewEOCLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbParentLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlHorizontalZone;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonSelectsOnImage;
        private System.Windows.Forms.Panel pnlLeftEOC;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbLeftEOCLabel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox grpbxHorizontalMode;
        private System.Windows.Forms.TextBox tbHorizontalYTolerance;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbHorizontalXSpacing;
        private System.Windows.Forms.TextBox tbHorizontalXTolerance;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.RadioButton rbHorizontalMaximum;
        private System.Windows.Forms.RadioButton rbHorizontalMinimum;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.RadioButton rbHorizontalExact;
        private System.Windows.Forms.Panel pnlRightEOC;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cbRightEOCLabel;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Panel pnlBottomEOC;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox cbBottomEOCLabel;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Panel pnlTopEOC;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox cbTopEOCLabel;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Panel pnlVerticalZone;
        private System.Windows.Forms.RadioButton rbModeHorizontal;
        private System.Windows.Forms.RadioButton rbModeVertical;
        private System.Windows.Forms.GroupBox grpbxMode;
        private System.Windows.Forms.GroupBox grpbxVerticalMode;
        private System.Windows.Forms.TextBox tbVerticalXTolerance;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbVerticalYSpacing;
        private System.Windows.Forms.TextBox tbVerticalYTolerance;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton rbVerticalMaximum;
        private System.Windows.Forms.RadioButton rbVerticalMinimum;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton rbVerticalExact;

        #endregion

        /// <summary>
        /// Initialize a new instance of EuclidianSpacing class.
        /// </summary>
        public EuclidianSpacing()
        {
            // Must run first, because the handlers and SetControlsValues touch the controls it
            // creates.
            InitializeComponent();
            DialogResult = DialogResult.None;
            // Starts empty; SetDefaultPropertiesValues reads Labels[0], which throws
            // ArgumentOutOfRangeException if the caller has not added at least one label.
            Labels = new List<string>();
        }

        /// <summary>
        /// Initialize the default parameters of Operator.
        /// </summary>
        private void SetDefaultPropertiesValues()
        {
            // All four label fields get the first available label.
            this.Operator.EOCTypeParent = Labels[0];
            this.Operator.EOCTypeChild0 = Labels[0];
            this.Operator.EOCTypeChild1 = Labels[0];
            this.Operator.EOCTypeNewEOC = Labels[0];
            // These values match the designer's initial checked states: Horizontal mode and
            // Maximum spacing, with every spacing and tolerance at zero and Replace off.
            this.Operator.Horizontal = true;
            this.Operator.Type = CEuclidianSpacing.SpacingType.Maximum;
            this.Operator.XSpacing = 0;
            this.Operator.XTolerance = 0;
            this.Operator.YSpacing = 0;
            this.Operator.YTolerance = 0;
            this.Operator.Replace = false;
        }

        /// <summary>
        /// Change the data displayed in function of the mode selected.
        /// </summary>
        private void rbModeHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            // Both mode buttons sit in one group box, so checking one unchecks the other and both
            // handlers fire. Each derives Horizontal from its own button, so they agree, and
            // SetControlsValues runs twice per switch.
            this.Operator.Horizontal = rbModeHorizontal.Checked;
            SetControlsValues();
        }

        /// <summary>
        /// Change the data displayed in function of the mode selected.
        /// </summary>
        private void rbModeVertical_CheckedChanged(object sender, EventArgs e)
        {
            this.Operator.Horizontal = !rbModeVertical.Checked;
            SetControlsValues();
        }

        /// <summary>
        /// Update the operator with the selected label.
        /// </summary>
        private void cbParentLabel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores a separate copy of the selected item's text as the parent label.
            this.Operator.EOCTypeParent = String.Copy(cbParentLabel.SelectedItem.ToString());
        }

        /// <summary>
        /// Update the operator with the Replace check box.
        /// </summary>
        private void cbxReplace_CheckedChanged(object sender, EventArgs e)
        {
            this.Operator.Replace = cbxReplace.Checked;
        }

        /// <summary>
        /// Update the operator with the selected label.
        /// </summary>
        private void cbNewEOCLabel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Operator.EOCTypeNewEOC = String.Copy(cbNewEOCLabel.SelectedItem.ToString());
        }

        /// <summary>
        /// Update the operator with the selected label.
        /// </summary>
        private void cbChild0Label_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by the left and top combos; the sender identifies which one changed, and both
            // write the same Child0 field.
            this.Operator.EOCTypeChild0 = String.Copy(((ComboBox)sender).SelectedItem.ToString());
        }

        /// <summary>
        /// Update the operator with the selected label.
        /// </summary>
        private void cbChild1Label_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by the right and bottom combos, which both write the Child1 field.
            this.Operator.EOCTypeChild1 = String.Copy(((ComboBox)sender).SelectedItem.ToString());
        }

        /// <summary>
        /// Analyze the text of the textbox and check whether it is a valid number.
        /// </summary>
        /// <returns>The value in the textbox if it's valid, if not the current value.</returns>
        private double tbDoubleValueTextChanged(TextBox sender, double val)
        {
            // TryParse sets ret to 0 when it fails, which is why val is replaced only on success.
            double ret = val;
            // Parsing uses the current culture. For example, "12.5" returns 12.5, while "12a" or
            // an empty box returns the previous value unchanged.
            if (Double.TryParse(sender.Text, out ret))
            {
                val = ret;
            }

            return val;
        }

        /// <summary>
        /// Update the X spacing of the operator from the textbox.
        /// </summary>
        private void tbXSpacing_TextChanged(object sender, EventArgs e)
        {
            // The box keeps the text as typed, so a partial or empty entry can be edited further;
            // text that is not a number leaves the value unchanged.
            this.Operator.XSpacing = tbDoubleValueTextChanged((TextBox)sender, this.Operator.XSpacing);
        }

        /// <summary>
        /// Update the X tolerance of the operator from the textbox.
        /// </summary>
        private void tbXTolerance_TextChanged(object sender, EventArgs e)
        {
            // Both tbHorizontalXTolerance and tbVerticalXTolerance route here. The one XTolerance
            // value is shared by both modes, and SetControlsValues copies it into both boxes when
            // the mode changes.
            this.Operator.XTolerance = tbDoubleValueTextChanged((TextBox)sender, this.Operator.XTolerance);
        }

        /// <summary>
        /// Update the Y spacing of the operator from the textbox.
        /// </summary>
        private void tbYSpacing_TextChanged(object sender, EventArgs e)
        {
            // Only tbVerticalYSpacing routes here.
            this.Operator.YSpacing = tbDoubleValueTextChanged((TextBox)sender, this.Operator.YSpacing);
        }

        /// <summary>
        /// Update the Y tolerance of the operator from the textbox.
        /// </summary>
        private void tbYTolerance_TextChanged(object sender, EventArgs e)
        {
            // Shared by tbHorizontalYTolerance and tbVerticalYTolerance, so both boxes edit the
            // one YTolerance value.
            this.Operator.YTolerance = tbDoubleValueTextChanged((TextBox)sender, this.Operator.YTolerance);
        }
        /// <summary>
        /// Open a new form (SelectionInPictureForm) to let the user set the spacing and tolerance from a zone of the image.
        /// </summary>
        private void btnSelectsOnImage_Click(object sender, EventArgs e)
        {
            // The picker gets the same image the user opened, and its Selection rectangle is read
            // back after it closes.
            SelectionInPictureForm sipf = new SelectionInPictureForm();
            sipf.OriginalImage = OriginalImage;
            sipf.ShowDialog();
            if (sipf.DialogResult == DialogResult.OK)
            {
                // The zone maps onto the active mode. In horizontal mode, a 40x12 zone sets
                // XSpacing 40 and YTolerance 12. In vertical mode, the same zone sets XTolerance
                // 40 and YSpacing 12.
                if (this.Operator.Horizontal)
                {
                    this.Operator.XSpacing = sipf.Selection.Width;
                    this.Operator.YTolerance = sipf.Selection.Height;
                }
                else
                {
                    this.Operator.XTolerance = sipf.Selection.Width;
                    this.Operator.YSpacing = sipf.Selection.Height;
                }
            }
            // Disposed only after Selection has been read.
            sipf.Dispose();

            // Runs even when the picker was cancelled, in which case it just redisplays the
            // unchanged values.
            SetControlsValues();
        }

        /// <summary>
        /// Update form's controls values from the parameters of the operator.
        /// </summary>
        private void SetControlsValues()
        {
            // Suspends layout while many controls change visibility and text, so the form lays out
            // once at the end.
            SuspendLayout();

            // Refreshes the parent and new-EOC combos from Labels and the operator's current
            // labels.
            CFormUtilities.SetComboBoxLabel(cbParentLabel, Labels, Operator.EOCTypeParent);
            CFormUtilities.SetComboBoxLabel(cbNewEOCLabel, Labels, Operator.EOCTypeNewEOC);

            // Only the active mode's group box is enabled and only its child panels and zone are
            // visible. Both modes' controls are still refreshed below, so switching shows current
            // values.
            if (this.Operator.Horizontal)
            {
                grpbxHorizontalMode.Enabled = true;
                pnlHorizontalZone.Visible = true;
                pnlLeftEOC.Visible = true;
                pnlRightEOC.Visible = true;
                grpbxVerticalMode.Enabled = false;
                pnlVerticalZone.Visible = false;
                pnlTopEOC.Visible = false;
                pnlBottomEOC.Visible = false;
            }
            else
            {
                grpbxHorizontalMode.Enabled = false;
                pnlHorizontalZone.Visible = false;
                pnlLeftEOC.Visible = false;
                pnlRightEOC.Visible = false;
                grpbxVerticalMode.Enabled = true;
                pnlVerticalZone.Visible = true;
                pnlTopEOC.Visible = true;
                pnlBottomEOC.Visible = true;
            }

            // Horizontal Mode
            CFormUtilities.SetComboBoxLabel(cbLeftEOCLabel, Labels, Operator.EOCTypeChild0);
            // Child0 and Child1 feed both the left/right and top/bottom combos, so the two layouts
            // always show the same two labels.
            CFormUtilities.SetComboBoxLabel(cbRightEOCLabel, Labels, Operator.EOCTypeChild1);
            // Assigning Text raises TextChanged, so the tb handlers parse these strings back into
            // the operator. ToString and TryParse both use the current culture, so the value comes
            // back the same.
            tbHorizontalXSpacing.Text = this.Operator.XSpacing.ToString();
            // XTolerance appears in both group boxes because the two modes share one field.
            tbHorizontalXTolerance.Text = this.Operator.XTolerance.ToString();
            tbHorizontalYTolerance.Text = this.Operator.YTolerance.ToString();

            // Vertical Mode
            CFormUtilities.SetComboBoxLabel(cbTopEOCLabel, Labels, Operator.EOCTypeChild0);
            CFormUtilities.SetComboBoxLabel(cbBottomEOCLabel, Labels, Operator.EOCTypeChild1);
            tbVerticalYSpacing.Text = this.Operator.YSpacing.ToString();
            tbVerticalYTolerance.Text = this.Operator.YTolerance.ToString();
            tbVerticalXTolerance.Text = this.Operator.XTolerance.ToString();
            // Assigning Checked raises CheckedChanged only when the value differs, which writes
            // the same value back into Replace.
            cbxReplace.Checked = this.Operator.Replace;


            // Resumes without an immediate layout, then performs one explicit layout pass.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Update the form with the default operator initial values or operator's ones. 
        /// </summary>
        private void EuclidianSpacing_Shown(object sender, EventArgs e)
        {
            // Any missing label triggers a full reset that also clears mode, spacing, tolerance
            // and Replace. After it, every label holds Labels[0], so the later checks normally
            // find nothing null.
            if (Operator.EOCTypeChild0 == null)
                SetDefaultPropertiesValues();
            if (Operator.EOCTypeChild1 == null)
                SetDefaultPropertiesValues();
            if (Operator.EOCTypeNewEOC == null)
                SetDefaultPropertiesValues();
            if (Operator.EOCTypeParent == null)
                SetDefaultPropertiesValues();

            // Runs whether or not defaults were applied, so the controls show either the caller's
            // operator or the defaults.
            SetControlsValues();
        }

        /// <summary>
        /// Quit the form keeping the operator.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The operator already holds every edit made through the handlers, so OK only reports
            // the result and closes.
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Quit the form with a Cancel result.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Reports Cancel and closes; values that handlers already wrote into the operator are
            // left as they are.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Reset to Operator default values and update form with.
        /// </summary>
        private void buttonReset_Click(object sender, EventArgs e)
        {
            // Overwrites every operator field, mode included, and then redraws the controls from
            // those defaults.
            SetDefaultPropertiesValues();
            SetControlsValues();
        }
    }
}
