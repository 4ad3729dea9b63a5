/*
 * Every frame, sets this object's AudioSource volume to one fifth of the shared effects volume
 * setting.
 */
using System;

[Serializable]
public class ListenerController : UnityEngine.MonoBehaviour
{
    private UnityEngine.AudioSource myAudio;

    public ListenerController() {}

    public virtual void Start()
    {
        myAudio = this.GetComponent<UnityEngine.AudioSource>();
    }
    public virtual void Update()
    {
        // For example, a volumeFX of 1 gives a volume of 0.2.
        myAudio.volume = GUISettingss.volumeFX * 0.2f;
    }
}
