/*
 * Holds the state of a defense challenge: the realm, its difficulty, wave count, lives, gold and
 * rewards. GetRandomRealmDefChaForCurrentPlayer picks a difficulty around the player's level, a
 * random realm for it and a set of distinct monster types. It retries until RealmCalibration says
 * at least one type can attack in wave one, then fills the starting resources through
 * ResetProgress. During play GetWaveByDefenseGold asks RealmCalibration for a wave per monster
 * type and picks one at random among those that have monsters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace GarvaNo
{
    public class RealmDefCha
    {
        public Realm Realm;
        public ushort Difficulty;

        private byte numberOfWaves; //Use property NumberOfWaves instead
        public float Lives;
        public float Gold;
        public int WaveNumber;
        public List<InventoryItem> InventoryRewards;
        public float? FirstWaveStartTime = null;

        public RealmDefCha()
        {

        }

        /// <summary>
        /// Used for debugging
        /// </summary>
        public byte NumberOfWaves
        {
            // A non-null debug override takes precedence over the stored value on reads only;
            // setting still writes the field.
            get
            {
                if (Constants.DEBUG_DEF_WAVE_NO_OVERRIDE != null)
                {
                    return Constants.DEBUG_DEF_WAVE_NO_OVERRIDE.Value;
                }

                return numberOfWaves;
            }
            set
            {
                numberOfWaves = value;
            }
        } 

        public static RealmDefCha GetRandomRealmDefChaForCurrentPlayer()
        {
            RealmDefCha realmDefCha = new RealmDefCha();
            int gameLevelOffset = AppConfig.Instance.DefChalDifficultyRange;
            // At level 1 the spread widens with victories: 0 until the first config threshold,
            // then 1 until the second, then the normal DefChalDifficultyRange. Other levels use
            // the normal range from the start.
            if (Player.Current.Level == 1)
            {
                if (Player.Current.VictoriesForCurrentLevel < AppConfig.Instance.Lvl1DiffRange0UntilVictories)
                {
                    gameLevelOffset = 0;
                }
                else if (Player.Current.VictoriesForCurrentLevel < AppConfig.Instance.Lvl1DiffRange1UntilVictories)
                {
                    gameLevelOffset = 1;
                }
                else
                {
                    gameLevelOffset = AppConfig.Instance.DefChalDifficultyRange;
                }
            }

            // The integer Random.Range excludes its maximum, hence the +1: at level 3 with offset
            // 2, difficulty is drawn from 1 through 5 inclusive, and the lower end never goes
            // below 1.
            int minLevel = Mathf.Max(1, Player.Current.Level - gameLevelOffset);
            int maxLevel = Player.Current.Level + gameLevelOffset;
            realmDefCha.Difficulty = (ushort)UnityEngine.Random.Range(minLevel, maxLevel + 1);
            realmDefCha.Realm = GarvaNo.Realm.GetRandomRealm(realmDefCha.Difficulty);

            if (Constants.CALIBRATION_TESTING_ON == true)
            {
                realmDefCha.NumberOfWaves = 100;
            }
            else
            {
                // The same +1 makes both configured bounds inclusive here.
                realmDefCha.NumberOfWaves = (byte)UnityEngine.Random.Range((int)AppConfig.Instance.WavesPerWaveSetInDefChalMin, AppConfig.Instance.WavesPerWaveSetInDefChalMax + 1);
            }

            if (Constants.DEBUG_DEF_ONLY_FROM_SOME_MONSTERS == null)
            {
                // The whole draw repeats until at least one chosen type yields a wave with
                // monsters at difficulty 1 and the base initial gold, without the player's gold
                // bonus.
                do
                {
                    List<MonsterType> monsterTypes;
                    int monsterCount;
                    // With the configured probability, all types come from one random category and
                    // their count runs from 2 up to the category size; otherwise any two types
                    // from the full list are taken.
                    if (UnityEngine.Random.Range(0f, 1f) <= AppConfig.Instance.DefChalProbToGenerateSameTypeMonsterWaveset)
                    {
                        monsterTypes = MonsterType.MonstersByCategory[UnityEngine.Random.Range(0, MonsterType.MonstersByCategory.Count)];
                        monsterCount = UnityEngine.Random.Range(2, monsterTypes.Count + 1);
                    }
                    else
                    {
                        monsterTypes = new List<MonsterType>(BalanceParams.AllMonsterTypes);
                        monsterCount = 2;
                    }


                    realmDefCha.Realm.MonsterTypes = new MonsterType[monsterCount];
                    //Choose unique monsters
                    List<MonsterType> availableMonsterTypes = new List<MonsterType>(monsterTypes);
                    // Each picked type is removed from the working list, so a realm never gets the
                    // same type twice.
                    for (int k = 0; k < monsterCount; k++)
                    {
                        //Pick monster that hasn't been taken
                        realmDefCha.Realm.MonsterTypes[k] = availableMonsterTypes[UnityEngine.Random.Range(0, availableMonsterTypes.Count)];
                        availableMonsterTypes.Remove(realmDefCha.Realm.MonsterTypes[k]);
                    }
                } while (!RealmCalibration.AtLeastOneMonsterCanAttackInWaveOne(realmDefCha.Realm.MonsterTypes, AppConfig.Instance.RealmDefChaInitialGold, realmDefCha.Realm.BestTowerPositions));
            }
            else
            {
                realmDefCha.Realm.MonsterTypes = Constants.DEBUG_DEF_ONLY_FROM_SOME_MONSTERS;
            }
            realmDefCha.ResetProgress();            

            return realmDefCha;
        }

        public void ResetProgress()
        {
            if (Constants.CALIBRATION_TESTING_ON == true)
            {
                this.Lives = 1000000; //Enough for testing all monster type scenarios now that the gold doesn't can match more monsters
            }
            else
            {
                this.Lives = AppConfig.Instance.RealmDefChaLives + Player.Current.AdditionalLives;
            }
            // The bonus is a percentage: initial gold 100 with AdditionalGoldPerc 20 gives 100 ×
            // 1.2 = 120.
            Gold = AppConfig.Instance.RealmDefChaInitialGold * (1 + Player.Current.AdditionalGoldPerc / 100f);
            WaveNumber = 0;
            InventoryRewards = new List<InventoryItem>();
            FirstWaveStartTime = null;
        }

        /// <summary>
        /// Only waves with at least one monster become candidates; in testing mode every candidate
        /// is replaced by the configured override wave.
        /// </summary>
        public Wave GetWaveByDefenseGold(float defenseGold)
        {
            int foundOptionsCount = 0;
            Wave[] foundWaves = new Wave[Realm.MonsterTypes.Length];
            for (int k = 0; k < Realm.MonsterTypes.Length; k++)
            {
                uint expectedAreaCoverage;
                var candidateWave = RealmCalibration.GetCalibratedWave(Realm.MonsterTypes[k], Difficulty, defenseGold, Realm.BestTowerPositions, out expectedAreaCoverage);
                if (Constants.CALIBRATION_TESTING_ON == true)
                {
                    candidateWave = Constants.CALIBRATION_WAVE_OVERRIDE;
                }

                if (candidateWave.Number > 0) //No point in setting min wave number of 1 cause it always results in +1 of the InternalLevel if 0 happens 
                {
                    foundWaves[foundOptionsCount] = candidateWave;
                    foundOptionsCount++;
                }
            }

            // If no type can field a wave at this gold, a single level-1 monster of the first type
            // is returned, so the caller always gets a wave.
            if (foundOptionsCount == 0)
            {
                Debug1.Log("Returning smallest wave. No option found for gold = " + defenseGold);
                return new Wave()
                {
                    MonsterType = Realm.MonsterTypes[0],
                    InternalLevel = 1,
                    Number = 1
                };
            }
            else
            {
                return foundWaves[UnityEngine.Random.Range(0, foundOptionsCount)];
            }
        }

        public String Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                String monstersStr = String.Format("{0} waves of {1}", this.NumberOfWaves, this.Realm.MonstersShortDescr);
                sb.AppendLine(this.Realm.Building.ExploreDescription.Replace("<MONSTERS>", monstersStr));

                // Difficulty is shown in red when it is more than one above the player's level and
                // in lime otherwise; at level 4, difficulty 6 is red and 5 is lime.
                if (this.Difficulty > Player.Current.Level + 1)
                {
                    sb.Append("<color=red>");
                }
                else
                {
                    sb.Append("<color=lime>");
                }

                sb.Append("Difficulty: ");
                sb.Append(this.Difficulty);
                sb.Append("</color>");

                return sb.ToString();
            }
        }

        public override String ToString()
        {
            return Description;
        }
    }
}
