/*
 * Merges the meshes of this object's hierarchy into one mesh on this object, then removes itself.
 * Combine strips any MeshFilter and MeshRenderer here and builds a combined mesh in this object's
 * local space. It adds a new filter and renderer that copy materials, shadow and light-probe
 * settings from the first remaining renderer, then destroys or deactivates the objects of the old
 * renderers.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class SimpleMeshCombiner : BaseMonoBehaviour
	{
		public bool destroyChildren = false;
		
		private void CleanObject()
		{
			MeshFilter mesh_filter = GetComponent<MeshFilter>();
			if(mesh_filter)
			{
				DestroyImmediate(mesh_filter);
			}
			
			MeshRenderer mesh_renderer = GetComponent<MeshRenderer>();
			if(mesh_renderer)
			{
				DestroyImmediate(mesh_renderer);
			}						
		}
		
		private RendererSettings CreateRendererSettings()
		{
			MeshRenderer[] children = GetComponentsInChildren<MeshRenderer>();
			// Needs at least one MeshRenderer below this object, and only that renderer's
			// materials are applied to the whole combined mesh.
			MeshRenderer child = children[0];
			RendererSettings settings = new RendererSettings();
			settings.sharedMaterials = child.sharedMaterials;
			settings.castShadows = child.castShadows;
			settings.receiveShadows = child.receiveShadows;
			settings.useLightProbes = child.useLightProbes;
			settings.lightProbeAnchor = child.lightProbeAnchor;
			return settings;
		}
		
		private Mesh CreateCombinedMesh()
		{			
			Vector3 pos = transform.position;
			transform.position = Vector3.zero;
			
			MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
			CombineInstance[] combine = new CombineInstance[filters.Length];
			for(int i = 0;i<filters.Length;i++)
			{
				combine[i].mesh = filters[i].sharedMesh;
				// Each child's matrix is taken relative to this object, so the merged vertices sit
				// in this object's local space.
				combine[i].transform = transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;
			}	
			
			Mesh mesh = new Mesh();
			mesh.name = gameObject.name;
			
			// With default arguments CombineMeshes applies each matrix and merges all parts into a
			// single submesh.
			mesh.CombineMeshes(combine);
			
			transform.position = pos;
			return mesh;
		}				
		
				
		public void Combine()
		{
			// With no children nothing changes and the component stays.
			if(transform.childCount == 0)
				return;			
			
			// Removing this object's own filter and renderer first keeps its mesh out of the
			// combine and frees the slots for the new components.
			CleanObject();
			
			// Gathered before the new renderer is added, so the loop below never destroys or hides
			// this object itself.
			MeshRenderer[] children = GetComponentsInChildren<MeshRenderer>();
			Mesh combined_mesh = CreateCombinedMesh();
			MeshFilter mesh_filter = gameObject.AddComponent<MeshFilter>();
			mesh_filter.sharedMesh = combined_mesh;
			
			// Read before the new renderer is added, so children[0] is a child's renderer, not
			// this object's.
			RendererSettings settings = CreateRendererSettings();			
			MeshRenderer combined_renderer = gameObject.AddComponent<MeshRenderer>();
			combined_renderer.sharedMaterials = settings.sharedMaterials;
			combined_renderer.castShadows = settings.castShadows;
			combined_renderer.receiveShadows = settings.receiveShadows;
			combined_renderer.useLightProbes = settings.useLightProbes;
			combined_renderer.lightProbeAnchor = settings.lightProbeAnchor;			
					
			
			if(destroyChildren) {
				for(int i=0; i<children.Length; i++) {
					DestroyImmediate(children[i].gameObject);
				}
			} else {
				for(int i=0; i<children.Length; i++) {
					children[i].gameObject.SetActive(false);
				}
			}
			
			// Removing the component itself makes Combine run once per object.
			DestroyImmediate(this);
		}
		
		private class RendererSettings
		{
			public Material[] sharedMaterials;
			public bool castShadows;
			public bool receiveShadows;
			public bool useLightProbes;
			public Transform lightProbeAnchor;
		}
	}
}
