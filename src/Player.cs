/*
 * Builds bot players with random identities for the game. CreateRandomPlayer fills a new Player
 * through an object initializer: it draws a name from the static BotNames table, rolls a sex and a
 * class at random, and gives every bot the same starting title. Everything else on Player is a
 * plain auto-property that callers read and set afterwards; nothing in this class links one
 * property to another. Random here resolves to UnityEngine.Random, because only UnityEngine is
 * imported.
 */
using UnityEngine;

public class Player
{

    /// <summary>
    /// Pool of display names for generated bots, read only by CreateRandomPlayer. The pick is a
    /// uniform index, so an entry that is listed more than once, as several are, is chosen
    /// proportionally more often. The array must stay non-empty: with zero entries, Random.Range(0,
    /// 0) returns 0 and indexing element 0 would throw. The array is static, so all bots draw from
    /// this one shared table.
    /// </summary>
    private static string[] BotNames = new string[]{
		"milas", "myNameIs", "Cangaceiro", "floide", "Acciolly",
		"callalor", "pedro", "rafael", "junior", "daniel",
		"marcos", "Miguel",
		"Davi", "Arthur" ,
		"pedro", "bernardo",
		"Rafael", "R4fael_BR",
		"heitor",
		"nicolas", "nicholas", "mateus", "matheus", "math3us", "m3t3us",
		"p3dr0", "pedukill",
		"matanza", "nirvana", "gunsnshots", "joao", "joaoma", "joaomarcos",
		"vanessa",
		"sophia",
		"bruna", "brun0", "Bruno", "Bruno_DF",
		"jemao", "goku", "goku killer",
		"Metalicca",
		"Jackass BR",
		"Huehue", "Hue BR", "huehuehue", "BR Huehue",
		"Leonardo", "leo_freal",
		"Jedi", "stormtrooper", "Darth Vader", "Luke Skywalker", "luke_imorfader",
		"romario", "travassos", "paraibaman",
		"Flamengo", "flamenguista",
		"corinthians", "corintiano",
		"Sao Paulo", "sao paulino",
		"Fluminense", "tricolor",
		"gremio", "gremista",
		"Vasco", "Vasco da Gama", "vascaino", "vais caindo",
		"internacional",
		"cruzeiro",
		"romario",
		"pele",
		"Pitts", "Brad_pitt",
		"antonio",
		"carol", "carolina", "caroline", "Caroll",
		"Shupa",
		"creed", "Creed",
		"thais", "Thata",
		"neymar", "neymar_jr", "Neymar Jr", 
		"Messi",
		"Neymar BR",
		"messi 10", "tatoo_girl", "Apolo Creed", "rocky", "alienbrain",
		"adaptative",
		"stradeiro", "adam", "he-man", "aaron", "malluco", 
		"caitlin", 
		"belfast", "boss", "heat", "gordinho",
		"cearamor", "sport", "Sport Recife", "Bahia",
		"Ceara",
		"Pernambuco", "pernambucano",
		"pessoense", "campinense", "trezeano", "Treze FC", "raposeiro",
		"raphael", "heman", "superman", "batman", "robin", "spiderman",
		"spider man", "homem aranha",
		"omaranha",
		"Galocego", "Cykão", "Tonidoido", "Narcolepso", "Left", "Herrax", "Prospero",
		"Kavartu", "Firebat", "Lifecoach", "Maverick", "Roger", "Surrender", "Amaz",
		"Stancifka", "Kolento", "Riverrun", "Akawonder", "Seulsiho", "Kaldi", 
		"Ignite", "Vortex", "WarningMoon",
		"Hyped", "Kitkatz", "Gaara", "Phonetap", "PurpleDrunk", "Savjz", "Roger",
		"Trump", "StrifeCro", "TidesofTime", "Dethelor", 
		"Impact", "Zalae", "Fuoliver", 
		"TheFish", "Sjow", "Aree", 
		"RobinWho", "Pavel", "Beltukov", "SleepyShaman",
		"Lothar", "Inderen", "Lemurian", 
		"Toowet", "Jab", "Azure", 
		"Forsen", "Ikarus", "Numberguy", "Cipher", 
		"Luigezz", "Lalasong", "Orange", "Noraneko", "Muzzy", 
		"Blue", "Reptile182", "Manbots", "Jecksen", "Taeng", 
		"Karlb", "Mecha17",
		"VamPaurora", "SuperPig", "IceFox", "DemonHunter",
		"NuttyBunny", "Candycane", "Gomms", "Pompi", "Cult", "Anothersy",
		"KingOfGun", "Sayura", "ReWinD", "KillScythe",
		"Lucario", "Amaterasu", "Blacklouis", "SweetFoot", 
		"Ihsanity", "Esosek", 
		"TCGM1Lgr4u", 
		"Trimmortal",
		"RyuCangaceiro", "Marcusok", "Bjorn", "FenTyrris",
		"Prince", "Shagohod", "This", 
		"Valfenda", 
		"Nirs", 
		"Bagual", 
		"Bioquimico", 
		"Carcaraio", 
		"Jujuba",
		"GromHell",	
		"RaboDePorco", "mutante", "bronco", "Vilma",
		"barney",
		"ikillyou", 
		"lakord", 
		"mandrake", 
		"shazam",
		"kamen rider", 
		"stratovarius",
		"malmsteen",
		"pokeman",
		"pokemon guy",
		"MagicMaster",
		"Troller",
		"Fuscao_GT",
		"BoiTata",
		"zureta",
		"mama_rage", "wesley_safadao", "paulo paulada",
		"sunshine",
		"rising", "arrow",
		"the flash", 
		"monster kill", "crit man", "i love crit", "Tom Cruzes",
		"mushroom", "hemppa", "boladao", "montanha", "Muralha",
		"Native Wonder",
		"Menino do Rio",
		"carioca",
		"shinobi", "ninja gaiden", "munra",
		"cassio", "claudio", "Cl4ud1o_PB", "maurinho_12", "tubarao",
		"hammerhead",
		"pilot", "dilmae", "lulinha", "AnTiPT", "[mikael]",
		"Bazuka King", "reinaldo", "Re1naldo", "shoot2kill", "thunderkid", "Joses",
		"carlinhos", "queimadas", "queimadense", "esperanca", "surubim", "mangueboy",
		"alpha_blond", "hitman", "mario", "marianne", "princesa", "bad princess",
		"RedComet", "marua", "crimson_fox", "DuMal", "fred", "fast_furious", "marrone",
		"dartKill", "MiSsNoT", "Peixeirada", "MURO", "Celao", "vaz1", "Vinex", "ReDSeA",
		"Volador", "Olhoseco", "F4ri4", "Darkmau_br", "shadowpaw", "Guigen", "TONIN",
		"raphahora", "killedface", "WiLL", "maxellej", "TSTBanger", "frenno", "Auron",
		"morsa", "Pedroza", "quickdraw", "wildcard6", "alex16", "QuikSilver_", "luck195",
		"M4rf4ndo", "aUsCkEs", "Sgt Buga", "NaKaNoOo", "Shiwoo", "SilenozKen", "007Killer",
		"XanddaoRS", "jiMMyeijiMMy", "VeioRanger", "anoreX", "smKl", "MisfitsGG", "lenoBR",
		"JEKJR", "Keiran", "SpancaKranio", "Gear0fWars", "GohanBR", "Kurumim", "cedinho",
		"FlavinhoTJ", "Robin_H00D", "LordEdward", "snooW_Br", "Saul_", "Roof", "FabaoBH350",
		"MrDown", "MestreJoel", "DiGiTaLLi", "PuFFyZoR", "SilverFang", "anrimajr", "MeRcEnAriO",
		"TaToo", "NightOwl77", "estanislau", "tomt22", "KaKashiPro", "SGT_Pintao", "rhaian",
		"Seromontis", "Nomed", "vasile", "XoXzInHo", "ViolenceRJ", "ImNigga", "jonathan",
		"_KM_", "cokaa", "StormBreaker", "motafoka", "_n0_", "BlacK_HawK", "LEANDROMANIA",
		"MarvinBR", "shadomdark", "CivicTurbo", "krieger", "diego08", "saocricri", "Lexander",
		"rhobi17", "dustdevil64", "M4R3NGH1", "Harviel", "Muramatsu", "Niiick", "PlayerEmers",
		"Farangor", "FullMetalBR", "KoZi", "GnRaul", "saposl", "Neon Viper", "ganimi",
		"ale008k1dj", "Liquidal", "kaparzzo", "joao paulo", "majortulio", "doceBTZ",
		"saulgoodman", "PixelRider", "Gumercindo", "CorvoSP", "Tixa", "Macabet", "evandro171",
		"Joneco", "FlyBoyz", "DecrazyboyD", "skrotinhoo", "Wagnermsx", "Yoorui", "Iron Knuckle",
		"Ghost Runner", "shura89", "krebs", "darcizo", "Rapetor", "Zeddd", "Skillet", "Polar",
		"TiagoZ", "JcMaba", "livemusic", "Senta_a_Pua", "BlacK_HawK", "lonewolf13",
		"The_Killer08", "Markinhosbo", "Elektra", "alessandro", "RafaelBRA", "mausher",
		"warluforce", "Cyrekiller", "BobCrazy", "Cristian_JP", "Rennan", "diabo666", "galvao",
		"stonefist", "XoXzInHo", "DavidSPBRA", "Macaus", "JHSS", "daredevil", "demolidor",
		"Demolidor_BR", "Demaix", "tretas", "tretudo", "patolino", "big bad boy",
		"The Unpredictable", "morcegao", "professor", "Flaming", "Crimsom com Faca",
		"tretas_mil", "motor_angel", "Popoff", "angle_fire", "Infected", "Alucinogeno",
		"Dan-E DAngerously", "XeraMato", "bode rei", "jr maluco", "ice_box", "MeOdeie",
		"HeartBreaker", "SrBonitao", "farofa", "kika", "endiabrado", "gozmit", "psicotico",
		"Easy Target", "izitarg", "rei do gado", "flash", "Brads", "Afro-head", "cheiroso",
		"dengue", "praga", "calabreza_man", "ArAnHa", "Matias", "SouZa com Z", "figueiredo",
		"blazer", "GomoExtra", "laranja_kill_u", "money_nois_have", "MeNaS CoiSas", "Shy_Girl",
		"brave", "bravo", "raminho", "renally", "Sweet1_2luv", "intergalatico", "ronaldo",
		"princ3sa", "kratos", "fizz", "master_yi", "liana", "fuzil", "tenis bazuca", "Soy Loco",
		"KoRdUnAsIcA_17", "The One", "kelly_cdt", "Sorriso Mortal", "Speedster", "Zeppelin",
		"baixin invocado", "jasper", "alvejador", "love boy", "20matar", "20_matar",
		"20_maltratar", "malcolm", "andre", "andreas", "pingo", "oaf_dawg", "luna",
		"bob_sponja", "Bob Esponja", "peitudo", "fantasma", "esse sou eu", "Sem nick", "Anoop",
		"Sagat", "pegasus", "scrotu", "BroDaO", "Vivo De Novo", "Rebord", "baunilha", "MC_Caos",
		"Kaos", "Caos", "Kaozz", "maria joana", "Mary Jane", "mary_jane", "o colorido",
		"chapolin", "chaves", "furioso", "Furious", "Infamous", "famoso", "DoUtRiNaDoR",
		"Santo", "Saint", "nikon", "trato feito", "Mais Rapido", "legiao urbana", "enghaw",
		"dark_net", "precious", "Who Da Best?", "Muwahahahaha", "Piscou Morreu", "Killa Priest",
		"The Archer", "peruano", "Hae Soo", "kaka", "frost_byte", "Neston com Farinha",
		"rapadura mortal", "Angu Lover", "pipocador", "dexter", "shadow kill", "s0mbr4",
		"Garfos Furam", "furador", "O Menos Devagar", "sabidin", "fuleira", "nego_drama",
		"Stein", "bastardo", "SoulHunter", "Byakuya", "Zaraki", "myth", "KazuoKiriyama",
		"Yoshimitsu", "CapNascimento", "pulissa", "NightCrawler", "m4gnum", "destroyer",
		"Haxaxin", "Crowley", "Alastair", "Assassin", "bope", "sujeira", "Papai noel", "Jurema",
		"abestado", "lezado", "bufete", "amarelo", "amostrado", "Havaiana de pau", "F0l0Te",
		"Ande Tonha", "aprumado", "arrochado", "apois", "babao", "baladera_king", "bArnAbe",
		"bexiguento", "O Bixin", "bimbudo", "VimdeBusao", "Oinbus", "BotaBanca", "pablo",
		"arrocha", "linda_lis", "bride", "A Noiva", "Viuva Nega", "patos_pb", "calango",
		"jacare", "edu_jj", "caz4d1n", "carr3g0", "Catota", "Chapeu de Couro", "Seu Frouxo",
		"coruja", "pantinzeiro", "desgramado", "EiMacho", "forrozeiro", "garapeiro",
		"Galeto Assado", "Invocado", "Ligeirinho", "mangote", "SouMaisEu", "Senha_Chora",
		"agora guenta", "magoado", "marinete", "luana", "BlueHornet", "DeusDoCeu",
		"armaria nam", "armaria", "matuto", "oxente", "Oxe Movei", "TiroCerto", "papoco",
		"sovador", "juazeiro", "Jua Man", "mossoro", "Moscow", "moscow_RN", "natal",
		"pipa_killer", "pereba", "piniqueiro", "p3r3bas", "presepe", "Os Trem", "Meiota",
		"meilitro", "munganga", "Das Brenha", "Zepa", "pistoleiro", "fast_pistol", "Rajada",
		"secura", "mato mil", "jeremias", "Mato Inte Delegado", "tr0nxo", "v3rm3",
		"quer0nud3z", "aldagrante", "apurado", "b0rr4cho", "buenacho", "gringo", "gauderio",
		"guapo", "Guaipeca", "De Vereda", "mal3v4", "mateador", "relancina", "trompasso",
		"guri", "guria", "MateOuMorra", "bagual", "LaMBaM", "spixado", "bololento", "cadique",
		"vemnimim", "mineirinho", "minerim", "jizdifora", "atleticano", "paranaense", "gaucho",
		"g4uch0", "gaudi", "O Gaucho", "belzon", "doidimaiz", "Dente de Leite", "tropeiro",
		"sonOfaMother", "Ruler", "default_kill", "UDieYoung", "LeKing", "Sheet"
}; 

