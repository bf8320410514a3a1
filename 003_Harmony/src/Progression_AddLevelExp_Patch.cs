/*
 * Scales each experience award before Progression.AddLevelExp runs, using a multiplier chosen by
 * the award's XP type and read from XpControl.config. Because _exp is taken by ref, the rescaled
 * amount is what the original method receives. Returning false skips the original call, which
 * happens when scaling leaves nothing to award.
 */
using System;
using HarmonyLib;


namespace Harmony
{
    [HarmonyPatch(typeof(Progression))]
    [HarmonyPatch("AddLevelExp")]
    public class Progression_AddLevelExp_Patch
    {
        /// <summary>
        /// Harmony binds these parameters by name to the patched method's arguments, so they must
        /// keep their exact names.
        /// </summary>
        private static bool Prefix(Progression __instance, ref int _exp, string _cvarXPName, Progression.XPTypes _xpType,
            bool useBonus)
        {
            switch (_xpType)
            {
                case Progression.XPTypes.Kill:
                    // Math.Floor rounds down before the cast: 7 XP at a 1.5 multiplier gives 10.5,
                    // which becomes 10, while 5 XP at 0.1 gives 0.
                    _exp = (int) Math.Floor(_exp * XpControl.config.KillXpMultiplier);
                    break;
                case Progression.XPTypes.Harvesting:
					_exp = (int)Math.Floor(_exp * XpControl.config.harvestingXpMultiplier);
                    break;
                case Progression.XPTypes.Upgrading:
                    _exp = (int) Math.Floor(_exp * XpControl.config.upgradingXpMultiplier);
                    break;
                case Progression.XPTypes.Crafting:
                    _exp = (int) Math.Floor(_exp * XpControl.config.craftingXpMultiplier);
                    break;
                case Progression.XPTypes.Selling:
                    _exp = (int) Math.Floor(_exp * XpControl.config.sellingXpMultiplier);
                    break;
                case Progression.XPTypes.Quest:
                    _exp = (int) Math.Floor(_exp * XpControl.config.questXpMultiplier);
                    break;
                case Progression.XPTypes.Loot:
                    _exp = (int) Math.Floor(_exp * XpControl.config.lootingXpMultiplier);
                    break;
                case Progression.XPTypes.Party:
                    _exp = (int) Math.Floor(_exp * XpControl.config.partyXpMultiplier);
                    break;
                case Progression.XPTypes.Other:
                    _exp = (int) Math.Floor(_exp * XpControl.config.otherXpMultiplier);
                    break;
                case Progression.XPTypes.Repairing:
					_exp = (int)Math.Floor(_exp * XpControl.config.repairingXpMultiplier);
					break;
                case Progression.XPTypes.Event:
                    // Event awards use a fixed factor of 1, so their amount passes through
                    // unchanged.
                    _exp = (int) Math.Floor(_exp * 1f);
                    break;
                // NumTypes, like any type not listed, leaves the amount as it was.
                case Progression.XPTypes.NumTypes:
                    break;
            }

            // A zero amount, whether passed in or produced by rounding, cancels the original call.
            if (_exp == 0)
            {
                return false;
            }

            return true;
        }
    }
}
