/*
 * Drives the in-game HUD and the menu button handlers. Update keeps the level timer text and the
 * crash counter panel in step with GameMaster and DataContainer each frame. The public handlers
 * write mode, level and control choices into DataContainer and move the game on through
 * GameMaster.ChangeGameState. StartGame runs at each level start: it resets the HUD, rewires the
 * gearbox scrollbar and button, restores the low-gear and diff-lock buttons and applies the stored
 * control type to the player car. Steering, gear and lose-screen handlers reach the car through
 * GameMaster.instance.playerCarGO, so it must be set before they run.
 */
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.DataControl.SaveLoad;
using Assets.Source.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Source.Masters
{
	public class UIMaster : MonoBehaviour, ISingleton
	{
		/// <summary>
		/// Awake sets this to whichever instance awakens, while singleton() applies a keep-first
		/// rule and destroys later copies.
		/// </summary>
		public static UIMaster instance;

		[Header("Screens")]
		public Tutorial tutorCanvas;
		
		public GameObject CraneUI;
		public Text bonusText;

		public Text crashCounter;
		/// <summary>
		/// Every entry shows the same time. Each text's parent object is the panel that StartGame
		/// hides and that Update shows again in level mode while the timer counts.
		/// </summary>
		public Text[] timerTexts;
		/// <summary>
		/// kostilFunc reads only entry 0. UpdateLoseScreen clears the pressed state and input value
		/// of every entry.
		/// </summary>
		public RCCUIController[] inputs;
		public GameObject chooseSteeringScreen;
		public Button nextLevelButton;
		public Scrollbar gearBoxScrollbar;
		public Button gearBoxButton;
		public GameObject startMenuCar;

		[Header("OffRoad Buttons")]
		public GameObject lowOffButton;
		public GameObject lowOnButton;
		public GameObject diffLockOffButton;
		public GameObject diffLockOnButton;

		[Header("Controls")]
		public RectTransform steeringWheel;
		public GameObject[] arrows;
		public GameObject rescueBtn, rescueCP;
		public GameObject craneButton;
		/// <summary>
		/// Hidden by kostilEnumerator whenever the game state is Pause during its run.
		/// </summary>
		public GameObject kostilUIcloseWindow;
		public GameObject kostilPlayer;
		/// <summary>
		/// Impulse size that kostilFunc applies along world Vector3.back.
		/// </summary>
		public float forceKostil;
		public bool kostilActivate;


		private void Awake()
		{
			instance = this;
		}
		void Update()
		{
			// The timer panel is shown here only in level mode while GameMaster counts time.
			// Update never hides it; only StartGame does.
			if (GameMaster.instance.countTime && DataContainer.instance.gameMode == DataContainer.GameModes.LEVELMODE)
			{
				foreach (Text timerText in timerTexts)
				{
					if (!timerText.transform.parent.gameObject.activeSelf)
					{
						timerText.transform.parent.gameObject.SetActive(true);
					}
					// GameMaster.timer is rounded to whole seconds and then split. For example,
					// 125.6 rounds to 126, which is 2 minutes and 6 seconds, shown as 02:06.
					// Minutes are not capped, so 6000 seconds shows 100:00.
					int secs = Mathf.RoundToInt(GameMaster.instance.timer);
					int mins = secs / 60;
					secs %= 60;
					timerText.text = mins.ToString("00") + ":" + secs.ToString("00");
				}
			}

			// The crash counter panel is visible only when crashes are enabled and the mode is not
			// freeride. The activeSelf checks mean SetActive is called only when the visibility
			// actually has to change.
			if (!GameMaster.instance.enableCrashes || DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
			{
				if (crashCounter.transform.parent.gameObject.activeSelf)
				{
					crashCounter.transform.parent.gameObject.SetActive(false);
				}
			}
			else
			{
				if (!crashCounter.transform.parent.gameObject.activeSelf)
				{
					crashCounter.transform.parent.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Pushes kostilPlayer with an impulse toward world back only when all of these hold: input
		/// 0 exceeds 0.2, the player car is not in reverse, and kostilPlayer's x euler angle lies
		/// strictly between 10 and 350 degrees. Unity reports euler angles from 0 to 360, so a
		/// pitch of -15 reads as 345 and passes, while anything within 10 degrees of level does
		/// not.
		/// </summary>
		public void kostilFunc()
        {
			if (inputs[0].input > 0.2f)
            {
				if (kostilPlayer.transform.rotation.eulerAngles.x>10)
                {
					if (kostilPlayer.transform.rotation.eulerAngles.x<350 && GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().reverseGear==false)
                    {
						kostilPlayer.GetComponent<Rigidbody>().AddForce(Vector3.back * forceKostil, ForceMode.Impulse);
						print(kostilPlayer.transform.rotation.eulerAngles.x);
					}
				}
			}
		}

		/// <summary>
		/// MenuMaster calls this on entering the StartLevel state, before GameMaster.StartGame.
		/// </summary>
		public void StartGame()
		{
		

			CraneUI.SetActive(false);
			foreach (Text timerText in timerTexts)
			{
				timerText.transform.parent.gameObject.SetActive(false);
			}

			// StartGame runs at every level start, so listeners are cleared first. Otherwise each
			// restart would add one more ChangeGear call per scrollbar change.
			gearBoxScrollbar.onValueChanged.RemoveAllListeners();
			gearBoxScrollbar.onValueChanged.AddListener((value) => ChangeGear(value));

			gearBoxButton.onClick.RemoveAllListeners();
			gearBoxButton.onClick.AddListener(() =>
			{
				// The button flips the scrollbar between 0 and 1, which fires onValueChanged and
				// so ChangeGear. Any value other than exactly 0 flips to 0.
				gearBoxScrollbar.value = (gearBoxScrollbar.value == 0 ? 1 : 0);
				AudioMaster.instance.GearShift();
			});

			AudioMaster.instance.StopPlaying();
			AudioMaster.instance.PLayLevelBG();

			// LowGear here refreshes the on/off button pair from the current flag and then calls
			// GameMaster.LowGear, and it is reached only when the flag is already set. DiffLock
			// below follows the same pattern.
			if (GameMaster.instance.lowGear)
			{
				LowGear();
			}


			if (GameMaster.instance.diffLock)
			{
				DiffLock();
			}

			// The rescue button and its checkpoint control appear only in freeride.
			if (DataContainer.instance.gameMode == DataContainer.GameModes.FREERIDE)
			{
				rescueBtn.SetActive(true); rescueCP.SetActive(true);
			}
			else
			{
				rescueBtn.SetActive(false); rescueCP.SetActive(false);
			}
			// Applies the stored control type without starting kostilEnumerator, unlike the
			// Controls* button handlers.
			ApplyControls();
		}
		/// <summary>
		/// Toggles time between stopped and normal: a scale of exactly 1 becomes 0, and any other
		/// scale, including a slowed one, becomes 1. The GameMaster state is left as it is.
		/// </summary>
		public void MapBtn()
        {
			if (Time.timeScale==1)
            {
				Time.timeScale = 0;
            }
            else
            {
				Time.timeScale = 1;
            }
        }

		/// <summary>
		/// Sets freeride mode and loads the freeride tutorial text, with LevelsMenu as the state to
		/// enter after it. When showControlsSetup is set, it opens the steering choice screen and
		/// clears the flag. Otherwise it moves straight to ShowAdStart.
		/// </summary>
		public void StartFreeride()
		{
			DataContainer.instance.gameMode = DataContainer.GameModes.FREERIDE;
			tutorCanvas.nextState = GameMaster.GameState.LevelsMenu;
			tutorCanvas.UpdateTutorText(DataContainer.instance.freerideTutorialMessages);
			AudioMaster.instance.ButtonClick();

			if (DataContainer.instance.showControlsSetup)
			{
				chooseSteeringScreen.SetActive(true);
				DataContainer.instance.showControlsSetup = false;
			}
			else
			{
				GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAdStart);
			}
		}

		/// <summary>
		/// Called by a level button on the levels screen with the level's index.
		/// </summary>
		public void StartLevel(int level)
		{
			// level must be a valid index into levelSettings, because NextLevel and MenuMaster's
			// LevelTutorial handler index it directly.
			DataContainer.instance.gameMode = DataContainer.GameModes.LEVELMODE;
			DataContainer.instance.currentLevel = level;
			AudioMaster.instance.ButtonClick();
			GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAdStart);
		}

		/// <summary>
		/// Shows the steering wheel or the arrow buttons for the stored control type and sets the
		/// car's steering flags to match. For GYRO, steeringWheelControl keeps its previous value
		/// and only the accelerometer flag is set. Any other control type changes nothing.
		/// </summary>
		private void ApplyControls()
		{
			if (DataContainer.instance.controlType == DataContainer.ControlTypes.ARROW)
			{
				steeringWheel.gameObject.SetActive(false);
				foreach (GameObject arrow in arrows)
				{
					arrow.SetActive(true);
				}
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			}
			else if (DataContainer.instance.controlType == DataContainer.ControlTypes.WHEEL)
			{
				steeringWheel.gameObject.SetActive(true);
				foreach (GameObject arrow in arrows)
				{
					arrow.SetActive(false);
				}
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			}
			else if (DataContainer.instance.controlType == DataContainer.ControlTypes.GYRO)
			{
				steeringWheel.gameObject.SetActive(false);
				foreach (GameObject arrow in arrows)
				{
					arrow.SetActive(false);
				}
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = true;
			}
		}

		/// <summary>
		/// Checks the game state at once and again after each of the next nine end-of-frame waits,
		/// hiding kostilUIcloseWindow whenever the state is Pause.
		/// </summary>
		IEnumerator kostilEnumerator()
        {
			for (int i = 0; i < 10; i++)
			{
				if (GameMaster.instance.gameState == GameMaster.GameState.Pause)
				{
					kostilUIcloseWindow.SetActive(false);
					print("setActive false");
				}
				yield return new WaitForEndOfFrame();
			}
		}
		/// <summary>
		/// The three Controls* handlers set the same HUD and car flags as ApplyControls, then store
		/// the choice in DataContainer and start kostilEnumerator.
		/// </summary>
		public void ControlsDriveWheel()
		{
			steeringWheel.gameObject.SetActive(true);
			foreach (GameObject arrow in arrows)
			{
				arrow.SetActive(false);
			}
			GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
			GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			DataContainer.instance.controlType = DataContainer.ControlTypes.WHEEL;
			StartCoroutine(kostilEnumerator());
		}
		/// <summary>
		/// As in ApplyControls' GYRO branch, steeringWheelControl is left unchanged.
		/// </summary>
		public void ControlsGyro()
		{
			steeringWheel.gameObject.SetActive(false);
			foreach (GameObject arrow in arrows)
			{
				arrow.SetActive(false);
			}
			GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = true;
			DataContainer.instance.controlType = DataContainer.ControlTypes.GYRO;
			StartCoroutine(kostilEnumerator());
		}
		public void ControlsArrows()
		{
			steeringWheel.gameObject.SetActive(false);
			foreach (GameObject arrow in arrows)
			{
				arrow.SetActive(true);
			}
			GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
			GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			DataContainer.instance.controlType = DataContainer.ControlTypes.ARROW;
			StartCoroutine(kostilEnumerator());
		}
		/// <summary>
		/// Formats the count as current over limit; for example, 2 and 5 give "2 / 5".
		/// </summary>
		public void CountCrashes(int crashNum, int limit)
		{
			crashCounter.text = crashNum + " / " + limit;
		}

		public void OpenLevelsMenu()
		{
			GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelsMenu);
			AudioMaster.instance.ButtonClick();
		}

		public void OpenStartMenu()
		{			
			GameMaster.instance.ChangeGameState(GameMaster.GameState.StartMenu);
			AudioMaster.instance.ButtonClick();
		}

		/// <summary>
		/// Steps through the tutorial messages one at a time. Once the last one is closed (for
		/// example, index 2 of a three-message text), it switches to the state stored in nextState.
		/// </summary>
		public void CloseTutorial()
		{
			if ((tutorCanvas.currentMessage + 1) < tutorCanvas.tutText.Length)
			{
				tutorCanvas.NextMessage();
			}
			else
			{
				GameMaster.instance.ChangeGameState(tutorCanvas.nextState);
			}
			AudioMaster.instance.ButtonClick();
		}

		/// <summary>
		/// Destroys every Cargo-tagged object and clears the rescue info first. currentLevel
		/// advances only if another level exists, so on the last level the same level's tutorial is
		/// loaded again. The state then passes through LevelTutorial and ShowAd within this one
		/// call.
		/// </summary>
		public void NextLevel()
		{
			GameObject[] cargos = GameObject.FindGameObjectsWithTag("Cargo");
			foreach (GameObject cargo in cargos)
			{
				Destroy(cargo);
			}
			AudioMaster.instance.ButtonClick();

			RescueMaster.instance.respInfo.ClearInfo();

			if (DataContainer.instance.currentLevel + 1 < DataContainer.instance.levelSettings.Length)
			{
				DataContainer.instance.currentLevel++;
			}
			string[] message = new string[1] { DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].tutorial };
			tutorCanvas.UpdateTutorText(message);
			GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelTutorial);
			GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAd);
		}

		/// <summary>
		/// Enters ShowAd, whose completion path leads to StartLevel, with currentLevel unchanged.
		/// </summary>
		public void Restart()
		{
			AudioMaster.instance.ButtonClick();
			RescueMaster.instance.respInfo.ClearInfo();
			GameMaster.instance.ChangeGameState(GameMaster.GameState.ShowAd);
			
		}

		/// <summary>
		/// Time stops before the state changes. PauseOff below restores timeScale 1 before
		/// switching back to Play.
		/// </summary>
		public void PauseOn()
		{
			AudioMaster.instance.ButtonClick();
			Time.timeScale = 0;
			GameMaster.instance.ChangeGameState(GameMaster.GameState.Pause);
		}

		public void PauseOff()
		{
			AudioMaster.instance.ButtonClick();
			Time.timeScale = 1;
			GameMaster.instance.ChangeGameState(GameMaster.GameState.Play);
		}

		/// <summary>
		/// Shows the bonus and disables the next-level button only when the current level is the
		/// last entry in levelSettings. The Win state handler then sets timeScale to 0.
		/// </summary>
		public void UpdateWinScreen(int bonus)
		{
			AudioMaster.instance.ButtonClick();
			bonusText.text = bonus.ToString();

			if (DataContainer.instance.currentLevel + 1 == DataContainer.instance.levelSettings.Length)
			{
				nextLevelButton.interactable = false;
			}
			else
			{
				nextLevelButton.interactable = true;
			}
			GameMaster.instance.ChangeGameState(GameMaster.GameState.Win);
		}

		/// <summary>
		/// Releases every touch control and recentres the steering wheel, so no input stays held
		/// into the next attempt.
		/// </summary>
		public void UpdateLoseScreen()
		{
			foreach (RCCUIController input in inputs)
			{
				input.pressing = false;
				input.input = 0;
			}
			steeringWheel.localRotation = Quaternion.identity;
			GameMaster.instance.ChangeGameState(GameMaster.GameState.Lose);
		}

		/// <summary>
		/// Goes to the levels menu rather than the start menu, and deactivates the player car.
		/// </summary>
		public void ToMainMenu()
		{
			GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelsMenu);
			GameMaster.instance.playerCarGO.SetActive(false);
		}

		/// <summary>
		/// Rounds the scrollbar value. Values up to 0.5 give 0, since RoundToInt rounds halves to
		/// even, and select automatic forward driving. Higher values set reverse with automatic
		/// shifting off. changingGear is cleared in both cases.
		/// </summary>
		public void ChangeGear(float val)
		{
			if (Mathf.RoundToInt(val) == 0)
			{
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().changingGear = false;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().automaticGear = true;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().reverseGear = false;
			}
			else
			{
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().changingGear = false;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().automaticGear = false;
				GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().reverseGear = true;
			}
		}

		/// <summary>
		/// Shows the Off button when lowGear is already true and the On button otherwise, then
		/// calls GameMaster.LowGear. Serves both as the button handler and as StartGame's restore
		/// step.
		/// </summary>
		public void LowGear()
		{
			if (GameMaster.instance.lowGear)
			{
				lowOnButton.SetActive(false);
				lowOffButton.SetActive(true);
			}
			else
			{
				lowOnButton.SetActive(true);
				lowOffButton.SetActive(false);
			}

			GameMaster.instance.LowGear();
		}

		/// <summary>
		/// Same pattern as LowGear, applied to the differential lock buttons and
		/// GameMaster.DiffLock.
		/// </summary>
		public void DiffLock()
		{
			if (GameMaster.instance.diffLock)
			{
				diffLockOnButton.SetActive(false);
				diffLockOffButton.SetActive(true);
			}
			else
			{
				diffLockOnButton.SetActive(true);
				diffLockOffButton.SetActive(false);
			}

			GameMaster.instance.DiffLock();
		}

		/// <summary>
		/// Keeps the first registered instance and destroys the GameObject of any later one. Awake
		/// assigns instance separately and does not apply this rule.
		/// </summary>
		public void singleton()
		{
			if (instance == null)
			{ instance = this; }
			else { DestroyImmediate(this.gameObject); }
		}
	}
}
