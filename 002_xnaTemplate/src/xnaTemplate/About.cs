/*
 * Builds a full-screen form that invites players to help design levels and shows a contact line
 * and a music credit. It also offers a rate button above a row of five star images. All controls
 * are created and registered once, through InitializeComponents from the constructor. Afterwards
 * the only behaviour is the button's click handler, which opens the platform's store review page
 * for the app.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FenroNia;
using Microsoft.Phone.Tasks;

namespace xnaTemplate
{
    public class About : FenroNia.Form
    {

        #region Variables

        Button cmdRate;
        Label lblDesign;
        Label lblEmail;
        Label lblHeader;
        Label lblMusicBy;
        Label lblRate;

        /// <summary>
        /// Holds references to the five star picture boxes, filled once by the loop in
        /// InitializeComponents.
        /// </summary>
        readonly List<PictureBox> lstPages = new List<PictureBox>();

        #endregion


        #region Methods

        public About()
        {

            InitializeComponents();

        }

        /// <summary>
        /// Every font and image here is fetched from Resources by a string key, so each key used
        /// has to be present in the loaded content.
        /// </summary>
        public void InitializeComponents()
        {
            lblHeader = new Label();
            lblHeader.Location = new Point(0, 60);
            lblHeader.Size = new Size(80, 800);
            lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeader.Font = Resources.Fonts["fonts/JingJing30"];
            lblHeader.Forecolor = Color.Silver;
            lblHeader.DropShadow = true;
            lblHeader.Text = "HELP US OUT";


            lblDesign = new Label();
            lblDesign.Location = new Point(0, 120);
            lblDesign.Size = new Size(80, 800);
            lblDesign.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblDesign.Font = Resources.Fonts["fonts/Default2"];
            lblDesign.Forecolor = Color.Silver;
            lblDesign.DropShadow = true;
            lblDesign.WrapText = true;
            lblDesign.Text = "Want to help design levels?  Visit the site below for more information.";


            lblEmail = new Label();
            lblEmail.Location = new Point(0, 440);
            lblEmail.Size = new Size(80, 770);
            lblEmail.Font = Resources.Fonts["fonts/TimesNewRomanBold18"];
            lblEmail.Forecolor = Color.Silver;
            lblEmail.HorizontalAlignment = HorizontalAlignment.Center;
            lblEmail.DropShadow = true;
            lblEmail.Text = "support@gamestudio.example";


            lblMusicBy = new Label();
            lblMusicBy.Location = new Point(0, 10);
            lblMusicBy.Size = new Size(80, 800);
            lblMusicBy.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblMusicBy.Font = Resources.Fonts["fonts/Default2"];
            lblMusicBy.Forecolor = Color.Gold;
            lblMusicBy.DropShadow = true;
            lblMusicBy.Text = "Music by: www.musicstudio.example";
            

            cmdRate = new Button();
            cmdRate.Location = new Point(200, 260);
            cmdRate.Size = new Size(140, 400);
            cmdRate.UpImage = Resources.Images["images/buttonup"];
            cmdRate.PressedImage = Resources.Images["images/buttondown"];
            cmdRate.Font = Resources.Fonts["fonts/JingJing20"];
            cmdRate.Forecolor = Color.Silver;
            // The button carries no caption of its own; the visible text comes from lblRate, which
            // sits at y 290, 30 pixels below the button's top at y 260.
            cmdRate.Text = "";
            cmdRate.BorderThickness = 0;
            cmdRate.LeftClicked +=new Control.LeftClickHandler(cmdRate_LeftClicked);


            lblRate = new Label();
            lblRate.Location = new Point(0, 290);
            lblRate.Size = new Size(80, 800);
            lblRate.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblRate.Font = Resources.Fonts["fonts/Default2"];
            lblRate.Forecolor = Color.Silver;
            lblRate.DropShadow = true;
            lblRate.Text = "Rate Shuriken Ninja";

            AddControl(cmdRate);

            // The stars start at x = 400 - 200 / 2 = 300 and step 40 to the right, giving x = 300,
            // 340, 380, 420 and 460 at y 330. With 32-pixel images, that leaves an 8-pixel gap
            // between neighbours.
            int iWidth = 200;
            int iMargin = 400 - (iWidth / 2);

            for (int i = 0; i < 5; i++)
            {

                PictureBox pg = new PictureBox();
                pg.Size = new Size(32, 32);
                pg.Location = new Point(iMargin , 330);
                pg.BackgroundImage = Resources.Images["images/star"];
                pg.Backcolor = Color.Gold;
                pg.BorderThickness = 0;
                AddControl(pg);
                lstPages.Add(pg);
                iMargin = iMargin + 40;

            }


            AddControl(lblHeader);
            AddControl(lblDesign);
            AddControl(lblRate);
            AddControl(lblMusicBy);
            AddControl(lblEmail);

            this.BackgroundImage = Resources.Images["images/game_wood"];
            this.BorderThickness = 0;
            this.BorderColor = Color.Silver;
            this.Backcolor = Color.Black;
            this.Location = new Point(0, 0);
            this.FormStyle = FenroNia.FormStyle.None;
            this.Size = new Size(480, 800);
       
        }


        #endregion


        #region Event Handlers

        private void cmdRate_LeftClicked(FenroNia.Control sender)
        {
            // MarketplaceReviewTask is the Windows Phone launcher for the store's review page of
            // the running app. A new instance is created on every tap, and Show hands control to
            // that page.
            MarketplaceReviewTask mktTask = new MarketplaceReviewTask();


            // Show the Marketplace hub for your title
            mktTask.Show();
        }

        #endregion

    }
}
