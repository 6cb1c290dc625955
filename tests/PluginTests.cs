/*
 * Loads the plugin once through its private Awake, after writing a config file so the bound title
 * reads Lucky, then checks the game members it changes: deadline debt, the card's title,
 * description, owned and unlocked counts, and leaderboard submission. Each test sets
 * GameplayData.Instance itself, since the patches and the game's statics are shared by all tests.
 * The last test turns Plugin.Enabled off and restores it in a finally block, so the other tests
 * still see the plugin's values.
 */
using System.IO;
using System.Numerics;
using System.Reflection;
using Panik;
using Panik.Data;
using VibeGambling;
using Xunit;

public class PluginTests
{
    private const RunModifierScript.Identifier Card = RunModifierScript.Identifier.DelusionsOfGrandeur;
    private const RunModifierScript.Identifier Other = (RunModifierScript.Identifier)18;

    // As the loader does, once for the whole run: patches are process-wide.
    static PluginTests()
    {
        Directory.CreateDirectory("BepInEx/config");
        // The stub ConfigFile reads this as the key Text.Title and skips the line starting with #.
        File.WriteAllText("BepInEx/config/" + Plugin.PluginGuid + ".cfg", "[Text]\n# set by the test\nTitle = Lucky\n");
        typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new Plugin(), null);
    }

    /// <summary>
    /// Replaces the whole run state, so the card given here decides whether the debt change
    /// applies.
    /// </summary>
    private static BigInteger Debt(RunModifierScript.Identifier card, int debt)
    {
        GameplayData.Instance = new GameplayData { RunModifier = card, Debt = debt };
        return GameplayData.DebtGetExt();
    }

    [Fact]
    public void DeadlineDebtIsCutOnlyInARunWithTheCard()
    {
        Assert.Equal(35, Debt(Card, 1000));
        Assert.Equal(20, Debt(Card, 40));
        Assert.Equal(0, Debt(Card, 0));
        // Only the card differs from the first case, so the cut depends on the current run's card,
        // not on the debt.
        Assert.Equal(1000, Debt(Other, 1000));
    }

    [Fact]
    public void CardShowsConfiguredTextNeverRunsOutAndIsUnlocked()
    {
        Assert.Equal("Lucky", RunModifierScript.TitleGet(Card));
        Assert.Contains(">1%<", RunModifierScript.DescriptionGet(Card));
        Assert.Equal(1, GameData.RunModifier_OwnedCount_Get(Card));
        Assert.Equal(1, GameData.RunModifier_UnlockedTimes_Get(Card));
        // A count the game stores comes back as is; the entry is removed afterwards because the
        // dictionary is static and shared by every test.
        GameData.OwnedCount[Card] = 3;
        Assert.Equal(3, GameData.RunModifier_OwnedCount_Get(Card));
        GameData.OwnedCount.Remove(Card);
        // An identifier with no enum name prints as its number, so the other card keeps the game's
        // own title.
        Assert.Equal("18", RunModifierScript.TitleGet(Other));
        Assert.Equal(0, GameData.RunModifier_OwnedCount_Get(Other));
        Assert.Equal(0, GameData.RunModifier_UnlockedTimes_Get(Other));
    }

    [Fact]
    public void RunWithTheCardIsKeptOffTheLeaderboard()
    {
        GameplayData.Instance = new GameplayData { RunModifier = Card };
        Assert.False(PlatformAPI.Leaderboards_PlayerHighcoreSet_Try());
        // Null means no run is in progress, and submission must then still go through.
        GameplayData.Instance = null;
        Assert.True(PlatformAPI.Leaderboards_PlayerHighcoreSet_Try());
    }

    [Fact]
    public void DisabledGivesTheGamesOwnValuesBackOnTheNextCall()
    {
        Plugin.Enabled.Value = false;
        try
        {
            Assert.Equal(1000, Debt(Card, 1000));
            Assert.Equal("DelusionsOfGrandeur", RunModifierScript.TitleGet(Card));
            Assert.Equal(0, GameData.RunModifier_OwnedCount_Get(Card));
            Assert.True(PlatformAPI.Leaderboards_PlayerHighcoreSet_Try());
        }
        finally
        {
            // Restored in finally so a failed assertion does not leave the plugin off for the
            // other tests.
            Plugin.Enabled.Value = true;
        }
        // The patches read Enabled on each call, so turning it back on takes effect without
        // loading again.
        Assert.Equal(35, Debt(Card, 1000));
    }
}
