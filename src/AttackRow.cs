/*
 * Converts between the game's Attack object and the flat AttackRow that is stored locally and sent
 * to AWS, and builds the key an attack is stored under. The key joins ATTACK_KEY_PREFIX, the
 * attacked player's PPK and the attack minute, so two attacks on the same player in the same
 * minute share one key.
 */
using System;
using System.Globalization;

namespace GarvaNo
{
    class AttackRow : BaseRow
    {
        public string PPK;
        public string DateTimeUtc;
        public string AttackId;
        public ushort RealmIndex;
        public string AttackerPPK;
        public ushort Plundered;

        internal override string GetKey()
        {
            return GetKey(PPK, DateTimeUtc);
        }

        internal const string ATTACK_KEY_PREFIX = "Attack_";

        internal static string GetKey(string ppk, string dateTimeUtc)
        {
            return ATTACK_KEY_PREFIX + ppk + "_" + dateTimeUtc;
        }

        public static AttackRow GetAttackRowFromAttack(Attack attack)
        {
            // DateTimeUtc is kept to the minute as yyyyMMddHHmm, so seconds are lost: 14:05:42
            // comes back from GetAttackFromAttackRow as 14:05:00.
            return new AttackRow
            {
                PPK = attack.AttackedUniqueId,
                DateTimeUtc = attack.DateTimeUtc.ToString("yyyyMMddHHmm"),
                AttackId = GuidUtils.GuidToString(attack.UniqueId),
                RealmIndex = attack.RealmIndex,
                AttackerPPK = attack.AttackerUniqueId,
                Plundered = attack.plundered,
            };
        }

        public static Attack GetAttackFromAttackRow(AttackRow attackRow) 
        {
            return new Attack
            {
                AttackedUniqueId = attackRow.PPK,
                DateTimeUtc = DateTime.ParseExact(attackRow.DateTimeUtc, "yyyyMMddHHmm", CultureInfo.InvariantCulture),
                UniqueId = GuidUtils.StringToGuid(attackRow.AttackId),
                RealmIndex = attackRow.RealmIndex,
                AttackerUniqueId = attackRow.AttackerPPK,
                plundered = attackRow.Plundered,
            };
        }
    }
}
