/*
 * Enumerates dimension kinds: Euclidean and range-map axes, a child count, and NoType at zero.
 */
using Agora.Model.ImageAnalysis;

namespace Agora.Model.ImageAnalysis
{
    public enum CDimensionType
    {
        NoType = 0,
        EUCLIDIAN_X = 1,
        EUCLIDIAN_Y = 2,
        RANGEMAP_X = 3,
        RANGEMAP_Y = 4,
        CHILDS_NUMBER = 5,
    }
}
