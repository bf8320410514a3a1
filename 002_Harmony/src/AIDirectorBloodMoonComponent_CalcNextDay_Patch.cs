using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Harmony
{
    // Runs after the game calculates the next bloodmoon day.
    [HarmonyPatch(typeof(AIDirectorBloodMoonComponent))]
    [HarmonyPatch("CalcNextDay")]
    public class AIDirectorBloodMoonComponent_CalcNextDay_Patch
    {
        // Sets the next bloodmoon day.
        public static void setDay(AIDirectorBloodMoonComponent __instance, int day)
        {
            Type type = __instance.GetType();
            MethodInfo method = type.GetMethod("SetDay", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] param = { day };
            method.Invoke(__instance, param);
        }

        // Gets the server admin setting for the random range of days that
        // can pass before a bloodmoon can occur on the server.
        public static int getBloodMoonRange()
        {
            return GamePrefs.GetInt(EnumGamePrefs.BloodMoonRange);
        }

        // Gets the current world day.
        public static int getCurrentDay(AIDirectorBloodMoonComponent __instance)
        {
            return GameUtils.WorldTimeToDays(__instance.Director.World.worldTime);
        }

        // Gets the server admin setting for the frequency of bloodmoons
        // on the server.
        public static int getBloodMoonFreq()
        {
            return GamePrefs.GetInt(EnumGamePrefs.BloodMoonFrequency);
        }

        // Gets the last day from the current day.
        public static int getLastDay(AIDirectorBloodMoonComponent __instance)
        {
            return getCurrentDay(__instance) - 1;
        }

        // Gets all players on the server.
        public static List<EntityPlayer> getPlayers(AIDirectorBloodMoonComponent __instance)
        {
            Type type = __instance.GetType();
            FieldInfo field = type.GetField("players", BindingFlags.Instance | BindingFlags.NonPublic);
            return (List<EntityPlayer>)field.GetValue(__instance);
        }

        // Rounds a number to the nearest 10, always rounding down,
        // so 19 becomes 10, and 11 becomes 10.
        public static int RoundToTen(int n)
        {
            return System.Math.Abs(n) - System.Math.Abs(n) % 10;
        }

        // Hijack game's bloodmoon calculator.
        static void Postfix(AIDirectorBloodMoonComponent __instance)
        {
            List<EntityPlayer> players = getPlayers(__instance);
            if (players.Count == 0)
            {
                return;
            }

            Log.Out("[DynamicBloodMoons]: Hijacking next bloodmoon calculation...");
            int lastDay = getLastDay(__instance);

            if(DynamicBloodMoons.config.freeDays > lastDay)
            {
                Log.Out("[DynamicBloodMoons]: Stopping due to freeDays setting.");
                return;
            }

            Log.Out(string.Format("[DynamicBloodMoons]: {0} was the last horde day.", lastDay));

            int bloodmoonRange = getBloodMoonRange();
            int bloodmoonFreq = getBloodMoonFreq();
            Log.Out(string.Format("[DynamicBloodMoons]: {0} is the frequency.", bloodmoonFreq));
            int nextDay = lastDay + bloodmoonFreq;

            if (bloodmoonRange > 0)
            {
                Log.Out(string.Format("[DynamicBloodMoons]: {0} is the range.", bloodmoonRange));
                int rand = __instance.Random.RandomRange(0, bloodmoonRange + 1);
                nextDay += rand;
            }

            int sumLevel = 0;

            for(int i = 0; i < players.Count; i++)
            {
                sumLevel += players[i].Progression.GetLevel();
            }

            int currentLevelMod = (RoundToTen(sumLevel / players.Count) / 10);
            Log.Out(string.Format("[DynamicBloodMoons]: {0} is the current level modifier.", currentLevelMod));
            nextDay -= currentLevelMod;

            if (nextDay <= lastDay)
            {
                nextDay = lastDay+1;
            }

            Log.Out(string.Format("[DynamicBloodMoons]: day {0} will be the next bloodmoon.", nextDay));
            setDay(__instance, nextDay);
        }
    }
}
