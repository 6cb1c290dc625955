/*
 * Harmony patches replace one run-modifier card's title and description with configurable text.
 * While that card is the current run's modifier, they also shrink each deadline debt and block
 * leaderboard submission, and they keep the card owned and unlocked. Awake binds the config
 * entries and only then applies every patch in Patches, because the patch bodies read those static
 * entries on each call. CardInPlay combines the Enabled switch with a check of the current
 * modifier and gates the debt and leaderboard patches, while Active alone gates the text,
 * ownership and unlock patches.
 */
using System;
using System.Numerics;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;

namespace VibeGambling
{
    [BepInPlugin(PluginGuid, PluginName, PluginVer)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginGuid = "VibeGambling.cloverpit.VibeGambling";
        public const string PluginName = "Vibe Gambling";
        public const string PluginVer = "1.0.1";

        /// <summary>
        /// Cast from a raw enum value; every patch compares identifiers against this to recognise
        /// the replaced card.
        /// </summary>
        internal const RunModifierScript.Identifier Card =
            (RunModifierScript.Identifier)19;

        internal static ManualLogSource Log;

        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<int> DebtPercent;
        internal static ConfigEntry<bool> NeverRunOut;
        internal static ConfigEntry<bool> UnlockIfLocked;
        internal static ConfigEntry<string> CardTitle;

        /// <summary>
        /// A single instance keyed by the plugin GUID, used to apply all patches.
        /// </summary>
        internal static readonly Harmony Harmony = new Harmony(PluginGuid);

        private void Awake()
        {
            Log = Logger;

            Enabled = Config.Bind("General", "Enabled", true,
                "Replace the 'Delusions of Grandeur' Memory Card with the Vibe Gambling card. "
                + "Set false to get the original card back.");
            // The config system holds this to 1..100; the debt postfix treats it as a percentage
            // of the amount above the starting deposit.
            DebtPercent = Config.Bind("General", "DebtPercent", 1,
                new ConfigDescription(
                    "Percent of the normal deadline debt you have to pay when the card is picked "
                    + "for a run.",
                    new AcceptableValueRange<int>(1, 100)));
            NeverRunOut = Config.Bind("General", "NeverRunOut", true,
                "Memory Cards normally get used up when you start a run with them. "
                + "If true, this card always has at least 1 copy.");
            UnlockIfLocked = Config.Bind("General", "UnlockIfLocked", true,
                "If you never unlocked 'Delusions of Grandeur', treat it as unlocked so it shows "
                + "face up in the deck and can be picked.");
            CardTitle = Config.Bind("Text", "Title", PluginName,
                "Name shown for the card.");

            // Runs after every Bind above so no patched call can meet a null ConfigEntry.
            Harmony.CreateClassProcessor(typeof(Patches)).Patch();
            Log.LogInfo(PluginName + " " + PluginVer + " loaded. Card: Delusions of Grandeur -> "
                + CardTitle.Value + " (" + DebtPercent.Value + "% deadlines).");
        }

        internal static bool Active { get { return Enabled.Value; } }

        internal static bool CardInPlay()
        {
            // Instance is tested first, so with no gameplay data this returns false before asking
            // for the current modifier.
            return Active && GameplayData.Instance != null
                && GameplayData.RunModifier_GetCurrent() == Card;
        }

        internal static string Description()
        {
            return "You already saw the light. Now it's just you and the machine. For the rest of the run, "
                + "each deadline only asks you to deposit <color=orange>" + DebtPercent.Value
                + "%</color> of the usual amount. No pressure, no trapdoor anxiety, just spin. "
                + "<color=red>Runs with this card don't count for the Leaderboard.</color>";
        }
    }

    [HarmonyPatch]
    internal static class Patches
    {
        /// <summary>
        /// Debt up to this amount is charged unscaled; only the part above it is reduced by
        /// DebtPercent.
        /// </summary>
        internal const int StartingDeposit = 30;

