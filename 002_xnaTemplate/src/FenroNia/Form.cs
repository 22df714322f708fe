/*
 * Represents a top-level window that registers itself with the shared manager when constructed and
 * is then updated and drawn by it each frame. Update moves a dialog-style form while its title bar
 * is dragged. It also slides the list of pages horizontally with the pointer and, after release,
 * eases them onto the nearest page. It then updates the form's own rectangle, its child controls
 * and its pages, in that order. Draw paints the background or a fill, the border, the title bar
 * for dialogs, the controls and finally the pages, so pages sit on top. Show, Hide and Close
 * toggle visibility and raise the lifecycle events.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace FenroNia
{
    public class Form : Control
    {
        /// <summary>
        /// Child controls, updated and drawn each frame in list order. AddControl keeps this list
        /// free of nulls and duplicates, but direct edits to this public list bypass that check.
        /// </summary>
        public List<Control> Controls = new List<Control>();
        public DialogResult DialogResult = DialogResult.None;
        /// <summary>
        /// Dialog is the default, and it is the only style that allows title-bar dragging and draws
        /// the title bar and caption.
        /// </summary>
        public FormStyle FormStyle = FormStyle.Dialog;
        /// <summary>
        /// True from the frame the left button goes down inside the title bar until the first frame
        /// it is up. While true, the form follows the pointer even after the pointer leaves the
        /// title bar.
        /// </summary>
        private bool form_grabbed = false;
        /// <summary>
        /// Pointer position minus form location, captured at grab time so the same point of the
        /// form stays under the pointer. E.g. a pointer at (150,40) on a form at (100,30) stores
        /// (50,10); moving to (200,60) then puts the form at (150,50).
        /// </summary>
        private Vector2 grab_offset = new Vector2(0, 0);
        /// <summary>
        /// When set and not disposed, this image is stretched over the form's rectangle instead of
        /// the Backcolor fill.
        /// </summary>
        public Texture2D BackgroundImage;

        #region Public Events
        public delegate void OnUpdateHandler(Form sender);
        /// <summary>
        /// Each event is backed by a private delegate field so the form can raise it itself. Every
        /// raise checks for null first, because a handler may not be attached.
        /// </summary>
        private OnUpdateHandler _onUpdate;
        public event OnUpdateHandler OnUpdate
        {
            add { _onUpdate += value; }
            remove { _onUpdate -= value; }
        }

        public delegate void OnDrawHandler(Form sender, SpriteBatch spriteBatch);
        private OnDrawHandler _onDraw;
        public event OnDrawHandler OnDraw
        {
            add { _onDraw += value; }
            remove { _onDraw -= value; }
        }

        #endregion

        #region Events

        public delegate void LoadedHandler(Form sender);
        private LoadedHandler _loaded;
        public event LoadedHandler Loaded
        {
            add { _loaded += value; }
            remove { _loaded -= value; }
        }

        public delegate void OnVisibleHandler(Form sender);
        private OnVisibleHandler _onVisible;
        public event OnVisibleHandler OnVisible
        {
            add { _onVisible += value; }
            remove { _onVisible -= value; }
        }

        public delegate void OnHiddenHandler(Form sender);
        private OnHiddenHandler _onHidden;
        public event OnHiddenHandler OnHidden
        {
            add { _onHidden += value; }
            remove { _onHidden -= value; }
        }

        public delegate void ClosedHandler(Form sender);
        private ClosedHandler _closed;
        public event ClosedHandler Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        #endregion


        // Page additions
        public Point PageLocation = new Point(0, 0);
        /// <summary>
        /// Gap between neighbouring pages. It is added to PageSize.Width to get the distance from
        /// one page's list offset to the next.
        /// </summary>
        public float PageSpacing;
        /// <summary>
        /// Copied onto every page's Size on each Update, so all pages share one size.
        /// </summary>
        public Size PageSize = new Size(0, 0);
        public List<Page> Pages = new List<Page>();
        /// <summary>
        /// Index of the page being eased toward PageLocation after a drag; -1 means no snap is in
        /// progress.
        /// </summary>
        private int pageReferenceIdx = -1; // We use this information to determine which immediate column we want to
        /// <summary>
        /// Step in pixels per Update for the snap animation. It starts at 1, becomes 50 once a drag
        /// moves the pages, and stays 50 after that.
        /// </summary>
        private float pageShiftRate = 1;
        /// <summary>
        /// The page drawn at full opacity and used as the zero point for the list offsets. In this
        /// class, only a finished snap changes it.
        /// </summary>
        public int centeredPage = 0;
        private float pageShifting;
        private float pageTarget;
        /// <summary>
        /// Set on any frame where the pointer moved the pages. Cleared on the first frame without a
        /// drag, which is when the nearest page is chosen.
        /// </summary>
        private bool pageUserInteracting = false;

        /// <summary>
        /// Tracks whether Loaded has been raised since construction or the last Close; Hide leaves
        /// it set.
        /// </summary>
        private bool Active;

        public Color TitleColor;
        /// <summary>
        /// Recomputed in Update from the rectangle after base.Update, and hit-tested at the start
        /// of the next Update. The grab test therefore uses the previous frame's layout.
        /// </summary>
        private Rectangle title_bar = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Requires Manager.Initialize to have run, since the form registers through
        /// Internal.Manager. Forms start hidden until Show is called.
        /// </summary>
        public Form()
        {
            this.Visible = false;
            Internal.Manager.AddForm(this);
        }

        /// <summary>
        /// Only unregisters the form from the manager, which stops it being updated and drawn; no
        /// graphics resources are released here.
        /// </summary>
        public void Dispose()
        {
            Internal.Manager.RemoveForm(this);
        }

        /// <summary>
        /// Loaded fires only on the first Show after construction or after Close; OnVisible fires
        /// on every Show, after Loaded.
        /// </summary>
        public void Show()
        {
            this.Visible = true;

            if (!Active)
            {
                Active = true;
                if (_loaded != null)
                    _loaded(this);
            }

            if (_onVisible != null)
                _onVisible(this);
        }

        /// <summary>
        /// Clears Active so the next Show raises Loaded again, unlike Hide.
        /// </summary>
        public void Close()
        {
            this.Visible = false;
            this.Active = false;

            if (_closed != null)
                _closed(this);
        }

        /// <summary>
        /// Leaves Active set, so a later Show raises only OnVisible.
        /// </summary>
        public void Hide()
        {
            this.Visible = false;

            if (_onHidden != null)
                _onHidden(this);
        }

        /// <summary>
        /// Ignores null and controls already in the list, so Parent is set only on real additions.
        /// </summary>
        public void AddControl(Control control)
        {
            if ((control != null) && (!Controls.Contains(control)))
            {
                control.Parent = this;
                Controls.Add(control);
            }
        }

        /// <summary>
        /// Parent is cleared even if the control was not in the list.
        /// </summary>
        public void RemoveControl(Control control)
        {
            Controls.Remove(control);
            control.Parent = null;
        }

        /// <summary>
        /// Ignores null and pages already in the list, so Parent is set only on real additions.
        /// </summary>
        public void AddPage(Page page)
        {
            if ((page != null) && (!Pages.Contains(page)))
            {
                page.Parent = this;
                Pages.Add(page);
            }
        }

        public void RemovePage(Page page)
        {
            Pages.Remove(page);
            // Parent is cleared even if the page was not in the list.
            page.Parent = null;
        }

        public void EnablePageGestures()
        {
        }

        public void DisablePageGestures()
        {
        }

        /// <summary>
        /// Does nothing while the form is hidden or disabled. It reads the shared static input
        /// state, so Manager.Update must refresh that state before calling this.
        /// </summary>
        public void Update()
        {
            if (Visible && Enabled)
            {
                // Handle dragging the form
                if (Manager.Input.mouse_state.LeftButton == ButtonState.Pressed &&
                        FormStyle == FormStyle.Dialog)
                {
                    Vector2 mouse_position = new Vector2(Manager.Input.mouse_state.X,
                                                         Manager.Input.mouse_state.Y);
                    // Once grabbed, the form tracks the pointer every frame the button stays down,
                    // wherever the pointer is.
                    if (form_grabbed)
                    {
                        this.Location = new Point((int)(mouse_position.X - grab_offset.X),
                                                  (int)(mouse_position.Y - grab_offset.Y));
                    }
                    else
                    {
                        // The test is inclusive on both edges, so hits cover Width+1 by Height+1
                        // pixels starting at the bar's corner.
                        if ((mouse_position.X >= title_bar.X) &&
                            (mouse_position.X <= title_bar.X + title_bar.Width) &&
                            (mouse_position.Y >= title_bar.Y) &&
                            (mouse_position.Y <= title_bar.Y + title_bar.Height))
                        {
                            form_grabbed = true;
                            Vector2 form_position = new Vector2(this.Location.X, this.Location.Y);
                            grab_offset = mouse_position - form_position;
                        }
                    }
                }
                else
                {
                    // A released button, or a style other than Dialog, ends any grab.
                    form_grabbed = false;
                }

                // Page manipulation
                bool userInteracting = false;
                if (Pages.Count > 0)
                {
                    // Horizontal pointer motion since the previous frame moves every page by the
                    // same amount.
                    int xDrag = FenroNia.Manager.Input.mouse_state.X;
                    int xPrev = FenroNia.Manager.Input.previous_mouse_state.X;
                    int xDelta = xDrag - xPrev;
                    bool UserUI = false;

                    // A positive X in both this frame and the previous one counts as a drag in
                    // progress; a zero or negative X in either ends it.
                    if (xPrev > 0 && xDrag > 0)
                    {
                        UserUI = true;
                        if (xDelta != 0)
                        {
                            for (int p = 0; p < Pages.Count; p++)
                            {
                                Pages[p].UILocation.X += xDelta;
                            }
                            // Any real movement switches the snap speed to 50 and records that a
                            // drag happened, so the release frame can pick a page.
                            pageShiftRate = 50;
                            pageUserInteracting = true;
                            userInteracting = true; // This is for telling our list we ae currently interacting and to disable itself
                        }
                    }
                    // First frame after a drag ends: pick the page whose rectangle X is nearest
                    // PageLocation.X. Because the comparison is strict, ties keep the earlier
                    // page.
                    if (!UserUI && pageUserInteracting)
                    {
                        userInteracting = true;
                        // Here is where we want to determine which page we should reset to.
                        // We want to launch a rate of travel to the closest page.
                        // At the very least find out which page we are on
                        int foundIdx = -1;
                        float foundDistance = float.MaxValue;
                        float p_x = PageLocation.X;
                        for (int p = 0; p < Pages.Count; p++)
                        {
                            float d = Pages[p].rectangle.X;
                            float absDistance = Math.Abs(d - p_x);
                            if (absDistance < foundDistance)
                            {
                                foundDistance = absDistance;
                                foundIdx = p;
                            }
                        }
                        if (foundIdx > -1)
                            pageReferenceIdx = foundIdx;
                        pageUserInteracting = false;
                    }
                    else if (pageReferenceIdx > -1)
                    {
                        // Snap in progress: each frame moves all pages one step toward putting the
                        // chosen page's rectangle X at PageLocation.X.
                        userInteracting = true;
                        float xPos = Pages[pageReferenceIdx].rectangle.X;
                        float origin = PageLocation.X;
                        // tgt is the remaining distance; a negative value means the chosen page
                        // lies to the right of PageLocation.
                        float tgt = origin - xPos;
                        // Within one step the snap finishes. Every page's UILocation.X is reset to
                        // origin - PageLocation.X, which is zero, and the chosen page becomes
                        // centeredPage, so ListOffset now carries the position.
                        if (Math.Abs(tgt) < pageShiftRate)
                        {
                            for (int p = 0; p < Pages.Count; p++)
                            {
                                Pages[p].UILocation.X = origin - PageLocation.X;
                            }
                            centeredPage = pageReferenceIdx;
                            pageReferenceIdx = -1;
                        }
                        else
                        {
                            // E.g. a page at X 170 with PageLocation.X 0 gives tgt -170. With rate
                            // 50, each frame subtracts 50 from every UILocation.X, and the snap
                            // ends on the first frame the measured distance is under 50.
                            if (tgt < 0)
                            {
                                for (int p = 0; p < Pages.Count; p++)
                                    Pages[p].UILocation.X -= pageShiftRate;
                            }
                            else if (tgt > 0)
                            {
                                for (int p = 0; p < Pages.Count; p++)
                                    Pages[p].UILocation.X += pageShiftRate;
                            }
                        }
                    }
                } // End Pages

                // Since this is were we update our rectangle, we need to run this before updating any controls
                base.Update();

                // The title bar is inset by the border at the top, left and right, and spans the
                // inner width.
                title_bar.X = rectangle.X + BorderThickness;
                title_bar.Y = rectangle.Y + BorderThickness;
                title_bar.Width = rectangle.Width - (BorderThickness * 2);
                title_bar.Height = 20; // Just choose a height and then stick with that.

                // Only exact runtime type matches are dispatched. A control of any type not listed
                // here, including a subclass of a listed type, stays in the list but is never
                // updated.
                for (int c = 0; c < Controls.Count; c++)
                {
                    Control control = Controls[c];
                    if (control.Visible)
                    {
                        if (control.GetType() == typeof(Button))
                        {
                            Button button = (Button)control;
                            button.Update();
                        }
                        else if (control.GetType() == typeof(Label))
                        {
                            Label label = (Label)control;
                            label.Update();
                        }
                        else if (control.GetType() == typeof(Slider))
                        {
                            Slider slider = (Slider)control;
                            slider.Update();
                        }
                        else if (control.GetType() == typeof(CheckBox))
                        {
                            CheckBox checkbox = (CheckBox)control;
                            checkbox.Update();
                        }
                        else if (control.GetType() == typeof(Spinner))
                        {
                            Spinner spinner = (Spinner)control;
                            spinner.Update();
                        }
                        else if (control.GetType() == typeof(PictureBox))
                        {
                            PictureBox picture_box = (PictureBox)control;
                            picture_box.Update();
                        }
                        else if (control.GetType() == typeof(TextBox))
                        {
                            TextBox text_box = (TextBox)control;
                            text_box.Update();
                        }
                        else if (control.GetType() == typeof(KakuroCell))
                        {
                            KakuroCell kc = (KakuroCell)control;
                            kc.Update();
                        }
                        else if (control.GetType() == typeof(Dial))
                        {
                            Dial dial = (Dial)control;
                            dial.Update();
                        }
                        else if (control.GetType() == typeof(Panorama))
                        {
                            Panorama panorama = (Panorama)control;
                            panorama.Update();
                        }
                        else if (control.GetType() == typeof(Ticker))
                        {
                            Ticker ticker = (Ticker)control;
                            ticker.Update();
                        }
                    }
                }

                // Update our pages
                float listCoordinate = -(centeredPage * (PageSize.Width + PageSpacing));
                // Offsets start at minus centeredPage page-steps so the centered page gets offset
                // 0. E.g. with width 400, spacing 20 and centeredPage 2, pages 0 to 3 get -840,
                // -420, 0 and 420.
                for (int i = 0; i < Pages.Count; i++)
                {
                    Page tmpPage = Pages[i];
                    // Pages other than the centered one are shown at half opacity.
                    if (i == centeredPage)
                        tmpPage.Opacity = 1f;
                    else
                        tmpPage.Opacity = 0.5f;

                    // Tells each page whether a drag or a snap is under way this frame.
                    tmpPage.UserInteracting = userInteracting;
                    // Size is assigned before it is read below, so each offset step equals
                    // PageSize.Width + PageSpacing.
                    tmpPage.Size = PageSize;
                    tmpPage.ListOffset = listCoordinate;

                    // Hidden pages still receive size, offset and opacity, and still advance the
                    // offset, so later pages keep their places.
                    if (tmpPage.Visible)
                        tmpPage.Update();

                    listCoordinate += tmpPage.Size.Width + PageSpacing;
                }

                // Raised last, after controls and pages have updated, and only for visible,
                // enabled forms.
                if (_onUpdate != null)
                    _onUpdate(this);
            }
        }

        /// <summary>
        /// Draws back to front into a SpriteBatch that must already be begun, as Manager.Draw does.
        /// </summary>
        public void Draw(SpriteBatch sprite_batch)
        {
            // Any exception from any part of the drawing, including controls, pages or OnDraw
            // handlers, stops this form's drawing for the frame without reaching the caller.
            try
            {
                if (Visible)
                {
                    if ((BackgroundImage != null) && (!BackgroundImage.IsDisposed))
                    {
                        // Opacity goes into the alpha of a white tint, so the image keeps its
                        // colours but fades. This matches the non-premultiplied blending that
                        // Manager.Draw begins with.
                        sprite_batch.Draw(
                            BackgroundImage,
                            rectangle,
                            new Color(new Vector4(Color.White.ToVector3(), Opacity)));
                    }
                    else
                    {
                        // Falls back to a solid Backcolor fill drawn with the shared 1x1 white
                        // pixel.
                        DrawRectangle(
                            sprite_batch,
                            Manager.Resources.pixel,
                            rectangle,
                            Backcolor,
                            Opacity);
                    }

                    DrawBorder(
                        sprite_batch,
                        rectangle,
                        BorderThickness,
                        BorderColor,
                        Opacity);

                    // Only dialogs get the title bar and caption; the bar rectangle is the one
                    // Update last computed.
                    if (FormStyle == FormStyle.Dialog)
                    {
                        DrawRectangle(
                            sprite_batch,
                            Manager.Resources.gradient,
                            title_bar,
                            Color.DimGray,
                            Opacity);

                        // The caption sits 3 pixels inside the border from the form's top-left
                        // corner.
                        Vector2 text_position = new Vector2(
                            rectangle.X + BorderThickness + 3,
                            rectangle.Y + BorderThickness + 3);
                        sprite_batch.DrawString(Font, Text, text_position, Forecolor);
                    }

                    // Same exact-type dispatch as in Update: control types not listed here are
                    // never drawn.
                    for (int c = 0; c < Controls.Count; c++)
                    {
                        Control control = Controls[c];
                        if (control.Visible)
                        {
                            if (control.GetType() == typeof(Button))
                            {
                                Button button = (Button)control;
                                button.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Label))
                            {
                                Label label = (Label)control;
                                label.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Slider))
                            {
                                Slider slider = (Slider)control;
                                slider.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(CheckBox))
                            {
                                CheckBox checkbox = (CheckBox)control;
                                checkbox.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Spinner))
                            {
                                Spinner spinner = (Spinner)control;
                                spinner.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(PictureBox))
                            {
                                PictureBox picture_box = (PictureBox)control;
                                picture_box.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(TextBox))
                            {
                                TextBox text_box = (TextBox)control;
                                text_box.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(KakuroCell))
                            {
                                KakuroCell kc = (KakuroCell)control;
                                kc.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Dial))
                            {
                                Dial dial = (Dial)control;
                                dial.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Panorama))
                            {
                                Panorama panorama = (Panorama)control;
                                panorama.Draw(sprite_batch);
                            }
                            else if (control.GetType() == typeof(Ticker))
                            {
                                Ticker ticker = (Ticker)control;
                                ticker.Draw(sprite_batch);
                            }
                        }
                    }

                    // Draw our pages last on the form
                    for (int i = 0; i < Pages.Count; i++)
                    {
                        Page tmpPage = Pages[i];
                        if (tmpPage.Visible)
                            tmpPage.Draw(sprite_batch);
                    }

                    // Handlers run after everything else, so custom drawing appears on top of the
                    // pages.
                    if (_onDraw != null)
                        _onDraw(this, sprite_batch);
                }
            } catch { // This is here to handle the scenario when we have a separate thread drawing the form, but the parent thread has ended and Disposed of the form.
            }
        }
    }
}
