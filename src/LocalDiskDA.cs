/*
 * Stores attack, player and realm rows, and other values, in Unity PlayerPrefs in encrypted form.
 * Each Save method writes a version number and the row's fields with a BinaryWriter, Base64
 * encodes the bytes and passes them to SetPlayerPref under the row's key. The matching Load method
 * reads the fields back in the same order and returns null when GetPlayerPref gives nothing. Both
 * pref methods build the password from the cached device id, so that id must be the same when a
 * value is written and when it is read.
 */
using UnityEngine;
using System;
using System.IO;
using Amazon.Runtime.Internal.Transform;

namespace GarvaNo
{
    public class LocalDiskDA
    {
		/// <summary>
		/// Filled by LoadDeviceUniqueId and SaveDeviceUniqueId and used in every GetPlayerPref and
		/// SetPlayerPref password.
		/// </summary>
		static string duiCachedForEncryption = null;//I use a cache in order do not need to re-read this PlayerPref each time (it is quite slow)

		internal static void SaveAttackToLocalDisk(AttackRow attackRow){
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter bw = new BinaryWriter(ms)) {
				// The fields must be written in exactly the order LoadAttackFromLocalDiskKey reads
				// them.
				ushort structVersion = 1;
				bw.Write(structVersion);
                // BinaryWriter.Write throws on a null string, so every string field of the row
                // must be set.
                bw.Write(attackRow.PPK);
				bw.Write(attackRow.DateTimeUtc);

				bw.Write(attackRow.AttackId);
				bw.Write(attackRow.RealmIndex);
				bw.Write(attackRow.AttackerPPK);
				bw.Write(attackRow.Plundered);

				var completeText = Convert.ToBase64String(ms.ToArray());
                SetPlayerPref(attackRow.GetKey(), completeText);
                Debug1.Log("Attack saved locally");
			}
		}

		internal static AttackRow LoadAttackFromLocalDisk(string ppk, string dateTimeUtc){
			return LoadAttackFromLocalDiskKey(AttackRow.GetKey(ppk, dateTimeUtc));
		}