        [HarmonyPatch(typeof(GameplayData), nameof(GameplayData.DebtGetExt))]
        [HarmonyPostfix]
        private static void DebtGetExt_Postfix(ref BigInteger __result)
        {
            try
            {
                if (!Plugin.CardInPlay()) return;
                // Zero or negative debt passes through untouched.
                if (__result <= BigInteger.Zero) return;
                int percent = Plugin.DebtPercent.Value;
                // The postfix halves the original value and scales only the excess over the floor.
                // Example at 1%: 1000 halves to 500, (470 * 1 + 99) / 100 = 5, so 30 + 5 = 35 is
                // returned.
                BigInteger baseAmount = __result / 2;
                BigInteger floor = StartingDeposit;
                BigInteger charge;
                if (baseAmount > floor)
                {
                    // Adding 99 before the division rounds up, so any positive excess costs at
                    // least one.
                    BigInteger extra = (baseAmount - floor) * percent + 99;
                    charge = extra / 100;
                    if (charge < BigInteger.One) charge = BigInteger.One;
                    charge = floor + charge;
                }
                else
                {
                    // At or below the floor, half the debt is charged as is, never less than one;
                    // 40 becomes 20, and 1 becomes 0 and is then raised to 1.
                    charge = baseAmount;
                    if (charge < BigInteger.One) charge = BigInteger.One;
                }
                __result = charge;
            }
            catch (Exception e)
            {
                // __result is assigned only at the end, so any failure leaves the game's original
                // debt.
                Plugin.Log.LogError("DebtGetExt patch: " + e);
            }
        }

        [HarmonyPatch(typeof(RunModifierScript), nameof(RunModifierScript.TitleGet))]
        [HarmonyPostfix]
        private static void TitleGet_Postfix(RunModifierScript.Identifier identifier,
            ref string __result)
        {
            // Applies to every caller whenever the mod is enabled, not only during a run with the
            // card.
            if (Plugin.Active && identifier == Plugin.Card)
                __result = Plugin.CardTitle.Value;
        }

        [HarmonyPatch(typeof(RunModifierScript), nameof(RunModifierScript.DescriptionGet),
            new[] { typeof(RunModifierScript.Identifier) })]
        [HarmonyPostfix]
        private static void DescriptionGet_Postfix(RunModifierScript.Identifier identifier,
            ref string __result)
        {
            if (!Plugin.Active || identifier != Plugin.Card) return;
            try
            {
                // Passes the text through the game's sanitiser; if that throws, the raw text with
                // its colour tags is used instead.
                __result = Strings.Sanitize(Strings.SantizationKind.Magenta,
                    Plugin.Description(), Strings.SanitizationSubKind.Default);
            }
            catch
            {
                __result = Plugin.Description();
            }
        }

        [HarmonyPatch(typeof(Panik.Data.GameData), nameof(Panik.Data.GameData.RunModifier_OwnedCount_Get))]
        [HarmonyPostfix]
        private static void OwnedCount_Postfix(RunModifierScript.Identifier identifier,
            ref int __result)
        {
            // Only an owned count of exactly zero is raised; a negative count is left unchanged.
            if (Plugin.Active && Plugin.NeverRunOut.Value
                && identifier == Plugin.Card && __result == 0)
                __result = 1;
        }

        [HarmonyPatch(typeof(Panik.Data.GameData), nameof(Panik.Data.GameData.RunModifier_UnlockedTimes_Get))]
        [HarmonyPostfix]
        private static void UnlockedTimes_Postfix(RunModifierScript.Identifier identifier,
            ref int __result)
        {
            // Any count of zero or below is reported as one unlock.
            if (Plugin.Active && Plugin.UnlockIfLocked.Value
                && identifier == Plugin.Card && __result <= 0)
                __result = 1;
        }

        [HarmonyPatch(typeof(Panik.PlatformAPI), nameof(Panik.PlatformAPI.Leaderboards_PlayerHighcoreSet_Try))]
        [HarmonyPrefix]
        private static bool Leaderboard_Prefix(ref bool __result)
        {
            // Outside a run with the card, the original method runs normally.
            if (!Plugin.CardInPlay()) return true;
            __result = false;
            // Returning false skips the original submission, and the caller sees false as the
            // result.
            return false;
        }
    }
}
