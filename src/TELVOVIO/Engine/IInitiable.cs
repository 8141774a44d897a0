/*
 * Implementers receive one call, OnInit, with no arguments and no result.
 */
namespace TELVOVIO.Engine
{
    /// <summary>
    /// Common interface for delayed instantiated controllers
    /// </summary>
    public interface IInitiable
    {
        void OnInit();
    }
}
