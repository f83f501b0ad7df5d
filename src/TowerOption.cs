namespace GarvaNo
{
    /// <summary>
    /// A tower the player can buy in the defence tower shop.
    /// </summary>
    public class TowerOption
    {
        /// <summary>Price in gold, after the player's discount.</summary>
        public float Cost;

        public int Available;

        /// <summary>The player's level of this tower type.</summary>
        public int Level;

        public TowerType TowerType;
    }
}
