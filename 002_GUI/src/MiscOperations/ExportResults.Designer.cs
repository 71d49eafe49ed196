namespace GUI.MiscOperations
{
    partial class ExportResults
    {
        /// <summary>
        /// Required designer variable.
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbxGenerateThumbnails = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.clbxLabelsAltoString = new System.Windows.Forms.CheckedListBox();
            this.clbxLabelsAltoWord = new System.Windows.Forms.CheckedListBox();
            this.clbxLabelsAltoLine = new System.Windows.Forms.CheckedListBox();
            this.clbxLabelsAltoBlock = new System.Windows.Forms.CheckedListBox();
            this.clbxLabelsAltoIllustration = new System.Windows.Forms.CheckedListBox();
            this.cbxThumbnailsJPEGFormat = new System.Windows.Forms.CheckBox();
            this.cbxPrefixOriginalFilename = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Labels of Alto String :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(160, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Labels of Alto Word :";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(310, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Labels of Alto Line :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(460, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Labels of Alto Block ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(610, 90);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(127, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Labels of Alto Illustration :";
            // 
            // cbxGenerateThumbnails
            // 
            this.cbxGenerateThumbnails.AutoSize = true;
            this.cbxGenerateThumbnails.Location = new System.Drawing.Point(10, 10);
            this.cbxGenerateThumbnails.Name = "cbxGenerateThumbnails";
            this.cbxGenerateThumbnails.Size = new System.Drawing.Size(127, 17);
            this.cbxGenerateThumbnails.TabIndex = 10;
            this.cbxGenerateThumbnails.Text = "Generate Thumbnails";
            this.cbxGenerateThumbnails.UseVisualStyleBackColor = true;
            this.cbxGenerateThumbnails.CheckedChanged += new System.EventHandler(this.cbxGenerateThumbnails_CheckedChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(600, 260);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 11;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(680, 260);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // clbxLabelsAltoString
            // 
            this.clbxLabelsAltoString.FormattingEnabled = true;
            this.clbxLabelsAltoString.Location = new System.Drawing.Point(10, 110);
            this.clbxLabelsAltoString.Name = "clbxLabelsAltoString";
            this.clbxLabelsAltoString.ScrollAlwaysVisible = true;
            this.clbxLabelsAltoString.Size = new System.Drawing.Size(140, 139);
            this.clbxLabelsAltoString.TabIndex = 13;
            // 
            // clbxLabelsAltoWord
            // 
            this.clbxLabelsAltoWord.FormattingEnabled = true;
            this.clbxLabelsAltoWord.Location = new System.Drawing.Point(160, 110);
            this.clbxLabelsAltoWord.Name = "clbxLabelsAltoWord";
            this.clbxLabelsAltoWord.ScrollAlwaysVisible = true;
            this.clbxLabelsAltoWord.Size = new System.Drawing.Size(140, 139);
            this.clbxLabelsAltoWord.TabIndex = 14;
            // 
            // clbxLabelsAltoLine
            // 
            this.clbxLabelsAltoLine.FormattingEnabled = true;
            this.clbxLabelsAltoLine.Location = new System.Drawing.Point(310, 110);
            this.clbxLabelsAltoLine.Name = "clbxLabelsAltoLine";
            this.clbxLabelsAltoLine.ScrollAlwaysVisible = true;
            this.clbxLabelsAltoLine.Size = new System.Drawing.Size(140, 139);
            this.clbxLabelsAltoLine.TabIndex = 15;
            // 
            // clbxLabelsAltoBlock
            // 
            this.clbxLabelsAltoBlock.FormattingEnabled = true;
            this.clbxLabelsAltoBlock.Location = new System.Drawing.Point(460, 110);
            this.clbxLabelsAltoBlock.Name = "clbxLabelsAltoBlock";
            this.clbxLabelsAltoBlock.ScrollAlwaysVisible = true;
            this.clbxLabelsAltoBlock.Size = new System.Drawing.Size(140, 139);
            this.clbxLabelsAltoBlock.TabIndex = 16;
            // 
            // clbxLabelsAltoIllustration
            // 
            this.clbxLabelsAltoIllustration.FormattingEnabled = true;
            this.clbxLabelsAltoIllustration.Location = new System.Drawing.Point(610, 110);
            this.clbxLabelsAltoIllustration.Name = "clbxLabelsAltoIllustration";
            this.clbxLabelsAltoIllustration.ScrollAlwaysVisible = true;
            this.clbxLabelsAltoIllustration.Size = new System.Drawing.Size(140, 139);
            this.clbxLabelsAltoIllustration.TabIndex = 17;
            // 
            // cbxThumbnailsJPEGFormat
            // 
            this.cbxThumbnailsJPEGFormat.AutoSize = true;
            this.cbxThumbnailsJPEGFormat.Location = new System.Drawing.Point(30, 30);
            this.cbxThumbnailsJPEGFormat.Name = "cbxThumbnailsJPEGFormat";
            this.cbxThumbnailsJPEGFormat.Size = new System.Drawing.Size(88, 17);
            this.cbxThumbnailsJPEGFormat.TabIndex = 18;
            this.cbxThumbnailsJPEGFormat.Text = "JPEG Format";
            this.cbxThumbnailsJPEGFormat.UseVisualStyleBackColor = true;
            // 
            // cbxPrefixOriginalFilename
            // 
            this.cbxPrefixOriginalFilename.AutoSize = true;
            this.cbxPrefixOriginalFilename.Location = new System.Drawing.Point(30, 50);
            this.cbxPrefixOriginalFilename.Name = "cbxPrefixOriginalFilename";
            this.cbxPrefixOriginalFilename.Size = new System.Drawing.Size(152, 17);
            this.cbxPrefixOriginalFilename.TabIndex = 19;
            this.cbxPrefixOriginalFilename.Text = "Prefix with original filename";
            this.cbxPrefixOriginalFilename.UseVisualStyleBackColor = true;
            // 
            // ExportResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(771, 291);
            this.Controls.Add(this.cbxPrefixOriginalFilename);
            this.Controls.Add(this.cbxThumbnailsJPEGFormat);
            this.Controls.Add(this.clbxLabelsAltoIllustration);
            this.Controls.Add(this.clbxLabelsAltoBlock);
            this.Controls.Add(this.clbxLabelsAltoLine);
            this.Controls.Add(this.clbxLabelsAltoWord);
            this.Controls.Add(this.clbxLabelsAltoString);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.cbxGenerateThumbnails);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ExportResults";
            this.Text = "ExportResults";
            this.Shown += new System.EventHandler(this.ExportResults_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cbxGenerateThumbnails;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckedListBox clbxLabelsAltoString;
        private System.Windows.Forms.CheckedListBox clbxLabelsAltoWord;
        private System.Windows.Forms.CheckedListBox clbxLabelsAltoLine;
        private System.Windows.Forms.CheckedListBox clbxLabelsAltoBlock;
        private System.Windows.Forms.CheckedListBox clbxLabelsAltoIllustration;
        private System.Windows.Forms.CheckBox cbxThumbnailsJPEGFormat;
        private System.Windows.Forms.CheckBox cbxPrefixOriginalFilename;
    }
}
