/*
 * Holds the game's shared state as statics (screens, per-level progress trackers, config, belts,
 * sounds, serializers) and runs startup, back navigation and per-call screen updates over it.
 * HandleLoading is meant to be called over and over: each call does one loading step, the first
 * whose result is still missing, so the work is spread across calls until GameLoadingComplete is
 * set, after which it handles song switching. HandleScreens updates whichever screens are visible
 * and decides whether the UI manager blocks input, while HandleBackButton maps one back press to
 * the topmost visible screen. The scoring helpers read the trackers' per-level throw counts, so
 * they only work once loading has filled the trackers. ResetStatics puts the state back to its
 * start so loading can run again from the first step.
 */
using System;

using System.Xml.Serialization;
using System.Net;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace xnaTemplate
{
    /// <summary>
    /// This is a place to set variables that
    /// are not  class specific.
    /// </summary>
    public class Globals
    {
        /// <summary>
        /// Small record that GetGuid writes to and reads from appguid.dat through Serializers; guid
        /// holds the text of a Guid, so one device keeps the same id across runs.
        /// </summary>
        public class DeviceIdentifier
        {
            public string guid = "";
        }

        public static ShurikenNinjaDroid.SGSService.SGSService torteno_service = new ShurikenNinjaDroid.SGSService.SGSService();
        public static string LevelUploadDebugString = "";
        /// <summary>
        /// Assigned outside this class; HandleScreens calls PositionAd on it whenever the game
        /// screen is visible, so it must be set before gameplay is shown.
        /// </summary>
        public static AdController adController = null;

        /// <summary>
        /// Saved to menu_idx.dat by HandleBackButton when a back press leaves the app.
        /// </summary>
        public static int cur_menu_idx = 0;
        /// <summary>
        /// While true and music is enabled in the config, each HandleLoading call after loading
        /// checks that the right song is playing for the visible screen.
        /// </summary>
        public static bool SwitchSong = false;
        /// <summary>
        /// Built by HandleLoading; null before that step, which is why HandleBackButton reaches it
        /// with the null-conditional operator.
        /// </summary>
        static Serializers m_serializers = null;
        /// <summary>
        /// Built early in HandleLoading; later steps load level files through it, and its Loaded
        /// and FreeLoaded flags decide whether those steps repeat.
        /// </summary>
        public static GameLevels m_gamelevels = null;
        /// <summary>
        /// HandleScreens checks for MASTER to choose the ad position while the game screen is
        /// shown.
        /// </summary>
        public static VersionOfGame SelectedMode = VersionOfGame.CLASSIC;
        public static CustomLevels _CustomLevels = new CustomLevels();   //individual levels that are read in from ressources
        public static CustomScores _CustomScores = new CustomScores();   //high scores if submitted
        public static bool HandleMusic = true;

        public static string Version = "2.3";
        public static string DesignerVersion = "1.0";

        /// <summary>
        /// Loaded or created by HandleLoading, then given at least one high score per level in each
        /// mode before anything reads it.
        /// </summary>
        public static Config g_config = null;

        /// <summary>
        /// One tracker per mode; Throws holds one entry per level, where -1 means not completed and
        /// 1 to 3 earn the medal points in the scoring helpers.
        /// </summary>
        public static LevelTracker LvlTracker = null;
        public static LevelTracker MasterTracker = null;
        public static LevelTracker PhysicsTracker = null;

        /// <summary>
        /// Every screen stays null until its HandleLoading step creates it, so HandleBackButton and
        /// HandleScreens test for null before use.
        /// </summary>
        public static Gameplay scrGame = null;
        public static MainMenu frmMain = null;
        public static Splash frmSplash = null;
        public static EndGameMessage frmEnd = null;
        public static LevelSelect frmLevels = null;
        public static About frmAbout = null;
        public static Settings frmSettings = null;
        public static ClassicBest frmClassicBest = null;
        public static Designer frmDesigner = null;
        public static DesignLevels frmDesignLevels = null;
        public static DesignMessage frmDesignMessage = null;
        public static UserLevels frmUserLevels = null;
        public static UserLevelDownload frmUserLevelDownload = null;
        public static UserLevelConfirm frmUserLevelConfirm = null;
        public static Tutorial frmTutorial = null;
        public static InGameMenu frmGameMenu = null;
        public static BeltMessage frmBelt = null;
        public static BeltList frmBeltList = null;
        public static BeltAlert frmBeltAlert = null;
        public static FreePlayStart frmFreeStart = null;
        public static FreePlayEnd frmFreeEnd = null;

        /// <summary>
        /// The belt currently held in each mode; set by the belt step of HandleLoading.
        /// </summary>
        public static Belt ClassicBelt = null;
        public static Belt MasterBelt = null;
        public static Belt PhysicsBelt = null;

        /// <summary>
        /// Created first among the loading steps, because the song step and song switching read its
        /// lstSongs.
        /// </summary>
        public static Sounds g_sounds = null;

        /// <summary>
        /// Set by the first HandleLoading call; until then no other loading step runs.
        /// </summary>
        public static bool Activated = false;

        /// <summary>
        /// Set only at the end of the belt step of HandleLoading and cleared by ResetStatics.
        /// </summary>
        public static bool GameLoadingComplete = false;

        /// <summary>
        /// Puts every static back to its starting state so HandleLoading rebuilds everything from
        /// the first step. beltCheck and filesLoaded must be cleared too, or the belt step and the
        /// level files and custom scores would be skipped.
        /// </summary>
        public static void ResetStatics()
        {
            GameLoadingComplete = false;
            cur_menu_idx = 0;
            SwitchSong = false;
            beltCheck = false;
            filesLoaded = false;

            m_serializers = null;
            m_gamelevels = null;
            SelectedMode = VersionOfGame.CLASSIC;
            _CustomLevels = new CustomLevels();
            _CustomScores = new CustomScores();
            HandleMusic = true;

            g_config = null;

            LvlTracker = null;
            MasterTracker = null;
            PhysicsTracker = null;

            scrGame = null;
            frmMain = null;
            frmSplash = null;
            frmEnd = null;
            frmLevels = null;
            frmAbout = null;
            frmSettings = null;
            frmClassicBest = null;
            frmDesigner = null;
            frmDesignLevels = null;
            frmDesignMessage = null;
            frmUserLevels = null;
            frmUserLevelDownload = null;
            frmUserLevelConfirm = null;
            frmTutorial = null;
            frmGameMenu = null;
            frmBelt = null;
            frmBeltList = null;
            frmBeltAlert = null;
            frmFreeStart = null;
            frmFreeEnd = null;

            ClassicBelt = null;
            MasterBelt = null;
            PhysicsBelt = null;

            g_sounds = null;

            // applicationGuid, adController and FenroNia.Resources.Loaded are left as they are, so
            // the cached device id stays and the resource step is skipped on the next load.
            Activated = false;
            // Emptying the belt list makes the Belts.Initialize step of HandleLoading run again.
            Belts.Collection.Clear();

            // With these null, the two message box steps at the end of HandleLoading build them
            // again.
            FenroNia.MessageBox.DefaultOkayParameters = null;
            FenroNia.MessageBox.DefaultYesNoParameters = null;
        }

        /// <summary>
        /// Caches the id once GetGuid has read or made it, so storage is touched only on the first
        /// read.
        /// </summary>
        static string applicationGuid = "";
        /// <summary>
        /// Each read goes through GetGuid; the first one may read or write appguid.dat.
        /// </summary>
        public static string UniqueID
        {
            get
            {
                return GetGuid();
            }
        }

        /// <summary>
        /// Same result as GetIsConnAvail, including its synchronous web request.
        /// </summary>
        public static bool isNetWorkAvailable()
        {
            return GetIsConnAvail();
        }


        /// <summary>
        /// Returns true only if the OS reports a network and a web request to the test address then
        /// gets a response; GetResponse waits for the answer, so the caller blocks until it arrives
        /// or fails.
        /// </summary>
        public static bool GetIsConnAvail()
        {
            bool returnValue = false;
            // Cheap local check first, so no request is tried without any network interface.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                return returnValue;
            }

            // The address comes from the SGS_CONNECTION_TEST_URL environment variable when it is
            // set, otherwise from the built-in one; only reaching it matters, and the body is
            // never read.
            string testUrl = Environment.GetEnvironmentVariable("SGS_CONNECTION_TEST_URL") ?? "http://www.gardatiagames.example/ip/ip.html";  //replace this with any website URL
            try
            {
                // Any exception from creating the request or getting the response, such as a
                // timeout or an HTTP error status, skips the assignment below and leaves the
                // result false.
                WebRequest webReq = WebRequest.Create(testUrl);
                WebResponse resp = webReq.GetResponse();
                // The response is closed at once to release the connection, since nothing is read
                // from it.
                resp.Close();
                returnValue = true;
            }
            catch (Exception exp)
            {
                string fudgeout = exp.Message;
            }

            return returnValue;

        }

        /// <summary>
        /// Reads the device id from the cache, else from appguid.dat, else makes a new Guid and
        /// saves it, and caches whichever it got.
        /// </summary>
        static string GetGuid() 
        {
            string guidstr = "";
            string file = "appguid.dat";
            if (applicationGuid != "")
            {
                guidstr = applicationGuid;
            }
            else
            {
                Serializers key = new Serializers();
                DeviceIdentifier ser_di = null;
                // ser_di stays null when the file is missing, which leads to a new id below.
                if(key.FileExists(file))
                {
                    ser_di = (DeviceIdentifier)key.LoadFile(file, typeof(DeviceIdentifier));
                }
                if (ser_di != null)
                {
                    guidstr = ser_di.guid;
                }
                else
                {
                    // A new id is saved right away so the next run loads the same value instead of
                    // making another.
                    Guid g = Guid.NewGuid();
                    ser_di = new DeviceIdentifier();
                    ser_di.guid = g.ToString();
                    key.SaveFile(ser_di, file);
                    guidstr = ser_di.guid;
                }
            }

            applicationGuid = guidstr;
            return guidstr;
        }

        /// <summary>
        /// Adds points over the levels of one mode from the tracker's throw counts: 1 throw gives
        /// 5, 2 gives 3, 3 gives 1, and anything else, including -1 for not completed, gives 0. For
        /// example, throws 1, 2, -1 and 4 give 5 + 3 + 0 + 0 = 8. An unknown mode returns 0.
        /// </summary>
        public static int TotalPointsAcquired(VersionOfGame version)
        {
            int total = 0;
            switch (version)
            {
                case VersionOfGame.CLASSIC:
                    // The loop runs to the level count, not the tracker length, so the tracker
                    // must hold at least that many entries; HandleLoading pads it with -1 to make
                    // sure.
                    for (int i = 0; i < GameLevels.Collection.Count; i++)
                    {
                        if (LvlTracker.Throws[i] > 0)
                        {
                            if (LvlTracker.Throws[i] == 1)
                            {
                                total += 5;
                            }
                            else if (LvlTracker.Throws[i] == 2)
                            {
                                total += 3;
                            }
                            else if (LvlTracker.Throws[i] == 3)
                            {
                                total += 1;
                            }
                        }
                    }

                    break;
                case VersionOfGame.MASTER:
                    // Same scoring as Classic, over the Master levels and MasterTracker.
                    for (int i = 0; i < GameLevels.Master.Count; i++)
                    {
                        if (MasterTracker.Throws[i] > 0)
                        {
                            if (MasterTracker.Throws[i] == 1)
                            {
                                total += 5;
                            }
                            else if (MasterTracker.Throws[i] == 2)
                            {
                                total += 3;
                            }
                            else if (MasterTracker.Throws[i] == 3)
                            {
                                total += 1;
                            }
                        }
                    }

                    break;
                case VersionOfGame.PHYSICS:
                    // Same scoring again, over the Physics levels and PhysicsTracker.
                    for (int i = 0; i < GameLevels.Physics.Count; i++)
                    {
                        if (PhysicsTracker.Throws[i] > 0)
                        {
                            if (PhysicsTracker.Throws[i] == 1)
                            {
                                total += 5;
                            }
                            else if (PhysicsTracker.Throws[i] == 2)
                            {
                                total += 3;
                            }
                            else if (PhysicsTracker.Throws[i] == 3)
                            {
                                total += 1;
                            }
                        }
                    }
                    break;
            }

            return total;
        }

        /// <summary>
        /// Only compares against the level count; with 30 levels, index 29 gives true and 30 gives
        /// false.
        /// </summary>
        public static bool IsLevelPlayable(int idx)
        {
            return idx < GameLevels.Collection.Count;
        }

        public static bool IsMasterLevelPlayable(int idx)
        {
            return idx < GameLevels.Master.Count;
        }

        public static bool IsPhysicsLevelPlayable(int idx)
        {
            return idx < GameLevels.Physics.Count;
        }

        /// <summary>
        /// Scores the chosen mode, or all of them for "ALL": 1 throw is gold for 500, 2 is silver
        /// for 250, 3 is bronze for 100, and any other count above -1 is 25 for completion. Every
        /// entry above -1 also counts as completed, medals included. For throws 1, 3, 5 and -1 the
        /// result is 500 + 100 + 25 = 625, with completed 3, gold 1, bronze 1 and silver 0.
        /// </summary>
        public static long GetNinjaScore(string _mode, out long completed, out long gold, out long silver, out long bronze) //counts completed levels, num gold, num silver, num bronze as well as points for each
        {
            long ninjaScore = 0;                      
            completed = 0;
            gold = 0;
            silver = 0;
            bronze = 0;
            long pointGold = 500, pointSilver = 250, pointBronze = 100, pointComplete = 25;
            
            // Mode names are matched exactly and are case sensitive; a name that matches none
            // leaves the score and all counts at 0.
            if (_mode == "ALL" || _mode == "CLASSIC")
            {
                for (int idx = 0; idx < Globals.LvlTracker.Throws.Count; idx++)
                {
                    int thrown = Globals.LvlTracker.Throws[idx];
                    if (thrown > -1)
                    {
                        completed++;
                    }
                    // Each case ends with continue, which moves on to the next level, so an entry
                    // adds exactly one kind of points.
                    switch (thrown)
                    {
                        case 1:
                            ninjaScore += pointGold;
                            gold++;
                            continue;
                        case 2:
                            ninjaScore += pointSilver;
                            silver++;
                            continue;
                        case 3:
                            ninjaScore += pointBronze;
                            bronze++;
                            continue;
                        default:
                            if (thrown > -1)
                            {
                                ninjaScore += pointComplete;
                            }
                            continue;
                    }
                }
            }
            if (_mode == "ALL" || _mode == "MASTER")
            {
                for (int idx = 0; idx < Globals.MasterTracker.Throws.Count; idx++)
                {
                    int thrown = Globals.MasterTracker.Throws[idx];
                    if (thrown > -1)
                    {
                        completed++;
                    }
                    switch (thrown)
                    {
                        case 1:
                            ninjaScore += pointGold;
                            gold++;
                            continue;
                        case 2:
                            ninjaScore += pointSilver;
                            silver++;
                            continue;
                        case 3:
                            ninjaScore += pointBronze;
                            bronze++;
                            continue;
                        default:
                            if (thrown > -1)
                            {
                                ninjaScore += pointComplete;
                            }
                            continue;
                    }
                }
            }
            // "SHINTO" selects the Physics tracker.
            if (_mode == "ALL" || _mode == "SHINTO")
            {
                for (int idx = 0; idx < Globals.PhysicsTracker.Throws.Count; idx++)
                {
                    int thrown = Globals.PhysicsTracker.Throws[idx];
                    if (thrown > -1)
                    {
                        completed++;
                    }
                    switch (thrown)
                    {
                        case 1:
                            ninjaScore += pointGold;
                            gold++;
                            continue;
                        case 2:
                            ninjaScore += pointSilver;
                            silver++;
                            continue;
                        case 3:
                            ninjaScore += pointBronze;
                            bronze++;
                            continue;
                        default:
                            if (thrown > -1)
                            {
                                ninjaScore += pointComplete;
                            }
                            continue;
                    }
                }
            }

            return ninjaScore;
        }

        /// <summary>
        /// Handles one back step, acting on the topmost visible screen in the order checked here,
        /// so put overlays before the screens beneath them. Returns true only when no screen
        /// matched, after saving the menu index. The caller is expected to treat true as leaving
        /// the app. A screen not made yet, while loading runs, is passed over.
        /// </summary>
        public static bool HandleBackButton()
        {
            //GUI has desired behavior right now. If we want to change back button behavior,
            //change here.
            if (FenroNia.MessageBox.IsMessageBoxActive)
            {
                // An open message box is handled before any screen, so back only dismisses it.
                FenroNia.MessageBox.CloseMessageBox();
            }
            else if (frmBeltAlert != null && frmBeltAlert.Visible)
            {
                frmBeltAlert.Hide();  //we had to have got there somehow, lets just go back.
            }
            else if (frmLevels != null && frmLevels.Visible)
            {
                // The level list is closed rather than hidden, and the gameplay music flag is
                // cleared on the way to the main menu.
                g_sounds.GamePlayPlaying = false;
                frmLevels.Close();
                frmMain.Show();
            }
            else if (frmBelt != null && frmBelt.Visible)
            {
                frmBelt.Hide();
                // The end screen under the belt message is enabled again so it takes input.
                frmEnd.Enabled = true;
            }
            else if (frmBeltList != null && frmBeltList.Visible)
            {
                frmBeltList.Hide();
                frmMain.Show();
            }
            else if (frmGameMenu != null && frmGameMenu.Visible)
            {
                // Only the in-game menu is hidden; the game screen under it stays visible.
                frmGameMenu.Hide();
            }
            else if (scrGame != null && scrGame.Visible)
            {
                // -999 marks free-play mode, which has its own end screen and saves the session
                // when leaving, unless the round was lost: the loss deleted it.
                if (scrGame.LevelIDX == -999)
                {
                    // A free-play win acts as pressing Next on the end screen.
                    if (frmFreeEnd.Visible && frmFreeEnd.AsWinner)
                    {
                        frmFreeEnd.cmdNext_LeftClicked(null);
                    }
                    else //Go back to free Play Start menu
                    {
                        frmFreeEnd.Close();
                        scrGame.Hide();
                        if (!scrGame.GameOver || scrGame._Session.FreePlayAdvanced)
                            m_serializers.SaveGame(scrGame._Session);
                        g_sounds.GamePlayPlaying = false;
                        frmMain.Show();
                    }
                }
                else
                {
                    // Notes whether the end-of-level message was up, because that decides below
                    // where back goes.
                    bool wasOverEndGameMessageBox = false;
                    if (frmEnd.Visible)
                    {
                        wasOverEndGameMessageBox = true;
                        frmGameMenu.Hide();
                        frmEnd.Hide();
                    }
                    // The game is hidden first; the branches below show it again when back was
                    // pressed during play.
                    scrGame.Visible = false;
                    // A level run from the designer goes back to the designer whether or not the
                    // end message was up.
                    if (scrGame.IsTestMode)
                    {
                        frmDesigner.Show();
                    }
                    else if (scrGame.IsCustomLevel)
                    {
                        // During play, back opens the in-game menu over the game; from the end
                        // message it goes to the custom level list.
                        if (!wasOverEndGameMessageBox)
                        {
                            //This works for endgameMessage menu now( so undo action), but not if actually playing.
                            frmGameMenu.Show();
                            scrGame.Visible = true;
                        }
                        else
                        {
                            frmDesignLevels.Show();
                        }
                    }
                    else
                    {
                        // Built-in levels follow the same rule but return to level select from the
                        // end message.
                        if (!wasOverEndGameMessageBox)
                        {
                            //This works for endgameMessage menu now( so undo action), but not if actually playing.
                            frmGameMenu.Show();
                            scrGame.Visible = true;
                        }
                        else
                        {
                            frmLevels.Show();
                        }
                    }
                }
            }
            else if (frmDesignLevels != null && frmDesignLevels.Visible)
            {
                // An editable list is the player's own levels and goes back to the main menu;
                // otherwise it is the downloaded list and goes back to user levels.
                if (frmDesignLevels.Editable)
                {
                    frmDesignLevels.Hide();
                    frmMain.Show();
                }
                else //we are looking at community so go back to user levels
                {
                    frmDesignLevels.Hide();
                    frmUserLevels.Show();
                }
            }
            else if (frmDesignMessage != null && frmDesignMessage.Visible)
            {
                frmDesignMessage.Hide();
                frmDesignLevels.Show();
            }
            else if (frmDesigner != null && frmDesigner.Visible)
            {
                // The level being edited and the custom level set are both saved before the
                // designer is left, so back never drops edits.
                frmDesigner.SaveLevel();
                GameLevels gl = new GameLevels();
                gl.SaveCustom();
                frmDesigner.Hide();
                frmDesignLevels.Show();
            }
            else if (frmClassicBest != null && frmClassicBest.Visible)
            {
                frmClassicBest.Hide();
                frmMain.Show();
            }
            else if (frmAbout != null && frmAbout.Visible)
            {
                frmAbout.Hide();
                frmMain.Show();
            }
            else if (frmSettings != null && frmSettings.Visible)
            {
                frmSettings.Hide();
                frmMain.Show();
            }
            else if (frmFreeStart != null && frmFreeStart.Visible)
            {
                frmFreeStart.Hide();
                frmMain.Show();
            }
            else if (frmUserLevels != null && frmUserLevels.Visible)
            {
                frmUserLevels.Hide();
                frmMain.Show();
            }
            else if (frmUserLevelDownload != null && frmUserLevelDownload.Visible)
            {
                frmUserLevelDownload.Hide();
                frmUserLevels.Show();
            }
            else if (frmUserLevelConfirm != null && frmUserLevelConfirm.Visible)
            {
                frmUserLevelConfirm.Hide();
                frmUserLevelDownload.Show();
            }
            else if (frmTutorial != null && frmTutorial.Visible)
            {
                frmTutorial.Hide();
                // A tutorial opened as help returns to the main menu; any other prompt type
                // returns to level select.
                if (frmTutorial.PromptType == "HELP")
                {
                    frmMain.Show();
                }
                else
                {
                    frmLevels.Show();
                }
            }

            else
            {
                // Both branches save the menu index and return true, whether or not the main menu
                // is visible.
                if (frmMain != null && frmMain.Visible)
                {
                    m_serializers?.SaveFlag("menu_idx.dat", Globals.cur_menu_idx.ToString());
                    return true;
                }
                else
                {
                    m_serializers?.SaveFlag("menu_idx.dat", Globals.cur_menu_idx.ToString());
                    return true;
                }
            }

            // Reached only after some screen handled the press, so the caller keeps the app
            // running.
            return false;
        }

        /// <summary>
        /// Set once the belt step has run, so that step is done only once per load.
        /// </summary>
        static bool beltCheck = false;
        /// <summary>
        /// Set once the level files and custom scores are loaded, so that step is not repeated.
        /// </summary>
        static bool filesLoaded = false;
        /// <summary>
        /// Each call does one step of a fixed chain and returns; the first step whose result is
        /// missing runs. The order matters: sounds come before songs, serializers before any file
        /// load, levels before the config and trackers are padded to the level counts, the trackers
        /// before the belt points, and resources before screens and message boxes. Once all is
        /// built, later calls hide the finished splash, run the belt step, and then handle song
        /// switching.
        /// </summary>
        public static void HandleLoading(Microsoft.Xna.Framework.Content.ContentManager Content, Microsoft.Xna.Framework.GraphicsDeviceManager graphics)
        {
            // The first call only sets Activated, so real loading starts with the second call.
            if (!Globals.Activated)//won't run until game activated
            {
                try
                {
                }
                finally
                {
                    Globals.Activated = true;
                }
            }
            else if (Globals.g_sounds == null)
            {
                Globals.g_sounds = new Sounds();
            }
            else if (m_serializers == null)
            {
                m_serializers = new Serializers();
            }
            else if (m_gamelevels == null)
            {
                m_gamelevels = new GameLevels();
            }
            else if (FenroNia.Resources.Loaded == false)
            {
                // Load's result is stored as the flag, so if it returns false this step runs again
                // on the next call.
                FenroNia.Resources.Loaded = FenroNia.Resources.Load(Content);
            }
            else if (Globals.g_sounds.lstSongs.Count < 1)
            {
                // Index 0 is the menu song and 1 to 3 are gameplay songs; the song switching at
                // the end of this method relies on that order.
                Globals.g_sounds.lstSongs.Add(FenroNia.Resources.Songs["music/menu1"]); ;
                Globals.g_sounds.lstSongs.Add( FenroNia.Resources.Songs["music/GamePlay1"]);
                Globals.g_sounds.lstSongs.Add(FenroNia.Resources.Songs["music/GamePlay2"]);
                Globals.g_sounds.lstSongs.Add(FenroNia.Resources.Songs["music/GamePlay3"]);
            }
            else if (filesLoaded == false)
            {
                // Loads the master, physics, custom and free-play levels together, and falls back
                // to an empty score set when no custom scores were saved.
                m_gamelevels.LoadMaster();
                m_gamelevels.LoadPhysics();
                m_gamelevels.LoadCustom();
                m_gamelevels.LoadFree();
                Globals._CustomScores = m_serializers.LoadCustomScores();
                if (Globals._CustomScores == null)
                {
                    Globals._CustomScores = new CustomScores();
                }
                filesLoaded = true;
            }
            else if (Belts.Collection.Count == 0)
            {
                // Runs only while the belt list is empty, so it runs once per load and again after
                // ResetStatics clears it.
                Belts.Initialize();
            }
            else if (m_gamelevels.Loaded == false)
            {
                // Repeats on each call until the level set reports Loaded.
                m_gamelevels.Load();  //LINE THAT TAKES TIME!
            }
            else if (m_gamelevels.FreeLoaded == false)
            {
                // Repeats until free play reports loaded, even though the file step already called
                // LoadFree once.
                m_gamelevels.LoadFree();  //LINE THAT TAKES TIME!
            }
            else if (Globals.g_config == null)
            {
                // Uses a new Config when none was saved, then appends 0 high scores until each
                // mode has one per level, and saves it. A config saved with 20 Classic scores and
                // 24 levels gets 4 zeros appended; longer lists are never cut.
                Globals.g_config = m_serializers.LoadConfig();
                if (Globals.g_config == null)
                {
                    Globals.g_config = new Config();
                }

                while (g_config.HighScores.Count < GameLevels.Collection.Count)
                {
                    Globals.g_config.HighScores.Add(0);
                }
                while (g_config.MasterHighScores.Count < GameLevels.Master.Count)
                {
                    Globals.g_config.MasterHighScores.Add(0);
                }
                while (g_config.PhysicsHighScores.Count < GameLevels.Physics.Count)
                {
                    Globals.g_config.PhysicsHighScores.Add(0);
                }
                m_serializers.SaveConfig(Globals.g_config);
            }
            else if (Globals.LvlTracker == null)
            {
                // Uses a new tracker when none was saved and appends -1, meaning not completed,
                // until there is one entry per Classic level, then saves it so the scoring loops
                // can index every level.
                Globals.LvlTracker = m_serializers.LoadLevelTracker();
                if (Globals.LvlTracker == null)
                {
                    Globals.LvlTracker = new LevelTracker();
                }

                while (LvlTracker.Throws.Count < GameLevels.Collection.Count)
                {
                    Globals.LvlTracker.Throws.Add(-1);
                }
                m_serializers.SaveLevelTracker(Globals.LvlTracker);
            }
            else if (Globals.MasterTracker == null)
            {
                // Same load, pad with -1 and save, for the Master levels.
                Globals.MasterTracker = m_serializers.LoadMasterTracker();
                if (Globals.MasterTracker == null)
                {
                    Globals.MasterTracker = new LevelTracker();
                }

                while (MasterTracker.Throws.Count < GameLevels.Master.Count)
                {
                    Globals.MasterTracker.Throws.Add(-1);
                }
                m_serializers.SaveMasterTracker(Globals.MasterTracker);
            }
            else if (Globals.PhysicsTracker == null)
            {
                // Same load, pad with -1 and save, for the Physics levels.
                Globals.PhysicsTracker = m_serializers.LoadPhysicsTracker();
                if (Globals.PhysicsTracker == null)
                {
                    Globals.PhysicsTracker = new LevelTracker();
                }

                while (PhysicsTracker.Throws.Count < GameLevels.Physics.Count)
                {
                    Globals.PhysicsTracker.Throws.Add(-1);
                }
                m_serializers.SavePhysicsTracker(Globals.PhysicsTracker);
            }
            else if (Globals.frmMain == null)
            {
                // Screens are made in groups over several calls; the main menu group comes first
                // and its null check gates this step.
                Globals.frmMain = new MainMenu();
                Globals.frmDesignLevels = new DesignLevels();
                Globals.frmDesignMessage = new DesignMessage();
                Globals.frmLevels = new LevelSelect();
                Globals.frmUserLevels = new UserLevels();
                Globals.frmUserLevelDownload = new UserLevelDownload();
                Globals.frmUserLevelConfirm = new UserLevelConfirm();
                Globals.frmTutorial = new Tutorial();
                Globals.frmGameMenu = new InGameMenu();
                Globals.frmClassicBest = new ClassicBest();
            }
            else if (Globals.frmEnd == null)
            {
                Globals.frmEnd = new EndGameMessage();
            }
            else if (Globals.scrGame == null)
            {                
                // The designer and the game screen are made together, and the game screen is given
                // the graphics device manager and content manager here.
                Globals.frmDesigner = new Designer();
                Globals.scrGame = new Gameplay();
                Globals.scrGame.Initialize(graphics, Content);
            }
            else if (Globals.frmAbout == null)
            {
                // About and both free-play screens are made in one step, gated by the About
                // screen.
                Globals.frmAbout = new About();
                Globals.frmFreeStart = new FreePlayStart();
                Globals.frmFreeEnd = new FreePlayEnd();
            }
            else if (Globals.frmSettings == null)
            {
                // Settings and the three belt screens are made in one step, gated by the Settings
                // screen.
                Globals.frmSettings = new Settings();
                Globals.frmBelt = new BeltMessage();
                Globals.frmBeltList = new BeltList();
                Globals.frmBeltAlert = new BeltAlert();
            }
            else if (FenroNia.MessageBox.DefaultOkayParameters == null)
            {
                // Shared look for one-button dialogs: wood background, gold header, white message,
                // a ninja image and one OK button.
                FenroNia.MessageBox.DefaultOkayParameters = new FenroNia.MessageBox.Parameters();
                FenroNia.MessageBox.DefaultOkayParameters.BackgroundImage = FenroNia.Resources.Images["images/game_wood"];
                FenroNia.MessageBox.DefaultOkayParameters.SetHeader(FenroNia.Resources.Fonts["fonts/LastNinja30"], "", Microsoft.Xna.Framework.Color.Gold);
                FenroNia.MessageBox.DefaultOkayParameters.SetMessage(FenroNia.Resources.Fonts["fonts/LastNinja14"], "", Microsoft.Xna.Framework.Color.White);
                FenroNia.MessageBox.DefaultOkayParameters.AddImage(FenroNia.Resources.Images["images/vninja"], new Microsoft.Xna.Framework.Rectangle(20, 200, 90, 150), Microsoft.Xna.Framework.Color.White);
                FenroNia.MessageBox.DefaultOkayParameters.AddButton(FenroNia.Resources.Fonts["fonts/LastNinja20"], FenroNia.Resources.Images["images/buttonup"], FenroNia.Resources.Images["images/buttondown"], "OK", new Microsoft.Xna.Framework.Rectangle(580, 380, 200, 80), Microsoft.Xna.Framework.Color.White);
            }
            else if (FenroNia.MessageBox.DefaultYesNoParameters == null)
            {
                // Same look as the OK dialog, with a red No button on the left and a green Yes
                // button on the right.
                FenroNia.MessageBox.DefaultYesNoParameters = new FenroNia.MessageBox.Parameters();
                FenroNia.MessageBox.DefaultYesNoParameters.BackgroundImage = FenroNia.Resources.Images["images/game_wood"];
                FenroNia.MessageBox.DefaultYesNoParameters.SetHeader(FenroNia.Resources.Fonts["fonts/LastNinja30"], "", Microsoft.Xna.Framework.Color.Gold);
                FenroNia.MessageBox.DefaultYesNoParameters.SetMessage(FenroNia.Resources.Fonts["fonts/LastNinja14"], "", Microsoft.Xna.Framework.Color.White);
                FenroNia.MessageBox.DefaultYesNoParameters.AddImage(FenroNia.Resources.Images["images/vninja"], new Microsoft.Xna.Framework.Rectangle(20, 200, 90, 150), Microsoft.Xna.Framework.Color.White);
                FenroNia.MessageBox.DefaultYesNoParameters.AddButton(FenroNia.Resources.Fonts["fonts/LastNinja20"], FenroNia.Resources.Images["images/buttonup"], FenroNia.Resources.Images["images/buttondown"], "No", new Microsoft.Xna.Framework.Rectangle(20, 380, 200, 80), Microsoft.Xna.Framework.Color.Red);
                FenroNia.MessageBox.DefaultYesNoParameters.AddButton(FenroNia.Resources.Fonts["fonts/LastNinja20"], FenroNia.Resources.Images["images/buttonup"], FenroNia.Resources.Images["images/buttondown"], "Yes", new Microsoft.Xna.Framework.Rectangle(580, 380, 200, 80), Microsoft.Xna.Framework.Color.LimeGreen);
            }

            else if (frmSplash != null && frmSplash.Visible && frmSplash.DoneDisplaying == true)
            {
                // Once the splash reports it is done, it gives way to the main menu, which lets
                // the belt step run on a later call.
                frmSplash.Hide();
                frmMain.Show();                
            }

            else if (beltCheck == false && !frmSplash.Visible)
            {
                //LOAD--- load up points acquired (compare against loaded)
                Globals.ClassicBelt = Belts.LoadAcquired(Belt.ClassicSavePath);
                // No saved Classic belt: the belt is worked out from the points earned so far and
                // saved only if that gives one.
                if (Globals.ClassicBelt == null) //first time entered          
                {
                    int total = Globals.TotalPointsAcquired(VersionOfGame.CLASSIC);
                    // A null current belt is passed, so the result depends only on the total from
                    // TotalPointsAcquired.
                    Globals.ClassicBelt = Belts.NewBeltAchieved(Globals.ClassicBelt, total);
                    if (Globals.ClassicBelt != null)
                    {
                        Belts.SaveAcquired(ClassicBelt, Belt.ClassicSavePath);
                    }
                }
                else
                {
                    // A loaded belt is swapped for the entry in Belts.Collection with the same
                    // name, so the rest of the game uses that shared instance; if no name matches,
                    // the loaded one is kept.
                    foreach (Belt B in Belts.Collection)
                    {
                        if (Globals.ClassicBelt.Name == B.Name)
                        {
                            Globals.ClassicBelt = B;
                            break;  //don't waste time checking
                        }
                    }
                }

                // The main menu belt display is refreshed after each mode's belt is set.
                frmMain.DisplayBelt();
                beltCheck = true;
                   

                // Same load, compute or match steps for the Master belt.
                Globals.MasterBelt = Belts.LoadAcquired(Belt.MasterSavePath);
                if (Globals.MasterBelt == null) //first time entered          
                {
                    int total = Globals.TotalPointsAcquired(VersionOfGame.MASTER);
                    Globals.MasterBelt = Belts.NewBeltAchieved(Globals.MasterBelt, total);
                    if (Globals.MasterBelt != null)
                    {
                        Belts.SaveAcquired(MasterBelt, Belt.MasterSavePath);
                    }
                }
                else
                {
                    foreach (Belt B in Belts.Collection)
                    {
                        if (Globals.MasterBelt.Name == B.Name)
                        {
                            Globals.MasterBelt = B;
                            break;  //don't waste time checking
                        }
                    }
                }

                frmMain.DisplayBelt();
                beltCheck = true;

                // Same load, compute or match steps for the Physics belt.
                Globals.PhysicsBelt = Belts.LoadAcquired(Belt.PhysicsSavePath);
                if (Globals.PhysicsBelt == null) //first time entered          
                {
                    int total = Globals.TotalPointsAcquired(VersionOfGame.PHYSICS);
                    Globals.PhysicsBelt = Belts.NewBeltAchieved(Globals.PhysicsBelt, total);
                    if (Globals.PhysicsBelt != null)
                    {
                        Belts.SaveAcquired(PhysicsBelt, Belt.PhysicsSavePath);
                    }
                }
                else
                {
                    foreach (Belt B in Belts.Collection)
                    {
                        if (Globals.PhysicsBelt.Name == B.Name)
                        {
                            Globals.PhysicsBelt = B;
                            break;  //don't waste time checking
                        }
                    }
                }

                frmMain.DisplayBelt();
                beltCheck = true;

                // The last loading step; from the next call on, only song switching below can run.
                Globals.GameLoadingComplete = true;

            }
            else if (SwitchSong && g_config.MusicEnabled)
            {
                // During gameplay the menu song is stopped and, once nothing plays, the next
                // gameplay song starts; on other screens a gameplay song is stopped and the menu
                // song is started.
                if (scrGame.Visible)
                {
                    if (g_sounds.IsSongPlaying() && g_sounds.currentSong == g_sounds.lstSongs[0])
                    {
                        g_sounds.StopSong();
                    }
                    if (!g_sounds.IsSongPlaying())
                    {
                        // With no song so far the first gameplay song, index 1, plays; otherwise
                        // the next index is used and wraps past the end to 1, never 0. With 4
                        // songs and index 3 playing last, 3 + 1 = 4 is not below 4, so index 1 is
                        // used.
                        int idx = 1;
                        if (g_sounds.currentSong != null)
                        {
                            idx = g_sounds.lstSongs.IndexOf(g_sounds.currentSong);
                            idx++;
                            if (idx >= g_sounds.lstSongs.Count)
                            {
                                idx = 1;
                            }
                        }
                        g_sounds.PlaySong(g_sounds.lstSongs[idx]);
                    }
                }
                else
                {
                    if (g_sounds.IsSongPlaying() && g_sounds.currentSong != g_sounds.lstSongs[0])
                    {
                        g_sounds.StopSong();
                    }
                    if (!g_sounds.IsSongPlaying())
                    {
                        g_sounds.PlaySong(g_sounds.lstSongs[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Called with the frame time; updates each visible screen, then sets whether the UI
        /// manager blocks input while the game is shown.
        /// </summary>
        public static void HandleScreens(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (frmSplash != null)
            {
                if (frmSplash.Visible)
                {
                    frmSplash.UpdateSplash();
                }
            }
            if (scrGame != null)
            {
                if (scrGame.Visible)
                {
                    // The ad is placed by mode before the game screen updates.
                    if (SelectedMode == VersionOfGame.MASTER)
                    {
                        adController.PositionAd(320);
                    }
                    else
                    {
                        adController.PositionAd(160);
                    }
                    Globals.scrGame.Update(gameTime);
                }
            }
            
            if (frmDesigner != null)
            {
                if (frmDesigner.Visible)
                {
                    frmDesigner.Update(gameTime);
                }              
            }

            if (frmLevels != null)
            {
                if (frmLevels.Visible)
                {
                    frmLevels.UpdateScreen();
                }
            }
            if (frmDesignLevels != null)
            {
                if (frmDesignLevels.Visible)
                {
                    frmDesignLevels.UpdateScreen();
                }
            }

            if (scrGame != null)
            {
                if (scrGame.Visible)
                {
                    // While the game is visible the manager's input is blocked unless one of the
                    // overlay screens over the game is up, so the overlays get the touches and
                    // play gets them otherwise.
                    if (FenroNia.Internal.Manager != null)
                    {
                        if (frmEnd.Visible || frmGameMenu.Visible || frmBeltAlert.Visible || frmBelt.Visible || frmFreeEnd.Visible)
                        {
                            FenroNia.Internal.Manager.BlockManagerInput = false;
                        }
                        else
                        {
                            FenroNia.Internal.Manager.BlockManagerInput = true;
                        }
                    }
                }
                else if (FenroNia.Internal.Manager != null)
                {
                    FenroNia.Internal.Manager.BlockManagerInput = false;
                }
            }

        }
        
    }
}