	/// <summary>
	/// Parameterless constructor that does nothing. The object initializer in CreateRandomPlayer
	/// depends on it, so every property starts at its type's default until it is assigned.
	/// </summary>
	public Player() {
		return;
	}
	
	/// <summary>
	/// Builds one bot with a random identity. Each call draws from UnityEngine.Random
	/// independently, so two bots can end up with the same name; nothing here keeps names unique or
	/// remembers earlier picks.
	/// </summary>
	public static Player CreateRandomPlayer(){
      // The name uses the int overload of Random.Range, whose upper bound is exclusive, so the
      // index runs from 0 to Length - 1 and never goes out of range. The sex roll Random.Range(0,
      // 100) yields 0 to 99, and only 81 to 99 exceed 80, so about 19 in 100 bots are Male and 81
      // in 100 are Female. Class comes from Utilities.GetRandomEnum, and Title is fixed at
      // Apprentice1 for every new bot.
      Player player = new Player() {
         Name		= BotNames[Random.Range(0, Player.BotNames.Length)],
         Sex 		= (Random.Range(0, 100)>80) ? PlayerSexes.Male : PlayerSexes.Female,
		 Class 		= Utilities.GetRandomEnum<PlayerClasses>(),
         Title 		= PlayerTitles.Apprentice1,
      };

	  // XP, Email and NormalizedXP are not set by the initializer, so the returned bot has XP 0,
	  // NormalizedXP 0 and a null Email.
	  return player;
	}
	
