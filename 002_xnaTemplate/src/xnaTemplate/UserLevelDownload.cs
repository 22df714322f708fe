/*
 * Lists user-made level sets from a remote service in eight on-screen slots, lets the player page
 * through them, and opens a confirmation form for the tapped set. A header button picks a search
 * key. That button or a paging arrow starts an asynchronous GetNinjaLevelListAsync call on the
 * shared Globals.torteno_service, and ServiceCallInProgress blocks further requests until the
 * reply is handled. The completion handler passes the delimited reply to HandleLevelListResults,
 * which fills slots in order and stores each set's ID in the Value of that slot's button, name
 * label and rating label. Tapping any of those reads the ID back, closes this form and hands name,
 * device type and ID to Globals.frmUserLevelConfirm.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using FenroNia;
using ShurikenNinjaDroid;
using System.IO.IsolatedStorage;
#endregion

namespace xnaTemplate
{
    /// <summary>
    /// Built entirely in code: the constructor does all setup through InitializeComponents, and the
    /// OnVisible handler resets the screen each time it is shown.
    /// </summary>
    public class UserLevelDownload : Form
    {
        #region Fields

        Label lblHeader;
        Label lblMessage;

        Button cmdMostLevels;
        Button cmdTopRated;
        Button cmdRecentlyUpdated;
        Button cmdNext10;
        Button cmdPrev10;
        Button cmdBack;



        /// <summary>
        /// True from the moment a list request starts until its completion handler finishes or the
        /// start fails. All header and paging handlers do nothing while it is set, so this form has
        /// at most one request outstanding.
        /// </summary>
        private Boolean ServiceCallInProgress = false;
        


        /// <summary>
        /// IDs to highlight. A listed set whose ID appears here, compared as an exact string with
        /// the record's first field, gets gold text and the btnuser images instead of its origin
        /// images.
        /// </summary>
        public List<string> CurrentSets = new List<string>();

        /// <summary>
        /// These lists and lstDevice are parallel: index i in each is the same on-screen slot, 0 to
        /// 7, and InitializeComponents builds them together. Slots 0–3 form the left column and 4–7
        /// the right.
        /// </summary>
        readonly List<Button> lstButtons = new List<Button>();
        readonly List<Label> lstNames = new List<Label>();
        readonly List<Label> lstRatings = new List<Label>();
        readonly List<Label> lstLevels = new List<Label>();
        readonly List<Label> lstDates = new List<Label>();
        readonly List<PictureBox> lstDevice = new List<PictureBox>();

        /// <summary>
        /// Search key of the last header request, or empty before any. The paging buttons resend it
        /// with the new start. A header sets it only after the network check passes.
        /// </summary>
        string last_search = "";
        /// <summary>
        /// Start position sent to the service. It begins at 1 and moves in steps of PerPage, so
        /// with PerPage 8 pages start at 1, 9, 17 and so on.
        /// </summary>
        int CurrentStart = 1;
        /// <summary>
        /// Has to agree with the eight slots. The display loop indexes the slot lists by record
        /// number, and cmdNext10 shows only when exactly 8 records come back.
        /// </summary>
        int PerPage = 8;

        /// <summary>
        /// Shown at first and restored every time the form becomes visible.
        /// </summary>
        string standard_message = "From here you can list user generated level sets by most levels contained in the set, top rated sets, or recenly updated sets.  Just tap a header above to begin.";

        


         #endregion

        #region Initialization

        public UserLevelDownload()
        {
            InitializeComponents();
        }

        public void InitializeComponents()
        {

            // Subscribes to the shared service's completion event. The handler runs for any
            // GetNinjaLevelList call completed on Globals.torteno_service, and after a successful
            // start it is what clears ServiceCallInProgress.
            Globals.torteno_service.GetNinjaLevelListCompleted += new ShurikenNinjaDroid.SGSService.GetNinjaLevelListCompletedEventHandler(torteno_service_GetNinjaLevelListCompleted);

            lblMessage = new Label();
            lblMessage.Location = new Point(20, 100);
            lblMessage.Size = new Size(80, 760);
            lblMessage.HorizontalAlignment = HorizontalAlignment.Center;
            lblMessage.WrapText = true;
            lblMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            lblMessage.Forecolor = Color.White;
            lblMessage.DropShadow = true;
            lblMessage.Text = standard_message;



            // The three header buttons share one style. Their text colour marks the active search
            // in gold and the others in white; OnVisible sets all three to white.
            cmdMostLevels = new Button();
            cmdMostLevels.Location = new Point(295, 10);
            cmdMostLevels.Size = new Size(70, 210);
            cmdMostLevels.UpImage = Resources.Images["images/buttonup"];
            cmdMostLevels.PressedImage = Resources.Images["images/buttondown"];
            cmdMostLevels.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdMostLevels.Forecolor = Color.Gold;
            cmdMostLevels.Text = "Most";
            cmdMostLevels.BorderThickness = 0;
            cmdMostLevels.DropShadow = true;
            cmdMostLevels.DropShadowDistance = 2f;
            cmdMostLevels.LeftClicked += new Control.LeftClickHandler( cmdMostLevels_LeftClicked );


            cmdTopRated = new Button();
            cmdTopRated.Location = new Point(30, 10);
            cmdTopRated.Size = new Size(70, 210);
            cmdTopRated.UpImage = Resources.Images["images/buttonup"];
            cmdTopRated.PressedImage = Resources.Images["images/buttondown"];
            cmdTopRated.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdTopRated.Forecolor = Color.Gold;
            cmdTopRated.Text = "Best";
            cmdTopRated.BorderThickness = 0;
            cmdTopRated.DropShadow = true;
            cmdTopRated.DropShadowDistance = 2f;
            cmdTopRated.LeftClicked += new Control.LeftClickHandler( cmdTopRated_LeftClicked );


            cmdRecentlyUpdated = new Button();
            cmdRecentlyUpdated.Location = new Point(560, 10);
            cmdRecentlyUpdated.Size = new Size(70, 210);
            cmdRecentlyUpdated.UpImage = Resources.Images["images/buttonup"];
            cmdRecentlyUpdated.PressedImage = Resources.Images["images/buttondown"];
            cmdRecentlyUpdated.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdRecentlyUpdated.Forecolor = Color.Gold;
            cmdRecentlyUpdated.Text = "Recent";
            cmdRecentlyUpdated.BorderThickness = 0;
            cmdRecentlyUpdated.DropShadow = true;
            cmdRecentlyUpdated.DropShadowDistance = 2f;
            cmdRecentlyUpdated.LeftClicked += new Control.LeftClickHandler( cmdRecentlyUpdated_LeftClicked );

            // Uses the same arrow image as cmdNext10, mirrored by FlipHoriz. Only
            // HandleLevelListResults sets either paging arrow visible.
            cmdPrev10 = new Button();
            cmdPrev10.Location = new Point(620, 410);
            cmdPrev10.Size = new Size(60, 60);
            cmdPrev10.UpImage = Resources.Images["images/button_continue_green"];
            cmdPrev10.PressedImage = Resources.Images["images/button_continue_green_down"];
            cmdPrev10.Font = Resources.Fonts["fonts/LastNinja10"];
            cmdPrev10.Forecolor = Color.Gold;
            cmdPrev10.DropShadow = true;
            cmdPrev10.DropShadowDistance = 3f;
            cmdPrev10.FlipHoriz = true;
            cmdPrev10.Visible = false;
            cmdPrev10.Text = "";
            cmdPrev10.LeftClicked += new Control.LeftClickHandler( cmdPrev10_LeftClicked );

            cmdNext10 = new Button();
            cmdNext10.Location = new Point(720, 410);
            cmdNext10.Size = new Size(60, 60);
            cmdNext10.UpImage = Resources.Images["images/button_continue_green"];
            cmdNext10.PressedImage = Resources.Images["images/button_continue_green_down"];
            cmdNext10.Font = Resources.Fonts["fonts/LastNinja10"];
            cmdNext10.Forecolor = Color.Gold;
            cmdNext10.DropShadow = true;
            cmdNext10.DropShadowDistance = 3f;
            cmdNext10.Text = "";
            cmdNext10.LeftClicked += new Control.LeftClickHandler( cmdNext10_LeftClicked );

            // Starts hidden; a tap on it is passed to Globals.HandleBackButton.
            cmdBack = new Button();
            cmdBack.Location = new Point(40, 410);
            cmdBack.Size = new Size(60, 60);
            cmdBack.UpImage = Resources.Images["images/button_continue_up"];
            cmdBack.PressedImage = Resources.Images["images/button_continue_down"];
            cmdBack.FlipHoriz = true;
            cmdBack.Enabled = true;
            cmdBack.LeftClicked += new Control.LeftClickHandler( cmdBack_LeftClicked );
            cmdBack.Visible = false;


            // Slot layout with four rows 80 apart per column. For i = 0..3 the slots sit at (10,
            // 90), (10, 170), (10, 250) and (10, 330). After i == 3 the position jumps to (410,
            // 90), so i = 4..7 repeat those rows in the right column.
            int XLoc = 10;
            int YLoc = 90;

            for (int i = 0; i < 8; i++)
            {

                

                // Slot button. Its Value later holds the set ID, and its images are replaced per
                // result according to CurrentSets or the set's origin.
                Button btn = new Button();
                btn.Visible = false;
                btn.Location = new Point(XLoc, YLoc);
                btn.Size = new Size( 60, 60);
                btn.UpImage = Resources.Images["images/filled"];
                btn.PressedImage = Resources.Images["images/filleddown"];
                btn.Font = Resources.Fonts["fonts/LastNinja18"];
                btn.Forecolor = Color.Silver;
                btn.BorderThickness = 0;
                btn.LeftClicked += new Control.LeftClickHandler( btn_LeftClicked );

                AddControl(btn);

                lstButtons.Add(btn);


                // Name label to the right of the button. It is clickable through lbl_LeftClicked,
                // which finds it in lstNames.
                Label lblName = new Label();
                lblName.Visible = false;
                lblName.Location = new Point(XLoc + 80, YLoc);
                lblName.Size = new Size(30, 290);
                lblName.HorizontalAlignment = HorizontalAlignment.Left;
                lblName.WrapText = true;
                lblName.Font = Resources.Fonts["fonts/LastNinja10"];
                lblName.Forecolor = Color.Gold;
                lblName.DropShadow = true;
                lblName.Text = "[NAME]";
                lblName.LeftClicked += new Control.LeftClickHandler(lbl_LeftClicked);
                AddControl(lblName);

                lstNames.Add(lblName);

                // Rating label, 50 below the name. It shows stars only through BackgroundImage. It
                // is also clickable, and lbl_LeftClicked finds it in lstRatings when the lstNames
                // lookup fails.
                lblName = new Label();
                lblName.Visible = false;
                lblName.Location = new Point(XLoc + 80, YLoc + 50);
                lblName.Size = new Size(28, 140);
                lblName.HorizontalAlignment = HorizontalAlignment.Left;
                lblName.WrapText = true;
                lblName.Font = Resources.Fonts["fonts/LastNinja10"];
                lblName.Forecolor = Color.White;
                lblName.DropShadow = true;
                lblName.Text = "";
                lblName.BorderThickness = 0;
                lblName.LeftClicked += new Control.LeftClickHandler(lbl_LeftClicked);
                AddControl(lblName);

                lstRatings.Add(lblName);

                // Level-count label between the name and the rating; not clickable.
                lblName = new Label();
                lblName.Visible = false;
                lblName.Location = new Point(XLoc + 80, YLoc + 25);
                lblName.Size = new Size(30, 220);
                lblName.HorizontalAlignment = HorizontalAlignment.Left;
                lblName.WrapText = false;
                lblName.Font = Resources.Fonts["fonts/LastNinja10"];
                lblName.Forecolor = Color.White;
                lblName.DropShadow = true;
                lblName.Text = "";
                AddControl(lblName);

                lstLevels.Add(lblName);


                // Date label, 200 to the right of the level count on the same row; not clickable.
                lblName = new Label();
                lblName.Visible = false;
                lblName.Location = new Point(XLoc + 280, YLoc + 25);
                lblName.Size = new Size(30, 90);
                lblName.HorizontalAlignment = HorizontalAlignment.Left;
                lblName.WrapText = false;
                lblName.Font = Resources.Fonts["fonts/LastNinja10"];
                lblName.Forecolor = Color.White;
                lblName.DropShadow = true;
                lblName.Text = "";
                AddControl(lblName);

                lstDates.Add(lblName);




                // Device icon beside the button. Its Value holds the device type string that the
                // click handlers pass on, and the phone image is the default.
                PictureBox picDevice = new PictureBox();
                picDevice.Visible = false;
                picDevice.Location = new Point(XLoc + 45, YLoc + 40);
                picDevice.Size = new Size(35, 35);
                picDevice.BackgroundImage = Resources.Images["images/download/phone"];
                AddControl(picDevice);

                lstDevice.Add(picDevice);


                

                YLoc += 80;

                if( i == 3 )
                {
                    XLoc = 410;
                    YLoc = 90;
                }

                

            }

            AddControl( lblMessage );



            AddControl( cmdMostLevels );
            AddControl( cmdTopRated );
            AddControl( cmdRecentlyUpdated );

            AddControl( cmdPrev10 );
            AddControl( cmdNext10 );
            AddControl( cmdBack );


            BackgroundImage = Resources.Images["images/game_wood"];
            BorderThickness = 0;
            BorderColor = Color.Silver;
            Backcolor = Color.Black;

            Location = new Point(0, 0);
            FormStyle = FormStyle.None;
            Size = new Size(480, 800);

           
            // Runs the reset each time the form is shown, so a returning player sees the standard
            // message and no slots from an earlier list.
            OnVisible += new OnVisibleHandler(UserLevelDownload_OnVisible);

        }

        private void cmdBack_LeftClicked(Control sender)
        {
            Globals.HandleBackButton();
        }

        /// <summary>
        /// Sets all header text to white, returns to the first page, hides both arrows, then clears
        /// the slots. last_search is kept.
        /// </summary>
        void UserLevelDownload_OnVisible(Form sender)
        {
            

            cmdMostLevels.Forecolor = Color.White;
            cmdRecentlyUpdated.Forecolor = Color.White;
            cmdTopRated.Forecolor = Color.White;

            CurrentStart = 1;

            cmdNext10.Visible = false;
            cmdPrev10.Visible = false;

            ResetLabels();

            lblMessage.Text = standard_message;
        }

        /// <summary>
        /// Moves back one page and refetches with the stored search key. For example, on the page
        /// starting at 9, CurrentStart becomes 1 and the service is asked for 8 sets from position
        /// 1.
        /// </summary>
        private void cmdPrev10_LeftClicked(Control sender)
        {
            // only process if there is a previous page and another
            // service call is not in progress
            if (ServiceCallInProgress == false && CurrentStart > 1)
            {
                // The CurrentStart > 1 guard keeps this from going below 1 as long as starts stay
                // on 1, 9, 17 and so on.
                CurrentStart -= PerPage;

                ResetLabels();

                lblMessage.Text = "Retrieving level sets...";

                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        // Game name sent with every request: Shuriken, Shuriken Master or Shuriken
                        // Physics depending on Globals.SelectedMode, with
                        // Globals.LevelUploadDebugString appended. For example, MASTER mode gives
                        // "Shuriken Master" followed by that string.
                        string sLevelGame = "Shuriken";

                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                            sLevelGame = "Shuriken Master";
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            sLevelGame = "Shuriken Physics";

                        sLevelGame = sLevelGame + Globals.LevelUploadDebugString;

                        // The call only starts the request; results arrive in
                        // torteno_service_GetNinjaLevelListCompleted. The flag is set after this
                        // line, so if starting throws, the catch runs with the flag still false.
                        Globals.torteno_service.GetNinjaLevelListAsync(sLevelGame, last_search, CurrentStart, PerPage, "YOUR_LEVEL_SERVICE_KEY");

                        ServiceCallInProgress = true;
                    }
                    catch
                    {
                        // On a failed start both arrows are hidden and the flag is cleared, so the
                        // header buttons accept taps again.
                        cmdPrev10.Visible = false;
                        cmdNext10.Visible = false;

                        ServiceCallInProgress = false;
                        lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                    }
                }
                else
                {
                    // With no network the outcome is the same as a failed start, and the service
                    // is never called.
                    cmdPrev10.Visible = false;
                    cmdNext10.Visible = false;

                    ServiceCallInProgress = false;
                    lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                }
            }
        }

        /// <summary>
        /// Moves forward one page. For example, from start 1, CurrentStart becomes 9 and the
        /// service is asked for 8 sets from position 9. There is no upper limit here; the arrow is
        /// shown only after a full page came back.
        /// </summary>
        private void cmdNext10_LeftClicked(Control sender)
        {
            // only process if another service call is not in progress
            if (ServiceCallInProgress == false)
            {
                CurrentStart += PerPage;

                ResetLabels();

                lblMessage.Text = "Retrieving level sets...";

                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        // Same game-name rule as in cmdPrev10_LeftClicked.
                        string sLevelGame = "Shuriken";

                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                            sLevelGame = "Shuriken Master";
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            sLevelGame = "Shuriken Physics";

                        sLevelGame = sLevelGame + Globals.LevelUploadDebugString;

                        Globals.torteno_service.GetNinjaLevelListAsync(sLevelGame, last_search, CurrentStart, PerPage, "YOUR_LEVEL_SERVICE_KEY");

                        ServiceCallInProgress = true;
                    }
                    catch
                    {
                        cmdPrev10.Visible = false;
                        cmdNext10.Visible = false;

                        ServiceCallInProgress = false;
                        lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                    }
                }
                else
                {
                    cmdPrev10.Visible = false;
                    cmdNext10.Visible = false;

                    ServiceCallInProgress = false;
                    lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                }
            }
        }

        /// <summary>
        /// Finds the slot from either a name or a rating label. IndexOf on lstNames returns -1 for
        /// a rating label, so lstRatings is searched next. The slot index gives the name text and
        /// device type, while the ID comes from the tapped label's own Value.
        /// </summary>
        private void lbl_LeftClicked(Control sender)
        {
            int index = lstNames.IndexOf( (Label)sender );

            if (index < 0)
                index = lstRatings.IndexOf((Label)sender);

            if (index > -1)
            {
                string sName = lstNames[index].Text;
                // string.Concat on an object yields an empty string for null, so a slot with no
                // device value passes an empty device type.
                string sDevice = string.Concat(lstDevice[index].Value);
                string sLevelID = string.Concat(sender.Value);

                Globals.g_sounds.GamePlayPlaying = false;

                Manager.Input.Handled = true;
                Globals.g_sounds.PlaySound("sfx/thud1");
                Close();

                // Name, device type and ID reach the confirmation form through properties, all set
                // before Show is called.
                Globals.frmUserLevelConfirm.LevelName = sName;
                Globals.frmUserLevelConfirm.DeviceType = sDevice;
                Globals.frmUserLevelConfirm.LevelID = sLevelID;
                Globals.frmUserLevelConfirm.Show();

                
            }
        }


        /// <summary>
        /// Same hand-off as lbl_LeftClicked, for taps on the slot button itself. The button's Value
        /// holds the set ID, and the name comes from the label at the same index.
        /// </summary>
        private void btn_LeftClicked(Control sender)
        {
            int index = lstButtons.IndexOf((Button)sender);

            if (index > -1)
            {
                string sName = lstNames[index].Text;
                // Empty string when the icon's Value is null, as in lbl_LeftClicked.
                string sDevice = string.Concat(lstDevice[index].Value);
                string sLevelID = string.Concat(sender.Value);

                Globals.g_sounds.GamePlayPlaying = false;

                Manager.Input.Handled = true;
                Globals.g_sounds.PlaySound("sfx/thud1");
                Close();

                Globals.frmUserLevelConfirm.LevelName = sName;
                Globals.frmUserLevelConfirm.DeviceType = sDevice;
                Globals.frmUserLevelConfirm.LevelID = sLevelID;
                Globals.frmUserLevelConfirm.Show();

                
            }
        }

        /// <summary>
        /// Starts a RECENT7 search from the first page. The click sound plays even while a call is
        /// running, but nothing else happens then.
        /// </summary>
        private void cmdRecentlyUpdated_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            if (ServiceCallInProgress == false)
            {
                cmdMostLevels.Forecolor = Color.White;
                cmdRecentlyUpdated.Forecolor = Color.Gold;
                cmdTopRated.Forecolor = Color.White;

                ResetLabels();

                lblMessage.Text = "Retrieving level sets...";

                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        // Paging state is reset only after the network check passes, so without
                        // network the previous search key and start remain.
                        CurrentStart = 1;
                        last_search = "RECENT7";

                        

                        string sLevelGame = "Shuriken";

                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                            sLevelGame = "Shuriken Master";
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            sLevelGame = "Shuriken Physics";

                        sLevelGame = sLevelGame + Globals.LevelUploadDebugString;

                        // Passes the literal key and start 1, matching the values just stored, so
                        // the paging buttons continue this search.
                        Globals.torteno_service.GetNinjaLevelListAsync(sLevelGame, "RECENT7", 1, PerPage, "YOUR_LEVEL_SERVICE_KEY");
                        ServiceCallInProgress = true;
                    }
                    catch
                    {
                        ServiceCallInProgress = false;
                        lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                    }
                }
                else
                {
                    ServiceCallInProgress = false;
                    lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                }
            }
        }

        /// <summary>
        /// Starts a TOP7 search with the same flow as cmdRecentlyUpdated_LeftClicked, highlighting
        /// Best.
        /// </summary>
        private void cmdTopRated_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            if (ServiceCallInProgress == false)
            {
                cmdMostLevels.Forecolor = Color.White;
                cmdRecentlyUpdated.Forecolor = Color.White;
                cmdTopRated.Forecolor = Color.Gold;

                ResetLabels();

                lblMessage.Text = "Retrieving level sets...";

                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        CurrentStart = 1;
                        last_search = "TOP7";

                        

                        string sLevelGame = "Shuriken";

                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                            sLevelGame = "Shuriken Master";
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            sLevelGame = "Shuriken Physics";

                        sLevelGame = sLevelGame + Globals.LevelUploadDebugString;

                        Globals.torteno_service.GetNinjaLevelListAsync(sLevelGame, "TOP7", 1, PerPage, "YOUR_LEVEL_SERVICE_KEY");
                        ServiceCallInProgress = true;
                    }
                    catch
                    {
                        ServiceCallInProgress = false;
                        lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                    }
                }
                else
                {
                    ServiceCallInProgress = false;
                    lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                }
            }
        }


        /// <summary>
        /// Starts a MOST7 search with the same flow as cmdRecentlyUpdated_LeftClicked, highlighting
        /// Most.
        /// </summary>
        private void cmdMostLevels_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            // only process if another service call is not in progress
            if (ServiceCallInProgress == false)
            {
                cmdMostLevels.Forecolor = Color.Gold;
                cmdRecentlyUpdated.Forecolor = Color.White;
                cmdTopRated.Forecolor = Color.White;

                ResetLabels();

                lblMessage.Text = "Retrieving level sets...";

                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        CurrentStart = 1;
                        last_search = "MOST7";

                        string sLevelGame = "Shuriken";

                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                            sLevelGame = "Shuriken Master";
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            sLevelGame = "Shuriken Physics";

                        sLevelGame = sLevelGame + Globals.LevelUploadDebugString;

                        Globals.torteno_service.GetNinjaLevelListAsync(sLevelGame, "MOST7", 1, PerPage, "YOUR_LEVEL_SERVICE_KEY");
                        ServiceCallInProgress = true;
                    }
                    catch
                    {
                        ServiceCallInProgress = false;
                        lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                    }
                }
                else
                {
                    ServiceCallInProgress = false;
                    lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                }
            }
        }

        /// <summary>
        /// Hides all eight slots and clears their rating images and the ID Values of buttons, names
        /// and ratings, so a hidden slot holds no set ID. Name text and device Value are left as
        /// they are; HandleLevelListResults overwrites both for each slot it fills.
        /// </summary>
        private void ResetLabels()
        {
            for (int i = 0; i < 8; i++)
            {
                lstButtons[i].Visible = false;
                lstNames[i].Visible = false;
                lstRatings[i].Visible = false;
                lstLevels[i].Visible = false;
                lstDates[i].Visible = false;
                lstDevice[i].Visible = false;

                lstRatings[i].BackgroundImage = null;

                lstButtons[i].Value = null;
                lstNames[i].Value = null;
                lstRatings[i].Value = null;
            }
        }

        /// <summary>
        /// Completion handler for the shared service's list request. On success the reply string
        /// goes to HandleLevelListResults, which clears ServiceCallInProgress.
        /// </summary>
        private void torteno_service_GetNinjaLevelListCompleted(object sender, ShurikenNinjaDroid.SGSService.GetNinjaLevelListCompletedEventArgs e)
        {
            // A failed call has no result to read; it is reported as a failed start is.
            if (e.Error != null)
            {
                cmdPrev10.Visible = false;
                cmdNext10.Visible = false;

                ServiceCallInProgress = false;
                lblMessage.Text = "Sorry, we failed to retrieve level sets.  Please try again later.";
                return;
            }
            HandleLevelListResults(e.Result);
        }




        /// <summary>
        /// Parses the reply. Records are separated by |R| and fields by ~F~, in the order ID, name,
        /// level count, rating, date, then origin and device type when a record has more than six
        /// fields. An empty reply leaves the slots hidden and the message blank. Example: "12~F~
        /// ~F~5~F~3~F~x" gives ID 12, name "Unnamed 12", 5 levels, three stars, date x, and empty
        /// origin and device type.
        /// </summary>
        private void HandleLevelListResults(string serviceResult)
        {
            // Clears the "Retrieving" text; it stays empty whether or not records come back.
            lblMessage.Text = "";

            if (serviceResult != "")
            {
                // converts the result to a string array via delim

                List<string> lstID = new List<string>();
                List<string> lstName = new List<string>();
                List<string> lstLevelCount = new List<string>();
                List<string> lstRating = new List<string>();
                List<string> lstDate = new List<string>();
                List<string> lstDeviceType = new List<string>();
                List<string> lstOrigin = new List<string>();

                

                // Each piece between |R| markers is one set, taken in the order the service sent
                // them.
                string[] saResults = serviceResult.Split(new string[] { "|R|" }, StringSplitOptions.None);

                foreach (string result in saResults)
                {
                    string[] record = result.Split(new string[] { "~F~" }, StringSplitOptions.None);

                    lstID.Add(record[0]);
                    // Names are trimmed, and a blank one becomes "Unnamed " plus the ID, so a
                    // filled slot never shows an empty name.
                    string levelsetname = record[1].Trim();

                    if(levelsetname == "")
                    {
                        levelsetname = "Unnamed " + record[0];
                    }

                    lstName.Add(levelsetname);
                    lstLevelCount.Add(record[2]);
                    lstRating.Add(record[3]);
                    lstDate.Add(record[4]);


                    // Origin and device type are read only when there are at least seven fields.
                    // Shorter records get empty strings, which later select no origin image and
                    // the phone icon.
                    if( record.Length > 6)
                    {
                        
                        // Upper-cased so the later origin checks match regardless of case.
                        lstOrigin.Add( record[5].ToUpper() );
                        lstDeviceType.Add(record[6].Trim() ?? "");
                    }
                    else
                    {
                        lstOrigin.Add("");
                        lstDeviceType.Add("");
                    }
                    

                    
                }


                // Fills one slot per record, slot i for record i, and makes each filled slot
                // visible.
                for (int i = 0; i < lstID.Count; i++)
                {
                    lstButtons[i].Visible = true;
                    lstNames[i].Visible = true;
                    lstRatings[i].Visible = true;
                    lstLevels[i].Visible = true;
                    lstDates[i].Visible = true;
                    lstDevice[i].Visible = true;

                    // A set whose ID is in CurrentSets gets gold text and the btnuser images, and
                    // its origin is not checked.
                    if (CurrentSets.Contains(lstID[i]))
                    {
                        lstButtons[i].UpImage = Resources.Images["images/btnuserup"];
                        lstButtons[i].PressedImage = Resources.Images["images/btnuserdown"];
                        lstButtons[i].Forecolor = Color.Gold;
                    }
                    else
                    {
                        lstButtons[i].Forecolor = Color.White;

                        // PHYSICS is tested before MASTER, so an origin containing both gets the
                        // physics images. Only an origin of exactly SHURIKEN gets the classic
                        // images; any other origin keeps the images the button already had.
                        if (lstOrigin[i].Contains("PHYSICS"))
                        {
                            lstButtons[i].UpImage = Resources.Images["images/btnshintoup"];
                            lstButtons[i].PressedImage = Resources.Images["images/btnshintodown"];
                        }
                        else if (lstOrigin[i].Contains("MASTER"))
                        {
                            lstButtons[i].UpImage = Resources.Images["images/btnmasterup"];
                            lstButtons[i].PressedImage = Resources.Images["images/btnmasterdown"];
                        }
                        else if (lstOrigin[i] == "SHURIKEN")
                        {
                            lstButtons[i].UpImage = Resources.Images["images/btnclassicup"];
                            lstButtons[i].PressedImage = Resources.Images["images/btnclassicdown"];
                        }
                    }

                    lstNames[i].Text = lstName[i];

                    // The rating must be exactly "1" to "5" to show stars. Anything else, such as
                    // "0", " 3" or "3.5", clears the image.
                    switch (lstRating[i])
                    {
                        case "1":
                            lstRatings[i].BackgroundImage = Resources.Images["images/download/1star"];
                            break;

                        case "2":
                            lstRatings[i].BackgroundImage = Resources.Images["images/download/2star"];
                            break;

                        case "3":
                            lstRatings[i].BackgroundImage = Resources.Images["images/download/3star"];
                            break;

                        case "4":
                            lstRatings[i].BackgroundImage = Resources.Images["images/download/4star"];
                            break;

                        case "5":
                            lstRatings[i].BackgroundImage = Resources.Images["images/download/5star"];
                            break;

                        default:
                            lstRatings[i].BackgroundImage = null;
                            break;
                    }

                    // For example, a count field of 12 shows "12 LVLs".
                    lstLevels[i].Text = lstLevelCount[i] + " LVLs";
                    lstDates[i].Text = lstDate[i];

                    // Kept on the icon so the click handlers can pass the device type to the
                    // confirmation form.
                    lstDevice[i].Value = lstDeviceType[i];

                    // WIN8, IOS and ANDROID get their own icons; WP7, empty and any other value
                    // show the phone icon.
                    if (lstDeviceType[i] == "WIN8")
                    {
                        lstDevice[i].BackgroundImage = Resources.Images["images/download/pc"];
                    }
                    else if (lstDeviceType[i] == "WP7" || lstDeviceType[i] == "" )
                    {
                        lstDevice[i].BackgroundImage = Resources.Images["images/download/phone"];
                    }
                    else if (lstDeviceType[i] == "IOS")
                    {
                        lstDevice[i].BackgroundImage = Resources.Images["images/download/ios"];
                    }
                    else if (lstDeviceType[i] == "ANDROID")
                    {
                        lstDevice[i].BackgroundImage = Resources.Images["images/download/droid"];
                    }
                    else
                    {
                        lstDevice[i].BackgroundImage = Resources.Images["images/download/phone"];
                    }

                    
                    // The set ID goes on all three clickable controls of the slot, and the click
                    // handlers read it back from the tapped control's Value.
                    lstButtons[i].Value = lstID[i];
                    lstNames[i].Value = lstID[i];
                    lstRatings[i].Value = lstID[i];
                }

                // The back arrow shows on any page past the first, for example start 9.
                if (CurrentStart <= 1)
                {
                    cmdPrev10.Visible = false;
                }
                else
                {
                    cmdPrev10.Visible = true;
                }


                // A full page of 8 shows the next arrow; a shorter page hides it and ends forward
                // paging.
                if (lstID.Count == 8)
                {
                    cmdNext10.Visible = true;
                }
                else
                {
                    cmdNext10.Visible = false;
                }
            }

            // Cleared for every completed reply, empty or not, so the headers and arrows accept
            // taps again.
            ServiceCallInProgress = false;
        }



        #endregion

    }
}
