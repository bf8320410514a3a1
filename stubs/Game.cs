// A plain stand-in for the game's own types that the mods call; the game itself is not rebuilt.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public interface IModApi
{
    void InitMod(Mod _modInstance);
}

public class Mod
{
}

public static class Log
{
    public static void Out(string _s) => System.Console.WriteLine(_s);
}

public class Progression
{
    // 001 and 003 were written against different versions of the game, so both sets of names stand here.
    public enum XPTypes { Kill, Harvesting, Upgrading, Crafting, Selling, Quest, Looting, Loot, Party, Other, Repairing, Debug, Event, Max, NumTypes }

    public int Level;

    public int Exp;

    public int GetLevel() => Level;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddLevelExp(int _exp, string _cvarXPName, XPTypes _xpType, bool useBonus) => Exp += _exp;
}

public class EntityPlayer
{
    public Progression Progression = new Progression();
}

public class World
{
    public ulong worldTime;
}

public class AIDirector
{
    public World World = new World();
}

public class GameRandom
{
    private readonly System.Random random = new System.Random();

    public int RandomRange(int _min, int _max) => random.Next(_min, _max);
}

public class AIDirectorBloodMoonComponent
{
    public AIDirector Director = new AIDirector();

    public GameRandom Random = new GameRandom();

    private List<EntityPlayer> players = new List<EntityPlayer>();

    public int NextDay { get; private set; }

    public void AddPlayer(EntityPlayer _player) => players.Add(_player);

    private void SetDay(int _day) => NextDay = _day;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CalcNextDay() => SetDay(GameUtils.WorldTimeToDays(Director.World.worldTime) + GamePrefs.GetInt(EnumGamePrefs.BloodMoonFrequency));
}

public enum EnumGamePrefs { BloodMoonFrequency, BloodMoonRange }

public static class GamePrefs
{
    private static readonly Dictionary<EnumGamePrefs, int> ints = new Dictionary<EnumGamePrefs, int>();

    public static int GetInt(EnumGamePrefs _pref) => ints.TryGetValue(_pref, out int value) ? value : 0;

    public static void SetInt(EnumGamePrefs _pref, int _value) => ints[_pref] = _value;
}

public static class GameUtils
{
    // 24000 units of world time make a day, and day 1 begins at time 0.
    public static int WorldTimeToDays(ulong _worldTime) => (int)(_worldTime / 24000) + 1;
}
