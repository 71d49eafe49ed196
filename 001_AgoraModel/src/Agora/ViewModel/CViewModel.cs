/*
 * Gives a host program one entry point to a CProject and six operator settings objects. The
 * project folder is set first, because the images folder is checked against it and saving, opening
 * and the debug image all build their paths from it. Failures from the project are rethrown as
 * CExceptionViewModel carrying only the original message. The analysis methods read the current
 * scenario's analysis and throw when there is none. Each operator method adds a clone of its held
 * operator as a new scenario step and marks the project as not saved, so the host edits the held
 * object through its getter before the call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Agora.Model.ImageAnalysis;
using Agora.Model.OperatorLevel1;
using Agora.Model.OperatorLevel2;
using Agora.Model.OperatorMisc;
using Agora.Model.Project;
using Agora.Model.Utils;

namespace Agora.ViewModel
{
    /// <summary>
    /// Front of the model for a host program: one project, its scenario on the current image, and
    /// one operator per step kind, set by the host and added to the scenario as a copy.
    /// </summary>
    public class CViewModel
    {
        #region Local fields

        /// <summary>
        /// ProjectOpen replaces this object, so a CProject taken earlier from the Project getter
        /// keeps pointing to the old project.
        /// </summary>
        private CProject _Project = new CProject();

        /// <summary>
        /// The six operators are templates: the host sets them through the getters, and only clones
        /// of them are added to the scenario, so a step never shares the host's object.
        /// </summary>
        private CCreateLabel _MiscOperatorCreateLabel = new CCreateLabel();
        private CFindCC _L1OperatorFindCC = new CFindCC();
        private CInsert _L1OperatorInsert = new CInsert();
        private CClassifyByFeatures _L2OperatorClassifyByFeatures = new CClassifyByFeatures();
        private Model.OperatorLevel2.CFusion _L2OperatorFusion = new Model.OperatorLevel2.CFusion();
        private CIntersect _L2OperatorIntersect = new CIntersect();

        #endregion

        #region Getters and setters

        public CProject Project
        {
            get { return this._Project; }
        }

        public CCreateLabel MiscOperatorCreateLabel
        {
            get { return this._MiscOperatorCreateLabel; }
        }

        public CFindCC L1OperatorFindCC
        {
            get { return this._L1OperatorFindCC; }
        }

        public CInsert L1OperatorInsert
        {
            get { return this._L1OperatorInsert; }
        }

        public CClassifyByFeatures L2OperatorClassifyByFeatures
        {
            get { return this._L2OperatorClassifyByFeatures; }
        }

        public Model.OperatorLevel2.CFusion L2OperatorFusion
        {
            get { return this._L2OperatorFusion; }
        }

        public CIntersect L2OperatorIntersect
        {
            get { return this._L2OperatorIntersect; }
        }

        #endregion

        #region Project

        public void ProjectSetProjectDirectory(string dir)
        {
            // GetFullPath resolves a relative dir against the current directory, and TrimEnd drops
            // a trailing separator, so "/data/proj/" and "/data/proj" are stored alike; the prefix
            // test in ProjectSetImagesSubDirectory needs that form.
            this._Project.SetDirectory(Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// The images folder must lie inside the project folder; it is kept relative to it.
        /// </summary>
        public void ProjectSetImagesSubDirectory(string dir)
        {
            string projectDir = this._Project.GetDirectory();
            if (projectDir == null)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ProjectNotExisting);
            }
            string full = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar);
            // The separator appended here keeps "/data/proj2" from passing as inside "/data/proj",
            // and it also rejects the project folder itself; the comparison is case-sensitive.
            if (!full.StartsWith(projectDir + Path.DirectorySeparatorChar))
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ProjectSubDirectoryNotInProjectDirectory, dir);
            }
            // Example: projectDir "/data/proj" (10 chars) and dir "/data/proj/img/" give full
            // "/data/proj/img", and Substring(11) stores "img".
            this._Project.SetImagesSubDirectory(full.Substring(projectDir.Length + 1));
        }

        /// <summary>
        /// The image must be one of the images folder; the scenario starts again on it.
        /// </summary>
        public void ProjectSelectCurrentImage(string filename)
        {
            string full = Path.GetFullPath(filename);
            // Both sides are made full paths, so differently written names of the same file match;
            // the index of the first match selects the image.
            int num = this._Project.ImageFilenames.FindIndex(f => Path.GetFullPath(f) == full);
            if (num < 0)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ProjectCurrentImageNotExisting, filename);
            }
            this._Project.SetCurrentImage(num);
        }

        /// <summary>
        /// Saves the scenario in the project folder.
        /// </summary>
        public void ProjectScenarioSave(string filename)
        {
            try
            {
                this._Project.ScenarioSave(filename);
            }
            catch (Exception e)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ScenarioCannotSave, e.Message);
            }
        }

        /// <summary>
        /// Saves the project in the project folder.
        /// </summary>
        public void ProjectSave(string filename)
        {
            try
            {
                // With no project folder set, Path.Combine throws ArgumentNullException, which is
                // reported as ProjectCannotSave.
                this._Project.Save(Path.Combine(this._Project.GetDirectory(), filename));
                // Cleared only after Save returns without throwing.
                this._Project.NotSaved = false;
            }
            catch (Exception e)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ProjectCannotSave, e.Message);
            }
        }

        /// <summary>
        /// Opens a project of the project folder, which applies its scenario again.
        /// </summary>
        public void ProjectOpen(string filename)
        {
            try
            {
                // The field is assigned only when Load succeeds, so a failed open leaves the
                // current project in place; the held operator templates are kept either way.
                this._Project = CProject.Load(Path.Combine(this._Project.GetDirectory(), filename));
            }
            catch (Exception e)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ProjectCannotLoad, e.Message);
            }
        }

        #endregion

        #region Analysis

        private CImageAnalysis GetAnalysis()
        {
            CImageAnalysis analysis = this._Project.Scenario.Analysis;
            if (analysis == null)
            {
                throw new CExceptionViewModel(CExceptionViewModel.Type.ScenarioDimensionsNotSet);
            }
            return analysis;
        }

        public CDimensionType[] AnalysisGetDimensions()
        {
            return GetAnalysis().GetDimensions();
        }

        /// <summary>
        /// Writes, in the project folder, the page with the box of every element of those labels.
        /// </summary>
        public void AnalysisGenerateDebugImage(string filename, List<string> labels)
        {
            CImageAnalysis analysis = GetAnalysis();
            CEOC root = analysis.Graph.GetRoot();
            // A label's colour comes from its position in the labels list: index l uses colors[l %
            // 5], so indexes 0 and 5 both draw red.
            Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.Magenta, Color.Orange };

            // The boxes are drawn on a new ARGB copy, so the page image stays unchanged, and
            // Graphics.FromImage works even when the page uses an indexed pixel format, which it
            // would reject.
            using (Bitmap image = new Bitmap(root.GetImage().Width, root.GetImage().Height, PixelFormat.Format32bppArgb))
            using (Graphics g = Graphics.FromImage(image))
            {
                g.DrawImage(root.GetImage(), 0, 0, image.Width, image.Height);
                CBFS bfs = new CBFS();
                bfs.Start(root);
                CEOC eoc;
                // Every element GetNext returns is checked, until it returns null.
                while ((eoc = bfs.GetNext()) != null)
                {
                    // Labels are matched by type name; an element whose label is not listed is
                    // skipped, and a name listed twice takes its first index.
                    int l = labels.IndexOf(eoc.Eoctype.TypeName);
                    if (l >= 0)
                    {
                        Rectangle r = eoc.BoundingBox;
                        using (Pen pen = new Pen(colors[l % colors.Length]))
                        {
                            // DrawRectangle covers width + 1 pixels, so subtracting 1 keeps the
                            // outline on the box: a 10-pixel-wide box at x = 0 gets edges at x = 0
                            // and x = 9.
                            g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                        }
                    }
                }
                string path = Path.Combine(this._Project.GetDirectory(), filename);
                // The file is always written as PNG, whatever the extension of filename.
                image.Save(path, ImageFormat.Png);
                Trace.WriteLine("Debug image " + path + " written.");
            }
        }

        #endregion

        #region Operators

        private void AddStep(CStepOperator op)
        {
            // The clone keeps later edits to the template out of this step.
            this._Project.Scenario.AddStep(new CScenarioStep(op.Clone()));
            this._Project.NotSaved = true;
        }

        public void MiscCreateLabel()
        {
            AddStep(this._MiscOperatorCreateLabel);
        }

        public void L1FindCC()
        {
            AddStep(this._L1OperatorFindCC);
        }

        public void L1Insert()
        {
            AddStep(this._L1OperatorInsert);
        }

        public void L2ClassifyByFeatures()
        {
            AddStep(this._L2OperatorClassifyByFeatures);
        }

        public void L2Fusion()
        {
            AddStep(this._L2OperatorFusion);
        }

        public void L2Intersect()
        {
            AddStep(this._L2OperatorIntersect);
        }

        #endregion
    }
}
