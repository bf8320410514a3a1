using Harmony;
using SimpleJson2;
using System.IO;
using System.Reflection;

namespace Harmony
{
    public class DynamicBloodMoons : IModApi
    {
        public static DynamicBloodMoonsConfig config = new DynamicBloodMoonsConfig();

        public void InitMod(Mod _modInstance)
        {


            Log.Out(" Loading Patch: " + GetType().ToString());

            var harmony = new HarmonyLib.Harmony(
                GetType().ToString());

            harmony.PatchAll(Assembly.GetExecutingAssembly());

            //create config file if it doesn't exist
            if (!File.Exists(@"./DynamicBloodMoons.json"))
            {
                File.WriteAllText(@"./DynamicBloodMoons.json", SimpleJson2.SimpleJson2.SerializeObject(config));
            }

            //load config file
            config = (DynamicBloodMoonsConfig)SimpleJson2.SimpleJson2.DeserializeObject(File.ReadAllText(@"./DynamicBloodMoons.json"), config.GetType());
        }
    }

    public class DynamicBloodMoonsConfig
    {
        // Determines how many days must pass before a bloodmoon
        // can occur on the server.
        public int freeDays = 0;
    }

}
