using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Client of the game server. Each call is a coroutine that posts its arguments as JSON, with the
/// session token, to "url/CallName" and then sets ServerOk and Result from the reply
/// {ErrorCode, Value}. The url comes from the GAME_SERVER_URL environment variable, else from
/// Assets/Resources/ServerSettings.json.
/// </summary>
public class ServerManager
{
    /// <summary>
    /// ErrorCode of a call that got no reply (server unreachable or reply unreadable).
    /// </summary>
    private const int NoReply = -1;

    private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

    public ServerManager()
    {
        Result = new ServerResult(NoReply, null);
    }

    /// <summary>
    /// Session token given by Login; sent with every call.
    /// </summary>
    public static string UserToken { get; set; }

    /// <summary>
    /// True when the last call got a reply, whatever its error code.
    /// </summary>
    public bool ServerOk { get; private set; }

    /// <summary>
    /// Never null: a call without reply gives ErrorCode -1 and no value.
    /// </summary>
    public ServerResult Result { get; private set; }

    /// <summary>
    /// Value: the session token.
    /// </summary>
    public IEnumerator Login(string login, string password)
    {
        return Call("Login", new JObject { ["Login"] = login, ["Password"] = password });
    }

    public IEnumerator Logout()
    {
        return Call("Logout", new JObject());
    }

    /// <summary>
    /// Value: the profile that UserProfile.FillWithServerData reads.
    /// </summary>
    public IEnumerator GetUserInfo()
    {
        return Call("GetUserInfo", new JObject());
    }

    public IEnumerator SetTutorialStep(int step)
    {
        return Call("SetTutorialStep", new JObject { ["Step"] = step });
    }

    public IEnumerator SetUserClassAndGenre(bool genre, int playerClass)
    {
        return Call("SetUserClassAndGenre", new JObject { ["Genre"] = genre, ["Class"] = playerClass });
    }

    /// <summary>
    /// The teams go as their own JSON text (Team.ToJson), so a name that breaks it is refused by the
    /// server.
    /// </summary>
    public IEnumerator SetUserTeams(string activeTeam, List<Team> teams)
    {
        return Send("SetUserTeams", "{\"Token\":" + JsonConvert.ToString(UserToken) + ",\"ActiveTeam\":" + JsonConvert.ToString(activeTeam)
            + ",\"Teams\":[" + string.Join(",", teams.ConvertAll(team => team.ToJson())) + "]}");
    }

    /// <summary>
    /// Sends UserProfile.Backpack as BackPackItem1..6.
    /// </summary>
    public IEnumerator SaveBackPack()
    {
        JObject items = new JObject();
        for (int i = 0; i < 6; i++)
        {
            items["BackPackItem" + (i + 1)] = UserProfile.Backpack[i];
        }
        return Call("SaveBackPack", items);
    }

    /// <summary>
    /// Sends the robot's cards under the keys that GetUserInfo gives back (rings as hands, weapons as
    /// shoulders).
    /// </summary>
    public IEnumerator SaveRobotConfiguration(RobotConfiguration robot)
    {
        return Call("SaveRobotConfiguration", new JObject
        {
            ["Id"] = robot.RobotId,
            ["HeadCard"] = robot.HeadCardID,
            ["ChestCard"] = robot.ChestCardID,
            ["LeftArmCard"] = robot.LeftArmCardID,
            ["RightArmCard"] = robot.RightArmCardID,
            ["LegsCard"] = robot.LegsCardID,
            ["LeftHandCard"] = robot.LeftRingCardID,
            ["RightHandCard"] = robot.RightRingCardID,
            ["LeftShoulderCard"] = robot.LeftWeaponCardID,
            ["RightShoulderCard"] = robot.RightWeaponCardID
        });
    }

    /// <summary>
    /// Value: a list of {Title, Message, ImageUrl, Url}.
    /// </summary>
    public IEnumerator GetFrontPageNews(string language)
    {
        return Call("GetFrontPageNews", new JObject { ["Language"] = language });
    }

    /// <summary>
    /// Value: the id of the card made from the orb.
    /// </summary>
    public IEnumerator ForgeCard(string orbId, int type, int typeIndex, int rarityIndex)
    {
        return Call("ForgeCard", new JObject { ["OrbId"] = orbId, ["Type"] = type, ["TypeIndex"] = typeIndex, ["RarityIndex"] = rarityIndex });
    }

    /// <summary>
    /// Value: "fragments;orbId".
    /// </summary>
    public IEnumerator DestroyCard(string cardId)
    {
        return Call("DestroyCard", new JObject { ["CardId"] = cardId });
    }

