// Stands in for BepInEx and the game: loads the plugin as the loader does, then plays the card's jobs.
using System;
using System.Numerics;
using System.Reflection;
using Panik;
using Panik.Data;
using VibeGambling;

RunModifierScript.Identifier card = (RunModifierScript.Identifier)19;
typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Plugin(), null);
Console.WriteLine("Title: " + RunModifierScript.TitleGet(card));
Console.WriteLine("Description: " + RunModifierScript.DescriptionGet(card));
Console.WriteLine("Owned: " + GameData.RunModifier_OwnedCount_Get(card)
    + ", unlocked: " + GameData.RunModifier_UnlockedTimes_Get(card));
GameplayData.Instance = new GameplayData { RunModifier = card };
foreach (string debt in args)
{
    GameplayData.Instance.Debt = BigInteger.Parse(debt);
    Console.WriteLine("Deadline debt " + debt + " -> " + GameplayData.DebtGetExt());
}
Console.WriteLine("Leaderboard submission went through: " + PlatformAPI.Leaderboards_PlayerHighcoreSet_Try());
