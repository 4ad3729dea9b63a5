// The Intro scene's builder: the one object that the intro's scripts sit on.
using UnityEngine;

public static class IntroScene
{
	public static void Build ()
	{
		GameObject intro = new GameObject("Intro");
		AudioSource sound = intro.AddComponent<AudioSource>();
		sound.clip = AudioClip.Create("IntroSound", 44100 * 3, 1, 44100, false);
		PlayIntroSound play = intro.AddComponent<PlayIntroSound>();
		play.appStore = AppStore.quabetix;
		play.VR = System.Environment.GetEnvironmentVariable("GAME_VR") == "1";
		intro.AddComponent<Analytiks>();
		intro.AddComponent<Splash>();
		intro.AddComponent<LanguageManager>();
	}
}
