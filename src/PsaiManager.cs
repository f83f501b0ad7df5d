/*
 * Drives the psai music engine from game state, polled from Update at most about ten times a
 * second. The first poll that finds a core sets the volume, starts the peace theme and holds the
 * current intensity. After that, each poll triggers the peace theme in peacetime. In battle it
 * triggers either a one-off shock theme requested through TriggerShock or the action theme at a
 * computed battle intensity. Stop sets a flag that ends all later polling and stops the music.
 */
using UnityEngine;
using psai.net;

namespace GarvaNo {
public class PsaiManager : MonoBehaviour {
    private bool psaiCoreInitialised = false;
    private float lastUpdateTime = -10f;
    private float lastBattleIntensityAdjustTime = -10f;
    private float battleIntensity = 0;
    /// <summary>
    /// While battle intensity is zero it is recomputed on every battle poll; otherwise it is
    /// recomputed at most once per this many seconds.
    /// </summary>
    private int SECS_TO_UPDATE_BATTLE_INTENSITY = 2;
    private bool shouldTriggerShock = false;

    private int THEME_ACTION_ID = 1;
    private int THEME_SHOCK_ID = 5;
    private int THEME_PEACE_ID = 6;

    private bool isPlayingActionMusic = false;
    private bool stopped = false;

    public void TriggerShock() {
        shouldTriggerShock = true;
    }

    public float BattleIntensity {
        get {
            return battleIntensity;
        }
    }

    public void Update() {
        if (!stopped && Time.time - lastUpdateTime > 0.1) {
            lastUpdateTime = Time.time;

            PsaiCore psaiCore = PsaiCore.Instance;
            if (psaiCore != null) {
                // Init PSAI music system
                if (!psaiCoreInitialised) {
                    psaiCore.SetVolume(0.5f);
                    psaiCoreInitialised = true;
                    psaiCore.TriggerMusicTheme(THEME_PEACE_ID, 1.0f);
					psaiCore.HoldCurrentIntensity(true);
                }
            
                if (Cache.GameRealmEngine.PeaceTime) {
                    shouldTriggerShock = false;
                    if (isPlayingActionMusic) {
                        // Resetting intensity to zero makes the first poll of the next battle
                        // recompute it at once instead of waiting out the timer.
                        battleIntensity = 0f;
                        isPlayingActionMusic = false;
                        psaiCore.StopMusic(true, 1f);
                    }

                    psaiCore.TriggerMusicTheme(THEME_PEACE_ID, 1.0f);
                }
                else {
                    isPlayingActionMusic = true;
                    if (shouldTriggerShock) {
                        psaiCore.TriggerMusicTheme(THEME_PEACE_ID, 0f);
                        psaiCore.TriggerMusicTheme(THEME_SHOCK_ID, 1.0f);
                        shouldTriggerShock = false;
                    }
                    else {
                        if (battleIntensity == 0 || Time.time - lastBattleIntensityAdjustTime > SECS_TO_UPDATE_BATTLE_INTENSITY) {
                            lastBattleIntensityAdjustTime = Time.time;
                            if (Player.Current.CurrentRealmDefCha != null) {
                                // The intensity is the lives monsters could take divided by the
                                // character's lives. If no current character is set, a configured
                                // lives value is used instead.
                                battleIntensity = Cache.GameRealmEngine.MonstersTotalLivesTheyCouldTake
                                    / Player.Current.CurrentRealmDefCha.Lives;
                            }
                            else {
                                battleIntensity = Cache.GameRealmEngine.MonstersTotalLivesTheyCouldTake
                                    / AppConfig.Instance.RealmDefChaLives;
                            }
                            // For example, a ratio of 2.5 becomes 1. The 0.1 floor keeps intensity
                            // above zero, so after the first computation only the timer causes a
                            // recompute.
                            battleIntensity = Mathf.Clamp(battleIntensity, 0.1f, 1f);
                        }

                        psaiCore.TriggerMusicTheme(THEME_ACTION_ID, battleIntensity);
                    }
                }
            }
        }
    }

    public void Stop() {
        // The flag is set first so that Update stops triggering themes that would restart the
        // music after it is stopped.
        stopped = true;
        PsaiCore psaiCore = PsaiCore.Instance;
        if (psaiCore != null) {
            psaiCore.StopMusic(true, 1f);
        }
    }
}

} // end namespace
