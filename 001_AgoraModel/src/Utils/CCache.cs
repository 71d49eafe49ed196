/*
 * Keeps PNG images for one source image in a per-image folder under a _CACHE directory, keyed by
 * an id string that becomes the file name.
 */
using System.Drawing;
using System.IO;

namespace Agora.Model.Utils
{
    public class CCache
    {
        private string _Directory;

        public CCache(string filename)
        {
            // With no project directory, the cache lands beside the image.
            string cacheDir = (GLOBALDATA.ProjectDirectory ?? System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filename))) + "/_CACHE";

            if (!System.IO.Directory.Exists(cacheDir))
            {
                System.IO.Directory.CreateDirectory(cacheDir);
            }

            // The subfolder takes the image name without folder or extension: for ProjectDirectory
            // C:/p and image C:/p/img/a.png, the folder is C:/p/_CACHE/a.
            filename = System.IO.Path.GetFileNameWithoutExtension(filename);

            _Directory = cacheDir + "/" + filename;

            if (!System.IO.Directory.Exists(_Directory))
            {
                System.IO.Directory.CreateDirectory(_Directory);
            }
        }

        /// <summary>
        /// Deletes files only; any subfolders are left in place.
        /// </summary>
        public void Clean()
        {
            foreach (string filename in System.IO.Directory.GetFiles(_Directory))
            {
                System.IO.File.Delete(filename);
            }
        }

        public bool Exist(string id)
        {
            string filename = _Directory + "/" + id + ".png";

            if (File.Exists(filename))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// GDI+ keeps the file locked for as long as the returned Bitmap lives.
        /// </summary>
        public Bitmap LoadFromCache(string id)
        {
            string filename = _Directory + "/" + id + ".png";

            return new Bitmap(filename);
        }

        /// <summary>
        /// Always written as PNG, replacing any earlier entry with the same id.
        /// </summary>
        public void StoreInCache(string id, Bitmap img)
        {
            string filename = _Directory + "/" + id + ".png";

            img.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
