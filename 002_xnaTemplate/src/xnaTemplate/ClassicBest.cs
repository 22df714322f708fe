/*
 * Builds a full-screen grid of 20 buttons, one per listed user level, under a header label.
 * Buttons are created in row-major order into lstButtons. The hard-coded Value and Text
 * assignments that follow depend on that order: index i*4+j is row i, column j. Every button
 * shares the cmdLevels_LeftClicked handler, so a click is told apart only by the sender button and
 * its Value, which holds an xml file name. The form also subscribes to its own OnVisible event.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FenroNia;
using xnaTemplate;


namespace xnaTemplate
{
    public class ClassicBest : Form
    {
        Label lblHeader;
        /// <summary>
        /// Holds the grid buttons in creation order. The Value and Text assignments below index
        /// into it, so it must already contain at least 20 entries when they run.
        /// </summary>
        List<Button> lstButtons = new List<Button>();

        public string PromptType = "";

        

        public ClassicBest(){
            InitializeComponents();
        }

        public void InitializeComponents(){

            lblHeader = new Label();
            lblHeader.Location = new Point(0, 0);
            lblHeader.Size = new Size(63, 800);
            lblHeader.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblHeader.Font = Resources.Fonts["fonts/LastNinja20"];
            lblHeader.Text = "Our favorite user levels:";
            lblHeader.WrapText = true;
            lblHeader.Forecolor = Color.Silver;
            lblHeader.DropShadow = true;
            lblHeader.TextOffset = new Vector2(0, 6);
            lblHeader.BackgroundImage = Resources.Images["images/buttonup"];


            // Layout cursor: X advances by intButtonWidth for each column and resets to 0 after
            // each row. Y starts at 53, below the header.
            int intCurrentX = 0;
            int intCurrentY = 53;

            int intButtonWidth = 200;
            int intButtonHeight = 105;


            // Five rows of four columns give the buttons indexed 0 to 19 below. Lowering either
            // bound makes those assignments throw ArgumentOutOfRangeException, and raising one
            // leaves the extra buttons with no Value or Text.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Button btn = new Button();
                    btn.Location = new Point(intCurrentX, intCurrentY);
                    btn.Size = new Size(intButtonHeight, intButtonWidth);
                    btn.UpImage = Resources.Images["images/buttonup"];
                    btn.PressedImage = Resources.Images["images/buttondown"];
                    btn.Font = Resources.Fonts["fonts/LastNinja10"];
                    btn.Forecolor = Color.Silver;
                    btn.DropShadow = true;
                    btn.DropShadowColor = Color.Black;
                    btn.TextOffset = new Vector2(0, -5);
                    btn.BorderThickness = 0;
                    btn.LeftClicked += new Control.LeftClickHandler(cmdLevels_LeftClicked);
                    lstButtons.Add(btn);
                    AddControl(btn);


                    // Within a row, the buttons are placed at X = 0, 200, 400 and 600.
                    intCurrentX += intButtonWidth;
                }
                // Rows step down by 105 - 20 = 85, so their tops fall at 53, 138, 223, 308 and
                // 393.
                intCurrentY += intButtonHeight - 20; // shift down
                intCurrentX = 0; //shift left
            }

            // Value carries the level's xml file name for the click handler. For example, index 5
            // is row 1, column 1.
            lstButtons[0].Value = "AAA.xml";   
            lstButtons[1].Value = "Redkite.xml";   
            lstButtons[2].Value = "Moonpetal.xml"; 
            lstButtons[3].Value = "BlackTerminator.xml";   
            lstButtons[4].Value = "Zephra.xml";   
            lstButtons[5].Value = "Quill.xml"; 
            lstButtons[6].Value = "Ember x Fox.xml";   
            lstButtons[7].Value = "Legit levels.xml";   
            lstButtons[8].Value = "MasterAssassin.xml";   
            lstButtons[9].Value = "Mastethe Shadow.xml"; 
            lstButtons[10].Value = "Tovik.xml";   
            lstButtons[11].Value = "Ninja Madness.xml"; 
            lstButtons[12].Value = "Marlowe.xml";   
            lstButtons[13].Value = "Pimm.xml";   
            lstButtons[14].Value = "Shuriken.xml"; 
            lstButtons[15].Value = "Sprites Good.xml";   
            lstButtons[16].Value = "Taken Names.xml";   
            lstButtons[17].Value = "Underoath.xml"; 
            lstButtons[18].Value = "WhatNow Games.xml";   
            lstButtons[19].Value = "Wontons First.xml";    


           


            // Captions use \r\n line breaks and leading spaces to roughly centre each line.
            // "10\\10" is an escaped backslash, so it displays as 10\10.
            lstButtons[0].Text = "AAA\r\n10\\10";
            lstButtons[1].Text = "Redkite\r\n    10\\10";
            lstButtons[2].Text = "Moonpetal\r\n     10\\10";
            lstButtons[3].Text = "   Black\r\nTerminator\r\n    10\\10";
            lstButtons[4].Text = "Zephra\r\n  10\\10";
            lstButtons[5].Text = "Quill\r\n 10\\10";
            lstButtons[6].Text = "Ember\r\n  10\\10";
            lstButtons[7].Text = "Legit levels\r\n    10\\10";
            lstButtons[8].Text = " Master\r\nAssassin\r\n   10\\10";
            lstButtons[9].Text = "  Master\r\nthe Shadow\r\n    10\\10";
            lstButtons[10].Text = "Tovik\r\n  10\\10";
            lstButtons[11].Text = "Ninja Madness\r\n     10\\10";
            lstButtons[12].Text = "Marlowe\r\n   10\\10";
            lstButtons[13].Text = "Pimm\r\n 10\\10";
            lstButtons[14].Text = "Shuriken\r\n   10\\10";
            lstButtons[15].Text = "Sprites Good\r\n     10\\10";
            lstButtons[16].Text = "Taken Names\r\n     10\\10";
            lstButtons[17].Text = "Underoath\r\n   10\\10";
            lstButtons[18].Text = "   What\r\nNow Games\r\n   10\\10";
            lstButtons[19].Text = "Wontons First\r\n      10\\10";
          


            AddControl(lblHeader);
            BackgroundImage = Resources.Images["images/game_wood"];
            BorderThickness = 0;
            BorderColor = Color.Silver;
            Backcolor = Color.Black;
            Location = new Point(0, 0);
            FormStyle = FormStyle.None;
            Size = new Size(480, 800);
            // Hooked up after the layout is complete; the handler receives this form as sender.
            OnVisible += new OnVisibleHandler(ClassicBest_OnVisible);
        }

        void ClassicBest_OnVisible(Form sender)
        {
            
        }


        /// <summary>
        /// Shared by all 20 grid buttons. sender is the clicked Button, and its Value holds that
        /// level's xml file name.
        /// </summary>
        void cmdLevels_LeftClicked(Control sender)
        {
           
        }
    }
}
