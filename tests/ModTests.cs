/*
 * The tests load each built mod DLL by path, reset its static config, run its InitMod, and observe
 * the game stubs through a postfix of their own that records whether the original AddLevelExp ran.
 * Mods patch shared static game types, and the tests change the process working directory. For
 * these reasons, parallel runs are turned off, and Dispose removes both the mod's patches and this
 * watcher before the directory is restored.
 */
using System.Reflection;
using HarmonyLib;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a mod as the game does, in a working directory of its own, then makes the game call that the mod patches.
public class ModTests : IDisposable
{
    /// <summary>
    /// Saved so that Dispose can return to it, since each test runs in a fresh temp directory where
    /// the mods read and write their JSON.
    /// </summary>
    private readonly string cwd = Directory.GetCurrentDirectory();
    private readonly HarmonyLib.Harmony watch = new HarmonyLib.Harmony("tests");
    private string mod = "";
    /// <summary>
    /// Static because the postfix is static; Gain reads it straight after the call that set it.
    /// </summary>
    private static bool ran;

    public ModTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        // Harmony fills __runOriginal with false when a prefix skipped the original, which lets
        // Gain tell a dropped award from a zero gain.
        watch.Patch(AccessTools.Method(typeof(Progression), "AddLevelExp"), postfix: new HarmonyMethod(typeof(ModTests), nameof(Ran)));
    }

    public void Dispose()
    {
        // A mod's Harmony id is its type name, because the mods build their instance from
        // GetType().ToString(); removing it keeps one test's patches out of the next.
        watch.UnpatchAll(mod);
        watch.UnpatchAll("tests");
        Directory.SetCurrentDirectory(cwd);
    }

    private static void Ran(bool __runOriginal) => ran = __runOriginal;

    private void Start(string folder, string name, string? json = null)
    {
        if (json != null)
            File.WriteAllText(name + ".json", json);
        // Four levels up from the test output folder is the folder that holds each mod's
        // directory; every mod class sits in the Harmony namespace.
        Type type = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "../../../..", folder, name + ".dll")).GetType("Harmony." + name)!;
        // The game starts each mod once in a new process, so its config begins at the defaults.
        FieldInfo config = type.GetField("config")!;
        config.SetValue(null, Activator.CreateInstance(config.FieldType));
        ((IModApi)Activator.CreateInstance(type)!).InitMod(new Mod());
        mod = type.ToString();
    }

    // What the player's experience received, or null where the original AddLevelExp did not run.
    private static int? Gain(Progression.XPTypes type, int exp)
    {
        var progression = new Progression();
        progression.AddLevelExp(exp, "_xpOther", type, true);
        return ran ? progression.Exp : null;
    }

    private static int NextDay(int day, int frequency, params int[] levels)
    {
        GamePrefs.SetInt(EnumGamePrefs.BloodMoonFrequency, frequency);
        GamePrefs.SetInt(EnumGamePrefs.BloodMoonRange, 0);
        var component = new AIDirectorBloodMoonComponent();
        component.Director.World.worldTime = (ulong)(day - 1) * 24000;
        foreach (int level in levels)
            component.AddPlayer(new EntityPlayer { Progression = { Level = level } });
        component.CalcNextDay();
        return component.NextDay;
    }

    [Fact]
    public void CalmDownBaseBitchWritesDefaultsThatLeaveGainsAsTheyAre()
    {
        Start("001_Harmony", "CalmDownBaseBitch");
        var written = JsonConvert.DeserializeObject<Dictionary<string, float>>(File.ReadAllText("CalmDownBaseBitch.json"))!;
        Assert.Equal(10, written.Count);
        Assert.All(written.Values, multiplier => Assert.Equal(1f, multiplier));
        Assert.Equal(7, Gain(Progression.XPTypes.Kill, 7));
    }

    [Fact]
    public void CalmDownBaseBitchScalesByItsFileAndDropsZero()
    {
        const string json = "{\"KillXpMultiplier\": 1.5, \"harvestingXpMultiplier\": 0.3}";
        Start("001_Harmony", "CalmDownBaseBitch", json);
        // An existing file is read as it is and never rewritten.
        Assert.Equal(json, File.ReadAllText("CalmDownBaseBitch.json"));
        // Expected here: 7 × 1.5 = 10.5 rounds down to 10; 3 × 0.3 is below 1, so the call is
        // skipped; Debug keeps its 5.
        Assert.Equal(10, Gain(Progression.XPTypes.Kill, 7));
        Assert.Null(Gain(Progression.XPTypes.Harvesting, 3));
        Assert.Equal(5, Gain(Progression.XPTypes.Debug, 5));
    }

    [Fact]
    public void XpControlScalesByItsFileAndDropsZero()
    {
        Start("003_Harmony", "XpControl", "{\"KillXpMultiplier\": 0.5, \"lootingXpMultiplier\": 0.25}");
        // XpControl floors each product: 3 × 0.5 = 1.5 gives 1, 1 × 0.5 = 0.5 gives 0 and skips
        // the call, 10 × 0.25 = 2.5 gives 2, and Event stays unscaled.
        Assert.Equal(1, Gain(Progression.XPTypes.Kill, 3));
        Assert.Null(Gain(Progression.XPTypes.Kill, 1));
        Assert.Equal(2, Gain(Progression.XPTypes.Loot, 10));
        Assert.Equal(5, Gain(Progression.XPTypes.Event, 5));
    }

    [Fact]
    public void DynamicBloodMoonsBringsTheDayForwardByTheAverageLevel()
    {
        Start("002_Harmony", "DynamicBloodMoons");
        // Unpatched, day 15 with frequency 7 gives 22, so both cases expect the mod to keep or
        // bring the day earlier.
        Assert.Equal(18, NextDay(15, 7, 25, 37));
        Assert.Equal(15, NextDay(15, 7, 100));
    }

    [Fact]
    public void DynamicBloodMoonsKeepsTheGamesPickWithoutPlayersOrWithinFreeDays()
    {
        Start("002_Harmony", "DynamicBloodMoons", "{\"freeDays\": 20}");
        // The results 22 and 28 are the unpatched day plus frequency, while 24 falls before the
        // unpatched 28.
        Assert.Equal(22, NextDay(15, 7, 25, 37));
        Assert.Equal(24, NextDay(21, 7, 25, 37));
        Assert.Equal(28, NextDay(21, 7));
    }
}
