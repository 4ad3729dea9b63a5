/*
 * Puts one material from styles on every child renderer except those whose object names contain
 * "Dirt", "Smoke", "Glass" or "LightBeam". On Start, bikes whose parent name lacks "Static" take
 * player 1's bike style; if no style has been applied 0.05 seconds later the whole GameObject is
 * destroyed, while an empty or null styles list makes ChangeStyle remove only this component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StyleControlBike : MonoBehaviour{

    public Material[] styles;
    bool hasChanged;

    public virtual IEnumerator Start()
    {
        if (!transform.parent.name.Contains("Static"))
            ChangeStyle(GUISettingss.bikeStyle[0]);

        yield return new WaitForSeconds(0.05f);
        if (!hasChanged)
            Destroy(gameObject);
    }

    public virtual void ChangeStyle(int newStyle)
    {
        if (styles == null || styles.Length == 0)
            Destroy(this);
        else
        {
            Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
            
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].gameObject.name.Contains("Dirt") || renderers[i].gameObject.name.Contains("Smoke")
                || renderers[i].gameObject.name.Contains("Glass") || renderers[i].gameObject.name.Contains("LightBeam"))
                    continue;
                ((Renderer)renderers[i]).material = styles[newStyle];
            }
            hasChanged = true;
        }
    }
}
