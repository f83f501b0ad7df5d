/*
 * Runs the game's screens from a single MonoBehaviour: main-menu panels, the defense and attack
 * challenge screens, shops, pause, tutorials and modal dialogs. Buttons wired in LinkEventsAtStart
 * switch panels held in Cache and set FlowState, which Update, the label refreshers and the
 * tutorial chain read to decide what to draw. Attack setup is an asynchronous chain of DataAccess
 * requests: it takes candidate realms from a local list, loads each realm's owner and their recent
 * attacks, and ends in LoadRealmInAttackMode. A counter of requests in flight blocks a second
 * chain from starting. The static dialog helpers also work in the intro scene, where
 * Cache.Instance is null, by locating a Canvas.
 */
using AssemblyCSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GarvaNo
{
    /// <summary>
    /// Awake stores the single instance in a static field, and static members reach the live object
    /// through Instance. A second UI object throws instead of replacing the first.
    /// </summary>
    public class UI : MonoBehaviour
    {
        /// <summary>
        /// Tells RefreshAttackQueue which single edit to make to the queue's UI list. The list's
        /// children run newest first: additions become the first sibling and spawned entries come
        /// off the last child, so each reason touches one end of the list.
        /// </summary>
        public enum RefreshAttackQueueReasonEnum
        {
            ResetQueue = 0,
            MonsterAddedToQueueAddItem,
            MonsterAddedToQueueRefreshItem,
            MonsterSpawnedRemoveItem,
            MonsterSpawnedRefreshItem
        }

        #region Constants

        /// <summary>
        /// Seconds-left labels for 0 to 179 are formatted once and kept in secsLeftArray. Longer
        /// times are formatted again each time they change.
        /// </summary>
        private const int SECS_LEFT_ARRAY_SIZE = 180;

        #endregion

        #region Fields
        /// <summary>
        /// Candidate realms that passed the PlayerCanAttackRealm check, each paired with its
        /// calibration. LoadNextRealmInfoAndAttack takes entries from index 0, and LoadMoreRealms
        /// refills the list when it is empty.
        /// </summary>
        private List<KeyValuePair<Realm, PlayerRealmAttackCalib>> realmsToAttack = new List<KeyValuePair<Realm, PlayerRealmAttackCalib>>();
        /// <summary>
        /// Incremented just before each DataAccess request of the attack chain and decremented at
        /// the start of that request's success callback. While it is above zero,
        /// LoadNextRealmInfoAndAttack refuses to start another chain.
        /// </summary>
        private int asyncAttackLoadsInProgress = 0;
        /// <summary>
        /// Set by CancelAttack and read only in the LoadMoreRealms callback. When it is set, that
        /// callback hides the loading panel instead of continuing, and clears the flag so later
        /// searches run normally.
        /// </summary>
        private bool loadMoreRealmsCanceled = false;

        /// <summary>
        /// Inventory grid layout: the number of items per row and the margin in reference pixels.
        /// RefreshInventory uses both to size the cells.
        /// </summary>
        private int INV_ITEMS_PER_ROW = 5;
        private float INV_MARGIN = 10f;

        /// <summary>
        /// Margin and row height of the My Realms list. RefreshMyRealms scales the row height by
        /// Screen.width / referenceWidth.
        /// </summary>
        private float MR_MARGIN = 10f;
        private float MR_ITEM_HEIGHT = 120f;

        /// <summary>
        /// Margin and row height of the tower upgrade list, scaled in RefreshUpgrades the same way
        /// as the My Realms rows.
        /// </summary>
        private float UP_MARGIN = 10f;
        private float UP_ITEM_HEIGHT = 80f;

        /// <summary>
        /// Backing field for SelectedInventoryItem. Set it through the property so the detail texts
        /// and the action button follow the selection.
        /// </summary>
        private InventoryItem selectedInventoryItem;

        /// <summary>
        /// Backing field of SelectedMonster. Writing it directly skips the name and description
        /// refresh that the property setter performs.
        /// </summary>
        public Wave selectedMonster;

        /// <summary>
        /// True for the first Update, so every label, the challenge buttons and the reset check all
        /// run at once. RefreshMainMenu sets it again when the cost-reset countdown passes zero,
        /// and Update clears it at the end of each frame.
        /// </summary>
        private bool forceUpdate = true;

        /// <summary>
        /// Last values written to each label. Each starts at -1, which differs from any first
        /// reading of zero or more, so the first refresh always writes the text and later refreshes
        /// skip unchanged values.
        /// </summary>
        private int lastPlayerLevel = -1;
        private int lastGreenCrystals = -1;
        private int lastRedCrystals = -1;
        private int lastBlueCrystals = -1;
        private int lastRemainingTimeHours = -1;
        private int lastRemainingTimeMins = -1;
        private int lastGoldCount = -1;
        private int lastLivesCount = -1;
        private int lastWaveSecs = -1;
        private int lastWaveNumber = -1;
        private int lastNumberOfWaves = -1;
        private int lastMana = -1;
        private int lastAvailableResources = -1;
        private int lastAttackSecsLeft = -1;
        /// <summary>
        /// Cache of formatted time labels indexed by seconds left, filled lazily by
        /// ShowAttackParams. A null slot means that value has not been formatted yet.
        /// </summary>
        private string[] secsLeftArray = new string[SECS_LEFT_ARRAY_SIZE];
        /// <summary>
        /// Cleared once the upgrade or maintenance dialog is shown, which stops CheckAppVersion
        /// from polling the config again.
        /// </summary>
        private bool checkAppVersion = true;

        /// <summary>
        /// Text colors for the inventory action button. Both are opaque grays with equal channels,
        /// one for an enabled action and one for a disabled one.
        /// </summary>
        private static UnityEngine.Color ENABLED_ACTION_COLOR = new UnityEngine.Color(0x32 / 255f, 0x32 / 255f, 0x32 / 255f, 1.0f);
        private static UnityEngine.Color DISABLED_ACTION_COLOR = new UnityEngine.Color(0x64 / 255f, 0x64 / 255f, 0x64 / 255f, 1.0f);


        /// <summary>
        /// Monster shop card size in reference pixels. The width keeps a 524:636 ratio to the
        /// height, so a height of 120 gives a width of about 98.87.
        /// </summary>
        private static float MONSTER_SHOP_ITEM_HEIGHT = 120f;
        private static float MONSTER_SHOP_ITEM_WIDTH = MONSTER_SHOP_ITEM_HEIGHT * 524f / 636f; // Approx on purpose to be the same as tower shop
        private static float MONSTER_SHOP_ITEM_SPACING = 5f;

        /// <summary>
        /// Tints for a shop card's child images. White leaves the sprite as drawn, and 0.7 darkens
        /// it for cards the player cannot afford.
        /// </summary>
        private static UnityEngine.Color BUTTON_ENABLED_COLOR = new UnityEngine.Color(1f, 1f, 1f, 1.0f);
        private static UnityEngine.Color BUTTON_DISABLED_COLOR = new UnityEngine.Color(0.7f, 0.7f, 0.7f, 1.0f);

        /// <summary>
        /// These values are computed once, when the class is first initialised, from the screen
        /// width at that moment. For example, 10 reference pixels become 10 * Screen.width /
        /// referenceWidth device pixels. The Monsters panel shows three cards per row.
        /// </summary>
        public static float MON_ITEM_SPACING = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static float MON_MENU_PADDING_LEFT_RIGHT = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static float MON_ITEM_PADDING_UP_DOWN = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static int MON_NUMBER_OF_MONSTERS_PER_ROW = 3;

        /// <summary>
        /// Grid layout for the Towers panel, scaled in the same way as the monster grid values
        /// above.
        /// </summary>
        public static float TW_ITEM_SPACING = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static float TW_MENU_PADDING_LEFT_RIGHT = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static float TW_ITEM_PADDING_UP_DOWN = 10f * UnityEngine.Screen.width / ResCache.referenceWidth;
        public static int TW_NUMBER_OF_TOWERS_PER_ROW = 3;

        /// <summary>
        /// Tower shop sizes in reference pixels. They are set unscaled on each card's LayoutElement
        /// and scaled by Screen.width / referenceWidth for the strip and container sizes and the
        /// slide offsets. AdaptUIAtStart copies the spacing and padding into the layout group.
        /// </summary>
        public static float TOWER_SHOP_ITEM_HEIGHT = 120f;
        public static float TOWER_SHOP_ITEM_WIDTH = TOWER_SHOP_ITEM_HEIGHT * 524f / 636f; // Approx on purpose to be the same as monster shop
        public static float TOWER_SHOP_ITEM_SPACING = 5f;
        public static float TOWER_SHOP_MENU_PADDING_LEFT_RIGHT = 5f;
        public static float TOWER_SHOP_ITEM_PADDING_UP_DOWN = 5f;

        /// <summary>
        /// Toggled by the debug log button. Tracks whether TopTextLogPanel is currently visible.
        /// </summary>
        public bool LogShown = false;

        #endregion

        #region Battle methods

        /// <summary>
        /// Applies one incremental change to the attack queue UI instead of rebuilding the whole
        /// list. It does nothing unless there is a current attack challenge with a queue. Except
        /// for ResetQueue, each branch assumes the list already mirrors the queue: the add branch
        /// reads the last queue entry, and the refresh and remove branches need at least one child.
        /// </summary>
        public void RefreshAttackQueue(RefreshAttackQueueReasonEnum refreshAttackQueueReason)
        {
            if (Player.Current != null && Player.Current.CurrentRealmAttCha != null && Player.Current.CurrentRealmAttCha.MonstersQueue != null)
            {
                // ResetQueue destroys every item. New items then arrive one at a time through the
                // add branch.
                if (refreshAttackQueueReason == RefreshAttackQueueReasonEnum.ResetQueue)
                {
                    GameObjectUtils.CleanChildren(Cache.AttackQueueList, true);
                }
                else if (refreshAttackQueueReason == RefreshAttackQueueReasonEnum.MonsterAddedToQueueAddItem)
                {
                    // The newly queued wave is the last entry of MonstersQueue. It is shown as the
                    // first child, so the list reads newest first.
                    Wave wave = Player.Current.CurrentRealmAttCha.MonstersQueue[Player.Current.CurrentRealmAttCha.MonstersQueue.Count - 1];
                    AddAttackQueueItem(wave, true);
                }
                else if (refreshAttackQueueReason == RefreshAttackQueueReasonEnum.MonsterAddedToQueueRefreshItem)
                {
                    // Child 0 is the newest item. This branch redraws its group counter without
                    // creating another card.
                    GameObject go = Cache.AttackQueueList.transform.GetChild(0).gameObject;
                    AttackQueueListItem attackQueueListItem = go.GetComponent<AttackQueueListItem>();
                    RefreshAttackQueueListItemText(attackQueueListItem);
                }
                else if (refreshAttackQueueReason == RefreshAttackQueueReasonEnum.MonsterSpawnedRemoveItem)
                {
                    // The last child is the oldest item, the one whose monsters spawn next. This
                    // branch destroys it.
                    GameObject go = Cache.AttackQueueList.transform.GetChild(Cache.AttackQueueList.transform.childCount - 1).gameObject;
                    UnityEngine.Object.Destroy(go);
                }
                else if (refreshAttackQueueReason == RefreshAttackQueueReasonEnum.MonsterSpawnedRefreshItem)
                {
                    // Keeps the oldest item and only redraws its counter, for a spawn after which
                    // that card should stay in the list.
                    GameObject go = Cache.AttackQueueList.transform.GetChild(Cache.AttackQueueList.transform.childCount - 1).gameObject;
                    AttackQueueListItem attackQueueListItem = go.GetComponent<AttackQueueListItem>();
                    RefreshAttackQueueListItemText(attackQueueListItem);
                }
            }
        }

        /// <summary>
        /// Creates one queue card from the AttackQueueItemUI prefab. The prefab's child 0 must be
        /// the counter Text and child 1 the special-monster Image. setAsFirst moves the card to the
        /// front so the newest wave comes first.
        /// </summary>
        private static void AddAttackQueueItem(Wave waveToAdd, bool setAsFirst)
        {
            RectTransform transform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.AttackQueueItemUI);
            transform.SetParent(Cache.AttackQueueList.transform);
            if (setAsFirst)
            {
                transform.SetAsFirstSibling();
            }
            // Scales the new card from reference pixels to device pixels. The same factor,
            // Screen.width / referenceWidth, is used for the other prefabs this class instantiates
            // at screen scale.
            GameObjectUtils.ResizeGO(transform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

            // The component is added at runtime rather than taken from the prefab. It stores the
            // wave that RefreshAttackQueueListItemText reads.
            AttackQueueListItem attackQueueListItem = transform.gameObject.AddComponent<AttackQueueListItem>();
            attackQueueListItem.Wave = waveToAdd;

            Image image = attackQueueListItem.GetComponent<Image>();
            image.sprite = waveToAdd.MonsterType.SpriteNoFrame;

            RefreshAttackQueueListItemText(attackQueueListItem);

            Image specialIconImage = attackQueueListItem.transform.GetChild(1).gameObject.GetComponent<Image>();
            specialIconImage.gameObject.SetActive(waveToAdd.IsSpecial);
        }

        /// <summary>
        /// Writes the group count into child 0's Text. A single group shows nothing, so a count of
        /// 1 gives an empty label and a count of 3 gives "3".
        /// </summary>
        private static void RefreshAttackQueueListItemText(AttackQueueListItem attackQueueListItem)
        {
            Text multiplierText = attackQueueListItem.transform.GetChild(0).gameObject.GetComponent<Text>();
            multiplierText.text = attackQueueListItem.Wave.NumberOfGroups == 1 ? string.Empty : attackQueueListItem.Wave.NumberOfGroups.ToString();
        }

        /// <summary>
        /// These fields are static so the dialog and its retry settings can be used from static
        /// code in either scene. A non-null dialog means one is on screen.
        /// </summary>
        private static GameObject connectionErrorDialog;
        private static Action _noConnectionRetryAction;
        private static float _noConnectionRetryDelay;

        /// <summary>
        /// Shows at most one connection-error dialog: while one is up, further calls return without
        /// replacing the stored retry action or delay. It first calls ShowBlackPanel with
        /// criticalError, which in the main scene closes the info panel and pause menu and pauses
        /// the engine.
        /// </summary>
        public static void ShowConnectionErrorDialog(Action noConnectionRetryAction, float noConnectionRetryDelay)
        {
            if (connectionErrorDialog == null)
            {
                ShowBlackPanel(1f, true);

                _noConnectionRetryAction = noConnectionRetryAction;
                _noConnectionRetryDelay = noConnectionRetryDelay;

                RectTransform rectT = UnityEngine.Object.Instantiate<RectTransform>(ResCache.ConnectionErrorDialog);
                connectionErrorDialog = rectT.gameObject;
                GameObjectUtils.ResizeGO(connectionErrorDialog, UnityEngine.Screen.width / ResCache.referenceWidth);

                // Cache.Instance is null in the intro scene, so there the dialog is parented to
                // the first Canvas found instead.
                if (Cache.Instance != null) // main scene
                {
                    connectionErrorDialog.transform.parent = Cache.UICanvas.transform;
                }
                else // intro scene
                {
                    connectionErrorDialog.transform.parent = GameObject.FindObjectOfType<Canvas>().transform;
                }

                // Assigning transform.parent keeps the world position, so the anchored position is
                // reset to place the dialog at its anchor.
                connectionErrorDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

                // The first Button under the dialog is the retry button.
                connectionErrorDialog.GetComponentInChildren<Button>().onClick.AddListener(RetryWithDelay);
            }
        }

        /// <summary>
        /// Removes the dialog first, so a failure during the retry can show a new one. It then
        /// waits _noConnectionRetryDelay seconds before running the stored action.
        /// </summary>
        private static void RetryWithDelay()
        {
            HideConnectionErrorDialog();

            // The method is static and has no UI object to run a coroutine on, so the coroutine is
            // hosted on ResCache.Instance.
            ResCache.Instance.StartCoroutine(RetryWithDelayCoroutine());
        }

        private static IEnumerator RetryWithDelayCoroutine()
        {
            yield return new WaitForSeconds(_noConnectionRetryDelay);

            // The action is read from the static field when the delay ends, so it is the one
            // stored when the dismissed dialog was created.
            _noConnectionRetryAction();

            yield return null;
        }

        /// <summary>
        /// Destroys the dialog and clears the reference, so the next ShowConnectionErrorDialog
        /// creates a new one. The black panel is left as it is.
        /// </summary>
        public static void HideConnectionErrorDialog()
        {
            if (connectionErrorDialog != null)
            {
                UnityEngine.Object.Destroy(connectionErrorDialog);
                connectionErrorDialog = null;
            }
        }

        /// <summary>
        /// Darkens the screen behind dialogs with a black panel of the given alpha: 1 covers the
        /// scene completely, and 0.5 leaves it visible behind modal panels. With criticalError it
        /// also closes the info panel and pause menu and pauses the realm engine, so nothing keeps
        /// running behind the connection and maintenance dialogs. Does nothing if no black panel is
        /// found.
        /// </summary>
        public static void ShowBlackPanel(float colorAlpha, bool criticalError)
        {
            GameObject blackPanel = GetBlackPanel();

            if (blackPanel != null)
            {
                if (criticalError)
                {
                    // Instance is null until a UI object has run Awake, as in the intro scene, so
                    // the UI-level cleanup is skipped there.
                    if (Instance != null)
                    {
                        Instance.HideModalInfoPanel();
                        Instance.ForceHidePauseMenu();
                    }

                    if (Cache.Instance != null && Cache.GameRealmEngine != null)
                    {
                        Cache.GameRealmEngine.PauseEngine();
                    }
                }

                blackPanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, colorAlpha);
                blackPanel.SetActive(true);
            }
        }

        public static void HideBlackPanel()
        {
            GameObject blackPanel = GetBlackPanel();
            if (blackPanel != null)
            {
                blackPanel.SetActive(false);
            }
        }

        /// <summary>
        /// In the main scene the panel comes from Cache. In the intro scene it is looked up by the
        /// name "BlackPanel" under the first Canvas, and null is returned when there is no Canvas,
        /// which makes Show and Hide do nothing.
        /// </summary>
        private static GameObject GetBlackPanel()
        {
            if (Cache.Instance != null) // main scene
            {
                return Cache.BlackPanel;
            }
            else // intro scene
            {
                Canvas canvas = GameObject.FindObjectOfType<Canvas>();
                if (canvas == null)
                {
                    return null;
                }
                else
                {
                    return GameObjectUtils.FindObject(canvas.gameObject, "BlackPanel");
                }
            }
        }

        /// <summary>
        /// Bound to both the main-menu attack button and the in-challenge next-realm button.
        /// Passing true restarts the loading bar animation.
        /// </summary>
        private void AttackNextRealmClick()
        {
            LoadNextRealmInfoAndAttack(true);
        }

        /// <summary>
        /// Entry point of the attack chain. It refuses to run while any request of the chain is in
        /// flight, which stops a double click from starting two searches. It then shows the loading
        /// state and either asks the server for more candidate realms or takes the first queued
        /// one. Callbacks re-enter with restartProgress false, so the loading bar keeps moving
        /// across retries instead of restarting.
        /// </summary>
        private void LoadNextRealmInfoAndAttack(bool restartProgress)
        {
            if (this.asyncAttackLoadsInProgress > 0)
            {
                Debug1.Log("Already loading attacks. Returning.");
                return;
            }

            if (restartProgress)
            {
                StartMovingLoadingBarFull2();
            }

            this.FlowState = FlowStateEnum.Loading;

            Cache.MainCamera.gameObject.SetActive(true);
            // The crystals panel stays hidden for the whole attack flow. DefenseGoBackClick and
            // Pause_EndClicked show it again.
            Cache.MMP_CrystalsPanel.gameObject.SetActive(false);

            if (this.realmsToAttack.Count == 0)
            {
                LoadMoreRealms();
            }
            else
            {
                // Candidates are used in the order the server returned them. A candidate that
                // turns out unusable is dropped, and the chain comes back here for the next one.
                KeyValuePair<Realm, PlayerRealmAttackCalib> item = this.realmsToAttack[0];
                this.realmsToAttack.Remove(item);
                this.LoadRealmInfo(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Fetches a batch of realms near the player's attack level, keeps those the player can
        /// attack, then continues the chain. Only this method's request shows the cancel button, so
        /// CancelAttack can interrupt the chain only here. If no realm passes the filter, the
        /// continuation finds the list empty and calls this method again with a newly drawn level.
        /// </summary>
        private void LoadMoreRealms()
        {
            Action preExecAction = () =>
            {
                Cache.LoadingPanel.SetActive(true);
                Cache.LP_CancelAttack.gameObject.SetActive(true);
            };

            FuncVoidObject onSuccessCallbackFuncVoidRealmArray = (obj) =>
            {
                // The counter is decremented first so that the LoadNextRealmInfoAndAttack call
                // below is not rejected by its own in-flight check.
                this.asyncAttackLoadsInProgress--;

                Realm[] realmsFound = obj as Realm[];
                foreach (Realm realm in realmsFound)
                {
                    // The calibration compares the player's monsters against the realm. Realms
                    // without enough matching monsters are skipped and only logged.
                    PlayerRealmAttackCalib playerRealmAttackCalib = Player.Current.GetPlayerRealmAttackCalib(realm);

                    if (playerRealmAttackCalib.PlayerCanAttackRealm)
                    {
                        Debug1.Log("Realm OK");
                        this.realmsToAttack.Add(new KeyValuePair<Realm, PlayerRealmAttackCalib>(realm, playerRealmAttackCalib));
                    }
                    else
                    {
                        Debug1.Log("Not enough matching monsters");
                    }
                }

                // Cancellation is honoured only here, after the request returns. Realms fetched by
                // this request stay in realmsToAttack for the next attack.
                if (this.loadMoreRealmsCanceled)
                {
                    Debug1.Log("Load More Realms Canceled!");
                    this.loadMoreRealmsCanceled = false;
                    Cache.LoadingPanel.SetActive(false);
                }
                else
                {
                    this.LoadNextRealmInfoAndAttack(false);
                }
            };

            int playerAttackLevel = Player.Current.GetPlayerAttackLevel();

            // Lowest allowed level adjustment, clamped so that level plus adjustment is at least
            // 1. With an attack level of 3 and a configured down adjustment of -5, max(-5, 1 - 3)
            // gives -2, so the lowest level searched is 1.
            short actualMaxAdjustmentDown = (short)Mathf.Max(AppConfig.Instance.PlayerAttackLevelMaxAdjustmentDown, 1 - playerAttackLevel);

            // The upper bound gets +1 because Random.Range with integer bounds excludes its
            // maximum. With an up adjustment of 2, the draw in the example above covers -2 to 2,
            // giving levels 1 to 5.
            short randomLevelAdjustment = (short)UnityEngine.Random.Range(actualMaxAdjustmentDown, AppConfig.Instance.PlayerAttackLevelMaxAdjustmentUp + 1);

            int level = playerAttackLevel + randomLevelAdjustment;

            Debug1.Log("------------- Find Realms To Attack with level " + level);

            // Counted before the request is sent, so a click during the network call is rejected.
            this.asyncAttackLoadsInProgress++;

            // The request passes the drawn level as a ushort, the batch size from the config and
            // the player's own id. The second lambda runs when the request succeeds.
            DataAccess.FindRealmsToAttack((ushort)level, AppConfig.Instance.PlayerAttackRealmsToLoadAtOnce,
                Player.Current.UniqueID, preExecAction, onSuccessCallbackFuncVoidRealmArray);
        }

        /// <summary>
        /// Decides how a candidate realm becomes an attack. Realms whose PPK contains "_NOPLAYER_"
        /// have no owner to load: they go straight to attack mode if their stored quantity reaches
        /// the configured minimum, and are skipped otherwise. Any other realm needs its owner's
        /// current data, so the owner is loaded and the chain continues in LoadRealmInfo2. A null
        /// player skips to the next candidate.
        /// </summary>
        private void LoadRealmInfo(Realm realm, PlayerRealmAttackCalib playerRealmAttackCalib)
        {
            if (realm.PPK.Contains("_NOPLAYER_") && realm.RealmTemplateName != null && realm.Building != null
                && realm.Building.QuantityAvailableAtLastCollect >= AppConfig.Instance.PlayerAttackMinAvailableQuantityToBeAttacked)
            {
                // The reward item supplies the crystal type. Its quantity is then set to what the
                // building held at its last collect, and the whole amount is put at stake.
                InventoryItem quantityToAttack = realm.Building.RewardPerHour;
                quantityToAttack.Quantity = realm.Building.QuantityAvailableAtLastCollect;

                LoadRealmInAttackMode(realm, quantityToAttack, playerRealmAttackCalib);

                return;
            }
            else if (realm.PPK.Contains("_NOPLAYER_"))
            {
                // The realm index is logged as four hex digits; for example, 26 prints as 001A.
                Debug1.Log("No player realm " + realm.PPK + realm.RealmIndex.ToString("X4") + " is not ok");
                LoadNextRealmInfoAndAttack(false);
                return;
            }

            // Unlike LoadMoreRealms, this request and the later ones hide the cancel button, so
            // once an owned realm is being loaded the attack cannot be cancelled from the loading
            // panel.
            Action preExecAction = () =>
            {
                Cache.LoadingPanel.SetActive(true);
                Cache.LP_CancelAttack.gameObject.SetActive(false);
            };

            FuncVoidObject onSuccessCallbackFuncVoidPlayer = (obj) =>
            {
                asyncAttackLoadsInProgress--;

                Player player = obj as Player;
                if (player != null)
                {
                    this.LoadRealmInfo2(realm, player, playerRealmAttackCalib);
                }
                else
                {
                    this.LoadNextRealmInfoAndAttack(false);
                }
            };

            this.asyncAttackLoadsInProgress++;

            DataAccess.LoadPlayer(realm.PPK, preExecAction, onSuccessCallbackFuncVoidPlayer);
        }

        /// <summary>
        /// Second step for owned realms. It fetches attacks made on the owner, ignoring those older
        /// than AttacksOnMeIgnoreAfterHours, so they can be applied to the owner's realms before
        /// the plunder amount is computed.
        /// </summary>
        private void LoadRealmInfo2(Realm realm, Player player, PlayerRealmAttackCalib playerRealmAttackCalib)
        {
            Action preExecAction = () =>
            {
                Cache.LoadingPanel.SetActive(true);
                Cache.LP_CancelAttack.gameObject.SetActive(false);
            };

            FuncVoidObject onSuccessCallbackFuncVoidAttacks = (obj) =>
            {
                asyncAttackLoadsInProgress--;

                Attack[] attacks = obj as Attack[];

                this.LoadRealmInAttackMode(realm, player, attacks, playerRealmAttackCalib);
            };

            this.asyncAttackLoadsInProgress++;

            DataAccess.QueryAttacks(player.UniqueID, AppConfig.Instance.AttacksOnMeIgnoreAfterHours,
                preExecAction, onSuccessCallbackFuncVoidAttacks);
        }

        /// <summary>
        /// Looks up the owner's own copy of the realm by index and copies the attack-relevant
        /// fields onto it from the candidate. It then applies the fetched attacks to all of the
        /// owner's realms and sizes the loot. The realm is attacked only if it currently holds at
        /// least PlayerAttackMinAvailableQuantityToBeAttacked. Otherwise, or if the owner has no
        /// realm at that index, the chain moves to the next candidate.
        /// </summary>
        private void LoadRealmInAttackMode(Realm realm, Player player, Attack[] attacks, PlayerRealmAttackCalib playerRealmAttackCalib)
        {
            Realm realmActualized = player.GetMyRealmByIndex(realm.RealmIndex);

            if (realmActualized != null)
            {
                realmActualized.RealmTowers = realm.RealmTowers;
                realmActualized.Level = realm.Level;
                realmActualized.PlayerLevel = realm.PlayerLevel;
                realmActualized.ExpectedAreaCoverage = realm.ExpectedAreaCoverage;
                realmActualized.MonsterTypes = realm.MonsterTypes;
                realmActualized.PPK = realm.PPK;

                // Runs before the collectable amount is read below, so that amount is computed
                // with these attacks already applied.
                player.DistributeAttackOnRealms(attacks);

                InventoryItem currentRealmCrystals = realmActualized.Building.ToCollectNowExpensiveFunc;

                if (currentRealmCrystals.Quantity >= AppConfig.Instance.PlayerAttackMinAvailableQuantityToBeAttacked)
                {
                    InventoryItem quantityToAttack = new InventoryItem();
                    quantityToAttack.InventoryItemType = currentRealmCrystals.InventoryItemType;
                    // Only a share of the collectable amount can be plundered. With 1000
                    // collectable crystals and PlayerAttackMaxPercToBePlundered at 0.3, 300 are at
                    // stake. RefreshRealmInfo shows the same factor to the owner as "70%
                    // protected".
                    quantityToAttack.Quantity = currentRealmCrystals.Quantity * AppConfig.Instance.PlayerAttackMaxPercToBePlundered;

                    LoadRealmInAttackMode(realmActualized, quantityToAttack, playerRealmAttackCalib);

                    return;
                }
                else
                {
                    Debug1.Log("Not enough cystals in the realm. Quantity = " + currentRealmCrystals.Quantity);
                }
            }

            LoadNextRealmInfoAndAttack(false);
        }

        /// <summary>
        /// Final step of the attack chain. It builds the attack challenge and switches the scene to
        /// the choosing state, where the player can start, skip to the next realm or go back. The
        /// attack cost is charged and the challenge counters advance here, so the cost is paid when
        /// the realm is shown rather than when the attack starts. The loading panel stays up until
        /// one frame after the scene is built.
        /// </summary>
        private void LoadRealmInAttackMode(Realm realm, InventoryItem toPlunder, PlayerRealmAttackCalib playerRealmAttackCalib)
        {
            StopMovingLoadingBarFull2();

            this.FlowState = FlowStateEnum.ChosingAttCha;

            Cache.LoadingPanel.SetActive(true);
            Cache.LP_CancelAttack.gameObject.SetActive(false);
            Cache.MainMenuPanel.SetActive(false);
            Cache.ChoseRealmPanel.SetActive(false);
            Cache.RealmInGameMenu.SetActive(true);
            Cache.RGM_MyRealmDescr.SetActive(false);
            Cache.PauseButton.SetActive(false);
            Cache.RGM_ExitButton.gameObject.SetActive(false);
            Cache.AttackQueue.gameObject.SetActive(true);
            Cache.SpecialMonsterActionsList.gameObject.SetActive(false);

            Cache.RealmAttInfo.SetActive(true);

            Cache.Attack_NextRealm.gameObject.SetActive(true);
            Cache.Attack_Start.gameObject.SetActive(true);

            Cache.AttResourcesIcon.GetComponent<Image>().sprite = toPlunder.InventoryItemType.IconSprite;
            Cache.Attack_GoBack.SetActive(true);

            // Starting mana is the minimum the calibration reports as needed to plunder the
            // configured share of the loot.
            uint initialMana = playerRealmAttackCalib.CalculateMinManaToPlunderCrystals(toPlunder.Quantity * AppConfig.Instance.PlayerAttackPercOfCrystalsToBePlunderedWithMana);

            // Rounds to a multiple of 60. For example, 95 becomes 60 * round(1.58) = 120, and 29
            // becomes 0.
            initialMana = (uint)(60 * Mathf.RoundToInt(((float)initialMana) / 60)); // rounding to closest minute

            // Replaces any previous attack challenge. RemainingResources holds the loot rounded to
            // a whole number, PlunderedResources starts at 0, and Mana starts equal to
            // InitialMana.
            Player.Current.CurrentRealmAttCha = new RealmAttCha()
            {
                Realm = realm,
                RemainingResources = new InventoryItem() { InventoryItemType = toPlunder.InventoryItemType, Quantity = Mathf.RoundToInt(toPlunder.Quantity) },
                PlunderedResources = new InventoryItem() { InventoryItemType = toPlunder.InventoryItemType, Quantity = 0 },
                PlayerRealmAttackCalib = playerRealmAttackCalib,
                InitialMana = initialMana,
                Mana = initialMana
            };

            string description = Player.Current.CurrentRealmAttCha.Description;

            Cache.PauseMenu_Content.text = description;

            // Scene rebuild order: clear the engine's realm, load the template, place the camera
            // at the first point of the camera path, hide the tower places, then reset the terrain
            // and draw the roads.
            Cache.GameRealmEngine.ResetGameRealm(true);
            realm.LoadRealmTemplate(realm.Building, true);

            Cache.MainCamera.transform.position = new Vector3(realm.CameraPath[0].x, realm.CameraPath[0].y, realm.CameraPath[0].z);
            realm.HideTowerPlaces();
            TerrainUtils.ResetTerrain();
            TerrainUtils.DrawRoads(Cache.PathsRoot);

            Cache.Attack_RealmDescription.transform.parent.gameObject.SetActive(true);
            Cache.Attack_RealmDescription.text = Player.Current.CurrentRealmAttCha.Description;

            // The shop, queue and special-action lists are rebuilt for the new challenge before
            // the realm's towers are created and the labels are filled.
            this.RefreshMonsterShop();

            this.RefreshAttackQueue(RefreshAttackQueueReasonEnum.ResetQueue);

            this.ResetSpecialMonsterActionsList();

            Tower.CreateTowersInGameRealm(realm.RealmTowers);

            this.ShowAttackParams();

            MonsterShopItemButton.ResetLastSpecialMonsterClick();

            // The attack cost is charged here. UpdateChallengeButtons makes the attack buttons
            // interactable only when CanPay succeeds for this same cost.
            Player.Current.Pay(Player.Current.CostOfNextAttackChal);

            // The index counts challenges since the last reset. ResId cycles through 1, 2 and 3:
            // after 3 it becomes 4 and is set back to 1. The player is saved so both counters
            // persist.
            Player.Current.NextAttackChalIndex++;
            Player.Current.NextAttackChalResId++;
            if (Player.Current.NextAttackChalResId == 4)
            {
                Player.Current.NextAttackChalResId = 1;
            }
            Player.Current.SaveCurrentPlayer(false);

            this.UpdateChallengeButtons();

            ShowTutorialIfNeeded();

            // Waits one frame before hiding the loading panel, so the new scene has been rendered
            // behind it.
            StartCoroutine(HideLoadingAfterShadowsArePlaced());
        }

        /// <summary>
        /// Frame delay used after an attack realm is built. The panel is hidden only after the
        /// first yield returns, on the next frame.
        /// </summary>
        public IEnumerator HideLoadingAfterShadowsArePlaced()
        {
            yield return null;
            Cache.LoadingPanel.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// Starts the attack only once per challenge: if the queue timer is already running, the
        /// click is ignored. Pause_RestartClicked calls this method again after resetting progress.
        /// </summary>
        public void AttackStartClicked()
        {
            if (!Player.Current.CurrentRealmAttCha.TimerStarted)
            {
                this.FlowState = FlowStateEnum.InRealmAttMode;
                Analytics.CustomEvent("AttackStart");

                Player.Current.CurrentRealmAttCha.StartAttackQueueTimer();

                Cache.PauseButton.SetActive(true);
                Cache.GameRealmEngine.StartEngine();

                // The choosing-state controls are hidden, and the monster shop and special-action
                // list appear for the running attack.
                Cache.Attack_GoBack.SetActive(false);
                Cache.Attack_NextRealm.gameObject.SetActive(false);
                Cache.Attack_Start.gameObject.SetActive(false);
                Cache.Attack_RealmDescription.transform.parent.gameObject.SetActive(false);

                ShowMonsterShop();
                Cache.SpecialMonsterActionsList.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Bound to the cancel button on the loading panel, which is shown only while
        /// LoadMoreRealms is waiting. The flag makes that request's callback stop instead of
        /// loading a realm.
        /// </summary>
        private void CancelAttack()
        {
            this.loadMoreRealmsCanceled = true;
            Cache.LoadingPanel.SetActive(false);

            AttackGoBackClick();
        }

        /// <summary>
        /// Leaves the realm menus and hands the end of the attack to the engine through
        /// ImplementAttEnd.
        /// </summary>
        public void AttackGoBackClick()
        {
            Cache.RealmInGameMenu.SetActive(false);
            Cache.RealmDefInfo.SetActive(false);

            // this is done also in Tower when destroing a tower... however if the selected tower is killed it doesn't resent it to null...
            SelectedTowerBase = null;

            Cache.Attack_GoBack.gameObject.SetActive(false);

            Cache.GameRealmEngine.ImplementAttEnd();
        }

        #endregion

        #region Defense methods

        /// <summary>
        /// Pays the defense cost first. The realm loads only if the payment succeeds; otherwise the
        /// buttons are refreshed against the current balance.
        /// </summary>
        private void MMP_DefendRealmClicked()
        {
            bool costHadEnough = Player.Current.Pay(Player.Current.CostOfNextDefenseChal);
            if (costHadEnough)
            {
                Cache.EffectsAudioSource.Play();
                Cache.ChoseRealmPanel.SetActive(true);
                Cache.RealmDefInfo.SetActive(true);
                Cache.MainMenuPanel.SetActive(false);
                Cache.MainCamera.gameObject.SetActive(true);
                this.FlowState = FlowStateEnum.Loading;

                Cache.MMP_CrystalsPanel.SetActive(false);

                // Loading runs in a coroutine so the loading panel can be drawn before the realm
                // is built.
                StartCoroutine(LoadNewRealmCoroutine());
            }
            else
            {
                UpdateChallengeButtons();
            }
        }

        /// <summary>
        /// Returns from any challenge screen to the main menu. It drops both current challenges,
        /// resets the engine's realm, and hides the shops and tower placement buttons. A garbage
        /// collection is forced after the realm camera is switched off.
        /// </summary>
        public void DefenseGoBackClick()
        {
            Cache.EffectsAudioSource.Play();
            Cache.MainMenuPanel.SetActive(true);

            Cache.MainCamera.gameObject.SetActive(false);
            GC.Collect();

            Cache.RealmDefInfo.SetActive(false);
            Cache.RealmAttInfo.SetActive(false);

            HideTowerShop();
            HideMonsterShop();

            this.FlowState = FlowStateEnum.InMainMenu;
            Player.Current.CurrentRealmDefCha = null;
            Player.Current.CurrentRealmAttCha = null;

            Cache.GameRealmEngine.ResetGameRealm(true);

            Cache.ConfirmTowerButton.gameObject.SetActive(false);
            Cache.CancelTowerButton.gameObject.SetActive(false);

            Cache.MMP_CrystalsPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts a defense run. It switches from the choosing panel to the in-game menu, hides
        /// every attack control, opens the tower shop, then runs the engine's Init, StartEngine and
        /// ResumeEngine in that order.
        /// </summary>
        public void DefenseStartClick()
        {
            this.FlowState = FlowStateEnum.InRealmDefMode;
            Cache.EffectsAudioSource.Play();

            Cache.ChoseRealmPanel.SetActive(false);
            Cache.RealmInGameMenu.SetActive(true);
            Cache.RGM_MyRealmDescr.SetActive(false);
            Cache.RGM_ExitButton.gameObject.SetActive(false);
            Cache.AttackQueue.gameObject.SetActive(false);
            Cache.SpecialMonsterActionsList.gameObject.SetActive(false);

            Cache.Attack_NextRealm.gameObject.SetActive(false);
            Cache.Attack_Start.gameObject.SetActive(false);
            Cache.Attack_GoBack.gameObject.SetActive(false);
            Cache.Attack_RealmDescription.transform.parent.gameObject.SetActive(false);

            this.RefreshTowerShop();
            this.ShowTowerShop();

            Cache.PauseButton.SetActive(true);

            Cache.GameRealmEngine.Init();
            Cache.GameRealmEngine.StartEngine();
            Cache.GameRealmEngine.ResumeEngine();

            Analytics.CustomEvent("DefenseStart");
        }

        /// <summary>
        /// Same payment rule as MMP_DefendRealmClicked, but the challenge panels are already shown,
        /// so only the next realm is loaded.
        /// </summary>
        public void DefenseNextRealmClick()
        {
            bool costHadEnough = Player.Current.Pay(Player.Current.CostOfNextDefenseChal);
            if (costHadEnough)
            {
                Cache.EffectsAudioSource.Play();
                StartCoroutine(LoadNewRealmCoroutine());
            }
            else
            {
                UpdateChallengeButtons();
            }
        }

        /// <summary>
        /// Loads the next defense challenge across several frames. The first yield lets the loading
        /// panel appear before LoadNextRealmDefCha does the heavy work; the second lets the updated
        /// labels render before the panel is hidden. The challenge counters advance and are saved
        /// here. FlowState becomes ChosingDefCha only at the end, which is the state
        /// ShowTutorialIfNeeded checks.
        /// </summary>
        public IEnumerator LoadNewRealmCoroutine()
        {
            StartMovingLoadingBarFull2();
            Cache.LoadingPanel.SetActive(true);

            yield return null;

            Player.Current.LoadNextRealmDefCha();
            // ShowDefParams checks FlowState. On the first load from the main menu the state is
            // still Loading, so the labels are filled later by Update.
            ShowDefParams();

            Player.Current.NextDefenseChalIndex++;
            Player.Current.NextDefenseChalResId++;
            if (Player.Current.NextDefenseChalResId == 4)
            {
                Player.Current.NextDefenseChalResId = 1;
            }
            Player.Current.SaveCurrentPlayer(false);

            UpdateChallengeButtons();

            yield return null;

            Cache.LoadingPanel.SetActive(false);
            StopMovingLoadingBarFull2();

            this.FlowState = FlowStateEnum.ChosingDefCha;

            ShowTutorialIfNeeded();

            yield return null;
        }

        #endregion

        #region Inventory methods

        /// <summary>
        /// Rebuilds the inventory grid every time the panel opens, so it reflects the current
        /// inventory.
        /// </summary>
        public void MMP_InventoryButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            this.RefreshInventory();
            Cache.InventoryPanel.SetActive(true);
            Cache.MainMenuPanel.SetActive(false);
        }

        /// <summary>
        /// Clearing the selection hides the detail texts and lets RefreshInventory pick the first
        /// item again the next time the panel opens.
        /// </summary>
        public void INV_CloseButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            Instance.SelectedInventoryItem = null;
            Cache.MainMenuPanel.SetActive(true);
            Cache.InventoryPanel.SetActive(false);
        }

        /// <summary>
        /// Selecting an item fills the name, the rich-text description and the optional action
        /// button from the item's details. Null hides all three. Assigning the value already
        /// selected does nothing.
        /// </summary>
        public InventoryItem SelectedInventoryItem
        {
            get
            {
                return this.selectedInventoryItem;
            }
            set
            {
                if (this.selectedInventoryItem != value)
                {
                    this.selectedInventoryItem = value;

                    if (this.selectedInventoryItem != null)
                    {
                        Cache.INV_ItemName.gameObject.SetActive(true);
                        Cache.INV_ItemDescription.gameObject.SetActive(true);

                        InventoryItemDetails details = this.selectedInventoryItem.GetInventoryItemDetails();
                        Cache.INV_ItemName.text = details.ShortDescription;
                        Cache.INV_ItemDescription.text = details.LongDescriptionRtf;

                        if (details.ShowAction)
                        {
                            Cache.INV_ItemActionButton.gameObject.SetActive(true);

                            Text ItemActionText = Cache.INV_ItemActionButton.GetComponentInChildren<Text>();
                            ItemActionText.text = details.ActionName;

                            // Old listeners are removed first, so the button runs only the newly
                            // selected item's action and not the actions of items selected before.
                            Cache.INV_ItemActionButton.onClick.RemoveAllListeners();

                            // A shown but disabled action keeps its label, drawn in the disabled
                            // color, and gets no listener.
                            if (details.EnableAction)
                            {
                                ItemActionText.color = ENABLED_ACTION_COLOR;
                                Cache.INV_ItemActionButton.interactable = true;
                                Cache.INV_ItemActionButton.onClick.AddListener(details.Action);
                            }
                            else
                            {
                                ItemActionText.color = DISABLED_ACTION_COLOR;
                                Cache.INV_ItemActionButton.interactable = false;
                            }
                        }
                        else
                        {
                            Cache.INV_ItemActionButton.gameObject.SetActive(false);
                        }

                    }
                    else
                    {
                        Cache.INV_ItemName.gameObject.SetActive(false);
                        Cache.INV_ItemDescription.gameObject.SetActive(false);
                        Cache.INV_ItemActionButton.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the inventory grid. It sizes the scrolling panel and the grid cells from the
        /// screen width, destroys the old cards, and creates one card per item.
        /// </summary>
        public void RefreshInventory()
        {
            InventoryItem[] inventoryList = Player.Current.InventoryList;

            // The row count rounds up: 12 items at 5 per row give 3 rows.
            int numberOfRows = Mathf.CeilToInt(((float)inventoryList.Length) / this.INV_ITEMS_PER_ROW);

            // Cells are sized to fit a panel 640 reference pixels wide. At a scale of 1, (640 - 6
            // * 10) / 5 gives 116 per cell, because five cells need six margins.
            float invBigPanelWidth = 640 * UnityEngine.Screen.width / ResCache.referenceWidth;
            float itemDimension = ((invBigPanelWidth - ((this.INV_ITEMS_PER_ROW + 1) * this.INV_MARGIN)) / this.INV_ITEMS_PER_ROW);
            // The height is the rows of cells plus their margins, for example 3 * 116 + 4 * 10 =
            // 388. It is never less than the screen height minus 40 scaled pixels.
            Cache.INV_BigPanel.sizeDelta = new Vector2(
                0, 
                // max will ensure scrolling will work 
                Mathf.Max(itemDimension * numberOfRows + this.INV_MARGIN * (numberOfRows + 1),
                    UnityEngine.Screen.height - 40 * UnityEngine.Screen.width / ResCache.referenceWidth));

            GridLayoutGroup gridLayoutGroup = Cache.INV_BigPanel.GetComponent<GridLayoutGroup>();
            gridLayoutGroup.cellSize = new Vector2(itemDimension, itemDimension);
            gridLayoutGroup.spacing = new Vector2(
                10 * UnityEngine.Screen.width / ResCache.referenceWidth, 
                10 * UnityEngine.Screen.width / ResCache.referenceWidth);

            GameObjectUtils.CleanChildren(Cache.INV_BigPanel.gameObject);

            for (int i = 0; i < inventoryList.Length; i++)
            {
                RectTransform transform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.InventoryItemUI);
                transform.SetParent(Cache.INV_BigPanel.transform);
                GameObjectUtils.ResizeGO(transform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

                Image itemImage = transform.GetChild(0).GetComponent<Image>();
                // Item types without an icon keep the prefab's image. Icons are scaled by
                // IconDisplayRelSize, so a value of 1.2 draws the image 20% larger.
                if (inventoryList[i].InventoryItemType.IconSprite != null)
                {
                    itemImage.sprite = inventoryList[i].InventoryItemType.IconSprite;
                    // To show individual stuff (that has no quantity) a little bigger
                    RectTransform imageRect = (RectTransform)itemImage.transform;
                    imageRect.sizeDelta = imageRect.sizeDelta * inventoryList[i].InventoryItemType.IconDisplayRelSize;
                }

                Text itemText = transform.GetChild(1).GetComponent<Text>();
                itemText.text = inventoryList[i].QuantityFormatted;

                // The button component holds its item, and its OnClick handler is bound here
                // rather than in the prefab.
                SelectInventoryItemButton item = transform.gameObject.AddComponent<SelectInventoryItemButton>();
                item.InventoryItem = inventoryList[i];
                item.GetComponent<Button>().onClick.AddListener(item.OnClick);

                // The first item is auto-selected only when nothing is selected yet, so a
                // selection that survives a rebuild is kept.
                if (i == 0 && this.SelectedInventoryItem == null)
                {
                    this.SelectedInventoryItem = inventoryList[i];
                }
            }
        }

        #endregion

        #region Maintenance and Monsters shared

        /// <summary>
        /// Blocking dialog used for forced upgrades and maintenance messages. Its only button quits
        /// the application. Child 0 and child 1 of the prefab each hold the Text for the title and
        /// the message, respectively, as their own first child.
        /// </summary>
        public static void ShowMaintenanceDialog(string title, string message)
        {
            ShowBlackPanel(1f, true);

            RectTransform rectT = UnityEngine.Object.Instantiate<RectTransform>(ResCache.MaintenanceDialog);
            GameObject maintenanceDialog = rectT.gameObject;
            GameObjectUtils.ResizeGO(maintenanceDialog, UnityEngine.Screen.width / ResCache.referenceWidth);

            if (Cache.Instance != null) // main scene
            {
                maintenanceDialog.transform.parent = Cache.UICanvas.transform;
            }
            else // intro scene
            {
                maintenanceDialog.transform.parent = GameObject.FindObjectOfType<Canvas>().transform;
            }

            maintenanceDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

            maintenanceDialog.GetComponentInChildren<Button>().onClick.AddListener(QuitApplication);

            maintenanceDialog.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = title;
            maintenanceDialog.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = message;
        }

        /// <summary>
        /// Wrapped in a method so it can be added as a button listener.
        /// </summary>
        private static void QuitApplication()
        {
            UnityEngine.Application.Quit();
        }

        #endregion

        #region Monsters

        /// <summary>
        /// Rebuilds the attack shop strip from the calibration's available monsters. Each monster
        /// appears twice, as a normal card and a special card, both sized as full groups of
        /// MonstersInAGroup. The strip is scrolled back to x = 0 and widened to fit all the cards,
        /// but never made narrower than the screen.
        /// </summary>
        public void RefreshMonsterShop()
        {
            GameObjectUtils.CleanChildren(Cache.MonsterShopPanel);

            Vector2 pos = Cache.MonsterShopPanel.transform.GetComponent<RectTransform>().position;
            Cache.MonsterShopPanel.transform.GetComponent<RectTransform>().position = new Vector2(0, pos.y);

            List<Wave> monsters = Player.Current.CurrentRealmAttCha.PlayerRealmAttackCalib.PlayerAvailMonsters;

            for (int i = 0; i < monsters.Count; i++)
            {
                // Clones are modified, not the entries of the calibration's list.
                Wave fullWave = monsters[i].GetClone();
                fullWave.Number = fullWave.MonsterType.MonstersInAGroup;
                fullWave.IsSpecial = false;
                AddMonsterShopItem(fullWave);

                Wave fullSpecialWave = monsters[i].GetClone();
                fullSpecialWave.IsSpecial = true;
                fullSpecialWave.Number = fullSpecialWave.MonsterType.MonstersInAGroup;
                AddMonsterShopItem(fullSpecialWave);
            }

            // Two cards per monster.
            int numberOfMonsters = monsters.Count * 2;

            // Strip width uses the scale s = Screen.width / referenceWidth. At s = 1, 8 cards need
            // 98.87 * 8 + 5 * 9 ≈ 836 pixels, counting a gap before, between and after the cards.
            // On a wider screen, the screen width is used instead.
            float stripWidth = Mathf.Max(
                UnityEngine.Screen.width, 
                (MONSTER_SHOP_ITEM_WIDTH * numberOfMonsters * UnityEngine.Screen.width / ResCache.referenceWidth)
                    + (MONSTER_SHOP_ITEM_SPACING * (numberOfMonsters + 1) * UnityEngine.Screen.width / ResCache.referenceWidth));

            // The strip height is fixed at 400 reference pixels.
            Cache.MonsterShopPanel.GetComponent<RectTransform>().sizeDelta
                = new Vector2(stripWidth, (400 * UnityEngine.Screen.width / ResCache.referenceWidth));
        }

        /// <summary>
        /// Builds one shop card: sprite, UI level, mana cost with digit grouping (1500 shows as
        /// 1,500 in English formatting) and the special icon. Children are found by name, so the
        /// prefab must keep LevelText, ManaCostText and SpecialMonsterIcon.
        /// </summary>
        private static void AddMonsterShopItem(Wave wave)
        {
            RectTransform monsterShopItemTransform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.MonsterShopItemUI);
            monsterShopItemTransform.SetParent(Cache.MonsterShopPanel.transform);
            GameObjectUtils.ResizeGO(monsterShopItemTransform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

            Image image = monsterShopItemTransform.gameObject.GetComponent<Image>();
            image.sprite = wave.MonsterType.SpriteNoFrame;

            Text levelText = GameObjectUtils.GetChildByName(monsterShopItemTransform.gameObject, "LevelText").GetComponent<Text>();
            levelText.text = wave.UILevel.ToString();

            Text manaCostText = GameObjectUtils.GetChildByName(monsterShopItemTransform.gameObject, "ManaCostText").GetComponent<Text>();
            manaCostText.text = String.Format("{0:#,##0}", wave.ManaCostRounded);

            Image specialMonsterIcon = GameObjectUtils.GetChildByName(monsterShopItemTransform.gameObject, "SpecialMonsterIcon").GetComponent<Image>();
            specialMonsterIcon.gameObject.SetActive(wave.IsSpecial);

            MonsterShopItemButton monsterShopItemButton = monsterShopItemTransform.gameObject.AddComponent<MonsterShopItemButton>();
            monsterShopItemButton.MonsterWave = wave;
            monsterShopItemTransform.gameObject.GetComponent<Button>().onClick.AddListener(monsterShopItemButton.OnClick);
        }

        /// <summary>
        /// Enables each shop card the player can afford with the current mana, dims the others, and
        /// stores the number of affordable cards on the challenge. With 300 mana and cards costing
        /// 120, 240 and 360, the first two are enabled and the count is 2. Children without a
        /// MonsterShopItemButton are skipped.
        /// </summary>
        public void RefreshAttackButtonsAvailability()
        {
            int activeOptions = 0;
            for (int i = 0; i < Cache.MonsterShopPanel.transform.childCount; i++)
            {
                MonsterShopItemButton monsterShopItemButton = Cache.MonsterShopPanel.transform.GetChild(i).GetComponent<MonsterShopItemButton>();
                if (monsterShopItemButton != null)
                {
                    bool enoughMana = monsterShopItemButton.MonsterWave.ManaCostRounded <= Player.Current.CurrentRealmAttCha.Mana;

                    monsterShopItemButton.gameObject.GetComponent<Button>().interactable = enoughMana;

                    if (enoughMana)
                    {
                        activeOptions++;

                        // The tint goes on children 1 and 3 of the card, so the card layout must
                        // keep those positions.
                        monsterShopItemButton.gameObject.transform.GetChild(1).GetComponent<Image>().color = BUTTON_ENABLED_COLOR;
                        monsterShopItemButton.gameObject.transform.GetChild(3).GetComponent<Image>().color = BUTTON_ENABLED_COLOR;
                    }
                    else
                    {
                        monsterShopItemButton.gameObject.transform.GetChild(1).GetComponent<Image>().color = BUTTON_DISABLED_COLOR;
                        monsterShopItemButton.gameObject.transform.GetChild(3).GetComponent<Image>().color = BUTTON_DISABLED_COLOR;
                    }
                }
            }

            Player.Current.CurrentRealmAttCha.ActiveAttackOptions = activeOptions;
        }

        /// <summary>
        /// Places the shop one card height plus two spacings, (120 + 10) scaled, below its anchor.
        /// It then animates the shop up to 0 over 0.25 s with an overshooting ease.
        /// </summary>
        public void ShowMonsterShop()
        {
            Cache.MonsterShop.SetActive(true);
            RectTransform rect = (RectTransform)Cache.MonsterShop.transform;
            rect.anchoredPosition = new Vector2(0, -(MONSTER_SHOP_ITEM_HEIGHT + 2 * MONSTER_SHOP_ITEM_SPACING)
                * UnityEngine.Screen.width / ResCache.referenceWidth);
            Vector2 endPos = new Vector2(0, 0);
            LeanTween.move(rect, endPos, 0.25f).setEase(LeanTweenType.easeOutBack);
        }

        /// <summary>
        /// Animates toward the same off-screen offset that ShowMonsterShop starts from, then
        /// deactivates the shop object.
        /// </summary>
        public void HideMonsterShop()
        {
            RectTransform rect = (RectTransform)Cache.MonsterShop.transform;

            Vector2 endPos = new Vector2(0, -(MONSTER_SHOP_ITEM_HEIGHT + 2 * MONSTER_SHOP_ITEM_SPACING)
                * UnityEngine.Screen.width / ResCache.referenceWidth);
            LeanTween.move(rect, endPos, 0.25f).setEase(LeanTweenType.easeOutCubic);

            Cache.MonsterShop.SetActive(false);
        }

        /// <summary>
        /// Fills the Monsters panel's detail texts. Null shows a placeholder for undiscovered
        /// monsters. Assigning the value already selected does nothing.
        /// </summary>
        public Wave SelectedMonster
        {
            get
            {
                return this.selectedMonster;
            }
            set
            {
                if (this.selectedMonster != value)
                {
                    this.selectedMonster = value;

                    if (this.selectedMonster != null)
                    {
                        MonsterInfoForPlayer monsterInfo = this.selectedMonster.MonsterType.GetMonsterInfoForPlayer(Player.Current);
                        Cache.MON_Name.text = String.Format("{0} Level {1}", monsterInfo.NamePlural, monsterInfo.UILevel);

                        // Placeholder {4} is the action description, shown on the Power line. The
                        // experience line shows progress as ExpThisLevel over the total for the
                        // level, for example 30 / 80 when 50 more are needed.
                        Cache.MON_Description.text = String.Format("\nHP: {0}\nSpeed: {1}\nPower: {4}\nExp for next level: {2} / {3}",
                            monsterInfo.DefaultMaxHP, monsterInfo.DefaultSpeed, monsterInfo.ExpThisLevel,
                            monsterInfo.ExpThisLevel + monsterInfo.ExpToNextLevel, monsterInfo.ActionDescription);
                    }
                    else
                    {
                        Cache.MON_Name.text = "Unknown Monster";
                        Cache.MON_Description.text = "Explore more realms to discover new monsters.";
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the Monsters panel. It adds one card per known monster, then placeholder cards
        /// for the remaining types plus FAKE_UNKNOWN_MONSTERS extras, so the grid holds
        /// AllMonsterTypes.Length + FAKE_UNKNOWN_MONSTERS cards in all.
        /// </summary>
        public void RefreshMonsters()
        {
            List<Wave> monsters = Player.Current.GetAvailableMonstersWithLevel();

            float leftSideWidth = UnityEngine.Screen.width / 2f;
            // The card width divides half the screen, after two side paddings and one spacing, by
            // the cards per row. Example: on a 960-pixel screen at scale 1, (480 - 20 - 10) / 3
            // gives 150 wide and 150 * 636 / 524 ≈ 182.1 high.
            float monItemDimension = (leftSideWidth - 2 * MON_MENU_PADDING_LEFT_RIGHT - MON_ITEM_SPACING) / MON_NUMBER_OF_MONSTERS_PER_ROW;

            // using monster item image 'frame' ratio for item height
            float monItemHeight = monItemDimension * 636f / 524f;

            GameObjectUtils.CleanChildren(Cache.MON_BigPanel.gameObject);

            GridLayoutGroup gridLayoutGroup = Cache.MON_BigPanel.GetComponentInChildren<GridLayoutGroup>();
            // 98 by 120 is the design size of a card. The resize factor scales the prefab from it;
            // in the example, 150 / 98 ≈ 1.53.
            Vector2 monIdealItemSize = new Vector2(98f, 120f);
            gridLayoutGroup.cellSize = new Vector2(monItemDimension, monItemHeight);
            float cellResizeProportion = monItemDimension / monIdealItemSize.x;

            for (int i = 0; i < monsters.Count; i++)
            {
                this.AddMonsterItem(monsters[i], cellResizeProportion);

                // Selects the first known monster only when the panel opens with nothing selected.
                // MON_CloseButtonClicked clears the selection.
                if (i == 0 && this.SelectedMonster == null)
                {
                    this.SelectedMonster = monsters[i];
                }
            }

            for (int i = 0, n = BalanceParams.AllMonsterTypes.Length - monsters.Count + Constants.FAKE_UNKNOWN_MONSTERS; i < n; i++)
            {
                this.AddMonsterItem(null, cellResizeProportion);
            }

            // Rows are counted for all cards, known and placeholder. For example, 7 types plus 2
            // extras at 3 per row give 3 rows.
            int rows = Mathf.CeilToInt(((float)(BalanceParams.AllMonsterTypes.Length + Constants.FAKE_UNKNOWN_MONSTERS)) / MON_NUMBER_OF_MONSTERS_PER_ROW);

            Cache.MON_LeftSide.sizeDelta = new Vector2(leftSideWidth, 0);
            // Panel height is the rows of cards plus top and bottom padding plus the gaps between
            // rows: 3 * 182.1 + 20 + 20 ≈ 586 in the example.
            Cache.MON_BigPanel.sizeDelta = new Vector2(leftSideWidth, monItemHeight * rows
                + MON_ITEM_PADDING_UP_DOWN * 2F + MON_ITEM_SPACING * (rows - 1));
        }

        /// <summary>
        /// Reuses the monster shop card prefab for the Monsters panel. A known monster shows its
        /// level and sprite, with the mana cost and special icon hidden. A null monster hides every
        /// child and shows the unknown-monster sprite. The select button is added in both cases,
        /// with Monster left unset for placeholders.
        /// </summary>
        private void AddMonsterItem(Wave monster, float cellResizeProportion)
        {
            RectTransform monsterItemTransform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.MonsterShopItemUI); // same design for selection and shop
            monsterItemTransform.SetParent(Cache.MON_BigPanel.transform);
            GameObjectUtils.ResizeGO(monsterItemTransform.gameObject, cellResizeProportion);

            Text manaCostText = GameObjectUtils.GetChildByName(monsterItemTransform.gameObject, "ManaCostText").GetComponent<Text>();
            Text levelText = GameObjectUtils.GetChildByName(monsterItemTransform.gameObject, "LevelText").GetComponent<Text>();
            Image image = monsterItemTransform.gameObject.GetComponent<Image>();
            Image manaIcon = GameObjectUtils.GetChildByName(monsterItemTransform.gameObject, "ManaIcon").GetComponent<Image>();
            Image specialMonsterIcon = GameObjectUtils.GetChildByName(monsterItemTransform.gameObject, "SpecialMonsterIcon").GetComponent<Image>();
            specialMonsterIcon.gameObject.SetActive(false);

            SelectMonstersItemButton item = monsterItemTransform.gameObject.AddComponent<SelectMonstersItemButton>();
            item.GetComponent<Button>().onClick.AddListener(item.OnClick);

            if (monster != null)
            {
                levelText.text = String.Format("{0:#,##0}", monster.UILevel);
                image.sprite = monster.MonsterType.SpriteNoFrame;
                manaCostText.text = string.Empty;
                manaIcon.enabled = false;
                item.Monster = monster;
            }
            else
            {
                for (int i = 0; i < monsterItemTransform.transform.childCount; i++)
                {
                    monsterItemTransform.transform.GetChild(i).gameObject.SetActive(false);
                }

                image.sprite = ResCache.UnknownMonsterSpriteNoFrame;
            }
        }

        public void MMP_MonstersButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            this.RefreshMonsters();
            Cache.MonstersPanel.SetActive(true);
            Cache.MainMenuPanel.SetActive(false);
        }

        public void MON_CloseButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            Instance.SelectedMonster = null;
            Cache.MainMenuPanel.SetActive(true);
            Cache.MonstersPanel.SetActive(false);
        }

        #endregion

        #region My Realms methods

        /// <summary>
        /// Opens My Realms. If the player owns realms and attacks on them were never loaded or were
        /// loaded more than RefreshAttacksOnMeIntervalMins ago, they are fetched first. Otherwise
        /// the panel opens straight away with the state already held.
        /// </summary>
        public void MMP_MyRealmsButtonClicked()
        {
            Cache.EffectsAudioSource.Play();

            if (Player.Current.Realms.Count > 0)
            {
                if ((!Player.Current.LastAttacksOnMeLoadedUtc.HasValue)
                    || ((NTP.DateTimeUtc - Player.Current.LastAttacksOnMeLoadedUtc.Value).TotalMinutes > AppConfig.Instance.RefreshAttacksOnMeIntervalMins)) // only reload every RefreshAttacksOnMeIntervalMins
                {
                    Action preExecAction = () =>
                    {
                        Cache.LoadingPanel.SetActive(true);

                        Instance.StartMovingLoadingBarFull2();
                    };

                    FuncVoidObject onSuccessCallbackFuncVoidAttacks = (obj) =>
                    {
                        Instance.StopMovingLoadingBarFull2();

                        // The load time is stored before the attacks are applied, which marks this
                        // data as fresh for the next interval.
                        Player.Current.LastAttacksOnMeLoadedUtc = NTP.DateTimeUtc;

                        Player.Current.DistributeAttackOnRealms((Attack[])obj);

                        this.LoadMyRealmsNow();
                    };

                    DataAccess.QueryAttacks(Player.Current.UniqueID, AppConfig.Instance.AttacksOnMeIgnoreAfterHours, preExecAction, onSuccessCallbackFuncVoidAttacks);
                }
                else
                {
                    this.LoadMyRealmsNow();
                }
            }
            else
            {
                this.LoadMyRealmsNow();
            }
        }

        /// <summary>
        /// Builds the list and hides the loading panel, which the refresh path may have shown.
        /// </summary>
        private void LoadMyRealmsNow()
        {
            this.RefreshMyRealms();
            Cache.LoadingPanel.SetActive(false);

            Cache.MainMenuPanel.SetActive(false);
            Cache.MyRealmsPanel.SetActive(true);
        }

        public void MR_CloseButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            Cache.MainMenuPanel.SetActive(true);
            Cache.MyRealmsPanel.SetActive(false);
            ShowTutorialIfNeeded();
        }

        /// <summary>
        /// Rebuilds the My Realms list: one full-width row per realm, with collect and view buttons
        /// bound to that realm. Panel height is the scaled rows plus margins; for example, 3 realms
        /// at scale 1 give 120 * 3 + 10 * 4 = 400.
        /// </summary>
        public void RefreshMyRealms()
        {
            List<Realm> realms = Player.Current.Realms;

            int numberOfRealms = realms.Count;

            float bigPanelWidth = UnityEngine.Screen.width;
            float itemWidth = bigPanelWidth - (2 * this.MR_MARGIN);

            Cache.MR_BigPanel.sizeDelta = new Vector2(
                bigPanelWidth, 
                MR_ITEM_HEIGHT * UnityEngine.Screen.width / ResCache.referenceWidth * numberOfRealms + this.MR_MARGIN * (numberOfRealms + 1));

            GameObjectUtils.CleanChildren(Cache.MR_BigPanel.gameObject);

            for (int i = 0; i < realms.Count; i++)
            {
                Realm realm = realms[i];

                RectTransform transform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.MyRealmsItemUI);
                transform.SetParent(Cache.MR_BigPanel.transform);
                GameObjectUtils.ResizeGO(transform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);
                transform.sizeDelta = new Vector2(itemWidth, MR_ITEM_HEIGHT * UnityEngine.Screen.width / ResCache.referenceWidth);

                RefreshRealmInfo(transform.gameObject, realm);

                CollectButton collectButton = transform.GetComponentInChildren<CollectButton>();
                collectButton.Realm = realm;
                collectButton.GetComponent<Button>().onClick.AddListener(collectButton.OnClick);

                ViewRealmButton viewRealmButton = transform.GetComponentInChildren<ViewRealmButton>();
                viewRealmButton.Realm = realm;
                viewRealmButton.GetComponent<Button>().onClick.AddListener(viewRealmButton.OnClick);
            }
        }

        /// <summary>
        /// Fills one realm row from the building info, finding each child by name. It is static and
        /// public so a single row can be refreshed on its own.
        /// </summary>
        public static void RefreshRealmInfo(GameObject myRealmsItemUI, Realm realm)
        {
            BuildingInfo buildingInfo = realm.Building.GetBuildingInfo();

            Image buildingImage = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "Icon").GetComponent<Image>();
            buildingImage.sprite = buildingInfo.BuildingType.IconSprite;

            Text descriptionText = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "DescriptionText").GetComponent<Text>();
            descriptionText.text = String.Format("{0} Lvl. {1}\nProd / hour:\nPlundered:\nQuantity left:\nTo collect:", buildingInfo.BuildingType, buildingInfo.Level);

            Text productionText = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "ProductionText").GetComponent<Text>();
            productionText.text = String.Format("{0:#,##0}", buildingInfo.RewardPerHour.Quantity);

            Image productionIcon = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "ProductionIconRes").GetComponent<Image>();
            productionIcon.sprite = buildingInfo.RewardPerHour.InventoryItemType.IconSprite;

            Text plunderedText = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "PlunderedText").GetComponent<Text>();
            plunderedText.text = String.Format("{0:#,##0}", buildingInfo.PlunderedSinceLastCollect.Quantity);

            Image plunderedIcon = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "PlunderedIconRes").GetComponent<Image>();
            plunderedIcon.sprite = buildingInfo.PlunderedSinceLastCollect.InventoryItemType.IconSprite;

            Text QuantityLeftText = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "QuantityLeftText").GetComponent<Text>();
            QuantityLeftText.text = String.Format("{0:#,##0}", buildingInfo.RemainingQuantity.Quantity);

            Image QuantityLeftIcon = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "QuantityLeftIconRes").GetComponent<Image>();
            QuantityLeftIcon.sprite = buildingInfo.RemainingQuantity.InventoryItemType.IconSprite;

            Text ToCollectText = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "ToCollectText").GetComponent<Text>();
            ToCollectText.text = String.Format("{0:#,##0}", buildingInfo.ToCollectNow.Quantity);

            Image ToCollectIcon = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "ToCollectIconRes").GetComponent<Image>();
            ToCollectIcon.sprite = buildingInfo.ToCollectNow.InventoryItemType.IconSprite;

            Text protected_ = GameObjectUtils.GetChildByName(myRealmsItemUI.gameObject, "Protected").GetComponent<Text>();
            // The protected share is the complement of the plunder factor: 0.3 gives (1 - 0.3) *
            // 100, shown as 70% protected.
            protected_.text = ((1f - AppConfig.Instance.PlayerAttackMaxPercToBePlundered) * 100f).ToString() + "% protected";
        }

        #endregion

        #region Special monster action methods

        /// <summary>
        /// Groups consecutive special monsters from the same wave under one button. If the first
        /// button already belongs to the monster's wave, the monster joins that group; otherwise a
        /// new button is created at the front. Only the first button is compared, so a wave that
        /// reappears after another wave gets a new button of its own.
        /// </summary>
        public void AddSpecialMonsterActionButton(Monster monster)
        {
            bool addButton = true;
            if (Cache.SpecialMonsterActionsList.transform.childCount > 0)
            {
                Transform firstChildTransform = Cache.SpecialMonsterActionsList.transform.GetChild(0);
                SpecialMonsterActionButton firstChildAction = firstChildTransform.GetComponent<SpecialMonsterActionButton>();
                // A first button whose group is empty never takes in the new monster.
                if (firstChildAction.Monsters.Count > 0 && firstChildAction.Monsters[0].WaveId == monster.WaveId)
                {
                    addButton = false;
                }
            }

            if (addButton)
            {
                RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.SpecialMonsterActionUI);
                rectTransform.SetParent(Cache.SpecialMonsterActionsList.transform);
                rectTransform.SetAsFirstSibling();
                GameObjectUtils.ResizeGO(rectTransform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

                SpecialMonsterActionButton specialMonsterActionButton = rectTransform.GetComponent<SpecialMonsterActionButton>();

                // The click handler is bound to child 0's Button, not to the root of the button
                // object.
                rectTransform.GetChild(0).GetComponent<Button>().onClick.AddListener(specialMonsterActionButton.OnClick);

                specialMonsterActionButton.Initialise(monster);
            }
            else
            {
                Transform firstChildTransform = Cache.SpecialMonsterActionsList.transform.GetChild(0);
                SpecialMonsterActionButton firstChildAction = firstChildTransform.GetComponent<SpecialMonsterActionButton>();

                firstChildAction.AddMonsterToGroup(monster);
            }
        }

        /// <summary>
        /// Removes the monster from the first button whose group contains it. A button whose group
        /// becomes empty starts disappearing, and the search stops after the first match.
        /// </summary>
        public void RemoveSpecialMonsterActionButton(Monster monster)
        {
            for (int i = 0; i < Cache.SpecialMonsterActionsList.transform.childCount; i++)
            {
                Transform childTransform = Cache.SpecialMonsterActionsList.transform.GetChild(i);
                SpecialMonsterActionButton childAction = childTransform.GetComponent<SpecialMonsterActionButton>();

                if (childAction.Monsters.Contains(monster))
                {
                    childAction.Monsters.Remove(monster);
                    if (childAction.Monsters.Count == 0)
                    {
                        childAction.StartDisappearing();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Destroys all special action buttons. Called whenever an attack realm is set up or
        /// restarted.
        /// </summary>
        public void ResetSpecialMonsterActionsList()
        {
            GameObjectUtils.CleanChildren(Cache.SpecialMonsterActionsList);
        }

        #endregion

        #region Tower details methods

        /// <summary>
        /// Selecting a tower type refreshes its details and its upgrade list. Null shows a
        /// placeholder and empties the upgrades. Assigning the value already selected does nothing.
        /// </summary>
        public TowerType SelectedTowerType
        {
            get
            {
                return this.selectedTowerType;
            }
            set
            {
                if (this.selectedTowerType != value)
                {
                    this.selectedTowerType = value;

                    if (this.selectedTowerType != null)
                    {
                        RefreshTowerDetails();
                        RefreshUpgrades();
                    }
                    else
                    {
                        Cache.TW_Name.text = "Unknown Tower";
                        Cache.TW_Description.text = "Explore more realms to discover new tower types.";
                        GameObjectUtils.CleanChildren(Cache.TW_UpgradesPanel.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Needs selectedTowerType to be set. The player's level for this type drives both the
        /// description and the title, which reads "&lt;name&gt; Tower Lvl. 3" at level 3.
        /// </summary>
        public void RefreshTowerDetails()
        {
            int towerLevel = Player.Current.GetTowerLevel(this.selectedTowerType.Id);
            Cache.TW_Description.text = this.selectedTowerType.GetDescription(towerLevel);
            Cache.TW_Name.text = this.selectedTowerType.Name + " Tower Lvl. " + towerLevel;
        }

        #endregion

        #region Towers methods

        public void MMP_TowersButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            this.RefreshTowers();
            Cache.TowersPanel.SetActive(true);
            Cache.MainMenuPanel.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the Towers panel like RefreshMonsters. It adds one card per tower type with a
        /// level above 0, then placeholder cards for the rest plus FAKE_UNKNOWN_TOWERS. Rows are
        /// counted from the cards actually added.
        /// </summary>
        public void RefreshTowers()
        {
            float leftSideWidth = UnityEngine.Screen.width / 2f;
            float towerItemDimension = (leftSideWidth - 2 * TW_MENU_PADDING_LEFT_RIGHT - TW_ITEM_SPACING) / TW_NUMBER_OF_TOWERS_PER_ROW;

            // using tower item image 'frame' ratio for item height
            float towerItemHeight = towerItemDimension * 636f / 524f;

            GameObjectUtils.CleanChildren(Cache.TW_BigPanel.gameObject);

            GridLayoutGroup gridLayoutGroup = Cache.TW_BigPanel.GetComponentInChildren<GridLayoutGroup>();
            Vector2 towIdealItemSize = new Vector2(98f, 120f);
            gridLayoutGroup.cellSize = new Vector2(towerItemDimension, towerItemHeight);
            float cellResizeProportion = towerItemDimension / towIdealItemSize.x;

            int towerItemsAdded = 0;

            for (int i = 0; i < BalanceParams.AllTowerTypes.Length; i++)
            {
                TowerType towerType = BalanceParams.AllTowerTypes[i];
                int level = Player.Current.GetTowerLevel(towerType.Id);

                if (level > 0)
                {
                    towerItemsAdded++;
                    this.AddTowerItem(towerType, level, cellResizeProportion);

                    // Auto-selection applies only to the first entry of AllTowerTypes, and only
                    // when the player has that type and nothing is selected yet.
                    if (i == 0 && this.SelectedTowerType == null)
                    {
                        this.SelectedTowerType = towerType;
                    }
                }
            }

            // Adds enough placeholders for the total to reach AllTowerTypes.Length +
            // FAKE_UNKNOWN_TOWERS. towerItemsAdded counts them as well, so the row count covers
            // them.
            for (int i = 0, n = BalanceParams.AllTowerTypes.Length - towerItemsAdded + Constants.FAKE_UNKNOWN_TOWERS; i < n; i++)
            {
                towerItemsAdded++;
                this.AddTowerItem(null, 0, cellResizeProportion);
            }

            int rows = Mathf.CeilToInt(((float)towerItemsAdded) / TW_NUMBER_OF_TOWERS_PER_ROW);

            Cache.TW_LeftSide.sizeDelta = new Vector2(leftSideWidth, 0);
            Cache.TW_BigPanel.sizeDelta = new Vector2(leftSideWidth, towerItemHeight * rows
                + TW_ITEM_PADDING_UP_DOWN * 2F + TW_ITEM_SPACING * (rows - 1));
        }

        /// <summary>
        /// Tower version of AddMonsterItem. The cost shown is the type's cost minus the player's
        /// discount, so 100 with a discount of 15 shows 85. A null type hides every child and shows
        /// the unknown-tower sprite.
        /// </summary>
        private void AddTowerItem(TowerType towerType, int towerLevel, float cellResizeProportion)
        {
            RectTransform towerItemTransform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.TowerShopItemUI); // same design for selection and shop
            towerItemTransform.SetParent(Cache.TW_BigPanel.transform);
            GameObjectUtils.ResizeGO(towerItemTransform.gameObject, cellResizeProportion);

            Text costText = GameObjectUtils.GetChildByName(towerItemTransform.gameObject, "Cost").GetComponent<Text>();
            Text levelText = GameObjectUtils.GetChildByName(towerItemTransform.gameObject, "Level").GetComponent<Text>();
            Image image = towerItemTransform.gameObject.GetComponent<Image>();

            SelectTowerItemButton selectTowerItemButton = towerItemTransform.gameObject.AddComponent<SelectTowerItemButton>();
            selectTowerItemButton.GetComponent<Button>().onClick.AddListener(selectTowerItemButton.OnClick);

            if (towerType != null)
            {
                levelText.text = String.Format("{0:#,##0}", towerLevel);
                costText.text = String.Format("{0:#,##0}", towerType.Cost - Player.Current.GetTowerDiscount(towerType.Id));
                image.sprite = towerType.SpriteNoFrame;
                selectTowerItemButton.TowerType = towerType;
            }
            else
            {
                for (int i = 0; i < towerItemTransform.transform.childCount; i++)
                {
                    towerItemTransform.transform.GetChild(i).gameObject.SetActive(false);
                }

                image.sprite = ResCache.UnknownTowerSpriteNoFrame;
            }
        }

        public void TW_CloseButtonClicked()
        {
            Cache.EffectsAudioSource.Play();
            Instance.SelectedTowerType = null;
            Cache.MainMenuPanel.SetActive(true);
            Cache.TowersPanel.SetActive(false);
        }

        #region Upgrades

        /// <summary>
        /// Lists the upgrades for the selected tower type, or for id -1 when none is selected. Each
        /// row shows the description and, if the upgrade is available, a buy button that is enabled
        /// only when the player can pay. A cost with one item uses the middle slot; otherwise the
        /// first two items fill the upper and lower slots.
        /// </summary>
        public void RefreshUpgrades()
        {
            float bigPanelWidth = UnityEngine.Screen.width / 2f;
            float itemWidth = bigPanelWidth - (2 * this.UP_MARGIN);

            GameObjectUtils.CleanChildren(Cache.TW_UpgradesPanel.gameObject);

            Cache.TW_UpgradesPanel.gameObject.SetActive(true);

            int selectedTowerTypeId = -1;
            if (this.SelectedTowerType != null)
            {
                selectedTowerTypeId = this.SelectedTowerType.Id;
            }

            int numberOfUpgrades = 0;

            for (int i = 0; i < Upgrade.AllUpgrades.Length; i++)
            {
                Upgrade upgrade = Upgrade.AllUpgrades[i];

                if (upgrade.TowerTypeId == selectedTowerTypeId)
                {
                    numberOfUpgrades++;

                    RectTransform transform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.UpgradeItemUI);
                    transform.SetParent(Cache.TW_UpgradesPanel.transform);
                    GameObjectUtils.ResizeGO(transform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);
                    transform.sizeDelta = new Vector2(itemWidth, UP_ITEM_HEIGHT * UnityEngine.Screen.width / ResCache.referenceWidth);

                    Text descriptionText = transform.GetChild(0).GetComponent<Text>();
                    descriptionText.text = upgrade.Description;

                    Button buyButton = transform.GetComponentInChildren<Button>();
                    if (upgrade.Available)
                    {
                        buyButton.interactable = Player.Current.CanPay(upgrade.Cost);

                        BuyUpgradeButton item = transform.gameObject.AddComponent<BuyUpgradeButton>();
                        item.Upgrade = upgrade;

                        Text costUpText = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostUpText").GetComponent<Text>();
                        Image costUpIcon = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostUpResIcon").GetComponent<Image>();
                        Text costDownText = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostDownText").GetComponent<Text>();
                        Image costDownIcon = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostDownResIcon").GetComponent<Image>();
                        Text costMidText = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostMidText").GetComponent<Text>();
                        Image costMidIcon = GameObjectUtils.GetChildByName(buyButton.gameObject, "CostMidResIcon").GetComponent<Image>();

                        if (upgrade.Cost.Length == 1)
                        {
                            costUpText.gameObject.SetActive(false);
                            costUpIcon.gameObject.SetActive(false);
                            costDownText.gameObject.SetActive(false);
                            costDownIcon.gameObject.SetActive(false);

                            costMidText.text = String.Format("{0:#,##0}", Mathf.Round(upgrade.Cost[0].Quantity));
                            costMidIcon.sprite = upgrade.Cost[0].InventoryItemType.IconSprite;
                        }
                        else
                        {
                            costMidText.gameObject.SetActive(false);
                            costMidIcon.gameObject.SetActive(false);

                            costUpText.text = String.Format("{0:#,##0}", Mathf.Round(upgrade.Cost[0].Quantity));
                            costUpIcon.sprite = upgrade.Cost[0].InventoryItemType.IconSprite;

                            costDownText.text = String.Format("{0:#,##0}", Mathf.Round(upgrade.Cost[1].Quantity));
                            costDownIcon.sprite = upgrade.Cost[1].InventoryItemType.IconSprite;
                        }

                        buyButton.onClick.AddListener(item.OnClick);
                    }
                    else
                    {
                        buyButton.gameObject.SetActive(false);
                    }

                    // Recomputed for each matching upgrade, so after the loop the panel fits all
                    // rows. For example, 3 upgrades at scale 1 give 80 * 3 + 10 * 4 = 280.
                    Cache.TW_UpgradesPanel.sizeDelta = new Vector2(
                        Cache.TW_UpgradesPanel.sizeDelta.x,
                        (UP_ITEM_HEIGHT * UnityEngine.Screen.width / ResCache.referenceWidth * numberOfUpgrades) + (this.UP_MARGIN * (1 + numberOfUpgrades)));
                }
            }
        }

        #endregion

        #endregion

        #region Game main flow methods

        /// <summary>
        /// Rebuilds the tower shop strip used during defense, with one card per owned tower type at
        /// its discounted cost. Clicking a card calls CreateTowerOptionClicked with that option.
        /// </summary>
        public void RefreshTowerShop()
        {
            GameObjectUtils.CleanChildren(Cache.ShopMenuPanel.gameObject);

            TowerOption[] towerOptions = GetTowerOptions();

            for (int i = 0; i < towerOptions.Length; i++)
            {
                RectTransform towerShopItemTransform = UnityEngine.Object.Instantiate<RectTransform>(ResCache.TowerShopItemUI);
                towerShopItemTransform.SetParent(Cache.ShopMenuPanel.transform);

                LayoutElement layoutElement = towerShopItemTransform.GetComponent<LayoutElement>();
                layoutElement.minHeight = TOWER_SHOP_ITEM_HEIGHT;
                layoutElement.preferredHeight = TOWER_SHOP_ITEM_HEIGHT;
                layoutElement.minWidth = TOWER_SHOP_ITEM_WIDTH;
                layoutElement.preferredWidth = TOWER_SHOP_ITEM_WIDTH;

                GameObjectUtils.ResizeGO(towerShopItemTransform.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

                Text costText = GameObjectUtils.GetChildByName(towerShopItemTransform.gameObject, "Cost").GetComponent<Text>();
                costText.text = String.Format("{0:#,##0}", towerOptions[i].Cost);

                Text levelText = GameObjectUtils.GetChildByName(towerShopItemTransform.gameObject, "Level").GetComponent<Text>();
                levelText.text = String.Format("{0:#,##0}", towerOptions[i].Level);

                Image image = towerShopItemTransform.gameObject.GetComponent<Image>();
                image.sprite = towerOptions[i].TowerType.SpriteNoFrame;

                TowerShopItemButton item = towerShopItemTransform.gameObject.AddComponent<TowerShopItemButton>();
                item.Cost = towerOptions[i].Cost;
                // Copied into a local declared inside the loop so each listener captures its own
                // option. A lambda reading towerOptions[i] would read the shared loop variable
                // when clicked, after the loop has finished.
                TowerOption to = towerOptions[i];
                towerShopItemTransform.gameObject.GetComponent<Button>().onClick.AddListener(() => { CreateTowerOptionClicked(to); });
            }

            // The strip is scrolled back to x = 0, so a rebuilt shop starts at its first card.
            Vector3 pos = Cache.ShopMenuPanel.transform.position;
            Cache.ShopMenuPanel.transform.position = new Vector3(0, pos.y, pos.z);

            // n cards need n - 1 gaps plus padding on both sides. For example, 4 cards at scale 1
            // need 4 * 98.87 + 3 * 5 + 2 * 5 ≈ 420; a smaller result is widened to the screen
            // width.
            float stripWidth = Mathf.Max(
                UnityEngine.Screen.width,
                (TOWER_SHOP_ITEM_WIDTH * towerOptions.Length * UnityEngine.Screen.width / ResCache.referenceWidth)
                    + (TOWER_SHOP_ITEM_SPACING * (towerOptions.Length - 1) * UnityEngine.Screen.width / ResCache.referenceWidth)
                    + (TOWER_SHOP_MENU_PADDING_LEFT_RIGHT * 2F * UnityEngine.Screen.width / ResCache.referenceWidth));


            // The container is one card high plus top and bottom padding, (120 + 10) scaled.
            Cache.TowerShop.GetComponent<RectTransform>().sizeDelta
                = new Vector2(0, (TOWER_SHOP_ITEM_HEIGHT + (2F * TOWER_SHOP_ITEM_PADDING_UP_DOWN)) * UnityEngine.Screen.width / ResCache.referenceWidth);
            Cache.ShopMenuPanel.GetComponent<RectTransform>().sizeDelta
                = new Vector2(stripWidth, TOWER_SHOP_ITEM_HEIGHT * UnityEngine.Screen.width / ResCache.referenceWidth);
        }

        /// <summary>
        /// Returns the tower types the player owns (level above 0) in AllTowerTypes order, each
        /// with its discounted cost, its level and Available = 1. A full-size array is filled first
        /// and then copied into one of the exact count. If nothing is owned, an empty array is
        /// returned.
        /// </summary>
        public static TowerOption[] GetTowerOptions()
        {
            TowerOption[] maxTowerOptions = new TowerOption[BalanceParams.AllTowerTypes.Length];

            int optionsAdded = 0;

            for (int i = 0; i < BalanceParams.AllTowerTypes.Length; i++)
            {
                TowerType towerType = BalanceParams.AllTowerTypes[i];
                int level = Player.Current.GetTowerLevel(towerType.Id);

                if (level > 0)
                {
                    maxTowerOptions[optionsAdded] = new TowerOption { Cost = (towerType.Cost - Player.Current.GetTowerDiscount(towerType.Id)), Available = 1, Level = level, TowerType = towerType };
                    optionsAdded++;
                }
            }

            TowerOption[] towerOptions = new TowerOption[optionsAdded];

            for (int i = 0; i < optionsAdded; i++)
            {
                towerOptions[i] = maxTowerOptions[i];
            }

            return towerOptions;
        }

        /// <summary>
        /// Only checks that the current gold covers the cost. The gold is deducted in ConfirmTower
        /// when a new tower is first confirmed. The new tower becomes the selection, and the
        /// confirm and cancel buttons are aligned with it.
        /// </summary>
        private void CreateTowerOptionClicked(TowerOption towerOption)
        {
            if (Player.Current.CurrentRealmDefCha.Gold >= towerOption.Cost)
            {
                Cache.EffectsAudioSource.Play();
                SelectedTowerBase = Tower.CreateTowerInGameRealm(towerOption);

                Cache.ConfirmTowerButton.gameObject.SetActive(true);
                Cache.CancelTowerButton.gameObject.SetActive(true);

                GameObjectsDragDrop.CheckSelectedTowerBasePlacement();

                GameObjectsDragDrop.AlignConfirmAndCancelWithSelectedTower();
            }
        }

        /// <summary>
        /// Starts the shop one container height below its anchor and animates it up to 0 over 0.25
        /// s.
        /// </summary>
        public void ShowTowerShop()
        {
            Cache.TowerShop.SetActive(true);
            RectTransform rect = (RectTransform)Cache.TowerShop.transform;
            rect.anchoredPosition = new Vector2(0, -(TOWER_SHOP_ITEM_HEIGHT + (2F * TOWER_SHOP_ITEM_PADDING_UP_DOWN))
                        * UnityEngine.Screen.width / ResCache.referenceWidth);
            Vector2 endPos = new Vector2(0, 0);
            LeanTween.move(rect, endPos, 0.25f).setEase(LeanTweenType.easeOutBack);
        }

        public void HideTowerShop()
        {
            RectTransform rect = (RectTransform)Cache.TowerShop.transform;

            Vector2 endPos = new Vector2(0, -(TOWER_SHOP_ITEM_HEIGHT + (2F * TOWER_SHOP_ITEM_PADDING_UP_DOWN))
                        * UnityEngine.Screen.width / ResCache.referenceWidth);
            LeanTween.move(rect, endPos, 0.25f).setEase(LeanTweenType.easeOutCubic);

            Cache.TowerShop.SetActive(false);
        }


        /// <summary>
        /// Shows at most one tutorial per call: the first one not yet seen for the current flow
        /// state, in a fixed order. In the main menu the order is Welcome, Explore, then Monsters
        /// and Attack from level 2, Towers when an upgrade is possible, Realms once a realm is
        /// owned, and Inventory when non-crystal items exist. Closing a tutorial calls this again
        /// after a short delay, so pending tutorials appear one after another.
        /// </summary>
        public void ShowTutorialIfNeeded()
        {
            bool tutorialDisplayed = false;

            if (Instance.FlowState == FlowStateEnum.InMainMenu)
            {
                tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Welcome, "Welcome",
                    "Welcome to the GarvaNo world.\n\n" +
                "This huge mysterious world of floating islands has attracted many explorers during the milennia.\n\n" +
                "Explore this world yourself, win precious crystals and discover the secrets of its realms.");
                if (tutorialDisplayed)
                {
                    return;
                }

                tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Explore, "Explore",
                    "Click on <color=navy>Explore Realm</color> to explore a new realm.");
                if (tutorialDisplayed)
                {
                    return;
                }

                if (Player.Current.Level >= 2)
                {
                    tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Monsters, "Monsters",
                        "Click on <color=navy>Monsters</color> to see more information about the monsters you can command.");
                    if (tutorialDisplayed)
                    {
                        return;
                    }
                }

                if (Player.Current.Level >= 2)
                {
                    tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Attack, "Attack",
                        "Click on <color=navy>Attack Realm</color> to command monsters to attack another realm.\n\n" +
                        "Spot weaknesses in the defense of others and plunder their resources.");
                    if (tutorialDisplayed)
                    {
                        return;
                    }
                }

                // The TutorialDisplayed check comes first, so CanDoAnyUpgrade is not evaluated
                // once this tutorial has been shown.
                if (!Player.Current.TutorialDisplayed(TutorialEnum.Towers) && Player.Current.CanDoAnyUpgrade)
                {
                    tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Towers, "Towers",
                        "An upgrade is available for your towers.\n\n" +
                        "Click on <color=navy>Towers</color> to see more information.");
                    if (tutorialDisplayed)
                    {
                        return;
                    }
                }

                if (!Player.Current.TutorialDisplayed(TutorialEnum.Realms) && Player.Current.Realms.Count > 0)
                {
                    tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Realms, "Realms",
                        "You just conquered a realm.\n\n" +
                        "This realm is producing resources over time so be sure to return later to <color=navy>Realms</color> menu to collect them.\n\n" +
                        "Be aware that others are able to attack your realm. If they manage to beat your defenses they can steal some of your resources.");
                    if (tutorialDisplayed)
                    {
                        return;
                    }
                }

                if (!Player.Current.TutorialDisplayed(TutorialEnum.Inventory) && Player.Current.InventoryHasAnythingExceptCrystals)
                {
                    tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.Inventory, "Inventory",
                        "You can click on <color=navy>Inventory</color> to see your items.\n\n" +
                        "During the game you might find items that can be used to unlock new towers, new monsters and special realms.");
                    if (tutorialDisplayed)
                    {
                        return;
                    }
                }
            }
            else if (Instance.FlowState == FlowStateEnum.ChosingDefCha || Instance.FlowState == FlowStateEnum.InRealmDefMode)
            {
                tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.DefendDetails, "Defend",
                    "Defend the realm against the wild monsters that will come through the portal.\n\n" +
                    "Use the gold to buy towers and position them in strategic locations.\n\n" +
                    "Towers can be moved later but they take time to activate.");
                if (tutorialDisplayed)
                {
                    return;
                }

                tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.DefendDetails2, "Defend",
                    "Two tower types are available now.\n\n" +
                    "The Machine Gun tower has good damage against all kinds of monsters.\n\n" +
                    "The Red Crystal tower increases the damage of all towers in its range.");
                if (tutorialDisplayed)
                {
                    return;
                }
            }
            else if (Instance.FlowState == FlowStateEnum.ChosingAttCha || Instance.FlowState == FlowStateEnum.InRealmAttMode)
            {
                tutorialDisplayed = this.ShowSpecificTutorialIfNeeded(TutorialEnum.AttackDetails, "Attack",
                    "Summon monsters with mana to pass through the defenses and get the crystals.\n\n" +
                    "Special monsters have a red aura and can be summoned from time to time.\n\n " +
                    "After a special monster is summoned you can use its ability by pressing the button that appears at the top.");
                if (tutorialDisplayed)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Marks the tutorial as displayed and saves the player before returning, so the tutorial
        /// shows only once even if the app closes while it is open. ShowHideMainButtons runs before
        /// the window opens, so the menu buttons match the player's current state.
        /// </summary>
        private bool ShowSpecificTutorialIfNeeded(TutorialEnum tutorial, string title, string tutorialString)
        {
            if (!Player.Current.TutorialDisplayed(tutorial))
            {
                Player.Current.MarkTutorialAsDisplayed(tutorial);
                Instance.ShowHideMainButtons();
                Instance.ShowTutorialWindow(title, tutorialString);
                Player.Current.SaveCurrentPlayer(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Old listeners are cleared, so one click runs TutorialOK exactly once no matter how many
        /// tutorials were shown before.
        /// </summary>
        public void ShowTutorialWindow(string title, string description)
        {
            Cache.EffectsAudioSource.Play();

            Cache.TutorialBackground.SetActive(true);
            Cache.TutorialPanel.SetActive(true);

            Cache.TutorialTitle.GetComponent<Text>().text = title;
            Cache.TutorialContent.GetComponent<Text>().text = description;

            Cache.TutorialPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            Cache.TutorialPanel.GetComponent<Button>().onClick.AddListener(this.TutorialOK);
        }

        /// <summary>
        /// Hides the window and schedules the next tutorial check as a coroutine on
        /// ResCache.Instance.
        /// </summary>
        private void TutorialOK()
        {
            Cache.TutorialBackground.SetActive(false);
            Cache.TutorialPanel.SetActive(false);

            ResCache.Instance.StartCoroutine(ShowMoreTutorialWithDelayCoroutine());
        }

        // This allows the UI to be rendered, otherwise we see the window frame without the contents.
        private IEnumerator ShowMoreTutorialWithDelayCoroutine()
        {
            yield return new WaitForSeconds(0.1f);

            ShowTutorialIfNeeded();

            yield return null;
        }

        /// <summary>
        /// Reverts a pending placement. A tower confirmed before goes back to its last good
        /// position. If that is still its firing place, it resumes at once when attached to an
        /// engine; otherwise it waits through PendingResume. A tower that was never confirmed has
        /// no good position, so it is destroyed and the selection is cleared.
        /// </summary>
        private void CancelTower()
        {
            Cache.EffectsAudioSource.Play();
            Cache.ConfirmTowerButton.gameObject.SetActive(false);
            Cache.CancelTowerButton.gameObject.SetActive(false);

            if (SelectedTowerBase.Tower.LastGoodTowerBasePosition != null)
            {
                SelectedTowerBase.transform.position = (Vector3)SelectedTowerBase.Tower.LastGoodTowerBasePosition;

                SelectedTowerBase.Tower.MarkShouldRotateToPath(Cache.Path1);

                if (SelectedTowerBase.Tower.LastGoodTowerBasePosition == SelectedTowerBase.Tower.LastActualFirePlace) // not changed yet
                {
                    SelectedTowerBase.Tower.CancelPreparePendingResume();
                    if (SelectedTowerBase.Tower.RealmEngine != null)
                    {
                        SelectedTowerBase.Tower.Resume();
                    }
                }
                else
                {
                    if (SelectedTowerBase.Tower.RealmEngine != null)
                    {
                        SelectedTowerBase.Tower.PendingResume();
                    }
                }

                SelectedTowerBase.Tower.IsInGoodPosition = true;
                Cache.SelectionCircle.GetComponent<SelectionCircle>().OK = true;

                SelectedTowerBase.Tower.NeedsConfirmation = false;
            }
            else
            {
                UnityEngine.Object.Destroy(SelectedTowerBase.gameObject);
                SelectedTowerBase = null;
            }
        }

        /// <summary>
        /// Accepts the placement. On the first confirmation (no last good position yet), the
        /// discounted cost is taken from the challenge gold, the tower is attached to the engine
        /// and resumed, and a no-player realm may be generated. A later confirmation of a moved
        /// tower only sets a pending resume. In both cases the current position becomes the last
        /// good one.
        /// </summary>
        private void ConfirmTower()
        {
            Cache.EffectsAudioSource.Play();
            Cache.ConfirmTowerButton.gameObject.SetActive(false);
            Cache.CancelTowerButton.gameObject.SetActive(false);

            SelectedTowerBase.Tower.NeedsConfirmation = false;

            // This check must run before LastGoodTowerBasePosition is set below. Once that
            // position is set, every later confirm takes the moved-tower branch.
            if (SelectedTowerBase.Tower.LastGoodTowerBasePosition == null) // not confirmed yet
            {
                var towerCost = SelectedTowerBase.Tower.TowerType.Cost - Player.Current.GetTowerDiscount(SelectedTowerBase.Tower.TowerType.Id);

                Player.Current.CurrentRealmDefCha.Gold = Player.Current.CurrentRealmDefCha.Gold - towerCost;

                SelectedTowerBase.Tower.SetRealmEngine(Cache.GameRealmEngine);
                SelectedTowerBase.Tower.Resume();

                RandomlyCreateNoPlayerRealm();
            }
            else
            {
                SelectedTowerBase.Tower.PendingResume(); // if it was dragged and entered ok state double click and then confirm it doesn't really confirm it (activate it)
            }

            SelectedTowerBase.Tower.LastGoodTowerBasePosition = SelectedTowerBase.gameObject.transform.position;
            SelectedTowerBase.Tower.MarkShouldRotateToPath(Cache.Path1);

            // Logs the total area covered by the placed towers, for debugging.
            if (Player.Current.CurrentRealmDefCha != null)
            {
                string str = String.Format("Total area coverage of placed towers={0}. If bigger than expected the player should win.",
                                            Cache.GameRealmEngine.CalculateCurrentTowerAreaCoverage(Player.Current.CurrentRealmDefCha.Realm));
                Debug1.Log(str);
            }
        }

        /// <summary>
        /// Runs when the realm's building produces rewards, with probability
        /// NoPlayerProbToGenerateRealm or every time under the debug setting. It saves a copy of
        /// the current defense realm, with its placed towers, as an unowned realm that others can
        /// attack. The copy is saved only if the calibrated monster wave reaches
        /// NoPlayerMinExpectedAreaCoverage.
        /// </summary>
        private static void RandomlyCreateNoPlayerRealm()
        {
            if (Player.Current.CurrentRealmDefCha.Realm.Building.HasRewardPerHour
                && (Constants.DEBUG_ALLWAYS_GENERATE_NO_PLAYER_REALMS == true
                || UnityEngine.Random.Range(0f, 1f) <= AppConfig.Instance.NoPlayerProbToGenerateRealm))
            {
                // The realm's tower cost without discounts is passed to the calibration as a
                // monster level bonus.
                float MonsterLevelBonus = Cache.GameRealmEngine.GetRealmTowersCostNoDisc();
                uint expectedAreaCoverage;

                Wave monster = RealmCalibration.GetCalibratedWave(BalanceParams.MONSTER_TYPE_BIG_SPIDER, (ushort)Player.Current.Level, MonsterLevelBonus,
                    Player.Current.CurrentRealmDefCha.Realm.BestTowerPositions, out expectedAreaCoverage);

                if (expectedAreaCoverage >= AppConfig.Instance.NoPlayerMinExpectedAreaCoverage)
                {
                    // The loot is several hours of production at the player's level. For example,
                    // level 4 with rates A = 10, B = 20 and 2 hours gives (4 * 10 + 20) * 2 = 120.
                    int quantityToAttack = Mathf.RoundToInt((Player.Current.Level * AppConfig.Instance.MineResPerHourA + AppConfig.Instance.MineResPerHourB)
                        * AppConfig.Instance.NoPlayerHoursToPlunder);

                    // The key is two random hex digits, then "00", then "_NOPLAYER_"; a draw of
                    // 171 gives AB00_NOPLAYER_. LoadRealmInfo recognises these realms by that text
                    // and attacks them without loading an owner.
                    Realm realm = new Realm()
                    {
                        Level = (ushort)monster.InternalLevel,
                        PPK = String.Format("{0}00{1}", UnityEngine.Random.Range(0, 256).ToString("X2"), "_NOPLAYER_"),
                        RealmIndex = 0,
                        PlayerLevel = (ushort)Player.Current.Level,
                        ExpectedAreaCoverage = expectedAreaCoverage,
                        RealmTemplateName = Player.Current.CurrentRealmDefCha.Realm.RealmTemplateName,
                        Building = new Building() { BuildingType = Player.Current.CurrentRealmDefCha.Realm.Building.BuildingType, QuantityAvailableAtLastCollect = quantityToAttack },
                        RealmTowers = Cache.GameRealmEngine.GetRealmTowersArray(),
                        MonsterTypes = Player.Current.CurrentRealmDefCha.Realm.MonsterTypes
                    };

                    DataAccess.SaveRealm(realm, realm.PPK);
                }
            }
        }

        private void OnBeforeSelectedTowerBaseChanged(TowerBase oldSelectedTowerBase, TowerBase newSelectedTowerBase)
        {
            if (oldSelectedTowerBase != null)
            {
            }
        }

        /// <summary>
        /// Moves the selection circle and the tower info button to follow the selection. A selected
        /// base gets the circle as a child, scaled to twice the tower range (30 when it has no
        /// tower) and raised 2 units, and the info button slides in to x = 10 scaled pixels. With
        /// no selection, the circle is unparented and moved to y = -10, and the button slides out
        /// to x = -80 scaled pixels.
        /// </summary>
        private void SelectedTowerBaseChanged()
        {
            bool PLACEMENT_OK = true;

            if (selectedTowerBase != null)
            {
                float towerRange = 30;
                if (selectedTowerBase.Tower != null)
                {
                    towerRange = selectedTowerBase.Tower.Range * 2;
                }
                Cache.SelectionCircle.transform.localScale = new Vector3(towerRange, 0.01f, towerRange);
                Cache.SelectionCircle.transform.parent = selectedTowerBase.transform;
                Cache.SelectionCircle.transform.localPosition = new Vector3(0f, 2f, 0f);

                // Tower info button
                RectTransform towerInfoButtonTransform = (RectTransform)Cache.TowerInfoButton.transform;
                Vector2 endPos = new Vector2(10f * UnityEngine.Screen.width / ResCache.referenceWidth,
                    towerInfoButtonTransform.position.y);
                LeanTween.move(towerInfoButtonTransform, endPos, 0.25f).setEase(LeanTweenType.easeOutBack);

                SelectionCircle selectionCircle = Cache.SelectionCircle.GetComponent<SelectionCircle>();
                // The circle's OK flag mirrors whether the tower is in a good position.
                selectionCircle.OK = (selectedTowerBase.Tower.IsInGoodPosition == PLACEMENT_OK);
            }
            else
            {
                Cache.SelectionCircle.transform.parent = null;
                Cache.SelectionCircle.transform.position = new Vector3(0, -10f, 0);

                // Tower info button
                RectTransform towerInfoButtonTransform = (RectTransform)Cache.TowerInfoButton.transform;
                Vector2 endPos = new Vector2(-80f * UnityEngine.Screen.width / ResCache.referenceWidth,
                    towerInfoButtonTransform.position.y);
                LeanTween.move(towerInfoButtonTransform, endPos, 0.25f).setEase(LeanTweenType.easeOutCubic);
            }
        }

        /// <summary>
        /// Clears the selection unless the selected tower still awaits confirmation. In view mode
        /// and attack mode the selection is cleared in either case.
        /// </summary>
        public void ClickedOnEmptySpace()
        {
            if (SelectedTowerBase == null || !SelectedTowerBase.Tower.NeedsConfirmation
                || this.FlowState == FlowStateEnum.InViewRealmMode 
                || this.FlowState == FlowStateEnum.InRealmAttMode)
            {
                SelectedTowerBase = null;
            }
        }

        /// <summary>
        /// Same rule as ClickedOnEmptySpace: outside view and attack modes, an unconfirmed tower
        /// keeps the selection.
        /// </summary>
        public void ClickedOnTowerBase(TowerBase towerBase)
        {
            if (SelectedTowerBase == null || !SelectedTowerBase.Tower.NeedsConfirmation 
                || this.FlowState == FlowStateEnum.InViewRealmMode 
                || this.FlowState == FlowStateEnum.InRealmAttMode)
            {
                SelectedTowerBase = towerBase;
            }
        }

        /// <summary>
        /// Shows the selected tower's title and description in the modal info panel, without an
        /// extra button.
        /// </summary>
        private void ShowTowerInfo()
        {
            if (selectedTowerBase != null)
            {
                this.ShowModalInfoPanel(true, selectedTowerBase.Tower.Title, selectedTowerBase.Tower.GetDescription(), null, null);
            }
        }

        #endregion

        #region Pause Methods

        /// <summary>
        /// Pauses only a running engine: it shows the pause menu, stops the attack queue timer
        /// during attacks, and dims the screen to 0.5 alpha. The portal particles are paused even
        /// when the engine is not running.
        /// </summary>
        private void PauseClicked()
        {
            Cache.EffectsAudioSource.Play();
            ParticlesUtils.PauseAllParticleSystems(Cache.PortalsRoot);

            if (Cache.GameRealmEngine.State == RealmEngineStateEnum.Started)
            {
                Cache.GameRealmEngine.PauseEngine();

                Cache.PauseMenu.SetActive(true);

                modalPauseMenuShown = true;

                if (Instance.FlowState == FlowStateEnum.InRealmAttMode)
                {
                    Player.Current.CurrentRealmAttCha.StopAttackQueueTimer();
                }

                ShowBlackPanel(0.5f, false);
            }
        }

        /// <summary>
        /// Called by ShowBlackPanel for critical errors. It only hides the menu and clears its
        /// flag, without resuming anything.
        /// </summary>
        public void ForceHidePauseMenu()
        {
            if (modalPauseMenuShown)
            {
                Cache.PauseMenu.SetActive(false);

                modalPauseMenuShown = false;
            }
        }

        /// <summary>
        /// Ends the current run from the pause menu. The engine is stopped and the in-game menus
        /// and tower buttons are hidden. Depending on FlowState, the run then finishes as a defense
        /// failure or as an attack end with the reason EndPressed.
        /// </summary>
        private void Pause_EndClicked()
        {
            Cache.EffectsAudioSource.Play();
            ParticlesUtils.ResumeAllParticleSystems(Cache.PortalsRoot);
            Cache.PauseMenu.SetActive(false);

            modalPauseMenuShown = false;

            Cache.GameRealmEngine.StopEngine();

            Cache.RealmInGameMenu.SetActive(false);
            Cache.RealmDefInfo.SetActive(false);

            // this is done also in Tower when destroing a tower... however if the selected tower is killed it doesn't resent it to null...
            SelectedTowerBase = null;

            Cache.ConfirmTowerButton.gameObject.SetActive(false);
            Cache.CancelTowerButton.gameObject.SetActive(false);

            Cache.Attack_GoBack.gameObject.SetActive(false);

            Cache.MMP_CrystalsPanel.gameObject.SetActive(true);

            if (Instance.FlowState == FlowStateEnum.InRealmDefMode)
            {
                Cache.GameRealmEngine.RealmDefSpawnManager.StopSpawning();
                Cache.GameRealmEngine.ImplementDefFailure();
            }
            
            if (Instance.FlowState == FlowStateEnum.InRealmAttMode)
            {
                Cache.GameRealmEngine.RealmAttSpawnManager.StopSpawning();
                Cache.GameRealmEngine.ShowAttEnd(GameRealmEngine.AttEndReason.EndPressed);
            }

            UI.HideBlackPanel();
        }

        /// <summary>
        /// Resumes only a paused engine. During attacks it also restarts the queue timer that
        /// PauseClicked stopped.
        /// </summary>
        private void Pause_ResumeClicked()
        {
            Cache.EffectsAudioSource.Play();
            ParticlesUtils.ResumeAllParticleSystems(Cache.PortalsRoot);
            if (Cache.GameRealmEngine.State == RealmEngineStateEnum.Paused)
            {
                Cache.GameRealmEngine.ResumeEngine();

                Cache.PauseMenu.SetActive(false);

                modalPauseMenuShown = false;

                if (Instance.FlowState == FlowStateEnum.InRealmAttMode)
                {
                    Player.Current.CurrentRealmAttCha.StartAttackQueueTimer();
                }

                UI.HideBlackPanel();
            }
        }

        /// <summary>
        /// Restarts the current run in place. Spawning stops and progress resets first, then the
        /// engine stops, its realm is reset with false, and the camera returns to the first point
        /// of the realm's camera path. An attack rebuilds its shop, queue and towers and starts
        /// again through AttackStartClicked; a defense restarts the engine.
        /// </summary>
        private void Pause_RestartClicked()
        {
            Cache.EffectsAudioSource.Play();
            ParticlesUtils.ResumeAllParticleSystems(Cache.PortalsRoot);

            if (Instance.FlowState == FlowStateEnum.InRealmAttMode)
            {
                Cache.GameRealmEngine.RealmAttSpawnManager.StopSpawning();
                Player.Current.CurrentRealmAttCha.ResetProgress();
                MonsterShopItemButton.ResetLastSpecialMonsterClick();
                ShowAttackParams();
            }

            if (Instance.FlowState == FlowStateEnum.InRealmDefMode)
            {
                Cache.GameRealmEngine.RealmDefSpawnManager.StopSpawning();
                Player.Current.CurrentRealmDefCha.ResetProgress();
                ShowDefParams();
            }

            Cache.GameRealmEngine.StopEngine();

            // this is done also in Tower when destroing a tower... however if the selected tower is killed it doesn't reser it to null...
            SelectedTowerBase = null;

            Cache.GameRealmEngine.ResetGameRealm(false);

            if (Instance.FlowState == FlowStateEnum.InRealmAttMode || Instance.FlowState == FlowStateEnum.InRealmDefMode)
            {
                // The camera is reset from the current challenge's realm.
                Realm realm = Instance.FlowState == FlowStateEnum.InRealmDefMode ? Player.Current.CurrentRealmDefCha.Realm : Player.Current.CurrentRealmAttCha.Realm;
                Cache.MainCamera.transform.position = new Vector3(
                    realm.CameraPath[0].x,
                    realm.CameraPath[0].y,
                    realm.CameraPath[0].z);
            }

            Cache.PauseMenu.SetActive(false);

            modalPauseMenuShown = false;

            Cache.ConfirmTowerButton.gameObject.SetActive(false);
            Cache.CancelTowerButton.gameObject.SetActive(false);

            if (Instance.FlowState == FlowStateEnum.InRealmAttMode)
            {
                this.RefreshMonsterShop();

                this.RefreshAttackQueue(RefreshAttackQueueReasonEnum.ResetQueue);

                this.ResetSpecialMonsterActionsList();

                Tower.CreateTowersInGameRealm(Player.Current.CurrentRealmAttCha.Realm.RealmTowers);

                this.AttackStartClicked();
            }

            if (Instance.FlowState == FlowStateEnum.InRealmDefMode)
            {
                Cache.GameRealmEngine.StartEngine();
            }

            UI.HideBlackPanel();
        }

        #endregion

        #region Exit/ViewRealm Methods

        /// <summary>
        /// Shows one of the player's own realms for viewing only: no pause or attack controls, an
        /// exit button, the realm's towers, and a line listing which monsters can attack it.
        /// </summary>
        public void LoadRealmInViewMode(Realm realm)
        {
            this.FlowState = FlowStateEnum.InViewRealmMode;

            Cache.MyRealmsPanel.SetActive(false);
            Cache.MainMenuPanel.SetActive(false);
            Cache.ChoseRealmPanel.SetActive(false);
            Cache.RealmInGameMenu.SetActive(true);
            Cache.RGM_MyRealmDescr.SetActive(true);
            Cache.PauseButton.SetActive(false);

            Cache.MMP_CrystalsPanel.gameObject.SetActive(false);

            Cache.AttackQueue.gameObject.SetActive(false);
            Cache.SpecialMonsterActionsList.gameObject.SetActive(false);

            Cache.Attack_NextRealm.gameObject.SetActive(false);
            Cache.Attack_Start.gameObject.SetActive(false);
            Cache.Attack_RealmDescription.transform.parent.gameObject.SetActive(false);
            Cache.Attack_GoBack.gameObject.SetActive(false);

            Cache.RGM_ExitButton.gameObject.SetActive(true);

            Cache.GameRealmEngine.ResetGameRealm(true);
            realm.LoadRealmTemplate(realm.Building, false);
            Cache.MainCamera.transform.position = new Vector3(realm.CameraPath[0].x, realm.CameraPath[0].y, realm.CameraPath[0].z);
            realm.HideTowerPlaces();
            TerrainUtils.ResetTerrain();
            TerrainUtils.DrawRoads(Cache.PathsRoot);

            Tower.CreateTowersInGameRealm(realm.RealmTowers);

            Cache.RGM_MyRealmDescrText.text = "Can be attacked by " + realm.MonstersShortDescr;
        }

        /// <summary>
        /// Goes back from view mode to My Realms over the main menu. The realm camera is switched
        /// off, and the engine's realm and the terrain are reset.
        /// </summary>
        public void ExitViewRealm()
        {
            this.FlowState = FlowStateEnum.InMainMenu;
            Player.Current.CurrentViewMyRealm = null;

            Cache.RealmInGameMenu.SetActive(false);
            Cache.MyRealmsPanel.SetActive(true);
            Cache.MainMenuPanel.SetActive(true);

            Cache.MainCamera.gameObject.SetActive(false);
            GC.Collect();

            Cache.MMP_CrystalsPanel.gameObject.SetActive(true);

            // this is done also in Tower when destroing a tower... however if the selected tower is killed it doesn't reset it to null...
            SelectedTowerBase = null;

            Cache.GameRealmEngine.ResetGameRealm(true);
            TerrainUtils.ResetTerrain();
        }

        public void ExitCancelClick()
        {
            Cache.ExitMenu.SetActive(false);
            UI.HideBlackPanel();
        }

        /// <summary>
        /// Closes the exit menu and its dark background before leaving.
        /// </summary>
        public void ExitExitClick()
        {
            Cache.ExitMenu.SetActive(false);
            UI.HideBlackPanel();

            // On Android the app is sent to the background through the current activity's
            // moveTaskToBack instead of quitting. Other platforms quit.
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call<bool>("moveTaskToBack", true);
            }
            else
            {
                UnityEngine.Application.Quit();
            }
        }

        #endregion

        #region DEBUG buttons

        /// <summary>
        /// Debug button: adds 5 hours through Player.AddHours, then saves the player.
        /// </summary>
        public void MMP_AddHoursClicked()
        {
            Player.Current.AddHours(5.0);

            Player.Current.SaveCurrentPlayer(false);
        }

        /// <summary>
        /// Toggles the log panel. When the panel is shown, Debug1.UpdateLogTextbox refreshes its
        /// text.
        /// </summary>
        public void MMP_ShowHideLogClicked()
        {
            if (LogShown)
            {
                LogShown = false;
                Cache.TopTextLogPanel.SetActive(false);
            }
            else
            {
                LogShown = true;
                Cache.TopTextLogPanel.SetActive(true);
                Debug1.UpdateLogTextbox();
            }
        }

        /// <summary>
        /// Debug shortcut: initialises the engine and shows the defense victory right away.
        /// </summary>
        public void CRP_ConquerNowButtonClicked()
        {
            Cache.GameRealmEngine.Init();
            Cache.GameRealmEngine.ShowDefVictory();
        }

        #endregion

        #region Initialisation methods

        /// <summary>
        /// Opens the modal info panel over a half-dark background. Without buttonText, only the
        /// close button is active and it just hides the panel. With buttonText, both the extra
        /// button and the close button run buttonAction, so that action has to hide the panel
        /// itself if the panel should close.
        /// </summary>
        public void ShowModalInfoPanel(bool playSoundEffect, string title, string description, string buttonText, UnityEngine.Events.UnityAction buttonAction)
        {
            if (playSoundEffect)
            {
                Cache.EffectsAudioSource.Play();
            }

            Cache.InfoPanel.SetActive(true);

            Cache.InfoPanelTitle.text = title;
            Cache.InfoPanelContent.text = description;

            if (String.IsNullOrEmpty(buttonText))
            {
                Cache.InfoPanelButton.SetActive(false);

                Cache.InfoPanelCloseButton.GetComponent<Button>().onClick.RemoveAllListeners();
                Cache.InfoPanelCloseButton.GetComponent<Button>().onClick.AddListener(HideModalInfoPanel);
            }
            else
            {
                Cache.InfoPanelButton.SetActive(true);
                Cache.InfoPanelButtonText.text = buttonText;

                Cache.InfoPanelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                Cache.InfoPanelButton.GetComponent<Button>().onClick.AddListener(buttonAction);

                Cache.InfoPanelCloseButton.GetComponent<Button>().onClick.RemoveAllListeners();
                Cache.InfoPanelCloseButton.GetComponent<Button>().onClick.AddListener(buttonAction);
            }

            this.modalInfoPanelShown = true;
            UI.ShowBlackPanel(0.5f, false);
        }

        /// <summary>
        /// Does nothing unless the panel was opened through ShowModalInfoPanel, so calls from
        /// ShowBlackPanel have no effect when no panel is up.
        /// </summary>
        public void HideModalInfoPanel()
        {
            if (this.modalInfoPanelShown)
            {
                Cache.EffectsAudioSource.Play();
                Cache.InfoPanel.SetActive(false);

                Cache.InfoPanelButton.GetComponent<Button>().onClick.RemoveAllListeners();

                this.modalInfoPanelShown = false;

                UI.HideBlackPanel();
            }
        }

        private void CRP_TestButtonClicked()
        {
        }

        /// <summary>
        /// Each start or stop increments startCount, which ends any running MoveLoadingBarFull2
        /// because that coroutine compares the count it captured. Start then puts the bar at x = 7
        /// and launches a new coroutine. The counter wraps to 0 near int.MaxValue so the increment
        /// cannot overflow.
        /// </summary>
        public void StartMovingLoadingBarFull2()
        {
            startCount++;

            if (startCount >= int.MaxValue - 1)
            {
                startCount = 0;
            }

            Vector3 pos = Cache.LoadingBarFull2.rectTransform.localPosition;
            pos.x = 7f;
            Cache.LoadingBarFull2.rectTransform.localPosition = pos;

            StartCoroutine(MoveLoadingBarFull2());
        }

        public void StopMovingLoadingBarFull2()
        {
            startCount++;

            if (startCount >= int.MaxValue - 1)
            {
                startCount = 0;
            }
        }

        /// <summary>
        /// Moves the bar right by 1 unit every 0.01 s (at least one frame) starting from x = 7, and
        /// wraps back to 7 on reaching 38, so one sweep takes 31 steps.
        /// </summary>
        private IEnumerator MoveLoadingBarFull2()
        {
            int startCountLocal = this.startCount;

            while (startCountLocal == this.startCount) // only keep going if this corotine instance is the latest one
            {
                Vector3 pos = Cache.LoadingBarFull2.rectTransform.localPosition;
                pos.x = pos.x + 1f;
                if (pos.x >= 38)
                {
                    pos.x = 7f;
                }
                Cache.LoadingBarFull2.rectTransform.localPosition = pos;

                yield return new WaitForSeconds(0.01f);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Sets the singleton. A second UI object throws, because the static members assume there
        /// is only one instance.
        /// </summary>
        public void Awake()
        {
            if (instance != null)
            {
                throw new UnityException("Expected just one instance of UI");
            }
            instance = this;
        }

        private static UI instance;
        private bool modalInfoPanelShown = false;
        private bool modalPauseMenuShown = false;
        private TowerBase selectedTowerBase;
        public TowerType selectedTowerType;
        public FlowStateEnum FlowState;
        private float lastTimeAppVersionChecked = 0;
        private int startCount = 0;

        /// <summary>
        /// The drag threshold scales with the canvas: a scaleFactor of 2 gives 30 pixels, so small
        /// finger movements on a scaled canvas are not treated as drags.
        /// </summary>
        public void Start()
        {
            Cache.EventSystem.pixelDragThreshold = Mathf.RoundToInt(15 * Cache.UICanvas.scaleFactor);

            LinkEventsAtStart();
            AdaptUIAtStart();

            ShowHideMainButtons();
            ShowTutorialIfNeeded();
            Cache.MMP_Version.text = "v " + Application.version;
        }

        /// <summary>
        /// Wires every fixed button to its handler once at start. Cards created at runtime bind
        /// their own listeners when they are built.
        /// </summary>
        private void LinkEventsAtStart()
        {
            Cache.TowerInfoButton.GetComponent<Button>().onClick.AddListener(ShowTowerInfo);

            Cache.InfoPanelCloseButton.GetComponent<Button>().onClick.AddListener(HideModalInfoPanel);

            Cache.MMP_DefendRealmButton.GetComponent<Button>().onClick.AddListener(MMP_DefendRealmClicked);

            Cache.MMP_MyRealmsButton.GetComponent<Button>().onClick.AddListener(MMP_MyRealmsButtonClicked);

            Cache.MMP_TowersButton.GetComponent<Button>().onClick.AddListener(MMP_TowersButtonClicked);

            Cache.MMP_InventoryButton.GetComponent<Button>().onClick.AddListener(MMP_InventoryButtonClicked);
            Cache.INV_CloseButton.GetComponent<Button>().onClick.AddListener(INV_CloseButtonClicked);

            Cache.MMP_MonstersButton.GetComponent<Button>().onClick.AddListener(MMP_MonstersButtonClicked);
            Cache.MON_CloseButton.GetComponent<Button>().onClick.AddListener(MON_CloseButtonClicked);

            Cache.Defense_GoBack.GetComponent<Button>().onClick.AddListener(DefenseGoBackClick);
            Cache.Defense_Start.GetComponent<Button>().onClick.AddListener(DefenseStartClick);
            Cache.Defense_NextRealm.GetComponent<Button>().onClick.AddListener(DefenseNextRealmClick);

            Cache.MR_CloseButton.GetComponent<Button>().onClick.AddListener(MR_CloseButtonClicked);

            Cache.TW_CloseButton.GetComponent<Button>().onClick.AddListener(TW_CloseButtonClicked);

            Cache.MMP_AddHours.GetComponent<Button>().onClick.AddListener(MMP_AddHoursClicked);

            Cache.MMP_ShowLog.GetComponent<Button>().onClick.AddListener(MMP_ShowHideLogClicked);

            Cache.MMP_Attack.GetComponent<Button>().onClick.AddListener(AttackNextRealmClick);

            Cache.CRP_ConquerNowButton.GetComponent<Button>().onClick.AddListener(CRP_ConquerNowButtonClicked);
            Cache.CRP_TestButton.GetComponent<Button>().onClick.AddListener(CRP_TestButtonClicked);

            Cache.PauseButton.GetComponent<Button>().onClick.AddListener(PauseClicked);

            Cache.Pause_End.onClick.AddListener(Pause_EndClicked);
            Cache.Pause_Resume.onClick.AddListener(Pause_ResumeClicked);
            Cache.Pause_Restart.onClick.AddListener(Pause_RestartClicked);

            Cache.RGM_ExitButton.onClick.AddListener(ExitViewRealm);

            Cache.Attack_Start.onClick.AddListener(AttackStartClicked);
            Cache.Attack_NextRealm.onClick.AddListener(AttackNextRealmClick);
            Cache.Attack_GoBack.GetComponent<Button>().onClick.AddListener(AttackGoBackClick);

            Cache.ExitCancel.GetComponent<Button>().onClick.AddListener(ExitCancelClick);
            Cache.ExitExit.GetComponent<Button>().onClick.AddListener(ExitExitClick);

            Cache.MainCamera.GetComponent<CameraControl>().OnViewChanged += Camera_OnViewChanged;

            Cache.ConfirmTowerButton.onClick.AddListener(ConfirmTower);
            Cache.CancelTowerButton.onClick.AddListener(CancelTower);

            Cache.LP_CancelAttack.onClick.AddListener(CancelAttack);
        }

        /// <summary>
        /// Copies the tower shop spacing and padding into its layout group, truncating the padding
        /// to whole pixels. It then scales the whole canvas once, shows the debug buttons according
        /// to Constants, and switches the realm camera off until a realm is shown.
        /// </summary>
        private static void AdaptUIAtStart()
        {
            HorizontalLayoutGroup towerShopPanelH = Cache.TowerShop.GetComponentInChildren<HorizontalLayoutGroup>();
            towerShopPanelH.spacing = TOWER_SHOP_ITEM_SPACING;
            towerShopPanelH.padding.left = (int)TOWER_SHOP_MENU_PADDING_LEFT_RIGHT;
            towerShopPanelH.padding.right = (int)TOWER_SHOP_MENU_PADDING_LEFT_RIGHT;
            towerShopPanelH.padding.top = (int)TOWER_SHOP_ITEM_PADDING_UP_DOWN;
            towerShopPanelH.padding.bottom = (int)TOWER_SHOP_ITEM_PADDING_UP_DOWN;

            GameObjectUtils.ResizeGO(Cache.UICanvas.gameObject, UnityEngine.Screen.width / ResCache.referenceWidth);

            Cache.MMP_ShowLog.SetActive(Constants.DEBUG_SHOW_BUTTON_FOR_LOG == true);
            Cache.MMP_AddHours.SetActive(Constants.DEBUG_ADD_5_HOURS == true);

            Cache.CRP_ConquerNowButton.SetActive(Constants.DEBUG_CONQUER_NOW == true);
            Cache.CRP_TestButton.SetActive(Constants.DEBUG_TEST_BUTTON_ON == true);

            Cache.MainCamera.gameObject.SetActive(false);

            if (Constants.DEBUG_HIDE_ENVIRONMENT == true)
            {
                Cache.Environment.SetActive(false);
            }
        }

        /// <summary>
        /// Returns whether any UI graphic lies under a screen point, by raycasting through the
        /// canvas's GraphicRaycaster. It returns false if no UI object exists yet.
        /// </summary>
        public static bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            if (instance == null)
            {
                return false;
            }

            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = screenPosition;

            List<RaycastResult> results = new List<RaycastResult>();
            Cache.GraphicRaycaster.Raycast(eventDataCurrentPosition, results);

            return results.Count > 0;
        }

        /// <summary>
        /// Keeps the confirm and cancel buttons next to the selected tower whenever the camera view
        /// changes.
        /// </summary>
        private void Camera_OnViewChanged()
        {
            GameObjectsDragDrop.AlignConfirmAndCancelWithSelectedTower();
        }

        public static UI Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Static access to the selection. The getter returns null before a UI exists. The setter
        /// runs the before-change hook, stores the value, and then updates the selection circle and
        /// info button, in that order.
        /// </summary>
        public static TowerBase SelectedTowerBase
        {
            get
            {
                if (instance == null)
                {
                    return null;
                }
                return Instance.selectedTowerBase;
            }
            set
            {
                Instance.OnBeforeSelectedTowerBaseChanged(Instance.selectedTowerBase, value);
                Instance.selectedTowerBase = value;
                Instance.SelectedTowerBaseChanged();
            }
        }

        /// <summary>
        /// Per-frame work in stages: the attack queue clock every frame during the attack flow, the
        /// labels every 10th frame, the challenge buttons on forced frames, and the challenge reset
        /// check every 300th frame. forceUpdate makes all stages run on the same frame and is
        /// cleared at the end.
        /// </summary>
        private void Update()
        {
            CheckAppVersion();

            if (this.FlowState == FlowStateEnum.InRealmAttMode || this.FlowState == FlowStateEnum.ChosingAttCha)
            {
                bool showAttackQueueClock = false;
                if (Cache.GameRealmEngine.State != RealmEngineStateEnum.Completed
                    && Cache.GameRealmEngine.State != RealmEngineStateEnum.Stopped
                    && Cache.GameRealmEngine.State != RealmEngineStateEnum.Unintialised)
                {
                    RealmAttCha playerAttCha = Player.Current.CurrentRealmAttCha;

                    // The clock shows only while the time since the last spawn is within
                    // SecsAfterLastMonsterSpawn. Its fill is the elapsed fraction, so 1.5 of 3
                    // seconds gives 0.5. A zero interval is excluded, which avoids dividing by
                    // zero.
                    if (playerAttCha != null && playerAttCha.LastMonsterSpawn != null && playerAttCha.SecsAfterLastMonsterSpawn != null 
                        && playerAttCha.SecsAfterLastMonsterSpawn != 0 && (Cache.GameRealmEngine.time - playerAttCha.LastMonsterSpawn.Value) <= playerAttCha.SecsAfterLastMonsterSpawn)
                    {
                        Cache.AttackQueueClock.fillAmount = (Cache.GameRealmEngine.time - playerAttCha.LastMonsterSpawn.Value) / playerAttCha.SecsAfterLastMonsterSpawn.Value;
                        // The clock stays hidden when the queue is empty, even inside the time
                        // window.
                        if (playerAttCha.MonstersQueue.Count > 0)
                        {
                            showAttackQueueClock = true;
                        }
                    }
                }
                Cache.AttackQueueClock.gameObject.SetActive(showAttackQueueClock);
            }

            if (forceUpdate || Time.frameCount % 10 == 0)
            {
                ShowDefParams();
                ShowAttackParams();

                if (this.FlowState == FlowStateEnum.InMainMenu)
                {
                    RefreshMainMenu();
                }
                else
                {
                    // Outside the main menu the crystals panel is kept hidden.
                    Cache.MMP_CrystalsPanel.SetActive(false);
                }
            }

            if (forceUpdate)
            {
                this.UpdateChallengeButtons();
            }

            if (forceUpdate || Time.frameCount % 300 == 0)
            {
                // Challenge counters reset once PlayerChalsResetHours have passed since the last
                // reset, measured with NTP.DateTimeUtc. The new reset time is set to now, not to
                // the time the reset was due.
                bool hasEnoughHoursPassed = (NTP.DateTimeUtc - Player.Current.LastChalResetDateTimeUtc).TotalHours >= AppConfig.Instance.PlayerChalsResetHours;

                if (hasEnoughHoursPassed)
                {
                    Player.Current.LastChalResetDateTimeUtc = NTP.DateTimeUtc;
                    Player.Current.NextDefenseChalIndex = 0;
                    Player.Current.NextAttackChalIndex = 0;

                    Player.Current.SaveCurrentPlayer(false);

                    this.UpdateChallengeButtons();
                }
            }

            forceUpdate = false;
        }

        /// <summary>
        /// Refreshes the level and the crystal counts. When either free challenge allowance is used
        /// up, it also shows the countdown to the next cost reset.
        /// </summary>
        private void RefreshMainMenu()
        {
            if (Player.Current.Level != this.lastPlayerLevel)
            {
                Cache.MMP_LevelText.text = "Explorer Level " + Player.Current.Level;
                this.lastPlayerLevel = Player.Current.Level;
            }

            RefreshCrystalsText();

            if (Player.Current.NextAttackChalIndex >= AppConfig.Instance.PlayerFreeChals
                || Player.Current.NextDefenseChalIndex >= AppConfig.Instance.PlayerFreeChals)
            {
                // The remaining time is the reset period minus the time since the last reset,
                // clamped to 0. Reaching 0 forces a full update on the next frame, so the reset
                // check in Update runs.
                TimeSpan resetChalTime = TimeSpan.FromHours(AppConfig.Instance.PlayerChalsResetHours);
                TimeSpan passedChalTime = NTP.DateTimeUtc - Player.Current.LastChalResetDateTimeUtc;
                TimeSpan remainingChalTime = resetChalTime - passedChalTime;

                if (remainingChalTime.TotalSeconds < 0)
                {
                    remainingChalTime = TimeSpan.FromSeconds(0);
                    forceUpdate = true;
                }

                // Hours and Minutes are components of the span, so 5 h 7 min 30 s shows as 05:07.
                // The text is rewritten only when one of them changes.
                int hours = remainingChalTime.Hours;
                int mins = remainingChalTime.Minutes;

                if ((hours != this.lastRemainingTimeHours) || (mins != this.lastRemainingTimeMins))
                {
                    Cache.MMP_ResetCostsText.text = String.Format("Next cost reset in {0:00}:{1:00}", hours, mins);
                    this.lastRemainingTimeHours = hours;
                    this.lastRemainingTimeMins = mins;
                }
            }
            else
            {
                Cache.MMP_ResetCostsText.text = String.Empty;
            }
        }

        /// <summary>
        /// Which main menu buttons are visible depends on the player's progress flags.
        /// </summary>
        private void ShowHideMainButtons()
        {
            Cache.MMP_TowersButton.SetActive(Player.Current.ShouldSeeTowersButton);
            Cache.MMP_MonstersButton.SetActive(Player.Current.ShouldSeeMonstersButton);
            Cache.MMP_MyRealmsButton.SetActive(Player.Current.ShouldSeeRealmsButton);
            Cache.MMP_InventoryButton.SetActive(Player.Current.ShouldSeeInventoryButton);
        }

        /// <summary>
        /// Polls the app config every CheckAppConfigIntervalSecs. The timestamp is set when the
        /// request is sent, so no second request starts within the interval while one is pending. A
        /// version below MinAllowedAppVersion, or a non-empty StopMessage, shows the blocking
        /// maintenance dialog, stops the music manager in the main scene, and ends polling.
        /// </summary>
        private void CheckAppVersion()
        {
            if (checkAppVersion && (Time.time - lastTimeAppVersionChecked) > AppConfig.Instance.CheckAppConfigIntervalSecs)
            {
                lastTimeAppVersionChecked = UnityEngine.Time.time;

                FuncVoidObject onSuccessCallbackFuncVoidAppConfig = (obj) =>
                {
                    AppConfig.SetInstance(obj as AppConfig);

                    // Application.version must be a dotted numeric string for System.Version to
                    // parse it.
                    Version appVersion = new Version(Application.version);
                    // System.Version compares field by field, so 1.10 counts as newer than 1.9.
                    if (appVersion < AppConfig.Instance.MinAllowedAppVersion)
                    {
                        checkAppVersion = false;
                        UI.ShowMaintenanceDialog("Upgrade required", "Please upgrade the game to the latest version to continue.");

                        if (Cache.Instance != null && Cache.PsaiManager != null)
                        {
                            Cache.PsaiManager.Stop();
                        }
                    }
                    else if (!String.IsNullOrEmpty(AppConfig.Instance.StopMessage.Trim()))
                    {
                        checkAppVersion = false;
                        UI.ShowMaintenanceDialog("Maintenance", AppConfig.Instance.StopMessage.Trim());

                        if (Cache.Instance != null && Cache.PsaiManager != null)
                        {
                            Cache.PsaiManager.Stop();
                        }
                    }
                };

                DataAccess.LoadAppConfig(null, onSuccessCallbackFuncVoidAppConfig);
            }
        }

        #region Defense

        /// <summary>
        /// Updates the defense labels while in a defense state, rewriting each label only when its
        /// shown value changes. Gold is grouped with spaces, so 1234567 shows as 1 234 567.
        /// </summary>
        private void ShowDefParams()
        {
            if (this.FlowState == FlowStateEnum.InRealmDefMode || this.FlowState == FlowStateEnum.ChosingDefCha)
            {
                int currentGold = (int)Player.Current.CurrentRealmDefCha.Gold;
                if (currentGold != lastGoldCount)
                {
                    Cache.GoldCount.text = currentGold.ToString("### ### ##0");
                    this.lastGoldCount = currentGold;
                }

                // Example: 5.005 lives gives ceil(4.995) = 5 instead of 6, while 4.9 still shows
                // 5.
                int lives = Mathf.CeilToInt(Player.Current.CurrentRealmDefCha.Lives - 0.01f); // rounding so that when does one dies number changes right away and doesn't look weird to the player
                if (lives != this.lastLivesCount)
                {
                    Cache.LivesCount.text = lives.ToString("### ##0");
                    this.lastLivesCount = lives;
                }

                var waveNumber = Player.Current.CurrentRealmDefCha.WaveNumber;

                // Before the first wave, the label stays empty until a start time exists, then
                // counts down in whole seconds ("Starting in 1 sec", "Starting in 5 secs"), and is
                // empty again once that time has passed. Resetting the other last values to -1
                // makes the wave label repaint when the waves begin.
                if (waveNumber == 0)
                {
                    if (Player.Current.CurrentRealmDefCha.FirstWaveStartTime == null)
                    {
                        Cache.WaveInfo.text = String.Empty;
                        this.lastWaveNumber = -1;
                        this.lastNumberOfWaves = -1;
                        this.lastWaveSecs = -1;
                    }
                    else
                    {
                        int secs = Mathf.RoundToInt(Player.Current.CurrentRealmDefCha.FirstWaveStartTime.Value - Cache.GameRealmEngine.time);
                        if (secs >= 0)
                        {
                            if (secs != this.lastWaveSecs)
                            {
                                Cache.WaveInfo.text = String.Format(
                                    "Starting in {0} sec{1}", secs, secs == 1 ? String.Empty : "s");
                                this.lastWaveNumber = -1;
                                this.lastNumberOfWaves = -1;
                                this.lastWaveSecs = secs;
                            }
                        }
                        else
                        {
                            Cache.WaveInfo.text = String.Empty;
                            this.lastWaveNumber = -1;
                            this.lastNumberOfWaves = -1;
                            this.lastWaveSecs = -1;
                        }
                    }
                }
                else
                {
                    // During waves the label reads, for example, "Wave 2 of 10". lastWaveSecs is
                    // reset so a later countdown repaints.
                    int numberOfWaves = Player.Current.CurrentRealmDefCha.NumberOfWaves;

                    if (waveNumber != this.lastWaveNumber || numberOfWaves != this.lastNumberOfWaves)
                    {
                        Cache.WaveInfo.text = String.Format("Wave {0} of {1}", waveNumber, numberOfWaves);
                        this.lastWaveNumber = waveNumber;
                        this.lastNumberOfWaves = numberOfWaves;
                        this.lastWaveSecs = -1;
                    }
                }
            }
        }

        #endregion

        #region Attack

        /// <summary>
        /// Updates the attack labels (mana, remaining loot and time left), repainting each only
        /// when its value changes.
        /// </summary>
        private void ShowAttackParams()
        {
            if (this.FlowState == FlowStateEnum.ChosingAttCha || this.FlowState == FlowStateEnum.InRealmAttMode)
            {
                int currentMana = (int)Player.Current.CurrentRealmAttCha.Mana;
                if (currentMana != lastMana)
                {
                    Cache.ManaCount.text = currentMana.ToString("### ##0");
                    this.lastMana = currentMana;
                }

                int availableResources = Mathf.RoundToInt(Player.Current.CurrentRealmAttCha.RemainingResources.Quantity);
                if (availableResources != lastAvailableResources)
                {
                    Cache.AvailableResources.text = availableResources.ToString("### ##0");
                    this.lastAvailableResources = availableResources;
                }

                int secondsLeft = Player.Current.CurrentRealmAttCha.SecondsLeft;
                if (secondsLeft != lastAttackSecsLeft)
                {
                    string secsLeftString;
                    // Times below 180 seconds use the lazy string cache, so each of those strings
                    // is built once for the life of this UI. Larger values are formatted each time
                    // they change.
                    if (secondsLeft < SECS_LEFT_ARRAY_SIZE)
                    {
                        secsLeftString = secsLeftArray[secondsLeft];
                        if (secsLeftString == null)
                        {
                            secsLeftString = FormatSecondsLeft(secondsLeft);
                            secsLeftArray[secondsLeft] = secsLeftString;
                        }
                    }
                    else
                    {
                        secsLeftString = FormatSecondsLeft(secondsLeft);
                    }
                    Cache.AttackTimeLeftText.text = secsLeftString;
                    this.lastAttackSecsLeft = secondsLeft;
                }
            }
        }

        /// <summary>
        /// Minutes plus zero-padded seconds: 75 gives "Time left 1:15", and 9 gives "Time left
        /// 0:09".
        /// </summary>
        private static string FormatSecondsLeft(int secsLeft)
        {
            int minsLeftTemp = secsLeft / 60;
            int secsLeftTemp = secsLeft - (minsLeftTemp * 60);
            return String.Format("Time left {0}:{1:00}", minsLeftTemp, secsLeftTemp);
        }


        #endregion

        /// <summary>
        /// Refreshes the challenge buttons for defense and attack (explore and next realm) from the
        /// next costs. A zero cost shows only the label; otherwise the label gets a line break and
        /// the cost appears with its resource icon. Buttons are interactable only if the player can
        /// pay. The main attack button also needs AttackButtonEnabled; without it, the button shows
        /// the level requirement instead.
        /// </summary>
        public void UpdateChallengeButtons()
        {
            InventoryItem costDefenseChal = Player.Current.CostOfNextDefenseChal;
            int costDefenseChalQty = (int)costDefenseChal.Quantity;
            bool enoughForDefence = Player.Current.CanPay(costDefenseChal);

            if (costDefenseChalQty == 0)
            {
                Cache.DefText.text = "Explore Realm";
                Cache.DefText2.text = string.Empty;
                Cache.DefResIcon.gameObject.SetActive(false);

                Cache.NextDefText.text = "Next Realm";
                Cache.NextDefText2.text = string.Empty;
                Cache.NextDefResIcon.gameObject.SetActive(false);
            }
            else
            {
                Cache.DefText.text = "Explore Realm\n";
                Cache.DefText2.text = String.Format("{0:#,##0}", costDefenseChalQty);
                Cache.DefResIcon.gameObject.SetActive(true);
                Cache.DefResIcon.sprite = costDefenseChal.InventoryItemType.IconSprite;

                Cache.NextDefText.text = "Next Realm\n";
                Cache.NextDefText2.text = String.Format("{0:#,##0}", costDefenseChalQty);
                Cache.NextDefResIcon.gameObject.SetActive(true);
                Cache.NextDefResIcon.sprite = costDefenseChal.InventoryItemType.IconSprite;
            }

            Cache.MMP_DefendRealmButton.GetComponent<Button>().interactable = enoughForDefence;
            Cache.Defense_NextRealm.GetComponent<Button>().interactable = enoughForDefence;

            bool enoughForAttack = false;
            if (Player.Current.AttackButtonEnabled)
            {
                InventoryItem costAttChal = Player.Current.CostOfNextAttackChal;
                int costAttChalQty = (int)costAttChal.Quantity;
                enoughForAttack = Player.Current.CanPay(costAttChal);

                if (costAttChalQty == 0)
                {
                    Cache.AttText.text = "Attack Realm";
                    Cache.AttText2.text = string.Empty;
                    Cache.AttResIcon.gameObject.SetActive(false);

                    Cache.NextAttText.text = "Next Realm";
                    Cache.NextAttText2.text = string.Empty;
                    Cache.NextAttResIcon.gameObject.SetActive(false);
                }
                else
                {
                    Cache.AttText.text = "Attack Realm\n";
                    Cache.AttText2.text = String.Format("{0:#,##0}", costAttChalQty);
                    Cache.AttResIcon.gameObject.SetActive(true);
                    Cache.AttResIcon.sprite = costAttChal.InventoryItemType.IconSprite;

                    Cache.NextAttText.text = "Next Realm\n";
                    Cache.NextAttText2.text = String.Format("{0:#,##0}", costAttChalQty);
                    Cache.NextAttResIcon.gameObject.SetActive(true);
                    Cache.NextAttResIcon.sprite = costAttChal.InventoryItemType.IconSprite;
                }
            }
            else
            {
                Cache.AttText.text = "Attack Realm\nLvl 2 Required";
                Cache.AttText2.text = string.Empty;
                Cache.AttResIcon.gameObject.SetActive(false);
            }

            Cache.MMP_Attack.GetComponent<Button>().interactable = enoughForAttack && Player.Current.AttackButtonEnabled;
            Cache.Attack_NextRealm.GetComponent<Button>().interactable = enoughForAttack;
        }

        /// <summary>
        /// Top-bar crystal counts, rounded to whole numbers with the culture's digit grouping:
        /// 12345.6 shows as 12,346 in English formatting. Each text is rewritten only when its
        /// count changes.
        /// </summary>
        public void RefreshCrystalsText()
        {
            int greenCrystals = Mathf.RoundToInt(Player.Current.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL.Id));
            int redCrystals = Mathf.RoundToInt(Player.Current.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id));
            int blueCrystals = Mathf.RoundToInt(Player.Current.GetInventoryItemQuantity(BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id));

            if (greenCrystals != this.lastGreenCrystals)
            {
                Cache.MMP_TopGreenCrystalsText.text = String.Format("{0:#,##0}", greenCrystals);
                this.lastGreenCrystals = greenCrystals;
            }

            if (redCrystals != this.lastRedCrystals)
            {
                Cache.MMP_TopRedCrystalsText.text = String.Format("{0:#,##0}", redCrystals);
                this.lastRedCrystals = redCrystals;
            }

            if (blueCrystals != this.lastBlueCrystals)
            {
                Cache.MMP_TopBlueCrystalsText.text = String.Format("{0:#,##0}", blueCrystals);
                this.lastBlueCrystals = blueCrystals;
            }
        }

        #endregion
    }
}
