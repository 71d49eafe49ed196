/*
 * Drives the GUI dialogs and form helpers through their real controls on shown forms, and checks
 * the values each hands to its operator or caller. Each test builds a form and shows it through
 * Shown, finds controls by their designer names with Find, sets them or clicks their buttons, and
 * disposes the form in a finally block. Mouse reaches the protected mouse handlers by reflection,
 * so a drag can be replayed without real input. Labels is the label list given to the dialogs, and
 * its order sets the indexes used in the ExportResults checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.OperatorLevel3;
using Agora.Utilities;
using GUI;
using GUI.L3Operations;
using GUI.MiscOperations;
using Xunit;

namespace AgoraTests
{
    /// <summary>
    /// The dialogs and form helpers of 002_GUI, driven through their controls on a shown form
    /// (run under Xvfb).
    /// </summary>
    public class GuiTests
    {
        #region Helpers

        /// <summary>
        /// Order matters here: index 1 is CC and index 3 is LINE in the ExportResults test, and
        /// Reset brings the EuclidianSpacing label back to the first entry, DOCUMENT.
        /// </summary>
        private static readonly List<string> Labels = new List<string> { "DOCUMENT", "CC", "WORD", "LINE" };

        /// <summary>
        /// Shows the form and lets its Shown event run.
        /// </summary>
        private static T Shown<T>(T form) where T : Form
        {
            form.Show();
            // DoEvents pumps the queued messages, so the Shown event and whatever it fills, such
            // as the label combo boxes, has run before the test reads the controls.
            Application.DoEvents();
            return form;
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            // The search goes through nested containers, and a name that matches nothing makes the
            // [0] index throw, which fails the test at once.
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Raises a protected mouse method (OnMouseDown, OnMouseMove, OnMouseUp) of the control.
        /// </summary>
        private static void Mouse(Control control, string method, int x, int y)
        {
            // Control declares these handlers protected, so they are looked up as non-public
            // instance methods and invoked with a single left-button click at (x, y).
            MethodInfo m = typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        #endregion

        [Fact]
        public void EuclidianSpacingSendsModeAndValuesToOperatorAndResets()
        {
            EuclidianSpacing dlg = new EuclidianSpacing();
            dlg.Operator = new CEuclidianSpacing();
            dlg.Labels = Labels;
            try
            {
                Shown(dlg);
                // The label combo box is filled from Labels once the dialog has been shown.
                Assert.Equal(Labels.Count, Find<ComboBox>(dlg, "cbLeftEOCLabel").Items.Count);

                // Each control change reaches the operator at once, before OK, so the asserts
                // below read it straight from dlg.Operator.
                Find<RadioButton>(dlg, "rbModeVertical").Checked = true;
                Find<TextBox>(dlg, "tbVerticalYSpacing").Text = "30";
                Find<TextBox>(dlg, "tbVerticalXTolerance").Text = "4";
                Find<ComboBox>(dlg, "cbNewEOCLabel").SelectedItem = "LINE";
                Assert.False(dlg.Operator.Horizontal);
                Assert.Equal(30, dlg.Operator.YSpacing);
                Assert.Equal(4, dlg.Operator.XTolerance);
                Assert.Equal("LINE", dlg.Operator.EOCTypeNewEOC);
                Assert.True(Find<GroupBox>(dlg, "grpbxVerticalMode").Enabled);

                // Reset returns to horizontal mode, zero spacing and tolerance, the first label
                // and the Maximum type.
                Find<Button>(dlg, "buttonReset").PerformClick();
                Assert.True(dlg.Operator.Horizontal);
                Assert.Equal(0, dlg.Operator.YSpacing);
                Assert.Equal(0, dlg.Operator.XTolerance);
                Assert.Equal("DOCUMENT", dlg.Operator.EOCTypeNewEOC);
                Assert.Equal(CEuclidianSpacing.SpacingType.Maximum, dlg.Operator.Type);

                TextBox spacing = Find<TextBox>(dlg, "tbHorizontalXSpacing");
                // An empty text is left as it is rather than replaced by a default.
                spacing.Text = "";
                Assert.Equal("", spacing.Text);
                spacing.Text = "20";
                Find<CheckBox>(dlg, "cbxReplace").Checked = true;
                // OK sets DialogResult and leaves the typed spacing and the Replace box on the
                // operator.
                Find<Button>(dlg, "buttonOK").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                Assert.Equal(20, dlg.Operator.XSpacing);
                Assert.True(dlg.Operator.Replace);
            }
            finally
            {
                dlg.Dispose();
            }
        }

        [Fact]
        public void SelectionInPictureFormDragGivesSelectionAndCancelCloses()
        {
            SelectionInPictureForm form = new SelectionInPictureForm();
            form.OriginalImage = new Bitmap(100, 80);
            try
            {
                Shown(form);
                PictureBox picture = Find<PictureBox>(form, "pictureBox");

                // Dragged from the bottom right up to the top left, and past the image's right edge.
                Mouse(picture, "OnMouseDown", 50, 32);
                // Worked numbers for the 100x80 image: a press at (50, 32) and a move to (130, 25)
                // give x from 50 up to the image width 100, and y from 25 to 32, so the selection
                // is (50, 25, 50, 7).
                Mouse(picture, "OnMouseMove", 130, 25);
                Assert.Equal(new Rectangle(50, 25, 50, 7), form.Selection);
                // Moving back to (10, 20) rebuilds the box from the press point: x runs 10 to 50
                // and y runs 20 to 32, giving (10, 20, 40, 12), and the release keeps it.
                Mouse(picture, "OnMouseMove", 10, 20);
                Mouse(picture, "OnMouseUp", 10, 20);
                Assert.Equal(new Rectangle(10, 20, 40, 12), form.Selection);

                // Cancel sets the result and also hides the form.
                Find<Button>(form, "buttonCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.False(form.Visible);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void ExportResultsGivesCheckedLabelsOnOKAndNoneOnCancel()
        {
            ExportResults ok = new ExportResults();
            ExportResults cancel = new ExportResults();
            ok.Labels = Labels;
            cancel.Labels = Labels;
            try
            {
                Shown(ok);
                // The indexes follow Labels: 3 is LINE and 1 is CC.
                Find<CheckedListBox>(ok, "clbxLabelsAltoLine").SetItemChecked(3, true);
                Find<CheckedListBox>(ok, "clbxLabelsAltoString").SetItemChecked(1, true);
                Find<CheckBox>(ok, "cbxGenerateThumbnails").Checked = true;
                // The JPEG option becomes enabled once the thumbnail box is checked.
                Assert.True(Find<CheckBox>(ok, "cbxThumbnailsJPEGFormat").Enabled);
                Find<CheckBox>(ok, "cbxThumbnailsJPEGFormat").Checked = true;
                Find<Button>(ok, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, ok.DialogResult);
                Assert.Equal(new[] { "LINE" }, ok.LabelsAltoLine);
                Assert.Equal(new[] { "CC" }, ok.LabelsAltoString);
                // Lists with nothing checked come back empty, not null.
                Assert.Empty(ok.LabelsAltoBlock);
                Assert.True(ok.AltoGenerateThumbnails);
                Assert.True(ok.AltoThumbnailsJPEGFormat);
                Assert.False(ok.AltoThumbnailsPrefixOriginalFilename);

                Shown(cancel);
                Find<CheckedListBox>(cancel, "clbxLabelsAltoWord").SetItemChecked(2, true);
                Find<CheckBox>(cancel, "cbxGenerateThumbnails").Checked = true;
                // Cancel reports nothing, not even the word label and thumbnail choice made before
                // it.
                Find<Button>(cancel, "buttonCancel").PerformClick();

                Assert.Equal(DialogResult.Cancel, cancel.DialogResult);
                Assert.Empty(cancel.LabelsAltoWord);
                Assert.False(cancel.AltoGenerateThumbnails);
            }
            finally
            {
                ok.Dispose();
                cancel.Dispose();
            }
        }

        [Fact]
        public void FormUtilitiesFillComparatorAndMatrixGrids()
        {
            Form form = new Form();
            DataGridView dgv = new DataGridView();
            form.Controls.Add(dgv);
            try
            {
                Shown(form);
                // Two comparators of three dimensions each give two columns and three rows: column
                // i shows comparators[i], and row k shows its comparator k.
                CFeaturesComparator[] comparators = CFeaturesComparator.BuildArray(2, 3);
                comparators[1].Comparators[0].a0b1.MaxDistance = 5;
                CFormUtilities.SetDGVComparators(dgv, false, comparators);
                Assert.Equal(2, dgv.ColumnCount);
                Assert.Equal(3, dgv.RowCount);
                // An untouched limit shows positive infinity, while the cell whose comparator got
                // a MaxDistance shows "..." and holds that comparator in its Tag.
                Assert.Equal(double.PositiveInfinity.ToString(), dgv.Rows[0].Cells[0].Value);
                Assert.Equal("...", dgv.Rows[0].Cells[1].Value);
                Assert.Same(comparators[1].Comparators[0], dgv.Rows[0].Cells[1].Tag);

                // The matrix is laid out transposed, with array i filling column i. So
                // Rows[1].Cells[0] is m[0][1] = 2 and Rows[0].Cells[1] is m[1][0] = 3. The null
                // array still gets a column, of 0.0 held as a double rather than a string.
                CFormUtilities.SetDGVMatrixOfDouble(dgv, false, new double[][] { new double[] { 1, 2 }, new double[] { 3, 4 }, null });
                Assert.Equal(3, dgv.ColumnCount);
                Assert.Equal(2, dgv.RowCount);
                Assert.Equal(2.0.ToString(), dgv.Rows[1].Cells[0].Value);
                Assert.Equal(3.0.ToString(), dgv.Rows[0].Cells[1].Value);
                Assert.Equal(0.0, dgv.Rows[1].Cells[2].Value);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void TextBoxTraceListenerWritesTraceLinesToItsTextBox()
        {
            Form form = new Form();
            TextBox tb = new TextBox();
            tb.Multiline = true;
            form.Controls.Add(tb);
            TextBoxTraceListener listener = new TextBoxTraceListener(tb);
            try
            {
                Shown(form);
                // Trace.Listeners is process-wide, so the listener is added only after the form is
                // shown, and it is removed in finally so trace output from other tests does not
                // reach this text box.
                Trace.Listeners.Add(listener);
                Trace.WriteLine("spacing done");
                Trace.Write("next");
                // WriteLine ends with a newline and Write does not, so the text ends on "next".
                Assert.Contains("spacing done" + Environment.NewLine, tb.Text);
                Assert.EndsWith("next", tb.Text);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                form.Dispose();
            }
        }
    }
}
