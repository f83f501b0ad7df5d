/*
 * Holds references that are set in the Inspector to scene roots, UI panels, texts, buttons and
 * helper components, and lets any other code read them through static properties. Awake registers
 * the single Cache in a static field. Every static getter then reads its value from that instance,
 * so none of them can be used before that Awake has run. Some getters fetch a component on first
 * use, with Camera.main or GetComponent, and store it in a private field so that later reads skip
 * the lookup. Because that stored value is checked for null on each read, a lookup that finds
 * nothing is simply tried again on the next call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Component that contains publically available references to values stored in editor. 
/// Used as a part of implementation of Cache pattern. 
/// </summary>
namespace GarvaNo{
	/// <summary>
	/// It is a MonoBehaviour so that its public fields appear in the Inspector and are filled from
	/// the scene. The instance fields hold the references, and the static properties further down
	/// are how other code reads them without a reference to this component.
	/// </summary>
	public class Cache : MonoBehaviour {	
		/// <summary>
		/// Parent objects in the scene for environment and gameplay objects. None of these slots is
		/// checked here, so a slot left empty in the Inspector only shows up as null when a caller
		/// uses the returned value.
		/// </summary>
		public GameObject environment;
		public GameObject pathsRoot;
		public GameObject portalsRoot;
		public GameObject treesRoot;
		public GameObject rocksRoot;
		public GameObject nearRoadRoot;
		public GameObject mushsRoot;
		public GameObject buildingsRoot;
		public GameObject cloudsRoot;
		public GameObject towersRoot;
		public GameObject monstersRoot;
		public GameObject virtualTowersRoot;
		public GameObject virtualMonstersRoot;
		public GameObject towersPlacesRoot;

		/// <summary>
		/// Controls of the main menu. The mmp_ prefix groups them, and each field is matched by a
		/// static property below with the MMP_ prefix.
		/// </summary>
		public GameObject mainMenuPanel;
		public GameObject mmp_DefendRealmButton;
		public GameObject mmp_InventoryButton;
		public GameObject mmp_MonstersButton;
		public GameObject mmp_MyRealmsButton;
		public GameObject mmp_TowersButton;
		public GameObject mmp_AddHours;
		public GameObject mmp_ShowLog;
		public GameObject mmp_Attack;
		public Text mmp_LevelText;
		public GameObject mmp_CrystalsPanel;
		public Text mmp_TopBlueCrystalsText;
		public Text mmp_TopRedCrystalsText;
		public Text mmp_TopGreenCrystalsText;

		public GameObject choseRealmPanel;

		/// <summary>
		/// Each panel group here pairs a root GameObject with its RectTransform regions, its texts
		/// and its close button. The static properties further down follow the same groups in the
		/// same order, with upper-case prefixes.
		/// </summary>
		public GameObject inventoryPanel;
		public RectTransform inv_LeftSide;
		public RectTransform inv_BigPanel;
		public RectTransform inv_RightSide;
		public Text inv_ItemName;
		public Text inv_ItemDescription;
		public Button inv_ItemActionButton;
		public Button inv_CloseButton;

		public GameObject monstersPanel;
		public RectTransform mon_LeftSide;
		public RectTransform mon_BigPanel;
		public RectTransform mon_RightSide;
		public Text mon_Description;
		public Text mon_Name;
		public Button mon_CloseButton;

		public GameObject myRealmsPanel;
		public RectTransform mr_CenterSide;
		public RectTransform mr_BigPanel;
		public Button mr_CloseButton;

		public GameObject towersPanel;
		public RectTransform tw_LeftSide;
		public RectTransform tw_BigPanel;
		public Button tw_CloseButton;
		public RectTransform tw_RightSide;
		public Text tw_Name;
		public Text tw_Description;
		public RectTransform tw_UpgradesPanel;

		/// <summary>
		/// Controls for realm selection and the in-game realm screens, along with the shared Canvas
		/// and GraphicRaycaster. They are grouped only by position; no code in this class relates
		/// them to each other.
		/// </summary>
		public GameObject defense_GoBack;
		public GameObject defense_Start;
		public GameObject crp_ConquerNowButton;
		public GameObject defense_NextRealm;
		public GameObject realmInGameMenu;
		public GameObject realmDefInfo;
		public GameObject realmAttInfo;
		public GameObject loadingPanel;
		public Canvas uiCanvas;
		public GraphicRaycaster graphicRaycaster;
		public GameObject calibrationRectangle;
		public GameObject towerLevelsPanel;
		public Text defense_realmDescription;

		public GameObject infoPanel;
		public GameObject infoPanelCloseButton;
		public Text infoPanelTitle;
		public Text infoPanelContent;
		public GameObject infoPanelButton;
		public Text infoPanelButtonText;

		public GameObject towerInfoButton;
		public GameObject pauseButton;

		public Button confirmTowerButton;
		public Button cancelTowerButton;

		/// <summary>
		/// Counters, shop, pause and exit controls used during play. Like the other fields, each is
		/// read through a static property that adds no behaviour and returns the stored reference
		/// as is.
		/// </summary>
		public GameObject crp_testButton;
		public  Text goldCount;
		public  Text livesCount;
		public  Text waveInfo;
		public  Text manaCount;
		public  Text availableResources;
		public  GameObject selectionCircle;
		public  GameObject towerShop;
		public  GameObject shopMenuPanel;
		public  GameObject pauseMenu;
		public  Button pause_End;
		public  Button pause_Restart;
		public  Button pause_Resume;
		public  Text pauseMenu_Content;
		public  Button rgm_ExitButton;
		
		public  GameObject monsterShop;
		public  GameObject monsterShopPanel;

		public  GameObject attackQueue;
		public  GameObject specialMonsterActionsList;
		public  Image attackQueueClock;
		public  GameObject attackQueueList;
		public  Text attackTimeLeftText;

		public Button attack_Start;
		public Button attack_NextRealm;
		public GameObject attack_GoBack;
		public Text attack_realmDescription;

		public GameObject blackPanel;
		public GameObject topTextLogPanel;
		public Text logTextbox;
		public GameObject rgm_MyRealmDescr;
		public Text rgm_MyRealmDescrText;
		public Text mmp_ResetCostsText;
		public Text mmp_Version;

		public GameObject tutorialBackground;
		public GameObject tutorialPanel;
		public GameObject tutorialTitle;
		public GameObject tutorialContent;
		
		public GameObject attResourcesIcon;
		public Text defText;
		public Text defText2;
		public Image defResIcon;
		public Text attText;
		public Text attText2;
		public Image attResIcon;
		
		public Text nextDefText;
		public Text nextDefText2;
		public Image nextDefResIcon;
		public Text nextAttText;
		public Text nextAttText2;
		public Image nextAttResIcon;

		public Image loadingBarFull2;
		public Button lp_CancelAttack;

		public Text statsText;

		/// <summary>
		/// Monster health-bar panel. Its static accessor does not return this field.
		/// MonsterHBPanelTransform returns the panel's Transform instead, and stores it the first
		/// time it is read.
		/// </summary>
		public GameObject monsterHBPanel;
		/// <summary>
		/// This field is static and not per-instance, so the Transform it holds belongs to the
		/// class rather than to any Cache. It starts as null and is filled on the first read of
		/// MonsterHBPanelTransform.
		/// </summary>
		private static Transform monsterHBPanelTransform = null;

		public GameObject exitMenu;
		public Button exitCancel;
		public Button exitExit;


		/// <summary>
		/// Each static property from here on dereferences instance with no null check. Reading any
		/// of them before a Cache has run Awake therefore throws NullReferenceException.
		/// </summary>
		public static GameObject Environment { get{ return instance.environment; } }
		public static GameObject PathsRoot { get{ return instance.pathsRoot; } }
		public static GameObject PortalsRoot { get{ return instance.portalsRoot; } }
		public static GameObject TreesRoot { get{ return instance.treesRoot; } }
		public static GameObject RocksRoot { get{ return instance.rocksRoot; } }
		public static GameObject NearRoadRoot { get{ return instance.nearRoadRoot; } }
		public static GameObject MushsRoot { get{ return instance.mushsRoot; } }
		public static GameObject BuildingsRoot { get{ return instance.buildingsRoot; } }
		public static GameObject CloudsRoot { get{ return instance.cloudsRoot; } }
		public static GameObject TowersRoot { get{ return instance.towersRoot; } }
		public static GameObject MonstersRoot { get{ return instance.monstersRoot; } }
		public static GameObject VirtualTowersRoot { get{ return instance.virtualTowersRoot; } }
		public static GameObject VirtualMonstersRoot { get{ return instance.virtualMonstersRoot; } }
		public static GameObject TowersPlacesRoot { get{ return instance.towersPlacesRoot; } }

		public static GameObject MainMenuPanel { get{ return instance.mainMenuPanel; } }
		public static GameObject MMP_DefendRealmButton { get{ return instance.mmp_DefendRealmButton; } }
		public static GameObject MMP_InventoryButton { get{ return instance.mmp_InventoryButton; } }
		public static GameObject MMP_MonstersButton { get{ return instance.mmp_MonstersButton; } }
		public static GameObject MMP_MyRealmsButton { get{ return instance.mmp_MyRealmsButton; } }
		public static GameObject MMP_TowersButton { get{ return instance.mmp_TowersButton; } }
		public static GameObject MMP_AddHours { get{ return instance.mmp_AddHours; } }
		public static GameObject MMP_ShowLog { get{ return instance.mmp_ShowLog; } }
		public static GameObject MMP_Attack { get{ return instance.mmp_Attack; } }
		public static Text MMP_LevelText { get{ return instance.mmp_LevelText; } }
		public static GameObject MMP_CrystalsPanel { get{ return instance.mmp_CrystalsPanel; } }
		public static Text MMP_TopBlueCrystalsText { get{ return instance.mmp_TopBlueCrystalsText; } }
		public static Text MMP_TopRedCrystalsText { get{ return instance.mmp_TopRedCrystalsText; } }
		public static Text MMP_TopGreenCrystalsText { get{ return instance.mmp_TopGreenCrystalsText; } }

		public static GameObject ChoseRealmPanel { get{ return instance.choseRealmPanel; } }

		public static GameObject InventoryPanel { get{ return instance.inventoryPanel; } }
		public static RectTransform INV_LeftSide { get{ return instance.inv_LeftSide; } }
		public static RectTransform INV_BigPanel { get{ return instance.inv_BigPanel; } }
		public static RectTransform INV_RightSide { get{ return instance.inv_RightSide; } }
		public static Text INV_ItemName { get{ return instance.inv_ItemName; } }
		public static Text INV_ItemDescription { get{ return instance.inv_ItemDescription; } }
		public static Button INV_ItemActionButton { get{ return instance.inv_ItemActionButton; } }
		public static Button INV_CloseButton { get{ return instance.inv_CloseButton; } }
		
		public static GameObject MonstersPanel { get{ return instance.monstersPanel; } }
		public static RectTransform MON_LeftSide { get{ return instance.mon_LeftSide; } }
		public static RectTransform MON_BigPanel { get{ return instance.mon_BigPanel; } }
		public static RectTransform MON_RightSide { get{ return instance.mon_RightSide; } }
		public static Text MON_Description { get{ return instance.mon_Description; } }
		public static Text MON_Name { get{ return instance.mon_Name; } }
		public static Button MON_CloseButton { get{ return instance.mon_CloseButton; } }

		public static GameObject MyRealmsPanel { get{ return instance.myRealmsPanel; } }
		public static RectTransform MR_CenterSide { get{ return instance.mr_CenterSide; } }
		public static RectTransform MR_BigPanel { get{ return instance.mr_BigPanel; } }
		public static Button MR_CloseButton { get{ return instance.mr_CloseButton; } }

		public static GameObject TowersPanel { get{ return instance.towersPanel; } }
		public static RectTransform TW_LeftSide { get{ return instance.tw_LeftSide; } }
		public static RectTransform TW_BigPanel { get{ return instance.tw_BigPanel; } }
		public static Button TW_CloseButton { get{ return instance.tw_CloseButton; } }
		public static RectTransform TW_RightSide { get{ return instance.tw_RightSide; } }
		public static Text TW_Name { get{ return instance.tw_Name; } }
		public static Text TW_Description { get{ return instance.tw_Description; } }
		public static RectTransform TW_UpgradesPanel { get{ return instance.tw_UpgradesPanel; } }

		public static GameObject Defense_GoBack { get{ return instance.defense_GoBack; } }
		public static GameObject Defense_Start { get{ return instance.defense_Start; } }
		public static GameObject CRP_ConquerNowButton { get{ return instance.crp_ConquerNowButton; } }
		public static GameObject Defense_NextRealm { get{ return instance.defense_NextRealm; } }
		public static GameObject RealmInGameMenu { get{ return instance.realmInGameMenu; } }
		public static GameObject RealmDefInfo { get{ return instance.realmDefInfo; } } 
		public static GameObject RealmAttInfo { get{ return instance.realmAttInfo; } } 
		public static GameObject LoadingPanel { get{ return instance.loadingPanel; } } 
		public static Canvas UICanvas { get{ return instance.uiCanvas; } } 
		public static GraphicRaycaster GraphicRaycaster { get{ return instance.graphicRaycaster; } } 
		public static GameObject CalibrationRectangle { get{ return instance.calibrationRectangle; } } 
		public static GameObject TowerLevelsPanel { get{ return instance.towerLevelsPanel; } } 
		public static Text Defense_RealmDescription { get{ return instance.defense_realmDescription; } } 

		public static GameObject InfoPanel { get{ return instance.infoPanel; } } 
		public static GameObject InfoPanelCloseButton { get{ return instance.infoPanelCloseButton; } } 
		public static Text InfoPanelTitle { get{ return instance.infoPanelTitle; } } 
		public static Text InfoPanelContent { get{ return instance.infoPanelContent; } } 
		public static GameObject InfoPanelButton { get{ return instance.infoPanelButton; } } 
		public static Text InfoPanelButtonText { get{ return instance.infoPanelButtonText; } } 

		public static GameObject TowerInfoButton { get{ return instance.towerInfoButton; }} 
		public static GameObject PauseButton { get{ return instance.pauseButton; } } 
		public static Button ConfirmTowerButton { get{ return instance.confirmTowerButton; } } 
		public static Button CancelTowerButton { get{ return instance.cancelTowerButton; } } 
		public static GameObject CRP_TestButton { get{ return instance.crp_testButton; } }
		public static Text GoldCount { get{ return instance.goldCount; } } 
		public static Text LivesCount { get{ return instance.livesCount; } } 
		public static Text WaveInfo { get{ return instance.waveInfo; } } 
		public static Text ManaCount { get{ return instance.manaCount; } } 
		public static Text AvailableResources { get{ return instance.availableResources; } } 
		public static GameObject SelectionCircle { get{ return instance.selectionCircle; } } 
		public static GameObject TowerShop { get{ return instance.towerShop; } } 
		public static GameObject ShopMenuPanel { get{ return instance.shopMenuPanel; } } 
		public static GameObject PauseMenu { get{ return instance.pauseMenu; } } 
		public static Button Pause_End { get{ return instance.pause_End; } } 
		public static Button Pause_Restart { get{ return instance.pause_Restart; } } 
		public static Button Pause_Resume { get{ return instance.pause_Resume; } } 
		public static Text PauseMenu_Content { get{ return instance.pauseMenu_Content; } } 
		public static Button RGM_ExitButton { get{ return instance.rgm_ExitButton; } } 
		
		public static GameObject MonsterShop { get{ return instance.monsterShop; } } 
		public static GameObject MonsterShopPanel { get{ return instance.monsterShopPanel; } } 

		public static GameObject AttackQueue { get{ return instance.attackQueue; } } 
		public static GameObject SpecialMonsterActionsList { get{ return instance.specialMonsterActionsList; } } 
		public static Image AttackQueueClock { get{ return instance.attackQueueClock; } } 
		public static GameObject AttackQueueList { get{ return instance.attackQueueList; } } 
		public static Text AttackTimeLeftText { get{ return instance.attackTimeLeftText; } } 

		public static Button Attack_Start { get{ return instance.attack_Start; } }
		public static Button Attack_NextRealm { get{ return instance.attack_NextRealm; } }
		public static GameObject Attack_GoBack { get{ return instance.attack_GoBack; } }
		public static Text Attack_RealmDescription { get{ return instance.attack_realmDescription; } }

		public static GameObject BlackPanel { get{ return instance.blackPanel; } }
		public static GameObject TopTextLogPanel { get{ return instance.topTextLogPanel; } }
		public static Text LogTextbox { get{ return instance.logTextbox; } }
		public static GameObject RGM_MyRealmDescr { get{ return instance.rgm_MyRealmDescr; } }
		public static Text RGM_MyRealmDescrText { get{ return instance.rgm_MyRealmDescrText; } }
		public static Text MMP_ResetCostsText { get{ return instance.mmp_ResetCostsText; } }
		public static Text MMP_Version { get{ return instance.mmp_Version; } }

		public static GameObject TutorialBackground { get{ return instance.tutorialBackground; } }
		public static GameObject TutorialPanel { get{ return instance.tutorialPanel; } }
		public static GameObject TutorialTitle { get{ return instance.tutorialTitle; } }
		public static GameObject TutorialContent { get{ return instance.tutorialContent; } }

		public static GameObject AttResourcesIcon { get{ return instance.attResourcesIcon; } }
		public static Text DefText { get{ return instance.defText; } }
		public static Text DefText2 { get{ return instance.defText2; } }
		public static Image DefResIcon { get{ return instance.defResIcon; } }
		public static Text AttText { get{ return instance.attText; } }
		public static Text AttText2 { get{ return instance.attText2; } }
		public static Image AttResIcon { get{ return instance.attResIcon; } }

		public static Text NextDefText { get{ return instance.nextDefText; } }
		public static Text NextDefText2 { get{ return instance.nextDefText2; } }
		public static Image NextDefResIcon { get{ return instance.nextDefResIcon; } }
		public static Text NextAttText { get{ return instance.nextAttText; } }
		public static Text NextAttText2 { get{ return instance.nextAttText2; } }
		public static Image NextAttResIcon { get{ return instance.nextAttResIcon; } }

		public static Image LoadingBarFull2 { get{ return instance.loadingBarFull2; } }
		public static Button LP_CancelAttack { get{ return instance.lp_CancelAttack; } }

		public static Text StatsText { get{ return instance.statsText; } }

		/// <summary>
		/// Lazy fetch: the first read stores instance.monsterHBPanel.transform in the static field,
		/// and later reads return the stored value. UnityEngine.Object overloads ==, so a destroyed
		/// Transform also compares equal to null and causes a fresh fetch from the current
		/// instance.
		/// </summary>
		public static Transform MonsterHBPanelTransform { get{ 
				if(monsterHBPanelTransform == null) {
					monsterHBPanelTransform = instance.monsterHBPanel.transform;
				}
				return monsterHBPanelTransform; 
			} }
		public static GameObject ExitMenu { get{ return instance.exitMenu; } }
		public static Button ExitCancel { get{ return instance.exitCancel; } }
		public static Button ExitExit { get{ return instance.exitExit; } }


		/// <summary>
		/// Registers this component as the one instance that all static getters read. If instance
		/// is already set when another Cache awakes, this throws a UnityException, so only one
		/// Cache may run Awake while instance is set. The check comes before the assignment, so the
		/// first Cache registered stays in place.
		/// </summary>
		public void Awake(){
			if (instance != null) {
				throw new UnityException ("Expected just one instance of Cache");
			}
			instance = this;
		}
		
		/// <summary>
		/// This enforces the signleton pattern, meaning there can only ever be one instance of this class.
		/// </summary>
		private static Cache instance = null;  
		/// <summary>
		/// This property only reads the static field and does not dereference it. That makes it the
		/// only accessor here that is safe to call before Awake; it returns null until a Cache has
		/// registered.
		/// </summary>
		public static Cache Instance { get{ return instance; } }

		/// <summary>
		/// Filled on first use by MainCamera rather than set in the Inspector.
		/// </summary>
		private Camera mainCamera;
		/// <summary>
		/// Camera.main looks up an enabled camera tagged MainCamera. The result is stored on the
		/// instance, so the lookup runs only while the stored value is null. If no such camera
		/// exists, every read tries again and returns null.
		/// </summary>
		public static Camera MainCamera { get{ 
				if(instance.mainCamera == null){
					instance.mainCamera = Camera.main;
				}
				return instance.mainCamera; } }
		/// <summary>
		/// This slot is set in the Inspector and returned as is, unlike the camera, which is looked
		/// up.
		/// </summary>
		public EventSystem eventSystem;
		public static EventSystem EventSystem { get{ return instance.eventSystem; } }
		public GameObject directionalLight;
		public static GameObject DirectionalLight{ get{ return instance.directionalLight; } }

		private PsaiManager psaiManager;
		/// <summary>
		/// The PsaiManager is taken from the same GameObject that carries this Cache, not from an
		/// Inspector slot. If that GameObject has no PsaiManager, GetComponent returns null and the
		/// lookup is repeated on each read.
		/// </summary>
		public static PsaiManager PsaiManager { get{ 
				if(instance.psaiManager == null){
					instance.psaiManager = instance.gameObject.GetComponent<PsaiManager>();
				}
				return instance.psaiManager; } }

		/// <summary>
		/// Only the GameObject is set in the Inspector. The AudioSource is fetched from it on
		/// demand by EffectsAudioSource.
		/// </summary>
		public GameObject effectsAudioSourceGameObject;
		private AudioSource effectsAudioSource;
		/// <summary>
		/// On first read, the AudioSource component is taken from effectsAudioSourceGameObject and
		/// stored. If that GameObject slot is empty, this throws, because .GetComponent is called
		/// on a null reference.
		/// </summary>
		public static AudioSource EffectsAudioSource { get{ 
				if (instance.effectsAudioSource == null) {
					instance.effectsAudioSource = instance.effectsAudioSourceGameObject.GetComponent<AudioSource> ();
				}
				return instance.effectsAudioSource; } }


		private GameRealmEngine gameRealmEngine;
		/// <summary>
		/// The same lazy pattern as PsaiManager: GetComponent on Cache's own GameObject, stored on
		/// the instance and fetched again while it is null.
		/// </summary>
		public static GameRealmEngine GameRealmEngine { get{ 
			if (instance.gameRealmEngine == null) {
				instance.gameRealmEngine = instance.gameObject.GetComponent<GameRealmEngine> ();
			}
			return instance.gameRealmEngine; } }

		private InGameSimulationRealmEngine inGameSimulationRealmEngine;
		/// <summary>
		/// InGameSimulationRealmEngine is also looked up on Cache's own GameObject. So both realm
		/// engines, when present, share one GameObject with this Cache.
		/// </summary>
		public static InGameSimulationRealmEngine InGameSimulationRealmEngine { get{ 
			if (instance.inGameSimulationRealmEngine == null) {
				instance.inGameSimulationRealmEngine = instance.gameObject.GetComponent<InGameSimulationRealmEngine> ();
			}
			return instance.inGameSimulationRealmEngine; } }


		/// <summary>
		/// Only path1 has a static accessor in this group. The other path fields below are read
		/// through Cache.Instance.
		/// </summary>
		public GameObject path1;
		public static GameObject Path1 { get{ return instance.path1; } }
		/// <summary>
		/// Public path data that has no static property and is not filled in this class. It is set
		/// in the Inspector or written by other code, and callers reach it as
		/// Cache.Instance.PathArray.
		/// </summary>
		public Vector2[] PathArray;
		/// <summary>
		/// A single float that belongs with PathArray. This class neither computes nor checks it,
		/// so it holds whatever value was last assigned to it.
		/// </summary>
		public float PathTotalStraightDistance;


		/// <summary>
		/// This field has the same name as its type. Inside this class the identifier LTSpline
		/// refers to the field when used as a value, and to the type when used as a type name.
		/// </summary>
		public LTSpline LTSpline;


	}
}
