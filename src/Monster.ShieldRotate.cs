/*
 * Spins its GameObject 2 degrees about the Y axis every frame while a realm engine exists and is
 * not paused.
 */
using UnityEngine;

namespace GarvaNo
{
    public class ShieldRotate : MonoBehaviour
    {
        public void Update()
        {
            if (Cache.GameRealmEngine != null 
                && Cache.GameRealmEngine.State != RealmEngineStateEnum.Paused)
            {
                this.gameObject.transform.Rotate(new Vector3(0, 2f, 0));
            }
        }
    }
}
