using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FenroNia
{
    /// <summary>
    /// One entry of a Ticker: a Page of controls, laid out side by side with the other entries.
    /// </summary>
    public class TickerItem : Page
    {
    }

    /// <summary>
    /// A strip that scrolls its items from right to left across it, ScrollSpeed pixels a frame,
    /// and starts again once the last item has passed.
    /// </summary>
    public class Ticker : Control
    {
        public float ScrollSpeed = 1f;

        private readonly List<TickerItem> items = new List<TickerItem>();
        private float scrolled;

        public void AddTickerItem(TickerItem item)
        {
            item.Visible = true;
            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
            scrolled = 0;
        }

        public void HideItems()
        {
            foreach (TickerItem item in items)
                item.Visible = false;
        }

        public new void Update()
        {
            base.Update();
            Form form = (Form)Parent;
            float x = Size.Width - scrolled;
            foreach (TickerItem item in items)
            {
                // The item is a page of the form, placed on the strip at x.
                item.Parent = form;
                item.UILocation = new Vector2(rectangle.X - form.PageLocation.X, rectangle.Y - form.PageLocation.Y);
                item.ListOffset = x;
                item.Size = new Size(Size.Height, ItemWidth(item));
                if (item.Visible)
                    item.Update();
                x += item.Size.Width;
            }
            scrolled += ScrollSpeed;
            if (x < 0)
                scrolled = 0;
        }

        public void Draw(SpriteBatch sprite_batch)
        {
            foreach (TickerItem item in items)
            {
                if (item.Visible && item.Location.X < rectangle.Right && item.Location.X + item.Size.Width > rectangle.X)
                    item.Draw(sprite_batch);
            }
        }

        /// <summary>An item is as wide as its controls reach, with a gap before the next one.</summary>
        private static int ItemWidth(TickerItem item)
        {
            int width = 0;
            foreach (Control control in item.Controls)
                width = System.Math.Max(width, control.Location.X + control.Size.Width);
            return width + 40;
        }
    }
}
