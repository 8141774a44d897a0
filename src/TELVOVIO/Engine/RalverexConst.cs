/*
 * Compile-time store identifiers: a bundle id string and an iTunes store id string.
 */
namespace TELVOVIO.Engine
{
    public static class RalverexConst
    {
        public const string bundleID = "com.ralverex.djinnhouse";
        public const string itunesStoreID = "000000000";
    }
}
