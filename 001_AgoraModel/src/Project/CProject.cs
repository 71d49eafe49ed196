/*
 * Holds a project's state: a static project directory, an image subfolder that is scanned into a
 * list of image paths, the current image index, and one scenario with its file name. Save and Load
 * use XmlSerializer, which writes only ImagesSubDirectory, CurrentImageNum and ScenarioFilename.
 * Load rebuilds the rest from disk in this order: the directory from the project file's folder,
 * the image list by rescanning, the current image, then the scenario. Selecting an image publishes
 * it to GLOBALDATA and re-initialises the scenario on it, and Apply repeats that for every image
 * before running the scenario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Agora.Model.Utils;

namespace Agora.Model.Project
{
    /// <summary>
    /// CProject.
    /// </summary>
    public class CProject
    {
        /// <summary>
        /// Ignored by the serializer and not changed by any method here.
        /// </summary>
        private bool _NotSaved = false;

        [XmlIgnore]
        public bool NotSaved { get { return _NotSaved; } set { _NotSaved = value; } }

        private string _ImagesSubDirectory = null;

        /// <summary>
        /// Refilled by SetImages from a directory scan. CurrentImageNum indexes into this list, so
        /// a rescan that reorders or drops files changes which image a given index means.
        /// </summary>
        private List<string> _ImageFilenames = new List<string>();
        /// <summary>
        /// -1 means no current image.
        /// </summary>
        private int _CurrentImageNum = -1;


        /// <summary>
        /// Static, so every CProject instance shares one directory. Unlike SetDirectory, this
        /// setter does not update GLOBALDATA.ProjectDirectory.
        /// </summary>
        [XmlIgnore]
        public static string Directory
        {
            get
            {
                return _Directory;
            }
            set
            {
                _Directory = value;
            }
        }

        public string ImagesSubDirectory
        {
            get
            {
                return _ImagesSubDirectory;
            }
            set
            {
                _ImagesSubDirectory = value;
            }
        }

        /// <summary>
        /// Read-only and not serialized; Load refills it from the images folder.
        /// </summary>
        [XmlIgnore]
        public List<string> ImageFilenames
        {
            get
            {
                return _ImageFilenames;
            }
        }

        /// <summary>
        /// The setter changes only the index, leaving GLOBALDATA and the scenario alone;
        /// SetCurrentImage updates both.
        /// </summary>
        public int CurrentImageNum
        {
            get
            {
                return _CurrentImageNum;
            }
            set
            {
                _CurrentImageNum = value;
            }
        }

        private string _ScenarioFilename = "";

        public string ScenarioFilename
        {
            get
            {
                return _ScenarioFilename;
            }
            set
            {
                _ScenarioFilename = value;
            }
        }

        private CScenario _Scenario = new CScenario();

        [XmlIgnore]
        public CScenario Scenario
        {
            get
            {
                return _Scenario;
            }
            set
            {
                _Scenario = value;
            }
        }


        public CProject()
        {
        }

        /// <summary>
        /// Project serialization.
        /// </summary>
        public void Save(string filename)
        {
            // The StreamWriter overwrites any existing file and is closed even if serialization
            // throws.
            XmlSerializer serializer = new XmlSerializer(typeof(CProject));
            System.IO.StreamWriter file = new System.IO.StreamWriter(filename);
            try
            {
                serializer.Serialize(file, this);
            }
            finally
            {
                file.Close();
            }
        }


        /// <summary>
        /// Project deserialization.
        /// </summary>
        public static CProject Load(string filename)
        {
            CProject project;

            XmlSerializer deserializer = new XmlSerializer(typeof(CProject));
            StreamReader file = new StreamReader(filename);
            try
            {
                project = (CProject)deserializer.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            // The deserializer only assigned fields through the plain property setters, so these
            // calls redo the side effects: the GLOBALDATA updates and the image scan.
            project.SetDirectory(System.IO.Path.GetDirectoryName(filename));
            project.SetImagesSubDirectory(project.ImagesSubDirectory);
            // A saved index of -1, or one past the end of the rescanned list (images removed since),
            // leaves the project with no current image.
            if (project.CurrentImageNum >= 0 && project.CurrentImageNum < project.ImageFilenames.Count)
                project.SetCurrentImage(project.ImageFilenames[project.CurrentImageNum]);
            else
                project.CurrentImageNum = -1;


            // Only the scenario's file name is stored; it is resolved against the project
            // directory, and applied once there is a current image.
            project.ScenarioLoad(project.ScenarioFilename);


            return project;
        }

        public void SetDirectory(string dir)
        {
            // Writes the shared static field, so this affects every CProject instance, not just
            // this one.
            _Directory = dir;
            GLOBALDATA.ProjectDirectory = _Directory;
        }
        public string GetDirectory()
        {
            return _Directory;
        }



        public void SetImagesSubDirectory(string dir)
        {
            _ImagesSubDirectory = dir;
            GLOBALDATA.ImagesSubDirectory = _ImagesSubDirectory;

            List<string> fullnames = new List<string>();

            // Extensions are scanned one after another, so the list holds all png files first,
            // then jpg, jpeg, tif and tiff. The order within each group is whatever
            // Directory.GetFiles returns.
            string[] filters = "png,jpg,jpeg,tif,tiff".Split(',');
            foreach (string filter in filters)
            {
                // Resolved against the static project directory, which must already be set.
                string[] names = System.IO.Directory.GetFiles(System.IO.Path.Combine(_Directory, _ImagesSubDirectory), "*." + filter);

                fullnames.AddRange(names);
            }

            SetImages(fullnames);
        }
        public string GetImagesSubDirectory()
        {
            return _ImagesSubDirectory;
        }

        /// <summary>
        /// IMAGES.
        /// </summary>
        public void SetImages(List<string> filenames)
        {
            // Copies the entries, so later changes to the caller's list are not seen. The current
            // index is left as it is.
            _ImageFilenames.Clear();
            _ImageFilenames.AddRange(filenames);
        }

        public void SetCurrentImage(string filename)
        {
            // A name that is not in the list is ignored and the current image stays unchanged. For
            // duplicate names, IndexOf picks the first.
            if (_ImageFilenames.Contains(filename))
            {
                this.SetCurrentImage(_ImageFilenames.IndexOf(filename));
            }
        }

        /// <summary>
        /// numImage must be a valid index into ImageFilenames, or the list indexer throws. Every
        /// call re-initialises the scenario on the selected image.
        /// </summary>
        public void SetCurrentImage(int numImage)
        {
            _CurrentImageNum = numImage;

            GLOBALDATA.CurrentImageNum = _CurrentImageNum;
            GLOBALDATA.CurrentImageFilename = _ImageFilenames[_CurrentImageNum];

            ScenarioInit();
        }







        /// <summary>
        /// SCENAROS.
        /// </summary>

        public void ScenarioSave(string filename)
        {
            // Only the bare file name is kept for the project file, while the scenario is written
            // at the argument combined with the project directory. Path.Combine returns an
            // absolute argument unchanged.
            _ScenarioFilename = System.IO.Path.GetFileName(filename);
            _Scenario.Save(System.IO.Path.Combine(_Directory, filename));
        }

        /// <summary>
        /// Any folder part of the argument is dropped; a missing file leaves the current scenario
        /// in place. The loaded scenario is applied to the current image, if there is one.
        /// </summary>
        public void ScenarioLoad(string filename)
        {
            string cleanfilename = System.IO.Path.GetFileName(filename);
                string scenarioFile = System.IO.Path.Combine(_Directory, cleanfilename);
                if (System.IO.File.Exists(scenarioFile))
                {
                    _ScenarioFilename = cleanfilename;
                    _Scenario = CScenario.Load(scenarioFile);
                    if (_CurrentImageNum >= 0)
                    {
                        ScenarioInit();
                        ScenarioApply(); // On veut le charger en même temps.
                    }
               }
        }

        public void ScenarioInit()
        {
            // Requires a current image: with CurrentImageNum at -1, the list indexer throws.
            _Scenario.Init(_ImageFilenames[_CurrentImageNum]);
        }

        public void ScenarioClear()
        {
            _Scenario.ClearSteps();
        }

        public void ScenarioApply()
        {
            _Scenario.Apply();
        }

        /// <summary>
        /// Destination folders are cleaned once. Then each image in list order becomes current,
        /// which re-initialises the scenario, and the scenario is applied to it. The last image
        /// stays current afterwards, and with no images only the cleaning happens.
        /// </summary>
        public void Apply()
        {
            GLOBALDATA.CleanDestinationDirectories();

            for(int numImage=0; numImage<_ImageFilenames.Count; numImage++)
            {
                SetCurrentImage(numImage);

                System.Diagnostics.Trace.WriteLine("Apply scenario to " + _ImageFilenames[_CurrentImageNum] + " ("+DateTime.Now.ToString()+")");
                this.ScenarioApply();
            }
        }

        /// <summary>
        /// Shared across instances and never serialized. Load, SetDirectory and the Directory
        /// setter assign it.
        /// </summary>
        private static string _Directory = null;
    }
}
