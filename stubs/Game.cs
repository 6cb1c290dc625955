// Stand-in for the game, a whole host program that is not on these machines: plain members that
// let the plugin's patches run, with values that the host (the example or a test) sets.
using System.Collections.Generic;
using System.Numerics;

public class GameplayData
{
    // Null outside a run.
    public static GameplayData Instance;

    public RunModifierScript.Identifier RunModifier;
    public BigInteger Debt;

    public static RunModifierScript.Identifier RunModifier_GetCurrent() { return Instance.RunModifier; }

    public static BigInteger DebtGetExt() { return Instance.Debt; }
}

public class RunModifierScript
{
    public enum Identifier { DelusionsOfGrandeur = 19 }

    public static string TitleGet(Identifier identifier) { return identifier.ToString(); }

    public static string DescriptionGet(Identifier identifier) { return "The game's text for " + identifier; }
}

public static class Strings
{
    public enum SantizationKind { Magenta }
    public enum SanitizationSubKind { Default }

    public static string Sanitize(SantizationKind kind, string text, SanitizationSubKind subKind) { return text; }
}

namespace Panik.Data
{
    public class GameData
    {
        public static readonly Dictionary<RunModifierScript.Identifier, int> OwnedCount =
            new Dictionary<RunModifierScript.Identifier, int>();
        public static readonly Dictionary<RunModifierScript.Identifier, int> UnlockedTimes =
            new Dictionary<RunModifierScript.Identifier, int>();

        public static int RunModifier_OwnedCount_Get(RunModifierScript.Identifier identifier)
        {
            return OwnedCount.GetValueOrDefault(identifier);
        }

        public static int RunModifier_UnlockedTimes_Get(RunModifierScript.Identifier identifier)
        {
            return UnlockedTimes.GetValueOrDefault(identifier);
        }
    }
}

namespace Panik
{
    public class PlatformAPI
    {
        // The leaderboard service's stand-in takes every score.
        public static bool Leaderboards_PlayerHighcoreSet_Try() { return true; }
    }
}
