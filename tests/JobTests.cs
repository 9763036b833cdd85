/*
 * End-to-end checks of the game's jobs. Almost every test boots a fresh game with Game.Boot, acts
 * through strokes, contacts and panel calls, and advances time with EngineHost.Run. It then
 * asserts on scene objects, controller state, saved prefs and counted console lines such as event
 * and ad messages. Two tests call the skin lookup and the line-mesh builder directly without
 * booting, and energy figures follow from a fresh player starting at 20, as
 * PressOverUIDrawsNothing asserts.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    [Fact]
    public void BootFillsLoadingThenShowsMainAndLoadsTheSavedLevel()
    {
        Game.Boot();
        // The loading instance is tested through its bool conversion and must be false once boot
        // has finished.
        Assert.False(UIPanelLoading.Instance);
        Assert.NotNull(UIManager.GetInstance().GetUI("UIPanelMain"));
        Assert.NotNull(UIManager.GetInstance().GetUI("UIPanelCheat"));
        Assert.Null(UIManager.GetInstance().GetUI("UIPanelSceneLoading"));
        Assert.Equal("Level1", Game.Level.CurrentLevelInfo.SceneName);
        Assert.True(DrawLineMode.Instance);
        Assert.True(PlayerPrefs.HasKey("PlayerData1"));
    }

    [Fact]
    public void DrawingKeepsASolidLineAndStartsTheCar()
    {
        Game.Boot();
        Game.Draw();
        Transform line = Game.Find("Line").transform;
        Assert.True(line.childCount > 5);
        Assert.Equal("LinePoint", line.GetChild(0).name);
        Assert.True(line.GetChild(0).GetComponent<Collider>().enabled);
        Assert.True(DrawLineMode.Instance.carMoving);
        EngineHost.Run(0.2f);
        Assert.Equal(1800, Game.Car.wheelForward.motorTorque);

        // On a second boot, a 40-pixel stroke (2 pixels per move step) must still leave more than
        // five line points.
        Game.Boot();
        Game.Swipe(200, 900, 240, 900, null);
        Assert.True(Game.Find("Line").transform.childCount > 5);
    }

    [Fact]
    public void StrokeStartedOnAButtonBeginsWhereTheFingerLeavesIt()
    {
        Game.Boot();
        Game.Swipe(340, 860, 340, 660, null);
        // The press starts at y 860 and ends at 660, and the first point's world y must fall
        // between -1.7 and -1.5.
        Assert.InRange(Game.Find("Line").transform.GetChild(0).position.y, -1.7f, -1.5f);
    }

    [Fact]
    public void KeptLineCostsEnergyAndLowEnergyBlocksTheStroke()
    {
        Game.Boot();
        Game.Draw();
        // A kept line costs 5, so 20 - 5 = 15. At 4 the stroke is refused: no Line object exists,
        // nothing is spent and the infinity-energy offer is shown.
        Assert.Equal(15, Game.Player.curEnergy);
        DrawLineMode.Instance.Restart();
        Game.Player.curEnergy = 4;
        Game.Draw();
        Assert.Null(Game.Find("Line"));
        Assert.Equal(4, Game.Player.curEnergy);
        Assert.True(UIPanelMain.Instance.objInfinityHp.activeSelf);
    }

    [Fact]
    public void StallRestartsTheLevelAndEveryThirdRestartShowsAnAd()
    {
        Game.Boot();
        // Each drawn line stalls and the level restarts within 2.5 seconds; three restarts log
        // three death events but only one full-screen ad.
        for (int i = 0; i < 3; i++)
        {
            Game.Draw();
            EngineHost.Run(2.5f);
            Assert.False(DrawLineMode.Instance.carMoving);
            Assert.Null(Game.Find("Line"));
        }
        Assert.Equal(3, Game.Logged("Event: level_die_1"));
        Assert.Equal(1, Game.Logged("Ad: full-screen ad shown"));
    }

    [Fact]
    public void WinOpensTheShareCameraAndCustomerAndSavesTheNextLevel()
    {
        Game.Boot();
        Game.Win();
        Assert.Equal(1, Game.Logged("Event: level_win_1"));
        Assert.Equal(2, Game.Player.levelId);
        Assert.Equal(1, Game.Level.currentId);
        Assert.True(Game.Share.objParnet.activeSelf);
        Assert.True(Game.Get<Animator>("Customer").GetBool("take"));
        Assert.True(Game.Get<ParticleSystem>("WinParticle").isPlaying);
        // After the win, Camera3's field of view must be 60 to two decimal places.
        Assert.Equal(60, Game.Get<CinemachineVirtualCamera>("Camera3").m_Lens.FieldOfView, 2);
    }

    [Fact]
    public void TrapKillsTheCarAndALineTouchingATrapRestarts()
    {
        Game.Boot();
        Game.Draw();
        // This is a collision, not a trigger. The trap explodes the car, hides its model and logs
        // one death; within 0.8 seconds the line is removed and the model is back.
        Game.Touch("TrapCat", "Car", true);
        Assert.True(Game.Car.particleExplosion.gameObject.activeSelf);
        Assert.False(Game.Car.model.activeSelf);
        Assert.Equal(1, Game.Logged("Event: level_die_1"));
        EngineHost.Run(0.8f);
        Assert.Null(Game.Find("Line"));
        Assert.True(Game.Car.model.activeSelf);

        Game.Draw();
        // A bomb touching a line point does not stop the car at once; the restart follows within
        // 0.6 seconds.
        Game.Touch("Bomb", "LinePoint", true);
        Assert.True(DrawLineMode.Instance.carMoving);
        EngineHost.Run(0.6f);
        Assert.False(DrawLineMode.Instance.carMoving);
        Assert.Null(Game.Find("Line"));
    }

    [Fact]
    public void LevelItemsActAndRestartPutsThemBack()
    {
        Game.Boot();
        Collider gate = Game.Get<Collider>("Gate");
        Collider saw = Game.Get<Collider>("Saw");
        Collider noDraw = Game.Get<Collider>("NoDraw");
        Rigidbody ball = Game.Get<Rigidbody>("Ball");
        Rigidbody plank = Game.Get<Rigidbody>("PlankBody");
        Collider plankColl = Game.Get<Collider>("Plank");
        Rigidbody lift = Game.Get<Rigidbody>("Lift");
        Transform stone = Game.Find("Stone").transform;
        Transform bomb = Game.Find("Bomb").transform;
        Vector3 liftStart = lift.transform.position;
        // This is the expected bomb start. After the 0.3-second run the bomb must have left it,
        // and after the restart it must be back within 0.6 of it.
        Vector3 bombStart = new Vector3(0, 3, 6);
        DOTweenAnimation buttonAni = Game.Get<DOTweenAnimation>("ButtonAni");

        // Drawing arms the level items: gate and saw turn solid, the no-draw zone becomes a
        // trigger, and ball and plank become dynamic.
        Game.Draw();
        Assert.False(gate.isTrigger);
        Assert.False(saw.isTrigger);
        Assert.True(noDraw.isTrigger);
        Assert.False(ball.isKinematic);
        Assert.False(plank.isKinematic);
        Assert.False(plankColl.isTrigger);
        Game.Touch("Car", "Portal");
        // The portal moves the car to about z 9, compared to one decimal.
        Assert.Equal(9, Game.Car.transform.position.z, 1);
        Game.Touch("Car", "Button");
        Game.Touch("Car", "LiftButton");
        Game.Touch("Car", "SpeedPad");
        Assert.True(buttonAni.isPlaying);
        // The speed pad raises car strength from 1800 to 2300.
        Assert.Equal(2300, Game.Car.strength);
        // Stone and plank are moved so the restart has to put them back at (0,4,1) and (0,2,2).
        stone.position = new Vector3(0, -3, 9);
        plank.transform.position = new Vector3(0, -3, 2);
        EngineHost.Run(0.3f);
        Assert.True(lift.transform.position.y > liftStart.y);
        Assert.NotEqual(bombStart, bomb.position);

        // Restart undoes every change above and re-arms the speed pad, which raises strength to
        // 2300 again.
        DrawLineMode.Instance.Restart();
        EngineHost.Run(0.5f);
        Assert.True(gate.isTrigger);
        Assert.True(saw.isTrigger);
        Assert.False(noDraw.isTrigger);
        Assert.True(ball.isKinematic);
        Assert.True(plank.isKinematic);
        Assert.True(plankColl.isTrigger);
        Assert.Equal(new Vector3(0, 2, 2), plank.transform.position);
        Assert.Equal(new Vector3(0, 4, 1), stone.position);
        Assert.False(buttonAni.isPlaying);
        Assert.Equal(liftStart, lift.transform.position);
        Assert.True(lift.isKinematic);
        Assert.Equal(Vector3.zero, Game.Car.transform.position);
        Assert.Equal(1800, Game.Car.strength);
        Assert.True(Vector3.Distance(bombStart, bomb.position) < 0.6f);
        Game.Touch("Car", "SpeedPad");
        Assert.Equal(2300, Game.Car.strength);
    }

    [Fact]
    public void StartCameraTakesOverAndPlaysItsScaledFieldOfView()
    {
        Game.Boot(width: 900);
        // With width 900, narrower than 1080, the base 60 is widened. Camera1 is gone after boot,
        // and a second later Camera2 shows the scaled value to three decimals.
        float scaled = CameraAdjust.GetFieldScale(60);
        Assert.True(scaled > 60);
        Assert.Null(Game.Find("Camera1"));
        EngineHost.Run(1f);
        Assert.Equal(scaled, Game.Get<CinemachineVirtualCamera>("Camera2").m_Lens.FieldOfView, 3);
    }

    [Fact]
    public void TipsAreShownOnce()
    {
        Game.Boot();
        // Calling ShowTips twice must leave exactly one TipsLine_Level1 object.
        DrawLineMode.Instance.ShowTips();
        DrawLineMode.Instance.ShowTips();
        Assert.Single(EngineHost.Objects, o => o.name.StartsWith("TipsLine_Level1"));
    }

    [Fact]
    public void NextLevelLoadsTheSecondLevelThenWrapsToTheFirst()
    {
        Game.Boot();
        Game.Win();
        // Level 2 uses a SnowCarItem. Two strokes leave two Line objects while the car waits, and
        // it starts only after about 1.1 seconds. Winning level 2 stores level 1 again, so the
        // levels wrap.
        Game.Share.NextLevel();
        EngineHost.Run(1f);
        Assert.Equal(2, Game.Level.currentId);
        Assert.IsType<SnowCarItem>(Game.Car);
        Assert.True(UIPanelMain.Instance);
        Game.Draw();
        Game.Draw();
        Assert.False(DrawLineMode.Instance.carMoving);
        Assert.Equal(2, EngineHost.Objects.Count(o => o.name == "Line"));
        EngineHost.Run(1.1f);
        Assert.True(DrawLineMode.Instance.carMoving);
        DrawLineMode.Instance.Restart();
        Assert.Null(Game.Find("Line"));
        Game.Draw();
        Game.Touch("Car", "Win");
        EngineHost.Run(3f);
        Assert.Equal(1, Game.Player.levelId);
    }

    [Fact]
    public void EnergyRefillsEachMinuteAndPauseSavesForTheNextStart()
    {
        Game.Boot();
        Game.Draw();
        // Energy is 15 after the draw, and one whole minute adds one, giving 16. Pause(true) saves
        // it, so Boot(false) reads 16 and a refill time less than a minute old.
        EngineHost.Run(60.2f);
        Assert.Equal(16, Game.Player.curEnergy);
        EngineHost.Pause(true);
        Game.Boot(false);
        Assert.Equal(16, Game.Player.curEnergy);
        Assert.True(Utils.GetTimeSpan(Game.Player.lastEnergyTime).TotalMinutes < 1);
    }

    [Fact]
    public void ThreeAdsGiveADayOfLimitlessEnergyKeptOverRestarts()
    {
        Game.Boot();
        // Two ad views are not enough. The third grants limitless energy, shows ∞, resets the ad
        // counter and makes drawing free (energy stays 20), and the grant survives Quit and a
        // reboot.
        Game.Energy.OnPlayAdLimitless();
        Game.Energy.OnPlayAdLimitless();
        Assert.False(Game.Energy.IsEnergyLimitless);
        Game.Energy.OnPlayAdLimitless();
        Assert.Equal("∞", Game.Energy.CurEnergy);
        Assert.Equal(0, Game.Player.adCountForLimitess);
        Game.Draw();
        Assert.Equal(20, Game.Player.curEnergy);
        EngineHost.Quit();
        Game.Boot(false);
        Assert.True(Game.Energy.IsEnergyLimitless);
    }

    [Fact]
    public void AdRewardAddsEnergyAndGoesOn()
    {
        Game.Boot();
        Game.Win();
        // Energy is 15 after the winning draw, and the 20-point ad reward brings it to 35; a
        // second later the next level is loaded.
        Game.Share.Click_AdBtn_AddHp();
        Assert.Equal(35, Game.Player.curEnergy);
        EngineHost.Run(1f);
        Assert.Equal(2, Game.Level.currentId);
    }

    [Fact]
    public void SettingsTogglesAreSaved()
    {
        Game.Boot();
        SettingItem setting = Game.Get<SettingItem>("Setting");
        setting.OnShow();
        Assert.True(setting.item.activeSelf);
        EngineHost.Run(0.8f);
        // Muting shows sound2 and closing shake hides shake1. Closing the panel hides it after
        // about a second, and both the saved JSON and a later boot keep sound and shake off.
        setting.OnMute();
        setting.CloseShake();
        Assert.True(setting.sound2.gameObject.activeSelf);
        Assert.False(setting.shake1.gameObject.activeSelf);
        setting.OnClose();
        EngineHost.Run(1.1f);
        Assert.False(setting.item.activeSelf);
        Assert.Contains("\"OpenSound\":false", PlayerPrefs.GetString("PlayerData1"));
        EngineHost.Quit();
        Game.Boot(false);
        Assert.False(Game.Player.OpenSound);
        Assert.False(Game.Player.OpenShake);
    }

    [Fact]
    public void SharePanelTakesTheShotOpensAndShares()
    {
        Game.Boot();
        UIPanelShare share = Game.Share;
        Assert.False(share.objParnet.activeSelf);
        // The +20 label matches the ad reward asserted in AdRewardAddsEnergyAndGoesOn.
        Assert.Equal("+20", share.WatchAdGetHpNums.text);
        Game.Draw();
        EngineHost.Frame();
        // After a draw and one more frame, the share shot is as wide as the screen.
        Assert.Equal(Screen.width, share.rawImageShare.texture.width);
        // OpenShare sets the record label and scales the panel up to one within 0.8 seconds;
        // OnShare then logs one share line.
        share.OpenShare();
        Assert.Equal("录屏结束", share.textRecord.text);
        EngineHost.Run(0.8f);
        Assert.Equal(Vector3.one, share.objParnet.transform.localScale);
        share.OnShare();
        Assert.Equal(1, Game.Logged("Share: video shared"));
    }

    [Fact]
    public void NotifyToastSizesToItsTextAndGoesAway()
    {
        Game.Boot();
        UIManager.GetInstance().ShowNotify("hello");
        UINotify notify = Game.Get<UINotify>("UINotify");
        Assert.Equal("hello", notify.NotifyText.text);
        // Five characters give a 120 by 100 background and thirty give 1050 by 200; the toast is
        // gone after 2.1 seconds.
        Assert.Equal(new Vector2(120, 100), notify.bg.sizeDelta);
        EngineHost.Run(2.1f);
        Assert.Null(Game.Find("UINotify"));
        UIManager.GetInstance().ShowNotify(new string('W', 30));
        Assert.Equal(new Vector2(1050, 200), Game.Get<UINotify>("UINotify").bg.sizeDelta);
    }

    /// <summary>
    /// A gesture is a number of drags from y 1700 to y 1000 over the cheat panel, then a tap at the
    /// start point. Because the pointer is over UI, none of these strokes draws a line.
    /// </summary>
    private static void Gesture(int drags)
    {
        for (int i = 0; i < drags; i++)
        {
            Game.Swipe(540, 1700, 540, 1000, "UIPanelCheat");
        }
        Game.Swipe(540, 1700, 540, 1700, "UIPanelCheat");
    }

    [Fact]
    public void CheatGestureOpensCheatsForNoAdAndClearData()
    {
        Game.Boot();
        UIPanelCheat cheat = Game.Get<UIPanelCheat>("UIPanelCheat");
        // Drag counts 1, 3, 1 leave the panel closed; the following 2, 3, 1 open it along with the
        // main panel's cheat object.
        Gesture(1);
        Gesture(3);
        Gesture(1);
        Assert.False(cheat.parent.activeSelf);
        Gesture(2);
        Gesture(3);
        Gesture(1);
        Assert.True(cheat.parent.activeSelf);
        Assert.True(UIPanelMain.Instance.objCheat.activeSelf);
        Assert.Null(Game.Find("Line"));

        // With no-ad on, three restarts show no ad, unlike the every-third-restart ad in
        // StallRestartsTheLevelAndEveryThirdRestartShowsAnAd.
        cheat.OnNoAd();
        for (int i = 0; i < 3; i++)
        {
            DrawLineMode.Instance.Restart();
        }
        Assert.Equal(0, Game.Logged("Ad: full-screen ad shown"));

        Game.Draw();
        // After Quit, clearing data leaves no PlayerData in the prefs file. The next boot
        // therefore starts at 20, although the draw just before had spent 5.
        cheat.OnClearData();
        EngineHost.Run(1.1f);
        EngineHost.Quit();
        Assert.DoesNotContain("PlayerData", File.ReadAllText(Game.Prefs));
        Game.Boot(false);
        Assert.Equal(20, Game.Player.curEnergy);
    }

    /// <summary>
    /// Taps at y 1500 on the title; x 300, 540 and 800 serve as left, middle and right positions.
    /// </summary>
    private static void Tap(float x, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Game.Swipe(x, 1500, x, 1500, "Title");
        }
    }

    [Fact]
    public void HiddenInfoGestureShowsTheHiddenNotice()
    {
        Game.Boot();
        // The sequence 4 middle, 2 left, 2 right, 1 middle shows nothing. Adding 2 left, 2 right,
        // 1 middle then logs Open once and shows the notice.
        Tap(540, 4);
        Tap(300, 2);
        Tap(800, 2);
        Tap(540, 1);
        Assert.Null(Game.Find("UINotify"));
        Tap(300, 2);
        Tap(800, 2);
        Tap(540, 1);
        Assert.Equal(1, Game.Logged("Open"));
        Assert.NotNull(Game.Find("UINotify"));
    }

    [Fact]
    public void TextsAreLocalizedAndFollowAKeyChange()
    {
        Game.Boot();
        Assert.Equal("Goal", Game.Get<TextMesh>("Sign").text);
        Assert.Equal("Draw a line to the goal", Game.Get<TextMesh>("Hint").text);
        Text title = Game.Get<Text>("Title");
        // The title keeps a trailing space, so Show("7") yields the full sentence. An unknown key
        // is shown as the key itself, and the TextMesh localizer shows the same win text.
        Assert.Equal("Draw the road ", title.text);
        TMPLocalize localize = Game.Get<TMPLocalize>("Title");
        localize.Show("7");
        Assert.Equal("Draw the road 7", title.text);
        localize.ShowWithKey("win");
        Assert.Equal("Well done!", title.text);
        localize.ShowWithKey("no_such_key");
        Assert.Equal("no_such_key", title.text);
        Game.Get<TextmeshLocalize>("Sign").ShowWithKey("win");
        Assert.Equal("Well done!", Game.Get<TextMesh>("Sign").text);
    }

    [Fact]
    public void RecordsAreFlushedOnceASecondAndCanBeSavedAgain()
    {
        Game.Boot();
        Game.Player.curEnergy = 7;
        // SaveData is deferred: right after it the stored value is still 20, and 7 appears only
        // after the next one-second flush. A record read back through GetData can be saved the
        // same way.
        Game.Player.SaveData();
        Assert.Contains("\"curEnergy\":20", PlayerPrefs.GetString("PlayerData1"));
        EngineHost.Run(1.1f);
        Assert.Contains("\"curEnergy\":7", PlayerPrefs.GetString("PlayerData1"));
        PlayerData read = PlayerprefsDataService.GetData<PlayerData>("PlayerData1");
        read.curEnergy = 3;
        read.SaveData();
        EngineHost.Run(1.1f);
        Assert.Contains("\"curEnergy\":3", PlayerPrefs.GetString("PlayerData1"));
    }

    [Fact]
    public void SkinIsLookedUpById()
    {
        // Id 2 maps to the snow car, and an id with no entry gives null.
        Assert.Equal("Snow Car", new PlayerModelSkinData { Id = 2 }.GetInfo().SkinName);
        Assert.Null(new PlayerModelSkinData { Id = 9 }.GetInfo());
    }

    [Fact]
    public void LineMeshIsAStripTwoVerticesWide()
    {
        // Three points one unit apart along z, with width 2 and side Vector3.right. Each point
        // yields a pair of vertices at y -1 and +1, with z measured from the first point, so 10,
        // 11 and 12 become 0, 1 and 2. Each segment adds two triangles: (0,1,2) and (1,3,2) for
        // the first, shifted by two for the next.
        Vector3[] points = { new Vector3(0, 0, 10), new Vector3(0, 0, 11), new Vector3(0, 0, 12) };
        Mesh mesh = LineMeshCreater.GetMesh(points, 2f, Vector3.right);
        Assert.Equal(new[] { new Vector3(0, -1, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 1), new Vector3(0, 1, 1), new Vector3(0, -1, 2), new Vector3(0, 1, 2) }, mesh.vertices);
        Assert.Equal(new[] { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 }, mesh.triangles);
        // The optional fourth argument changes vertex 4 from (0,-1,2) to (0,0,3).
        Assert.Equal(new Vector3(0, 0, 3), LineMeshCreater.GetMesh(points, 2f, Vector3.right, new Vector3(0, 1, 12)).vertices[4]);
    }

    [Fact]
    public void PressOverUIDrawsNothing()
    {
        Game.Boot();
        // Pressing over the main panel draws no line, leaves the car still and spends nothing.
        Game.Draw("UIPanelMain");
        Assert.Null(Game.Find("Line"));
        Assert.False(DrawLineMode.Instance.carMoving);
        Assert.Equal(20, Game.Player.curEnergy);
    }
}
