namespace CasualUtilities
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The parallax system.
    /// </summary>
    [ExecuteInEditMode]
    public class ParallaxSystem : MonoBehaviour
    {
        /// <summary>
        ///   Layers that are the child of this system (are considered to be sorted inside hierarchy)
        /// </summary>
        public List<ParallaxLayer> m_layers;

        /// <summary>
        ///   Camera to attach to (if you don't choose the main camera will be used)
        /// </summary>
        public CasualCamera m_camera;

        /// <summary>
        /// Gets or sets the hierarchy build sorting range per layer.
        /// </summary>
        public int HierarchyBuildSortingRangePerLayer { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy build recursion depth.
        /// </summary>
        public int HierarchyBuildRecursionDepth { get; set; }

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            if (this.m_camera == null)
            {
                this.m_camera = CasualCamera.main;
            }

            this.m_camera.CameraMoved += this.CameraMoved;
        }

        /// <summary>
        /// The camera moved.
        /// </summary>
        /// <param name="p_dx">
        /// The p_dx.
        /// </param>
        /// <param name="p_dy">
        /// The p_dy.
        /// </param>
        private void CameraMoved(float p_dx, float p_dy)
        {
            var totalX = this.m_camera.transform.position.x - this.m_camera.ParallaxAnchor.x;
            var totalY = this.m_camera.transform.position.y - this.m_camera.ParallaxAnchor.y;
            foreach (var layer in this.m_layers)
            {
                layer.Move(totalX, totalY);
            }
        }

        /// <summary>
        /// Automatically rebuilds this system sorting order and names and assigns direct child sprite renderers to a new layer component.
        /// </summary>
        public void BuildHierarchy()
        {
            this.m_layers = new List<ParallaxLayer>();
            for (int i = 0; i < this.transform.childCount; ++i)
            {
                var layer = this.transform.GetChild(i).GetComponent<ParallaxLayer>();
                if (layer != null)
                {
                    this.m_layers.Add(layer);
                    layer.name = "Layer-" + i;

                    for (int j = 0; j < layer.transform.childCount; ++j)
                    {
                        this.RecursiveSortingOrder(
                            layer.transform.GetChild(j), i * this.HierarchyBuildSortingRangePerLayer, this.HierarchyBuildRecursionDepth);
                    }
                }
            }
        }

        /// <summary>
        ///   Tries to recursively assign sorting order to anything
        /// </summary>
        /// <param name="p_target">
        /// The target
        /// </param>
        /// <param name="p_sortingOrder">
        /// The base sorting order
        /// </param>
        /// <param name="p_remainingDepth">
        /// The remaining Depth
        /// </param>
        private void RecursiveSortingOrder(Transform p_target, int p_sortingOrder, int p_remainingDepth)
        {
            // Overrun in depth (Let's not procede any further)
            if (p_remainingDepth == 0)
            {
                return;
            }

            // Try to get sprite renderer
            var renderer = p_target.GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                // If renderer is currently not in this block's sorting range, we should assign corect sorting order
                if (renderer.sortingOrder < p_sortingOrder
                    || renderer.sortingOrder >= p_sortingOrder + this.HierarchyBuildSortingRangePerLayer)
                {
                    renderer.sortingOrder = p_sortingOrder;
                }
            }

            // Try to procede further
            for (int i = 0; i < p_target.transform.childCount; ++i)
            {
                this.RecursiveSortingOrder(p_target.transform.GetChild(i), p_sortingOrder, p_remainingDepth - 1);
            }
        }
    }
}
