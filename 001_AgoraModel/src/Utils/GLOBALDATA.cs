using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Agora.Model.ImageAnalysis;

namespace Agora.Model.Utils
{
    /// <summary>
    /// Global data for the Agora project.
    /// </summary>
    public class GLOBALDATA
    {
		/// <summary>
		/// Project directory
		/// </summary>
        public static string ProjectDirectory = null;
        /// <summary>
        /// Image subdirectory
        /// </summary>
		public static string ImagesSubDirectory = null;

        /// <summary>
        /// Current image file name
        /// </summary>
        public static string CurrentImageFilename = null;

        /// <summary>
        /// Current image number
        /// </summary>
        public static int CurrentImageNum = -1;

		/// <summary>
		/// Scenario steps
		/// </summary>
        public static List<string> ScenarioSteps = new List<string>();
		
		/// <summary>
		/// Look up radius in the X axis for the <see cref="GUI.CProjectView.CRangeMapView"/>
		/// </summary>
        public static int RANGEMAP_LOOK_X = 20;
		/// <summary>
		/// Look up radius in the Y axis for the <see cref="GUI.CProjectView.CRangeMapView"/>
		/// </summary>
        public static int RANGEMAP_LOOK_Y = 20;

		/// <summary>
		/// Normalisation minimum for <see cref="GUI.CProjectView.CRangeMapView"/>
		/// </summary>
		public static double RANGEMAP_NORMALIZE_MIN = 0.0;
		
		/// <summary>
		/// Normalisation maximum for <see cref="GUI.CProjectView.CRangeMapView"/>
		/// </summary>
        public static double RANGEMAP_NORMALIZE_MAX = 10.0;

		/// <summary>
		/// PCA mapping
		/// </summary>
        public static CDimensionType[] DIMENSIONS = null;

        /// <summary>
        /// Directory for images
        /// </summary>
        public const string DIR_IMAGES = "images";

        /// <summary>
        /// Directory for ALTO
        /// </summary>
        public const string DIR_ALTO = "alto";

        /// <summary>
        /// Directory for images associated to ALTO OCR
        /// </summary>
        public const string DIR_ALTO_IMAGES_TEXT = "alto/images_text";

        /// <summary>
        /// Directory for images associated to ALTO BorderLine/Illustration
        /// </summary>
        public const string DIR_ALTO_IMAGES_ILLUSTRATION = "alto/images_illustration";

        /// <summary>
        /// Directory for TEI
        /// </summary>
        public const string DIR_TEI = "tei";

        /// <summary>
        /// Directory for METS
        /// </summary>
        public const string DIR_METS = "mets";

        /// <summary>
        /// File ID patten
        /// </summary>
        public const string IMAGE_FILE_ID = "{0:00000}";

        /// <summary>
        /// INPUT file extensions for images - supported by picture library
        /// </summary>
        public const string IMAGE_INPUT_FILE_EXT = "png,jpg,jpeg,tif,tiff";

        /// <summary>
        /// OUTPUT file extensions for images: 
        /// PNG gracefully manages possible transparency, but is this very very important for ALTO format especially for illustrations?
        /// JPEG accepting loss for a better compatibility?
        /// </summary>
        public const string IMAGE_OUTPUT_FILE_EXT = "png";

        /// <summary>
        /// This is not a null ID (NOID), it indicates an undefined ID.
        /// </summary>
        public const string NOID = "#";

        /// <summary>
        /// Check and create a directory
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private static bool CheckCreateDirectory(string dir)
        {
            // Returns whether the directory exists afterwards. Exceptions from CreateDirectory are
            // not caught.
            Trace.WriteLine("Checking " + dir + "...");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Directory.Exists(dir);
        }

        /// <summary>
        /// Clean a directory and its subdirectories of existing files.
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private static bool CleanDirectory(string dir)
        {
            Trace.WriteLine("Cleaning " + dir + "...");
            // A missing directory is created first. If it still does not exist, nothing is deleted
            // and false is returned.
            bool ret = CheckCreateDirectory(dir);

            if (ret)
            {
                string[] files = Directory.GetFiles(dir);
                foreach (string f in files)
                {
                    // Only IOException is caught. A locked file is logged and skipped, while other
                    // exception types propagate to the caller.
                    try
                    {
                        File.Delete(f);
                    }
                    catch (IOException e)
                    {
                        Trace.WriteLine("WARNING:" + e.Message);
                    }
                }
                // Cleans only one level deep: the files of each subdirectory are deleted, then the
                // subdirectory itself. Directory.Delete is not recursive, so a subdirectory that
                // still holds folders or undeletable files throws an IOException, which is logged
                // and left in place.
                files = Directory.GetDirectories(dir);
                foreach (string f in files)
                {
                    try
                    {
                        string[] files2 = Directory.GetFiles(f);
                        foreach (string f2 in files2)
                        {
                            try
                            {
                                File.Delete(f2);
                            }
                            catch (IOException e)
                            {
                                Trace.WriteLine("WARNING:" + e.Message);
                            }
                        }
                        Directory.Delete(f);
                    }
                    catch (IOException e)
                    {
                        Trace.WriteLine("WARNING:" + e.Message);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ProjectDirectory must be set, because Path.Combine throws on null. Using &amp;= means
        /// every directory is still checked after one fails.
        /// </summary>
        public static bool CheckDestinationDirectories()
        {
            bool ret = true;

            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_IMAGES));
            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_ALTO));
            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_ALTO_IMAGES_TEXT));
            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_ALTO_IMAGES_ILLUSTRATION));
            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_TEI));
            ret &= CheckCreateDirectory(Path.Combine(ProjectDirectory, DIR_METS));

            return ret;
        }

        /// <summary>
        /// Cleaning DIR_ALTO also removes its images_text and images_illustration subfolders. The
        /// two following calls then recreate them empty, so this order must be kept.
        /// </summary>
        public static bool CleanDestinationDirectories()
        {
            bool ret = true;

            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_IMAGES));
            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_ALTO));
            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_ALTO_IMAGES_TEXT));
            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_ALTO_IMAGES_ILLUSTRATION));
            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_TEI));
            ret &= CleanDirectory(Path.Combine(ProjectDirectory, DIR_METS));

            return ret;
        }
    }
}
