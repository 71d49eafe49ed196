// Stand-in for the AForge.Imaging library, written for this project (the real package is not served here).
namespace AForge.Imaging.Filters
{
    /// <summary>Median filter; only constructed by the callers, never applied.</summary>
    public class Median
    {
        #region Construction
        /// <summary>Creates the filter with the given square size.</summary>
        public Median(int size)
        {
        }
        #endregion
    }

    /// <summary>3x3 erosion; only constructed by the callers, never applied.</summary>
    public class Erosion3x3
    {
    }

    /// <summary>3x3 dilatation; only constructed by the callers, never applied.</summary>
    public class Dilatation3x3
    {
    }

    /// <summary>Morphological closing; only constructed by the callers, never applied.</summary>
    public class Closing
    {
    }

    /// <summary>Morphological opening; only constructed by the callers, never applied.</summary>
    public class Opening
    {
    }
}
