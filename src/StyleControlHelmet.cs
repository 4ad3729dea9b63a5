/*
 * Shows one helmet model, or the ponytail when no helmet is chosen, and gives each helmet a style
 * material, starting from the first player's saved choices.
 */
using UnityEngine;

	[System.Serializable]
	public class StyleControlHelmet : MonoBehaviour {
		
		public GameObject ponytail;
		
		public GameObject[] helmets;
		
		public Material[] styles1;
		public Material[] styles2;
		public Material[] styles3;
		public Material[] styles4;
		
		public void Start () {
			ChangeHelmet(GUISettingss.helmet[0]);
			ChangeHelmetStyle(GUISettingss.helmetStyle[0]);
		}
		
		public void ChangeHelmet(int newHelmet){
			if(helmets == null || helmets.Length == 0) return;
			
			if(ponytail) ponytail.SetActive(false);
			
			foreach (GameObject h in helmets) {
				h.SetActive(false);
			}
			
			// newHelmet is 1-based: 0 means no helmet and shows the ponytail, while 2 activates
			// helmets[1].
			if(newHelmet > 0)
				helmets[newHelmet-1].SetActive(true);
			else if(ponytail)
				ponytail.SetActive(true);
		}
		
		public void ChangeHelmetStyle(int newStyle){
			if(styles1 == null || styles1.Length == 0) return;
			
			Renderer renderer = null;
			
			// Each of the first four helmets takes its material from its own style array at index
			// newStyle, so helmets needs four entries and every array needs more than newStyle
			// items.
			for (int i = 0; i < 4; i++) {
				renderer = helmets[i].GetComponent<Renderer>();
				if(renderer){
					if(i==0) renderer.material = styles1[newStyle];
					if(i==1) renderer.material = styles2[newStyle];
					if(i==2) renderer.material = styles3[newStyle];
					if(i==3) renderer.material = styles4[newStyle];
				}
			}
		}
	}
