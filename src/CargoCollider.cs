/*
 * When a Cargo-tagged collider leaves this trigger in level mode while logs are not loading, it
 * reports lost cargo and then removes this component, so the report happens once.
 */
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;

public class CargoCollider : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Cargo")
        {
            if (!GameMaster.instance.loadLogs)
            {
                if (DataContainer.instance.gameMode == DataContainer.GameModes.LEVELMODE)
                {
                    GameMaster.instance.CargoLost();
                    Destroy(this);
                }
            }
        }
    }
}
