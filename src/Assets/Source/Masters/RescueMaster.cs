using Assets.Source.DataControl.SaveLoad;
using Assets.Source.Utilities;
using UnityEngine;

namespace Assets.Source.Masters
{
	/// <summary>
	/// Puts the truck back at the last checkpoint passed, or at the start when none is saved.
	/// </summary>
	public class RescueMaster : MonoBehaviour, ISingleton
	{
		public static RescueMaster instance;

		public RespInfo respInfo = new RespInfo();

		private void Awake()
		{
			instance = this;
		}

		public void Rescue()
		{
			Transform truck = GameMaster.instance.playerCarGO.transform;
			if (respInfo.saved)
			{
				truck.position = respInfo.position;
				truck.rotation = respInfo.rotation;
			}
			else
			{
				truck.position = GameMaster.instance.startPoint.position;
				truck.rotation = GameMaster.instance.startPoint.rotation;
			}
			truck.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		public void singleton()
		{
			if (instance == null)
			{ instance = this; }
			else { DestroyImmediate(this.gameObject); }
		}
	}
}
