/*
 * Checks the base rules that the menu and shop jobs rely on: currency balances, language switching
 * and fallback, rater conditions and per-platform parameter files. Each test loads its data
 * through GameTest.UseResources or static calls and asserts the results.
 */
using System;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.Rater.Controller;
using UnityEngine;
using Xunit;

// Rules that the jobs rest on, in files that build without the game core.
public class FoundationRulesTests : GameTest
{
    [Fact]
    public void CurrencyCreditsAndDebitsAllOrNothing()
    {
        // 500 minus 200 leaves 300. A debit of 301 is refused and leaves the balance unchanged,
        // while exactly 300 brings it to 0.
        VirtualCurrencyManager.CreditBalance("soft", 500);
        Assert.True(VirtualCurrencyManager.DebitBalance("soft", 200));
        Assert.False(VirtualCurrencyManager.DebitBalance("soft", 301));
        Assert.Equal(300, VirtualCurrencyManager.GetCurrencyBalance("soft"));
        Assert.True(VirtualCurrencyManager.DebitBalance("soft", 300));
        Assert.Equal(0, VirtualCurrencyManager.GetCurrencyBalance("soft"));
    }

    [Fact]
    public void LocalizationSwitchesLanguageAndFallsBackToEnglish()
    {
        UseResources(
            ("LocalizationSettings.json", "{\"languages\":[{\"id\":\"en\",\"resourceId\":\"en\"},{\"id\":\"de\",\"resourceId\":\"de\"}]}"),
            ("Languages/langres-en.json", "{\"fontName\":\"\",\"localizedStrings\":[{\"id\":\"play\",\"text\":\"PLAY\"},{\"id\":\"win\",\"text\":\"You won {0}\"}]}"),
            ("Languages/langres-de.json", "{\"fontName\":\"\",\"localizedStrings\":[{\"id\":\"play\",\"text\":\"SPIELEN\"}]}"));
        LocalizationManager.Init();

        LocalizationManager.SwitchTo("de");
        Assert.Equal("de", LocalizationManager.currentLangId);
        Assert.Equal("SPIELEN", LocalizationManager.GetText("play"));
        // German has no "win" entry, so the missing-text marker comes back, not the English text.
        Assert.Equal("#ARGH", LocalizationManager.GetText("win"));

        // An unknown id falls back to English, whose "win" text takes its {0} argument.
        LocalizationManager.SwitchTo("xx");
        Assert.Equal("en", LocalizationManager.currentLangId);
        Assert.Equal("PLAY", LocalizationManager.GetText("play"));
        Assert.Equal("You won 5", LocalizationManager.GetText("win", "5"));
    }

    [Theory]
    [InlineData(ConditionOperator.Equal, 3, 3, true)]
    [InlineData(ConditionOperator.NotEqual, 3, 3, false)]
    [InlineData(ConditionOperator.LessThan, 2, 3, true)]
    [InlineData(ConditionOperator.LEqualThan, 4, 3, false)]
    [InlineData(ConditionOperator.GreaterThan, 4, 3, true)]
    [InlineData(ConditionOperator.GEqualThan, 2, 3, false)]
    public void RaterConditionComparesGameValueWithTarget(ConditionOperator op, int game, int target, bool satisfied)
    {
        // The first lambda gives the target and the second the game value; the operator reads
        // game-op-target. For example, LessThan gives 2 < 3, which is true.
        ICondition condition = new Condition<int>(() => target, () => game, op);
        Assert.Equal(satisfied, condition.IsSatisfied());
    }

    [Fact]
    public void ParameterConfigReadsTheCurrentPlatformsValues()
    {
        UseResources(
            ("project-plugin-params-current.txt", "android"),
            ("project-plugin-params-config-android.json", "{\"parameters\":{\"apprater_enabled\":\"YES\",\"apprater_min_sessions\":\"3\"}}"));

        // The "current" file names android, so the android config file supplies the values.
        ParameterConfig config = ParameterManager.LoadConfig();
        Assert.Equal("3", config.Get("apprater_min_sessions"));
        Assert.False(config.Has("apprater_url"));

        ParameterConfig copy = ParameterConfig.FromJson(config.ToJson());
        // Both keys start with "apprater_", so the filtered set from the original equals
        // everything in the JSON round-trip copy.
        Assert.Equal(config.GetAll(k => k.StartsWith("apprater_")), copy.GetAll(k => true));
    }
}
