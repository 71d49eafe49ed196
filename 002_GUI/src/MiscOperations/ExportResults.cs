/*
 * Dialog that lets the user choose, from one shared list of labels, which labels go to each of
 * five Alto element kinds, along with thumbnail options. The caller fills Labels before showing
 * it, and the Shown handler copies every label into all five checked lists and resets the check
 * boxes. OK copies the checked items into the five label lists and the check box states into the
 * three flags, then closes. Cancel closes and leaves those lists and flags unchanged. The two
 * thumbnail sub-options can only be changed while Generate Thumbnails is checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GUI.MiscOperations
{
    /// <summary>
    /// Form that gives the user choices about how classes should be labelled in XML Alto export.
    /// </summary>
    public partial class ExportResults : Form
    {
        #region Accessors.
        /// <summary>
        /// Labels must be filled before the form is shown; the lists are built from it only in the
        /// Shown handler.
        /// </summary>
        public List<string> Labels
        {
            get;
            set;
        }
        public List<string> LabelsAltoString
        {
            get;
            set;
        }
        public List<string> LabelsAltoWord
        {
            get;
            set;
        }
        public List<string> LabelsAltoLine
        {
            get;
            set;
        }
        public List<string> LabelsAltoBlock
        {
            get;
            set;
        }
        public List<string> LabelsAltoIllustration
        {
            get;
            set;
        }
        public bool AltoGenerateThumbnails
        {
            get;
            set;
        }
        public bool AltoThumbnailsJPEGFormat
        {
            get;
            set;
        }
        public bool AltoThumbnailsPrefixOriginalFilename
        {
            get;
            set;
        }
        #endregion

        #region Constructor/Destructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportResults()
        {
            InitializeComponent();

            // The result stays None until OK or Cancel sets it.
            DialogResult = System.Windows.Forms.DialogResult.None;

            Labels = new List<string>();
            LabelsAltoString = new List<string>();
            LabelsAltoWord = new List<string>();
            LabelsAltoLine = new List<string>();
            LabelsAltoBlock = new List<string>();
            LabelsAltoIllustration = new List<string>();

            AltoGenerateThumbnails = false;
            AltoThumbnailsJPEGFormat = false;
            AltoThumbnailsPrefixOriginalFilename = false;
        }
        #endregion

        #region Renderer.
        private void ExportResults_Shown(object sender, EventArgs e)
        {
            // Shown is raised only the first time the form is displayed, so the items are added
            // once per form instance.
            foreach (string label in Labels)
            {
                clbxLabelsAltoBlock.Items.Add(label);
                clbxLabelsAltoIllustration.Items.Add(label);
                clbxLabelsAltoLine.Items.Add(label);
                clbxLabelsAltoString.Items.Add(label);
                clbxLabelsAltoWord.Items.Add(label);
            }

            cbxGenerateThumbnails.Checked = false;
            cbxThumbnailsJPEGFormat.Checked = false;
            // Unchecking an already unchecked box raises no CheckedChanged event, so the
            // sub-options are disabled here explicitly.
            cbxThumbnailsJPEGFormat.Enabled = false;
            cbxPrefixOriginalFilename.Checked = false;
            cbxPrefixOriginalFilename.Enabled = false;
        }
        #endregion

        #region Methods.
        /// <summary>
        /// The list is cleared and then refilled with the box's checked items in their display
        /// order, stored as their string form.
        /// </summary>
        private void GetCheckedItems(List<string> list, CheckedListBox clbx)
        {
            list.Clear();
            for (int i = 0; i < clbx.CheckedItems.Count; i++)
            {
                list.Add(clbx.CheckedItems[i].ToString());
            }
        }
        #endregion

        #region Event handlers.
        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;

            GetCheckedItems(LabelsAltoBlock, clbxLabelsAltoBlock);
            GetCheckedItems(LabelsAltoIllustration, clbxLabelsAltoIllustration);
            GetCheckedItems(LabelsAltoLine, clbxLabelsAltoLine);
            GetCheckedItems(LabelsAltoString, clbxLabelsAltoString);
            GetCheckedItems(LabelsAltoWord, clbxLabelsAltoWord);

            AltoGenerateThumbnails = cbxGenerateThumbnails.Checked;
            AltoThumbnailsJPEGFormat = cbxThumbnailsJPEGFormat.Checked;
            // A sub-option checked before Generate Thumbnails was unchecked keeps its Checked
            // state while disabled, and that state is still copied here.
            AltoThumbnailsPrefixOriginalFilename = cbxPrefixOriginalFilename.Checked;

            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The label lists and flags are left untouched, so the caller should read them only
            // after an OK result.
            DialogResult = DialogResult.Cancel;

            Close();
        }

        private void cbxGenerateThumbnails_CheckedChanged(object sender, EventArgs e)
        {
            // Both sub-options follow the main box, so they can only be toggled while thumbnails
            // are requested.
            cbxThumbnailsJPEGFormat.Enabled = cbxGenerateThumbnails.Checked;
            cbxPrefixOriginalFilename.Enabled = cbxGenerateThumbnails.Checked;
        }
        #endregion

    }
}
