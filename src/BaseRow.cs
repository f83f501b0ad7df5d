namespace GarvaNo
{
    //Base class for AttackRow,PlayerRow and RealmRow
    abstract class BaseRow
    {
        /// <summary>
        /// Storage key of the row; the save manager picks the record type from its prefix.
        /// </summary>
        internal abstract string GetKey();
    }
}
