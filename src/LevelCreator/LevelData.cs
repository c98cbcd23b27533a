/*
 * Root of one serialized level: its general info, character tuning, size, camera, death zone and
 * every placed brush.
 */
using System;
using System.Collections.Generic;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class LevelData
	{
		public GeneralData     General;
		public CharacterData   Character;
		public LevelSize       Size;
		public CameraData      Camera;
		public DeathZoneData   DeathZone;
		public List<BrushData> Brushes;
	}
}
