/*
 * Serializable pair of on/off flags for music and sound effects.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace MoreMountains.TopDownEngine
{
	[System.Serializable]
	public class SoundSettings
	{
		public bool MusicOn = true;
		public bool SfxOn = true;
	}
	
}
