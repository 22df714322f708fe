using FenroNia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace xnaTemplate
{
	/// <summary>
	/// Confirmation screen for downloading one user level set. LevelID, LevelName and DeviceType
	/// must be set before it is shown.
	/// </summary>
	public class UserLevelConfirm : Form
	{
        public string LevelID = "";
        public string LevelName = "";
        public string DeviceType = "";

        private Label lblHeader;
        private Label lblMessage;
        private Button cmdYes;
        private Button cmdNo;

        private String standard_message = "Are you sure you want to download this level to your phone?  This is user-created content and though we will do our best to monitor this data, we are not responsible for anything it may contain.  By tapping Yes, you are acknowledging this.";

        private bool ServiceCallInProgress = false;

		public UserLevelConfirm()
			: base()
		{
			InitializeComponents();
		}

		public void InitializeComponents()
		{
            // Subscribes to the shared service on every InitializeComponents call, so completions
            // are handled even after this screen has closed.
            Globals.torteno_service.GetLevelDataCompleted += new ShurikenNinjaDroid.SGSService.GetLevelDataCompletedEventHandler(torteno_service_GetLevelDataCompleted);
            
            this.lblHeader = new Label();
            this.lblHeader.Location = new Point(0, 10);
            this.lblHeader.Size = new Size(80, 800);
            this.lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            this.lblHeader.Font = Resources.Fonts["fonts/LastNinja30"];
            this.lblHeader.Forecolor = Color.White;
            this.lblHeader.DropShadow = true;

            this.lblHeader.Text = "";

            this.lblMessage = new Label();
            this.lblMessage.Location = new Point(20, 100);
            this.lblMessage.Size = new Size(80, 760);
            this.lblMessage.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            this.lblMessage.WrapText = true;
            this.lblMessage.Font = Resources.Fonts["fonts/LastNinja14"];
            this.lblMessage.Forecolor = Color.White;
            this.lblMessage.DropShadow = true;

            this.lblMessage.Text = standard_message;

            this.cmdYes = new Button();
            this.cmdYes.Location = new Point(50, 380);
            this.cmdYes.Size = new Size(90, 250);

            this.cmdYes.UpImage = Resources.Images["images/buttonup"];
            this.cmdYes.PressedImage = Resources.Images["images/buttondown"];
            this.cmdYes.Forecolor = Color.LimeGreen;
            this.cmdYes.Text = "Yes";
            this.cmdYes.DropShadow = true;
            this.cmdYes.DropShadowDistance = 3;
            this.cmdYes.Font = Resources.Fonts["fonts/LastNinja30"];
            this.cmdYes.BorderThickness = 0;

            this.cmdYes.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdYes_LeftClicked);

            this.cmdNo = new Button();
            this.cmdNo.Location = new Point(500, 380);
            this.cmdNo.Size = new Size(90, 250);

            this.cmdNo.UpImage = Resources.Images["images/buttonup"];
            this.cmdNo.PressedImage = Resources.Images["images/buttondown"];
            this.cmdNo.Forecolor = Color.Red;
            this.cmdNo.Text = "No";
            this.cmdNo.DropShadow = true;
            this.cmdNo.DropShadowDistance = 3;
            this.cmdNo.Font = Resources.Fonts["fonts/LastNinja30"];
            this.cmdNo.BorderThickness = 0;

            this.cmdNo.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdNo_LeftClicked);

            this.AddControl(this.lblHeader);
            this.AddControl(this.lblMessage);
            this.AddControl(this.cmdYes);
            this.AddControl(this.cmdNo);
            
            this.BackgroundImage = Resources.Images["images/game_wood"];
			this.BorderThickness = 0;
			this.BorderColor = Color.Silver; //this is a special color!
			this.Backcolor = Color.Black; //if alpha = 0, backcolor is off.

			//full screen size
			this.Location = new Point(0, 0);
			this.FormStyle = FormStyle.None;
			this.Size = new Size(480, 800);

            this.OnVisible += new Form.OnVisibleHandler(UserLevelConfirm_OnVisible);

        }

        void torteno_service_GetLevelDataCompleted(object sender, ShurikenNinjaDroid.SGSService.GetLevelDataCompletedEventArgs e)
        {
            // A failed call has no result to read; it is reported as a failed start is.
            if (e.Error != null)
            {
                this.ServiceCallInProgress = false;
                this.lblMessage.Text = "Sorry, we failed to download your level set.  Please try again later.";
                return;
            }
            HandleLevelDownload(e.Result);
        }

        private void HandleLevelDownload(string result)
        {
            this.lblMessage.Text = "";

            //array of level data from web service
            string set_name;
            string description;
            // An empty result skips parsing and saving but still closes the screen and returns to
            // the user level list.
            if (result != "")
            {
                // The service returns the following, separated by ~F~ :
                // - Level Set Name (String)
                // - Level Description (String)
                // - Level Data (String)
                
                string[] words = result.Split(new string[] { "~F~" }, StringSplitOptions.None);
                // Assumes at least three "~F~" fields; fewer throws IndexOutOfRangeException, and
                // nothing here catches it.
                set_name = words[0];
                description = words[1];
                string leveldata = words[2];

                // Undoes the service's escaping of double quotes and single quotes before the XML
                // is parsed.
                leveldata = leveldata.Replace("~2Q~", "\"");
                leveldata = leveldata.Replace("~1Q~", "'");

                //HACK!!!//////////////////////////
                //windows 8 app was sending floats to the web service.  This shouldn't break anything after it's upgraded
                //but can't hurt to have it here just in case

                if (DeviceType == "WIN8")
                {
                    leveldata = FixData(leveldata);
                }
                //////////////////////////

                //deserialize it
                MemoryStream stream = new MemoryStream(ASCIIEncoding.Unicode.GetBytes(leveldata));

                //serializer
                CustomLevels m_data = new CustomLevels();
                XmlSerializer m_serializer = new XmlSerializer(m_data.GetType());
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs and external entities are turned off, so the downloaded XML cannot pull in
                // other resources.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                m_data = (CustomLevels)m_serializer.Deserialize(XmlReader.Create(stream, readerSettings));

                //ONLY THE SERVICE will have the correct name
                m_data.Name = LevelName;

                this.SaveDownloaded(m_data);

                //SECURITY CHECK
                if (set_name == "")
                {
                    set_name = LevelName;

                }

            }

            // Cleared before Close so that a later Yes can start a new download.
            this.ServiceCallInProgress = false;

            this.Close();
            Globals.frmUserLevels.Show();

        }

        //USED IN HACK IN HandleLevelDownload ABOVE
        public string FixData(string value)
        {
            //Point structure instead of TrianglePointConverter
            //<Point>
            //<X>500.00000</X>
            //<Y>100.00000</Y>
            //</Point>

            //find the point, save the current position, find the X, parse to INT, save the rest.  Find the Y, parse to INT, save the rest.  Move to the next Point and repeat.
            String wdata = value;
            // Rewrites each <X> and <Y> value in a <Point> as a whole number, for example
            // "500.00000" becomes "500" and "-2.7" becomes "-2". Text that does not parse becomes
            // 0.
            StringBuilder nwdata = new StringBuilder();

            int i = -1;

            int index = wdata.IndexOf("<Point>");
            int x = index > -1 ? wdata.IndexOf("<X>", index) : -1;
            while (x > -1)
            {
                int x_end = wdata.IndexOf("</X>", x);
                // The start tag "<X>" is 3 characters long, so the value begins at x + 3 and ends
                // where "</X>" starts.
                int x_length = (x_end - (x + 3));

                //the first part of the data at and before X
                string part1 = wdata.Substring(0, (x + 3));

                //the part of the X data to parse
                string x_part = wdata.Substring(x + 3, x_length);
                float x_val = 0;
                float.TryParse(x_part, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x_val);
                x_part = ((int)x_val).ToString();

                //the rest of the data
                string part2 = wdata.Substring(x_end);

                wdata = part1 + x_part + part2;

                i = x + 1;

                // Searches from x, which comes before the rewritten X value, so this finds the <Y>
                // of the same point.
                int y = wdata.IndexOf("<Y>", x);
                int y_end = wdata.IndexOf("</Y>", x);
                int y_length = (y_end - (y + 3));

                //the first part of the data at and before Y
                part1 = wdata.Substring(0, (y + 3));

                //the part of the Y data to parse
                string y_part = wdata.Substring(y + 3, y_length);
                float y_val = 0;
                float.TryParse(y_part, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y_val);
                y_part = ((int)y_val).ToString();

                //the rest of the data
                part2 = wdata.Substring(y_end);

                wdata = part1 + y_part + part2;

                i = x + 1;

                //set x to the next poing or -1 if no more points
                x = wdata.IndexOf("<Point>", i);
                // Searching from just after the current <X> moves on to the next point's <X>.
                if (x > -1) { x = wdata.IndexOf("<X>", i); }
            }

            return wdata;
        }


        public void SaveDownloaded(CustomLevels data)
        {
            // The file extension depends on the mode: .mlv for MASTER, .plv for PHYSICS, otherwise
            // .ulv. FileMode.Create overwrites an earlier download with the same LevelID.
            String filepath = LevelID + ".ulv";

            //from user level
            if (Globals.SelectedMode == VersionOfGame.MASTER)
            {
                filepath = LevelID + ".mlv";
            }
            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                filepath = LevelID + ".plv";
            }
 
            //convert to xml
            XmlSerializer serializer = new XmlSerializer(data.GetType());

            StringWriter stream = new StringWriter();
            serializer.Serialize(stream, data);

            //write it out to a file
            using (IsolatedStorageFile isolatedStorage2 = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream isolatedFile = new IsolatedStorageFileStream(filepath,
                FileMode.Create, FileAccess.Write, isolatedStorage2))
                {
                    using (StreamWriter settingsStream = new StreamWriter(isolatedFile, Encoding.Unicode))
                    {
                        string test = stream.ToString();

                        settingsStream.Write(test);
                    }
                }
            }
        }

		private void cmdYes_LeftClicked(FenroNia.Control sender)
		{
            Globals.g_sounds.PlaySound("sfx/thud1");

            // While a call is running, another tap does not send a second request, but the buttons
            // are still hidden.
            if (ServiceCallInProgress == false)
            {

                this.lblMessage.Text = "Please wait while we download this level set...";

                if (Globals.isNetWorkAvailable() == true)
                {

                    try
                    {
                        // The flag is set only after the async call has been started without
                        // throwing. The completion handler clears it again.
                        Globals.torteno_service.GetLevelDataAsync(Convert.ToInt64(this.LevelID), "YOUR_SERVICE_KEY");
                        //If the service returns after the user has gone back to the list, it could crash the game.  Use this flag.
                        this.ServiceCallInProgress = true;
                    }
                    catch
                    {
                        this.ServiceCallInProgress = false;
                        this.lblMessage.Text = "Sorry, we failed to download your level set.  Please try again later.";
                    }

                }
                else
                {
                    this.ServiceCallInProgress = false;
                    this.lblMessage.Text = "Sorry, we failed to download your level set.  Please try again later.";
                }
            }

            // Both buttons are hidden whatever happens; after a failure the screen can only be
            // left through code outside this screen. OnVisible shows them again.
            this.cmdYes.Visible = false;
            this.cmdNo.Visible = false;
            
		}

		private void cmdNo_LeftClicked(FenroNia.Control sender)
		{
            Globals.g_sounds.GamePlayPlaying = false;

			Manager.Input.Handled = true;

			Globals.g_sounds.PlaySound("sfx/thud1");

            // Leaves for the download list, not the user level list that a completed download goes
            // to.
            this.Close();
            Globals.frmUserLevelDownload.Show();
		}

        private void UserLevelConfirm_OnVisible(Form sender)
        {
            // Each time the screen is shown, it is reset to the level's name and the standard
            // warning text.
            this.lblHeader.Text = this.LevelName;
            this.lblMessage.Text = this.standard_message;

            this.cmdYes.Visible = true;
            this.cmdNo.Visible = true;

        }
	}
}
