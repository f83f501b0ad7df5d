/*
 * Drives the loading screen from launch to the main scene through a chain of callbacks. Start
 * creates a persistent manager object, scales the canvas and requests the app configuration; its
 * callback shows a dialog if the app version is too old or a stop message is set, otherwise it
 * loads this device's player. The player callback adopts the loaded player or creates and saves a
 * new one, then a coroutine loads resources, starts NTP time and begins loading the Main scene
 * asynchronously. Each step raises the loading bar, and Update maps scene progress onto the rest
 * of it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

namespace GarvaNo
{
    public class LoadMainScene : MonoBehaviour
    {
        public Image loadingBarFull;
        public Canvas canvas;

        private AsyncOperation asyncOperation;
        private float time90PercReached = -1f;

        void Awake()
        {
            // Handlers on logMessageReceivedThreaded can be called from any thread, so
            // Debug1.HandleLog also receives messages logged off the main thread.
            Application.logMessageReceivedThreaded += Debug1.HandleLog;
        }

        void Start()
        {
            //Create the Manager object and attach the scripts needed
            GameObject managerGO = new GameObject("_Manager0");
            managerGO.AddComponent<AWSLoadManager>();
            managerGO.AddComponent<AWSSaveManager>();
            // Keeps the manager object and its two components alive after the Main scene replaces
            // this one.
            DontDestroyOnLoad(managerGO);

            GameObjectUtils.ResizeGO(this.canvas.gameObject, Screen.width / ResCache.referenceWidth);

            AWSInit.InitIfNeeded();
            LoadAppConfig();
        }

        void LoadAppConfig()
        {
            loadingBarFull.fillAmount = 0.02f;
            FuncVoidObject onSuccess = (obj) =>
            {
                AppConfig.SetInstance(obj as AppConfig);
                loadingBarFull.fillAmount = 0.03f;

                System.Version appVersion = new System.Version(Application.version);
                // System.Version compares component by component, so 1.10 counts as newer than
                // 1.9.
                if (appVersion < AppConfig.Instance.MinAllowedAppVersion)
                {
                    UI.ShowMaintenanceDialog("Upgrade required", "Please upgrade the game to the latest version to continue.");
                }
                else if (!string.IsNullOrEmpty(AppConfig.Instance.StopMessage.Trim()))
                {
                    UI.ShowMaintenanceDialog("Maintenance", AppConfig.Instance.StopMessage.Trim());
                }
                else
                {
                    TryToLoadPlayerData();
                }
            };

            DataAccess.LoadAppConfig(null, onSuccess);
        }

        public void TryToLoadPlayerData()
        {
            loadingBarFull.fillAmount = 0.04f;
           
            string deviceUniqueIdentifier;
            // A debug ID overrides the stored one; if neither yields an ID, a new GUID is
            // generated and saved so later launches reuse it.
            if(Constants.DEBUG_PLAYER_UNIQUE_ID == null)
            {
                deviceUniqueIdentifier = LocalDiskDA.LoadDeviceUniqueId();
            }
            else
            {
                deviceUniqueIdentifier = Constants.DEBUG_PLAYER_UNIQUE_ID;
            }

            if (string.IsNullOrEmpty(deviceUniqueIdentifier))
            {
                deviceUniqueIdentifier = System.Guid.NewGuid().ToString();
                LocalDiskDA.SaveDeviceUniqueId(deviceUniqueIdentifier);
            }

            FuncVoidObject onSuccess = (obj) =>
            {
                loadingBarFull.fillAmount = 0.06f;
                Player p = obj as Player;
                // Null means no saved player for this ID: a new one gets the configured starting
                // quantity of each of the three crystal types and is saved.
                if (p != null)
                {
                    Player.Current = p;
                    if (Constants.DEBUG_ADD_LOTS_OF_CRYSTALS_AT_START == true)
                    {
                        Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL, Quantity = 10000 });
                        Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, Quantity = 10000 });
                        Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, Quantity = 10000 });
                    }
                }
                else
                {
                    Debug1.Log("New player with UniqueId " + deviceUniqueIdentifier);
                    Player.Current = new Player()
                    {
                        UniqueID = deviceUniqueIdentifier
                    };

                    Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL, Quantity = AppConfig.Instance.InitialCrystalsQuantity });
                    Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL, Quantity = AppConfig.Instance.InitialCrystalsQuantity });
                    Player.Current.AddInventoryItem(new InventoryItem() { InventoryItemType = BalanceParams.INVENTORY_TYPE_RED_CRYSTAL, Quantity = AppConfig.Instance.InitialCrystalsQuantity });

                    Player.Current.LastChalResetDateTimeUtc = NTP.DateTimeUtc;
                    Player.Current.SaveCurrentPlayer(false);
                }
                StartLoadingMainScene();
            };

            DataAccess.LoadPlayer(deviceUniqueIdentifier, null, onSuccess);
        }

        void StartLoadingMainScene()
        {
            loadingBarFull.fillAmount = 0.08f;
            StartCoroutine(StartAsync());
        }

        /// <summary>
        /// Each yield return null waits one frame so the bar can redraw between blocking steps.
        /// </summary>
        IEnumerator StartAsync()
        {
            ResCache.Instance.LoadAll();

            loadingBarFull.fillAmount = 0.1f;
            yield return null;

            NTP.Init(); //The initial time will come from an NTP server and will not be affected by the local clock. The rest of the times will be calculated using the local clock on a delta from the initial NTP time.
            loadingBarFull.fillAmount = 0.12f;
            yield return null;

            asyncOperation = SceneManager.LoadSceneAsync("Main");
            loadingBarFull.fillAmount = 0.15f;
            yield return null;
        }

        void Update()
        {
            if (asyncOperation != null)
            {
                // Scene progress fills 15–100%: progress 0.9 gives 15 + round(76.5) = 91, since
                // Mathf.Round rounds halves to even. Above 89 one point per elapsed second is
                // added, so 91 reaches the 100 cap after 9 seconds even if progress stalls; -1
                // marks that this has not happened yet.
                float percent = 15f + Mathf.Round(asyncOperation.progress * 85f);

                if (percent > 89f && time90PercReached == -1f)
                {
                    time90PercReached = Time.time;
                }

                if (time90PercReached != -1f) percent += (Time.time - time90PercReached);

                if (percent > 100f)
                {
                    percent = 100f;
                }
                loadingBarFull.fillAmount = percent / 100;
            }
        }
    }
}
