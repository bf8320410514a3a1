/*
 * Scales experience points by a configurable multiplier for each XP type, with the multipliers
 * read from a JSON file. On mod load, every Harmony patch in the assembly is applied, a default
 * config file is written if none exists, and that file is then read into the shared static config.
 * The prefix on Progression.AddLevelExp reads this static config on every call, multiplies the
 * incoming amount by the multiplier for its XP type, and cancels the original call when the result
 * is zero.
 */
using HarmonyLib;
using SimpleJson2;
using System;
using System.IO;
using System.Reflection;

namespace Harmony
{
    public class CalmDownBaseBitch : IModApi
    {
        /// <summary>
        /// Holds defaults so a config exists before InitMod runs; its runtime type also tells the
        /// deserializer what to build.
        /// </summary>
        public static CalmDownBaseBitchConfig config = new CalmDownBaseBitchConfig();
        public void InitMod(Mod _modInstance)
        {
            Log.Out(" Loading Patch: " + GetType().ToString());
            var harmony = new HarmonyLib.Harmony(GetType().ToString());
            harmony.PatchAll(Assembly.GetExecutingAssembly());
            // The path is relative to the process working directory, and an existing file is never
            // overwritten, so edited values persist.
            if (!File.Exists("./CalmDownBaseBitch.json"))
                File.WriteAllText("./CalmDownBaseBitch.json", SimpleJson2.SimpleJson2.SerializeObject(config));
            // Replaces the default instance, and the prefix reads whichever object is stored here
            // at call time.
            config = (CalmDownBaseBitchConfig)SimpleJson2.SimpleJson2.DeserializeObject(File.ReadAllText("./CalmDownBaseBitch.json"), config.GetType());
        }
    }

    /// <summary>
    /// Every multiplier defaults to 1, which leaves XP unchanged.
    /// </summary>
    public class CalmDownBaseBitchConfig
    {
        public float KillXpMultiplier = 1f;

        public float harvestingXpMultiplier = 1f;

        public float upgradingXpMultiplier = 1f;

        public float craftingXpMultiplier = 1f;

        public float sellingXpMultiplier = 1f;

        public float questXpMultiplier = 1f;

        public float lootingXpMultiplier = 1f;

        public float partyXpMultiplier = 1f;

        public float otherXpMultiplier = 1f;

        public float repairingXpMultiplier = 1f;
    }

    [HarmonyPatch(typeof(Progression))]
    [HarmonyPatch("AddLevelExp")]
    public class Progression_AddLevelExp_Patch
    {
        /// <summary>
        /// Because _exp is passed by ref, the original method receives the scaled amount, and
        /// returning false skips the original entirely.
        /// </summary>
        private static bool Prefix(Progression __instance, ref int _exp, string _cvarXPName, Progression.XPTypes _xpType, bool useBonus)
        {
            switch (_xpType)
            {
                case Progression.XPTypes.Kill:
                    // For example, 25 XP with a multiplier of 0.5 gives floor(12.5) = 12, and a
                    // multiplier of 0 gives 0.
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.KillXpMultiplier);
                    break;
                case Progression.XPTypes.Harvesting:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.harvestingXpMultiplier);
                    break;
                case Progression.XPTypes.Upgrading:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.upgradingXpMultiplier);
                    break;
                case Progression.XPTypes.Crafting:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.craftingXpMultiplier);
                    break;
                case Progression.XPTypes.Selling:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.sellingXpMultiplier);
                    break;
                case Progression.XPTypes.Quest:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.questXpMultiplier);
                    break;
                case Progression.XPTypes.Looting:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.lootingXpMultiplier);
                    break;
                case Progression.XPTypes.Party:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.partyXpMultiplier);
                    break;
                case Progression.XPTypes.Other:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.otherXpMultiplier);
                    break;
                case Progression.XPTypes.Repairing:
                    _exp = (int)Math.Floor(_exp * CalmDownBaseBitch.config.repairingXpMultiplier);
                    break;
                case Progression.XPTypes.Debug:
                    // Debug XP passes through unscaled.
                    _exp = (int)Math.Floor(_exp * 1f);
                    break;
                // Max, and any type not listed here, keeps _exp unchanged.
                case Progression.XPTypes.Max:
                    break;
            }
            // Only an exact zero cancels the award, so a negative result still reaches the
            // original method.
            if (_exp == 0)
            {
                return false;
            }
            return true;
        }
    }
}
