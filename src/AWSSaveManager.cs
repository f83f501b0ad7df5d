/*
 * Keeps a persisted queue of keys whose local records must be sent to AWS, and sends them one at a
 * time with timed retries. EnsureSaveToAWS adds a key unless it is already queued and writes the
 * whole list to player prefs. Every twentieth frame, while AWSDA.AWSSaveInProgress is false,
 * Update sends the first item whose NextRetryUtc has passed. The private CallSaveToAWSNow overload
 * rereads the record from local disk by key prefix and calls the matching AWSDA save. Success
 * drops the item, a NoInternetException retries it, and other failures back off until the delay
 * passes 60 minutes and the item is dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace GarvaNo
{
    public class AWSSaveManager:MonoBehaviour
    {
        /// <summary>
        /// Null means not loaded yet; Awake resets it, and Update or EnsureSaveToAWS fills it from
        /// the stored list on first use.
        /// </summary>
        static List<EnsureSaveItem> ensureSaveItems = null;

        public void Awake()
        {
            // Pending saves from the previous session are reloaded in Update once the player, and
            // so the device id that is their encryption key, is loaded.
            ensureSaveItems = null;
        }

        public void Update()
        {
            if (ensureSaveItems == null && Player.Current != null) ensureSaveItems = LoadEnsureSaveItems();
            // Limit every 20 frames
            if ((Time.frameCount % 20 == 0) && (ensureSaveItems != null) && (ensureSaveItems.Count > 0))
            {
                if (!AWSDA.AWSSaveInProgress)
                {
                    var nowUtc = NTP.DateTimeUtc;
                    // Find an item to be saved
                    foreach (var ensureSaveItem in ensureSaveItems)
                    {
                        // Items are checked in list order; one that is backing off lets later due
                        // items through until its own time comes.
                        if (nowUtc >= ensureSaveItem.NextRetryUtc)
                        {
                            // Do re-entrant save on the ensuresave item
                            CallSaveToAWSNow(ensureSaveItem);
                            break; // Do not try to save more than one item per time
                        }
                    }
                }
                else
                {
                    Debug1.Log("S");
                }
            }
        }


        private static void CallSaveToAWSNow(EnsureSaveItem ensureSaveItem)
        {
            Action onSaveSuccess = () =>
            {
                try
                {
                    AWSDA.AWSSaveInProgress = false;
                    Debug1.Log(ensureSaveItem.Key + " saved to AWS");
                    ensureSaveItems.Remove(ensureSaveItem);
                    SaveEnsureSaveItems(ensureSaveItems);
                    // Only attack keys and realm keys containing _NOPLAYER_ are deleted; other
                    // records, such as the player's, stay as the local copy.
                    RemoveTemporaryKey(ensureSaveItem.Key);
                    UI.HideBlackPanel();
                }
                catch (Exception exOnSaveSuccess)
                {
                    Debug1.Log("Exception in AWSSaveManager.CallSaveToAWSNow.onSaveSuccess " + exOnSaveSuccess.ToString());
                }
            };
            FuncVoidException onSaveFailed = ex =>
            {
                try
                {
                    AWSUtils.DebugLogAWSError("Save " + ensureSaveItem.Key, ex);
                    // This path leaves AWSSaveInProgress true and NextRetryUtc unchanged, so no
                    // other save starts while the retry is pending.
                    if (ex is NoInternetException)
                    {
                        // Retry straight away after some seconds, this will block UI
                        UI.ShowConnectionErrorDialog(() => CallSaveToAWSNow(ensureSaveItem), 0.5f);
                        return;
                    }

                    UI.HideBlackPanel();
                    AWSDA.AWSSaveInProgress = false;
                    // Items made by EnsureSaveToAWS(string) start at 0.3 minutes and grow by 1.3
                    // per failure: 0.3, 0.39, 0.507 and so on. After 21 failures the delay is
                    // about 74 minutes, so the 22nd failure drops the item after about 246 minutes
                    // of waits in total.
                    if (ensureSaveItem.NextPostponeMins > 60)
                    {
                        // Give up, this might be a missing permissions issue
                        // Remove from list
                        ensureSaveItems.Remove(ensureSaveItem);
                        RemoveTemporaryKey(ensureSaveItem.Key);
                    }
                    else
                    {
                        ensureSaveItem.NextRetryUtc = NTP.DateTimeUtc.AddMinutes(ensureSaveItem.NextPostponeMins);
                        ensureSaveItem.NextPostponeMins *= 1.3f; // Exponential backoff
                    }

                    SaveEnsureSaveItems(ensureSaveItems);
                }
                catch (Exception exOnSaveFailed)
                {
                    Debug1.Log("Exception in AWSSaveManager.CallSaveToAWSNow.onSaveFailed " + exOnSaveFailed.ToString()
                        + "\n.... while handling exception ...\n" + ex.ToString());
                }
            };

            CallSaveToAWSNow(ensureSaveItem, onSaveSuccess, onSaveFailed);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, any key starting with Attack qualifies; a
        /// Realm key qualifies only if it also contains _NOPLAYER_.
        /// </summary>
        private static void RemoveTemporaryKey(string key)
        {
            //If key is temporary remove it
            if (key.StartsWith("Attack") ||
                key.StartsWith("Realm") && key.Contains("_NOPLAYER_"))
            {
                PlayerPrefs.DeleteKey(key);
                Debug1.Log("Temporary key"+key+" was removed from Local disk");
            }
        }

        /// <summary>
        /// The queue stores only keys, so the record is reread here and the newest local copy is
        /// what gets sent. In the debug case this returns without calling either callback, so the
        /// item stays queued with AWSSaveInProgress unchanged and Update picks it again.
        /// </summary>
        private static void CallSaveToAWSNow(EnsureSaveItem ensureSaveItem, 
            Action onSaveSuccess, FuncVoidException onSaveFailed)
        {
            if (Constants.DEBUG_PLAYER_UNIQUE_ID != null &&
                Constants.DEBUG_ALLOW_SAVE_WITH_UNIQUE_ID != true) return;

            try
            {
                // Load object from local disk by item key. If already not on local disk do not do anything
                var key = ensureSaveItem.Key;
                if (key.StartsWith("Attack"))
                {
                    var attackRow = LocalDiskDA.LoadAttackFromLocalDiskKey(key);
                    // If the record is gone from disk nothing is sent and the item backs off as a
                    // failed save does, so that later items get their turn.
                    if (attackRow != null)
                    {
                        AWSDA.AWSSaveInProgress = true;
                        AWSDA.SaveAttack(attackRow, onSaveFailed, onSaveSuccess);
                    }
                    else onSaveFailed(new Exception("Not found on local disk"));
                }
                else if (key.StartsWith("Player"))
                {
                    var playerRow = LocalDiskDA.LoadPlayerFromLocalDiskKey(key);
                    if (playerRow != null)
                    {
                        AWSDA.AWSSaveInProgress = true;
                        AWSDA.SavePlayer(playerRow, onSaveFailed, onSaveSuccess);
                    }
                    else onSaveFailed(new Exception("Not found on local disk"));
                }
                else if (key.StartsWith("Realm"))
                {
                    var realmRow = LocalDiskDA.LoadRealmFromLocalDiskKey(key);
                    if (realmRow != null)
                    {
                        AWSDA.AWSSaveInProgress = true;
                        AWSDA.SaveRealm(realmRow, onSaveFailed, onSaveSuccess);
                    }
                    else onSaveFailed(new Exception("Not found on local disk"));
                }
                else
                {
                    Debug1.Log("Unknown key " + key);
                    // An unknown key goes through the normal failure path, so it backs off and is
                    // eventually dropped rather than retried for ever.
                    onSaveFailed(new Exception("Unknown key"));
                }
            }
            catch (Exception ex)
            {
                // No callback runs here, so the item is neither removed nor rescheduled.
                Debug1.Log("Exception in AWSSaveManager.CallSaveToAWSNow "+ex.ToString());
            }
        }

        /// <summary>
        /// DateTime.MinValue makes the new item due at once, and its backoff starts at 0.3 minutes.
        /// </summary>
        public static void EnsureSaveToAWS(string key)
        {
            var ensureSaveItem = new EnsureSaveItem
            {
                Key = key,
                Priority = 100,
                BlockUIAndRetry = true,
                NextRetryUtc = DateTime.MinValue,
                NextPostponeMins = 0.3f,
            };
            EnsureSaveToAWS(ensureSaveItem);
        }

        public static void EnsureSaveToAWS(EnsureSaveItem ensureSaveItem)
        {
            // This can run before Update has loaded the stored list. Loading here keeps the write
            // below from replacing the stored items with a list holding only this one.
            if (ensureSaveItems == null) ensureSaveItems = LoadEnsureSaveItems();

            // Check that item is not already in the list
            foreach (var item in ensureSaveItems)
            {
                // A duplicate key is ignored and the existing item keeps its timing. The newer
                // data is still sent, because the record is reread from disk at send time.
                if (item.Key == ensureSaveItem.Key)
                {
                    Debug1.Log("EnsureSaveToAWS: Save is already scheduled for " + ensureSaveItem.Key);
                    return;
                }
            }

            ensureSaveItems.Add(ensureSaveItem);
            SaveEnsureSaveItems(ensureSaveItems);
        }

        /// <summary>
        /// Layout: an Int32 count, then for each item the length-prefixed key, a byte priority, a
        /// bool, NextRetryUtc as the double from DateUtils.DateToDouble, and a float delay. The
        /// bytes are Base64 encoded; LoadEnsureSaveItems must read the same fields in the same
        /// order.
        /// </summary>
        private static void SaveEnsureSaveItems(List<EnsureSaveItem> ensureSaveItems)
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(ensureSaveItems.Count);
                for (int i = 0; i < ensureSaveItems.Count; i++)
                {
                    bw.Write(ensureSaveItems[i].Key);
                    bw.Write(ensureSaveItems[i].Priority);
                    bw.Write(ensureSaveItems[i].BlockUIAndRetry);
                    bw.Write(DateUtils.DateToDouble(ensureSaveItems[i].NextRetryUtc));
                    bw.Write(ensureSaveItems[i].NextPostponeMins);
                }

                var completeText = Convert.ToBase64String(ms.ToArray());
                LocalDiskDA.SetPlayerPref("EnsureSaveItems", completeText);
            }
        }

        private static List<EnsureSaveItem> LoadEnsureSaveItems()
        {
            var completeText = LocalDiskDA.GetPlayerPref("EnsureSaveItems");
            var ensureSaveItems = new List<EnsureSaveItem>();
            // A missing value, or one GetPlayerPref returns as null, gives an empty list.
            if (!string.IsNullOrEmpty(completeText))
            {
                using (var ms = new MemoryStream(Convert.FromBase64String(completeText)))
                using (var br = new BinaryReader(ms))
                {
                    var itemCount = br.ReadInt32();
                    for (int i = 0; i < itemCount; i++)
                    {
                        ensureSaveItems.Add(new EnsureSaveItem
                        {
                            Key = br.ReadString(),
                            Priority = br.ReadByte(),
                            BlockUIAndRetry = br.ReadBoolean(),
                            NextRetryUtc = DateUtils.DoubleToDate(br.ReadDouble()),
                            NextPostponeMins = br.ReadSingle(),
                        });
                    }
                    Debug1.Log(itemCount + " ensureSaveItem loaded from local");

                    if (br.BaseStream.Position != br.BaseStream.Length)
                        Debug1.Log("LoadLocalPlayerFromLocalDisk: MemoryStream not ended when expected");
                }
            }
            return ensureSaveItems;
        }
    }
}
