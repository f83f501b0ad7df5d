namespace GarvaNo
{
    /// <summary>
    /// A tower as a realm keeps it: its type, its level and where it stands. A struct, so an array
    /// of them is filled in place; the field types are those of the saved byte format.
    /// </summary>
    public struct RealmTower
    {
        public ushort TowerTypeId;

        public ushort TowerLevel;

        /// <summary>World X of the tower, rounded to a whole unit.</summary>
        public short PosX;

        /// <summary>World Z of the tower, rounded to a whole unit.</summary>
        public short PosZ;
    }
}
