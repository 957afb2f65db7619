/*
 * Each test starts the built game through Game.Run, types its command lines (press, set, key,
 * click, wait, show, scene) and reads back the printed text. Game.Screens cuts that text into one
 * screen per show, and the private helpers pull a named object's text or its x, y and angle out of
 * a screen with regular expressions. Tests that check saving write GameData.json into a fresh
 * folder before the run, or read it after, so a later run in the same folder sees what an earlier
 * one stored.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// One test a job of the game, each typing the program's own commands, then the rules those jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Multiline lets ^ and $ match at each printed line, not only at the ends of the whole output.
    /// </summary>
    private static MatchCollection Lines(string text, string pattern) => Regex.Matches(text, pattern, RegexOptions.Multiline);

    /// <summary>
    /// Any indentation is allowed, so nested objects match too; the capture is whatever follows "°:
    /// ", e.g. "  Score (1.0, 2.0) 0.0°: 9" gives "9".
    /// </summary>
    private static string[] Texts(string screen, string name) => Captures(screen, "^ *" + Regex.Escape(name) + @" \(.*°: (.*)$");

    /// <summary>
    /// Single throws when the name is missing or appears twice, which fails the test.
    /// </summary>
    private static string Text(string screen, string name) => Texts(screen, name).Single();

    // x, y and angle of each object whose name fits the pattern.
    private static float[][] Objects(string screen, string name) =>
        Lines(screen, "^" + name + @" \((\S+), (\S+)\) (\S+)°").Select(m => m.Groups.Values.Skip(1)
            .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray()).ToArray();

    /// <summary>
    /// Group 1 of each match, in the order the lines were printed.
    /// </summary>
    private static string[] Captures(string output, string pattern) => Lines(output, pattern).Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void MainMenuSwitchesPanelsPlaysAndQuits()
    {
        // Six show commands are typed but five screens are expected, so the show after Quit prints
        // nothing.
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "press Credits", "show", "press Back", "press Settings", "show",
            "press Back", "press HighScore", "show", "press Back", "show", "press Play", "wait 1", "show", "scene Home", "press Quit", "show"));
        Assert.Equal(5, screens.Length);
        Assert.Contains("\nCredits (", screens[0]);
        Assert.Contains("\nSetting (", screens[1]);
        Assert.Contains("\nHighScore (", screens[2]);
        Assert.All(screens.Take(3), s => Assert.DoesNotContain("MenuBtn", s));
        Assert.Contains("\nMenuBtn (", screens[3]);
        Assert.DoesNotContain("\nHighScore (", screens[3]);
        // One second of play takes the spawn countdown from 30 to 29.
        Assert.Equal("29", Text(screens[4], "SpawnCD"));
    }

    [Fact]
    public void HighScoreTableShowsSavedScoresHighestFirst()
    {
        string data = Game.NewFolder();
        // Scores are stored unsorted so the table has to order them: 4, 9, 7 is shown as 9, 7, 4
        // with ranks 1 to 3.
        File.WriteAllText(Path.Combine(data, "GameData.json"), "{\"ListScores\":[4,9,7]}");
        string screen = Game.Screens(Game.Run(data, "press HighScore", "show"))[0];
        Assert.Equal(new[] { "1", "2", "3" }, Texts(screen, "Rank"));
        Assert.Equal(new[] { "9", "7", "4" }, Texts(screen, "Score"));
    }

    [Fact]
    public void MissingOrUnreadableSaveLeavesThePlaceholderRow()
    {
        string data = Game.NewFolder();
        // Without a save file the table holds a single row whose score is "-".
        Assert.Equal(new[] { "-" }, Texts(Game.Screens(Game.Run(data, "press HighScore", "show"))[0], "Score"));
        File.WriteAllText(Path.Combine(data, "GameData.json"), "not json");
        string output = Game.Run(data, "press HighScore", "show");
        Assert.Contains("[error] Can't read", output);
        Assert.Equal(new[] { "-" }, Texts(Game.Screens(output)[0], "Score"));
    }

    [Fact]
    public void LosingStopsTimeAndSavesTheFinalScoreForTheNextStart()
    {
        string data = Game.NewFolder();
        File.WriteAllText(Path.Combine(data, "GameData.json"), "{\"ListScores\":[0]}");
        // 400 seconds lets the hearts run out; screen 0 is the loss, screen 1 one second later,
        // screen 2 after Exit.
        string output = Game.Run(data, "press Play", "wait 400", "show", "wait 1", "show", "press Exit", "show");
        string[] screens = Game.Screens(output);
        Assert.Contains("[anim] Target(Clone) isDead True", output);
        Assert.Contains("  DefeatPanel (", screens[0]);
        Assert.Equal("0", Text(screens[0], "Hearts"));
        // The countdown is unchanged across a waited second, so time is stopped after the loss.
        Assert.Equal(Text(screens[0], "SpawnCD"), Text(screens[1], "SpawnCD"));
        string score = Text(screens[0], "Score");
        // The new score is appended after the stored 0 rather than sorted in, e.g. a score of 12
        // gives {"ListScores":[0,12]}.
        Assert.Equal("{\"ListScores\":[0," + score + "]}", File.ReadAllText(Path.Combine(data, "GameData.json")));
        Assert.Contains("\nMenuBtn (", screens[2]);
        Assert.Equal(new[] { score, "0" }, Texts(Game.Screens(Game.Run(data, "press HighScore", "show"))[0], "Score"));
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndComeBackAtTheNextStart()
    {
        string data = Game.NewFolder();
        string first = Game.Run(data, "press Settings", "set VolumeBGM 0.1", "set VolumeSFX 0.01");
        // The mixer takes 20·log10 of the slider value: 0.1 gives 20 × −1 = −20 dB and 0.01 gives
        // −40 dB.
        Assert.Contains("[mixer] BMG -20.0 dB\n[mixer] SFX -40.0 dB", first);
        // This run never moves a slider, so the mixer lines must come from the values stored by
        // the first run.
        string next = Game.Run(data, "press Settings", "show");
        Assert.Contains("[mixer] BMG -20.0 dB\n[mixer] SFX -40.0 dB", next);
        Assert.Equal("0.1", Text(Game.Screens(next)[0], "VolumeBGM"));
    }

    [Fact]
    public void MusicPlaysInEachSceneAndTheEffectAtEachShot()
    {
        string output = Game.Run(Game.NewFolder(), "show", "press Play", "wait 0.1", "key Space", "wait 0.1", "show");
        // One bgMusic line for each loaded scene, Home and then InGame.
        Assert.Equal(2, Lines(output, @"^\[sound\] bgMusic$").Count);
        // One Space press gives six effect lines, one for each of the six guns.
        Assert.Equal(6, Lines(output, @"^\[sound\] Sfx$").Count);
        // Only one top-level AudioManager after the scene change, so no second copy is created.
        Assert.Single(Lines(Game.Screens(output)[1], @"^AudioManager \("));
    }

    [Fact]
    public void TargetsSpawnAtStartAndEverySpawnCooldown()
    {
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "press Play", "wait 0.02", "show", "wait 31", "show"));
        float[] target = Objects(screens[0], @"Target\(Clone\)").Single();
        // The first target appears within 0.6 units of the origin.
        Assert.InRange(Math.Sqrt(target[0] * target[0] + target[1] * target[1]), 0, 0.6);
        Assert.Equal("30", Text(screens[0], "SpawnCD"));
        // The second spawn comes at about 30.02 s and resets the countdown to 30, so at 31.02 s it
        // reads 29 again.
        Assert.Equal(2, Objects(screens[1], @"Target\(Clone\)").Length);
        Assert.Equal("29", Text(screens[1], "SpawnCD"));
    }

    [Fact]
    public void TargetsCountTheirSecondsAndScoreEveryTwenty()
    {
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "press Play", "wait 10", "show", "wait 11", "show"));
        // The target counts up: "10" at 10 s, then at 20 s a point is scored and the count
        // restarts, so 21 s shows "01".
        Assert.Equal(new[] { "10" }, Texts(screens[0], "Count"));
        Assert.Equal("0", Text(screens[0], "Score"));
        Assert.Equal(new[] { "01" }, Texts(screens[1], "Count"));
        Assert.Equal("1", Text(screens[1], "Score"));
    }

    [Fact]
    public void SpaceFiresEveryGunFromAPoolThatGrows()
    {
        string output = Game.Run(Game.NewFolder(), "press Play", "wait 0.1", "key Space", "wait 0.3", "show", "wait 2", "show");
        string[] screens = Game.Screens(output);
        float[][] bubbles = Objects(screens[0], @"Bubble\(Clone\)");
        Assert.Equal(6, Lines(output, @"^\[sound\] Sfx$").Count);
        // Six guns firing in one burst need more bubbles than the pool first holds, so the pool
        // must grow.
        Assert.True(bubbles.Length > 10, "more bubbles than the pool's 10");
        // At least one bubble has risen above −2.5 within 0.3 s.
        Assert.Contains(bubbles, b => b[1] > -2.5);
        // Two seconds later no bubble is listed at top level.
        Assert.Empty(Objects(screens[1], @"Bubble\(Clone\)"));
    }

    [Fact]
    public void ClickingAGunFiresThatGunAloneAndClickingNothingFiresNone()
    {
        string output = Game.Run(Game.NewFolder(), "press Play", "wait 0.1", "click 0 10", "wait 0.5", "click -1 -4", "wait 1");
        // Only one click reports a hit, so the click at (−1, −4) hits nothing in this test.
        Assert.Equal(new[] { "Gun (2)" }, Captures(output, "^Hit (.*)$"));
        Assert.Single(Lines(output, @"^\[sound\] Sfx$"));
        // Distinct allows the Shoot line to repeat but still allows only Gun (2).
        Assert.Equal(new[] { "Gun (2)" }, Captures(output, @"^\[anim\] (.*) Shoot$").Distinct());
    }

    [Fact]
    public void GunsTurnTowardTheNearestTarget()
    {
        string screen = Game.Screens(Game.Run(Game.NewFolder(), "press Play", "wait 2", "show"))[0];
        float[] target = Objects(screen, @"Target\(Clone\)").Single();
        // The optional " (n)" catches the unnumbered Gun as well as the numbered copies.
        float[][] guns = Objects(screen, @"Gun(?: \(\d\))?");
        Assert.Equal(6, guns.Length);
        foreach (float[] gun in guns)
        {
            // Subtracting 90 makes an angle of 0° point along +y, while Atan2 measures from the x
            // axis.
            double aim = Math.Atan2(target[1] - gun[1], target[0] - gun[0]) * 180 / Math.PI - 90;
            // Folds the difference into −180 to 180: a gun at 350° aiming at −5° gives (355 + 540)
            // % 360 − 180 = −5.
            Assert.InRange(((gun[2] - aim) % 360 + 540) % 360 - 180, -5, 5);
        }
    }

    [Fact]
    public void PauseStopsTimeUntilResumeAndExitGoesHome()
    {
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "press Play", "wait 1", "press Pause", "wait 2", "show",
            "press Settings", "show", "press Close", "press Resume", "wait 1", "show", "press Pause", "press Exit", "show", "scene InGame", "wait 1", "show"));
        Assert.Contains("      Resume (", screens[0]);
        // One second of play plus two paused seconds still reads 29, so paused time does not
        // count.
        Assert.Equal("29", Text(screens[0], "SpawnCD"));
        Assert.Contains("    SettingsPanel (", screens[1]);
        // Opening settings from the pause panel hides the Resume button.
        Assert.DoesNotContain("Resume", screens[1]);
        Assert.DoesNotContain("PausePanel", screens[2]);
        Assert.Equal("28", Text(screens[2], "SpawnCD"));
        Assert.Contains("\nMenuBtn (", screens[3]);
        // After Exit from pause and a fresh InGame, one second again reaches 29, so time runs
        // again.
        Assert.Equal("29", Text(screens[4], "SpawnCD"));
    }

    [Fact]
    public void ClickToShootWaitsForTheSharedCooldown()
    {
        string output = Game.Run(Game.NewFolder(), "press Play", "wait 0.1", "click -1 -4", "click 1 -4", "wait 2", "click 1 -4");
        // The second click comes before the shared cooldown ends and fires nothing, and the third,
        // two seconds later, fires Gun (3).
        Assert.Equal(new[] { "Gun (2)", "Gun (3)" }, Captures(output, @"^\[anim\] (.*) shoot$"));
    }

    [Fact]
    public void FFiresBurstsOfPooledBullets()
    {
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "scene Sandbox", "wait 0.1", "key F", "wait 1", "show",
            "key F", "wait 1", "show", "wait 2.5", "key F", "wait 1", "show"));
        // Only the y value of each bullet is compared.
        float[] Heights(string screen) => Objects(screen, @"Bullet\(Clone\)").Select(b => b[1]).ToArray();
        // 0.4 s apart, rising at 2 a second from the fire point, the third one a unit higher.
        Assert.Equal(new[] { 2.0f, 1.2f, 1.4f }, Heights(screens[0]));
        // A second F one second after the first leaves a single bullet listed.
        Assert.Single(Heights(screens[1]));
        // The next burst takes the pooled bullets back, the last one returned first.
        Assert.Equal(Heights(screens[0]).Reverse(), Heights(screens[2]));
    }

    [Fact]
    public void FallingGuyIsSentBackUpAndCanWin()
    {
        // Sixteen pairs of wait 0.25 and show give 16 screens spread over four seconds of the
        // Sandbox scene.
        string[] commands = Enumerable.Repeat(new[] { "wait 0.25", "show" }, 16).SelectMany(c => c).Prepend("scene Sandbox").ToArray();
        string output = Game.Run(Game.NewFolder(), commands);
        float[] heights = Game.Screens(output).Select(s => Objects(s, "Guy").Single()[1]).ToArray();
        // The guy falls below −2 at some point but is never seen below −6.
        Assert.Contains(heights, y => y < -2);
        Assert.All(heights, y => Assert.True(y > -6, "the death area sends it back to the origin"));
        Assert.Contains("\nYou win!\n", output);
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionsOrTheError()
    {
        string[] screens = Game.Screens(Game.Run(Game.NewFolder(), "scene Sandbox", "wait 0.1", "press Submit", "show",
            "set DropdownWithPlaceholder 2", "set DropdownWithoutPlaceholder 1", "press Submit", "show"));
        // Submit before any choice puts the error message in the Text object.
        Assert.Equal("Error: Please make a selection", Text(screens[0], "Text"));
        // The selected text spans several lines, so Contains is used, since Text reads only a
        // single line.
        Assert.Contains("  Text (0.0, 0.0) 0.0°: Selected values:\n1 - 2\n", screens[1]);
    }
}
