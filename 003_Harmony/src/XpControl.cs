/*
 * Applies every Harmony patch in this assembly, then fills the static config that the AddLevelExp
 * prefix reads its multipliers from each time it runs.
 */
using HarmonyLib;
using SimpleJson2;
using System.IO;
using System.Reflection;

namespace Harmony
{
    public class XpControl : IModApi
    {
        public static XpControlConfig config = new XpControlConfig();
        public void InitMod(Mod _modInstance)
        {
            Log.Out(" Loading Patch: " + GetType().ToString());
            var harmony = new HarmonyLib.Harmony(GetType().ToString());
            harmony.PatchAll(Assembly.GetExecutingAssembly());
            // A missing file is first written with the defaults, so the read below always has a
            // file to parse.
            if (!File.Exists("./XpControl.json"))
                File.WriteAllText("./XpControl.json", SimpleJson2.SimpleJson2.SerializeObject(config));
            config = (XpControlConfig)SimpleJson2.SimpleJson2.DeserializeObject(File.ReadAllText("./XpControl.json"), config.GetType());
        }
    }
}
