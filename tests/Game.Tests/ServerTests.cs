/*
 * Tests each ServerManager call group against a game server that ServerFixture runs on a free
 * loopback port, loaded from the seed accounts file. The fixture publishes the server's address in
 * GAME_SERVER_URL, and the calls use it. Run pumps a ServerManager coroutine to the end on the
 * test thread and returns the manager so its ServerOk and Result can be read. Login stores the
 * token in the static ServerManager.UserToken, which every later call uses, so tests switch
 * players by setting it. Profile reads the current token's profile, and
 * UserProfile.FillWithServerData loads it wherever the tests compare game-side values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// ServerManager's calls, one test a call group, against the game server stand-in started on a free
/// loopback port with the shipped seed accounts.
/// </summary>
public class ServerTests : IClassFixture<ServerTests.ServerFixture>
{
    /// <summary>
    /// One instance is shared by every test in the class and by LoginHubTests, so accounts and
    /// matches persist across their tests. Dispose stops the server after the last test.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        readonly GameServer.Server server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "GameData", "seed.json"));

        public ServerFixture()
        {
            // Binding to port 0 makes the system pick a free port. The probe is stopped right away
            // so the server can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        }

        public void Dispose() => server.Stop();
    }

    /// <summary>Runs one call as the frame loop does: it waits while the yielded instruction keeps waiting.</summary>
    static ServerManager Run(Func<ServerManager, IEnumerator> call)
    {
        ServerManager server = new ServerManager();
        IEnumerator routine = call(server);
        while (routine.MoveNext())
            while (routine.Current is CustomYieldInstruction wait && wait.keepWaiting) Thread.Sleep(1);
        // The manager is returned after the coroutine ends, so ServerOk and Result reflect the
        // call's final state.
        return server;
    }

    static string Login(string login, string password)
    {
        ServerManager server = Run(s => s.Login(login, password));
        Assert.Equal(LoginResult.ResultCodes.SUCCESS, server.Result.ErrorCode);
        // The returned token is also made the active one. A test that logs in twice gets both
        // tokens and picks a player by assigning one back.
        return ServerManager.UserToken = server.Result.Value.ToString();
    }

    static Dictionary<string, object> Profile() => (Dictionary<string, object>)Run(s => s.GetUserInfo()).Result.Value;

    [Fact]
    public void LoginMakesAnAccountKeepsItsChoicesAndChecksItsPassword()
    {
        // A login with a new name is expected to create an account with no class, tutorial step 0
        // and three robot configurations.
        Login("ann", "secret");
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(PlayerClasses.NONE, UserProfile.LocalPlayer.Class);
        Assert.Equal(0, UserProfile.TutorialStep);
        Assert.Equal(3, UserProfile.RobotsConfiguration.Count);

        // false with Dwarf saves a female dwarf, which reads back as FEMININE. Renaming the first
        // team and saving the teams makes "Mine" the active team.
        Run(s => s.SetUserClassAndGenre(false, (int)PlayerClasses.Dwarf));
        UserProfile.Teams[0].Name = "Mine";
        Run(s => s.SetUserTeams("Mine", UserProfile.Teams));
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(PlayerClasses.Dwarf, UserProfile.LocalPlayer.Class);
        Assert.Equal(PlayerSexes.FEMININE, UserProfile.LocalPlayer.Sex);
        Assert.Equal("Mine", UserProfile.ActiveTeam.Name);

        // A wrong password still reaches the server, so ServerOk is true, but the result code is
        // not SUCCESS.
        ServerManager wrong = Run(s => s.Login("ann", "guess"));
        Assert.True(wrong.ServerOk);
        Assert.NotEqual(LoginResult.ResultCodes.SUCCESS, wrong.Result.ErrorCode);

        Login("tester", "tester");
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(101, UserProfile.TutorialStep);
        Assert.Equal(3, UserProfile.CastleLevel);

        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // The URL is restored right after the call, before the asserts, so a failing assert cannot
        // leave other tests pointed at the bad address.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
        ServerManager unreachable = Run(s => s.GetUserInfo());
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        Assert.False(unreachable.ServerOk);
        Assert.NotEqual(ServerErrorCode.NoError, unreachable.Result.ErrorCode);
    }

    [Fact]
    public void DestroyForgeAndOpenPackMakeAndRemoveCards()
    {
        Login("cara", "pw");
        UserProfile.FillWithServerData(Profile());
        InventoryCard weapon = UserProfile.Cards.Values.First(c => c.TypeId == 50);
        // The destroy reply is ';'-separated, and its second field is the id of the new card,
        // whose type is 650.
        string orbId = Run(s => s.DestroyCard(weapon.Id)).Result.Value.ToString().Split(';')[1];
        UserProfile.FillWithServerData(Profile());
        Assert.False(UserProfile.Cards.ContainsKey(weapon.Id));
        Assert.Equal(650, UserProfile.Cards[orbId].TypeId);

        int fragments = UserProfile.Fragments;
        // The same forge with a last argument of 3 is refused with NotEnoughFragments. With 0 it
        // yields a type 50 card, uses up the 650 card and lowers the fragment count.
        Assert.Equal(ServerErrorCode.NotEnoughFragments, Run(s => s.ForgeCard(orbId, 50, 5, 3)).Result.ErrorCode);
        string forged = Run(s => s.ForgeCard(orbId, 50, 5, 0)).Result.Value.ToString();
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(50, UserProfile.Cards[forged].TypeId);
        Assert.False(UserProfile.Cards.ContainsKey(orbId));
        Assert.True(UserProfile.Fragments < fragments);

        Pack pack = UserProfile.Packs[0];
        int cards = UserProfile.Cards.Count;
        // The pack reply lists the new card ids separated by '~'. The card count must grow by
        // exactly that many, and the pack must be gone.
        string[] opened = Run(s => s.OpenPack(pack.ID)).Result.Value.ToString().Split('~');
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(cards + opened.Length, UserProfile.Cards.Count);
        Assert.DoesNotContain(UserProfile.Packs, p => p.ID == pack.ID);
    }

    [Fact]
    public void ArenaPairsTwoPlayersAndPassesMovesAndResults()
    {
        string dan = Login("dan", "pw"), eve = Login("eve", "pw");
        ServerManager.UserToken = dan;
        // The first player to join gets a null value, meaning no opponent yet. The second gets the
        // first as both opponent and server player.
        Assert.Null(Run(s => s.JoinMatch()).Result.Value);
        ServerManager.UserToken = eve;
        Dictionary<string, object> danForEve = (Dictionary<string, object>)Run(s => s.JoinMatch()).Result.Value;
        Assert.Equal("dan", danForEve["OpponentName"]);
        Assert.Equal("dan", danForEve["ServerPlayer"]);
        Assert.Equal(3, ((List<object>)danForEve["Robots"]).Count);
        Assert.True(Convert.ToBoolean(Run(s => s.ConfirmMatch()).Result.Value));

        ServerManager.UserToken = dan;
        Dictionary<string, object> eveForDan = (Dictionary<string, object>)Run(s => s.JoinMatch()).Result.Value;
        Assert.Equal("eve", eveForDan["OpponentName"]);
        Assert.True((bool)eveForDan["OpponentConfirmed"]);
        // RegisterMovement sends a move and returns the opponent's pending moves joined by '~'.
        // dan gets "" back, and eve, sending an empty move, gets "attack~chat".
        Assert.Equal("", Run(s => s.RegisterMovement("attack")).Result.Value);
        Run(s => s.RegisterMovement("chat"));

        ServerManager.UserToken = eve;
        Assert.Equal("attack~chat", Run(s => s.RegisterMovement("")).Result.Value);
        // Before dan registers a result, eve's request fails with ResultsNotSent. Afterwards it
        // succeeds, and the text starts with the registered ServerIsFirst value.
        Assert.Equal(ServerErrorCode.ResultsNotSent, Run(s => s.GetResults()).Result.ErrorCode);
        ServerManager.UserToken = dan;
        Run(s => s.RegisterResult(new ServerCalcResult { ServerIsFirst = true }));
        ServerManager.UserToken = eve;
        ServerManager results = Run(s => s.GetResults());
        Assert.Equal(ServerErrorCode.NoError, results.Result.ErrorCode);
        Assert.StartsWith("True@", results.Result.Value.ToString());
    }

    [Fact]
    public void WinsAndLossesChangeMoneyAndExperience()
    {
        Login("finn", "pw");
        Dictionary<string, object> start = Profile();
        Dictionary<string, object> won = (Dictionary<string, object>)Run(s => s.WinMatch()).Result.Value;
        // A win raises money and normalized XP and counts one arena victory. The mission loss that
        // follows still leaves more money than after the win.
        Assert.True((int)won["Money"] > (int)start["Money"]);
        Assert.True(Convert.ToDouble(won["NormalizedXP"]) > Convert.ToDouble(start["NormalizedXP"]));
        Assert.Equal(1, won["VictoriesInArena"]);

        Dictionary<string, object> lost = (Dictionary<string, object>)Run(s => s.LooseMission(1)).Result.Value;
        Assert.True((int)lost["Money"] > (int)won["Money"]);
        Dictionary<string, object> castle = (Dictionary<string, object>)Run(s => s.WinMission(3)).Result.Value;
        Assert.Equal(2, castle["CastleLevel"]);
    }

    [Fact]
    public void ATeamsRobotIdsAreReadAsFullInts()
    {
        Login("wide", "wide");
        UserProfile.FillWithServerData(Profile());
        // 40000 is above the 32767 maximum of a signed 16-bit value, so the round trip passes only
        // if the id is saved and read back at full int width.
        UserProfile.Teams[0].Robot3 = 40000;
        Run(s => s.SetUserTeams("Team 1", UserProfile.Teams));
        UserProfile.FillWithServerData(Profile());
        Assert.Equal(40000, UserProfile.Teams[0].Robot3);
    }
}
