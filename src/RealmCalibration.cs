/*
 * Builds and serves a lookup table that maps monster type, MG level and expected tower coverage to
 * a calibrated wave. SaveCalibrationInfoCoroutine runs the calibration engine over every grid
 * cell, writes two bytes per cell and stores the stream as base64 text. LoadCalibrationArray reads
 * that text back in the same nested order into a three-dimensional array. GetCalibratedWave loads
 * the table lazily on first use, turns a coverage into a grid index and adds levels based on
 * difficulty. Save and load must walk the grid identically, or every entry after a mismatch is
 * shifted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GarvaNo
{
    public class RealmCalibration 
    {
        /// <summary>
        /// The order of this array fixes the first index of the table, and both saving and loading
        /// iterate it, so reordering it invalidates stored calibration text.
        /// </summary>
        public static MonsterType[] CalibratesMonsterTypes = BalanceParams.AllMonsterTypes;
        public static byte MIN_MG_LVL = 1;
        public static byte MAX_MG_LVL = 1;

        /// <summary>
        /// Should equal the expected average monster coverage for this player type for 1 Defense Tower  
        /// </summary>
        public static float REF_COVERAGE = 76; //NOTE: This actually changes depending on player level as currently the path does not increase w/player level but normally Defense Towers practically double their range every level.                                              // The defense tower spawn pattern must ensure that by spawning Defense Towers every REF_COVERAGE distance along the path, the resulting coverage for a Defense Tower is REF_COVERAGE                                              //REF_COVERAGE must not be less than the minimum possible value (which ensures no realm will have a coverage less than this value) 

        public static float AVG_TOWER_COVERAGE = 150;

        /// <summary>
        /// The coverage grid starts just above REF_COVERAGE and steps by REF_COVERAGE: 76.01,
        /// 152.01, 228.01 and so on up to MAX_COVERAGE. That gives round((22800.02 - 76.01) / 76) +
        /// 1 = 300 cells per monster type and MG level.
        /// </summary>
        public static float MIN_COVERAGE = REF_COVERAGE * 1 + 0.01f;
        public static float MAX_COVERAGE = REF_COVERAGE * 300 + 0.02f;
        public static float COVERAGE_STEP = REF_COVERAGE;

        /// <summary>
        /// Null until the first GetCalibratedWave call loads it; after that it is reused for the
        /// life of the process.
        /// </summary>
        private static CalibrationItem[,,] calibrationArray = null;

        /// <summary>
        /// Each cell runs the engine synchronously and then yields one frame, so the whole grid is
        /// spread over many frames instead of blocking one.
        /// </summary>
        public static IEnumerator SaveCalibrationInfoCoroutine(Vector3 refCoveragePoint, CalibrationRealmEngine calibrationRealmEngine)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    DateTime start = NTP.DateTimeUtc;
                    foreach (MonsterType mt in CalibratesMonsterTypes)
                    {
                        for (byte mgLevel = MIN_MG_LVL; mgLevel <= MAX_MG_LVL; mgLevel++)
                        {
                            // Carried from cell to cell: each run starts from the level the
                            // previous coverage produced, and it goes back to 1 for every new MG
                            // level.
                            int initialMonsterInternalLevel = 1;
                            for (float coverage = MIN_COVERAGE; coverage <= MAX_COVERAGE; coverage += COVERAGE_STEP)
                            {
                                // In testing mode only one cell runs, at the 228.01 coverage, and
                                // the breaks below leave all three loops after it.
                                if (Constants.CALIBRATION_TESTING_ON == true)
                                {
                                    coverage = 3 * COVERAGE_STEP + .01f;
                                }

                                calibrationRealmEngine.Init(mgLevel, refCoveragePoint, mt, coverage, initialMonsterInternalLevel);

                                Wave wave = calibrationRealmEngine.RunEngineSync();
                                initialMonsterInternalLevel = wave.InternalLevel;

                                // Levels are stored as single bytes, so a level of 255 or more
                                // stops the run with an exception instead of being cut down by the
                                // cast below.
                                if (wave.InternalLevel >= 255)
                                {
                                    throw new Exception("Monster Level too big. It will not be correctly saved");
                                }

                                // Two bytes per cell, level then count; LoadCalibrationArray reads
                                // them back in this order.
                                binaryWriter.Write((byte)wave.InternalLevel);
                                binaryWriter.Write((byte)wave.Number);
                                string msg = String.Format("For MGLevel={0} and Coverage={1} the corresponding wave is {2}", mgLevel, coverage, wave.Description);
                                Debug1.Log(msg);
                                sb.Append(msg);
                                yield return null;

                                if (Constants.CALIBRATION_TESTING_ON == true)
                                {
                                    break;
                                }
                            }

                            if (Constants.CALIBRATION_TESTING_ON == true)
                            {
                                break;
                            }
                        }

                        double mins = (NTP.DateTimeUtc - start).TotalMinutes;
                        if (Constants.CALIBRATION_TESTING_ON == true)
                        {
                            break;
                        }
                    }

                    byte[] byteArray = memoryStream.ToArray();
                    string base64StringRepresentation = Convert.ToBase64String(byteArray);

                    // Outputs go to disk only when testing mode is off or unset. The base64 text
                    // is what LoadCalibrationArray later loads as a resource, and the second file
                    // holds the readable log lines.
                    if (Constants.CALIBRATION_TESTING_ON == null || Constants.CALIBRATION_TESTING_ON == false)
                    {
                        File.WriteAllText("D:\\Work\\GarvaNo\\Assets\\Resources\\Calibration\\Calibration.txt", base64StringRepresentation);
                        File.WriteAllText("D:\\Dropbox\\Personal\\TD\\Calibration Text Results\\CalibrationText " + CalibrationRealmEngine.VIRTUAL_FPS + " FPS.txt", sb.ToString());
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Sizes the array from the same constants the save loop uses, then fills it by reading two
        /// bytes per cell in monster type, MG level, coverage order.
        /// </summary>
        private static CalibrationItem[,,] LoadCalibrationArray()
        {
            int monsterTypeListCnt = CalibratesMonsterTypes.Length;
            int mgLevelListCnt = MAX_MG_LVL - MIN_MG_LVL + 1;
            // Gives the same 300 cells as the save grid; rounding absorbs the 0.01 offsets in
            // MIN_COVERAGE and MAX_COVERAGE.
            int coverageListCnt = (int)Mathf.Round((MAX_COVERAGE - MIN_COVERAGE) / COVERAGE_STEP) + 1;

            CalibrationItem[,,] calibrationArray = new CalibrationItem[monsterTypeListCnt, mgLevelListCnt, coverageListCnt];

            TextAsset txt = Resources.Load("Calibration/Calibration") as TextAsset;
            byte[] base64StringResultBytes = Convert.FromBase64String(txt.text);

            using (MemoryStream memoryStream = new MemoryStream(base64StringResultBytes))
            {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    int kMt = 0;
                    foreach (MonsterType mt in CalibratesMonsterTypes)
                    {
                        int kMg = 0;
                        for (byte mgLevel = MIN_MG_LVL; mgLevel <= MAX_MG_LVL; mgLevel++)
                        {
                            int kC = 0;
                            for (float monsterCoverage = MIN_COVERAGE; monsterCoverage <= MAX_COVERAGE; monsterCoverage += COVERAGE_STEP)
                            {
                                calibrationArray[kMt, kMg, kC] = new CalibrationItem()
                                {
                                    InternalLevel = binaryReader.ReadByte(),
                                    Number = binaryReader.ReadByte()
                                };

                                kC++;
                            }
                            kMg++;
                        }
                        kMt++;
                    }

                    // Leftover bytes mean the stored text was produced with a different grid than
                    // these constants describe; it is only logged, not treated as an error.
                    if (binaryReader.BaseStream.Position != binaryReader.BaseStream.Length)
                    {
                        Debug1.Log("LoadCalibrationArray: MemoryStream not ended when expected");
                    }
                }
            }
            return calibrationArray;
        }

        /// <summary>
        /// Tower count is the whole MG towers that the defense gold buys. Expected coverage sums the
        /// best tower positions for that many towers; towers beyond the array add nothing.
        /// </summary>
        public static Wave GetCalibratedWave(MonsterType monsterType, ushort diffLevel, float defenseGold, ushort[] bestTowerPositions, out uint expectedAreaCoverage)
        {
            expectedAreaCoverage = 0;
            // The 0.01 absorbs float error in the gold: with a cost of 50, gold of 99.999 gives
            // floor(100.009 / 50) = 2 towers.
            int towerCount = Mathf.FloorToInt((defenseGold + 0.01f) / BalanceParams.MG_TOWER_TYPE.Cost);
            for (int k = 0; k < towerCount; k++)
            {
                if (k < bestTowerPositions.Length)
                {
                    expectedAreaCoverage += bestTowerPositions[k];
                }
            }

            return GetCalibratedWave(monsterType, diffLevel, expectedAreaCoverage);
        }

        public static Wave GetCalibratedWave(MonsterType monsterType, ushort diffLevel, uint expectedAreaCoverage)
        {
            if (calibrationArray == null)
            {
                calibrationArray = LoadCalibrationArray();
            }

            int kMt = -1;
            for (int k = 0; k < CalibratesMonsterTypes.Length; k++)
            {
                if (CalibratesMonsterTypes[k].Id == monsterType.Id)
                {
                    kMt = k;
                }
            }

            if (kMt == -1)
            {
                throw new Exception("Calibration: Could not find info for " + monsterType.Name);
            }

            int kMg = 0; //No need to handle all calibrated MGs now. Normal MGs (kMg=0) are what are used

            //Ensure coverage is a valid value
            int coveragesCnt = (int)Mathf.Round((MAX_COVERAGE - MIN_COVERAGE) / COVERAGE_STEP) + 1;
            // Subtracting MIN_COVERAGE / COVERAGE_STEP makes the first grid value index 0. For
            // example, coverage 300 gives 3.947 - 1.000 = 2.947, floored to 2, which is the 228.01
            // cell. Coverage 0 gives about -1, which the clamp below lifts to 0, and anything past
            // the last cell maps to 299.
            int kC = Mathf.FloorToInt(expectedAreaCoverage / COVERAGE_STEP - MIN_COVERAGE / COVERAGE_STEP); //kC relates to the array and starts at zero while the MIN_COVERAGE is the coverage for the smallest realm
            kC = Mathf.Clamp(kC, 0, coveragesCnt - 1);

            CalibrationItem calibration = calibrationArray[kMt, kMg, kC];

            // A wave of at most one monster above level 1 becomes a full wave one level lower:
            // level 5 with one monster turns into level 4 with MaxMonstersInWave. The struct is a
            // local copy, so the cached table keeps its stored values.
            if (calibration.Number <= 1 && calibration.InternalLevel > 1)
            {
                calibration.InternalLevel -= 1;
                calibration.Number = (byte)monsterType.MaxMonstersInWave;
            }

            // Difficulty only raises the level; the monster count stays as calibrated.
            int additionalMonsterLevels = RealmCalibration.GetAdditionalMonsterLevels(diffLevel);
            Wave resultingWave = new Wave()
            {
                MonsterType = monsterType,
                InternalLevel = (calibration.InternalLevel + RealmCalibration.GetAdditionalMonsterLevels(diffLevel)),
                Number = calibration.Number
            };

            Debug1.Log(String.Format("Expected area Coverage = {0}, Additional Level = {1} => Wave = {2}", expectedAreaCoverage, additionalMonsterLevels, resultingWave.Description));
            return resultingWave;
        }

        /// <summary>
        /// A cubic in x with coefficients A to D from the app config, rounded to the nearest int: x
        /// = 2 gives round(8A + 4B + 2C + D).
        /// </summary>
        public static int GetAdditionalMonsterLevels(float x)
        {
            return Mathf.RoundToInt(AppConfig.Instance.PlayerDefenseAdditionalMonsterLevelsA * x * x * x + AppConfig.Instance.PlayerDefenseAdditionalMonsterLevelsB * x * x + AppConfig.Instance.PlayerDefenseAdditionalMonsterLevelsC * x + AppConfig.Instance.PlayerDefenseAdditionalMonsterLevelsD);
        }

        /// <summary>
        /// Uses difficulty 1 and returns on the first type whose wave has any monsters; an empty
        /// array gives false.
        /// </summary>
        public static bool AtLeastOneMonsterCanAttackInWaveOne(MonsterType[] monsterTypes, float gold, ushort[] bestTowerPositions)
        {
            for (int k = 0; k < monsterTypes.Length; k++)
            {
                uint expectedAreaCoverage;
                Wave w = GetCalibratedWave(monsterTypes[k], 1, gold, bestTowerPositions, out expectedAreaCoverage);
                if (w.Number > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One table cell, matching the two bytes written per cell in SaveCalibrationInfoCoroutine.
        /// </summary>
        private struct CalibrationItem
        {
            public byte InternalLevel;
            public byte Number;
        }
    }
}
