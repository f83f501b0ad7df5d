using System.Text;
using UnityEngine;

namespace GarvaNo
{
    /// <summary>
    /// Static data for one kind of tower, shared by all towers of that kind.
    /// </summary>
    public class TowerType {

		public int Id;
		public string Name;
		public string Description;

		public float BaseRange;
		public float BaseShotsPerMinutes;
		/// <summary>
		/// Damage as a function of the tower level; may be null, in which case no target or damage
		/// line is shown.
		/// </summary>
		public FuncFloatInt BaseDamage;
		public DamageType DamageType;
		public float FullRotationTimeSecs;

		public bool HasAreaDamage;

		/// <summary>
		/// Number of seconds for which a specific monster type is stunned when it is attacked.
		/// </summary>
		public float StunDuration;

		/// <summary>
		/// Dynamically calculates, for the specified tower level, what will be the percentage
		/// damage increase if the tower is upgraded.
		/// </summary>
		public FuncFloatInt WillIncreaseDamagePerc;

		/// <summary>
		/// Dynamically calculates, for the specified tower level, what will be the percentage
		/// attack speed increase if the tower is upgraded.
		/// </summary>
		public FuncFloatInt WillIncreaseSpeedPerc;

		public float Cost;

		public FuncGameObject Resource;


		public InventoryItemType PrimaryLevelUpgradeInventoryItem;
		public InventoryItemType SecondaryLevelUpgradeInventoryItem;

		/// <summary>Cost multiplier when upgrading the tower's level.</summary>
		public float LevelUpgradeCostMultiplier;

		public InventoryItemType PrimaryDiscountUpgradeInventoryItem;
		public InventoryItemType SecondaryDiscountUpgradeInventoryItem;

		/// <summary>Cost multiplier when purchasing the upgrades.</summary>
		public float DiscountUpgradeCostMultiplier;

		public Sprite SpriteNoFrame;
		/// <summary>
		/// Any damage type other than the three listed reads as "Special".
		/// </summary>
		public string DamageTypeText {
			get {
				if (DamageType == DamageType.Air) {
					return "Air";
				} else if (DamageType == DamageType.Ground) {
					return "Ground";
				} else if (DamageType == DamageType.GroundAndAir) {
					return "Ground and Air";
				}
				return "Special";
			}
		}


		/// <summary>
		/// Builds the multi-line text shown in tower descriptions for the given level.
		/// </summary>
		public string GetDescription(int level) {

			StringBuilder stringBuilder = new StringBuilder();

			stringBuilder.AppendLine(Description);

			stringBuilder.AppendLine();

			if (BaseDamage != null) {
				stringBuilder.Append("Target: ");
				stringBuilder.Append(DamageTypeText);
				stringBuilder.AppendLine();
				stringBuilder.Append("Damage: ");
				stringBuilder.Append(MathUtils.Round(BaseDamage(level)));
				stringBuilder.AppendLine();
			}

			// Towers with zero or negative shot rate omit the speed line.
			if (BaseShotsPerMinutes > 0) {
				stringBuilder.Append("Speed: ");
				stringBuilder.Append(MathUtils.Round(BaseShotsPerMinutes));
				stringBuilder.AppendLine();
			}

			stringBuilder.Append("Range: ");
			stringBuilder.Append(MathUtils.Round(BaseRange));
			stringBuilder.AppendLine();

			if (WillIncreaseDamagePerc != null) {
				stringBuilder.Append("Damage Increase: ");
				// The delegates return fractions, so 0.25 is shown as 25%.
				stringBuilder.Append(WillIncreaseDamagePerc(level) * 100);
				stringBuilder.Append("%");
				stringBuilder.AppendLine();
			}

			if (WillIncreaseSpeedPerc != null) {
				stringBuilder.Append("Speed Increase: ");
				stringBuilder.Append(WillIncreaseSpeedPerc(level) * 100);
				stringBuilder.Append("%");
				stringBuilder.AppendLine();
			}

			return stringBuilder.ToString();

		}

	}
}
