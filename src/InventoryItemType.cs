namespace GarvaNo
{
    using System;
    using UnityEngine;

    /// <summary>Describes an Inventory Item Type (like Green Crystal)</summary>
    public class InventoryItemType
    {
        public InventoryItemType()
        {
        }

        /// <summary>Gets if the Id matches an existing crystal id</summary>
        public bool IsCrystal
        {
            get
            {
                // Only the three crystal ids from BalanceParams count; comparison is by id, not by
                // reference.
                return (Id == BalanceParams.INVENTORY_TYPE_GREEN_CRYSTAL.Id ||
                    Id == BalanceParams.INVENTORY_TYPE_RED_CRYSTAL.Id ||
                    Id == BalanceParams.INVENTORY_TYPE_BLUE_CRYSTAL.Id);
            }
        }

        public ushort Id;

        public string Name;

        public string NamePlural;

        /// <summary>The minimum player level required to get this item</summary>
        public int MinPlayerLevel;

        public Sprite IconSprite;

        /// <summary>
        /// Scale applied to the icon when displayed; defaults to full size.
        /// </summary>
        public float IconDisplayRelSize = 1;
    }
}
