/*
 * Tests for cloud save loading and conflict handling, online login against a local stub server,
 * and which map theme and wave data a level gets. WithCloud writes a save as JSON to a temp file,
 * exposes it through CLOUD_SAVE_FILE for one test body, then removes both. The online test first
 * checks that login fails with no server, then starts the stub GameServer process and polls its
 * port. It then checks the login result, queries the server directly, and searches the server's
 * log for the player update request. Play sets the static level and mode flags before loading
 * GamePlay, and Themes reads the theme objects by reflection to report which ones are active.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using ALLATRO.Sdk.Services.PlayerData;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ServiceTests : Base
{
    /// <summary>
    /// The finally block clears the variable and deletes the file even when an assertion throws, so
    /// a later test never sees this cloud data.
    /// </summary>
    static void WithCloud(string json, Action test)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, json);
        Environment.SetEnvironmentVariable("CLOUD_SAVE_FILE", file);
        try { test(); }
        finally
        {
            Environment.SetEnvironmentVariable("CLOUD_SAVE_FILE", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void CloudLoadRestoresTheSave()
    {
        var save = new PlayerData { gold = 111, crystal = 22, energy = 33, rocket = 4, shield = 5, highScore = 777, levelCompleted = 9, lockPlane = new int[12], levelPlane = Enumerable.Repeat(1, 12).ToArray() };
        save.lockPlane[3] = 1;
        save.levelPlane[0] = 3;
        // Level index 5 is read back later through the HighScore5 and LevelStar5 keys.
        save.levelScore[5] = 500;
        save.starLevel[5] = 3;
        WithCloud(JsonConvert.SerializeObject(save), () =>
        {
            Menu();
            // The load popup is switched on before the tap so the final assertion can show that a
            // successful load closes it.
            M.popupLoadSaved.SetActive(true);
            R("tap MenuEventListener.btnLoadSaved");
            Assert.Equal((111, 22, 33, 4, 5), (Constants.GetGold(), Constants.GetCrystal(), Constants.GetEnergy(), Constants.GetRocket(), Constants.GetShield()));
            Assert.Equal((1, 3, 500, 3, 777, 9), (Constants.GetLockPlane(3), Constants.GetLevelPlane(0), P("HighScore5"), P("LevelStar5"), Constants.GetTotalHighScore(), Constants.GetLevelCompleted()));
            Assert.Equal(("111", "LOAD DATA GAME SUCCESSFUL !"), (M.txtCoin.text, UIListItem.instance.txtSuccessContent.text));
            Assert.True(On(UIListItem.instance.popupSuccess) && !On(M.popupLoadSaved) && !On(SocialController.instance.panelLoading));
        });
    }

    [Fact]
    public void CloudConflictResolvedWithLocal()
    {
        // A save holding both a local and a remote object is the conflict case, and resolving with
        // local should give gold 1 and crystal 2, not 3 and 4.
        WithCloud("{\"local\":{\"gold\":1,\"crystal\":2},\"remote\":{\"gold\":3,\"crystal\":4}}", () =>
        {
            Menu();
            Assert.Contains("Data conflict", R("tap MenuEventListener.btnLoadSaved"));
            Assert.True(On(M.popUpConflict));
            R("call MenuEventListener.ResolveConflictDataLocal");
            Assert.Equal((1, 2, false), (Constants.GetGold(), Constants.GetCrystal(), On(M.popUpConflict)));
            // After the three-step wait the load popup is expected to reopen.
            R("wait 3");
            Assert.True(On(M.popupLoadSaved));
        });
    }

    [Fact]
    public void SavedGamesAndMoreGamesOpenNothingHere()
    {
        Menu();
        R("call MenuEventListener.ShowSaveGame");
        R("call MenuEventListener.ClickMoreGame");
        // Both calls must leave the load popup, the loading panel and the success popup off.
        Assert.False(On(M.popupLoadSaved) || On(SocialController.instance.panelLoading) || On(UIListItem.instance.popupSuccess));
    }

    static bool ServerAnswers()
    {
        try
        {
            // Returns true only when a TCP connection to the stub's port succeeds, which makes it
            // usable as a readiness poll.
            using (new TcpClient("127.0.0.1", 7982)) return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task OnlineLoginSavesThePlayerOnTheServer()
    {
        // HTTP_PROXY sends the game's requests to the stub's port, and SIGNIN_ACCOUNT supplies the
        // username and display name asserted below.
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:7982");
        Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", "tester:Tester");
        var player = PlayerDataManager.Instance.mPlayer;
        Process server = null;
        try
        {
            // With no server running yet, this first attempt must fail and leave the scene on
            // Menu.
            player.userid = "";
            player.islogin = 0;
            Menu();
            R("call MenuEventListener.onClickOnline");
            Assert.True(On(DialogNoticeControl.instance.popup));
            Assert.Contains("登录失败", R("tap DialogNoticeControl.btnGameAccount"));
            Assert.Equal("Menu", Scenes.Current);
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            string dll = Directory.GetFiles(Path.Combine(dir, "stubs", "server", "bin"), "GameServer.dll", SearchOption.AllDirectories)[0];
            // Standard output is redirected at Information level so the request log lines can be
            // searched afterwards.
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardOutput = true, Environment = { ["Logging__LogLevel__Default"] = "Information" } });
            var requests = new System.Text.StringBuilder();
            // The handler runs on another thread, so every access to the builder takes the same
            // lock.
            server.OutputDataReceived += (_, e) => { lock (requests) requests.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            // Waits up to 150 × 100 ms = 15 s for the port to accept connections.
            for (int i = 0; i < 150 && !ServerAnswers(); i++) Thread.Sleep(100);
            player.userid = "";
            R("call MenuEventListener.onClickOnline");
            R("tap DialogNoticeControl.btnOnlineAccount");
            Assert.Equal(("Online", 1, "tester", 1), (Scenes.Current, player.islogin, player.userid, P("sdk_typeuser")));
            // The proxy is disabled so this direct query reaches the stub without going through
            // HTTP_PROXY.
            using var http = new HttpClient(new HttpClientHandler { UseProxy = false });
            Assert.Contains("\"displayname\":\"Tester\"", await http.GetStringAsync("http://127.0.0.1:7982/galaxy/login?username=tester"));
            const string update = "/galaxy/updateplayer?username=tester&displayname=Tester";
            string Seen() { lock (requests) return requests.ToString(); }
            // The update request can reach the server log after login returns, so the log is
            // polled for up to 2 s.
            for (int i = 0; i < 20 && !Seen().Contains(update); i++) Thread.Sleep(100);
            Assert.Contains(update, Seen());
        }
        finally
        {
            // Kill(true) also ends any child processes of the server.
            server?.Kill(true);
            Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", null);
            player.userid = "";
            player.islogin = 0;
        }
    }

    /// <summary>
    /// Each name must match a GameObject field on MapControll, because Themes looks them up by
    /// name.
    /// </summary>
    static readonly string[] themes = { "meadow", "volcano", "jungle", "darkSky", "machine", "desert", "galaxy", "sea" };

    static MapControll Play(int level, int endless, int online)
    {
        Clean();
        Constants.currentLevel = level;
        Constants.isEnless = endless;
        Constants.isplayonline = online;
        // Loading must not report missing data, and the level's waves must be present.
        Assert.DoesNotContain("Missing data", R("load GamePlay"));
        Assert.NotNull(LoadJson.instance.levelData.waves);
        return MapControll.instance;
    }

    static string[] Themes(MapControll map) => themes.Where(t => ((GameObject)typeof(MapControll).GetField(t).GetValue(map)).activeSelf).ToArray();

    /// <summary>
    /// Levels up to 17 use the new wave and path objects, and from 18 on the old ones, so 17 and 18
    /// share jungle but differ in waves.
    /// </summary>
    [Theory]
    [InlineData(1, "meadow", true)]
    [InlineData(2, "meadow", true)]
    [InlineData(9, "volcano", true)]
    [InlineData(17, "jungle", true)]
    [InlineData(18, "jungle", false)]
    [InlineData(24, "darkSky", false)]
    [InlineData(31, "machine", false)]
    [InlineData(39, "desert", false)]
    [InlineData(46, "galaxy", false)]
    [InlineData(54, "sea", false)]
    public void MapThemeAndDataByLevel(int level, string theme, bool newWaves)
    {
        var map = Play(level, 0, 0);
        Assert.Equal(new[] { theme }, Themes(map));
        Assert.Equal((newWaves, newWaves, !newWaves, !newWaves), (On(map.waveManagerNew), On(map.pathListNew), On(map.waveManager), On(map.pathList)));
    }

    [Theory]
    [InlineData(1, 0, 0, false)]
    [InlineData(0, 1, 0, false)]
    [InlineData(0, 1, 1, true)]
    public void MapForEndlessAndOnline(int endless, int online, int maptype, bool newWaves)
    {
        // maptype lives on a shared instance, so the finally block restores 0 for the other tests.
        OnlineManager.getInstance().maptype = maptype;
        try
        {
            var map = Play(1, endless, online);
            Assert.Single(Themes(map));
            // In endless or online mode level 1 is not given meadow, unlike a normal level 1.
            Assert.NotEqual("meadow", Themes(map)[0]);
            Assert.Equal((newWaves, !newWaves, !newWaves), (On(map.waveManagerNew), On(map.waveManager), On(map.pathList)));
        }
        finally
        {
            OnlineManager.getInstance().maptype = 0;
        }
    }
}
