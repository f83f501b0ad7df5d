/*
 * Plain data snapshot filled by Building.GetBuildingInfo with the building's type, level, hourly
 * reward and computed collect, plunder and remaining amounts.
 */
using UnityEngine;

namespace GarvaNo
{
    public class BuildingInfo
    {
        //-------------------------------------------------------
        // properties

        public BuildingType BuildingType;
        public ushort Level;
        public InventoryItem RewardPerHour;
        public InventoryItem PlunderedSinceLastCollect;
        public InventoryItem RemainingQuantity;
        public InventoryItem ToCollectNow;
    }
}
