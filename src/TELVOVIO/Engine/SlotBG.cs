/*
 * Three slot background states with the fixed values 0, 1 and 2.
 */
namespace TELVOVIO.Engine
{
    public enum SlotBG
    {
        inactive = 0,
        active = 1,
        done = 2
    }
}
