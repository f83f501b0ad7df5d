/*
 * Converts a Player to and from a storage row keyed by "Player_" plus the player's unique ID.
 * Scalar fields are copied directly. Inventory, realms and extra parameters each go into their own
 * MemoryStream through BinaryWriter, and GetPlayerFromPlayerRow reads them back with BinaryReader
 * in the same field order and widths. Each stream starts with a count, so writer and reader must
 * agree field by field. Trailing bytes after reading only produce a log message.
 */
namespace GarvaNo
{
    using System;
    using System.IO;

    /// <summary>A Dynamo DB Row, prepared for inserting into a Player</summary>
    internal class PlayerRow : BaseRow
    {
        public PlayerRow()
        {
        }

        public string PPK;

        public int Level;

        public uint Score;

        /// <summary>
        /// Layout: a UInt16 entry count, then for each entry a UInt16 item-type id and a Single
        /// quantity.
        /// </summary>
        public MemoryStream Inventory;

        /// <summary>
        /// Layout: an Int32 count, then for each realm five UInt16 fields (realm level, realm
        /// index, template id, building type id, building level), a double last-collect time and an
        /// Int32 quantity.
        /// </summary>
        public MemoryStream Realms;

        /// <summary>
        /// Layout: a UInt16 count and (UInt16 id, UInt16 value) pairs, then a UInt16 count and
        /// (UInt16 id, UInt32 value) pairs.
        /// </summary>
        public MemoryStream OtherParams;

        /// <summary>Returns the Key as complete, one string</summary>
        internal override string GetKey()
        {
            return GetKey(PPK);
        }

        /// <summary>Returns the Key as complete, one string</summary>
        internal static string GetKey(string ppk)
        {
            // For example, ppk "abc" gives "Player_abc".
            return "Player_" + ppk;
        }

        /// <summary>Prepares a PlayerRow from a Player</summary>
        internal static PlayerRow GetPlayerRowFromPlayer(Player player)
        {
            PlayerRow ans = new PlayerRow();
            ans.PPK = player.UniqueID;
            ans.Level = player.Level;
            ans.Score = player.Score;
            ans.Inventory = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ans.Inventory);
            // The count is narrowed to UInt16 to match ReadUInt16 on load. Keys and values are
            // written with their own types, which the reader expects to be UInt16 and float.
            bw.Write((UInt16)(player.InventoryDict.Count));
            foreach (var dictKeyValuePair in player.InventoryDict)
            {
                bw.Write(dictKeyValuePair.Key);
                bw.Write(dictKeyValuePair.Value);
            }
            ans.Realms = new MemoryStream();
            bw = new BinaryWriter(ans.Realms);
            // Only realms with a template id are stored, and their count must come first, so a
            // separate pass counts them. Three realms with one lacking a template write 2, then
            // two records.
            int realmCount = 0;
            for (int ir = 0; ir < player.Realms.Count; ir++)
            {
                if (player.Realms[ir].RealmTemplateId.HasValue)
                {
                    realmCount++;
                }
            }
            bw.Write(realmCount);
            for (int ir = 0; ir < player.Realms.Count; ir++)
            {
                UInt16? RealmTemplateId = player.Realms[ir].RealmTemplateId;
                if (RealmTemplateId.HasValue)
                {
                    // Building fields are read with no null check, so every realm with a template
                    // id must have a Building.
                    bw.Write(player.Realms[ir].Level);
                    bw.Write(player.Realms[ir].RealmIndex);
                    bw.Write((UInt16)RealmTemplateId);
                    bw.Write(player.Realms[ir].Building.BuildingType.Id);
                    bw.Write(player.Realms[ir].Building.Level);
                    // The date is stored as a double through DateUtils and restored with
                    // DoubleToDate on load.
                    bw.Write(DateUtils.DateToDouble(player.Realms[ir].Building.LastCollectUtc));
                    bw.Write(player.Realms[ir].Building.QuantityAvailableAtLastCollect);
                }
            }
            ans.OtherParams = new MemoryStream();
            bw = new BinaryWriter(ans.OtherParams);
            PlayerParameter16[] p16 = player.GetPlayerParams16FromPlayer();
            bw.Write((UInt16)(p16.Length));
            for (int ip = 0; ip < p16.Length; ip++)
            {
                bw.Write(p16[ip].ID);
                bw.Write(p16[ip].Value);
            }
            PlayerParameter32[] p32 = player.GetPlayerParams32FromPlayer();
            bw.Write((UInt16)(p32.Length));
            for (int ip = 0; ip < p32.Length; ip++)
            {
                bw.Write(p32[ip].ID);
                bw.Write(p32[ip].Value);
            }
            return ans;
        }

