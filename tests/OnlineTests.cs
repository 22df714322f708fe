/*
 * Tests the online features by driving the menus through GameHost and calling
 * Globals.torteno_service directly to put data on the server. These are score rankings and the
 * upload, listing, download, rating and deletion of shared level sets. The game's connection test
 * goes to the URL in the SGS_CONNECTION_TEST_URL environment variable. A module initializer points
 * it at loopback before any test runs, and one test clears it to check the offline messages.
 * Replies arrive asynchronously, so Until steps frames with short sleeps until a screen or the
 * download list's idle flag shows the reply has been handled. Typed names come through
 * Console.SetIn. Failures are delivered by invoking screens' private completion handlers by
 * reflection.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using FenroNia;
using xnaTemplate;
using Xunit;

namespace Tests
{
    /// <summary>Online jobs against the web service stand-in, which answers the connection test on loopback.</summary>
    public class OnlineTests
    {
        /// <summary>
        /// Name of the environment variable that holds the URL the connection test fetches.
        /// </summary>
        const string Setting = "SGS_CONNECTION_TEST_URL";

        /// <summary>
        /// A ModuleInitializer runs once when the test assembly loads, so the variable is set
        /// before any test starts.
        /// </summary>
        [ModuleInitializer]
        internal static void PointTheConnectionTestHere()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped right
            // away, and only the port number is kept, in a URL ending in /ip.html.
            var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            port.Start();
            Environment.SetEnvironmentVariable(Setting, "http://127.0.0.1:" + ((System.Net.IPEndPoint)port.LocalEndpoint).Port + "/ip.html");
            port.Stop();
        }

        /// <summary>A field of the download list, read on the game's thread.</summary>
        static T Dl<T>(string name) => GameHost.Run(() => GameHost.Field<T>(Globals.frmUserLevelDownload, name));

        /// <summary>
        /// True once the download list has no service call in progress; Until evaluates it on the
        /// game's thread.
        /// </summary>
        static bool Idle() => !GameHost.Field<bool>(Globals.frmUserLevelDownload, "ServiceCallInProgress");

        /// <summary>Steps the game until done (read on the game's thread) holds.</summary>
        static void Until(Func<bool> done)
        {
            // At most 300 checks, with one frame and a 5 ms sleep between them so the asynchronous
            // reply can arrive. The assert then fails if done never held.
            for (int i = 0; i < 300 && !GameHost.Run(done); i++)
            {
                GameHost.Frames();
                Thread.Sleep(5);
            }
            Assert.True(GameHost.Run(done));
        }

        static void Home()
        {
            // Presses Back up to eight times until the main menu shows with no message box; it
            // asserts nothing.
            for (int i = 0; i < 8 && !GameHost.Run(() => Globals.frmMain.Visible && !MessageBox.IsMessageBoxActive); i++)
                GameHost.Back();
        }

        /// <summary>
        /// Each use opens the application's user store again.
        /// </summary>
        static IsolatedStorageFile Store => IsolatedStorageFile.GetUserStoreForApplication();

        static bool Exists(string file) => GameHost.Run(() => Store.FileExists(file));

        /// <summary>
        /// Deserializes a stored set file, read as UTF-16 text, into CustomLevels.
        /// </summary>
        static CustomLevels LoadSet(string file) => GameHost.Run(() =>
        {
            using var s = new StreamReader(Store.OpenFile(file, FileMode.Open), System.Text.Encoding.Unicode);
            return (CustomLevels)new XmlSerializer(typeof(CustomLevels)).Deserialize(s);
        });

        /// <summary>Puts sets of other players on the server.</summary>
        static void Seed(string type, params string[] names) => GameHost.Run(() =>
        {
            // Each seeded set holds a single difficulty-1 level with a ninja position and one
            // normal star.
            var set = new CustomLevels { Collection = { new Level { Version = "1.0", NinjaX = 100, NinjaY = 300, Difficulty = 1, Stars = { "normal" } } } };
            var xml = new StringWriter();
            new XmlSerializer(typeof(CustomLevels)).Serialize(xml, set);
            // Every name is uploaded as a separate set, with other plus the name as its first
            // argument and IOS as its platform.
            foreach (string name in names)
                Globals.torteno_service.UploadLevelsWithTypeAsync("other " + name, type, name, xml.ToString(), "", "IOS");
        });

        /// <summary>
        /// Sets the centred page to 0 directly instead of swiping, then steps two frames.
        /// </summary>
        static void ShowPhysicsPage() { GameHost.Run(() => Globals.frmMain.centeredPage = 0); GameHost.Frames(2); }

        /// <summary>Main menu → Shinto User → "+" (after the sets kept here) → Recent.</summary>
        static void OpenRecentList(int kept = 0)
        {
            ShowPhysicsPage();
            GameHost.Tap(597, 272);
            // (597, 272) opens the user levels. The "+" row sits below the kept sets at 70 pixels
            // a row, so with one kept set it is at y 160.
            GameHost.Tap(40, 90 + 70 * kept);
            Recent();
        }

        static void Recent()
        {
            // (665, 45) is Recent; waiting for Idle makes sure the reply has filled the rows
            // before they are read.
            GameHost.Tap(665, 45);
            Until(Idle);
        }

        /// <summary>
        /// Texts of the visible name rows, newest first.
        /// </summary>
        static List<string> RowNames() => Dl<List<Label>>("lstNames").Where(l => l.Visible).Select(l => l.Text).ToList();

        /// <summary>Taps the newest set, then Yes; returns its id.</summary>
        static string DownloadNewest()
        {
            // The first row's button holds the set id as its Value. (40, 120) taps that row and
            // (175, 425) answers Yes on the confirm screen, which returns to the user levels.
            string id = (string)Dl<List<Button>>("lstButtons")[0].Value;
            GameHost.Tap(40, 120);
            GameHost.Tap(175, 425);
            Until(() => Globals.frmUserLevels.Visible);
            return id;
        }

        /// <summary>Each ticker entry's first two labels (rank and name, or a heading).</summary>
        static List<string> TickerItems(Ticker ticker) => GameHost.Run(() => GameHost.Field<List<TickerItem>>(ticker, "items")
            .Select(t => string.Join(" ", t.Controls.OfType<Label>().Take(2).Select(l => l.Text))).ToList());

        [Fact]
        public void RankingsAskTheNameOnceAndShowNeighboursAndTopTen()
        {
            // With scorname.dat deleted, the game asks for a name. Twelve rivals scoring 1000000
            // to 1000011 are synced first, and the player ranks 13th behind them.
            GameHost.Delete("scorname.dat");
            GameHost.Run(() =>
            {
                for (int i = 0; i < 12; i++)
                    Globals.torteno_service.SyncHighScoreInfoAsync("rival" + i, "Rival" + i, 1000000 + i, 1, 1, 1, 3, 0, 0, 0, 0, "IOS", "");
            });
            try
            {
                // The name is read from the console; surrounding spaces and the '#' are dropped,
                // so Ninja 1! is saved.
                Console.SetIn(new StringReader("  Ninja #1!  \n"));
                GameHost.Tap(400, 422);
                var ticker = GameHost.Run(() => GameHost.Field<Ticker>(Globals.frmBeltList, "ticScores"));
                Until(() => ticker.Visible);
                Assert.Equal("Ninja 1!", GameHost.Run(() => new Serializers().LoadFile("scorname.dat", typeof(string))));

                var items = TickerItems(ticker);
                // The ticker starts with the neighbours heading and its entries, then the top-ten
                // heading and ten entries from Rival11 down to Rival2.
                int top = items.IndexOf("TOP TEN OVERALL...");
                Assert.Equal("MY CLOSEST COMPETITORS...", items[0]);
                Assert.Contains("13. Ninja 1!", items.Take(top));
                Assert.Equal(new[] { "1. Rival11", "10. Rival2" }, new[] { items[top + 1], items[^1] });
                Assert.Equal(11, items.Count - top);

                // After this tap, the completed label must match what GetModeStats reports for
                // CLASSIC, in the form 3 OF 10 LEVELS COMPLETED.
                GameHost.Tap(400, 415);
                Assert.True(GameHost.Run(() =>
                {
                    BeltList.GetModeStats("CLASSIC", out int completed, out int total, out _, out _, out _);
                    return GameHost.Field<Label>(Globals.frmBeltList, "lblCompleted").Text == completed + " OF " + total + " LEVELS COMPLETED";
                }));

                // Asked once: the next visit syncs under the saved name.
                GameHost.Back();
                // A second name is offered; finding it still unread afterwards shows the saved
                // name was used without asking.
                var unread = new StringReader("Other\n");
                Console.SetIn(unread);
                GameHost.Tap(400, 422);
                Until(() => ticker.Visible);
                Assert.Equal("Other", unread.ReadLine());
            }
            finally
            {
                // An empty reader leaves nothing for later prompts to consume.
                Console.SetIn(new StringReader(""));
                Home();
            }
        }

        /// <summary>A name typed with the reply's separators in it loses them before it is sent, and syncs on every visit.</summary>
        [Fact]
        public void ANameWithTheReplysSeparatorsSyncs()
        {
            GameHost.Delete("scorname.dat");
            try
            {
                // Both separators are typed inside the name, and Kirix is what gets saved and
                // ranked.
                Console.SetIn(new StringReader("Ki|ri~x\n"));
                GameHost.Tap(400, 422);
                var ticker = GameHost.Run(() => GameHost.Field<Ticker>(Globals.frmBeltList, "ticScores"));
                Until(() => ticker.Visible);
                Assert.Equal("Kirix", GameHost.Run(() => new Serializers().LoadFile("scorname.dat", typeof(string))));
                Assert.Contains(TickerItems(ticker), item => item.EndsWith(". Kirix"));

                // A second visit under the saved name still reaches the rankings.
                GameHost.Back();
                GameHost.Tap(400, 422);
                Until(() => ticker.Visible);
                Assert.True(GameHost.Run(() => Globals.frmBeltList.Visible));
            }
            finally
            {
                Console.SetIn(new StringReader(""));
                Home();
            }
        }

        [Fact]
        public void AnUploadedSetIsListedAndDownloaded()
        {
            GameHost.Delete("*.plv", "*.usc");
            // A name that varies with TickCount keeps this upload apart from those of earlier
            // runs.
            string name = "Upload " + Environment.TickCount % 10000;
            string kept = null;
            int levels = 0;
            try
            {
                ShowPhysicsPage();
                GameHost.Tap(202, 272);
                // Renames the design set for the upload, keeping its old name and its level count
                // to compare with the listing.
                levels = GameHost.Run(() => { kept = Globals.frmDesignLevels.Levels.Name; Globals.frmDesignLevels.Levels.Name = name; return Globals.frmDesignLevels.Levels.Collection.Count; });
                // (665, 45) on the design screen starts the upload, and (680, 420) is Yes on the
                // box that follows.
                GameHost.Tap(665, 45);
                GameHost.Frames(2);
                GameHost.Tap(680, 420);
                Home();

                OpenRecentList();
                Assert.Equal(name, RowNames()[0]);
                // The level count is shown as n LVLs.
                Assert.Equal(levels + " LVLs", Dl<List<Label>>("lstLevels")[0].Text);

                GameHost.Tap(40, 120);
                // (625, 425) on the confirm screen goes back to the list without downloading.
                GameHost.Tap(625, 425);
                Assert.True(GameHost.Run(() => Globals.frmUserLevelDownload.Visible && !Globals.frmUserLevelConfirm.Visible));
                Recent();

                string id = DownloadNewest();
                var set = LoadSet(id + ".plv");
                Assert.Equal((name, levels), (set.Name, set.Collection.Count));
            }
            finally
            {
                Home();
                GameHost.Run(() => { if (kept != null) Globals._CustomLevels.Name = kept; });
                GameHost.Delete("*.plv");
            }
        }

        [Fact]
        public void ADownloadedSetPlaysIsRatedOnceAndIsDeleted()
        {
            GameHost.Delete("*.plv", "*.usc");
            string name = "Rated " + Environment.TickCount % 10000;
            // A set from another player with a unique name, so it tops the Recent list.
            Seed("Shuriken Physics", name);
            try
            {
                OpenRecentList();
                string id = DownloadNewest();
                // (40, 90) opens the first kept set, which shows as not editable.
                GameHost.Tap(40, 90);
                Assert.True(GameHost.Run(() => Globals.frmDesignLevels.Visible && !Globals.frmDesignLevels.Editable));

                // (57, 138) plays its first level; Quit on the end screen returns to the set.
                GameHost.Tap(57, 138);
                Until(() => Globals.frmEnd.Visible);
                GameHost.Tap(390, 165);
                Until(() => Globals.frmDesignLevels.Visible);
                // Playing the set writes its .usc file.
                Assert.True(Exists(id + ".usc"));

                // The first rating goes through with Yes at (680, 420). A further rating tap
                // raises no message box, and the set keeps MyRating 3.
                GameHost.Tap(396, 446);
                GameHost.Frames(2);
                GameHost.Tap(680, 420);
                GameHost.Tap(436, 446);
                Assert.False(GameHost.Run(() => MessageBox.IsMessageBoxActive));
                Assert.Equal(3, LoadSet(id + ".plv").MyRating);
                Home();
                // OpenRecentList(1) places the "+" row below the one kept set; the list shows the
                // rating as the 3-star image.
                OpenRecentList(1);
                Assert.Equal("images/download/3star", Dl<List<Label>>("lstRatings")[0].BackgroundImage.Name);
                Home();

                ShowPhysicsPage();
                GameHost.Tap(597, 272);
                GameHost.Tap(40, 90);
                // (665, 430) followed by Yes deletes the set and both of its files.
                GameHost.Tap(665, 430);
                GameHost.Frames(2);
                GameHost.Tap(680, 420);
                Assert.True(GameHost.Run(() => Globals.frmUserLevels.Visible));
                Assert.False(Exists(id + ".plv") || Exists(id + ".usc"));
            }
            finally
            {
                Home();
            }
        }

        /// <summary>The reply of a call that failed on the way (a dropped connection), to a screen's handler.</summary>
        static void Failed(Func<object> screen, string handler, System.ComponentModel.AsyncCompletedEventArgs reply) => GameHost.Run(() =>
        {
            // Calls the screen's private completion handler with the service as sender and a reply
            // carrying an error, as if the call had failed on the way.
            object form = screen();
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { Globals.torteno_service, reply });
        });

        /// <summary>
        /// Sets the screen's private ServiceCallInProgress flag before the failed reply is
        /// delivered.
        /// </summary>
        static void InProgress(object screen) => screen.GetType().GetField("ServiceCallInProgress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, true);

        [Fact]
        public void AFailedReplyIsReportedAndEachScreenAnswersAgain()
        {
            GameHost.Delete("*.plv");
            // A saved name skips the name prompt.
            GameHost.Run(() => new Serializers().SaveFile("Dropped", "scorname.dat"));
            Seed("Shuriken Physics", "After a drop");
            // The same WebException is the error in each of the three failed replies.
            var dropped = new System.Net.WebException("The connection was dropped.");
            try
            {
                GameHost.Tap(400, 422);
                Failed(() => Globals.frmBeltList, "torteno_service_SyncHighScoreInfoCompleted", new ShurikenNinjaDroid.SGSService.SyncHighScoreInfoCompletedEventArgs(null, dropped));
                Assert.Equal("CANNOT CONNECT TO SERVERS. TRY AGAIN LATER.", GameHost.Run(() => GameHost.Field<Label>(Globals.frmBeltList, "lblHeaderMessage").Text));
                Home();

                OpenRecentList();
                GameHost.Run(() => InProgress(Globals.frmUserLevelDownload));
                Failed(() => Globals.frmUserLevelDownload, "torteno_service_GetNinjaLevelListCompleted", new ShurikenNinjaDroid.SGSService.GetNinjaLevelListCompletedEventArgs(null, dropped));
                Assert.StartsWith("Sorry, we failed to retrieve", Dl<Label>("lblMessage").Text);
                // After the failure Recent works again and lists the seeded set.
                Recent();
                Assert.Equal("After a drop", RowNames()[0]);

                GameHost.Tap(40, 120);
                GameHost.Run(() => InProgress(Globals.frmUserLevelConfirm));
                Failed(() => Globals.frmUserLevelConfirm, "torteno_service_GetLevelDataCompleted", new ShurikenNinjaDroid.SGSService.GetLevelDataCompletedEventArgs(null, dropped));
                Assert.StartsWith("Sorry, we failed to download", GameHost.Run(() => GameHost.Field<Label>(Globals.frmUserLevelConfirm, "lblMessage").Text));
                // Yes still downloads after the failed attempt and leads back to the user levels.
                GameHost.Tap(175, 425);
                Until(() => Globals.frmUserLevels.Visible);
            }
            finally
            {
                Home();
                GameHost.Delete("*.plv");
            }
        }

        /// <summary>Sets from the Windows 8 app carry fractional points; they are read the same whatever the device's decimal separator.</summary>
        [Fact]
        public void AWin8SetsPointsAreWholeNumbersOnADeviceWithADecimalComma()
        {
            GameHost.Delete("*.plv");
            GameHost.Run(() =>
            {
                // The target is uploaded as 500.75 by 100.25, by editing the serialized XML, with
                // platform WIN8.
                var set = new CustomLevels { Collection = { new Level { Version = "1.0", NinjaX = 100, NinjaY = 300, Difficulty = 1, Stars = { "normal" }, Targets = { new Microsoft.Xna.Framework.Point(500, 100) } } } };
                var xml = new StringWriter();
                new XmlSerializer(typeof(CustomLevels)).Serialize(xml, set);
                Globals.torteno_service.UploadLevelsWithTypeAsync("other tablet", "Shuriken Physics", "Tablet",
                    xml.ToString().Replace("<X>500</X>", "<X>500.75</X>").Replace("<Y>100</Y>", "<Y>100.25</Y>"), "", "WIN8");
            });
            var culture = GameHost.Run(() => System.Globalization.CultureInfo.CurrentCulture);
            try
            {
                OpenRecentList();
                // A German culture formats decimals with a comma; the downloaded set must still
                // load its target as (500, 100).
                GameHost.Run(() => System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"));
                string id = DownloadNewest();
                Assert.Equal(new Microsoft.Xna.Framework.Point(500, 100), LoadSet(id + ".plv").Collection[0].Targets[0]);
            }
            finally
            {
                // The original culture is put back even if the download failed.
                GameHost.Run(() => System.Globalization.CultureInfo.CurrentCulture = culture);
                Home();
                GameHost.Delete("*.plv");
            }
        }

        [Fact]
        public void RecentPagesEightSetsAtATime()
        {
            GameHost.Delete("*.plv");
            // Nine sets named Page 1 to Page 9; the newest is listed first.
            Seed("Shuriken Physics", Enumerable.Range(1, 9).Select(i => "Page " + i).ToArray());
            try
            {
                OpenRecentList();
                // The first page holds eight rows: i from 2 to 9 gives 11 - i, so Page 9 down to
                // Page 2.
                Assert.Equal(Enumerable.Range(2, 8).Select(i => "Page " + (11 - i)), RowNames());
                // On the first page only Next shows.
                Assert.True(Dl<Button>("cmdNext10").Visible && !Dl<Button>("cmdPrev10").Visible);

                // Next at (750, 440) brings up the second page, which starts with Page 1.
                GameHost.Tap(750, 440);
                Until(Idle);
                Assert.Equal("Page 1", RowNames()[0]);
                Assert.True(Dl<Button>("cmdPrev10").Visible);

                // Prev at (650, 440) returns to the first page.
                GameHost.Tap(650, 440);
                Until(Idle);
                Assert.Equal("Page 9", RowNames()[0]);
            }
            finally
            {
                Home();
            }
        }

        /// <summary>
        /// Fields are separated by ~F~ and rows by |R|; only the first row is checked. A blank name
        /// becomes Unnamed plus the id. A rating of 4.5 leaves no star image, while 5 and 1 pick
        /// the matching image.
        /// </summary>
        [Theory]
        [InlineData("42~F~  ~F~3~F~4.5~F~2020-01-01", "Unnamed 42", "3 LVLs", null)]
        [InlineData("7~F~Forest~F~9~F~5~F~2020-01-01~F~Shuriken Physics~F~ANDROID", "Forest", "9 LVLs", "images/download/5star")]
        [InlineData("1~F~A~F~1~F~1~F~d|R|2~F~B~F~1~F~1~F~d", "A", "1 LVLs", "images/download/1star")]
        public void AListReplyFillsTheRows(string reply, string name, string levels, string stars)
        {
            GameHost.Delete("*.plv");
            try
            {
                OpenRecentList();
                // The reply goes straight to the private HandleLevelListResults, with no service
                // call.
                GameHost.Run(() => Globals.frmUserLevelDownload.GetType().GetMethod("HandleLevelListResults", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Globals.frmUserLevelDownload, new object[] { reply }));
                Assert.Equal(name, RowNames()[0]);
                Assert.Equal(levels, Dl<List<Label>>("lstLevels")[0].Text);
                Assert.Equal(stars, Dl<List<Label>>("lstRatings")[0].BackgroundImage?.Name);
            }
            finally
            {
                Home();
            }
        }

        [Fact]
        public void WithoutTheSettingEachOnlineJobSaysThereIsNoConnection()
        {
            // The setting is kept here, cleared for the test and restored in finally.
            string url = Environment.GetEnvironmentVariable(Setting);
            Environment.SetEnvironmentVariable(Setting, null);
            GameHost.Delete("*.plv");
            GameHost.Run(() => new Serializers().SaveFile("Offline", "scorname.dat"));
            try
            {
                GameHost.Tap(400, 422);
                Assert.Equal("CANNOT CONNECT TO SERVERS. TRY AGAIN LATER.", GameHost.Run(() => GameHost.Field<Label>(Globals.frmBeltList, "lblHeaderMessage").Text));
                Home();

                ShowPhysicsPage();
                GameHost.Tap(597, 272);
                GameHost.Tap(40, 90);
                // (135, 45) asks for a list, which fails without the setting.
                GameHost.Tap(135, 45);
                Assert.StartsWith("Sorry, we failed to retrieve", Dl<Label>("lblMessage").Text);

                // Opens the confirm screen for level id 1 directly, then taps Yes at (175, 425).
                GameHost.Run(() => { Globals.frmUserLevelDownload.Close(); Globals.frmUserLevelConfirm.LevelID = "1"; Globals.frmUserLevelConfirm.Show(); });
                GameHost.Tap(175, 425);
                Assert.StartsWith("Sorry, we failed to download", GameHost.Run(() => GameHost.Field<Label>(Globals.frmUserLevelConfirm, "lblMessage").Text));
            }
            finally
            {
                Environment.SetEnvironmentVariable(Setting, url);
                Home();
            }
        }
    }
}
