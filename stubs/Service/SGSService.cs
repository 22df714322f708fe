// Stand-in for the game's web service (the SGSService class in Globals.torteno_service): it keeps what it is sent
// (uploaded level sets, ratings, scores) for as long as the game runs and answers from that,
// through the async methods and Completed events the game calls. The events are raised on the
// game's thread on its next frame, as the callers expect a reply to come later. When the setting
// SGS_CONNECTION_TEST_URL names a loopback address, it also answers that address, which the game
// fetches to see whether it is online.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace ShurikenNinjaDroid.SGSService
{
    /// <summary>A reply; one of a failed call carries its Error, and reading its Result throws it.</summary>
    public class StringResultEventArgs : AsyncCompletedEventArgs
    {
        private readonly string result;

        public StringResultEventArgs(string result, Exception error) : base(error, false, null) { this.result = result; }

        public string Result { get { RaiseExceptionIfNecessary(); return result; } }
    }

    public class GetNinjaLevelListCompletedEventArgs : StringResultEventArgs
    {
        public GetNinjaLevelListCompletedEventArgs(string result, Exception error = null) : base(result, error) { }
    }

    public class GetLevelDataCompletedEventArgs : StringResultEventArgs
    {
        public GetLevelDataCompletedEventArgs(string result, Exception error = null) : base(result, error) { }
    }

    public class SyncHighScoreInfoCompletedEventArgs : StringResultEventArgs
    {
        public SyncHighScoreInfoCompletedEventArgs(string result, Exception error = null) : base(result, error) { }
    }

    public delegate void GetNinjaLevelListCompletedEventHandler(object sender, GetNinjaLevelListCompletedEventArgs e);
    public delegate void GetLevelDataCompletedEventHandler(object sender, GetLevelDataCompletedEventArgs e);
    public delegate void SyncHighScoreInfoCompletedEventHandler(object sender, SyncHighScoreInfoCompletedEventArgs e);

    public partial class SGSService
    {
        private class LevelSet
        {
            public long Id;
            public string Owner, Type, Name, Xml, Device, Date;
            public long Updated;
            public int Downloads;
            public List<int> Ratings = new List<int>();
        }

        private class Player
        {
            public string Id, Name, Device;
            public long Overall, Gold, Silver, Bronze, Completed;
        }

        /// <summary>Raises the queued Completed events from the game's update.</summary>
        private class Pump : GameComponent
        {
            private readonly ConcurrentQueue<Action> queue;

            public Pump(Game game, ConcurrentQueue<Action> queue) : base(game) { this.queue = queue; }

            public override void Update(GameTime gameTime)
            {
                while (queue.TryDequeue(out Action raise))
                    raise();
            }
        }

        private readonly ConcurrentQueue<Action> completions = new ConcurrentQueue<Action>();
        private readonly List<LevelSet> sets = new List<LevelSet>();
        private readonly List<Player> players = new List<Player>();
        private long updates;

        public event GetNinjaLevelListCompletedEventHandler GetNinjaLevelListCompleted;
        public event GetLevelDataCompletedEventHandler GetLevelDataCompleted;
        public event SyncHighScoreInfoCompletedEventHandler SyncHighScoreInfoCompleted;

        public SGSService()
        {
            Game game = AndroidGameExtensions.RunningGame;
            game?.Components.Add(new Pump(game, completions));

            string url = Environment.GetEnvironmentVariable("SGS_CONNECTION_TEST_URL");
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsLoopback)
                return;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
            try { listener.Start(); }
            catch (HttpListenerException) { return; } // another game on this machine answers it
            new Thread(() =>
            {
                while (true)
                    listener.GetContext().Response.Close();
            }) { IsBackground = true }.Start();
        }

        public void UploadLevelsWithTypeAsync(string id, string type, string setName, string levelsXml, string key, string platform)
        {
            lock (sets)
            {
                // A device's set of one game type is updated by its next upload.
                LevelSet set = sets.FirstOrDefault(s => s.Owner == id && s.Type == type);
                if (set == null)
                    sets.Add(set = new LevelSet { Id = sets.Count + 1, Owner = id, Type = type });
                set.Name = setName;
                set.Xml = levelsXml;
                set.Device = platform;
                set.Date = DateTime.Now.ToString("yyyy-MM-dd");
                set.Updated = ++updates;
            }
        }

        public void GetNinjaLevelListAsync(string game, string sort, int start, int count, string key)
        {
            string result;
            lock (sets)
            {
                IEnumerable<LevelSet> found = sets.Where(s => s.Type == game).OrderByDescending(s => s.Updated);
                if (sort == "TOP7")
                    found = found.OrderByDescending(Rating);
                else if (sort == "MOST7")
                    found = found.OrderByDescending(s => s.Downloads);
                result = string.Join("|R|", found.Skip(start - 1).Take(count).Select(s => string.Join("~F~",
                    s.Id, s.Name, LevelCount(s.Xml), Rating(s), s.Date, s.Type, s.Device)));
            }
            completions.Enqueue(() => GetNinjaLevelListCompleted?.Invoke(this, new GetNinjaLevelListCompletedEventArgs(result)));
        }

        public void GetLevelDataAsync(long id, string key)
        {
            string result = "";
            lock (sets)
            {
                LevelSet set = sets.FirstOrDefault(s => s.Id == id);
                if (set != null)
                {
                    set.Downloads++;
                    result = set.Name + "~F~~F~" + set.Xml.Replace("\"", "~2Q~").Replace("'", "~1Q~");
                }
            }
            completions.Enqueue(() => GetLevelDataCompleted?.Invoke(this, new GetLevelDataCompletedEventArgs(result)));
        }

        public void RateLevelAsync(long id, int rating, string key)
        {
            lock (sets)
                sets.FirstOrDefault(s => s.Id == id)?.Ratings.Add(rating);
        }

        public void SyncHighScoreInfoAsync(string id, string name, long overall, long gold, long silver, long bronze, long completed,
            long classic, long master, long shinto, long speedBonus, string device, string key)
        {
            string result;
            lock (players)
            {
                // Kept as the game compares it: letters and digits of the device's id.
                id = new string(id.Where(char.IsLetterOrDigit).ToArray());
                Player me = players.FirstOrDefault(p => p.Id == id);
                if (me == null)
                    players.Add(me = new Player { Id = id });
                // The reply's separators, '|' and '~', are kept out of the name written back.
                me.Name = name.Replace("|", "").Replace("~", ""); me.Device = device;
                me.Overall = overall; me.Gold = gold; me.Silver = silver; me.Bronze = bronze; me.Completed = completed;

                List<Player> ranked = players.OrderByDescending(p => p.Overall).ToList();
                Func<Player, string> record = p => string.Join("|", ranked.IndexOf(p) + 1, p.Name, p.Overall, p.Gold, p.Silver, p.Bronze, p.Completed, p.Device, p.Id);
                int mine = ranked.IndexOf(me);
                IEnumerable<Player> neighbours = ranked.Skip(Math.Max(0, mine - 2)).Take(mine - Math.Max(0, mine - 2) + 3);
                result = "0~R~" + string.Join("~F~", neighbours.Select(record)) + "~R~" + string.Join("~F~", ranked.Take(10).Select(record));
            }
            completions.Enqueue(() => SyncHighScoreInfoCompleted?.Invoke(this, new SyncHighScoreInfoCompletedEventArgs(result)));
        }

        private static int Rating(LevelSet set) => set.Ratings.Count == 0 ? 0 : (int)Math.Round(set.Ratings.Average());

        private static int LevelCount(string xml) => XDocument.Parse(xml).Root.Element("Collection")?.Elements().Count() ?? 0;
    }
}