        /// <summary>Prepares a Player from a PlayerRow</summary>
        internal static Player GetPlayerFromPlayerRow(PlayerRow playerRow)
        {
            Player ans = new Player();
            ans.UniqueID = playerRow.PPK;
            ans.Level = playerRow.Level;
            ans.Score = playerRow.Score;
            // Disposing the BinaryReader also closes the row's stream, so each stream can be read
            // only once through this method.
            using (BinaryReader br = new BinaryReader(playerRow.Inventory))
            {
                UInt16 len = br.ReadUInt16();
                for (int ips = 0; ips < len; ips++)
                {
                    UInt16 countKey = br.ReadUInt16();
                    float countValue = br.ReadSingle();
                    float oldValue = 0;
                    // Repeated keys are merged by adding their quantities, so entries of 5 and 3
                    // for the same id load as 8.
                    if (ans.InventoryDict.TryGetValue(countKey, out oldValue))
                    {
                        ans.InventoryDict[countKey] = oldValue + countValue;
                    }
                    else
                    {
                        ans.InventoryDict.Add(countKey, countValue);
                    }
                }
                // Leftover bytes mean the layout differs from what was read. This is only logged,
                // and loading continues.
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Debug1.Log("GetPlayerFromPlayerRow.Inventory: MemoryStream not ended when expected");
                }
            }
            using (BinaryReader br = new BinaryReader(playerRow.Realms))
            {
                int count = br.ReadInt32();
                for (int ips = 0; ips < count; ips++)
                {
                    UInt16 realmLevel = br.ReadUInt16();
                    UInt16 realmIndex = br.ReadUInt16();
                    UInt16 realmTemplateId = br.ReadUInt16();
                    UInt16 buildingTypeId = br.ReadUInt16();
                    UInt16 buildingLevel = br.ReadUInt16();
                    DateTime lastCollectUtc = DateUtils.DoubleToDate(br.ReadDouble());
                    Int32 quantityAvailableAtLastCollect = br.ReadInt32();
                    // All seven fields are read before validation, so a skipped realm still
                    // consumes its bytes and the next record stays aligned.
                    string realmTemplateName = RealmTemplate.GetRealmTemplateName(realmTemplateId);
                    BuildingType buildingType;
                    // A realm whose template id has no name, or whose building type id is unknown,
                    // is dropped without a message.
                    if (realmTemplateName != null && BalanceParams.BuildingTypeDict.TryGetValue(buildingTypeId, out buildingType))
                    {
                        Realm realm = new Realm
                        {
                            RealmIndex = realmIndex,
                            RealmTemplateName = realmTemplateName,
                            Level = realmLevel,
                            Building = new Building
                            {
                                BuildingType = buildingType,
                                Level = buildingLevel,
                                LastCollectUtc = lastCollectUtc,
                                QuantityAvailableAtLastCollect = quantityAvailableAtLastCollect,
                            },
                        };
                        ans.Realms.Add(realm);
                        // The building's back-reference to its realm is set only after the realm
                        // object exists, since the initializer cannot refer to it.
                        realm.Building.Realm = realm;
                    }
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Debug1.Log("GetPlayerFromPlayerRow.Realms: MemoryStream not ended when expected");
                }
            }
            using (BinaryReader br = new BinaryReader(playerRow.OtherParams))
            {
                UInt16 count = br.ReadUInt16();

                PlayerParameter16[] player16s = new PlayerParameter16[count];
                for (UInt16 ips = 0; ips < count; ips++)
                {
                    player16s[ips] = new PlayerParameter16(br.ReadUInt16(), br.ReadUInt16());
                }
                // The parameters are applied in the order they were written: all 16-bit values
                // first, then all 32-bit values.
                ans.ApplyPlayerParams16ToPlayer(player16s);

                count = br.ReadUInt16();
                PlayerParameter32[] player32s = new PlayerParameter32[count];
                for (UInt16 ips = 0; ips < count; ips++)
                {
                    player32s[ips] = new PlayerParameter32(br.ReadUInt16(), br.ReadUInt32());
                }
                ans.ApplyPlayerParams32ToPlayer(player32s);

                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Debug1.Log("GetPlayerFromPlayerRow.OtherParams: MemoryStream not ended when expected");
                }
            }

            return ans;
        }
    }
}
