/*
 * Drives the game's scenes without a screen. The constructor resets the shared static engine
 * state, Load builds a scene, and then Host, the Input fields and direct field writes feed it
 * input. Frames advances time, and the tests check objects, PlayerPrefs and the captured console
 * output. The engine, PlayerPrefs, Time and Input are all static, so the assembly attribute makes
 * the tests run one at a time. At timeScale 1 the stub's deltaTime is 1/30, so 30 frames are one
 * second of game time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game's scenes through the host's scene builders and the stand-in engine, as the start does.
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    // The ad server stand-in, asked as the proxy for every run, so no test reaches the host that sageata names.
    static GameTests()
    {
        Host.Register();
        string root = AppContext.BaseDirectory;
        // Walks up from the build output folder until it finds the folder holding
        // stubs/adserver/serve.py, so the depth of the output folder does not matter.
        while (!File.Exists(Path.Combine(root, "stubs", "adserver", "serve.py")))
            root = Path.GetDirectoryName(root);
        // Binding to port 0 lets the system pick a free port. The listener is stopped at once so
        // the Python server can bind that same port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Process server = Process.Start("python3", Path.Combine(root, "stubs", "adserver", "serve.py") + " " + port);
        // Kills the server when the test process exits, so it does not outlive the run.
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        // Set here, once, before any test runs a scene, so WWW's requests go through the local
        // server.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        // Polls for up to about ten seconds (100 tries, 100 ms apart) until the server accepts a
        // connection; if it never does, the loop simply ends.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public GameTests()
    {
        // Marking every leftover object dead makes the next LoadNow drop it even if
        // DontDestroyOnLoad kept it, since LoadNow removes all dead objects whatever their kept
        // flag.
        foreach (GameObject go in GameObject.all)
            go.alive = false;
        PlayerPrefs.DeleteAll();
        // Undoes static state an earlier test may have left: a paused timeScale, the quit flag and
        // any steering or tilt input.
        Time.timeScale = 1;
        Application.quit = false;
        Input.horizontal = 0;
        Input.acceleration = new Vector3(0, 0, 0);
        inter.count = 0;
        Console.SetOut(log);
        Console.SetError(log);
    }

    /// <summary>
    /// Awake runs inside LoadNow and Start inside the one Frame, so after Load the scene has had
    /// one full frame. Any load requested in that frame has already been applied at the frame's
    /// end.
    /// </summary>
    static void Load(string scene)
    {
        Engine.LoadNow(scene);
        Engine.Frame();
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Throws NullReferenceException when no alive object has that name, which fails the test right
    /// there.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void Terms_agree_stores_it_and_goes_on_and_a_later_start_skips_the_screen()
    {
        Load("terms");
        Host.Click("controlTerms.OnLink");
        Assert.Contains("OpenURL http://www.gamestudio.example/privacy-policy.php", log.ToString());
        Host.Click("controlTerms.OnAgree");
        // Agreeing stores 1 under terms and moves on to the preloader.
        Assert.Equal(1, PlayerPrefs.GetInt("terms"));
        Assert.Equal("preloader", Application.loadedLevelName);
        // With terms stored, the screen moves on during its first frame, so loading it lands on
        // the preloader. Clearing prefs afterwards brings the screen back for the disagree path.
        Load("terms");
        Assert.Equal("preloader", Application.loadedLevelName);
        PlayerPrefs.DeleteAll();
        Load("terms");
        Host.Click("controlTerms.OnDisagree");
        Assert.True(Application.quit);
    }

    [Fact]
    public void Preloader_starts_applovin_preloads_an_interstitial_and_goes_to_the_menu()
    {
        Load("preloader");
        // The preloader's first frame already requests the menu, and Frame applies that load at
        // its end.
        Assert.Equal("menu", Application.loadedLevelName);
        // The three calls must appear as consecutive lines in this order. Carriage returns are
        // dropped so the check holds with either line ending.
        Assert.Contains("AppLovin.InitializeSdk\nAppLovin.SetSdkKey YOUR_APPLOVIN_SDK_KEY\nAppLovin.PreloadInterstitial", log.ToString().Replace("\r", ""));
    }

    [Fact]
    public void Menu_shows_the_cash_opens_and_closes_the_options_and_leads_on()
    {
        PlayerPrefs.SetFloat("cash", 1234);
        // LoadNow sends Awake but not Start, so the link can be emptied before the Frame below
        // runs Start, which then logs the message checked next.
        Engine.LoadNow("menu");
        Get<controlMenu>("controlMenu").linkMoreGames = "";
        Engine.Frame();
        // The 1234 stored as a float is shown with no decimals.
        Assert.Equal("1234", Get<Text>("cash").text);
        Assert.Contains("Lipseste linkul de more Games", log.ToString());
        Host.Click("controlMenu.OnOptions");
        CanvasGroup options = Get<CanvasGroup>("optionsPanel");
        Assert.True(options.alpha == 1 && options.interactable && options.blocksRaycasts);
        Host.Click("controlMenu.OnClose");
        Assert.True(options.alpha == 0 && !options.interactable && !options.blocksRaycasts);
        Host.Click("controlMenu.OnPlay");
        Assert.Equal("mode", Application.loadedLevelName);
        // Reloads the menu, because OnPlay moved on to the mode scene.
        Load("menu");
        Host.Click("controlMenu.OnMoreGames");
        Assert.Contains("OpenURL market://search?q=pub:DalvaTra", log.ToString());
        Host.Click("controlMenu.OnCars");
        Assert.Equal("cars", Application.loadedLevelName);
    }

    [Fact]
    public void Settings_store_the_controller_and_sound_and_swap_their_sprites()
    {
        Load("options");
        // With nothing stored, tilt is the checked controller.
        Assert.Equal("checkedRadio", Get<Image>("tiltRadio").sprite.name);
        Host.Click("controlMenu.OnArrowsButton");
        Assert.Equal("buttons", PlayerPrefs.GetString("controllerMode"));
        Assert.Equal("uncheckedRadio", Get<Image>("tiltRadio").sprite.name);
        Assert.Equal("checkedRadio", Get<Image>("arrowsRadio").sprite.name);
        Host.Click("controlMenu.OnTiltButton");
        Assert.Equal("accelerometer", PlayerPrefs.GetString("controllerMode"));
        Assert.Equal("checkedRadio", Get<Image>("tiltRadio").sprite.name);
        Host.Click("controlMenu.OnSoundButton");
        // A default of 1 is passed so that a missing key cannot pass as 0; the first press must
        // store 0.
        Assert.Equal(0, PlayerPrefs.GetInt("soundState", 1));
        Assert.Equal("soundOffImage", Get<Image>("soundButton").sprite.name);
        Host.Click("controlMenu.OnSoundButton");
        Assert.Equal("soundOnImage", Get<Image>("soundButton").sprite.name);
        Host.Click("controlMenu.OnLetsGo");
        Assert.Equal("game", Application.loadedLevelName);
    }

    [Fact]
    public void Music_lasts_across_scenes_and_follows_the_sound_setting_at_most_07_in_the_game()
    {
        Load("preloader");
        Engine.Frame();
        AudioSource music = Get<AudioSource>("music");
        Assert.Equal(1, music.volume);
        // Volume follows soundState within one frame, with no reload.
        PlayerPrefs.SetInt("soundState", 0);
        Engine.Frame();
        Assert.Equal(0, music.volume);
        PlayerPrefs.SetInt("soundState", 1);
        Load("game");
        // Same instance after loading the game scene, so the music object outlived both scene
        // changes.
        Assert.Same(music, Get<AudioSource>("music"));
        // In the game scene the volume is 0.7 while sound is on.
        Assert.Equal(0.7f, music.volume);
    }

    [Fact]
    public void Mode_stores_the_game_mode_and_leads_to_options_or_cars()
    {
        Load("mode");
        Host.Click("modeControl.OnTimeTrial");
        Assert.Equal("timeTrial", PlayerPrefs.GetString("gameMode"));
        Assert.Equal("options", Application.loadedLevelName);
        Load("mode");
        Host.Click("modeControl.OnEndless");
        Assert.Equal("endless", PlayerPrefs.GetString("gameMode"));
        Load("mode");
        Host.Click("modeControl.OnFreeRide");
        Assert.Equal("freeRide", PlayerPrefs.GetString("gameMode"));
        Load("mode");
        Host.Click("modeControl.OnSelectCars");
        Assert.Equal("cars", Application.loadedLevelName);
    }

    [Fact]
    public void Cars_swipe_buy_and_select_a_car()
    {
        // 20000 covers the mercedes price (15000, per the theory below) but not the lambo's
        // (35000).
        PlayerPrefs.SetFloat("cash", 20000);
        Load("cars");
        Assert.Equal("charger", Get<Image>("car").sprite.name);
        Assert.True(Get<Image>("selectButton").enabled && !Get<Image>("buyButton").enabled && !Get<Image>("locked").enabled);
        Host.Swipe(50);
        Host.Click("carControl.OnNext");
        // Neither the right swipe nor Next moves away from the first car.
        Assert.Equal("charger", Get<Image>("car").sprite.name);
        Host.Swipe(-50);
        Host.Swipe(0);
        Assert.Equal("mercedes", Get<Image>("car").sprite.name);
        Assert.True(Get<Image>("buyButton").enabled && !Get<Image>("selectButton").enabled);
        // Buying stores the car as the chosen one and swaps Buy for Select.
        Host.Click("carControl.OnBuy");
        Assert.Equal("mercedes", PlayerPrefs.GetString("car"));
        Assert.True(Get<Image>("selectButton").enabled);
        Host.Swipe(-50);
        Host.Swipe(-50);
        Assert.Equal("lambo", Get<Image>("car").sprite.name);
        Host.Click("carControl.OnPrev");
        Host.Click("carControl.OnNext");
        Host.Click("carControl.OnSelect");
        // After these clicks the stored choice is still mercedes, and Select moves on to the mode
        // scene.
        Assert.Equal("mercedes", PlayerPrefs.GetString("car"));
        Assert.Equal("mode", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(1, 14999, "priceMercedes")]
    [InlineData(1, 15000, null)]
    [InlineData(2, 34999, "priceLambo")]
    [InlineData(2, 35000, null)]
    public void A_car_stays_locked_with_its_price_until_the_cash_reaches_it(int swipes, float cash, string price)
    {
        // Each case sits one below or exactly at a price. A car unlocks when cash equals its
        // price, so 15000 frees the mercedes (one swipe) and 35000 the lambo (two swipes).
        PlayerPrefs.SetFloat("cash", cash);
        Load("cars");
        for (int i = 0; i < swipes; i++)
            Host.Swipe(-50);
        Image locked = Get<Image>("locked");
        // A locked car shows its price sprite and hides Buy, an unlocked one shows Buy, and Select
        // is hidden in every case, since neither car has been bought.
        Assert.Equal(price != null, locked.enabled);
        if (price != null)
            Assert.Equal(price, locked.sprite.name);
        Assert.Equal(price == null, Get<Image>("buyButton").enabled);
        Assert.False(Get<Image>("selectButton").enabled);
    }

    [Fact]
    public void Driving_the_stored_car_with_buttons_speed_brake_lights_lean_and_road_limits()
    {
        // Car and controller mode are stored before loading, so the game scene is built with them.
        PlayerPrefs.SetString("car", "mercedes");
        PlayerPrefs.SetString("controllerMode", "buttons");
        Load("game");
        Car car = Get<Car>("carControl");
        Assert.Same(GameObject.Find("mercedes"), car.usedCar);
        // Only the stored car remains in the scene; the other two are gone.
        Assert.Null(GameObject.Find("charger"));
        Assert.Null(GameObject.Find("lambo"));
        Assert.True(Get<Image>("left").enabled && Get<Image>("right").enabled);
        Host.Click("Car.OnAccelerateDown");
        // 30 frames of 1/30 s are one second of throttle.
        Frames(30);
        Assert.InRange(car.speed, 20, 165);
        Assert.True(car.usedCar.transform.position.x < -5);
        Assert.Equal(car.speed.ToString("F0"), Get<Text>("speed").text);
        // The distance text is the car's travel toward negative x divided by 5.
        Assert.Equal((-car.usedCar.transform.position.x / 5).ToString("F0"), Get<Text>("distance").text);
        // The engine pitch is speed / 165, the mercedes top speed from the theory below, plus
        // about 0.29.
        Assert.InRange(Get<AudioSource>("carControl").pitch, car.speed / 165 + 0.28f, car.speed / 165 + 0.3f);
        Transform lights = car.usedCar.transform.FindChild("caroserie").FindChild("brakeLights");
        Host.Click("Car.OnBrakeDown");
        Assert.Equal(new[] { "activeBrakingLight", "activeBrakingLight" }, new[] { 0, 1 }.Select(i => lights.GetChild(i).GetComponent<Renderer>().material.name));
        Host.Click("Car.OnBrakeUp");
        Assert.Equal("idleBrakingLight", lights.GetChild(1).GetComponent<Renderer>().material.name);
        Host.Click("Car.OnRightDown");
        Frames(10);
        Assert.True(car.steering > 0);
        // Body lean and shadow turn mirror each other: z is -steering × 100 on the car and
        // +steering × 100 on its umbra child.
        Assert.Equal(-car.steering * 100, car.usedCar.transform.localEulerAngles.z, 3);
        Assert.Equal(car.steering * 100, car.usedCar.transform.FindChild("umbra").localEulerAngles.z, 3);
        Frames(60);
        // After 70 frames of right steering, z has stopped at the road edge, -42.176, having
        // started from the lane at -43.7.
        Assert.Equal(-42.176f, car.usedCar.transform.position.z, 3);
    }

    [Theory]
    [InlineData("charger", 130)]
    [InlineData("mercedes", 165)]
    [InlineData("lambo", 200)]
    public void Max_speed_is_set_by_the_car(string name, float maxSpeed)
    {
        PlayerPrefs.SetString("car", name);
        Load("game");
        Assert.Equal(maxSpeed, Get<Car>("carControl").maxSpeed);
    }

    [Fact]
    public void Tilt_mode_hides_left_and_right_moves_the_brake_and_steers_by_tilt_arrows_steer_in_both()
    {
        Load("game");
        Assert.False(Get<Image>("left").enabled || Get<Image>("right").enabled);
        // Tilt mode puts the brake button's anchor at 0.0984; after the reload below, buttons mode
        // puts it at 0.734.
        Assert.Equal(0.09844945f, Get<RectTransform>("frana").anchorMin.x);
        Car car = Get<Car>("carControl");
        car.speed = 100;
        // One frame of full left tilt (x = -1) at speed 100 moves the car past -43.8.
        Input.acceleration = new Vector3(-1, 0, 0);
        Engine.Frame();
        Assert.True(car.usedCar.transform.position.z < -43.8f);
        PlayerPrefs.SetString("controllerMode", "buttons");
        Load("game");
        car = Get<Car>("carControl");
        Assert.Equal(0.733962f, Get<RectTransform>("frana").anchorMin.x);
        car.speed = 100;
        Engine.Frame();
        // In buttons mode with no input the car stays in its lane at z = -43.7; setting the
        // horizontal axis then steers it.
        Assert.Equal(-43.7f, car.usedCar.transform.position.z, 4);
        Input.horizontal = -1;
        Engine.Frame();
        Assert.True(car.usedCar.transform.position.z < -43.8f);
    }

    [Theory]
    [InlineData("timeTrial", 119, "1:59")]
    [InlineData("endless", 1, "0:01")]
    [InlineData("freeRide", 1, "0:01")]
    public void The_clock_counts_down_from_two_minutes_in_time_trial_and_up_in_the_others(string mode, float time, string text)
    {
        PlayerPrefs.SetString("gameMode", mode);
        Load("game");
        // Load ran one frame, so 29 more make 30, one second. Time trial shows 120 - 1 = 119 as
        // 1:59, and the other modes count up to 1, shown as 0:01.
        Frames(29);
        Assert.Equal(time, Get<Car>("carControl").timeToFinish, 3);
        Assert.Equal(text, Get<Text>("timeText").text);
    }

    [Fact]
    public void Traffic_drives_ahead_in_its_lane_and_speeds_up()
    {
        Load("game");
        Transform traffic = GameObject.Find("traffic1").transform;
        Frames(30);
        // Traffic drives toward negative x: after one second it is between x -79 and -77, still in
        // the lane at z = -45.33.
        Assert.InRange(traffic.position.x, -79, -77);
        Assert.Equal(-45.33f, traffic.position.z, 3);
        Assert.True(traffic.GetComponent<trafficControl>().speed > 0.1f);
    }

    [Fact]
    public void Traffic_slows_behind_a_slower_car_and_behind_the_player()
    {
        Load("game");
        trafficControl front = Get<trafficControl>("traffic1"), back = Get<trafficControl>("traffic2");
        // +3 in x puts back 3 units behind front, since traffic moves toward negative x.
        back.transform.position = front.transform.position + new Vector3(3, 0, 0);
        Engine.Frame();
        Assert.Equal(0.05f, back.speed, 4);
        Car car = Get<Car>("carControl");
        car.speed = 60;
        // Placed 3 units behind the player going at speed 60, it drops to 0.03 and stops pushing.
        back.transform.position = car.usedCar.transform.position + new Vector3(3, 0, 0);
        Engine.Frame();
        Assert.Equal(0.03f, back.speed, 4);
        Assert.False(back.allowPushing);
    }

    [Fact]
    public void A_traffic_car_left_30_behind_jumps_150_to_300_ahead_onto_a_lane_repaired()
    {
        Load("game");
        trafficControl near = Get<trafficControl>("traffic0"), far = Get<trafficControl>("traffic1");
        // x = 29 is under the 30 limit and stays put; x = 31 is over it, so only that car jumps
        // 150 to 300 units toward negative x.
        near.transform.position = new Vector3(29, 0, -43.7f);
        far.transform.position = new Vector3(31, 0, -43.7f);
        // Crash state, a turned heading and a hidden body are set so the jump can be seen to reset
        // them all, along with a new speed from 0.25 to 0.39.
        far.crashed = true;
        far.elapsedTime = 1;
        far.transform.localEulerAngles = new Vector3(0, 100, 0);
        far.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
        Engine.Frame();
        Assert.Equal(29, near.transform.position.x, 0);
        Assert.InRange(far.transform.position.x, -301, -150);
        Assert.Contains(far.transform.position.z, far.lanes);
        Assert.Equal(270, far.transform.localEulerAngles.y);
        Assert.False(far.crashed);
        Assert.Equal(0, far.elapsedTime);
        Assert.True(far.transform.GetChild(0).GetComponent<Renderer>().enabled);
        Assert.InRange(far.speed, 0.25f, 0.39f);
    }

    [Fact]
    public void A_crashed_traffic_car_spins_and_blinks()
    {
        Load("game");
        trafficControl traffic = Get<trafficControl>("traffic1");
        Renderer body = traffic.transform.GetChild(0).GetComponent<Renderer>();
        traffic.crashed = true;
        // Three frames in, the body is still visible and the heading has left 270. At frame 9 the
        // body is hidden and at frame 15 it shows again.
        Frames(3);
        Assert.True(body.enabled);
        Assert.NotEqual(270, traffic.transform.localEulerAngles.y, 0);
        Frames(6);
        Assert.False(body.enabled);
        Frames(6);
        Assert.True(body.enabled);
    }

    [Fact]
    public void Running_into_traffic_fast_costs_damage_spins_it_cracks_the_window_and_sounds()
    {
        Load("game");
        Car car = Get<Car>("carControl");
        trafficControl traffic = Get<trafficControl>("traffic0");
        car.speed = 100;
        // Traffic put 3 units ahead (toward negative x) of the car at speed 100 is hit in the next
        // frame's contact pass.
        traffic.transform.position = car.usedCar.transform.position - new Vector3(3, 0, 0);
        Engine.Frame();
        // One crash takes 21 off 100, shown as 79% and as 0.79 in the damage bar's green channel.
        Assert.Equal("79%", Get<Text>("carDamageText").text);
        Assert.Equal(0.79f, Get<Image>("carDamage").color.g, 3);
        Assert.True(traffic.crashed);
        Assert.True(car.crackedAlpha > 0.9f && Get<Image>("crackedWindow").color.a > 0.9f);
        Assert.Contains("PlayOneShot crashSound", log.ToString());
        Assert.False(car.allowedToAccelerate);
    }

    [Fact]
    public void A_slow_crash_only_costs_damage_and_at_0_percent_the_game_is_over_with_the_distance_paid()
    {
        PlayerPrefs.SetFloat("cash", 500);
        Load("game");
        Car car = Get<Car>("carControl");
        trafficControl traffic = Get<trafficControl>("traffic0");
        // Damage of 21 is exactly one crash, so this hit brings it to 0%.
        car.usedCar.GetComponent<carIndividual>().carDamage = 21;
        // At x = -50 the run distance is 50 / 5 = 10, and that amount is added to the cash: 500 +
        // 10.
        car.usedCar.transform.position = new Vector3(-50, 0, -43.7f);
        Engine.Frame();
        car.speed = 40;
        traffic.transform.position = car.usedCar.transform.position - new Vector3(3, 0, 0);
        Engine.Frame();
        Assert.False(traffic.crashed);
        Assert.DoesNotContain("PlayOneShot", log.ToString());
        Assert.Equal("0%", Get<Text>("carDamageText").text);
        Assert.True(car.gameOver && Get<Image>("gameOver").enabled);
        Assert.Equal(10, car.runDistance, 1);
        Assert.Equal(500 + car.runDistance, PlayerPrefs.GetFloat("cash"));
        // The final scene loads between 59 and 61 frames after the crash frame, about two seconds
        // later.
        Frames(58);
        Assert.Equal("game", Application.loadedLevelName);
        Frames(3);
        Assert.Equal("final", Application.loadedLevelName);
    }

    [Fact]
    public void The_camera_follows_the_car_and_cycles_three_views()
    {
        Load("game");
        SmoothCamera2D camera = Get<SmoothCamera2D>("Main Camera");
        Car car = Get<Car>("carControl");
        car.speed = 100;
        Frames(5);
        // While the car moves, the camera's x is the car's x plus targetx, and the camera faces y
        // = 270.
        Assert.Equal(car.usedCar.transform.position.x + camera.targetx, camera.transform.position.x, 3);
        Assert.Equal(270, camera.transform.localEulerAngles.y, 1);
        Host.Click("SmoothCamera2D.OnCamera");
        // After 120 frames the second view has settled at targetx 2.84. Two more presses wrap the
        // counter back to 0, so there are three views.
        Frames(120);
        Assert.Equal(2.84f, camera.targetx, 2);
        Host.Click("SmoothCamera2D.OnCamera");
        Host.Click("SmoothCamera2D.OnCamera");
        Assert.Equal(0, camera.counter);
    }

    [Fact]
    public void A_road_tile_left_1000_behind_moves_1945_3_ahead()
    {
        Load("game");
        // At x = -1000.5 the car is past 1000. road1 then moves to -1945.3, and road2 is at half
        // that, -972.65.
        Get<Car>("carControl").usedCar.transform.position = new Vector3(-1000.5f, 0, -43.7f);
        Engine.Frame();
        Assert.Equal(-1945.3f, GameObject.Find("road1").transform.position.x, 2);
        Assert.Equal(-972.65f, GameObject.Find("road2").transform.position.x, 2);
    }

    [Fact]
    public void Final_shows_applovin_on_the_second_visit_and_admob_on_the_others_and_leads_on()
    {
        Load("final");
        // The first visit shows AdMob and the second AppLovin. The log is cleared so the third
        // visit's checks see only its own output.
        Assert.Contains("AdMobAndroid.displayInterstital", log.ToString());
        Load("final");
        Assert.Contains("AppLovin.ShowInterstitial", log.ToString());
        log.GetStringBuilder().Clear();
        Load("final");
        Assert.DoesNotContain("AppLovin", log.ToString());
        Assert.Contains("AdMobAndroid.requestInterstital YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", log.ToString());
        Host.Click("controlFinal.OnReplay");
        Assert.Equal("game", Application.loadedLevelName);
        Load("final");
        Host.Click("controlFinal.OnMenu");
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void Escape_opens_the_exit_dialog_and_pauses_continue_closes_it()
    {
        Load("preloader");
        Frames(2);
        string[] parts = { "ExitPanel", "ContinueExit", "MoreGamesExit", "QuitExit", "newGameExit" };
        // Frame clears keysDown at its end, so Escape counts for exactly this one frame.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.All(parts, p => Assert.True(Get<Image>(p).enabled));
        // The exit dialog pauses the game with timeScale 0, and Continue restores 1.
        Assert.Equal(0, Time.timeScale);
        Host.Click("ExitScript.OnContinue");
        Assert.All(parts, p => Assert.False(Get<Image>(p).enabled));
        Assert.Equal(1, Time.timeScale);
        Host.Click("ExitScript.OnMoreGames");
        Host.Click("ExitScript.OnImageExit");
        Assert.Contains("OpenURL market://search?q=pub:DalvaTra", log.ToString());
        Assert.Contains("OpenURL market://details?id=com.example.newgame", log.ToString());
        Host.Click("ExitScript.OnQuit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void The_arrow_loads_the_ad_into_itself_and_the_exit_dialog_and_slides_in_and_out()
    {
        Load("preloader");
        Frames(2);
        // The name comes from the stub Sprite.Create, so 64x32 is the size read from the image the
        // ad server returned.
        Assert.Equal("sprite 64x32", Get<Image>("SageataImage").sprite.name);
        Assert.Same(Get<Image>("SageataImage").sprite, Get<Image>("newGameExit").sprite);
        Assert.Equal("market://details?id=com.example.newgame", Get<ExitScript>("ExitCanvas").link);
        Host.Click("sageata.OnSageataLeft");
        Frames(10);
        Assert.Equal(0, Time.timeScale);
        // While the arrow is open the game is paused. Slid in, the background is at half the
        // 800-pixel width, 400; slid out, at 1.5 widths, 1200.
        Assert.Equal(Screen.width * 0.5f, GameObject.Find("SageataBackground").transform.position.x, 1);
        Host.Click("sageata.OnImage");
        Assert.Contains("OpenURL market://details?id=com.example.newgame", log.ToString());
        Host.Click("sageata.OnSageataRight");
        Frames(10);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Screen.width * 1.5f, GameObject.Find("SageataBackground").transform.position.x, 1);
    }

    [Fact]
    public void Sibling_play_shows_the_loading_panel_and_goes_to_the_garage()
    {
        Load("menu");
        Butoane buttons = Get<Butoane>("Butoane");
        // Butoane's handlers are called directly rather than through Host.
        buttons.OnMoreGames();
        Assert.Contains("OpenURL market://search?q=pub:EvleLix", log.ToString());
        buttons.OnPlay();
        // The loading panel shows at once; the garage load is applied at the end of the next
        // Frame.
        Assert.True(Get<Image>("LoadingPanel").enabled && Get<Text>("Loading...").enabled);
        Engine.Frame();
        Assert.Equal("garage", Application.loadedLevelName);
    }

    [Fact]
    public void The_garage_car_is_kept_on_the_road_and_logs_what_it_touches()
    {
        Load("garage");
        // The car ends at z = 397.2, and its contact logging includes the guard rail.
        Assert.Equal(397.2f, GameObject.Find("car").transform.position.z, 3);
        Assert.Contains("guardRail", log.ToString());
    }

    [Fact]
    public void ShowL_shows_an_interstitial_and_preloads_the_next()
    {
        // No scene is loaded, so the log holds only these two ad calls, in this order.
        Host.Click("Lovin.showL");
        Assert.Equal("AppLovin.ShowInterstitial\nAppLovin.PreloadInterstitial\n", log.ToString().Replace("\r", ""));
    }
}
