/*
 * Each frame, turns this object about its local Y axis by 90 degrees per step of the selected
 * pilot setting, and sends the rider style, helmet and helmet style to every pilot object through
 * SendMessage, but only when that value differs from the one seen last frame.
 */
using System;
using UnityEngine;

[Serializable]
public class SpinnerPilots : MonoBehaviour
{
		public GameObject[] Pilots;
		public int selector;

		/// <summary>
		/// Start at 10 so the first frame sends all three values, unless a setting already equals
		/// 10.
		/// </summary>
		private int prevstyle = 10;
		private int prevhelmet = 10;
		private int prevhelmetstyle = 10;
		
		public void Update()
		{
		int pilotAngle = 90*GUISettingss.pilot[selector];
		Vector3 angles = transform.localEulerAngles;
  		angles.y = pilotAngle; 
		transform.localEulerAngles = angles;
  		
  		if (this.prevstyle!= GUISettingss.riderStyle[selector]){
  			for (int i = 0; i < Pilots.Length; i++){
  			Pilots[i].SendMessage("ChangeStyle", GUISettingss.riderStyle[selector]);
			}
  		}
  		
  	
  		prevstyle = GUISettingss.riderStyle[selector];
  		
  		if (this.prevhelmet!= GUISettingss.helmet[selector]){
  			for (int j = 0; j < Pilots.Length; j++){
  			Pilots[j].SendMessage("ChangeHelmet", GUISettingss.helmet[selector]);
			}
  		}
  		
  		prevhelmet = GUISettingss.helmet[selector];
  		
  		if (this.prevhelmetstyle!= GUISettingss.helmetStyle[selector]){
  			for (int k = 0; k < Pilots.Length; k++){
  			Pilots[k].SendMessage("ChangeHelmetStyle", GUISettingss.helmetStyle[selector]);
			}
  		}
  		
  		prevhelmetstyle = GUISettingss.helmetStyle[selector];
  		
  		
  		}
}
