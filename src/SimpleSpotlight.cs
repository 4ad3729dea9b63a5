/*
 * Turns its object and children off at start unless night mode is on.
 */
using UnityEngine;

[System.Serializable]
public class SimpleSpotlight : MonoBehaviour{

    public virtual void Start()
    {
        if (!GUISettingss.nightMode) gameObject.SetActiveRecursively(false);
    }

}
