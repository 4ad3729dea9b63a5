/*
 * Animates a belt by scrolling the first material's main and bump texture offsets. It does this
 * while play runs or, in the game scene, during recorder playback. Looping audio on the child
 * "Rodillo 2" starts and stops with it.
 */
using System;
using UnityEngine;

[Serializable]
public class TreadmillTexture : MonoBehaviour
{
public float movSpeed;

private Renderer myRenderer;

private Material[] myMaterials;

private Vector2 offsetVect;

private AudioSource myAudio;

private bool isInGame;

public virtual void Start()
{
	myRenderer = GetComponent<Renderer>();
	offsetVect = Vector2.zero;
	isInGame = (Application.loadedLevelName == "Game");
	myAudio = transform.Find("Rodillo 2").gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
}

public virtual void Update()
{
	// Volume tracks the global effects setting every frame, even while stopped.
	myAudio.volume = GUISettingss.volumeFX;
	if (GUISettingss.isPlayStarted || (isInGame && Recorder.Instance.IsPlayback))
	{
		if (!myAudio.isPlaying)
		{
			myAudio.Play();
		}
		myMaterials = myRenderer.materials;
		// The offset accumulates at movSpeed per second and is never reset, so the belt resumes
		// where it paused.
		offsetVect.y += Time.deltaTime * movSpeed;
		myMaterials[0].SetTextureOffset("_MainTex", offsetVect);
		myMaterials[0].SetTextureOffset("_BumpMap", offsetVect);
	}
	else if (myAudio.isPlaying)
	{
		myAudio.Stop();
	}
}

public virtual void Main()
{
}
}
