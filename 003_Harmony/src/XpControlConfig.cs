/*
 * Holds a float experience multiplier for each of ten XP categories, each defaulting to 1 so that
 * unchanged values leave awards unscaled; the AddLevelExp prefix reads these names through
 * XpControl.config.
 */
namespace Harmony
{
    public class XpControlConfig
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
}
