using U = UnityEngine;
using U2 = UnityEngine.Events;
using S = System;
using S2 = System.Collections;
using System;
using UnityEngine;

[S.Serializable]
public enum AppStore
{
	quabetix,
	MacAppStore,
	iOSAppStore,
	Google,
	Amazon,
	Samsung,
	TresDm,
	Oculus,
	Steam,
	Unlocked,
	ClassicRider,
}
