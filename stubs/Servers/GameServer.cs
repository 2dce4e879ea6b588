// Stand-in for the game's server (online.gamestudio.example): hands out online ids, keeps player
// names, rooms and Score rush / Time attack records, and answers in the forms the game parses,
// computed from what it holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class GameServer
    {
        public const string Host = "online.gamestudio.example";

        public class User
        {
            public int Id;
            public string Uid;
            public string Name = "";
            public int NameChanges;
            public bool NameFlagged;
            public float Medals;
        }

        public class Record
        {
            public User User;
            public int Key;        // difficulty (Score rush) or first level (Time attack)
            public int Value;      // score, or time in milliseconds
            public int[] Times;    // Time attack: the time of each level
            public DateTime Date;
        }

        public static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public static readonly List<Record> ScoreRush = new List<Record>();
        public static readonly List<Record> TimeAttack = new List<Record>();
        public static readonly Dictionary<int, KeyValuePair<string, List<int>>> Rooms = new Dictionary<int, KeyValuePair<string, List<int>>>
        {
            { 1, new KeyValuePair<string, List<int>>("Example Studio testers", new List<int>()) }
        };

        /// <summary>The advert ids of the banner clicks reported.</summary>
        public static readonly List<string> AdClicks = new List<string>();

        /// <summary>What hello sends beside the player's own data (adverts, own ads), by key.</summary>
        public static readonly Dictionary<string, string> HelloExtras = new Dictionary<string, string>();

        static readonly string[] reservedNames = { "admin", "moderator" };

        public static void Map(WebApplication app)
        {
            var api = app.MapGroup("/").RequireHost(Host);
            api.MapPost("/hello.php", (HttpRequest r) => Answer(r, Hello));
            api.MapPost("/setName.php", (HttpRequest r) => Answer(r, SetName));
            api.MapPost("/addUser.php", (HttpRequest r) => Answer(r, AddUser));
            api.MapPost("/getRooms.php", (HttpRequest r) => Answer(r, GetRooms));
            api.MapPost("/setScoreRush.php", (HttpRequest r) => Answer(r, (u, d) => SetRecord(u, d, ScoreRush, "SET_SCORE_RUSH", "difficulty", "score", true)));
            api.MapPost("/setTimeAttack.php", (HttpRequest r) => Answer(r, (u, d) => SetRecord(u, d, TimeAttack, "SET_TIME_ATTACK", "startLevel", "time", false)));
            api.MapPost("/getTable.php", (HttpRequest r) => Answer(r, GetTable));
            api.MapPost("/adClick.php", (HttpRequest r) => Answer(r, (u, d) => { AdClicks.Add(d.GetValueOrDefault("advertID")); return "OK"; }));
        }

        static async Task<string> Answer(HttpRequest request, Func<User, Dictionary<string, string>, string> handler)
        {
            var data = new Dictionary<string, string>();
            foreach (var line in (await new StreamReader(request.Body).ReadToEndAsync()).Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    data[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            lock (Users)
            {
                User user;
                Users.TryGetValue(data.GetValueOrDefault("uid", ""), out user);
                string answer = handler(user, data);
                Console.WriteLine("Game server: " + request.Path + " -> " + answer.Split('\n')[0]);
                return answer;
            }
        }

        static string Name(User user) { return user.Name != "" ? user.Name : "Player" + user.Id; }
        static string Sql(DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        static string Kml(string key, object value) { return "{" + key + "}" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n") + "\n"; }

        static string Hello(User user, Dictionary<string, string> data)
        {
            var answer = new StringBuilder();
            if (user == null)
            {
                user = new User { Id = 1000 + Users.Count, Uid = data.GetValueOrDefault("uid", "") };
                Users[user.Uid] = user;
                answer.Append(Kml("msg", "Welcome to TordeNo online! You are player " + user.Id + "."));
            }
            answer.Append(Kml("id", user.Id));
            answer.Append(Kml("ip", "127.0.0.1"));
            answer.Append(Kml("country", Country()));
            answer.Append(Kml("canRate", 1));
            answer.Append(Kml("logLevel", 0));
            answer.Append(Kml("time", Sql(DateTime.Now)));
            foreach (var extra in HelloExtras)
                answer.Append(Kml(extra.Key, extra.Value));
            return answer.ToString();
        }

        // players are placed in this machine's region
        static string Country()
        {
            string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            return region == "IV" ? "US" : region;
        }

        static string SetName(User user, Dictionary<string, string> data)
        {
            string name = data.GetValueOrDefault("name", "").Trim();
            if (user == null || name == "")
                return "ERROR SET_NAME 1";
            if (name.IndexOfAny(new[] { '\'', '"', ';', '\\' }) >= 0 || name.Contains("--"))
                return "ERROR SET_NAME 3";
            if (user.NameChanges >= 10)
                return "ERROR SET_NAME 2";
            string previousFlagged = user.NameFlagged ? "1" : "0";
            user.NameChanges++;
            user.NameFlagged = reservedNames.Contains(name.ToLowerInvariant());
            user.Name = user.NameFlagged ? "" : name;
            return "OK SET_NAME " + previousFlagged;
        }

        static string AddUser(User user, Dictionary<string, string> data)
        {
            KeyValuePair<string, List<int>> room;
            if (user == null || !Rooms.TryGetValue(int.Parse(data.GetValueOrDefault("room", "-1")), out room))
                return "ERROR_ROOM";
            if (room.Value.Contains(user.Id))
                return "ERROR_ALREADY";
            room.Value.Add(user.Id);
            return "OK ADD_USER " + room.Key;
        }

        static string GetRooms(User user, Dictionary<string, string> data)
        {
            var mine = Rooms.Where(r => user != null && r.Value.Value.Contains(user.Id)).Select(r => r.Key + "\t" + r.Value.Key);
            return string.Join("\n", new[] { "OK ROOMS" }.Concat(mine));
        }

        // the best record of each player, best first; Score rush: highest score, Time attack: lowest time
        static List<Record> Table(List<Record> records, int key, bool daily, bool highest)
        {
            var best = records.Where(r => r.Key == key && (!daily || r.Date.Date == DateTime.Today))
                .GroupBy(r => r.User)
                .Select(g => highest ? g.OrderByDescending(r => r.Value).First() : g.OrderBy(r => r.Value).First());
            return (highest ? best.OrderByDescending(r => r.Value) : best.OrderBy(r => r.Value)).ThenBy(r => r.Date).ToList();
        }

        static string SetRecord(User user, Dictionary<string, string> data, List<Record> records, string type, string keyName, string valueName, bool highest)
        {
            if (user == null)
                return "ERROR " + type;
            if (data.ContainsKey("name") && data["name"] != "")
                user.Name = data["name"];
            user.Medals = float.Parse(data.GetValueOrDefault("medals", "0"), CultureInfo.InvariantCulture);
            var record = new Record
            {
                User = user,
                Key = int.Parse(data[keyName]),
                Value = int.Parse(data[valueName]),
                Times = data.ContainsKey("levelTimes") ? data["levelTimes"].Split(',').Select(int.Parse).ToArray() : null,
                Date = DateTime.Now
            };
            records.Add(record);

            var all = Table(records, record.Key, false, highest);
            var today = Table(records, record.Key, true, highest);
            int pos = all.FindIndex(r => r.User == user), dailyPos = today.FindIndex(r => r.User == user);
            return string.Format("OK {0} {1} {2} {3} {4}", type, all[pos].Value, pos + 1, today[dailyPos].Value, dailyPos + 1);
        }

        static string GetTable(User user, Dictionary<string, string> data)
        {
            bool scoreRush = data.ContainsKey("difficulty");
            int key = int.Parse(scoreRush ? data["difficulty"] : data["startLevel"]);
            int position = int.Parse(data.GetValueOrDefault("position", "-1"));
            int count = int.Parse(data.GetValueOrDefault("count", "10"));
            var table = Table(scoreRush ? ScoreRush : TimeAttack, key, data.GetValueOrDefault("daily") == "1", scoreRush);

            int myPos = table.FindIndex(r => r.User == user);
            int start = position >= 0 ? position : Math.Max(myPos, 0) / count * count;
            var lines = new List<string> { myPos.ToString() };
            for (int i = start; i < Math.Min(start + count, table.Count); i++)
            {
                var r = table[i];
                string medals = r.User.Medals.ToString(CultureInfo.InvariantCulture);
                lines.Add(scoreRush ? string.Join("\t", i, r.Value, medals, Name(r.User))
                                    : string.Join("\t", i, r.Value, string.Join("\t", r.Times), medals, Name(r.User)));
            }
            if (start + count >= table.Count)
                lines.Add(table.Count + "\t-1");
            return string.Join("\n", lines);
        }
    }
}
