/*
 * Shows one set of custom levels as a swipeable grid of numbered tiles. In editing mode it offers
 * an add tile, renaming and uploading; for a downloaded set it offers star rating, reporting and
 * deletion. Each time the form becomes visible, LevelSelect_OnVisible sets which controls show,
 * rebuilds the tiles through LoadLevels and moves the pager to the page of the current level. The
 * Editable flag and the Levels and Scores objects must be set by the caller before showing,
 * because every rebuild reads them. Tapping a tile closes this form and opens the designer, a
 * level's message form or the game. Rename, upload, rate and delete first open a prompt and act in
 * its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using FenroNia;
using System.IO.IsolatedStorage;
using System.IO;
using System.Xml.Serialization;

namespace xnaTemplate
{
    /// <summary>
    /// Form for one custom level set; the same instance serves both the editing view and the
    /// played-download view, chosen by Editable.
    /// </summary>
    public class DesignLevels : Form
    {
        /// <summary>
        /// Tiles, page bullets and completion stars built by a layout pass are kept here so the
        /// next pass can remove them from the form before rebuilding.
        /// </summary>
        private readonly List<Label> lstLevels = new List<Label>();
        private readonly List<PictureBox> lstPages = new List<PictureBox>();
        private readonly List<PictureBox> lstStars = new List<PictureBox>();
        private readonly List<PictureBox> pbRatings = new List<PictureBox>();
        /// <summary>
        /// Index of the first level on each page, filled by LoadLevelPages; entry 0 is always 0, so
        /// there is always at least one page bullet.
        /// </summary>
        private readonly List<int> PageReference = new List<int>();
        private readonly Color defaultColor = Color.White;
        private string agreement_text = "By choosing to upload your levels, you agree to give up all creative rights and allow GardaTia Games to use these levels in future updates with little to no citing of the original author.\r\n\r\nDo you still wish to upload?";
        private Button cmdBack;
        private Button cmdDelete;
        private Button cmdNameChange;
        private Button cmdReportAbuse;
        private Button cmdUpload;
        /// <summary>
        /// Animating, CurrentPage and ShiftDirection are public state that callers may read or set;
        /// within this class only CurrentPage is touched, reset to 0 on each show.
        /// </summary>
        public bool Animating;
        public int CurrentPage;
        private float dropShadowDistance = 2f;
        /// <summary>
        /// Selects the editing view (name, rename, upload, add tile) over the download view
        /// (rating, report, delete); read on every show and every tap.
        /// </summary>
        public bool Editable;
        private Label lblHeader;
        private Label lblMaxMessage;
        private Label lblNameHeader;
        private Label lblNameValue;
        private Label lblRateHeader;
        private string levelFontName = "fonts/LastNinja20";
        public CustomLevels Levels = new CustomLevels();
        private Color lockedColor = Color.White;
        private Color recentColor = Color.Orange;
        public CustomScores Scores = new CustomScores();
        public int ShiftDirection;
        private int pages;
        /// <summary>
        /// Holds the star count (1 to 5) picked by a tap until the confirmation box calls
        /// rateClicked.
        /// </summary>
        private int rating_selected;
        /// <summary>
        /// Pager that owns the level buttons built by LoadLevels and handles swiping between pages
        /// of them.
        /// </summary>
        private SwipePager spLevels;

        public DesignLevels()
        {
            InitializeComponents();
        }

        /// <summary>
        /// Builds every fixed control once; the level tiles are not built here but on each show,
        /// since they depend on Levels and Editable.
        /// </summary>
        public void InitializeComponents()
        {
            lblHeader = new Label();
            lblHeader.Location = new Point(0, 10);
            lblHeader.Size = new Size(80, 800);
            lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
            lblHeader.Font = Resources.Fonts["fonts/LastNinja18"];
            lblHeader.Forecolor = Color.Gold;
            lblHeader.DropShadow = true;
            lblHeader.Text = "CUSTOM LEVELS";

            lblMaxMessage = new Label();
            lblMaxMessage.Location = new Point(10, 60);
            lblMaxMessage.Size = new Size(80, 300);
            lblMaxMessage.HorizontalAlignment = HorizontalAlignment.Left;
            lblMaxMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            lblMaxMessage.Forecolor = Color.White;
            lblMaxMessage.DropShadow = true;
            lblMaxMessage.Text = "MAX LEVELS REACHED!";
            lblMaxMessage.Visible = false;

            lblNameHeader = new Label();
            lblNameHeader.Location = new Point(130, 420);
            lblNameHeader.Size = new Size(40, 800);
            lblNameHeader.HorizontalAlignment = HorizontalAlignment.Left;
            lblNameHeader.Font = Resources.Fonts["fonts/JingJing20"];
            lblNameHeader.Forecolor = Color.Silver;
            lblNameHeader.DropShadow = true;
            lblNameHeader.Text = "NAME:";

            lblNameValue = new Label();
            lblNameValue.Location = new Point(240, 420);
            lblNameValue.Size = new Size(40, 800);
            lblNameValue.HorizontalAlignment = HorizontalAlignment.Left;
            lblNameValue.Font = Resources.Fonts["fonts/JingJing20"];
            lblNameValue.Forecolor = Color.Gold;
            lblNameValue.DropShadow = true;
            lblNameValue.Text = "NAME VALUE GOES HERE";

            // Rename and Delete share the same position; LevelSelect_OnVisible shows exactly one
            // of them, so they never overlap on screen.
            cmdNameChange = new Button();
            cmdNameChange.Size = new Size(60, 180);
            cmdNameChange.Location = new Point(575, 400);
            cmdNameChange.UpImage = Resources.Images["images/buttonup"];
            cmdNameChange.PressedImage = Resources.Images["images/buttondown"];
            cmdNameChange.Forecolor = Color.White;
            cmdNameChange.Text = "Rename";
            cmdNameChange.DropShadow = true;
            cmdNameChange.DropShadowDistance = 3;
            cmdNameChange.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdNameChange.BorderThickness = 0;
            cmdNameChange.LeftClicked += cmdNameChange_LeftClicked;

            lblRateHeader = new Label();
            lblRateHeader.Location = new Point(0, 400);
            lblRateHeader.Size = new Size(80, 800);
            lblRateHeader.HorizontalAlignment = HorizontalAlignment.Center;
            lblRateHeader.Font = Resources.Fonts["fonts/LastNinja14"];
            lblRateHeader.Forecolor = Color.White;
            lblRateHeader.DropShadow = true;
            lblRateHeader.Text = "Rate This Set";

            cmdUpload = new Button();
            cmdUpload.Size = new Size(60, 180);
            cmdUpload.Location = new Point(575, 15);
            cmdUpload.UpImage = Resources.Images["images/buttonup"];
            cmdUpload.PressedImage = Resources.Images["images/buttondown"];
            cmdUpload.Forecolor = Color.LimeGreen;
            cmdUpload.Text = "Upload";
            cmdUpload.DropShadow = true;
            cmdUpload.DropShadowDistance = 3;
            cmdUpload.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdUpload.BorderThickness = 0;
            cmdUpload.LeftClicked += cmdUpload_LeftClicked;

            cmdReportAbuse = new Button();
            cmdReportAbuse.Size = new Size(70, 190);
            cmdReportAbuse.Location = new Point(10, 400);
            cmdReportAbuse.UpImage = Resources.Images["images/buttonup"];
            cmdReportAbuse.PressedImage = Resources.Images["images/buttondown"];
            cmdReportAbuse.Forecolor = Color.Gold;
            cmdReportAbuse.Text = "Report";
            cmdReportAbuse.DropShadow = true;
            cmdReportAbuse.DropShadowDistance = 3;
            cmdReportAbuse.Font = Resources.Fonts["fonts/LastNinja30"];
            cmdReportAbuse.BorderThickness = 0;
            cmdReportAbuse.LeftClicked += cmdReportAbuse_LeftClicked;

            cmdDelete = new Button();
            cmdDelete.Location = new Point(575, 400);
            cmdDelete.Size = new Size(60, 180);
            cmdDelete.UpImage = Resources.Images["images/buttonup"];
            cmdDelete.PressedImage = Resources.Images["images/buttondown"];
            cmdDelete.Forecolor = Color.Red;
            cmdDelete.Text = "Delete";
            cmdDelete.DropShadow = true;
            cmdDelete.DropShadowDistance = 3;
            cmdDelete.Font = Resources.Fonts["fonts/LastNinja20"];
            cmdDelete.BorderThickness = 0;
            cmdDelete.LeftClicked += cmdDelete_LeftClicked;

            cmdBack = new Button();
            cmdBack.Location = new Point(40, 410);
            cmdBack.Size = new Size(60, 60);
            cmdBack.UpImage = Resources.Images["images/button_continue_up"];
            cmdBack.PressedImage = Resources.Images["images/button_continue_down"];
            cmdBack.FlipHoriz = true;
            cmdBack.Enabled = true;
            cmdBack.LeftClicked += cmdBack_LeftClicked;
            cmdBack.Visible = false;

            // Five rating stars 40 apart, centred near x 400: start = 400 - 200/2 = 300, giving
            // stars at 300, 340, 380, 420 and 460. Each shares pb_LeftClicked, which finds its
            // star count from its position in pbRatings.
            int distance = 200;
            int start = (400 - (distance / 2));

            for (int i = 0; i < 5; i++)
            {
                var pb = new PictureBox();
                pb.Size = new Size(32, 32);
                pb.Location = new Point(start, 430);
                pb.BackgroundImage = Resources.Images["images/star"];
                pb.Backcolor = Color.White;
                pb.BorderThickness = 0;
                pb.LeftClicked += pb_LeftClicked;

                AddControl(pb);
                pbRatings.Add(pb);

                start += 40;
            }

            // The pager itself is not added to the form; each button it holds is added separately
            // in LoadLevels so the form draws it and passes input to it.
            spLevels = new SwipePager();
            spLevels.Position = new Vector2(10, 90);
            spLevels.Size = new Vector2(760, 330);
            spLevels.EntryTapped += spLevels_EntryTapped;

            AddControl(lblHeader);
            AddControl(lblMaxMessage);
            AddControl(lblNameHeader);
            AddControl(lblNameValue);
            AddControl(cmdNameChange);
            AddControl(lblRateHeader);
            AddControl(cmdUpload);
            AddControl(cmdDelete);
            AddControl(cmdBack);

            BackgroundImage = Resources.Images["images/game_wood"];
            Backcolor = Color.Black;
            Location = new Point(0, 0);
            BorderThickness = 0;
            FormStyle = FormStyle.None;
            Size = new Size(480, 800);

            // Hooking OnVisible makes the whole view rebuild on every show, so changes to Levels,
            // Scores or Editable made while hidden take effect.
            OnVisible += LevelSelect_OnVisible;
        }

        private void cmdBack_LeftClicked(Control sender)
        {
            Globals.HandleBackButton();
        }

        /// <summary>
        /// Deletion only happens if the user confirms; deleteClicked does the work.
        /// </summary>
        private void cmdDelete_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/warning");
            MessageBox.ShowYesNoBox(null, "Delete Set", "Are you sure you want to delete this entire level set?", deleteClicked);
        }


        private void cmdReportAbuse_LeftClicked(Control sender)
        {
        }

        /// <summary>
        /// Opens the on-screen keyboard asynchronously; the typed text arrives later in
        /// GetTypedChars, not in this method.
        /// </summary>
        private void cmdNameChange_LeftClicked(Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");
            Guide.BeginShowKeyboardInput(PlayerIndex.One,
                                          "Name Your Set",
                                          "Give your level set a name so you can upload it.",
                                          "",
                                           new AsyncCallback(GetTypedChars),
                                           null);
        }

        /// <summary>
        /// A rating of 0 or less means the set has not been rated yet; once MyRating is 1 or more,
        /// star taps do nothing. The tapped star's position gives the count, e.g. the third star
        /// gives rating_selected = 3.
        /// </summary>
        private void pb_LeftClicked(Control sender)
        {
            if (Levels.MyRating < 1)
            {
                rating_selected = pbRatings.IndexOf((PictureBox) sender) + 1;
                MessageBox.ShowYesNoBox(null, "Confirm Rating", "Rate as " + rating_selected + " star(s)?\r\n\r\nTo keep things fair, we only allow users to rate a level set once.  Once you tap 'Yes', you will be unable to change this rating.", rateClicked);
            }
        }

        private void cmdUpload_LeftClicked(Control sender)
        {
            // An empty name blocks the upload. A cancelled rename leaves the name unchanged.
            if (Levels.Name == "")
            {
                Globals.g_sounds.PlaySound("sfx/warning");
                MessageBox.ShowOKBox(null, "Name Required", "You must name your level set before you can upload it.");
                return;
            }
            Globals.g_sounds.PlaySound("sfx/thud1");
            MessageBox.ShowYesNoBox(null, "Upload Levels", agreement_text, uploadClicked);
        }

        /// <summary>
        /// Button index 1 is the Yes answer of the agreement box; any other answer leaves without
        /// uploading.
        /// </summary>
        private void uploadClicked(int buttonIndex)
        {
            if (buttonIndex == 1)
            {
                // The whole set is sent as one XML string, produced by the same serializer that
                // SaveDownloaded uses for local files.
                var xmlizer = new XmlSerializer(Levels.GetType());
                var writer = new StringWriter();
                xmlizer.Serialize(writer, Levels);

                // The type label tells the server which game mode the set belongs to; modes other
                // than MASTER and PHYSICS keep the plain label. Globals.LevelUploadDebugString is
                // appended in every case.
                string strType = "Shuriken";
                if (Globals.SelectedMode == VersionOfGame.MASTER)
                    strType = "Shuriken Master";
                else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    strType = "Shuriken Physics";

                strType += Globals.LevelUploadDebugString;

                string gameVer = "";

                gameVer = "ANDROID";

                // With no network the upload is skipped without any message to the user; the catch
                // only covers exceptions thrown while starting the async call, not its later
                // result.
                if (Globals.isNetWorkAvailable())
                {
                    try
                    {
                        Globals.torteno_service.UploadLevelsWithTypeAsync(Globals.UniqueID, strType, Levels.Name, writer.ToString(), "YOUR_SERVICE_KEY", gameVer);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void messageCallback(IAsyncResult ar)
        {
            Guide.EndShowMessageBox(ar);
        }

        /// <summary>
        /// Button index 1 is Yes. Removes the set's file and its score file, which shares the base
        /// name with a .usc extension, then returns to the user levels list.
        /// </summary>
        private void deleteClicked(int buttonIndex)
        {
            if (buttonIndex == 1)
            {
                string filename = Levels.FileName;

                using var store = IsolatedStorageFile.GetUserStoreForApplication();

                // GetFileNames treats the argument as a search pattern, so the exact name is also
                // checked in the result before deleting; a missing file is skipped, not treated as
                // an error.
                string[] files = store.GetFileNames(filename);
                List<string> result = new List<string>(files);
                if (files != null && files.Length > 0 && result.Contains(filename))
                {
                    store.DeleteFile(filename);
                }

                // FileName must contain a '.', because IndexOf returning -1 would make Substring
                // throw. The text before the first '.' gets ".usc" appended, so "12.a.b" becomes
                // "12.usc".
                filename = filename.Substring(0, filename.IndexOf('.')) + ".usc";

                files = store.GetFileNames(filename);
                result = new List<string>(files);
                if (files != null && files.Length > 0 && result.Contains(filename))
                {
                    store.DeleteFile(filename);
                }

                // The form is closed before the list is shown, so the deleted set is not left on
                // screen.
                Close();
                Globals.frmUserLevels.Show();
            }
        }

        /// <summary>
        /// Button index 1 is Yes. The rating is stored on the set even if the server call fails, so
        /// the one-rating-per-set rule still holds offline.
        /// </summary>
        private void rateClicked(int buttonIndex)
        {
            if (buttonIndex == 1)
            {
                Levels.MyRating = rating_selected;

                try
                {
                    // The set's id on the server is the file name before the first '.', parsed as
                    // a 64-bit number; a name with no '.' or a non-numeric prefix throws, which
                    // the empty catch absorbs, and the server is not told.
                    string filename = Levels.FileName.Substring(0, Levels.FileName.IndexOf('.'));
                    if (Globals.isNetWorkAvailable())
                    {
                        Globals.torteno_service.RateLevelAsync(Convert.ToInt64(filename), rating_selected, "YOUR_SERVICE_KEY");
                    }
                }
                catch { }

                // Writing the set back to its own file keeps MyRating on disk, so the set stays
                // locked to this rating after a restart.
                SaveDownloaded(Levels, Levels.FileName);

                // Fills stars from the left up to the rating: with MyRating 3, indices 0, 1 and 2
                // turn gold and 3 and 4 stay white.
                for (var i = 0; i < 5; i++)
                {
                    PictureBox pb = pbRatings[i];
                    pb.Visible = true;

                    if (i <= (Levels.MyRating - 1))
                    {
                        pb.Backcolor = Color.Gold;
                    }
                    else
                    {
                        pb.Backcolor = Color.White;
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the set to XML and overwrites the file at path; FileMode.Create truncates an
        /// existing file. The text is written as UTF-16 with a byte-order mark, so any reader must
        /// decode it that way.
        /// </summary>
        public void SaveDownloaded(CustomLevels data, string path)
        {
            var xmlizer = new XmlSerializer(data.GetType());
            var writer = new StringWriter();
            xmlizer.Serialize(writer, data);

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, store))
                {
                    using (var sw = new StreamWriter(file, Encoding.Unicode))
                    {
                        sw.Write(writer.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Runs as the keyboard callback from cmdNameChange_LeftClicked; it must call
        /// EndShowKeyboardInput with the same async result to get the text.
        /// </summary>
        protected void GetTypedChars(IAsyncResult r)
        {
            // The keyboard result may be null when the input is cancelled. A cancelled or empty
            // answer leaves the name as it was.
            string newname = Guide.EndShowKeyboardInput(r);

            if (String.IsNullOrEmpty(newname))
            {
                return;
            }
            else
            {
                // Trimming comes before stripping, so inner spaces survive: "  My Set!! " becomes
                // "My Set". A name made only of symbols ends up empty, which the label shows as
                // [UNNAMED] and which blocks upload.
                newname = newname.Trim();
                newname = RemoveSpecialCharacters(newname);
            }

            // Names are capped at 25 characters after cleaning, so a 30-character name keeps its
            // first 25.
            if (newname.Length > 25)
                newname = newname.Substring(0, 25);

            Levels.Name = newname;

            // Save levels
            GameLevels gameLevels = new GameLevels();
            gameLevels.SaveCustom();

            UpdateNameLabel();
        }

        /// <summary>
        /// Keeps letters, digits and plain spaces only; Char.IsLetterOrDigit accepts any Unicode
        /// letter or digit, so accented letters stay while punctuation, tabs and line breaks are
        /// dropped.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                if (Char.IsLetterOrDigit(str[i]) || str[i] == ' ')
                    sb.Append(str[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// An empty name is shown as a placeholder rather than a blank label; Levels.Name itself is
        /// left empty.
        /// </summary>
        private void UpdateNameLabel()
        {
            string strName = Levels.Name;
            if (strName == "")
            {
                strName = "[UNNAMED]";
            }
            lblNameValue.Text = strName;
        }

        /// <summary>
        /// Lays out plain label tiles on a fixed grid across pages placed side by side at 800-pixel
        /// offsets, builds one bullet per page and records each page's first level in
        /// PageReference.
        /// </summary>
        public void LoadLevelPages()
        {
            // Tiles from an earlier layout are removed from the form before the lists are cleared,
            // so rebuilding does not leave stale controls behind.
            foreach (Control control in lstLevels)
            {
                RemoveControl(control);
            }

            foreach (Control control in lstPages)
            {
                RemoveControl(control);
            }

            foreach (Control control in lstStars)
            {
                RemoveControl(control);
            }

            lstLevels.Clear();
            lstPages.Clear();
            lstStars.Clear();
            PageReference.Clear();

            pages = 0;

            int page = 0;
            int col = 0;
            int x = 20;
            int y = 115;

            PageReference.Add(0);

            // The add tile appears only while the set has fewer than 42 levels, and it takes the
            // first grid slot, so the first page then holds one level fewer.
            if (Editable && Levels.Collection.Count < 42)
            {
                Label lblNew = new Label();
                lblNew.Size = new Size(80, 80);
                lblNew.Location = new Point(page * 800 + x, y);
                lblNew.Font = Resources.Fonts["fonts/JingJing50"];
                lblNew.Forecolor = Color.Silver;
                lblNew.DropShadow = true;
                lblNew.Text = "+";
                lblNew.HorizontalAlignment = HorizontalAlignment.Center;
                lblNew.VerticalAlignment = VerticalAlignment.Center;
                lblNew.BackgroundImage = Resources.Images["images/filled"];
                lblNew.Value = "+";
                lblNew.LeftClicked += lbl_LeftClicked;

                var picNewStar = new PictureBox();
                picNewStar.Visible = false;
                picNewStar.Size = new Size(32, 32);
                picNewStar.Location = new Point(page * 800 + x + 50, y + 50);
                picNewStar.BorderThickness = 0;
                picNewStar.BackgroundImage = Resources.Images["images/star"];
                picNewStar.Backcolor = Color.Gold;

                lstLevels.Add(lblNew);
                lstStars.Add(picNewStar);
                AddControl(lblNew);
                AddControl(picNewStar);

                // Each tile advances x by 110 (80 wide plus a 30 gap); the wrap test at x > 760
                // allows tiles at x 20, 130, ..., 680, i.e. seven per row.
                x += lblNew.Size.Width + 30;
            }

            for (int i = 0; i < Levels.Collection.Count; i++)
            {
                Label lbl = new Label();
                lbl.Size = new Size(80, 80);
                lbl.Location = new Point(page * 800 + x, y);
                lbl.Font = Resources.Fonts["fonts/JingJing20"];
                lbl.Forecolor = Color.Silver;
                lbl.DropShadow = true;
                lbl.Text = (i + 1).ToString();
                lbl.HorizontalAlignment = HorizontalAlignment.Center;
                lbl.VerticalAlignment = VerticalAlignment.Center;
                lbl.BackgroundImage = Resources.Images["images/filled"];
                lbl.Value = i.ToString();
                lbl.LeftClicked += lbl_LeftClicked;

                var picStar = new PictureBox();
                picStar.Visible = false;
                picStar.Size = new Size(32, 32);
                picStar.Location = new Point(page * 800 + x + 50, y + 50);
                picStar.BorderThickness = 0;
                picStar.BackgroundImage = Resources.Images["images/star"];
                picStar.Backcolor = Color.Gold;

                // A completion star shows when the level has a recorded throw count that is no
                // more than its Difficulty; a count of -1 fails the first test, so the star stays
                // hidden.
                int throwsUsed = Scores.ThrowsUsed(i);
                if (throwsUsed > -1 && throwsUsed <= Levels.Collection[i].Difficulty)
                {
                    picStar.Visible = true;
                }

                // Only in the download view does a recorded high score (anything above -1) turn
                // the number gold.
                long hs = Scores.HighScore(i);
                if (Editable == false)
                {
                    if (hs > -1)
                    {
                        lbl.Forecolor = Color.Gold;
                    }
                    else
                    {
                        lbl.Forecolor = Color.Silver;
                    }
                }

                lstLevels.Add(lbl);
                lstStars.Add(picStar);
                AddControl(lbl);
                AddControl(picStar);

                x += lbl.Size.Width + 30;

                // col counts finished rows; after three rows of seven (21 tiles) a new page
                // starts. For 25 levels and no add tile the break happens after index 20, so
                // PageReference becomes [0, 21].
                if (x > 760)
                {
                    x = 20;
                    col++;
                    y += lbl.Size.Height + 15;
                }

                if (col >= 3)
                {
                    // A page entry is added only if more levels follow, so a set that exactly
                    // fills its last page does not get an empty extra bullet.
                    if (i < Levels.Collection.Count - 1)
                    {
                        PageReference.Add(i + 1);
                    }
                    y = 115;
                    page++;
                    col = 0;
                    pages += 1;
                }
            }

            // draw bullet dots
            int distance = (PageReference.Count * 40);
            int start = (400 - (distance / 2));

            for (int i = 0; i < PageReference.Count; i++)
            {
                var picNew = new PictureBox();
                picNew.Size = new Size(32, 32);
                picNew.Location = new Point(start, 55);
                picNew.BackgroundImage = Resources.Images["images/star"];
                picNew.Backcolor = Color.White;
                picNew.BorderThickness = 0;

                AddControl(picNew);
                lstPages.Add(picNew);

                start += 40;
            }

            // The first bullet starts highlighted; lstPages always has at least one entry because
            // PageReference starts with 0.
            lstPages[0].Backcolor = Color.Yellow;
        }

        /// <summary>
        /// Rebuilds the level buttons inside the pager and one bullet per pager page; unlike
        /// LoadLevelPages, positions and paging are left to the SwipePager.
        /// </summary>
        private void LoadLevels()
        {
            foreach (Control control in lstPages)
            {
                RemoveControl(control);
            }

            // Old pager buttons must be removed from the form before the pager's lists are
            // cleared, otherwise they stay on the form after the rebuild.
            foreach (var control in spLevels.Buttons)
            {
                RemoveControl(control);
            }

            foreach (Control control in lstPages)
            {
                RemoveControl(control);
            }

            lstPages.Clear();
            spLevels.Buttons.Clear();
            spLevels.Targets.Clear();
            spLevels.Pages.Clear();
            spLevels.Points.Clear();

            spLevels.CurrentPage = 0;

            // The add button is the pager's first entry; tapping it is recognised by its "+" text
            // in spLevels_EntryTapped. In editing mode with 42 or more levels the max-levels
            // message shows instead.
            if (Editable && Levels.Collection.Count < 42)
            {
                // add the '+' directly in
                var lbl = new Button();
                lbl.Font = Resources.Fonts[levelFontName];
                lbl.Text = "+";
                lbl.Forecolor = defaultColor;
                lbl.DropShadowDistance = dropShadowDistance;
                lbl.DropShadow = true;
                lbl.Value = "+";

                if (lbl.Text.Length >= 3)
                    lbl.Font = Resources.Fonts[levelFontName];

                lbl.BorderThickness = 0;
                lbl.UpImage = Resources.Images["images/filled"];
                lbl.PressedImage = Resources.Images["images/filleddown"];

                AddControl(lbl);
                spLevels.AddEntry(lbl);

                lblMaxMessage.Visible = false;
            }
            else if (Editable)
            {
                lblMaxMessage.Visible = true;
            }

            for (int i = 0; i < Levels.Collection.Count; i++)
            {
                var lbl = new Button();
                lbl.Font = Resources.Fonts[levelFontName];

                if (i >= 99)
                    lbl.Font = Resources.Fonts[levelFontName];

                lbl.Text = (i + 1) + "";
                lbl.Forecolor = defaultColor;
                lbl.DropShadowDistance = dropShadowDistance;
                lbl.DropShadow = true;
                // Value holds the zero-based level index, while Text holds the one-based number
                // shown; spLevels_EntryTapped reads the Text.
                lbl.Value = i;

                var picStar = new PictureBox();
                // The star is attached as the button's child, so it lives and moves with the
                // button inside the pager.
                picStar.Parent = lbl;
                picStar.BackgroundImage = Resources.Images["images/star"];
                picStar.Visible = false;
                picStar.Backcolor = Color.Gold;
                picStar.Size = new Size(45, 45);
                picStar.Location = new Point(60, 50);
                picStar.BorderThickness = 0;

                lbl.Child = picStar;

                int throwsUsed = Scores.ThrowsUsed(i);
                if (throwsUsed > -1 && throwsUsed <= Levels.Collection[i].Difficulty)
                {
                    picStar.Visible = true;                   
                }

                // set to gold if have high score
                long hs = Scores.HighScore(i);
                if (Editable == false)
                {
                    if (hs > -1)
                    {
                        lbl.Forecolor = Color.Gold;
                    }
                    else
                    {
                        lbl.Forecolor = defaultColor;
                    }
                }

                lbl.BorderThickness = 0;
                lbl.UpImage = Resources.Images["images/filled"];
                lbl.PressedImage = Resources.Images["images/filleddown"];

                AddControl(lbl);
                spLevels.AddEntry(lbl);
            }

            // Add bullets
            int distance = (spLevels.TotalPages * 40);
            int start = (400 - (distance / 2));

            for (int i = 0; i < spLevels.TotalPages; i++)
            {
                var picNew = new PictureBox();
                picNew.Size = new Size(32, 32);
                picNew.Location = new Point(start, 55);
                picNew.BackgroundImage = Resources.Images["images/star"];
                picNew.Backcolor = Color.White;
                picNew.BorderThickness = 0;

                AddControl(picNew);
                lstPages.Add(picNew);

                start += 40;
            }
        }

        public void ShowPage()
        {
        }

        /// <summary>
        /// Runs on every show: sets the view for Editable, rebuilds the buttons, then moves the
        /// pager to the page holding the game's current level.
        /// </summary>
        private void LevelSelect_OnVisible(Form sender)
        {
            if (Editable)
            {
                lblHeader.Text = "Custom Levels";
                // The header defaults to "Custom Levels" and is replaced for the three known
                // modes; any other mode keeps the default.
                switch (Globals.SelectedMode)
                {
                    case VersionOfGame.CLASSIC:
                        lblHeader.Text = "Classic Design";
                        break;
                    case VersionOfGame.MASTER:
                        lblHeader.Text = "Master Design";
                        break;
                    case VersionOfGame.PHYSICS:
                        lblHeader.Text = "Shinto Design";
                        break;
                }
                lblNameHeader.Visible = true;
                lblNameValue.Visible = true;

                UpdateNameLabel();

                cmdNameChange.Visible = true;
                cmdUpload.Visible = true;
                cmdReportAbuse.Visible = false;
                cmdDelete.Visible = false;
                lblRateHeader.Visible = false;

                for (var i = 0; i < 5; i++)
                {
                    PictureBox pb = pbRatings[i];
                    pb.Visible = false;
                }
            }
            else
            {
                lblHeader.Text = Levels.Name;
                lblNameHeader.Visible = false;
                lblNameValue.Visible = false;
                cmdNameChange.Visible = false;
                cmdUpload.Visible = false;
                // Report is offered only until an error report has been recorded for the set.
                if (Levels.ErrorReported == false)
                {
                    cmdReportAbuse.Visible = true;
                }
                else
                {
                    cmdReportAbuse.Visible = false;
                }
                cmdDelete.Visible = true;
                lblRateHeader.Visible = true;

                // The download view marks the saved rating the same way rateClicked does; an
                // unrated set (MyRating 0) shows five white stars.
                for (var i = 0; i < 5; i++)
                {
                    PictureBox pb = pbRatings[i];
                    pb.Visible = true;

                    if (i <= (Levels.MyRating - 1))
                    {
                        pb.Backcolor = Color.Gold;
                    }
                    else
                    {
                        pb.Backcolor = Color.White;
                    }
                }
            }

            CurrentPage = 0;
            LoadLevels();

            int current = Globals.scrGame.LevelIDX;
            // The target page assumes 21 levels per page, matching the grid of LoadLevelPages:
            // LevelIDX 25 gives page 1, LevelIDX 20 gives page 0.
            int page = current / 21;

            spLevels.CurrentPage = 0;
            spLevels.TargetPage = page;

            // Each button's target is its x offset minus TargetPage screen widths. The cast
            // requires every button's Value to hold a Vector2 at this point, otherwise it throws
            // InvalidCastException.
            for (int i = 0; i < spLevels.Buttons.Count; i++)
            {
                Vector2 xy = (Vector2) spLevels.Buttons[i].Value;
                spLevels.Targets[i] = new Point(((int)xy.X) - (spLevels.TargetPage * spLevels.ScreenWidth), 0);
            }

            // The shift animation runs to its end here, inside the handler, so the form first
            // appears already on the target page; the loop only ends once spLevels.Update clears
            // AnimateShift.
            spLevels.AnimateShift = true;
            while (spLevels.AnimateShift)
            {
                spLevels.Update();
            }
        }

        /// <summary>
        /// Tap handler for pager entries; the level is found from the button text, so "3" maps to
        /// index 2 and "+" means a new level. The form closes before the next screen opens.
        /// </summary>
        private void spLevels_EntryTapped(Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;
            // Marking input as handled stops the same tap from also reaching controls on the next
            // screen.
            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound("sfx/thud1");

            this.Close();

            if (Editable)
            {
                Globals.scrGame.IsUserDownload = false;
                if ((sender.Text ?? "") == "+")
                {
                    Globals.frmDesigner.NewLevel();
                    Globals.frmDesigner.Show();
                }
                else
                {
                    Globals.frmDesignMessage.LevelIDX = Convert.ToInt32(sender.Text) - 1;
                    Globals.frmDesignMessage.Show();
                }
            }
            else
            {
                // Playing a downloaded set hands this set to the game screen and starts outside
                // test mode, at the tapped level.
                Globals.scrGame.IsUserDownload = true;
                Globals.scrGame._SelectedLevels = Levels;
                Globals.scrGame.IsTestMode = false;

                Globals.scrGame.StartGame(Convert.ToInt32(sender.Text) - 1, true);
                Globals.scrGame.Show();
            }
        }

        /// <summary>
        /// Tap handler for the label tiles of LoadLevelPages; it reads the zero-based index from
        /// Value, so no subtraction is needed, and "+" marks the add tile.
        /// </summary>
        private void lbl_LeftClicked(Control sender)
        {
            Globals.g_sounds.GamePlayPlaying = false;

            Manager.Input.Handled = true;
            Globals.g_sounds.PlaySound("sfx/thud1");

            this.Close();

            if (Editable)
            {
                Globals.scrGame.IsUserDownload = false;

				if(sender.Value + "" == "+")
				{
                    Globals.frmDesigner.NewLevel();
                    Globals.frmDesigner.Show();
				}
				else
				{
                    Globals.frmDesignMessage.LevelIDX = Convert.ToInt32(sender.Value);
                    Globals.frmDesignMessage.Show();
				}
            }
            else
            {
                // Unlike the pager handler, this path also sets warningAlreadyDisplayed on the
                // game screen before starting.
                Globals.scrGame.warningAlreadyDisplayed = true;
                Globals.scrGame.IsUserDownload = true;
                Globals.scrGame._SelectedLevels = Levels;
                Globals.scrGame.IsTestMode = false;

                Globals.scrGame.StartGame(Convert.ToInt32(sender.Value), true);
                Globals.scrGame.Show();
            }
        }

        /// <summary>
        /// Called each frame: advances the pager's swipe animation, then highlights the bullet of
        /// the page it is on. Bullets beyond the pager's page count are never built, so every index
        /// matches a page.
        /// </summary>
        public void UpdateScreen()
        {
            spLevels.Update();

            for (int i = 0; i < lstPages.Count; i++)
            {
                if (i == spLevels.CurrentPage)
                {
                    lstPages[i].Backcolor = Color.Yellow;
                }
                else
                {
                    lstPages[i].Backcolor = Color.White;
                }
            }
        }
    }
}
