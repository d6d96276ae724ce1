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
    // The game's ServerErrorCode values (NotLoggedIn too), and this stand-in's own refusals.
    const int NoError = 0, NotEnoughFragments = 1, ResultsNotSent = 2, LoginFailed = 3, NotLoggedIn = 4, Refused = 5;
    // The game's SlotTypes: the body slots HEAD, CHEST, ARM_LEFT, ARM_RIGHT, LEGS (for skills and
    // devices), the slot of each other card type, and the slot that the forge's type index gives.
    static readonly int[] BodySlots = { 1, 2, 3, 4, 5 }, ForgeSlots = { 1, 2, 4, 5, 9, 7 };
    static readonly Dictionary<string, int> TypeSlots = new() { ["RING"] = 9, ["WEAPON"] = 7, ["ITEM"] = 10, ["ORB"] = 0 };
    static readonly string[] BodyKeys = { "HeadCard", "ChestCard", "LeftArmCard", "RightArmCard", "LegsCard" };
    static readonly string[] CardKeys = BodyKeys.Concat(new[] { "LeftHandCard", "RightHandCard", "LeftShoulderCard", "RightShoulderCard" }).ToArray();
    static readonly string[] PartKeys = { "eng", "atk", "def", "ratk", "rdef", "mob" };
    // The game's Rarities (Common is 1); the fragments that a forge costs by the forge's rarity index 0..3.
    static readonly string[] Rarities = { "None", "Common", "Rare", "VeryRare", "Legendary" };
    static readonly int[] ForgeCost = { 480, 960, 1920, 3840 };
    // The game's PackTypes 1..4, named as the booster files; the card type that each Drop_ share draws.
    static readonly string[] PackNames = { "", "Skill", "Robot", "Odin", "Weapon" };
    static readonly Dictionary<string, string> DropTypes = new() { ["Drop_Skills"] = "SKILL", ["Drop_Parts"] = "DEVICE", ["Drop_Items"] = "ITEM", ["Drop_Weapons"] = "WEAPON", ["Drop_Rings"] = "RING" };
    const int OrbOffset = 600, CardsInPack = 5, MissionsPerDifficulty = 3;

    readonly HttpListener listener = new();
    readonly Dictionary<string, Account> accounts = new(), sessions = new();
    readonly JArray cardTypes, news;
    readonly Dictionary<string, JObject> boosters = new();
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
        foreach (string pack in PackNames.Skip(1)) boosters[pack] = JObject.Parse(File.ReadAllText(Path.Combine(data, "Boosters", pack + ".json")));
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
        int code;
        JToken value;
        try
        {
            JObject arguments = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            (code, value) = Call(context.Request.Url.AbsolutePath.Trim('/'), arguments);
        }
        catch (Exception e)
        {
            // A call that cannot be read is refused: a reply, so the game does not take it for a network failure.
            Console.Error.WriteLine(e);
            (code, value) = (Refused, null);
        }
        byte[] body = Encoding.UTF8.GetBytes(new JObject { ["ErrorCode"] = code, ["Value"] = value }.ToString(Formatting.None));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body);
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
            case "WinMission": MissionWon(p, (int)a["Mission"]); return Reward(me, 60, 0.15, null);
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

    /// <summary>Turns an orb into the card it stands for, paying fragments by rarity.</summary>
    (int, JToken) Forge(JObject p, string orbId, int typeIndex, int rarityIndex)
    {
        JToken orb = p["Cards"].FirstOrDefault(c => (string)c["Id"] == orbId);
        if (orb == null || !Is(CardType((int)orb["CardId"]), "ORB") || CardType((int)orb["CardId"] - OrbOffset) == null || typeIndex is < 0 or > 5 || rarityIndex is < 0 or > 3) return (Refused, null);
        if ((int)p["Fragments"] < ForgeCost[rarityIndex]) return (NotEnoughFragments, null);
        p["Fragments"] = (int)p["Fragments"] - ForgeCost[rarityIndex];
        orb.Remove();
        int made = (int)orb["CardId"] - OrbOffset;
        JObject card = NewCard(made, Is(CardType(made), "SKILL") ? ForgeSlots[typeIndex] : -1, rarityIndex + 1);
        ((JArray)p["Cards"]).Add(card);
        return (NoError, card["Id"]);
    }

    /// <summary>Turns a card that no robot or backpack holds into its orb and a quarter of a forge's fragments.</summary>
    (int, JToken) Destroy(JObject p, string cardId)
    {
        JToken card = p["Cards"].FirstOrDefault(c => (string)c["Id"] == cardId);
        bool equipped = p["Robots"].Any(r => CardKeys.Any(k => (string)r[k] == cardId)) || Enumerable.Range(1, 6).Any(i => (string)p["BackPackItem" + i] == cardId);
        if (card == null || equipped || Is(CardType((int)card["CardId"]), "ORB") || !Is(CardType((int)card["CardId"] + OrbOffset), "ORB")) return (Refused, null);
        card.Remove();
        int rarity = Math.Clamp((int)card["Rarity"], 1, 4), gain = ForgeCost[rarity - 1] / 4;
        JObject orb = NewCard((int)card["CardId"] + OrbOffset, -1, rarity);
        ((JArray)p["Cards"]).Add(orb);
        p["Fragments"] = (int)p["Fragments"] + gain;
        return (NoError, gain + ";" + orb["Id"]);
    }

    /// <summary>Removes the pack and adds its cards, each drawn from a category by the booster's Drop_ shares; the value lists their type ids joined by '~'.</summary>
    (int, JToken) OpenPack(JObject p, string packId)
    {
        JToken pack = p["Packs"].FirstOrDefault(k => (string)k["Id"] == packId);
        if (pack == null) return (Refused, null);
        pack.Remove();
        JObject booster = boosters[PackNames[Math.Clamp((int)pack["Type"], 1, 4)]];
        List<(string type, int share)> shares = DropTypes.Where(d => booster[d.Key] != null).Select(d => (d.Value, (int)booster[d.Key])).ToList();
        List<string> opened = new();
        for (int n = 0; n < CardsInPack; n++)
        {
            int roll = random.Next(shares.Sum(d => d.share));
            string kind = shares.First(d => (roll -= d.share) < 0).type;
            JToken[] choice = cardTypes.Where(c => Is(c, kind)).ToArray();
            JObject card = NewCard((int)choice[random.Next(choice.Length)]["Id"]);
            ((JArray)p["Cards"]).Add(card);
            opened.Add((string)card["CardId"]);
        }
        return (NoError, string.Join("~", opened));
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
            ["OpponentName"] = o["Login"], ["OpponentGenre"] = o["Genre"], ["OpponentClass"] = o["Class"], ["OpponentTitle"] = o["Title"],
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

    /// <summary>
    /// Mission i is the i-th of the game's Missions.json, three a difficulty: winning it opens the next
    /// mission, and winning a difficulty's last one opens the next difficulty.
    /// </summary>
    void MissionWon(JObject p, int mission)
    {
        if (mission < 1 || mission > 3 * MissionsPerDifficulty) return;
        int difficulty = (mission - 1) / MissionsPerDifficulty, place = (mission - 1) % MissionsPerDifficulty + 1;
        string key = "ActiveCastleMission" + new[] { "Easy", "Normal", "Hard" }[difficulty];
        p[key] = Math.Max((int)p[key], place + 1);
        if (place == MissionsPerDifficulty) p["CastleLevel"] = Math.Max((int)p["CastleLevel"], Math.Min(3, difficulty + 2));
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
    /// A new player (the game's data notes): no class yet, tutorial step 0, robots 1-3 each with the
    /// same valid set (four rune-free skills and a device), one team of them, spare cards for the
    /// inventory and the forge, items in the backpack, fragments and a pack of each type.
    /// </summary>
    JObject NewProfile(string login)
    {
        const string parts = "eng:3,atk:3,def:3,ratk:3,rdef:3,mob:3";
        JArray cards = new(), robots = new();
        foreach (int robotId in new[] { 1, 2, 3 })
        {
            JObject robot = new() { ["Id"] = robotId };
            int[] set = { 483, 482, 484, 485, 1500 };
            for (int i = 0; i < 5; i++)
            {
                JObject card = NewCard(set[i], BodySlots[i], 0, parts);
                cards.Add(card);
                robot[BodyKeys[i]] = card["Id"];
            }
            foreach (string key in CardKeys.Skip(5)) robot[key] = "";
            robots.Add(robot);
        }
        foreach ((int type, int slot) in new[] { (329, 1), (375, 2), (319, 4), (366, 3), (311, 5), (1524, 2), (1, -1), (50, -1), (908, -1), (112, -1) })
            cards.Add(NewCard(type, slot, 0, parts));
        JObject profile = new()
        {
            ["Login"] = login, ["Genre"] = true, ["Class"] = -1, ["Email"] = "", ["NormalizedXP"] = 0.0, ["Title"] = 0,
            ["Money"] = 500, ["RealMoney"] = 0, ["TutorialStep"] = 0, ["ActiveTeam"] = "Team 1", ["VictoriesInArena"] = 0,
            ["Fragments"] = 1000, ["CastleLevel"] = 1, ["ActiveCastleMissionEasy"] = 1, ["ActiveCastleMissionNormal"] = 1, ["ActiveCastleMissionHard"] = 1,
            ["Packs"] = new JArray(Enumerable.Range(1, 4).Select(t => new JObject { ["Id"] = Guid.NewGuid().ToString("N"), ["Type"] = t })),
            ["Teams"] = new JArray(new JObject { ["Name"] = "Team 1", ["Robot1"] = 1, ["Robot2"] = 2, ["Robot3"] = 3, ["Battles"] = 0, ["Looses"] = 0, ["Wins"] = 0 }),
            ["Cards"] = cards, ["Robots"] = robots
        };
        int[] backpack = { 111, 100, 107 };
        for (int i = 1; i <= 6; i++)
        {
            JObject item = i <= backpack.Length ? NewCard(backpack[i - 1]) : null;
            if (item != null) cards.Add(item);
            profile["BackPackItem" + i] = item?["Id"];
        }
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

    /// <summary>
    /// A card instance of that type: skills and devices on a body slot (random unless given) with the
    /// six part properties (random 0-6 unless given), other types on their own slot without any; the
    /// type's rarity unless given.
    /// </summary>
    JObject NewCard(int typeId, int slot = -1, int rarity = 0, string parts = null)
    {
        JToken type = CardType(typeId);
        bool part = Is(type, "SKILL") || Is(type, "DEVICE");
        return new()
        {
            ["Id"] = Guid.NewGuid().ToString("N"), ["CardId"] = typeId,
            ["Slot"] = slot >= 0 ? slot : part ? BodySlots[random.Next(5)] : TypeSlots[(string)type["Type"]],
            ["Rarity"] = rarity > 0 ? rarity : Array.IndexOf(Rarities, (string)type["Rarity"]),
            ["PartProperties"] = !part ? null : parts ?? string.Join(",", PartKeys.Select(k => k + ":" + random.Next(7)))
        };
    }

    JToken CardType(int id) => cardTypes.FirstOrDefault(c => (int)c["Id"] == id);

    static bool Is(JToken cardType, string kind) => cardType != null && (string)cardType["Type"] == kind;
}
