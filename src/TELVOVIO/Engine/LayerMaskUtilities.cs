/*
 * Returns the first layer index from 8 to 31 whose name is null or empty, or -1 when every one is
 * named.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class LayerMaskUtilities : MonoBehaviour 
    {
        public static int GetEmptyLayer()
        {
            for (int i = 8; i < 32; i++)
            {
                if (LayerMask.LayerToName(i).IsNullOrEmpty())
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
