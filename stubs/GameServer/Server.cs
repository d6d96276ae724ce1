// Stands for the game's server: accounts, profiles and arena matches kept in memory, answering the
// calls that the game's ServerManager posts as JSON to http://127.0.0.1:<port>/<CallName> with
// {"ErrorCode": int, "Value": any}. A new account gets a starter profile built from the game's own
// data files (GameData/, copied from src/Assets/Resources); news come from GameData/news.json.
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public class Server
{
    // The game's ServerErrorCode values, then this stand-in's own refusals.
    const int NoError = 0, NotEnoughFragments = 1, ResultsNotSent = 2, LoginFailed = 3, NotLoggedIn = 4, Refused = 5;
    // The game's SlotTypes values: not equipped, the body slots (head, chest, left arm, right arm,
    // legs), and the slot that the forge's type index 0..5 picks.
    const int NotEquipped = -1;
    static readonly int[] BodySlots = { 1, 2, 3, 4, 5 }, ForgeSlots = { 1, 2, 4, 5, 9, 7 };
    static readonly string[] BodyKeys = { "HeadCard", "ChestCard", "LeftArmCard", "RightArmCard", "LegsCard" };
    static readonly string[] CardKeys = BodyKeys.Concat(new[] { "LeftHandCard", "RightHandCard", "LeftShoulderCard", "RightShoulderCard" }).ToArray();
    // The game's Rarities in order; fragments that a forge costs and a destroy gives, by rarity.
    static readonly string[] Rarities = { "None", "Common", "Rare", "VeryRare", "Legendary" };
    static readonly int[] ForgeCost = { 0, 10, 20, 40, 80 }, DestroyGain = { 0, 2, 5, 10, 20 };
    // An orb's card type id is its card's type id plus this.
    const int OrbOffset = 600;

    readonly HttpListener listener = new();
    readonly Dictionary<string, Account> accounts = new(), sessions = new();
    readonly JArray cardTypes, robotTypes, news;
    readonly Random random = new();
    Account waiting;

    class Account
    {
        public string Password;
        public JObject Profile;
        public Match Match;
        public bool Confirmed;
        public List<string> Moves = new();
    }

    class Match
    {
        public Account Host, Guest;
        public int Scenario;
        public bool Over;
        public Queue<string> Results = new();
        public Account Other(Account me) => me == Host ? Guest : Host;
    }

    /// <summary>Reads the game data and the seed accounts (a JSON list of profiles, each with its Password).</summary>
    public Server(string seedFile)
    {
        string data = Path.Combine(AppContext.BaseDirectory, "GameData");
        cardTypes = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "CardsDatabase.json")))["content"];
        robotTypes = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "RobotsDatabase.json")))["content"];
        news = JArray.Parse(File.ReadAllText(Path.Combine(data, "news.json")));
        if (seedFile != null)
        {
            foreach (JObject profile in JArray.Parse(File.ReadAllText(seedFile)))
            {
                string password = (string)profile["Password"];
                profile.Remove("Password");
                accounts[(string)profile["Login"]] = new Account { Password = password, Profile = profile };
            }
        }
    }

    public void Start(int port)
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                Answer(context);
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop() => listener.Close();

    void Answer(HttpListenerContext context)
    {
        try
        {
            JObject arguments = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            (int code, JToken value) = Call(context.Request.Url.AbsolutePath.Trim('/'), arguments);
            byte[] body = Encoding.UTF8.GetBytes(new JObject { ["ErrorCode"] = code, ["Value"] = value }.ToString(Formatting.None));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            context.Response.StatusCode = 500;
        }
        context.Response.Close();
    }

    (int, JToken) Call(string call, JObject a)
    {
        if (call == "Login") return Login((string)a["Login"], (string)a["Password"]);
        if (call == "GetFrontPageNews") return (NoError, news);
        if (!sessions.TryGetValue((string)a["Token"] ?? "", out Account me)) return (NotLoggedIn, null);
        JObject p = me.Profile;
        switch (call)
        {
            case "Logout": Leave(me); sessions.Remove((string)a["Token"]); return (NoError, null);
            case "GetUserInfo": return (NoError, p);
            case "SetTutorialStep": p["TutorialStep"] = a["Step"]; return (NoError, null);
            case "SetUserClassAndGenre": p["Genre"] = a["Genre"]; p["Class"] = a["Class"]; return (NoError, null);
            case "SetUserTeams": p["ActiveTeam"] = a["ActiveTeam"]; p["Teams"] = a["Teams"]; return (NoError, null);
            case "SaveBackPack":
                for (int i = 1; i <= 6; i++) p["BackPackItem" + i] = a["BackPackItem" + i];
                return (NoError, null);
            case "SaveRobotConfiguration":
                JToken robot = p["Robots"].FirstOrDefault(r => (int)r["Id"] == (int)a["Id"]);
                if (robot == null) return (Refused, null);
                foreach (string key in CardKeys) robot[key] = (string)a[key] ?? "";
                return (NoError, null);
            case "ForgeCard": return Forge(p, (string)a["OrbId"], (int)a["TypeIndex"], (int)a["RarityIndex"]);
            case "DestroyCard": return Destroy(p, (string)a["CardId"]);
            case "OpenPack": return OpenPack(p, (string)a["PackId"]);
            case "JoinMatch": return (NoError, Join(me));
            case "ConfirmMatch": me.Confirmed = me.Match != null; return (NoError, me.Confirmed);
            case "LeaveMatch": Leave(me); return (NoError, null);
            case "RegisterMovement":
                if (me.Match == null || OpponentGone(me)) return (Refused, null);
                if (!string.IsNullOrEmpty((string)a["Movement"])) me.Match.Other(me).Moves.Add((string)a["Movement"]);
                string moves = string.Join("~", me.Moves);
                me.Moves.Clear();
                return (NoError, moves);
            case "RegisterResult":
                if (me.Match == null) return (Refused, null);
                me.Match.Results.Enqueue((string)a["Result"]);
                return (NoError, null);
            case "GetResults":
                if (me.Match == null) return (Refused, null);
                if (me.Match.Results.Count > 0) return (NoError, me.Match.Results.Dequeue());
                return (OpponentGone(me) ? Refused : ResultsNotSent, null);
            case "WinMatch": return Reward(me, 100, 0.25, "Wins");
            case "LooseMatch": return Reward(me, 20, 0.1, "Looses");
            case "WinMission": return Reward(me, 60, 0.15, null);
            case "LooseMission": return Reward(me, 10, 0.05, null);
        }
        return (Refused, null);
    }

    /// <summary>Makes the account at its first login; after that the password must match.</summary>
    (int, JToken) Login(string login, string password)
    {
        if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password)) return (LoginFailed, null);
        if (!accounts.TryGetValue(login, out Account account))
            accounts[login] = account = new Account { Password = password, Profile = NewProfile(login) };
        else if (account.Password != password) return (LoginFailed, null);
        string token = Guid.NewGuid().ToString("N");
        sessions[token] = account;
        return (NoError, token);
    }

    (int, JToken) Forge(JObject p, string orbId, int typeIndex, int rarityIndex)
    {
        JToken orb = p["Cards"].FirstOrDefault(c => (string)c["Id"] == orbId);
        JToken made = orb == null ? null : CardType((int)orb["CardId"] - OrbOffset);
        int rarity = rarityIndex + 1;
        if (made == null || !Is(CardType((int)orb["CardId"]), "Type", "ORB") || typeIndex is < 0 or > 5 || rarity is < 1 or > 4) return (Refused, null);
        if ((int)p["Fragments"] < ForgeCost[rarity]) return (NotEnoughFragments, null);
        p["Fragments"] = (int)p["Fragments"] - ForgeCost[rarity];
        orb.Remove();
        JObject card = NewCard(made, ForgeSlots[typeIndex], rarity);
        ((JArray)p["Cards"]).Add(card);
        return (NoError, card["Id"]);
    }

    (int, JToken) Destroy(JObject p, string cardId)
    {
        JToken card = p["Cards"].FirstOrDefault(c => (string)c["Id"] == cardId);
        JToken orbType = card == null ? null : CardType((int)card["CardId"] + OrbOffset);
        bool equipped = p["Robots"].Any(r => CardKeys.Any(k => (string)r[k] == cardId)) || Enumerable.Range(1, 6).Any(i => (string)p["BackPackItem" + i] == cardId);
        if (orbType == null || equipped) return (Refused, null);
        card.Remove();
        int rarity = (int)card["Rarity"], gain = DestroyGain[Math.Clamp(rarity, 0, 4)];
        JObject orb = NewCard(orbType, NotEquipped, rarity);
        ((JArray)p["Cards"]).Add(orb);
        p["Fragments"] = (int)p["Fragments"] + gain;
        return (NoError, gain + ";" + orb["Id"]);
    }

    /// <summary>Removes the pack and adds its cards; the value lists their type ids joined by '~'.</summary>
    (int, JToken) OpenPack(JObject p, string packId)
    {
        JToken pack = p["Packs"].FirstOrDefault(k => (string)k["Id"] == packId);
        if (pack == null) return (Refused, null);
        pack.Remove();
        List<string> opened = new();
        foreach (JToken type in PackContent((int)pack["Type"]))
        {
            ((JArray)p["Cards"]).Add(NewCard(type, Is(type, "Type", "SKILL") ? BodySlots[random.Next(5)] : NotEquipped));
            opened.Add((string)type["Id"]);
        }
        return (NoError, string.Join("~", opened));
    }

    /// <summary>The game's PackTypes: 1 skill, 2 robot, 3 Odin, 4 weapon.</summary>
    IEnumerable<JToken> PackContent(int packType)
    {
        string[] kinds = packType switch
        {
            1 => new[] { "SKILL", "SKILL", "SKILL", "SKILL", "SKILL" },
            2 => new[] { "DEVICE", "SKILL", "SKILL", "ITEM", "ITEM" },
            3 => new[] { "ORB", "ORB", "RING", "SKILL", "ITEM" },
            _ => new[] { "WEAPON", "WEAPON", "WEAPON", "RING", "ITEM" }
        };
        foreach (string kind in kinds)
        {
            JToken[] choice = Collectible(kind).ToArray();
            if (choice.Length > 0) yield return choice[random.Next(choice.Length)];
        }
    }

    /// <summary>Null while waiting for an opponent; once paired, the opponent's data.</summary>
    JToken Join(Account me)
    {
        if (me.Match != null && (me.Match.Over || OpponentGone(me))) Leave(me);
        if (me.Match == null)
        {
            if (waiting == null || waiting == me)
            {
                waiting = me;
                return null;
            }
            me.Match = waiting.Match = new Match { Host = waiting, Guest = me, Scenario = random.Next(1, 10) };
            waiting = null;
        }
        Account other = me.Match.Other(me);
        JObject o = other.Profile;
        JToken team = o["Teams"].FirstOrDefault(t => (string)t["Name"] == (string)o["ActiveTeam"]) ?? o["Teams"].First();
        JArray robots = new(new[] { "Robot1", "Robot2", "Robot3" }.Select(k => o["Robots"].FirstOrDefault(r => (int)r["Id"] == (int)team[k])).Where(r => r != null));
        return new JObject
        {
            ["OpponentName"] = o["Login"], ["OpponentGenre"] = o["Genre"], ["OpponentClass"] = o["Class"],
            ["ServerPlayer"] = me.Match.Host.Profile["Login"], ["Robots"] = robots, ["Cards"] = o["Cards"],
            ["OpponentConfirmed"] = other.Confirmed, ["Scenario"] = me.Match.Scenario
        };
    }

    bool OpponentGone(Account me) => !me.Match.Over && me.Match.Other(me).Match != me.Match;

    void Leave(Account me)
    {
        if (waiting == me) waiting = null;
        me.Match = null;
        me.Confirmed = false;
        me.Moves.Clear();
    }

    /// <summary>Adds money and experience (a title up each full bar); an arena result also counts for the active team and ends the match.</summary>
    (int, JToken) Reward(Account me, int money, double experience, string teamResult)
    {
        JObject p = me.Profile;
        p["Money"] = (int)p["Money"] + money;
        double xp = (double)p["NormalizedXP"] + experience;
        int title = (int)p["Title"];
        if (xp >= 1 && title < 29) { xp -= 1; title++; }
        p["NormalizedXP"] = Math.Round(Math.Min(xp, 1), 2);
        p["Title"] = title;
        if (teamResult != null)
        {
            JToken team = p["Teams"].FirstOrDefault(t => (string)t["Name"] == (string)p["ActiveTeam"]);
            if (team != null)
            {
                team[teamResult] = (int)team[teamResult] + 1;
                team["Battles"] = (int)team["Battles"] + 1;
            }
            if (teamResult == "Wins") p["VictoriesInArena"] = (int)p["VictoriesInArena"] + 1;
            if (me.Match != null) me.Match.Over = true;
        }
        return (NoError, p);
    }

    /// <summary>
    /// A new player: no class yet, tutorial step 0, three robots each with a valid set of cards
    /// (four skills and a device matching its runes), one team of them, some fragments and a pack of
    /// each type.
    /// </summary>
    JObject NewProfile(string login)
    {
        JArray cards = new(), robots = new();
        foreach (JToken robotType in robotTypes.OrderBy(r => (int)r["RobotId"]).Take(3))
        {
            JObject robot = new() { ["Id"] = robotType["RobotId"] };
            List<JToken> skills = Collectible("SKILL").Where(c => Fits(c, robotType)).ToList();
            JToken device = Collectible("DEVICE").First(c => Fits(c, robotType));
            for (int i = 0; i < 5; i++)
            {
                JObject card = i == 4 ? NewCard(device, BodySlots[i]) : NewCard(skills[(cards.Count + i) % skills.Count], BodySlots[i]);
                cards.Add(card);
                robot[BodyKeys[i]] = card["Id"];
            }
            foreach (string key in CardKeys.Skip(5)) robot[key] = "";
            robots.Add(robot);
        }
        foreach (string kind in new[] { "WEAPON", "RING", "ITEM", "ORB" })
        {
            JToken type = Collectible(kind).FirstOrDefault();
            if (type != null) cards.Add(NewCard(type, NotEquipped));
        }
        JObject profile = new()
        {
            ["Login"] = login, ["Genre"] = true, ["Class"] = -1, ["Email"] = "", ["NormalizedXP"] = 0.0, ["Title"] = 0,
            ["Money"] = 500, ["RealMoney"] = 0, ["TutorialStep"] = 0, ["ActiveTeam"] = "Team 1", ["VictoriesInArena"] = 0,
            ["Fragments"] = 20, ["CastleLevel"] = 1, ["ActiveCastleMissionEasy"] = 1, ["ActiveCastleMissionNormal"] = 1, ["ActiveCastleMissionHard"] = 1,
            ["Packs"] = new JArray(Enumerable.Range(1, 4).Select(t => new JObject { ["Id"] = Guid.NewGuid().ToString("N"), ["Type"] = t })),
            ["Teams"] = new JArray(new JObject { ["Name"] = "Team 1", ["Robot1"] = robots[0]["Id"], ["Robot2"] = robots[1]["Id"], ["Robot3"] = robots[2]["Id"], ["Battles"] = 0, ["Looses"] = 0, ["Wins"] = 0 }),
            ["Cards"] = cards, ["Robots"] = robots
        };
        for (int i = 1; i <= 6; i++) profile["BackPackItem" + i] = null;
        string[] missions = { "Win a battle in the arena", "Win a castle mission", "Open a pack" };
        for (int i = 1; i <= 3; i++)
        {
            profile["MissionID" + i] = i;
            profile["MissionName" + i] = missions[i - 1];
            profile["MissionPrize" + i] = 100 * i;
            profile["MissionDone" + i] = false;
        }
        return profile;
    }

    JObject NewCard(JToken type, int slot, int rarity = -1) => new()
    {
        ["Id"] = Guid.NewGuid().ToString("N"), ["CardId"] = type["Id"], ["Slot"] = slot,
        ["Rarity"] = rarity >= 0 ? rarity : Math.Max(0, Array.IndexOf(Rarities, (string)type["Rarity"])), ["PartProperties"] = null
    };

    JToken CardType(int id) => cardTypes.FirstOrDefault(c => (int)c["Id"] == id);

    IEnumerable<JToken> Collectible(string kind) => cardTypes.Where(c => Is(c, "Type", kind) && (bool?)c["Collectible"] != false);

    static bool Is(JToken card, string field, string name) => card != null && (string)card[field] == name;

    /// <summary>The inventory's rune rule: a card with no rune, a Guardian or Mystery rune, or a rune of the robot.</summary>
    static bool Fits(JToken card, JToken robot)
    {
        string[] robotRunes = { (string)robot["Rune_Main"], (string)robot["Rune_Secondary"], (string)robot["Rune_Third"] };
        string main = (string)card["RuneMain"], second = (string)card["RuneSecondary"];
        return main == "None" || new[] { main, second }.Any(r => r == "Guardian" || r == "Mystery" || robotRunes.Contains(r));
    }
}
