namespace GarvaNo
{
    using System;

    /// <summary>Describes an Inventory Item Type (like Green Crystal)</summary>
    public class ResourceInventoryItemType : InventoryItemType
    {
        public ResourceInventoryItemType()
        {
        }
    } // ResourceInventoryItemType
}