		internal static AttackRow LoadAttackFromLocalDiskKey(string key) {
            var completeText = GetPlayerPref(key);
			if (string.IsNullOrEmpty(completeText)) {
                Debug1.Log("Attack not found on local disk");
				return null;
			}

            var attackRow = new AttackRow();
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(completeText)))
			using (BinaryReader br = new BinaryReader(ms)) {
				// Read so the following reads line up; the fields after it are read in the version
				// 1 layout.
				var structVersion = br.ReadUInt16();

                attackRow.PPK = br.ReadString();
				attackRow.DateTimeUtc = br.ReadString();
                attackRow.AttackId = br.ReadString();
				attackRow.RealmIndex = br.ReadUInt16();
				attackRow.AttackerPPK = br.ReadString();
				attackRow.Plundered = br.ReadUInt16();

				// Trailing bytes are only logged. Data that is too short makes the Read calls
				// throw EndOfStreamException, which this method does not catch.
				if (br.BaseStream.Position != br.BaseStream.Length)
					Debug1.Log("LoadAttackFromLocalDisk: MemoryStream not ended when expected");
			}

            Debug1.Log("Attack loaded from local disk");
            return attackRow;
        }

		internal static void SavePlayerToLocalDisk(PlayerRow playerRow){
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter bw = new BinaryWriter(ms)) {
				ushort structVersion = 1;
				bw.Write(structVersion);
				bw.Write(playerRow.PPK);
				bw.Write(playerRow.Level);
				bw.Write(playerRow.Score);

				// Each stream is written as an Int32 byte count followed by its bytes; ToArray
				// copies the whole stream whatever its Position.
				var array = playerRow.Inventory.ToArray ();
				bw.Write (array.Length);
				bw.Write (array);

				array = playerRow.Realms.ToArray ();
				bw.Write (array.Length);
				bw.Write (array);

				array = playerRow.OtherParams.ToArray ();
				bw.Write (array.Length);
				bw.Write (array);

				var completeText = Convert.ToBase64String(ms.ToArray());
                SetPlayerPref(playerRow.GetKey(), completeText);
				Debug1.Log("Player saved locally");
			}
		}

		internal static PlayerRow LoadPlayerFromLocalDisk(string ppk){
			return LoadPlayerFromLocalDiskKey (PlayerRow.GetKey (ppk));
		}

		internal static PlayerRow LoadPlayerFromLocalDiskKey(string key) {
            var completeText = GetPlayerPref(key);
			if (string.IsNullOrEmpty(completeText)) {
                Debug1.Log("Player not found on local disk");
				return null;
			}

			var playerRow = new PlayerRow ();
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(completeText)))
			using (BinaryReader br = new BinaryReader(ms)) {
				var structVersion = br.ReadUInt16();

                playerRow.PPK = br.ReadString();
				playerRow.Level = br.ReadInt32();
				playerRow.Score = br.ReadUInt32();
                var len = br.ReadInt32();
                // A stored count of 5 reads exactly the next 5 bytes into a new MemoryStream.
                // ReadBytes returns fewer bytes instead of throwing if the data ends early.
                playerRow.Inventory = new MemoryStream(br.ReadBytes (len));
                len = br.ReadInt32();
                playerRow.Realms = new MemoryStream(br.ReadBytes(len));
                len = br.ReadInt32();
                playerRow.OtherParams = new MemoryStream(br.ReadBytes(len));

				if (br.BaseStream.Position != br.BaseStream.Length)
					Debug1.Log("LoadLocalPlayerFromLocalDisk: MemoryStream not ended when expected");
			}

            Debug1.Log("Player loaded from local disk");
            return playerRow;
        }

		internal static void SaveRealmToLocalDisk(RealmRow realmRow){
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter bw = new BinaryWriter(ms)) {
				ushort structVersion = 1;
				bw.Write(structVersion);
                bw.Write(realmRow.RPK);
                bw.Write(realmRow.RSK);
				bw.Write(realmRow.Level);
				bw.Write(realmRow.PlayerLevel);
				bw.Write(realmRow.ExpectedAreaCoverage);
				bw.Write(realmRow._TemplateId);
				bw.Write(realmRow._BuildingTypeId);
				bw.Write(realmRow._AvailableQuantity);

                var array = realmRow.Towers.ToArray();
                // Realm streams get a UInt16 length, not the Int32 used for player streams, so
                // LoadRealmFromLocalDiskKey must read them with ReadUInt16.
                bw.Write((ushort)array.Length);
                bw.Write(array);

                array = realmRow.MonsterTypes.ToArray();
                bw.Write((ushort)array.Length);
                bw.Write(array);

				var completeText = Convert.ToBase64String(ms.ToArray());
                SetPlayerPref(realmRow.GetKey(), completeText);
                Debug1.Log("Realm saved locally");
			}
		}

		internal static RealmRow LoadRealmFromLocalDisk(ushort rpk, string rsk){
			return LoadRealmFromLocalDiskKey (RealmRow.GetKey (rpk, rsk));
		}

		internal static RealmRow LoadRealmFromLocalDiskKey(string key){
            var completeText = GetPlayerPref(key);
			if (string.IsNullOrEmpty(completeText)) {
                Debug1.Log("Realm not found on local disk");
				return null;
			}

			var realmRow = new RealmRow ();
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(completeText)))
			using (BinaryReader br = new BinaryReader(ms)) {
				var structVersion = br.ReadUInt16();

				realmRow.RPK = br.ReadUInt16();
                realmRow.RSK = br.ReadString();
				realmRow.Level = br.ReadUInt16();
				realmRow.PlayerLevel = br.ReadUInt16();
				realmRow.ExpectedAreaCoverage = br.ReadUInt32();
				realmRow._TemplateId = br.ReadUInt16();
				realmRow._BuildingTypeId = br.ReadUInt16();
				realmRow._AvailableQuantity = br.ReadInt32();
                var len = br.ReadUInt16();
                realmRow.Towers = new MemoryStream(br.ReadBytes((int)len));
                len= br.ReadUInt16();
                realmRow.MonsterTypes = new MemoryStream(br.ReadBytes((int)len));

                if (br.BaseStream.Position != br.BaseStream.Length)
					Debug1.Log("LoadRealmFromLocalDisk: MemoryStream not ended when expected");
			}

            Debug1.Log("Realm loaded from local disk");
            return realmRow;
        }

		#region Player Prefs

        const string DUI_KEY = "DUI"; // Device Unique Id

        /// <summary>
        /// Added to every value before encryption and checked after decryption; decrypted text
        /// without it is treated as absent.
        /// </summary>
        static string VAL_SUFFIX = "]1";
        /// <summary>
        /// Appended to the cached device id to form the encryption password.
        /// </summary>
        static string PASS_SUFFIX = "%$|";

        public static string LoadDeviceUniqueId() { // Device Unique Id
            // With null as the default, a missing entry returns null, and that null becomes the
            // cached id.
            var result = UnityEngine.PlayerPrefs.GetString(DUI_KEY, null);
            duiCachedForEncryption = result;
            return result;
		}

		public static void SaveDeviceUniqueId(string deviceUniqueId){
            // With a debug player id set, the id is neither cached nor stored, so encryption keeps
            // using whatever id was cached before.
            if (Constants.DEBUG_PLAYER_UNIQUE_ID == null)
            {
                duiCachedForEncryption = deviceUniqueId;
                UnityEngine.PlayerPrefs.SetString(DUI_KEY, deviceUniqueId);
            }
		}

        public static string GetPlayerPref(string key)
        {
            var crypted = UnityEngine.PlayerPrefs.GetString(key);
            // The password is the cached device id followed by PASS_SUFFIX, the same one
            // SetPlayerPref uses.
            var result = CryptoUtils.Decrypt(string.Empty + crypted, duiCachedForEncryption + PASS_SUFFIX);
            if (result == null) return null;
            if (!result.EndsWith(VAL_SUFFIX)) return null; // Error when decompressing
            // Strips the suffix, so a decrypted "abc]1" returns "abc".
            return result.Substring(0, result.Length - VAL_SUFFIX.Length);
        }

        public static void SetPlayerPref(string key, string val)
        {
            // In the same debug case that stops AWSSaveManager from sending, nothing is written to
            // player prefs at all.
            if (Constants.DEBUG_PLAYER_UNIQUE_ID != null &&
                Constants.DEBUG_ALLOW_SAVE_WITH_UNIQUE_ID != true) return;

            var encrypted = CryptoUtils.Encrypt(string.Empty + val + VAL_SUFFIX, duiCachedForEncryption + PASS_SUFFIX);
            UnityEngine.PlayerPrefs.SetString(key, string.Empty + encrypted);
        }

        #endregion
    }
}
