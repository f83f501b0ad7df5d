/*
 * Converts a Realm to and from a storage row. The key RPK is a 16-bit hash of the realm level's
 * decimal text. RSK is the owner id followed by the realm index in four hex digits, and
 * GetRealmFromRealmRow splits it back apart. Towers and monster types go into MemoryStreams as a
 * UInt16 count plus fixed-width records. For owner ids containing "_NOPLAYER_", a building's
 * template, type and available quantity are copied into the underscore fields, and a nonzero
 * _AvailableQuantity on load rebuilds that building.
 */
namespace GarvaNo
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>A Dynamo DB Row, prepared for inserting into a Realm</summary>
    internal class RealmRow : BaseRow
    {
        public RealmRow()
        { }

        public UInt16 RPK;

        public string RSK;

        public UInt16 Level;

        public UInt16 PlayerLevel;

        public UInt32 ExpectedAreaCoverage;

        public MemoryStream Towers;

        public MemoryStream MonsterTypes;

        /// <summary>
        /// Set only for "_NOPLAYER_" owners with a positive available quantity. Otherwise all three
        /// fields stay 0, which the loader reads as no building.
        /// </summary>
        public UInt16 _TemplateId;

        public UInt16 _BuildingTypeId;

        public Int32 _AvailableQuantity;

        /// <summary>Returns the Key as complete, one string</summary>
        internal override string GetKey()
        {
            return GetKey(RPK, RSK);
        }

        /// <summary>Returns the Key as complete, one string</summary>
        internal static string GetKey(UInt16 rpk, string rsk)
        {
            // For example, rpk 2572 and rsk "abc001A" give "Realm_2572_abc001A".
            return "Realm_" + rpk + "_" + rsk;
        }

        /// <summary>Prepares a RealmRow from a Realm</summary>
        internal static RealmRow GetRealmRowFromRealm(Realm realm, string playerUniqueId)
        {
            RealmRow ans = new RealmRow();
            // Realms of the same level share an RPK; level 1 hashes "1" to 2572.
            ans.RPK = CalculateUInt16Hash(realm.Level.ToString());
            // "X4" pads to four uppercase hex digits, so index 26 becomes "001A" and the loader
            // can take the last four characters back.
            ans.RSK = playerUniqueId + realm.RealmIndex.ToString("X4");
            ans.Level = realm.Level;
            ans.PlayerLevel = realm.PlayerLevel;
            ans.ExpectedAreaCoverage = realm.ExpectedAreaCoverage;
            if (playerUniqueId.Contains("_NOPLAYER_"))
            {
                UInt16? realmTemplateId = realm.RealmTemplateId;

                if (realmTemplateId.HasValue && realm.Building != null && realm.Building.QuantityAvailableAtLastCollect > 0)
                {
                    ans._TemplateId = realmTemplateId.Value;
                    ans._BuildingTypeId = realm.Building.BuildingType.Id;
                    ans._AvailableQuantity = realm.Building.QuantityAvailableAtLastCollect;
                }
            }
            ans.Towers = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ans.Towers);
            bw.Write((UInt16)(realm.RealmTowers.Length));
            for (int ir = 0; ir < realm.RealmTowers.Length; ir++)
            {
                bw.Write(realm.RealmTowers[ir].TowerTypeId);
                bw.Write(realm.RealmTowers[ir].TowerLevel);
                bw.Write(realm.RealmTowers[ir].PosX);
                bw.Write(realm.RealmTowers[ir].PosZ);
            }
            ans.MonsterTypes = new MemoryStream();
            bw = new BinaryWriter(ans.MonsterTypes);
            bw.Write((UInt16)(realm.MonsterTypes.Length));
            for (int ir = 0; ir < realm.MonsterTypes.Length; ir++)
            {
                bw.Write(realm.MonsterTypes[ir].Id);
            }
            return ans;
        }

        /// <summary>Prepares a Realm from a RealmRow</summary>
        internal static Realm GetRealmFromRealmRow(RealmRow realmRow)
        {
            Realm ans = new Realm();
            // The owner id is everything before the last four characters; an RSK shorter than four
            // characters throws here.
            ans.PPK = realmRow.RSK.Substring(0, realmRow.RSK.Length - 4);
            ans.RealmIndex = UInt16.Parse(realmRow.RSK.Substring(realmRow.RSK.Length - 4), NumberStyles.HexNumber);
            ans.Level = realmRow.Level;
            ans.PlayerLevel = realmRow.PlayerLevel;
            ans.ExpectedAreaCoverage = realmRow.ExpectedAreaCoverage;
            // A nonzero quantity is the marker written only on the "_NOPLAYER_" path. The rebuilt
            // building always gets level 1 and DateTime.MinValue as its last collect, since
            // neither is stored.
            if (realmRow._AvailableQuantity != 0)
            {
                string realmTemplateName = RealmTemplate.GetRealmTemplateName(realmRow._TemplateId);
                BuildingType buildingType = null;
                if (BalanceParams.BuildingTypeDict.TryGetValue(realmRow._BuildingTypeId, out buildingType) && realmTemplateName != null && buildingType != null)
                {
                    ans.RealmTemplateName = realmTemplateName;
                    ans.Building = new Building
                    {
                        BuildingType = buildingType,
                        Level = 1,
                        LastCollectUtc = DateTime.MinValue,
                        QuantityAvailableAtLastCollect = realmRow._AvailableQuantity,
                        Realm = ans,
                    };
                }
            }
            using (BinaryReader br = new BinaryReader(realmRow.Towers))
            {
                // Towers are stored as a UInt16 count, then for each tower a UInt16 type id, a
                // UInt16 level and Int16 X and Z positions, in the writer's order.
                UInt16 count = br.ReadUInt16();
                ans.RealmTowers = new RealmTower[count];
                for (int ir = 0; ir < count; ir++)
                {
                    ans.RealmTowers[ir].TowerTypeId = br.ReadUInt16();
                    ans.RealmTowers[ir].TowerLevel = br.ReadUInt16();
                    ans.RealmTowers[ir].PosX = br.ReadInt16();
                    ans.RealmTowers[ir].PosZ = br.ReadInt16();
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Debug1.Log("GetRealmFromRealmRow: MemoryStream not ended when expected");
                }
            }
            using (BinaryReader br = new BinaryReader(realmRow.MonsterTypes))
            {
                UInt16 count = br.ReadUInt16();
                ans.MonsterTypes = new MonsterType[count];
                for (UInt16 ir = 0; ir < count; ir++)
                {
                    UInt16 monsterTypeId = br.ReadUInt16();
                    MonsterType monsterType = null;
                    if (BalanceParams.MonsterTypeDict.TryGetValue(monsterTypeId, out monsterType))
                    {
                        ans.MonsterTypes[ir] = monsterType;
                    }
                    else
                    {
                        // Unknown monster ids fall back to the first monster type, so the array
                        // keeps its length and has no null entries.
                        ans.MonsterTypes[ir] = BalanceParams.AllMonsterTypes[0];
                    }
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    Debug1.Log("GetRealmFromRealmRow: MemoryStream not ended when expected");
                }
            }
            return ans;
        }

        /// <summary>
        /// Adds each character code and then multiplies by 787, wrapping in 16 bits. For "1": 787 +
        /// 49 = 836, and 836 × 787 = 657932, which wraps to 2572.
        /// </summary>
        public static UInt16 CalculateUInt16Hash(string input)
        {
            UInt16 hash = 787; //Initalization constant
            for (int i = 0; i < input.Length; i++)
            {
                hash += input[i];
                hash *= 787;
            }
            return hash;
        }
    }
}
