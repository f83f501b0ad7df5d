/*
 * Bootstraps a calibration scene. The component registers itself as the single instance, sets up
 * load and save managers and asks for the app configuration. Only when that configuration arrives
 * does the callback reset the terrain, build the path follower and start the calibration
 * coroutine, so the run always uses the loaded settings.
 */
using UnityEngine;
using GarvaNo;

namespace GarvaNo
{
    public class InitCalibration : MonoBehaviour
    {
        #region Variables

        public GameObject VirtualTowersRoot;
        public GameObject VirtualMonstersRoot;
        public GameObject MGTowerForCalibration;
        public GameObject RefCoveragePoint;

        #endregion

        #region instance

        private static InitCalibration instance = null;

        /// <summary>
        /// A second instance in the scene throws at Awake rather than replacing the stored one.
        /// </summary>
        public void Awake()
        {
            if (instance != null)
            {
                throw new UnityException("Expected just one instance of InitRealmCreator");
            }
            instance = this;
        }

        public static InitCalibration Instance
        {
            get { return instance; }
        }

        #endregion

        private void Start()
        {
            GameObject managerGO = new GameObject("_Manager0");
            managerGO.AddComponent<AWSLoadManager>();
            managerGO.AddComponent<AWSSaveManager>();
            AWSInit.InitIfNeeded();

            FuncVoidObject loadAppConfigCallbackDelegate = (obj) =>
            {
                AppConfig.SetInstance(obj as AppConfig);
                TerrainUtils.ResetTerrain();

                // The engine is read from this same GameObject, so both components must sit on it.
                CalibrationRealmEngine calibrationRealmEngine = gameObject.GetComponent<CalibrationRealmEngine>();

                Cache.Instance.LTSpline = PathUtils.InitPathFollower(Cache.Path1.transform, out Cache.Instance.PathTotalStraightDistance); //Need to Init here if required right away in coverage coroutinecalls
                StartCoroutine(RealmCalibration.SaveCalibrationInfoCoroutine(RefCoveragePoint.transform.position, calibrationRealmEngine));                
            };

            DataAccess.LoadAppConfig(null, loadAppConfigCallbackDelegate);
        }
    }
}