   /// <summary>
   /// CreateRandomPlayer sets this once from BotNames. The setter is public, so callers can replace
   /// the name later, and nothing here checks the new value for null or empty.
   /// </summary>
   public string Name { get; set; }
   /// <summary>
   /// Chosen by the skewed roll in CreateRandomPlayer. A Player built with new Player() alone holds
   /// the PlayerSexes value whose underlying number is zero.
   /// </summary>
   public PlayerSexes Sex { get; set; }
   
   /// <summary>
   /// Random for bots. Without an assignment it stays at the PlayerClasses value whose underlying
   /// number is zero.
   /// </summary>
   public PlayerClasses Class { get; set; }
   /// <summary>
   /// Every bot starts at Apprentice1. Nothing in this class changes the title afterwards, so any
   /// progression is left to callers.
   /// </summary>
   public PlayerTitles Title { get; set; }
   /// <summary>
   /// Raw experience count that starts at 0 for every Player. Nothing in this class ties it to
   /// Title or NormalizedXP.
   /// </summary>
   public int XP { get; set; }
   /// <summary>
   /// Stays null for bots, because CreateRandomPlayer never assigns it.
   /// </summary>
   public string Email { get; set; }
   /// <summary>
   /// Stored apart from XP and never derived from it here. The two values change only when callers
   /// set them, so they can disagree unless whoever updates XP also sets this.
   /// </summary>
   public float NormalizedXP { get; set; }
}