    /// <summary>
    /// Value: the card type ids that the pack gave, joined by '~'.
    /// </summary>
    public IEnumerator OpenPack(string packId)
    {
        return Call("OpenPack", new JObject { ["PackId"] = packId });
    }

    /// <summary>
    /// Value: null while waiting for an opponent, else the opponent's data.
    /// </summary>
    public IEnumerator JoinMatch()
    {
        return Call("JoinMatch", new JObject());
    }

    /// <summary>
    /// Value: true when the match still stands.
    /// </summary>
    public IEnumerator ConfirmMatch()
    {
        return Call("ConfirmMatch", new JObject());
    }

    public IEnumerator LeaveMatch()
    {
        return Call("LeaveMatch", new JObject());
    }

    /// <summary>
    /// Posts a move (an empty text posts nothing). Value: the opponent's moves waiting for this
    /// player, joined by '~'.
    /// </summary>
    public IEnumerator RegisterMovement(string movement)
    {
        return Call("RegisterMovement", new JObject { ["Movement"] = movement });
    }

    public IEnumerator RegisterResult(ServerCalcResult result)
    {
        return Call("RegisterResult", new JObject { ["Result"] = result.ToString() });
    }

    /// <summary>
    /// Value: the round results that the match host posted, or ResultsNotSent until then.
    /// </summary>
    public IEnumerator GetResults()
    {
        return Call("GetResults", new JObject());
    }

    /// <summary>
    /// The rewards give back the profile after the reward.
    /// </summary>
    public IEnumerator WinMatch()
    {
        return Call("WinMatch", new JObject());
    }

    public IEnumerator LooseMatch()
    {
        return Call("LooseMatch", new JObject());
    }

    public IEnumerator WinMission(int mission)
    {
        return Call("WinMission", new JObject { ["Mission"] = mission });
    }

    public IEnumerator LooseMission(int mission)
    {
        return Call("LooseMission", new JObject { ["Mission"] = mission });
    }

    /// <summary>
    /// Waits, as an I/O wait, until the request ends.
    /// </summary>
    private IEnumerator Call(string callName, JObject arguments)
    {
        arguments["Token"] = UserToken;
        return Send(callName, arguments.ToString(Formatting.None));
    }

    private IEnumerator Send(string callName, string body)
    {
        Task<ServerResult> request = Post(callName, body);
        yield return new RequestWait(request);

        ServerOk = request.Status == TaskStatus.RanToCompletion;
        Result = ServerOk ? request.Result : new ServerResult(NoReply, null);

        // A call with no reply is a network failure; a session that the server no longer knows has
        // timed out.
        if (!ServerOk)
        {
            LoadLevelManager.LoadScene(true, "network_fail");
        }
        else if (Result.ErrorCode == ServerErrorCode.NotLoggedIn && SessionManager.Logged)
        {
            LoadLevelManager.LoadScene(true, "session_timeout");
        }
    }

    private static async Task<ServerResult> Post(string callName, string body)
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            string settings = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "ServerSettings.json");
            url = (string)JObject.Parse(File.ReadAllText(settings))["Url"];
        }

        HttpResponseMessage response = await client.PostAsync(url.TrimEnd('/') + "/" + callName, new StringContent(body, Encoding.UTF8, "application/json"));
        response.EnsureSuccessStatusCode();
        JsonTextReader reader = new JsonTextReader(new StringReader(await response.Content.ReadAsStringAsync()));
        reader.DateParseHandling = DateParseHandling.None;
        JObject reply = JObject.Load(reader);
        return new ServerResult((int)reply["ErrorCode"], ToValue(reply["Value"]));
    }

    /// <summary>
    /// Objects become dictionaries and arrays lists, recursively; whole numbers become int where
    /// they fit.
    /// </summary>
    private static object ToValue(JToken token)
    {
        if (token == null)
        {
            return null;
        }

        switch (token.Type)
        {
            case JTokenType.Object:
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    dictionary[property.Name] = ToValue(property.Value);
                }
                return dictionary;
            case JTokenType.Array:
                List<object> list = new List<object>();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(ToValue(item));
                }
                return list;
            case JTokenType.Integer:
                long number = (long)token;
                return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
            default:
                return ((JValue)token).Value;
        }
    }

    /// <summary>
    /// Keeps the calling coroutine waiting while the request runs.
    /// </summary>
    private class RequestWait : CustomYieldInstruction
    {
        private readonly Task request;

        public RequestWait(Task request)
        {
            this.request = request;
        }

        public override bool keepWaiting
        {
            get { return !request.IsCompleted; }
        }
    }
}
