using UnityEngine;

/// <summary>
/// Class for obstacle and ground collider switching.
/// </summary>
[System.Serializable]
public class ColliderSwitcher : MonoBehaviour {
	
	public GameObject colliderOld;	// old Level Collider 			
	public GameObject	colliderNew;	// new Level Collider 		
	
	/// <summary>
	/// Children must be named childGenName1 through childGenNameN with no gaps, or Find returns
	/// null and the loop throws.
	/// </summary>
	public string		childGenName;	// collider children have same names + number  ( 'groung1', ground2' )  so this is 'ground' part
	
	public int			numLimitOnline = 0;	// number of old 'online' tracks
	
	private int i;
	
	
	/// <summary>
	/// Selects collider.
	/// </summary>
	
	public void Start(){
		
		// Both sets are switched off first, so at most one set is active.
		ChangeChildren( colliderOld.transform, false );
		ChangeChildren( colliderNew.transform, false );
		
		// trackType 0 uses the old set and trackType 2 the new one; any other type decides by the
		// track name.
		if( GUISettingss.trackType != 2 ) if( GUISettingss.trackType == 0 ) ChangeChildren( colliderOld.transform, true );
		else{
			
			// The number before the first space picks the set: below numLimitOnline uses the old
			// set; a name that does not start with a number uses the new one.
			string[] nameParts = GUISettingss.trackName.Split( ' ' );
			try {
				
				int trackNumber = UnityScript.Lang.UnityBuiltins.parseInt(nameParts[0]);
				
				if ( trackNumber < numLimitOnline )  ChangeChildren( colliderOld.transform, true );
				else ChangeChildren( colliderNew.transform, true );
				
			}catch(System.Exception){
				
				ChangeChildren( colliderNew.transform, true );
				
			}
			
		}else{	
			
			ChangeChildren( colliderNew.transform, true );
			
		}
		
	}

	
	/// <summary>
	/// Changes activation of collider and its numbered children.
	/// </summary>
	/// <param name="trs">
	/// a <see cref="Transform"/> - parent obj
	/// </param>
	/// <param name="val">
	/// a <see cref="System.Boolean"/> - activation value
	/// </param>
	
	public void ChangeChildren( Transform trs, bool val ){
		
		trs.gameObject.active = val;
		
		// Counts from 1 to childCount, matching the 1-based naming.
		for (i = 1; i <= trs.childCount; i++) trs.Find( childGenName + i.ToString() ).gameObject.active = val;
		
	}
	
}
