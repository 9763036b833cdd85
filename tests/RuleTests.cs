/*
 * Checks timing and ordering rules: offline energy refill, the limitless-energy window, the stall
 * timeout, win versus crash, trap re-arming, button-driven movers and field-of-view scaling.
 * StartWithSaved boots, writes a player record with back-dated timestamps and flushes it to prefs.
 * It then boots again without deleting the file, so the second boot reads that altered save.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Offsets are in seconds (minutes × 60, hours × 3600); a limitlessHoursAgo of 0 stores 0
    /// rather than a time.
    /// </summary>
    private static void StartWithSaved(int energy, double minutesAway, double limitlessHoursAgo = 0)
    {
        Game.Boot();
        long now = Utils.GetTimeStamp();
        Game.Player.curEnergy = energy;
        Game.Player.lastEnergyTime = now - (long)(minutesAway * 60);
        Game.Player.lastLimitlessEnergyTime = limitlessHoursAgo > 0 ? now - (long)(limitlessHoursAgo * 3600) : 0;
        Game.Player.SaveData();
        // Writes the record to prefs now, instead of waiting for the deferred once-a-second flush
        // seen in JobTests.
        PlayerprefsDataService.UpdateAll();
        PlayerprefsDataService.SaveDatas();
        Game.Boot(false);
    }

    [Fact]
    public void OfflineRefillGivesOneAWholeMinuteUpToTheCap()
    {
        // Only whole minutes count, so 7.9 minutes add 7 and 5 + 7 = 12. 18 + 5 is capped at 20,
        // as is 2 + 20.
        StartWithSaved(5, 7.9);
        Assert.Equal(12, Game.Player.curEnergy);
        StartWithSaved(18, 5);
        Assert.Equal(20, Game.Player.curEnergy);
        StartWithSaved(2, 20);
        Assert.Equal(20, Game.Player.curEnergy);
    }

    [Fact]
    public void LimitlessEnergyLastsADayFromTheGrant()
    {
        // A grant 3 hours old still counts, so zero energy is enough. At 25 hours the day is over,
        // and energy 0 is shown as "0".
        StartWithSaved(0, 0, 3);
        Assert.True(Game.Energy.IsEnergyLimitless);
        Assert.True(Game.Energy.CheckEnergyEnough());
        StartWithSaved(0, 0, 25);
        Assert.False(Game.Energy.IsEnergyLimitless);
        Assert.False(Game.Energy.CheckEnergyEnough());
        Assert.Equal("0", Game.Energy.CurEnergy);
    }

    [Fact]
    public void AMovingCarRestartsOnlyAtTheTimeoutAndWithoutADeath()
    {
        // Timeline: the speed pad is touched at 1.5 s, the car is held still for 1 s from about
        // 2.2 s, then it moves again. It is still running at about 5.2 s and has been restarted by
        // 6.2 s, with no death event logged.
        Game.Boot();
        Game.Draw();
        Rigidbody car = Game.Car.GetComponent<Rigidbody>();
        EngineHost.Run(1.5f);
        Game.Touch("Car", "SpeedPad");
        EngineHost.Run(0.7f);
        car.velocity = Vector3.zero;
        EngineHost.Run(1f);
        car.velocity = Vector3.forward * 5;
        EngineHost.Run(2f);
        Assert.True(DrawLineMode.Instance.carMoving);
        EngineHost.Run(1f);
        Assert.False(DrawLineMode.Instance.carMoving);
        Assert.Equal(0, Game.Logged("level_die_"));
    }

    [Fact]
    public void WinAndCrashCountOnlyWhicheverComesFirst()
    {
        // Whichever contact comes first decides. Win then bomb logs no death and opens the share
        // panel; bomb then win logs one death and no win. The second boot also resets the log.
        Game.Boot();
        Game.Draw();
        Game.Touch("Car", "Win");
        Game.Touch("Bomb", "Car", true);
        EngineHost.Run(3f);
        Assert.Equal(0, Game.Logged("level_die_"));
        Assert.True(Game.Share.objParnet.activeSelf);

        Game.Boot();
        Game.Draw();
        Game.Touch("Bomb", "Car", true);
        Game.Touch("Car", "Win");
        EngineHost.Run(3f);
        Assert.Equal(1, Game.Logged("level_die_1"));
        Assert.Equal(0, Game.Logged("level_win_"));
    }

    [Fact]
    public void TrapsReArmGoBackAndAnItemTouchingOneRestarts()
    {
        Game.Boot();
        Transform trap = Game.Find("TrapCat").transform;
        Game.Draw();
        Game.Touch("TrapCat", "Car", true);
        // The trap is moved away; the restart returns it to (0,-1,7), and it kills again, giving
        // two deaths. Later a trap hitting the stone rather than the car still causes a restart
        // within 0.6 s.
        trap.position = new Vector3(0, -5, 7);
        EngineHost.Run(0.8f);
        Assert.Equal(new Vector3(0, -1, 7), trap.position);
        Game.Draw();
        Game.Touch("TrapCat", "Car", true);
        Assert.Equal(2, Game.Logged("level_die_1"));
        EngineHost.Run(0.8f);

        Game.Draw();
        Game.Touch("TrapCat", "Stone", true);
        EngineHost.Run(0.6f);
        Assert.False(DrawLineMode.Instance.carMoving);
    }

    [Fact]
    public void MoverStopsOrTurnsAtItsEndAndWaitsForItsButtonAfterRestart()
    {
        Game.Boot();
        Rigidbody lift = Game.Get<Rigidbody>("Lift");
        Vector3 start = lift.transform.position;
        // Without looping, the lift reaches about (0,0,5) within 2 s, stops with zero velocity and
        // stays there. Restart returns it to its start. With looping and ForceSize 200, y stays
        // within ±6 after a second.
        Game.Touch("Car", "LiftButton");
        EngineHost.Run(2f);
        Assert.Equal(Vector3.zero, lift.velocity);
        Vector3 end = lift.transform.position;
        Assert.True(Vector3.Distance(new Vector3(0, 0, 5), end) < 0.5f);
        EngineHost.Run(1f);
        Assert.Equal(end, lift.transform.position);
        DrawLineMode.Instance.Restart();
        EngineHost.Run(1f);
        Assert.Equal(start, lift.transform.position);

        ButtonConstanMove mover = lift.GetComponent<ButtonConstanMove>();
        mover.IsLoop = true;
        mover.ForceSize = 200;
        Game.Touch("Car", "LiftButton");
        EngineHost.Run(1f);
        Assert.InRange(lift.transform.position.y, -6f, 6f);
    }

    [Fact]
    public void FieldOfViewWidensOnlyForANarrowerScreen()
    {
        // Widths of 1080 or more keep 60; at 720 the new angle keeps tan(fov/2) × 720 equal to
        // tan(30°) × 1080. Width is set back to 1080 afterwards because Screen.width is shared
        // static state.
        Screen.width = 1080;
        Assert.Equal(60, CameraAdjust.GetFieldScale(60), 3);
        Screen.width = 1440;
        Assert.Equal(60, CameraAdjust.GetFieldScale(60), 3);
        Screen.width = 720;
        float fov = CameraAdjust.GetFieldScale(60);
        Assert.Equal(Mathf.Tan(30 * Mathf.Deg2Rad) * 1080f, Mathf.Tan(fov / 2 * Mathf.Deg2Rad) * 720f, 2);
        Screen.width = 1080;
    }
}
