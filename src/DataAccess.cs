/*
 * Entry point for saving and loading game data. Every save writes the record to local disk first
 * and then queues its key with AWSSaveManager. Player and realm loads answer from a local copy
 * when one exists; other loads always queue a LoadRequest with AWSLoadManager. A non-forced player
 * save only sets a flag, and SaveCurrentPlayerIfPostponed queues it once AppConfig's interval has
 * passed since the last AWS save. Results reach callers through clientOnLoaded, either at once
 * from disk or later from the load manager's success callback.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using System;
using Amazon.DynamoDBv2;

namespace GarvaNo {
    public class DataAccess {
        // Used to control save for AWS. Inherently unreliable operation since we can loose the internet connection in PC or Mobile
        static bool savePlayerToAWSPostponed = false;
        
        /// <summary>
        /// Starts far below zero, so the first postponed save after startup passes the interval
        /// check at once for any interval under about 100000 seconds.
        /// </summary>
        static float lastPlayerSavedToAWSTime = -100000;

        public static void LoadAppConfig(Action onWaiting, FuncVoidObject clientOnLoaded) {
            var loadRequest = new LoadRequest {
                FuncName = "LoadAppConfig",
                OnWaiting = onWaiting,
                ClientOnLoaded = clientOnLoaded,
                LoadDelegate = (onFailed, onLoaded) => AWSDA.LoadAppConfig(onFailed, onLoaded)
            };
            AWSLoadManager.AddLoadRequest(loadRequest);
        }

        public static void SaveAttack(Attack attack) {
            // Save to Local Disk
            var attackRow = AttackRow.GetAttackRowFromAttack(attack);
            LocalDiskDA.SaveAttackToLocalDisk(attackRow);
            // Only the key is queued, and AWSSaveManager rereads this local record when it sends,
            // so the local write must happen first.
            AWSSaveManager.EnsureSaveToAWS(attackRow.GetKey());
        }

        public static void QueryAttacks(string attackedUniqueId, ushort lastXHours, 
            Action onWaiting, FuncVoidObject clientOnLoaded) {
            var loadRequest = new LoadRequest {
                FuncName = "QueryAttacks",
                OnWaiting = onWaiting,
                ClientOnLoaded = clientOnLoaded,
                LoadDelegate = (onFailed, onLoaded) => AWSDA.QueryAttacks(attackedUniqueId, lastXHours, onFailed, onLoaded)
            };
            AWSLoadManager.AddLoadRequest(loadRequest);
        }

        public static void SaveCurrentPlayer(Player player, bool forceSaveToAWS){
			// Save to Local Disk
			var playerRow = PlayerRow.GetPlayerRowFromPlayer(player);
			LocalDiskDA.SavePlayerToLocalDisk(playerRow);
            // A forced save also resets the timer, so a postponed save that follows soon after
            // waits the full interval again.
            if (forceSaveToAWS)
            {
                savePlayerToAWSPostponed = false;
                lastPlayerSavedToAWSTime = Time.time;

                AWSSaveManager.EnsureSaveToAWS(playerRow.GetKey());
            }
            else
            {// Postpone to a later moment, this way we gain some time ant reduce costs
                savePlayerToAWSPostponed = true;
            }
        }

        public static void SaveCurrentPlayerIfPostponed(Player player)
        {
            if (savePlayerToAWSPostponed)
            {
                // Example: with a 60-second interval and the last AWS save at 100 s, the first
                // call after 160 s queues the save; earlier calls do nothing and leave the flag
                // set.
                if (Time.time - lastPlayerSavedToAWSTime > AppConfig.Instance.PlayerSaveToAwsIntervalSecs)
                {
                    savePlayerToAWSPostponed = false;
                    lastPlayerSavedToAWSTime = Time.time;

                    // The row is rebuilt from the given player, so the local copy and the queued
                    // save reflect its current state.
                    var playerRow = PlayerRow.GetPlayerRowFromPlayer(player);
                    LocalDiskDA.SavePlayerToLocalDisk(playerRow);
                    AWSSaveManager.EnsureSaveToAWS(playerRow.GetKey());
                }
            }
        }

        /// <summary>
        /// Call LoadPlayer, and returned callback will be called on main thread (inside the call to Update of a MonoBehaviour)
        /// </summary>
        public static void LoadPlayer(string playerUniqueId,
            Action onWaiting, FuncVoidObject clientOnLoaded) {

            var playerRow = LocalDiskDA.LoadPlayerFromLocalDisk(playerUniqueId);
            // When a local copy exists, the callback runs synchronously inside this call,
            // onWaiting is not called and AWS is not asked.
            if (playerRow != null)
            {
				var player = PlayerRow.GetPlayerFromPlayerRow(playerRow);
                if (clientOnLoaded != null)
                    clientOnLoaded(player);
            }
            else
            {
                // Unlike LoadRealm, a player loaded from AWS is not written to local disk.
                var loadRequest = new LoadRequest {
                    FuncName = "LoadPlayer",
                    OnWaiting = onWaiting,
                    ClientOnLoaded = clientOnLoaded,
                    LoadDelegate = (onFailed, onLoaded) => AWSDA.LoadPlayer(playerUniqueId, onFailed, onLoaded),
                    SaveToLocalDiskAfterLoad = null
                };
                AWSLoadManager.AddLoadRequest(loadRequest);
            }
        }
        #region Realm functions
        public static void SaveRealm(Realm realm, string playerUniqueId){
            // Save to Local Disk
		    var realmRow = RealmRow.GetRealmRowFromRealm(realm, playerUniqueId);
		    LocalDiskDA.SaveRealmToLocalDisk(realmRow);
		    AWSSaveManager.EnsureSaveToAWS(realmRow.GetKey());
	    }

        /// <summary>
        /// Call loadRealm, and returned callback will be called on main thread (inside the call to Update of a MonoBehaviour)
        /// </summary>
        public static void LoadRealm(ushort level, string playerUniqueId, ushort realmIndex,
            Action onWaiting, FuncVoidObject clientOnLoaded) {
            // rpk is a 16-bit hash of the level's decimal text. rsk is the player id followed by
            // the realm index as four uppercase hex digits, so index 10 adds 000A. Both must match
            // the key RealmRow builds for the stored row, or the local lookup misses.
            var rpk = RealmRow.CalculateUInt16Hash(level.ToString());
            var rsk = playerUniqueId + realmIndex.ToString("X4");

            var realmRow = LocalDiskDA.LoadRealmFromLocalDisk(rpk, rsk);
            if (realmRow != null)
            {
                var realm = RealmRow.GetRealmFromRealmRow(realmRow);
                if (clientOnLoaded != null)
                    clientOnLoaded(realm);
            }
            else 
            {
                var loadRequest = new LoadRequest {
                    FuncName = "LoadRealm",
                    OnWaiting = onWaiting,
                    ClientOnLoaded = clientOnLoaded,
                    LoadDelegate = (onFailed, onLoaded) => AWSDA.LoadRealm(rpk, rsk, onFailed, onLoaded),
                    //Save to local disk after load
                    SaveToLocalDiskAfterLoad = obj => {
						// Only a Realm result is cached; its row is rebuilt with this call's
						// playerUniqueId.
						var realm = obj as Realm;
						if (realm != null) {
                            var loadedRealmRow = RealmRow.GetRealmRowFromRealm(realm, playerUniqueId);
							LocalDiskDA.SaveRealmToLocalDisk(loadedRealmRow);
						}
					}
                };
                AWSLoadManager.AddLoadRequest(loadRequest);
            }
        }

        public static void FindRealmsToAttack(ushort playerAttackLevel, int maxRealmsToGet, string attackerUniqueId,
            Action onWaiting, FuncVoidObject clientOnLoaded) {
                // rpk is computed as in LoadRealm but from the attack level; these results are
                // never cached locally.
                var rpk = RealmRow.CalculateUInt16Hash((playerAttackLevel).ToString());

                var loadRequest = new LoadRequest {
                    FuncName = "LoadMatchingRealms",
                    OnWaiting = onWaiting,
                    ClientOnLoaded = clientOnLoaded,
                    LoadDelegate = (onFailed, onLoaded) => AWSDA.FindRealmsToAttack(rpk, maxRealmsToGet, attackerUniqueId, onFailed, onLoaded),
                };
                AWSLoadManager.AddLoadRequest(loadRequest);
        }
#endregion Realm functions

    }
}
