/*
 * Serializable enumeration of eleven store values, numbered zero through ten in declaration order.
 */
using System;
using UnityEngine;

[Serializable]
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
