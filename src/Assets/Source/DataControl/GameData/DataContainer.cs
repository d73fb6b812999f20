/*
 * Keeps the chosen mode and controls, the current level with every level's settings, the tutorial
 * texts, and the player's cash and upgrade levels, reached through the static instance set in
 * Awake. GameMaster reads levelSettings at currentLevel for its time, checkpoint count and cargo
 * template.
 */
using System;
using UnityEngine;

namespace Assets.Source.DataControl.GameData
{
	/// <summary>
	/// Holds the game's settings and the player's progress.
	/// </summary>
	public class DataContainer : MonoBehaviour
	{
		public enum GameModes { LEVELMODE, FREERIDE }
		public enum ControlTypes { ARROW, WHEEL, GYRO }

		[Serializable]
		public class UpgradesData
		{
			public int engine;
			public int brakes;
			public int tires;
		}

		[Serializable]
		public class LevelSettings
		{
			public string tutorial;
			public float time;
			public int checkPoints;
			public GameObject cargo;
		}

		public static DataContainer instance;

		public GameModes gameMode;
		public ControlTypes controlType;
		public int currentLevel;
		public LevelSettings[] levelSettings;
		public string[] gameTutorialMessages;
		public string[] freerideTutorialMessages;

		public bool firstRun;
		public bool showControlsSetup;
		public bool showMainTutorial;

		public int userCash;
		public UpgradesData upgradesData = new UpgradesData();

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Resets progress only; mode, control type, settings and the first-run flags keep their
		/// values.
		/// </summary>
		public void resetAllToInitialValues()
		{
			currentLevel = 0;
			userCash = 0;
			upgradesData.engine = 0;
			upgradesData.brakes = 0;
			upgradesData.tires = 0;
		}
	}
}
