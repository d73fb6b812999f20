using System;
using UnityEngine;

namespace Assets.Source.DataControl.SaveLoad
{
	/// <summary>
	/// The respawn point saved at the last checkpoint passed.
	/// </summary>
	[Serializable]
	public class RespInfo
	{
		public Vector3 position;
		public Quaternion rotation;
		public bool saved;

		public void SaveInfo(Transform point)
		{
			position = point.position;
			rotation = point.rotation;
			saved = true;
		}

		public void ClearInfo()
		{
			saved = false;
		}
	}
}
