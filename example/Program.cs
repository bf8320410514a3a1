// Does the game's part for a mod folder: loads its DLLs, starts each IModApi class there, and makes the calls that the mods patch.
using System.Reflection;

// The xp mode needs the folder, the word xp and at least one type and amount pair; the even length
// makes every type have its amount.
bool xp = args.Length >= 4 && args.Length % 2 == 0 && args[1] == "xp";
// The bloodmoon mode needs folder, mode, day, frequency and range; any other shape prints the
// usage and exits with 1.
if (!xp && (args.Length < 5 || args[1] != "bloodmoon"))
{
    Console.WriteLine("dotnet run --project example -- <mod folder> xp <XP type> <amount> [<XP type> <amount> ...]");
    Console.WriteLine("dotnet run --project example -- <mod folder> bloodmoon <day> <frequency> <range> [<player level> ...]");
    return 1;
}
// Mods are started before any game call below, so every patch they apply in InitMod is already in
// place.
foreach (string dll in Directory.GetFiles(args[0], "*.dll"))
    foreach (Type type in Assembly.LoadFrom(dll).GetTypes().Where(t => typeof(IModApi).IsAssignableFrom(t)))
        ((IModApi)Activator.CreateInstance(type)!).InitMod(new Mod());

if (xp)
{
    var player = new EntityPlayer();
    for (int i = 2; i < args.Length; i += 2)
    {
        int before = player.Progression.Exp;
        // The printed difference is what the award really added after any mod prefix; a skipped
        // original shows 0.
        player.Progression.AddLevelExp(int.Parse(args[i + 1]), "_xpOther", Enum.Parse<Progression.XPTypes>(args[i]), true);
        Console.WriteLine($"{args[i]} {args[i + 1]} -> {player.Progression.Exp - before}");
    }
    return 0;
}
GamePrefs.SetInt(EnumGamePrefs.BloodMoonFrequency, int.Parse(args[3]));
GamePrefs.SetInt(EnumGamePrefs.BloodMoonRange, int.Parse(args[4]));
var component = new AIDirectorBloodMoonComponent();
// Day d begins at world time (d - 1) * 24000, so day 15 becomes 336000, which WorldTimeToDays maps
// back to 15.
component.Director.World.worldTime = (ulong)(int.Parse(args[2]) - 1) * 24000;
foreach (string level in args.Skip(5))
    component.AddPlayer(new EntityPlayer { Progression = { Level = int.Parse(level) } });
// Unpatched, this gives the current day plus the frequency, for example 15 + 7 = 22.
component.CalcNextDay();
Console.WriteLine($"next blood moon: day {component.NextDay}");
return 0;
