/*
 * Shows the player's belt and star counts for each game mode, plus a scrolling online leaderboard,
 * on a form built from FenroNia controls. When the form becomes visible it selects Shinto mode. It
 * then either asks for a username through the XNA keyboard guide or syncs at once with the stored
 * name; a typed name is filtered, saved to scorname.dat and then synced. SyncHighScores sends
 * local totals through the shared Globals service, and that service's completed event passes the
 * reply string to HandleScores. HandleScores parses it, and LoadScores turns the records into
 * ticker rows. The header label and the ticker take turns: the header shows while loading or on
 * error, and the ticker shows once scores arrive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using FenroNia;
using System.Text;
using System.Globalization;

namespace xnaTemplate
{
    /// <summary>
    /// Full-screen form holding the belt display, the mode buttons and the online score ticker; all
    /// of its state lives in its controls and in myUsername.
    /// </summary>
    public class BeltList : Form
    {
        /// <summary>
        /// Status line shared by the loading, error and missing-username messages; it sits where
        /// the ticker sits and is hidden whenever the ticker is shown.
        /// </summary>
        private Label lblHeaderMessage;
        private PictureBox pbBelt;
        private PictureBox pbNinja;
        /// <summary>
        /// Scrolling list of leaderboard rows, filled only by LoadScores and emptied whenever the
        /// form becomes visible.
        /// </summary>
        private Ticker ticScores;
        private Button cmdBack;
        private Label lblBeltMessage;
        private Label lblCompleted;
        private PictureBox pbGold;
        private PictureBox pbSilver;
        private PictureBox pbBronze;
        private Label lblGold;
        private Label lblSilver;
        private Label lblBronze;
        private Label lblMessage;
        private Label lblUsername;
        private Button cmdShinto;
        private Button cmdClassic;
        private Button cmdMaster;
        private Button cmdNameChange;
        /// <summary>
        /// An empty string means no username has been chosen; that value triggers the keyboard
        /// prompt and blocks SyncHighScores from sending.
        /// </summary>
        private string myUsername = "";
        public BeltList()
        {
            InitializeComponents();
        }
        /// <summary>
        /// Builds every control once, in the constructor, and wires the service event and the show
        /// and hide events; the texts set here are placeholders that SelectMode overwrites on first
        /// show.
        /// </summary>
        public void InitializeComponents()
        {
            // The subscription is on a service object held in Globals, so every BeltList that is
            // constructed adds its own handler to that shared event.
            Globals.torteno_service.SyncHighScoreInfoCompleted += new ShurikenNinjaDroid.SGSService.SyncHighScoreInfoCompletedEventHandler(torteno_service_SyncHighScoreInfoCompleted);

            //header
            lblHeaderMessage = new Label();
            lblHeaderMessage.Size = new Size(20, 800);
            lblHeaderMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeaderMessage.Location = new Point(0, 10);
            lblHeaderMessage.Font = Resources.Fonts["fonts/LastNinja20"];
            lblHeaderMessage.Text = "LOADING ONLINE SCORES...";
            lblHeaderMessage.Forecolor = Color.White;
            lblHeaderMessage.DropShadow = true;
            // Starts hidden; BeltList_OnVisible shows it while scores load.
            lblHeaderMessage.Visible = false;
            AddControl(lblHeaderMessage);

            //ninja icon
            pbNinja = new PictureBox();
            pbNinja.Size = new Size(200, 121);
            pbNinja.Location = new Point(130, 110);
            pbNinja.BackgroundImage = Resources.Images["images/vninja"];
            pbNinja.BorderThickness = 0;
            AddControl(pbNinja);

            //belt
            pbBelt = new PictureBox();
            pbBelt.Size = new Size(42, 78);
            pbBelt.Location = new Point(151, 264);
            pbBelt.BackgroundImage = Resources.Images["images/belts/ingame_basic"];
            // Backcolor paints behind the belt image; SelectMode replaces it with the belt's own
            // OverlayColor.
            pbBelt.Backcolor = Color.Gold;
            pbBelt.BorderThickness = 0;
            AddControl(pbBelt);

            //back button
            cmdBack = new Button();
            cmdBack.Location = new Point(40, 410);
            cmdBack.Size = new Size(60, 60);
            cmdBack.UpImage = Resources.Images["images/button_continue_up"];
            cmdBack.PressedImage = Resources.Images["images/button_continue_down"];
            // FlipHoriz mirrors the continue arrow so the same art reads as a back button.
            cmdBack.FlipHoriz = true;
            cmdBack.Enabled = true;
            cmdBack.LeftClicked += new Control.LeftClickHandler(cmdBack_LeftClicked);
            cmdBack.Visible = false;
            AddControl(cmdBack);

            //messages
            lblBeltMessage = new Label();
            lblBeltMessage.Size = new Size(40, 500);
            lblBeltMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblBeltMessage.Location = new Point(300, 100);
            lblBeltMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            lblBeltMessage.Text = "YOU ARE CURRENTLY A(N) ADVANCED BROWN BELT IN CLASSIC MODE";
            lblBeltMessage.Forecolor = Color.Gold;
            lblBeltMessage.DropShadow = true;
            lblBeltMessage.WrapText = true;
            AddControl(lblBeltMessage);

            lblCompleted = new Label();
            lblCompleted.Size = new Size(40, 500);
            lblCompleted.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblCompleted.Location = new Point(300, 200);
            lblCompleted.Font = Resources.Fonts["fonts/LastNinja14"];
            lblCompleted.Text = "999 OF 999 LEVELS COMPLETED";
            lblCompleted.Forecolor = Color.White;
            lblCompleted.DropShadow = true;
            AddControl(lblCompleted);

            pbGold = new PictureBox();
            pbGold.Size = new Size(30, 30);
            pbGold.Location = new Point(410, 230);
            pbGold.BackgroundImage = Resources.Images["images/star"];
            pbGold.BorderThickness = 0;
            // The three star icons share one image and differ only by backcolor: gold, silver and
            // SandyBrown for bronze.
            pbGold.Backcolor = Color.Gold;
            AddControl(pbGold);

            lblGold = new Label();
            lblGold.Size = new Size(40, 500);
            lblGold.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lblGold.Location = new Point(450, 230);
            lblGold.Font = Resources.Fonts["fonts/LastNinja14"];
            lblGold.Text = "999 GOLD STARS";
            lblGold.Forecolor = Color.White;
            lblGold.DropShadow = true;
            AddControl(lblGold);

            pbSilver = new PictureBox();
            pbSilver.Size = new Size(30, 30);
            pbSilver.Location = new Point(410, 260);
            pbSilver.BackgroundImage = Resources.Images["images/star"];
            pbSilver.BorderThickness = 0;
            pbSilver.Backcolor = Color.Silver;
            AddControl(pbSilver);

            lblSilver = new Label();
            lblSilver.Size = new Size(40, 500);
            lblSilver.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lblSilver.Location = new Point(450, 260);
            lblSilver.Font = Resources.Fonts["fonts/LastNinja14"];
            lblSilver.Text = "999 SILVER STARS";
            lblSilver.Forecolor = Color.White;
            lblSilver.DropShadow = true;
            AddControl(lblSilver);

            pbBronze = new PictureBox();
            pbBronze.Size = new Size(30, 30);
            pbBronze.Location = new Point(410, 290);
            pbBronze.BackgroundImage = Resources.Images["images/star"];
            pbBronze.BorderThickness = 0;
            pbBronze.Backcolor = Color.SandyBrown;
            AddControl(pbBronze);

            lblBronze = new Label();
            lblBronze.Size = new Size(40, 500);
            lblBronze.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lblBronze.Location = new Point(450, 290);
            lblBronze.Font = Resources.Fonts["fonts/LastNinja14"];
            lblBronze.Text = "999 BRONZE STARS";
            lblBronze.Forecolor = Color.White;
            lblBronze.DropShadow = true;
            AddControl(lblBronze);

            lblMessage = new Label();
            lblMessage.Size = new Size(40, 800);
            lblMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblMessage.Location = new Point(0, 340);
            lblMessage.Font = Resources.Fonts["fonts/LastNinja10"];
            // Stays fixed; the mode buttons below it change the labels above.
            lblMessage.Text = "SELECT MODE TO VIEW BELT AND STATS";
            lblMessage.Forecolor = Color.White;
            lblMessage.DropShadow = true;
            AddControl(lblMessage);

            lblUsername = new Label();
            lblUsername.Size = new Size(40, 390);
            lblUsername.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblUsername.Location = new Point(0, 310);
            lblUsername.Font = Resources.Fonts["fonts/LastNinja14"];
            lblUsername.Text = "";
            lblUsername.Forecolor = Color.LimeGreen;
            lblUsername.DropShadow = true;
            AddControl(lblUsername);

            cmdShinto = new Button();
            cmdShinto.Location = new Point(215, 360);
            cmdShinto.Size = new Size(110, 110);
            cmdShinto.UpImage = Resources.Images["images/btnshintoup"];
            cmdShinto.PressedImage = Resources.Images["images/btnshintodown"];
            cmdShinto.LeftClicked += new Control.LeftClickHandler(cmdShinto_LeftClicked);
            AddControl(cmdShinto);

            cmdClassic = new Button();
            cmdClassic.Location = new Point(345, 360);
            cmdClassic.Size = new Size(110, 110);
            cmdClassic.UpImage = Resources.Images["images/btnclassicup"];
            cmdClassic.PressedImage = Resources.Images["images/btnclassicdown"];
            cmdClassic.LeftClicked += new Control.LeftClickHandler(cmdClassic_LeftClicked);
            AddControl(cmdClassic);

            cmdMaster = new Button();
            cmdMaster.Location = new Point(475, 360);
            cmdMaster.Size = new Size(110, 110);
            cmdMaster.UpImage = Resources.Images["images/btnmasterup"];
            cmdMaster.PressedImage = Resources.Images["images/btnmasterdown"];
            cmdMaster.LeftClicked += new Control.LeftClickHandler(cmdMaster_LeftClicked);
            AddControl(cmdMaster);

            cmdNameChange = new Button();
            cmdNameChange.Size = new Size(50, 140);
            cmdNameChange.Location = new Point(640, 410);
            cmdNameChange.UpImage = Resources.Images["images/buttonup"];
            // Unlike the mode buttons, this one draws its own text over a generic image.
            cmdNameChange.PressedImage = Resources.Images["images/buttondown"];
            cmdNameChange.Forecolor = Color.White;
            cmdNameChange.Text = "Rename";
            cmdNameChange.DropShadow = true;
            cmdNameChange.DropShadowDistance = 3;
            cmdNameChange.Font = Resources.Fonts["fonts/LastNinja14"];
            cmdNameChange.BorderThickness = 0;
            cmdNameChange.LeftClicked += new Control.LeftClickHandler(cmdNameChange_LeftClicked);
            AddControl(cmdNameChange);

            ticScores = new Ticker();
            ticScores.Size = new Size(80, 800);
            // Same top area as lblHeaderMessage; the two are never meant to be visible together.
            ticScores.Location = new Point(0, 15);
            // Speed of the ticker's scroll.
            ticScores.ScrollSpeed = 3f;
            AddControl(ticScores);

            BackgroundImage = Resources.Images["images/game_wood"];
            BorderThickness = 0;
            BorderColor = Color.Silver;
            Backcolor = Color.Black;
            Location = new Point(0, 0);
            FormStyle = FenroNia.FormStyle.None;
            Size = new Size(480, 800);

            // OnVisible drives the whole load sequence each time the form is shown, and OnHidden
            // stops the ticker items.
            OnVisible += new OnVisibleHandler(BeltList_OnVisible);
            OnHidden += new OnHiddenHandler(BeltList_OnHidden);
        }
        #region BELTS
        /// <summary>
        /// Runs when the shared service finishes SyncHighScoreInfoAsync; the reply is a single
        /// delimited string that HandleScores splits.
        /// </summary>
        void torteno_service_SyncHighScoreInfoCompleted(object sender, ShurikenNinjaDroid.SGSService.SyncHighScoreInfoCompletedEventArgs e)
        {
            // A failed call has no result to read; the header says so, as with no network.
            if (e.Error != null)
            {
                lblHeaderMessage.Text = "CANNOT CONNECT TO SERVERS. TRY AGAIN LATER.";
                lblHeaderMessage.Font = Resources.Fonts["fonts/LastNinja14"];
                return;
            }
            HandleScores(e.Result);
        }
        void cmdMaster_LeftClicked(Control sender)
        {
            SelectMode("MASTER");
        }
        void cmdClassic_LeftClicked(Control sender)
        {
            SelectMode("CLASSIC");
        }
        void cmdShinto_LeftClicked(Control sender)
        {
            SelectMode("SHINTO");
        }
        /// <summary>
        /// Updates the mode buttons, stat labels and belt picture for one of the three mode keys.
        /// The chosen button gets full opacity and the other two get 0.5. An unknown key leaves
        /// myBelt null, modeName empty and every count 0.
        /// </summary>
        private void SelectMode(string _mode)
        {
            Belt myBelt = null;
            int completed, total, gold, stdrd, bronze;
            completed = 0; total = 0; gold = 0; stdrd = 0; bronze = 0;
            string modeName = "";
            // Counts are taken before the switch so the labels below do not depend on which case
            // ran.
            BeltList.GetModeStats(_mode, out completed, out total, out gold, out stdrd, out bronze);
            switch (_mode)
            {
                case "CLASSIC":
                    cmdClassic.Opacity = 1f;
                    cmdMaster.Opacity = 0.5f;
                    cmdShinto.Opacity = 0.5f;
                    myBelt = Globals.ClassicBelt;
                    modeName = "Classic";
                    break;
                case "MASTER":
                    cmdMaster.Opacity = 1f;
                    cmdShinto.Opacity = 0.5f;
                    cmdClassic.Opacity = 0.5f;
                    myBelt = Globals.MasterBelt;
                    modeName = "Master";
                    break;
                case "SHINTO":
                    cmdShinto.Opacity = 1f;
                    cmdMaster.Opacity = 0.5f;
                    cmdClassic.Opacity = 0.5f;
                    // Shinto mode reads its belt from the Physics field in Globals, the same way
                    // GetModeStats reads PhysicsTracker.
                    myBelt = Globals.PhysicsBelt;
                    modeName = "Shinto";
                    break;
            }
            lblCompleted.Text = completed + " OF " + total + " LEVELS COMPLETED";
            lblGold.Text = gold + " GOLD STARS";
            lblSilver.Text = stdrd + " SILVER STARS";
            lblBronze.Text = bronze + " BRONZE STARS";

            // A null belt means nothing has been earned in this mode yet, so the image is cleared
            // and a different sentence is shown.
            if (myBelt == null)
            {
                pbBelt.BackgroundImage = null;
                lblBeltMessage.Text = "YOU HAVE NOT YET ACHIEVED A BELT IN " + modeName + " MODE";
            }
            else
            {
                pbBelt.BackgroundImage = myBelt.gameImage;
                pbBelt.Backcolor = myBelt.OverlayColor;
                lblBeltMessage.Text = "YOU HAVE ACHIEVED YOUR " + myBelt.Name + " BELT IN " + modeName + " MODE";
            }
        }
        /// <summary>
        /// Static so that other code can get the same per-mode counts without a form instance. Each
        /// entry in the mode's Throws list describes one level: -1 or lower is not completed, any
        /// value above -1 counts as completed, and 1, 2 and 3 also add a gold, silver or bronze
        /// star.
        /// </summary>
        public static void GetModeStats(string _mode, out int completed, out int total, out int gold, out int silver, out int bronze)
        { 
           // All out values start at zero, so a mode key other than the three handled ones returns
           // all zeros.
           completed = 0; total = 0; gold = 0; silver = 0; bronze = 0;

            if (_mode == "CLASSIC")
            {
                total = Globals.LvlTracker.Throws.Count;
                for (int ii = 0; ii < Globals.LvlTracker.Throws.Count; ii++)
                {
                    int ls = Globals.LvlTracker.Throws[ii];
                    // Worked example: Throws of [1, 3, -1, 0] gives total 4, completed 3, gold 1,
                    // bronze 1. The 0 counts as completed but earns no star.
                    if (ls > -1)
                        completed++;
                    switch (ls)
                    {
                        case 1:
                            gold++;
                            break;
                        case 2:
                            silver++;
                            break;
                        case 3:
                            bronze++;
                            break;
                    }
                }
            }
            else if (_mode == "MASTER")
            {
                total = Globals.MasterTracker.Throws.Count;
                for (int ii = 0; ii < Globals.MasterTracker.Throws.Count; ii++)
                {
                    int ls = Globals.MasterTracker.Throws[ii];
                    if (ls > -1)
                        completed++;
                    switch (ls)
                    {
                        case 1:
                            gold++;
                            break;
                        case 2:
                            silver++;
                            break;
                        case 3:
                            bronze++;
                            break;
                    }
                }
            }
            else if (_mode == "SHINTO")
            {
                // Shinto mode keeps its levels in PhysicsTracker.
                total = Globals.PhysicsTracker.Throws.Count;
                for (int ii = 0; ii < Globals.PhysicsTracker.Throws.Count; ii++)
                {
                    int ls = Globals.PhysicsTracker.Throws[ii];
                    if (ls > -1)
                        completed++;
                    switch (ls)
                    {
                        case 1:
                            gold++;
                            break;
                        case 2:
                            silver++;
                            break;
                        case 3:
                            bronze++;
                            break;
                    }
                }
            }

        }
        #endregion
        void cmdBack_LeftClicked(Control sender)
        {
            // Navigation is handled entirely by Globals; this form keeps no back state.
            Globals.HandleBackButton();
        }
        private void BeltList_OnHidden(Form sender)
        {
            // Hides the ticker's items when the form is hidden.
            this.ticScores.HideItems();
        }
        /// <summary>
        /// Each show resets the ticker and puts up the loading header, so scores from an earlier
        /// visit never stay on screen.
        /// </summary>
        private void BeltList_OnVisible(Form sender)
        {
            //stop here and clear the ticker
            this.ticScores.Clear();
            this.lblHeaderMessage.Visible = true;
            this.ticScores.Visible = false;

            // Shinto is the default mode each time the form is shown, whatever was picked on the
            // previous visit.
            SelectMode("SHINTO");

            myUsername = LoadUsername();
            if (myUsername == "")
            {
                // The keyboard guide is asynchronous; its result arrives later in GetTypedChars,
                // which saves the name and starts the sync.
                Guide.BeginShowKeyboardInput(PlayerIndex.One, "Choose A Username", "Choose a username so that we can sync your online scores.", "", new AsyncCallback(GetTypedChars), null);
            }
            else
            {
                lblUsername.Text = myUsername;
                SyncHighScores();
            }
        }
        private void cmdNameChange_LeftClicked(Control sender)
        {
            // Same prompt as on first show, but pre-filled with the current name; the result goes
            // through the same GetTypedChars path.
            Guide.BeginShowKeyboardInput(PlayerIndex.One, "Choose A Username", "Choose a username so that we can sync your online scores.", myUsername, new AsyncCallback(GetTypedChars), null);
        }
        /// <summary>
        /// Ends the keyboard dialog and normalizes the name: trim, filter with
        /// RemoveSpecialCharacters, then cut to 20 characters. A cancelled or empty entry keeps any
        /// existing name. If no name exists yet, it leaves a prompt in the header instead of
        /// syncing.
        /// </summary>
        protected void GetTypedChars(IAsyncResult r)
        {
            string name = Guide.EndShowKeyboardInput(r);
            if (string.IsNullOrEmpty(name))
            {
                name = "";
            }
            else
            {
                name = name.Trim();
                // Trimming happens before filtering, and the length limit after it. For example, "
                // Ninja|Joe~!  " becomes "Ninja|Joe~!" and then "NinjaJoe!", 9 characters.
                name = RemoveSpecialCharacters(name);
            }
            //limit user name to 20 chars
            if (name.Length > 20)
                name = name.Substring(0, 20);

            if (name != "")
            {
                myUsername = name;
                lblUsername.Text = myUsername;
                SaveUsername(name);
                SyncHighScores();
            }
            else
            {
                // An empty entry with a name already set changes nothing, so cancelling a rename
                // keeps the old name and scores.
                if (myUsername == "")
                {
                    lblHeaderMessage.Text = "Please enter a username to sync online scores.";
                    lblHeaderMessage.Font = Resources.Fonts["fonts/LastNinja14"];
                }
            }
        }
        /// <summary>
        /// Returns an empty string when scorname.dat does not exist, which BeltList_OnVisible
        /// treats as no username.
        /// </summary>
        private string LoadUsername()
        {
            string username = "";
            Serializers s = new Serializers();
            if (s.FileExists("scorname.dat"))
                username = (string)s.LoadFile("scorname.dat", typeof(string));
            return username;
        }
        private void SaveUsername(string name)
        {
            Serializers s = new Serializers();
            // Stores only the bare name string; LoadUsername reads it back with the string type.
            s.SaveFile(name, "scorname.dat");
        }
        /// <summary>
        /// Sends the local score summary only when both a network is available and a username is
        /// set. With a network but no name it does nothing, leaving the header text as it was.
        /// Without a network it shows the connection error.
        /// </summary>
        private void SyncHighScores()
        {
            bool netWork = Globals.isNetWorkAvailable();
            if (netWork && myUsername != "")
            {
                lblHeaderMessage.Text = "LOADING ONLINE SCORES...";
                lblHeaderMessage.Font = Resources.Fonts["fonts/LastNinja20"];
                string ID = Globals.UniqueID;
                string nam = myUsername;
                long comp = 0;
                long total = 0;
                long gld = 0;
                long std = 0;

                // Only the return values of the three per-mode calls are kept, as cl, mst and sh.
                // Each call overwrites the out values, so the comp, total, gld and std sent below
                // all come from the "ALL" call.
                long cl = Globals.GetNinjaScore("CLASSIC", out comp, out total, out gld, out std);
                long mst = Globals.GetNinjaScore("MASTER", out comp, out total, out gld, out std);
                long sh = Globals.GetNinjaScore("SHINTO", out comp, out total, out gld, out std);
                comp = 0; total = 0; gld = 0; std = 0;
                long overAll = Globals.GetNinjaScore("ALL", out comp, out total, out gld, out std);
                // Fixed values sent with every sync: no speed bonus, and the device is always
                // reported as ANDROID.
                long speedBonus = 0;
                string device = "";
                device = "ANDROID";
                string ste = "SYNC_KEY_PLACEHOLDER";
                // The reply is not returned here; it comes back through
                // torteno_service_SyncHighScoreInfoCompleted, which was wired in
                // InitializeComponents.
                Globals.torteno_service.SyncHighScoreInfoAsync(ID, nam, overAll, total, gld, std, comp, cl, mst, sh, speedBonus, device, ste);
            }
            else if (!netWork)
            {
                lblHeaderMessage.Text = "CANNOT CONNECT TO SERVERS. TRY AGAIN LATER.";
                lblHeaderMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            }
        }
        /// <summary>
        /// The reply is split on "~R~" into sections: index 0 is an error code, 1 is the neighbor
        /// list and 2 is the top-ten list. The check on Visible drops a reply that arrives after
        /// the form was left, so the ticker is not filled while hidden.
        /// </summary>
        private void HandleScores(string result)
        {
            if (this.Visible)
            {
                List<HighScore> neighbors = new List<HighScore>();
                List<HighScore> topTen = new List<HighScore>();
                string[] bigNew = result.Split(new string[] { "~R~" }, StringSplitOptions.None);
                string errorcode = bigNew[0];
                string neighborList = bigNew[1];
                neighbors.AddRange(ParseScores(neighborList));

                string topTenList = bigNew[2];
                topTen.AddRange(ParseScores(topTenList));

                LoadScores(neighbors, topTen);
            }
        }
        /// <summary>
        /// Records are separated by "~F~", and fields within a record by '|'. The fields come in a
        /// fixed order: rank, name, score, gold, silver, bronze, completed, device, ID, so every
        /// record needs at least nine fields. The numeric ones go through Convert.ToInt64, which
        /// throws on text that is not a number.
        /// </summary>
        private List<HighScore> ParseScores(string data)
        {
            List<HighScore> scores = new List<HighScore>();
            string[] neigh = data.Split(new string[] { "~F~" }, StringSplitOptions.None);
            foreach (string nei in neigh)
            {
                string[] score = nei.Split('|');
                HighScore scr = new HighScore();
                scr.Rank = Convert.ToInt64(score[0]);
                scr.Name = score[1];
                scr.Score = Convert.ToInt64(score[2]);
                scr.Gold = Convert.ToInt64(score[3]);
                scr.Silver = Convert.ToInt64(score[4]);
                scr.Bronze = Convert.ToInt64(score[5]);
                scr.Completed = Convert.ToInt64(score[6]);
                scr.Device = score[7];
                scr.ID = score[8];

                scores.Add(scr);
            }
            return scores;
        }
        /// <summary>
        /// The ticker is rebuilt in this order: a gold "closest competitors" heading, one row per
        /// neighbor, a "top ten" heading, then one row per top-ten entry. Clearing first means a
        /// repeated sync replaces rows instead of adding to them.
        /// </summary>
        private void LoadScores(List<HighScore> neighbors, List<HighScore> topTen)
        {
            ticScores.Clear();
            TickerItem item = new TickerItem();
            item.BackgroundImage = null;
            // Heading items have no background and zero opacity, so only their label is drawn.
            item.Opacity = 0f;

            Label lbl = new Label();
            lbl.Size = new Size(20, 550);
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(0, 0);
            lbl.Font = Resources.Fonts["fonts/LastNinja14"];
            lbl.Text = "MY CLOSEST COMPETITORS...";
            lbl.Forecolor = Color.Gold;
            lbl.DropShadow = true;
            item.AddControl(lbl);
            ticScores.AddTickerItem(item);

            foreach (HighScore s in neighbors)
            {
                item = this.BuildItemEntry(s, Globals.UniqueID);
                ticScores.AddTickerItem(item);
            }

            item = new TickerItem();
            item.BackgroundImage = null;
            item.Opacity = 0f;

            lbl = new Label();
            lbl.Size = new Size(20, 400);
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(0, 0);
            lbl.Font = Resources.Fonts["fonts/LastNinja14"];
            lbl.Text = "TOP TEN OVERALL...";
            lbl.Forecolor = Color.Gold;
            lbl.DropShadow = true;
            item.AddControl(lbl);
            ticScores.AddTickerItem(item);

            foreach (HighScore t in topTen)
            {
                item = this.BuildItemEntry(t, Globals.UniqueID);
                ticScores.AddTickerItem(item);
            }

            // Switches the shared top area from the status header to the ticker now that rows
            // exist.
            lblHeaderMessage.Visible = false;
            ticScores.Visible = true;


        }
        /// <summary>
        /// Only digits, the characters from 'A' to 'z', and . _ space ! are kept. Everything else,
        /// the reply's separators | and ~ among it, is removed without replacement, so the result
        /// can be shorter or empty.
        /// </summary>
        public string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                // Because the range 'A' to 'z' is continuous, it also keeps the six characters
                // between 'Z' and 'a': [ \ ] ^ _ and the backtick. Every other character,
                // including accented letters, is dropped.
                if ((str[i] >= '0' && str[i] <= '9')
                    || (str[i] >= 'A' && str[i] <= 'z')
                    || (str[i] == '.' || str[i] == '_' || str[i] == ' ' || str[i] == '!'))
                {
                    sb.Append(str[i]);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Builds one leaderboard row. It shows the rank and name on the first line at y 0, the
        /// formatted score at y 30, and three star icons with their counts at y 60. The row is
        /// drawn gold instead of white when it belongs to this device.
        /// </summary>
        private TickerItem BuildItemEntry(HighScore score, string myID)
        {
            Color col = Color.White;
            // The local ID is passed through the same character filter before the comparison; the
            // reply's ID is compared as received.
            if (score.ID == RemoveSpecialCharacters(myID))
                col = Color.Gold;
            TickerItem item = new TickerItem();
            item.BackgroundImage = null;
            item.Opacity = 0f;

            Label lbl = new Label();
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(0, 0);
            lbl.Font = Resources.Fonts["fonts/LastNinja14"];
            lbl.Text = score.Rank + ".";
            // The rank label is as wide as its measured text plus 10, so posX, read back from
            // Size.Width, puts the name and score labels just after the rank. For example, text 30
            // pixels wide gives 40.
            lbl.Size = new Size(20, (int)StringWidth(lbl.Font, lbl.Text) + 10);
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);
            int posX = lbl.Size.Width;

            lbl = new Label();
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(posX, 0);
            lbl.Font = Resources.Fonts["fonts/LastNinja14"];
            lbl.Text = score.Name;
            lbl.Size = new Size(20, (int)StringWidth(lbl.Font, lbl.Text) + 50);
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);

            lbl = new Label();
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(posX, 30);
            lbl.Font = Resources.Fonts["fonts/LastNinja14"];


            // Grouping uses the invariant culture, so 1234567 shows as "1,234,567" on every
            // device. Every digit in "##,#" is optional, so a score of 0 formats as an empty
            // string.
            lbl.Text = score.Score.ToString("##,#", CultureInfo.InvariantCulture);


            lbl.Size = new Size(20, (int)StringWidth(lbl.Font, lbl.Text) + 50);
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);

            PictureBox pb = new PictureBox();
            pb.Size = new Size(30, 30);
            pb.Location = new Point(posX, 60);
            pb.BackgroundImage = Resources.Images["images/star"];
            pb.Backcolor = Color.Gold;
            pb.BorderThickness = 0;
            item.AddControl(pb);

            lbl = new Label();
            lbl.Size = new Size(20, 20);
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            // Each count label starts at its star's X plus the star's 30-pixel width, and at y 65
            // against the star's 60 so the smaller font sits centred on the icon.
            lbl.Location = new Point(pb.Location.X + pb.Size.Width, 65);
            lbl.Font = Resources.Fonts["fonts/LastNinja10"];
            lbl.Text = score.Gold.ToString();
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);

            pb = new PictureBox();
            pb.Size = new Size(30, 30);
            // The stars are spaced 70 pixels apart from posX, which leaves room for a count of a
            // few digits between them.
            pb.Location = new Point(posX + 70, 60);
            pb.BackgroundImage = Resources.Images["images/star"];
            pb.Backcolor = Color.Silver;
            pb.BorderThickness = 0;
            item.AddControl(pb);

            lbl = new Label();
            lbl.Size = new Size(20, 20);
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(pb.Location.X + pb.Size.Width, 65);
            lbl.Font = Resources.Fonts["fonts/LastNinja10"];
            lbl.Text = score.Silver.ToString();
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);

            pb = new PictureBox();
            pb.Size = new Size(30, 30);
            pb.Location = new Point(posX + 140, 60);
            pb.BackgroundImage = Resources.Images["images/star"];
            pb.Backcolor = Color.SandyBrown;
            pb.BorderThickness = 0;
            item.AddControl(pb);

            lbl = new Label();
            lbl.Size = new Size(20, 80);
            lbl.HorizontalAlignment = FenroNia.HorizontalAlignment.Left;
            lbl.Location = new Point(pb.Location.X + pb.Size.Width, 65);
            lbl.Font = Resources.Fonts["fonts/LastNinja10"];
            lbl.Text = score.Bronze.ToString();
            lbl.Forecolor = col;
            lbl.DropShadow = true;
            item.AddControl(lbl);
            return item;
        }
        private float StringWidth(SpriteFont _font, string _text)
        {
            // MeasureString returns the width and height in pixels that the text would take in
            // this font; only the width, X, is used for sizing labels.
            Vector2 v = _font.MeasureString(_text);
            return v.X;
        }
        /// <summary>
        /// One parsed leaderboard record, filled field by field in ParseScores. The defaults are
        /// only seen if a field is never assigned.
        /// </summary>
        private class HighScore
        {
            public string Name = "";
            public long Rank = 0;
            public string Device = "";
            public string ID = "";
            public long Score = 0;
            public long Bronze = 0;
            public long Gold = 0;
            public long Silver = 0;
            public long Completed = 0;

        }
    }
}
