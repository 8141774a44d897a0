/*
 * Two orientations pinned to the explicit values 0 and 3.
 */
namespace TELVOVIO.Engine
{
    public enum GameOrientation
    {
        Portrait = 0,
        Landscape = 3
    }
}
