/*
 * Pairs an inventory item type with a float quantity and turns it into display text and an
 * optional action. GetInventoryItemDetails branches on the runtime type. Tower and monster shard
 * types get a have/needed count and an action that spends the shards, applies the unlock to
 * Player.Current, refreshes the UI and saves. Every other type gets plain resource text with no
 * action. GetRareInventoryItems is a static random roll over all item types that yields finds for
 * rare types, capped so shard finds never exceed what is still needed.
 */
namespace GarvaNo
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    public class InventoryItem
    {
        public InventoryItemType InventoryItemType;

        /// <summary>
        /// Stored as a float, but most texts format it with "#,##0", which rounds to a whole
        /// number: 12.6 displays as "13". Description instead keeps one decimal.
        /// </summary>
        public float Quantity;

        /// <summary>Gets the Resource Inventory Item Details</summary>
        public InventoryItemDetails GetInventoryItemDetails()
        {
            // The two shard types derive from RareInventoryItemType separately, so at most one
            // test matches. Any other type, including a rare type that is neither shard kind, gets
            // the resource text.
            if (this.InventoryItemType is TowerShardInventoryItemType)
            {
                return GetTowerShardInventoryItemDetails();
            }
            else if (this.InventoryItemType is MonsterShardInventoryItemType)
            {
                return GetMonsterShardInventoryItemDetails();
            }
            else
            {
                return GetResourceInventoryItemDetails();
            }
        }

        /// <summary>Gets the Resource Inventory Item Details</summary>
        private InventoryItemDetails GetResourceInventoryItemDetails()
        {
            // The singular name is chosen only when Quantity is exactly 1.0f, so 0 or 2 use
            // NamePlural. With ShowAction false, ActionName, EnableAction and Action keep their
            // defaults, and the long text is the same for every resource type.
            InventoryItemDetails ans = new InventoryItemDetails()
            {
                ShortDescription = string.Format("{0:#,##0} {1}", Quantity, Quantity == 1.0f ? InventoryItemType.Name : InventoryItemType.NamePlural),
                LongDescriptionRtf = "Crystals are the main resource in this world",
                ShowAction = false,
            };
            return ans;
        }

        /// <summary>Gets the TowerShard Inventory Item Details</summary>
        private InventoryItemDetails GetTowerShardInventoryItemDetails()
        {
            InventoryItemDetails ans = new InventoryItemDetails();
            TowerShardInventoryItemType towerShardInventoryItemType = (TowerShardInventoryItemType)this.InventoryItemType;
            // Shows progress as have/needed followed by the name: Quantity 7 with 10 required
            // gives "7 / 10" and the plural name.
            ans.ShortDescription = string.Format("{0:#,##0} / {1:#,##0} {2}",
                Quantity, towerShardInventoryItemType.RequiredToActivateTower,
                Quantity == 1.0f ? InventoryItemType.Name : InventoryItemType.NamePlural);
            StringBuilder sb = new StringBuilder();
            // Activation is allowed once the held amount reaches the threshold or exceeds it, so
            // 10 of 10 is enough.
            bool enoughShards = (Quantity >= towerShardInventoryItemType.RequiredToActivateTower);
            TowerLevelUpgrade towerLevelUpgrade = TowerLevelUpgrade.GetTowerLevelUpgrade(towerShardInventoryItemType.TowerTypeId);
            // Without an upgrade entry for this tower, the long description stays empty, but the
            // action button is still set up below.
            if (towerLevelUpgrade != null)
            {
                sb.AppendLine(towerLevelUpgrade.TowerType.Description);
                // These are Unity rich-text color tags: black when activation is possible, maroon
                // when more shards are needed. The closing tag goes on its own line.
                sb.Append(enoughShards ? "<color=black>" : "<color=maroon>");
                sb.AppendLine(enoughShards ? "Enough shards for tower activation" : "More shards are needed for tower activation");
                sb.AppendLine("</color>");
            }
            ans.LongDescriptionRtf = sb.ToString();
            ans.ShowAction = true;
            ans.ActionName = "Activate Tower";
            // When too few shards are held, Action stays null and the button is shown disabled
            // under the same name.
            if (enoughShards)
            {
                ans.EnableAction = true;
                // The steps run in this order: spend this item through Pay, raise the tower level
                // by one, clear the UI selection before the inventory view is rebuilt, then save
                // the player.
                ans.Action = () =>
                {
                    Player.Current.Pay(this);
                    Player.Current.IncreaseTowerLevel(towerShardInventoryItemType.TowerTypeId, 1);
                    UI.Instance.SelectedInventoryItem = null;
                    UI.Instance.RefreshInventory();
                    Player.Current.SaveCurrentPlayer(false);
                };
            }
            else
            {
                ans.EnableAction = false;
            }
            return ans;
        }

        /// <summary>Gets the MonsterShard Inventory Item Details</summary>
        private InventoryItemDetails GetMonsterShardInventoryItemDetails()
        {
            InventoryItemDetails ans = new InventoryItemDetails();
            MonsterShardInventoryItemType monsterShardInventoryItemType = (MonsterShardInventoryItemType)this.InventoryItemType;
            ans.ShortDescription = string.Format("{0:#,##0} / {1:#,##0} {2}",
                Quantity, monsterShardInventoryItemType.RequiredToActivateMonster,
                Quantity == 1.0f ? InventoryItemType.Name : InventoryItemType.NamePlural);
            StringBuilder sb = new StringBuilder();
            bool enoughShards = (Quantity >= monsterShardInventoryItemType.RequiredToActivateMonster);
            // Stats are looked up for Player.Current rather than read from the bare monster type.
            MonsterInfoForPlayer mifp = monsterShardInventoryItemType.MonsterType.GetMonsterInfoForPlayer(Player.Current);
            sb.Append("HP: ");
            sb.Append(mifp.DefaultMaxHP);
            sb.AppendLine();
            sb.Append("Speed: ");
            sb.Append(mifp.DefaultSpeed);
            sb.AppendLine();
            sb.Append("In attack group: ");
            sb.Append(mifp.MonstersInAGroup);
            sb.AppendLine();
            sb.Append("Power: ");
            sb.Append(mifp.ActionDescription);
            sb.AppendLine();
            sb.Append(enoughShards ? "<color=black>" : "<color=maroon>");
            sb.AppendLine(enoughShards ? "Enough shards for monster activation" : "More shards are needed for monster activation");
            sb.AppendLine("</color>");
            ans.LongDescriptionRtf = sb.ToString();
            ans.ShowAction = true;
            ans.ActionName = "Activate Monster";
            if (enoughShards)
            {
                ans.EnableAction = true;
                // This follows the same sequence as the tower action, except that the unlock
                // grants experience. The amount is what MONSTERS_EXP_FROM_LEVEL returns for the
                // type's MonsterLevelForUILevel1, narrowed to ushort.
                ans.Action = () =>
                {
                    Player.Current.Pay(this);
                    MonsterType monsterType = BalanceParams.MonsterTypeDict[monsterShardInventoryItemType.MonsterTypeId];
                    Player.Current.AddMonsterExp(monsterShardInventoryItemType.MonsterTypeId, (ushort)BalanceParams.MONSTERS_EXP_FROM_LEVEL(monsterType.MonsterLevelForUILevel1));
                    UI.Instance.SelectedInventoryItem = null;
                    UI.Instance.RefreshInventory();
                    Player.Current.SaveCurrentPlayer(false);
                };
            }
            else
            {
                ans.EnableAction = false;
            }
            return ans;
        }

        /// <summary>Gets an inventory Item list of a few inventory items from the ones the player is not already aware. Rare items only</summary>
        public static List<InventoryItem> GetRareInventoryItems()
        {
            List<InventoryItem> ans = new List<InventoryItem>();
            // Every type is checked in BalanceParams order, so finds come out in that order, with
            // at most one entry per type.
            for (int ii = 0; ii < BalanceParams.AllInventoryItemTypes.Length; ii++)
            {
                InventoryItemType iit = BalanceParams.AllInventoryItemTypes[ii];
                // Types above the player's level are skipped entirely, with no roll.
                if(Player.Current.Level >= iit.MinPlayerLevel)
                {
                    if (iit is RareInventoryItemType)
                    {
                        RareInventoryItemType rare = (RareInventoryItemType)iit;
                        // int.MaxValue means "no cap" for rare types that are neither shard kind,
                        // so their find is limited only by MaxQuantityToFind.
                        int remainingToGet = int.MaxValue;
                        if (iit is TowerShardInventoryItemType)
                        {
                            TowerShardInventoryItemType tsi = (TowerShardInventoryItemType)iit;
                            // A tower already above level 0 needs no more shards, so
                            // remainingToGet of 0 suppresses the roll.
                            if (Player.Current.GetTowerLevel(tsi.TowerTypeId) > 0)
                            {
                                remainingToGet = 0;
                            }
                            else
                            {
                                // The stored float quantity is rounded to the nearest int before
                                // subtracting. Holding more than required clamps to 0 rather than
                                // going negative.
                                int prevAmount = Mathf.RoundToInt(Player.Current.GetInventoryItemQuantity(iit.Id));
                                remainingToGet = tsi.RequiredToActivateTower - prevAmount;
                                if (remainingToGet < 0)
                                {
                                    remainingToGet = 0;
                                }
                            }
                        }
                        else if (iit is MonsterShardInventoryItemType)
                        {
                            MonsterShardInventoryItemType msi = (MonsterShardInventoryItemType)iit;
                            // Any monster experience counts as already activated, just as a tower
                            // level above 0 does.
                            if (Player.Current.GetMonsterExp(msi.MonsterTypeId) > 0)
                            {
                                remainingToGet = 0;
                            }
                            else
                            {
                                int prevAmount = Mathf.RoundToInt(Player.Current.GetInventoryItemQuantity(iit.Id));
                                remainingToGet = msi.RequiredToActivateMonster - prevAmount;
                                if (remainingToGet < 0)
                                {
                                    remainingToGet = 0;
                                }
                            }
                        }
                        // The probability test runs only for types that still need shards.
                        // Random.value lies in [0,1], so a ProbabilityToFind of 0.25 passes about
                        // one roll in four.
                        if (remainingToGet > 0 && UnityEngine.Random.value < rare.ProbabilityToFind)
                        {
                            // Range with int arguments excludes its upper bound, hence the +1 that
                            // makes MaxQuantityToFind inclusive. Example: with min 2, max 5, 10
                            // required and 8 held, remainingToGet is 2, so a roll of 4 is cut to
                            // 2.
                            int amountFound = UnityEngine.Random.Range((int)rare.MinQuantityToFind, (int)rare.MaxQuantityToFind + 1);
                            if (amountFound > remainingToGet)
                            {
                                amountFound = remainingToGet;
                            }
                            ans.Add(new InventoryItem
                            {
                                InventoryItemType = rare,
                                Quantity = amountFound,
                            });
                        }
                    }
                }
            }
            return ans;
        }

        /// <summary>Gets a formated display of the Quantity</summary>
        public string QuantityFormatted
        {
            get
            {
                if (this.InventoryItemType is TowerShardInventoryItemType)
                {
                    TowerShardInventoryItemType tsi = (TowerShardInventoryItemType)this.InventoryItemType;
                    // Shard quantities show progress against their threshold, such as "3 / 10";
                    // other types show only the rounded count.
                    return string.Format("{0:#,##0} / {1:#,##0}", Quantity, tsi.RequiredToActivateTower);
                }
                else if (this.InventoryItemType is MonsterShardInventoryItemType)
                {
                    MonsterShardInventoryItemType msi = (MonsterShardInventoryItemType)this.InventoryItemType;
                    return string.Format("{0:#,##0} / {1:#,##0}", Quantity, msi.RequiredToActivateMonster);
                }
                else
                {
                    return string.Format("{0:#,##0}", Quantity);
                }
            }
        }

        /// <summary>Gets a complete formated display of the Item</summary>
        public string Description
        {
            // "0.#" keeps at most one decimal and drops a trailing zero, so 2.5 shows "2.5" and 3
            // shows "3". The singular name is used only for exactly 1.0f.
            get { return string.Format("{0:0.#} {1}", Quantity, Quantity == 1.0f ? InventoryItemType.Name : InventoryItemType.NamePlural); }
        }

        /// <summary>Gets a complete formated display of the Item</summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Joins each item's Description with the separator; an empty array gives an empty string.
        /// </summary>
        public static string InventoryArrayToString(string separator, InventoryItem[] inventoryItems)
        {
            string[] ss = new string[inventoryItems.Length];
            for (int ixs = 0; ixs < inventoryItems.Length; ixs++)
            {
                ss[ixs] = inventoryItems[ixs].Description;
            }
            return string.Join(separator, ss);
        }
    }
}
