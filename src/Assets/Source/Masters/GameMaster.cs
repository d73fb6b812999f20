using Assets.Source.DataControl.GameData;
using Assets.Source.Utilities;
using System;
using UnityEngine;

namespace Assets.Source.Masters
{
	/// <summary>
	/// Holds the game state and runs a level: the timer, the checkpoints, the cargo and the
	/// truck's off-road modes.
	/// </summary>
	public class GameMaster : MonoBehaviour, ISingleton
	{
		public enum GameState { StartMenu, LevelsMenu, GameTutorial, LevelTutorial, ShowAdStart, ShowAd, StartLevel, Play, Pause, Win, Lose }

		public static GameMaster instance;
		public static event Action<object> onGameStateChange;

		public GameState gameState;
		public GameObject playerCarGO;
		public Transform startPoint;

		[Header("Level")]
		public bool countTime;
		public float timer;
		public bool enableCrashes;
		public bool loadLogs;

		[Header("OffRoad")]
		public bool lowGear;
		public bool diffLock;

		private int nextCheckPoint;
		private GameObject cargo;

		private void Awake()
		{
			instance = this;
		}

		private void Update()
		{
			// Scaled time, so the timer stops while the game is paused.
			if (countTime)
			{
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					timer = 0;
					countTime = false;
					UIMaster.instance.UpdateLoseScreen();
				}
			}
		}

		public void ChangeGameState(GameState state)
		{
			gameState = state;
			onGameStateChange?.Invoke(state);
		}

		public void StartGame()
		{
			playerCarGO.transform.position = startPoint.position;
			playerCarGO.transform.rotation = startPoint.rotation;
			playerCarGO.GetComponent<Rigidbody>().velocity = Vector3.zero;
			playerCarGO.SetActive(true);
			nextCheckPoint = 0;

			if (cargo)
			{
				Destroy(cargo);
			}
			if (DataContainer.instance.gameMode == DataContainer.GameModes.LEVELMODE)
			{
				DataContainer.LevelSettings level = DataContainer.instance.levelSettings[DataContainer.instance.currentLevel];
				timer = level.time;
				countTime = true;
				cargo = Instantiate(level.cargo, playerCarGO.transform);
				cargo.SetActive(true);
			}
			else
			{
				countTime = false;
			}
			ChangeGameState(GameState.Play);
		}

		/// <summary>
		/// Saves the checkpoint for the rescue. In level mode the checkpoints count only in order,
		/// and the last one wins the level with the seconds left as bonus.
		/// </summary>
		public void NextCheckPoint(CheckPoint checkPoint)
		{
			RescueMaster.instance.respInfo.SaveInfo(checkPoint.transform);

			if (countTime && DataContainer.instance.gameMode == DataContainer.GameModes.LEVELMODE && checkPoint.ind == nextCheckPoint)
			{
				nextCheckPoint++;
				if (nextCheckPoint == DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].checkPoints)
				{
					countTime = false;
					int bonus = Mathf.RoundToInt(timer);
					DataContainer.instance.userCash += bonus;
					UIMaster.instance.UpdateWinScreen(bonus);
				}
			}
		}

		public void CargoLost()
		{
			countTime = false;
			UIMaster.instance.UpdateLoseScreen();
		}

		public void LowGear()
		{
			lowGear = !lowGear;
		}

		public void DiffLock()
		{
			diffLock = !diffLock;
		}

		public void singleton()
		{
			if (instance == null)
			{ instance = this; }
			else { DestroyImmediate(this.gameObject); }
		}
	}
}
