/*
 * Applies the first player's rider style to this object's renderer or, if it has none, to each
 * renderer among its children.
 */
using UnityEngine;

	[System.Serializable]
	public class StyleControlPilot : MonoBehaviour {
		
		public Material[] styles1;
		public Material[] styles2;
		
		public void Start () {
			ChangeStyle(GUISettingss.riderStyle[0]);
		}
		
		public void ChangeStyle(int newStyle){
			// When no styles are assigned, the component removes itself instead.
			if(styles1 == null || styles1.Length == 0)
				Destroy(this);
			else{
					
				Renderer renderer = GetComponent<Renderer>();
				
				if(renderer){
					// A renderer with one material slot gets styles1; one with two slots gets
					// styles1 and styles2 at the same index; other slot counts are left as they
					// are.
					if(renderer.materials.Length == 1)
						renderer.material = styles1[newStyle];
					if(renderer.materials.Length == 2)
						renderer.materials = new Material[]{styles1[newStyle], styles2[newStyle]};
				}
				else{
					
					Component[] componentes = gameObject.GetComponentsInChildren(typeof(Renderer));
					foreach (Renderer component in componentes) {
						renderer = component;
					
						if(renderer.materials.Length == 1)
							renderer.material = styles1[newStyle];
						if(renderer.materials.Length == 2)
							renderer.materials = new Material[]{styles1[newStyle], styles2[newStyle]};
					}
				}
			}
		}
	}
