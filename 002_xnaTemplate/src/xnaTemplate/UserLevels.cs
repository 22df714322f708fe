/*
 * Shows a form listing up to ten user-made level sets for the selected game mode. The constructor
 * builds ten rows, each a button, a name label and a progress label, laid out in two columns. Each
 * time the form becomes visible it reloads the sets from isolated storage and pairs each with its
 * score file. It then fills one row per set and turns the next free row into a "+" entry. Taps on
 * a row pass that control's Value to HandleClick, which opens either the download form or the
 * design form for the chosen set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FenroNia;
using Microsoft.Xna.Framework;

namespace xnaTemplate
{
	public class UserLevels : Form
	{
		private Button cmdBack;
		/// <summary>
		/// These three lists always hold ten entries, and index i in each one is the same screen
		/// row.
		/// </summary>
		private List<Button> lstButtons = new List<Button>();
		private List<Label> lstCompleted = new List<Label>();
		private List<Label> lstNames = new List<Label>();
		private Label lblHeader;
		private Label lblMessage;
		/// <summary>
		/// Filled in step by LoadLevelSets, so userScores[i] is always the score record for
		/// userLevels[i].
		/// </summary>
		private List<CustomLevels> userLevels = new List<CustomLevels>();
		private List<CustomScores> userScores = new List<CustomScores>();

		public UserLevels()
		{
			InitializeComponents();
		}

		public void InitializeComponents()
		{
			lblHeader = new Label();
			lblHeader.Location = new Point(0, 10);
			lblHeader.Size = new Size(80, 800);
			lblHeader.HorizontalAlignment = HorizontalAlignment.Center;
			lblHeader.Font = Resources.Fonts["fonts/LastNinja20"];
			lblHeader.Forecolor = Color.Gold;
			lblHeader.DropShadow = true;
			lblHeader.DropShadowDistance = 3.0f;
			lblHeader.Text = "User Created Levels";

			lblMessage = new Label();
			lblMessage.Location = new Point(20, 150);
			lblMessage.Size = new Size(80, 760);
			lblMessage.HorizontalAlignment = HorizontalAlignment.Center;
			lblMessage.WrapText = true;
			lblMessage.Font = Resources.Fonts["fonts/LastNinja14"];
			lblMessage.Forecolor = Color.White;
			lblMessage.DropShadow = true;
			lblMessage.Text = "From this screen you can download level sets created by our other users.  Currently, you can only have a total of 10 user sets on your phone at once, but you can always delete them and download new ones.  Just click the + button to download your first level set!";

			cmdBack = new Button();
			cmdBack.Location = new Point(40, 410);
			cmdBack.Size = new Size(60, 60);
			cmdBack.UpImage = Resources.Images["images/button_continue_up"];
			cmdBack.PressedImage = Resources.Images["images/button_continue_down"];
			cmdBack.FlipHoriz = true;
			cmdBack.Enabled = true;
			cmdBack.LeftClicked += new Control.LeftClickHandler(cmdBack_LeftClicked);
			cmdBack.Visible = false;

			// Rows step down by 70 from y = 60, and after the fifth row (i == 4) x moves to 410
			// and y resets. The first column sits at y 60, 130, 200, 270 and 340, and rows six to
			// ten reuse those heights at x = 410.
			int x = 10;
			int y = 60;

			for (int i = 0; i < 10; i++)
			{
				Button btn = new Button();
				btn.Visible = false;
				btn.Location = new Point(x, y);
				btn.Size = new Size(60, 60);
				btn.UpImage = Resources.Images["images/filled"];
				btn.PressedImage = Resources.Images["images/filleddown"];
				btn.Font = Resources.Fonts["fonts/LastNinja18"];
				btn.Forecolor = Color.White;
				btn.Text = (i + 1).ToString();
				btn.BorderThickness = 0;
				btn.LeftClicked += new Control.LeftClickHandler(btn_LeftClicked);
				this.AddControl(btn);
				lstButtons.Add(btn);

				Label lbl = new Label();
				lbl.Visible = false;
				lbl.Location = new Point(x + 80, y);
				lbl.Size = new Size(30, 290);
				lbl.HorizontalAlignment = HorizontalAlignment.Left;
				lbl.WrapText = false;
				lbl.Font = Resources.Fonts["fonts/LastNinja14"];
				lbl.Forecolor = Color.Silver;
				lbl.DropShadow = true;
				lbl.Text = "Level name would go here";
				// The name and progress labels share one handler, so tapping anywhere on a row
				// acts like its button.
				lbl.LeftClicked += new Control.LeftClickHandler(lbl_LeftClicked);
				this.AddControl(lbl);
				lstNames.Add(lbl);

				lbl = new Label();
				lbl.Visible = false;
				lbl.Location = new Point(x + 80, y + 30);
				lbl.Size = new Size(20, 290);
				lbl.HorizontalAlignment = HorizontalAlignment.Left;
				lbl.WrapText = false;
				lbl.Font = Resources.Fonts["fonts/LastNinja14"];
				lbl.Forecolor = Color.Silver;
				lbl.DropShadow = true;
				lbl.Text = "999 of 999 Completed";
				lbl.LeftClicked += new Control.LeftClickHandler(lbl_LeftClicked);
				this.AddControl(lbl);
				lstCompleted.Add(lbl);
				
				y += 70;

				if (i == 4)
				{
					x = 410;
					y = 60;
				}
			}

			this.AddControl(lblHeader);
			this.AddControl(lblMessage);
			this.AddControl(cmdBack);

			this.BackgroundImage = Resources.Images["images/game_wood"];
			this.BorderThickness = 0;
			this.BorderColor = Color.Silver;
			this.Backcolor = Color.Black;
			this.Location = new Point(0, 0);
			this.FormStyle = FormStyle.None;
			this.Size = new Size(480, 800);
			this.OnVisible += new OnVisibleHandler(UserLevels_OnVisible);

		}

	

		private void cmdBack_LeftClicked(Control sender)
		{
			Globals.HandleBackButton();
		}

		private void lbl_LeftClicked(Control sender)
		{
			// Value is null on rows cleared by LoadLevelSets, so those taps do nothing. Otherwise
			// Value holds a row index or "NEW", which is passed on as text.
			if (sender.Value != null)
				this.HandleClick(sender.Value.ToString());
		}

		private void btn_LeftClicked(Control sender)
		{
			if (sender.Value != null)
				this.HandleClick(sender.Value.ToString());
		}

		private void HandleClick(string value)
		{
			if (value == "NEW")
			{
				Globals.g_sounds.GamePlayPlaying = false;
				Manager.Input.Handled = true;
				Globals.g_sounds.PlaySound("sfx/thud1");
				this.Close();

				// The download form receives the base names of the sets already stored, cut at the
				// first dot, so "castle.ulv" becomes "castle".
				Globals.frmUserLevelDownload.CurrentSets.Clear();
				string fileName;
				foreach (CustomLevels c in userLevels)
				{
					fileName = c.FileName;
					fileName = fileName.Substring(0, fileName.IndexOf('.'));
					Globals.frmUserLevelDownload.CurrentSets.Add(fileName);
				}

				Globals.frmUserLevelDownload.Show();
			}
			else
			{
				// Value holds the row's list index, so the third row on screen has Value 2 and
				// picks userLevels[2] and userScores[2].
				int index = Convert.ToInt32(value);
				Globals.g_sounds.GamePlayPlaying = false;
				Manager.Input.Handled = true;
				Globals.g_sounds.PlaySound("sfx/thud1");
				this.Close();
				// The design form gets the chosen set and its scores with Editable turned off.
				Globals.frmDesignLevels.Editable = false;
				Globals.frmDesignLevels.Levels = userLevels[index];
				Globals.frmDesignLevels.Scores = userScores[index];
				Globals.frmDesignLevels.Show();
			}
		}

		private void UserLevels_OnVisible(Form sender)
		{
			// Runs on every showing, so the list always reflects current storage, including sets
			// downloaded or deleted since the last visit.
			Globals.scrGame.LevelIDX = -1;
			this.LoadLevelSets();
		}

		private void LoadLevelSets()
		{
			// All rows are hidden, recoloured and cleared first, so a row from a previous showing
			// keeps no stale text, colour or Value.
			for (int i = 0; i < 10; i++)
			{
				lstButtons[i].Visible = false;
				lstNames[i].Visible = false;
				lstCompleted[i].Visible = false;
				lstButtons[i].Forecolor = Color.White;
				lstNames[i].Forecolor = Color.Gold;
				lstCompleted[i].Forecolor = Color.White;
				lstButtons[i].Value = null;
				lstNames[i].Value = null;
				lstCompleted[i].Value = null;
			}

			userLevels.Clear();
			userScores.Clear();

			using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

			// The mode picks the extension: MASTER reads *.mlv, PHYSICS reads *.plv, and any other
			// mode reads *.ulv.
			string[] files = new string[] { };
			if (Globals.SelectedMode == VersionOfGame.MASTER)
				files = store.GetFileNames("*.mlv");
			else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
				files = store.GetFileNames("*.plv");
			else
				files = store.GetFileNames("*.ulv");

			List<String> fileList = new List<string>(files);
			List<String> validSets = new List<string>();

			foreach (string f in fileList)
			{
				// A .ulv file is kept only in CLASSIC mode, so any mode besides the three named
				// ones lists no sets.
				if (
					(f.Contains(".ulv") && Globals.SelectedMode == VersionOfGame.CLASSIC) ||
					(f.Contains(".mlv") && Globals.SelectedMode == VersionOfGame.MASTER) ||
					(f.Contains(".plv") && Globals.SelectedMode == VersionOfGame.PHYSICS)
				)
				{
					using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(f, FileMode.Open, FileAccess.Read, store))
					{
						isoStream.Position = 0;
						// A file that fails to read or deserialize is skipped silently, gets no
						// row, and is left out of validSets.
						try
						{
							// Level files are read as UTF-16 (Encoding.Unicode). DTDs are ignored
							// and no resolver is set, so no external entities are loaded.
							StreamReader sr = new StreamReader(isoStream, Encoding.Unicode);
							XmlReaderSettings settings = new XmlReaderSettings();
							settings.DtdProcessing = DtdProcessing.Ignore;
							settings.XmlResolver = null;
							XmlReader xr = XmlReader.Create(sr, settings);
							CustomLevels templates = new CustomLevels();
							XmlSerializer ser = new XmlSerializer(templates.GetType());
							templates = (CustomLevels)ser.Deserialize(xr);
							// The storage file name is kept so HandleClick can later hand its base
							// name to the download form.
							templates.FileName = f;
							userLevels.Add(templates);

							// Only files that loaded are added here, which keeps validSets aligned
							// index for index with userLevels.
							validSets.Add(f);
						}
						catch
						{
						}
					}
				}
			}

			// Each set's score file shares its base name: "castle.ulv" maps to "castle.usc". When
			// LoadUserScores returns null, an empty CustomScores stands in, so every set still has
			// a score entry with its Path set.
			Serializers serl = new Serializers();
			for (int i = 0; i < validSets.Count; i++)
			{
				string scoreFile = validSets[i];
				scoreFile = scoreFile.Substring(0, scoreFile.IndexOf('.'));
				scoreFile = scoreFile + ".usc";
				CustomScores scores = serl.LoadUserScores(scoreFile);
				if (scores == null)
					scores = new CustomScores();
				scores.Path = scoreFile;
				userScores.Add(scores);
			}

			for (int i = 0; i < userLevels.Count; i++)
			{
				lstButtons[i].Visible = true;
				lstNames[i].Visible = true;
				lstCompleted[i].Visible = true;
				lstButtons[i].Text = (i + 1).ToString();

				string name = userLevels[i].Name;
				// Long names are cut: a 25-character name shows its first 18 characters followed
				// by "...".
				if (name.Length > 18)
					name = name.Substring(0, 18) + "...";

				lstNames[i].Text = name;

				// Progress is the count of entries in the score Indexes against the set's level
				// count, for example "3 of 12 Completed".
				int totalCompleted = userScores[i].Indexes.Count;
				lstCompleted[i].Text = totalCompleted + " of " + userLevels[i].Collection.Count + " Completed";
				lstButtons[i].Value = i;
				lstNames[i].Value = i;
				lstCompleted[i].Value = i;
			}

			// With fewer than ten sets, the next free row becomes the "+" entry with Value "NEW".
			// With 4 sets, row index 4, at the bottom of the first column, shows it. With ten sets
			// no download row appears.
			if (userLevels.Count < 10)
			{
				lstButtons[userLevels.Count].Visible = true;
				lstButtons[userLevels.Count].Text = "+";
				lstButtons[userLevels.Count].Value = "NEW";
				lstButtons[userLevels.Count].Forecolor = Color.Gold;
				lstNames[userLevels.Count].Forecolor = Color.Gold;
				lstCompleted[userLevels.Count].Forecolor = Color.Gold;

				lstNames[userLevels.Count].Visible = true;
				lstNames[userLevels.Count].Text = "TO GET MORE";
				lstNames[userLevels.Count].Value = "NEW";
				lstNames[userLevels.Count].Forecolor = Color.LimeGreen;
				lstNames[userLevels.Count].DropShadow = true;

				lstCompleted[userLevels.Count].Visible = true;
				lstCompleted[userLevels.Count].Text = "TAP HERE NOW!";
				lstCompleted[userLevels.Count].Value = "NEW";
				lstCompleted[userLevels.Count].Forecolor = Color.LimeGreen;
				lstCompleted[userLevels.Count].DropShadow = true;
			}

			// The intro text shows only when no set has loaded.
			if (userLevels.Count > 0)
				lblMessage.Visible = false;
			else
				lblMessage.Visible = true;
		}
	}
}
