/*
 * Shows a puzzle cell: either its Text, laid out in one or more aligned lines, or, when the text
 * is blank, nine note strings in a three-by-three grid. Update splits the text into lines and
 * stores a position for each in two parallel lists. Draw only reads those lists, so nothing
 * appears until Update has run. Draw also adds the background image, optional black shadows for
 * the text and border, and then the border.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FenroNia
{
    public class KakuroCell : Control
    {
        //Collections
        List<string> text_lines = new List<string>();
        /// <summary>
        /// Parallel lists: entry i of text_positions is where line i of text_lines is drawn, and
        /// both are rebuilt on every Update.
        /// </summary>
        List<Vector2> text_positions = new List<Vector2>();

        //Strings
        public string[] Notes = new string[9]
        {
            "", "", "", "", "", "", "", "", ""
        };

        //Fonts
        public SpriteFont NoteFont = null;

        //Colors
        public Color NoteColor = Color.Black;

        //Images
        public Texture2D BackgroundImage = null;


        public bool DropShadow = false;
        /// <summary>
        /// Values other than Center and Right leave lines at the left edge, and values other than
        /// Center and Bottom leave them at the top.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;

        public bool WrapText = false;
        public KakuroCell()
        {
            this.BorderThickness = 0;
        }
        public void Update()
        {
            base.Update();

            // Cleared before rebuilding so that lines from earlier frames do not pile up.
            this.text_lines.Clear();

            if (this.WrapText == true)
            {
                // Words are joined greedily; a line is closed when adding the next word would
                // exceed the width, so a single word wider than the cell still stands alone on its
                // own line, with no empty line before it.
                string[] words = this.Text.Split(' ');
                string line = "";
                foreach (string word in words)
                {
                    string temp = line + " " + word;
                    // Example: with Size.Width 50, line "ab " and next word "cd", the candidate
                    // "ab  cd" is measured with two spaces because line already ends in one; if it
                    // is wider than 50, "ab " is closed and "cd " starts the next line.
                    if (this.Font.MeasureString(temp).X > this.Size.Width && line != "")
                    {
                        this.text_lines.Add(line);
                        line = "";
                    }
                    // Each word keeps a trailing space, so every wrapped line ends with one, and
                    // the measured width used for alignment includes it.
                    line += word + " ";
                }
                if (line != "")
                    this.text_lines.Add(line);

            }
            else
                this.text_lines.Add(this.Text);

            this.text_positions.Clear();
            for (int i = 0; i < this.text_lines.Count; i++)
            {
                Vector2 t_size = this.Font.MeasureString(this.text_lines[i]);
                // Line i is placed i line-heights down, using that line's own measured height.
                Vector2 t_pos = new Vector2(this.rectangle.X, this.rectangle.Y + i * (t_size.Y));
                switch (this.HorizontalAlignment)
                {
                    case FenroNia.HorizontalAlignment.Center:
                        // Example: a cell 60 wide and a line measuring 20 wide give an X offset of
                        // 30 - 10 = 20.
                        t_pos.X += (this.rectangle.Width / 2) - (t_size.X / 2);
                        break;
                    case FenroNia.HorizontalAlignment.Right:
                        t_pos.X += (this.rectangle.Width) - (t_size.X);
                        break;
                }
                switch (this.VerticalAlignment)
                {
                    case FenroNia.VerticalAlignment.Center:
                        // The block of all the lines is centred, so wrapped lines stack down from
                        // its top.
                        t_pos.Y += (this.rectangle.Height / 2) - (this.text_lines.Count * t_size.Y / 2);
                        break;
                    case FenroNia.VerticalAlignment.Bottom:
                        t_pos.Y += (this.rectangle.Height) - (this.text_lines.Count * t_size.Y);
                        break;
                }
                this.text_positions.Add(t_pos);
            }
        }
        public void Draw(SpriteBatch sprite_batch)
        {
            // The background is tinted by Backcolor at Opacity; with no image, the cell has no
            // fill at all.
            if (this.BackgroundImage != null)
                sprite_batch.Draw(this.BackgroundImage, this.rectangle, new Color(new Vector4(this.Backcolor.ToVector3(), this.Opacity)));

            for (int i = 0; i < this.text_lines.Count; i++)
            {
                // The shadow is always black, one pixel down and right, and drawn first; the text
                // itself ignores Opacity.
                if (this.DropShadow == true)
                    sprite_batch.DrawString(this.Font, this.text_lines[i], this.text_positions[i] + new Vector2(1, 1), Color.Black);
                sprite_batch.DrawString(this.Font, this.text_lines[i], this.text_positions[i], this.Forecolor);
            }

            // Notes are drawn only when there is exactly one line and it is blank, which happens
            // when the text is empty (wrapping leaves a single space).
            if (this.text_lines.Count == 1 && this.text_lines[0].Trim() == "")
            {
                //Calculate Positions.
                Vector2 pos1 = new Vector2(5, 4);
                // The note offsets are from the rectangle, which carries the parent offset.
                pos1 += new Vector2(this.rectangle.X, this.rectangle.Y);

                // The nine notes sit in three columns near the left, middle and right and three
                // rows near the top, middle and bottom, filled row by row from Notes[0]. Example:
                // a 60 by 60 cell gives columns at 5, 23 and 43 (44 in the lower two rows) and
                // rows at 4, 18 and 35.
                Vector2 pos2 = new Vector2(this.Size.Width / 2 - 7, 4);
                pos2 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos3 = new Vector2(this.Size.Width - 17, 4);
                pos3 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos4 = new Vector2(5, this.Size.Height / 2 - 12);
                pos4 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos5 = new Vector2(this.Size.Width / 2 - 7, this.Size.Height / 2 - 12);
                pos5 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos6 = new Vector2(this.Size.Width - 16, this.Size.Height / 2 - 12);
                pos6 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos7 = new Vector2(5, this.Size.Height - 25);
                pos7 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos8 = new Vector2(this.Size.Width / 2 - 7, this.Size.Height - 25);
                pos8 += new Vector2(this.rectangle.X, this.rectangle.Y);

                Vector2 pos9 = new Vector2(this.Size.Width - 16, this.Size.Height - 25);
                pos9 += new Vector2(this.rectangle.X, this.rectangle.Y);

                //Draw Notes
                sprite_batch.DrawString(NoteFont, Notes[0], pos1, this.NoteColor);
                // These notes use NoteFont, which the base update does not fill in as it does
                // Font, so it has to be assigned before a blank cell is drawn.
                sprite_batch.DrawString(NoteFont, Notes[1], pos2, this.NoteColor);
                sprite_batch.DrawString(NoteFont, Notes[2], pos3, this.NoteColor);

                sprite_batch.DrawString(NoteFont, Notes[3], pos4, this.NoteColor);
                sprite_batch.DrawString(NoteFont, Notes[4], pos5, this.NoteColor);
                sprite_batch.DrawString(NoteFont, Notes[5], pos6, this.NoteColor);

                sprite_batch.DrawString(NoteFont, Notes[6], pos7, this.NoteColor);
                sprite_batch.DrawString(NoteFont, Notes[7], pos8, this.NoteColor);
                sprite_batch.DrawString(NoteFont, Notes[8], pos9, this.NoteColor);
            }

            // The shadow border is the same outline shifted one pixel down and right in black,
            // drawn before the real one; with the constructor's thickness of 0, neither shows
            // until BorderThickness is raised.
            if (this.DropShadow == true)
                DrawBorder(sprite_batch, new Rectangle(this.rectangle.X + 1, this.rectangle.Y + 1, this.rectangle.Width, this.rectangle.Height), this.BorderThickness, Color.Black, this.Opacity);
            DrawBorder(sprite_batch, this.rectangle, this.BorderThickness, this.BorderColor, this.Opacity);

        }
    }
}
