/*
 * Describes one kind of building: its id, name, visuals, exploration chance, a defense reward
 * multiplier and an optional per-level hourly reward function. Whether that function is set
 * decides the reward model. Null means an instant reward and non-null means hourly production, so
 * exactly one of the two flags is true.
 */
using System;
using UnityEngine;

namespace GarvaNo
{
    public class BuildingType
    {
        //-------------------------------------------------------
        // properties
        public ushort Id;
        public string Name;
        public FuncInventoryItemUShort RewardPerHour;
        public GameObject Resource;
        public Sprite IconSprite;
        public float ChanceToExplore = 1;
        public float DefenseInstantRewardMultiplier = 1;

        //-------------------------------------------------------
        // properties
        public bool HasInstantReward
        {
            get { return this.RewardPerHour == null; }
        }

        public bool HasRewardPerHour
        {
            get { return this.RewardPerHour != null; }
        }
        //-------------------------------------------------------
        // Object overrides
        public override string ToString()
        {
            return this.Name;
        }
    }
}
