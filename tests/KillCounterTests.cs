using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using KillCounter;
using Xunit;
using Script = KillCounter.KillCounter;

// The stand-in world is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KillCounterTests
{
    /// <summary>
    /// Deleted before every test, so a test starts with no stored highscore unless it writes one
    /// itself.
    /// </summary>
    private const string HighscoreFile = "scripts/KillCounterHighscore.log";
    /// <summary>
    /// The assertions expect this model, and CivilianModel + 1, to be paid and counted as
    /// civilians.
    /// </summary>
    private const int CivilianModel = 12345;
    private readonly Ped player = new Ped(new Model(0), true);

    /// <summary>
    /// The directory is created before the deletes because File.Delete throws when the directory is
    /// missing, though not when only the file is. Game.Player is replaced, so Money starts at 0.
    /// </summary>
    public KillCounterTests()
    {
        World.Peds.Clear();
        World.Peds.Add(player);
        Game.Player = new Player { Character = player };
        UI.Subtitles.Clear();
        UI.Notifications.Clear();
        Directory.CreateDirectory("scripts");
        File.Delete(HighscoreFile);
        File.Delete("scripts/KillCounter.log");
    }

    /// <summary>
    /// Spawned peds stay at the default position (0, 0), the same as the player's.
    /// </summary>
    private Ped Spawn(int model, bool isHuman = true)
    {
        var ped = new Ped(new Model(model), isHuman);
        World.Peds.Add(ped);
        return ped;
    }

    /// <summary>
    /// Being damaged by the player is the condition BasePay shows a kill needs before it pays.
    /// </summary>
    private Ped Victim(int model)
    {
        var ped = Spawn(model);
        ped.Damage(player);
        return ped;
    }

    /// <summary>The HUD rows as drawn, without their shadows.</summary>
    private static string[] Hud()
    {
        // Leaves out the centred reward texts and the black shadows, and formats each row as
        // caption, " @", and Y.
        return UI.Drawn.Where(t => !t.Centered && t.Color != Color.Black).Select(t => t.Caption + " @" + t.Position.Y).ToArray();
    }

    [Fact]
    public void CopSeenShootingAndInCoverPays90Once()
    {
        var script = new Script();
        var cop = Victim(Script.MODEL_HASH_COP);
        cop.IsShooting = true;
        script.RaiseTick();
        cop.IsShooting = false;
        cop.IsInCover = true;
        script.RaiseTick();
        cop.IsDead = true;
        script.RaiseTick();
        script.RaiseTick();

        Assert.Equal(90, Game.Player.Money);
        var subtitle = Assert.Single(UI.Subtitles);
        Assert.StartsWith("Cop Kill No. 1 (+$90) Bonus: ", subtitle);
        Assert.Contains("shooting", subtitle);
        Assert.Contains("in cover", subtitle);
    }

    [Fact]
    public void BasePayByModelOnlyForHumansThePlayerDamaged()
    {
        var script = new Script();
        Victim(Script.MODEL_HASH_FED).IsDead = true;
        Victim(CivilianModel).IsDead = true;
        var hurtByOthers = Spawn(Script.MODEL_HASH_COP);
        hurtByOthers.Damage(Spawn(CivilianModel));
        hurtByOthers.IsDead = true;
        var animal = Spawn(CivilianModel, false);
        animal.Damage(player);
        animal.IsDead = true;
        script.RaiseTick();

        Assert.Equal(120, Game.Player.Money);
        Assert.Equal(new[] { "Fed Kill No. 1 (+$100)", "Civilian Kill No. 1 (+$20)" }, UI.Subtitles);
    }

    [Fact]
    public void EachStatePaysItsBonusOnceAndRunningCountsAsFleeing()
    {
        var script = new Script();
        var ped = Victim(CivilianModel);
        ped.IsOnFire = ped.InVehicle = ped.IsProne = ped.IsGettingUp = ped.IsShooting = ped.IsReloading = true;
        ped.IsDucking = ped.IsRunning = ped.IsFleeing = ped.KilledByStealth = ped.IsInCover = true;
        script.RaiseTick();
        ped.IsDead = true;
        script.RaiseTick();

        const string paid = "Civilian Kill No. 1 (+$155) Bonus: ";
        var subtitle = Assert.Single(UI.Subtitles);
        Assert.StartsWith(paid, subtitle);
        var names = new[] { "on fire", "in vehicle", "crawling", "getting up", "shooting", "reloading", "ducking", "fleeing", "stealth", "in cover" };
        Assert.Equal(names.OrderBy(n => n), subtitle.Substring(paid.Length).Split(new[] { ", " }, StringSplitOptions.None).OrderBy(n => n));
        Assert.Equal(155, Game.Player.Money);
    }

    [Fact]
    public void RewardRisesFromAboveTheCentreFor101Ticks()
    {
        var script = new Script();
        Victim(Script.MODEL_HASH_COP).IsDead = true;
        script.RaiseTick();

        Func<UIText> reward = () => UI.Drawn.Single(t => t.Caption == "+50" && t.Color == Color.Yellow);
        var shadow = UI.Drawn.Single(t => t.Caption == "+50" && t.Color == Color.Black);
        var text = reward();
        Assert.InRange(text.Position.X, 601, 630);
        Assert.Equal(288, text.Position.Y);
        Assert.Equal(new Point(text.Position.X + 1, text.Position.Y + 1), shadow.Position);
        script.RaiseTick();
        Assert.Equal(287, reward().Position.Y);
        for (int tick = 3; tick <= 101; tick++)
        {
            script.RaiseTick();
        }
        Assert.Equal(188, reward().Position.Y);
        script.RaiseTick();
        Assert.DoesNotContain(UI.Drawn, t => t.Caption == "+50");
    }

    [Fact]
    public void HudShowsTheSessionAndNumLockTogglesIt()
    {
        var script = new Script();
        Victim(Script.MODEL_HASH_COP).IsDead = true;
        Victim(CivilianModel).IsDead = true;
        Victim(CivilianModel + 1).IsDead = true;
        script.RaiseTick();

        var hud = new[] { "Civilians: 2 @201", "Police: 1 @222", "Federals: 0 @243", "Bodycount: 3 @285", "Score: 90 @327", "Highscore: 0 @348" };
        Assert.Equal(hud, Hud());
        Assert.Equal(6 * 2 + 3 * 2, UI.Drawn.Count);
        script.RaiseKeyUp(Keys.NumLock);
        script.RaiseTick();
        Assert.Empty(UI.Drawn);
        script.RaiseKeyUp(Keys.NumLock);
        script.RaiseTick();
        Assert.Equal(hud, Hud());
        Assert.Equal(3, UI.Drawn.Count(t => t.Centered && t.Color == Color.Yellow));
    }

    [Fact]
    public void PageDownSavesOnlyABetterScoreAndResetsTheSession()
    {
        File.WriteAllText(HighscoreFile, "50");
        var script = new Script();
        Victim(Script.MODEL_HASH_COP).IsDead = true;
        script.RaiseTick();
        script.RaiseKeyUp(Keys.PageDown);
        Assert.Equal("50", File.ReadAllText(HighscoreFile));
        Assert.Empty(UI.Notifications);

        Victim(Script.MODEL_HASH_FED).IsDead = true;
        script.RaiseTick();
        script.RaiseKeyUp(Keys.PageDown);
        Assert.Equal("100", File.ReadAllText(HighscoreFile));
        Assert.Equal("New highscore reached!", Assert.Single(UI.Notifications));
        script.RaiseTick();
        Assert.Equal(new[] { "Civilians: 0 @201", "Police: 0 @222", "Federals: 0 @243", "Bodycount: 0 @285", "Score: 0 @327", "Highscore: 100 @348" }, Hud());
        Assert.Equal(150, Game.Player.Money);
    }

    [Fact]
    public void PlayersDeathSavesAndResetsOnceAmongTheCorpses()
    {
        var script = new Script();
        Victim(Script.MODEL_HASH_FED).IsDead = true;
        script.RaiseTick();
        player.IsDead = true;
        script.RaiseTick();
        script.RaiseTick();

        Assert.Equal("100", File.ReadAllText(HighscoreFile));
        Assert.Single(UI.Notifications);
        Assert.Single(UI.Subtitles);
        Assert.Equal(100, Game.Player.Money);
        Assert.Contains("Score: 0 @327", Hud());
    }

    [Fact]
    public void NewScriptReadsTheStoredHighscore()
    {
        new Script().RaiseTick();
        Assert.Contains("Highscore: 0 @348", Hud());
        File.WriteAllText(HighscoreFile, "345");
        new Script().RaiseTick();
        Assert.Contains("Highscore: 345 @348", Hud());
    }

    [Fact]
    public void CauseOfDeathNamesTheWeapon()
    {
        var ped = Spawn(CivilianModel);
        foreach (var pistol in new[] { PedInfo.WEAPON_PISTOL, PedInfo.WEAPON_COMBATPISTOL, PedInfo.WEAPON_APPISTOL, PedInfo.WEAPON_PISTOL50 })
        {
            ped.CauseOfDeath = unchecked((int)pistol);
            Assert.Equal("Pistol", PedInfo.GetCauseOfDeathText(ped));
        }
        ped.CauseOfDeath = unchecked((int)PedInfo.WEAPON_KNIFE);
        Assert.Equal("Knife", PedInfo.GetCauseOfDeathText(ped));
        ped.CauseOfDeath = 12345;
        Assert.Equal("Unknown", PedInfo.GetCauseOfDeathText(ped));
    }

    [Fact]
    public void PedQueriesReturnThePedsState()
    {
        var ped = Spawn(CivilianModel);
        Func<bool>[] queries =
        {
            () => PedInfo.IsFleeing(ped), () => PedInfo.IsStunned(ped), () => PedInfo.IsInCover(ped), () => PedInfo.IsHurt(ped),
            () => PedInfo.IsFatallyInjured(ped), () => PedInfo.WasKilledByStealth(ped), () => PedInfo.WasKilledByTakedown(ped),
        };
        Assert.All(queries, query => Assert.False(query()));
        ped.IsFleeing = ped.IsStunned = ped.IsInCover = ped.IsDead = ped.KilledByStealth = ped.KilledByTakedown = true;
        ped.Damage(player);
        Assert.All(queries, query => Assert.True(query()));
    }

    [Fact]
    public void LogAppendsTimestampedLines()
    {
        var script = new Script();
        script.Log("first");
        script.Log(42);

        var lines = File.ReadAllLines("scripts/KillCounter.log");
        Assert.Equal(2, lines.Length);
        Assert.EndsWith(" : first", lines[0]);
        Assert.EndsWith(" : 42", lines[1]);
        DateTime stamp;
        Assert.True(DateTime.TryParse(lines[0].Substring(0, lines[0].IndexOf(" : ")), out stamp));
    }
}
