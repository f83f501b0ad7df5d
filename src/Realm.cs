/*
 * Describes one realm as a template plus a placed building, tower data, levels, allowed monster
 * types and a list of attacks against it. GetRandomRealm builds a fresh realm with a random
 * template and a building drawn from the exploration chance distribution. It links the building
 * back to the realm and seeds the building's production stock. The Attacks list the realm owns is
 * what Building replays and prunes when it computes collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
    //-----------------------------------------------------------------------------------------------------------
    // Player Realm
    //
    // Represents a realm owned by a player
    public class Realm : RealmTemplate
    {
        //---------------------------------------------------------
        // properties

        //  Realms
        public Building Building;
        public UInt16 RealmIndex;
        public RealmTower[] RealmTowers;
        public UInt16 Level;
        public string PPK;
        public MonsterType[] MonsterTypes;
        public UInt32 ExpectedAreaCoverage;
        public UInt16 PlayerLevel;
       
        // attacks
        public List<Attack> Attacks = new List<Attack>();

        public static Realm GetRandomRealm(UInt16 buildingLevel)
        {

            Realm realm = new Realm();

            // A non-null debug constant forces one template name instead of a random pick.
            if (Constants.DEBUG_REALM_NAME == null)
            {
                realm.RealmTemplateName = ArrayUtils.GetRandomString(RealmTemplate.RealmTemplatesList);
            }
            else
            {
                realm.RealmTemplateName = Constants.DEBUG_REALM_NAME;
            }

            // The index from the chance distribution is used directly on
            // BalanceParams.BuildingTypes, so both must list types in the same order.
            int selectedBuilding = ProbabilityUtils.ChoseUsingChanceDistribution(BalanceParams.BuildingsChanceToExploreDistribution);
            realm.Building = new Building()
            {
                BuildingType = BalanceParams.BuildingTypes[selectedBuilding],
                Level = buildingLevel,
                LastCollectUtc = NTP.DateTimeUtc,
            };

            // The back-reference lets the building's collect calculation reach this realm's
            // Attacks.
            realm.Building.Realm = realm;

            if (realm.Building.HasRewardPerHour)
            {
                // Stock is a linear function of level in hours, randomly varied, then converted to
                // units: e.g. A = 2 and B = 10 at level 3 give 16 h; with 20% variation that is
                // 12.8–19.2 h, and at 10 per hour 128–192 units after rounding.
                float generatedHours = AppConfig.Instance.MineAvailableQuantityHoursEqA * buildingLevel + AppConfig.Instance.MineAvailableQuantityHoursEqB;
                generatedHours *= UnityEngine.Random.Range(1 - AppConfig.Instance.MineAvailableQuantityVariationPerc, 1 + AppConfig.Instance.MineAvailableQuantityVariationPerc);
                realm.Building.QuantityAvailableAtLastCollect = Mathf.RoundToInt(generatedHours * realm.Building.RewardPerHour.Quantity);
            }

            return realm;
        }

        public bool CanBeAttackedByAnyMonsterType(MonsterType[] monsterTypes)
        {
            // Matches by Id, not by reference; returns false when either array is empty.
            foreach (MonsterType monsterTypeParam in monsterTypes)
            {
                foreach (MonsterType monsterType in this.MonsterTypes)
                {
                    if (monsterTypeParam.Id == monsterType.Id)
                        return true;
                }
            }
            return false;
        }

        public string MonstersShortDescr
        {
            get
            {
                return MonsterType.GetMonstersNames(this.MonsterTypes);
            }
        }
    }
}
