/*
 * Provides a half-transparent editing panel whose sliders and buttons change the object selected
 * in the level designer: a block, rope, weight, target or ninja. A caller invokes one of the Show
 * methods with the object's current values and lock state. That method records the kind in
 * CurrentlyShowing, loads the sliders and decides which controls are visible, partly from
 * Globals.SelectedMode. UpdateScreen then places every control relative to the form's Location
 * and, while LockObject is set, disables the edit controls and moves them 1000 units down. The Get
 * methods read the sliders back, adding back the offsets the Show methods subtracted, and the
 * click handlers toggle the lock, raise DeleteClicked, or flip the Dynamic flag of the object
 * selected in Globals.frmDesigner.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Devices;

namespace xnaTemplate
{
    /// <summary>
    /// Every control is created once, in the constructor. The Show methods afterwards change only
    /// visibility, values, captions and images, so the block group and the target group always
    /// exist side by side and occupy the same area of the form.
    /// </summary>
    public class DesignControls : FenroNia.Form
    {
        /// <summary>
        /// Set by either delete button and cleared only when the form becomes visible. Nothing in
        /// this class reads it, so once set it stays true until the form is shown again.
        /// </summary>
        public bool DeleteClicked = false;
        /// <summary>
        /// Holds "Ninja", "Block", "Rope", "Weight" or "Target" after the matching Show method
        /// runs, and stays empty until the first one does.
        /// </summary>
        public string CurrentlyShowing = "";
        /// <summary>
        /// Flipped by the lock button and overwritten by every Show method from its locked
        /// argument. UpdateScreen reads it to decide whether the edit controls are disabled and
        /// offset.
        /// </summary>
        public bool LockObject = false;

        public FenroNia.Button cmdBlockDelete;
        public FenroNia.Button cmdBlockDynamic;
        public FenroNia.Button cmdLock;
        public FenroNia.Button cmdTargetDelete;
        public FenroNia.Button cmdTargetDynamic;
        public FenroNia.Label lblBlockAngle;
        public FenroNia.Label lblBlockSize;
        public FenroNia.Label lblTargetAngle;
        public FenroNia.Label lblTargetRange;
        public FenroNia.Label lblTargetSize;
        public FenroNia.Label lblTargetSpeed;
        public FenroNia.Slider sldBlockAngle;
        public FenroNia.Slider sldBlockSize;
        public FenroNia.Slider sldTargetAngle;
        public FenroNia.Slider sldTargetRange;
        public FenroNia.Slider sldTargetSize;
        public FenroNia.Slider sldTargetSpeed;

        public DesignControls()
        {
            // Once this returns, every control field refers to a created control with its click
            // handler attached.
            InitializeComponents();
        }
        /// <summary>
        /// The Locations assigned here are only starting points; several controls share the same
        /// point, such as (10, 60). UpdateScreen overwrites every control's X and Y from the form's
        /// Location. Fonts and images are looked up by key in FenroNia.Resources while the form is
        /// being built.
        /// </summary>
        public void InitializeComponents()
        {
            lblBlockSize = new FenroNia.Label();
            lblBlockSize.Location = new Point(22, 10);
            lblBlockSize.Size = new FenroNia.Size(80, 300);
            lblBlockSize.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblBlockSize.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblBlockSize.DropShadow = true;
            lblBlockSize.Forecolor = Color.White;
            lblBlockSize.Text = "Length";

            sldBlockSize = new FenroNia.Slider();
            sldBlockSize.Size = new FenroNia.Size(100, 300);
            sldBlockSize.Location = new Point(10, 60);
            sldBlockSize.LargeChange = 25;
            sldBlockSize.SmallChange = 1;
            sldBlockSize.MinimumValue = 0;
            // The slider stores length minus 25, so 0 to 775 covers lengths 25 to 800. For
            // example, a length of 100 is shown as 75, and GetBlockSize returns 75 + 25 = 100. The
            // Show methods for blocks, ropes and weights reassign these limits because
            // ShowWeightControls narrows the maximum to 75.
            sldBlockSize.MaximumValue = 775;
            sldBlockSize.SliderButtonWidth = 40;
            sldBlockSize.SliderButtonHeight = 40;

            lblBlockAngle = new FenroNia.Label();
            lblBlockAngle.Location = new Point(22, 160);
            lblBlockAngle.Size = new FenroNia.Size(80, 300);
            lblBlockAngle.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblBlockAngle.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblBlockAngle.Forecolor = Color.White;
            lblBlockAngle.DropShadow = true;
            lblBlockAngle.Text = "Angle";

            sldBlockAngle = new FenroNia.Slider();
            sldBlockAngle.Size = new FenroNia.Size(100, 300);
            sldBlockAngle.Location = new Point(10, 60);
            sldBlockAngle.LargeChange = 45;
            sldBlockAngle.SmallChange = 1;
            sldBlockAngle.MinimumValue = 0;
            // The angle passes through without an offset, so block, rope and weight angles are
            // limited to 0 to 180, while the target angle slider allows 0 to 360.
            sldBlockAngle.MaximumValue = 180;
            sldBlockAngle.SliderButtonWidth = 40;
            sldBlockAngle.SliderButtonHeight = 40;

            cmdBlockDelete = new FenroNia.Button();
            cmdBlockDelete.Location = new Point(22, 260);
            cmdBlockDelete.Size = new FenroNia.Size(80, 150);
            cmdBlockDelete.UpImage = FenroNia.Resources.Images["images/buttonup"];
            cmdBlockDelete.PressedImage = FenroNia.Resources.Images["images/buttondown"];
            cmdBlockDelete.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            cmdBlockDelete.Forecolor = Color.Red;
            cmdBlockDelete.DropShadow = true;
            cmdBlockDelete.DropShadowDistance = 2f;
            cmdBlockDelete.Text = "DELETE";
            cmdBlockDelete.BorderThickness = 0;
            // Both delete buttons only set DeleteClicked; no object is removed inside this class.
            cmdBlockDelete.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdBlockDelete_LeftClicked);

            cmdBlockDynamic = new FenroNia.Button();
            cmdBlockDynamic.Location = new Point(22, 160);
            cmdBlockDynamic.Size = new FenroNia.Size(80, 150);
            cmdBlockDynamic.UpImage = FenroNia.Resources.Images["images/buttonup"];
            cmdBlockDynamic.PressedImage = FenroNia.Resources.Images["images/buttondown"];
            cmdBlockDynamic.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            cmdBlockDynamic.Forecolor = Color.White;
            cmdBlockDynamic.DropShadow = true;
            cmdBlockDynamic.DropShadowDistance = 2f;
            // "DYNAMIC" is only the starting caption. ShowBlockControls and
            // cmdBlockDynamic_LeftClicked replace it with BOLT IN or UNBOLT according to the
            // selected block's Dynamic flag.
            cmdBlockDynamic.Text = "DYNAMIC";
            cmdBlockDynamic.BorderThickness = 0;
            cmdBlockDynamic.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdBlockDynamic_LeftClicked);

            lblTargetSize = new FenroNia.Label();
            lblTargetSize.Location = new Point(22, 10);
            lblTargetSize.Size = new FenroNia.Size(80, 300);
            lblTargetSize.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblTargetSize.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblTargetSize.Forecolor = Color.White;
            lblTargetSize.DropShadow = true;
            lblTargetSize.Text = "Radius";

            sldTargetSize = new FenroNia.Slider();
            sldTargetSize.Size = new FenroNia.Size(60, 300);
            sldTargetSize.Location = new Point(10, 60);
            sldTargetSize.LargeChange = 5;
            sldTargetSize.SmallChange = 1;
            sldTargetSize.MinimumValue = 0;
            // The slider stores radius minus 5, so 0 to 48 covers radii 5 to 53. A radius of 20 is
            // shown as 15, and GetTargetRadius returns 15 + 5 = 20. The target sliders keep the
            // slider's own button size rather than the 40 by 40 set on the block sliders.
            sldTargetSize.MaximumValue = 48;

            lblTargetAngle = new FenroNia.Label();
            lblTargetAngle.Location = new Point(22, 160);
            lblTargetAngle.Size = new FenroNia.Size(80, 300);
            lblTargetAngle.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblTargetAngle.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblTargetAngle.Forecolor = Color.White;
            lblTargetAngle.DropShadow = true;
            lblTargetAngle.Text = "Angle";

            sldTargetAngle = new FenroNia.Slider();
            sldTargetAngle.Size = new FenroNia.Size(60, 300);
            sldTargetAngle.Location = new Point(10, 60);
            sldTargetAngle.LargeChange = 45;
            sldTargetAngle.SmallChange = 1;
            sldTargetAngle.MinimumValue = 0;
            sldTargetAngle.MaximumValue = 360;

            lblTargetRange = new FenroNia.Label();
            lblTargetRange.Location = new Point(22, 160);
            lblTargetRange.Size = new FenroNia.Size(80, 300);
            lblTargetRange.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblTargetRange.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblTargetRange.Forecolor = Color.White;
            lblTargetRange.DropShadow = true;
            lblTargetRange.Text = "Move Range";

            sldTargetRange = new FenroNia.Slider();
            sldTargetRange.Size = new FenroNia.Size(60, 300);
            sldTargetRange.Location = new Point(10, 60);
            sldTargetRange.LargeChange = 50;
            sldTargetRange.SmallChange = 1;
            sldTargetRange.MinimumValue = 0;
            // Range has no offset, so GetTargetRange returns 0 to 800 exactly as the slider holds
            // it.
            sldTargetRange.MaximumValue = 800;

            lblTargetSpeed = new FenroNia.Label();
            lblTargetSpeed.Location = new Point(22, 160);
            lblTargetSpeed.Size = new FenroNia.Size(80, 300);
            lblTargetSpeed.HorizontalAlignment = FenroNia.HorizontalAlignment.Center;
            lblTargetSpeed.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            lblTargetSpeed.Forecolor = Color.White;
            lblTargetSpeed.DropShadow = true;
            lblTargetSpeed.Text = "Move Speed";

            sldTargetSpeed = new FenroNia.Slider();
            sldTargetSpeed.Size = new FenroNia.Size(60, 300);
            sldTargetSpeed.Location = new Point(10, 60);
            sldTargetSpeed.LargeChange = 2;
            sldTargetSpeed.SmallChange = 1;
            sldTargetSpeed.MinimumValue = 0;
            // Speed also has no offset, giving 0 to 10. A LargeChange of 2 moves it in steps of
            // two.
            sldTargetSpeed.MaximumValue = 10;

            cmdTargetDelete = new FenroNia.Button();
            cmdTargetDelete.Location = new Point(22, 260);
            cmdTargetDelete.Size = new FenroNia.Size(80, 150);
            cmdTargetDelete.UpImage = FenroNia.Resources.Images["images/buttonup"];
            cmdTargetDelete.PressedImage = FenroNia.Resources.Images["images/buttondown"];
            cmdTargetDelete.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            cmdTargetDelete.Forecolor = Color.Red;
            cmdTargetDelete.DropShadow = true;
            cmdTargetDelete.DropShadowDistance = 2f;
            cmdTargetDelete.Text = "DELETE";
            cmdTargetDelete.BorderThickness = 0;
            cmdTargetDelete.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdTargetDelete_LeftClicked);

            cmdTargetDynamic = new FenroNia.Button();
            cmdTargetDynamic.Location = new Point(22, 260);
            cmdTargetDynamic.Size = new FenroNia.Size(80, 150);
            cmdTargetDynamic.UpImage = FenroNia.Resources.Images["images/buttonup"];
            cmdTargetDynamic.PressedImage = FenroNia.Resources.Images["images/buttondown"];
            cmdTargetDynamic.Font = FenroNia.Resources.Fonts["fonts/LastNinja14"];
            cmdTargetDynamic.Forecolor = Color.White;
            cmdTargetDynamic.DropShadow = true;
            cmdTargetDynamic.DropShadowDistance = 2f;
            // Starting caption only; ShowTargetControls and cmdTargetDynamic_LeftClicked set it
            // from the selected target's Dynamic flag.
            cmdTargetDynamic.Text = "BOLT IN";
            cmdTargetDynamic.BorderThickness = 0;
            cmdTargetDynamic.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdTargetDynamic_LeftClicked);

            // The lock button has no caption. Its state shows only through the locked and unlocked
            // images, which every Show method and cmdLock_LeftClicked set to match LockObject.
            cmdLock = new FenroNia.Button();
            cmdLock.Location = new Point(200, 260);
            cmdLock.Size = new FenroNia.Size(80, 80);
            cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
            cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            cmdLock.Font = FenroNia.Resources.Fonts["fonts/JingJing20"];
            cmdLock.Forecolor = Color.Silver;
            cmdLock.Text = "";
            cmdLock.BorderThickness = 0;
            cmdLock.LeftClicked += new FenroNia.Control.LeftClickHandler(cmdLock_LeftClicked);

            // All seventeen controls belong to the form for its whole lifetime. Which ones appear
            // depends only on the Visible flags set by the Show methods.
            Controls.Add(lblBlockSize);
            Controls.Add(sldBlockSize);
            Controls.Add(lblBlockAngle);
            Controls.Add(sldBlockAngle);
            Controls.Add(cmdBlockDelete);
            Controls.Add(cmdBlockDynamic);
            Controls.Add(lblTargetSize);
            Controls.Add(sldTargetSize);
            Controls.Add(lblTargetAngle);
            Controls.Add(sldTargetAngle);
            Controls.Add(lblTargetRange);
            Controls.Add(sldTargetRange);
            Controls.Add(lblTargetSpeed);
            Controls.Add(sldTargetSpeed);
            Controls.Add(cmdTargetDelete);
            Controls.Add(cmdTargetDynamic);
            Controls.Add(cmdLock);

            Backcolor = Color.Black;
            Opacity = 0.5f;
            Location = new Point(0, 80);
            FormStyle = FenroNia.FormStyle.None;
            Size = new FenroNia.Size(400, 350);
            // Each time the form becomes visible, DesignControls_OnVisible clears DeleteClicked,
            // so a delete click from an earlier showing does not carry over.
            OnVisible += new FenroNia.Form.OnVisibleHandler(DesignControls_OnVisible);
        }

        /// <summary>
        /// Among the handlers in this class, only this one sets FenroNia.Manager.Input.Handled,
        /// marking the click as handled. The images change at once, but the edit controls are
        /// disabled and moved only the next time UpdateScreen runs.
        /// </summary>
        private void cmdLock_LeftClicked(FenroNia.Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            FenroNia.Manager.Input.Handled = true;
            LockObject = !LockObject;

            if (LockObject == true)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }
        }

        private void DesignControls_OnVisible(FenroNia.Form sender)
        {
            // Clearing here means DeleteClicked reflects only delete clicks made since the form
            // last appeared.
            DeleteClicked = false;
        }
        private void cmdTargetDelete_LeftClicked(FenroNia.Control sender)
        {
            // The target and block delete handlers behave the same way: each plays the sound and
            // sets the flag.
            Globals.g_sounds.PlaySound("sfx/thud1");

            DeleteClicked = true;
        }
        private void cmdBlockDelete_LeftClicked(FenroNia.Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            DeleteClicked = true;
        }
        /// <summary>
        /// Globals.frmDesigner._selected_block is dereferenced without a check, so a block must be
        /// selected before this button can be clicked. The handler flips Dynamic and then relabels
        /// the button. It shows BOLT IN while the block is dynamic and UNBOLT while it is not,
        /// which matches what ShowBlockControls sets.
        /// </summary>
        private void cmdBlockDynamic_LeftClicked(FenroNia.Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            Globals.frmDesigner._selected_block.Dynamic = !Globals.frmDesigner._selected_block.Dynamic;

            if (Globals.frmDesigner._selected_block.Dynamic == true)
            {
                cmdBlockDynamic.Text = "BOLT IN";
            }
            else
            {
                cmdBlockDynamic.Text = "UNBOLT";
            }
        }
        /// <summary>
        /// Same toggle as the block handler, applied to Globals.frmDesigner._selected_target, which
        /// must be non-null.
        /// </summary>
        private void cmdTargetDynamic_LeftClicked(FenroNia.Control sender)
        {
            Globals.g_sounds.PlaySound("sfx/thud1");

            Globals.frmDesigner._selected_target.Dynamic = !Globals.frmDesigner._selected_target.Dynamic;

            if (Globals.frmDesigner._selected_target.Dynamic == true)
            {
                cmdTargetDynamic.Text = "BOLT IN";
            }
            else
            {
                cmdTargetDynamic.Text = "UNBOLT";
            }
        }
        /// <summary>
        /// Each control's Location is computed as the form's Location plus a fixed offset. Controls
        /// therefore keep their old coordinates until this method runs again after the form moves
        /// or LockObject changes.
        /// </summary>
        public void UpdateScreen()
        {
            int lockoffset = 0;
            if (LockObject == true)
            {
                // Example: with the form at (0, 80) and locked, lblBlockSize goes to Y = 80 + 22 +
                // 1000 = 1102, far below the form's 350-unit height. Locked edit controls are thus
                // moved away as well as disabled.
                lockoffset = 1000;
            }

            // Block
            lblBlockSize.Location.X = Location.X + 22;
            // Block and target controls are placed in the same region. Every Show method makes at
            // most one of the two groups visible, so their offsets may overlap.
            lblBlockSize.Location.Y = Location.Y + 22 + lockoffset;
            sldBlockSize.Location.X = Location.X + 22;
            sldBlockSize.Location.Y = Location.Y + 32 + lockoffset;
            lblBlockAngle.Location.X = Location.X + 22;
            lblBlockAngle.Location.Y = Location.Y + 112 + lockoffset;
            sldBlockAngle.Location.X = Location.X + 22;
            sldBlockAngle.Location.Y = Location.Y + 122 + lockoffset;
            cmdBlockDelete.Location.X = Location.X + 22;
            cmdBlockDelete.Location.Y = Location.Y + 230 + lockoffset;
            cmdBlockDynamic.Location.X = Location.X + 180;
            cmdBlockDynamic.Location.Y = Location.Y + 230 + lockoffset;

            // Target
            lblTargetSize.Location.X = Location.X + 22;
            // Target label rows step by 60 (15, 75, 135, 195), with each slider 7 units below its
            // label.
            lblTargetSize.Location.Y = Location.Y + 15 + lockoffset;
            sldTargetSize.Location.X = Location.X + 22;
            sldTargetSize.Location.Y = Location.Y + 22 + lockoffset;
            lblTargetAngle.Location.X = Location.X + 22;
            lblTargetAngle.Location.Y = Location.Y + 75 + lockoffset;
            sldTargetAngle.Location.X = Location.X + 22;
            sldTargetAngle.Location.Y = Location.Y + 82 + lockoffset;
            lblTargetRange.Location.X = Location.X + 22;
            lblTargetRange.Location.Y = Location.Y + 135 + lockoffset;
            sldTargetRange.Location.X = Location.X + 22;
            sldTargetRange.Location.Y = Location.Y + 142 + lockoffset;
            lblTargetSpeed.Location.X = Location.X + 22;
            lblTargetSpeed.Location.Y = Location.Y + 195 + lockoffset;
            sldTargetSpeed.Location.X = Location.X + 22;
            sldTargetSpeed.Location.Y = Location.Y + 202 + lockoffset;

            int tdyoffset = 0;
            if (Globals.SelectedMode != VersionOfGame.PHYSICS)
            {
                // Outside PHYSICS mode the target's angle, range and speed sliders are visible,
                // the last one at offset 202. The target delete button therefore drops from 230 to
                // 270. In PHYSICS mode those sliders are hidden, and the delete button shares row
                // 230 with the dynamic button at X + 180.
                tdyoffset = 40;
            }
            cmdTargetDelete.Location.X = Location.X + 22;
            cmdTargetDelete.Location.Y = Location.Y + 230 + lockoffset + tdyoffset;
            cmdTargetDynamic.Location.X = Location.X + 180;
            // No tdyoffset is applied here, because ShowTargetControls hides this button outside
            // PHYSICS mode.
            cmdTargetDynamic.Location.Y = Location.Y + 230 + lockoffset;

            // Lock button
            cmdLock.Location.X = Location.X + 230;
            // The lock button gets no lockoffset and is left out of the Enabled switching below.
            // It stays in place at Y + 320 inside the form, so the user can still click it to
            // unlock.
            cmdLock.Location.Y = Location.Y + 320;

            // Labels are disabled as well as sliders and buttons; cmdLock appears in neither
            // branch.
            if (LockObject == true)
            {
                lblBlockSize.Enabled = false;
                sldBlockSize.Enabled = false;
                lblBlockAngle.Enabled = false;
                sldBlockAngle.Enabled = false;
                cmdBlockDelete.Enabled = false;
                cmdBlockDynamic.Enabled = false;

                lblTargetSize.Enabled = false;
                sldTargetSize.Enabled = false;
                lblTargetAngle.Enabled = false;
                sldTargetAngle.Enabled = false;
                lblTargetRange.Enabled = false;
                sldTargetRange.Enabled = false;
                lblTargetSpeed.Enabled = false;
                sldTargetSpeed.Enabled = false;
                cmdTargetDelete.Enabled = false;
                cmdTargetDynamic.Enabled = false;
            }
            else
            {
                lblBlockSize.Enabled = true;
                sldBlockSize.Enabled = true;
                lblBlockAngle.Enabled = true;
                sldBlockAngle.Enabled = true;
                cmdBlockDelete.Enabled = true;
                cmdBlockDynamic.Enabled = true;

                lblTargetSize.Enabled = true;
                sldTargetSize.Enabled = true;
                lblTargetAngle.Enabled = true;
                sldTargetAngle.Enabled = true;
                lblTargetRange.Enabled = true;
                sldTargetRange.Enabled = true;
                lblTargetSpeed.Enabled = true;
                sldTargetSpeed.Enabled = true;
                cmdTargetDelete.Enabled = true;
                cmdTargetDynamic.Enabled = true;
            }
        }

        /// <summary>
        /// Ninjas have no editable values here. Every block and target control is hidden, leaving
        /// only the lock button, and no slider is loaded.
        /// </summary>
        public void ShowNinjaControls(bool locked)
        {
            LockObject = locked;
            CurrentlyShowing = "Ninja";

            // Block
            lblBlockSize.Visible = false;
            sldBlockSize.Visible = false;
            lblBlockAngle.Visible = false;
            sldBlockAngle.Visible = false;
            cmdBlockDelete.Visible = false;
            cmdBlockDynamic.Visible = false;

            // Target
            lblTargetSize.Visible = false;
            sldTargetSize.Visible = false;
            lblTargetAngle.Visible = false;
            sldTargetAngle.Visible = false;
            lblTargetRange.Visible = false;
            sldTargetRange.Visible = false;
            lblTargetSpeed.Visible = false;
            sldTargetSpeed.Visible = false;
            cmdTargetDelete.Visible = false;
            cmdTargetDynamic.Visible = false;

            // Sets the lock images directly from the argument, because LockObject may have changed
            // since cmdLock was last redrawn.
            if (locked == true)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }
        }

        /// <summary>
        /// Loads the block's length and angle. A length of 25 becomes 0 and 800 becomes 775, the
        /// ends of the slider. Converting float to decimal throws OverflowException for NaN,
        /// infinities or values beyond decimal's range. _selected_block must be non-null, because
        /// its Dynamic flag sets the dynamic button's caption.
        /// </summary>
        public void ShowBlockControls(float length, float angle, bool locked)
        {
            LockObject = locked;

            CurrentlyShowing = "Block";

            // Block
            sldBlockSize.CurrentValue = (decimal)(length - 25);
            sldBlockAngle.CurrentValue = (decimal)angle;
            lblBlockSize.Text = "Length";
            // Restores the 0 to 775 length range, which ShowWeightControls may have narrowed to
            // 75.
            sldBlockSize.LargeChange = 25;
            sldBlockSize.SmallChange = 1;
            sldBlockSize.MinimumValue = 0;
            sldBlockSize.MaximumValue = 775;

            lblBlockSize.Visible = true;
            sldBlockSize.Visible = true;
            lblBlockAngle.Visible = true;
            sldBlockAngle.Visible = true;
            cmdBlockDelete.Visible = true;
            // The bolt/unbolt toggle for blocks is offered only in PHYSICS mode.
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                cmdBlockDynamic.Visible = true;
            }
            else
            {
                cmdBlockDynamic.Visible = false;
            }

            // Target
            lblTargetSize.Visible = false;
            sldTargetSize.Visible = false;
            lblTargetAngle.Visible = false;
            sldTargetAngle.Visible = false;
            lblTargetRange.Visible = false;
            sldTargetRange.Visible = false;
            lblTargetSpeed.Visible = false;
            sldTargetSpeed.Visible = false;
            cmdTargetDelete.Visible = false;
            cmdTargetDynamic.Visible = false;

            if (locked == false)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }

            // Uses the same caption rule as cmdBlockDynamic_LeftClicked: BOLT IN while dynamic,
            // UNBOLT otherwise.
            if (Globals.frmDesigner._selected_block.Dynamic == true)
            {
                cmdBlockDynamic.Text = "BOLT IN";
            }
            else
            {
                cmdBlockDynamic.Text = "UNBOLT";
            }
        }

        /// <summary>
        /// A rope uses the block sliders with the same 25 offset and 0 to 775 range, but never
        /// shows the dynamic button. Unlike ShowBlockControls, it reads no selected object from
        /// Globals.frmDesigner.
        /// </summary>
        public void ShowRopeControls(float length, float angle, bool locked)
        {
            LockObject = locked;

            CurrentlyShowing = "Rope";

            // Block
            sldBlockSize.CurrentValue = (decimal)(length - 25);
            sldBlockAngle.CurrentValue = (decimal)angle;
            lblBlockSize.Text = "Length";
            sldBlockSize.LargeChange = 25;
            sldBlockSize.SmallChange = 1;
            sldBlockSize.MinimumValue = 0;
            sldBlockSize.MaximumValue = 775;

            lblBlockSize.Visible = true;
            sldBlockSize.Visible = true;
            lblBlockAngle.Visible = true;
            sldBlockAngle.Visible = true;
            cmdBlockDelete.Visible = true;
            cmdBlockDynamic.Visible = false;

            // Target
            lblTargetSize.Visible = false;
            sldTargetSize.Visible = false;
            lblTargetAngle.Visible = false;
            sldTargetAngle.Visible = false;
            lblTargetRange.Visible = false;
            sldTargetRange.Visible = false;
            lblTargetSpeed.Visible = false;
            sldTargetSpeed.Visible = false;
            cmdTargetDelete.Visible = false;
            cmdTargetDynamic.Visible = false;

            if (locked == true)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }

        }

        /// <summary>
        /// A weight reuses the block length slider, relabelled Size, with a maximum of 75, so sizes
        /// run from 25 to 100. For example, a size of 60 is shown as 35. GetBlockSize and
        /// GetRopeSize both return 35 + 25 = 60. The other Show methods for this slider set the
        /// maximum back to 775.
        /// </summary>
        public void ShowWeightControls(float length, float angle, bool locked)
        {
            LockObject = locked;

            CurrentlyShowing = "Weight";

            // Block
            sldBlockSize.CurrentValue = (decimal)(length - 25);
            sldBlockAngle.CurrentValue = (decimal)angle;
            lblBlockSize.Text = "Size";
            sldBlockSize.LargeChange = 25;
            sldBlockSize.SmallChange = 1;
            sldBlockSize.MinimumValue = 0;
            // Narrowing the maximum affects only this slider; sldBlockAngle keeps its 0 to 180
            // range.
            sldBlockSize.MaximumValue = 75;

            lblBlockSize.Visible = true;
            sldBlockSize.Visible = true;
            lblBlockAngle.Visible = true;
            sldBlockAngle.Visible = true;
            cmdBlockDelete.Visible = true;
            cmdBlockDynamic.Visible = false;

            // Target
            lblTargetSize.Visible = false;
            sldTargetSize.Visible = false;
            lblTargetAngle.Visible = false;
            sldTargetAngle.Visible = false;
            lblTargetRange.Visible = false;
            sldTargetRange.Visible = false;
            lblTargetSpeed.Visible = false;
            sldTargetSpeed.Visible = false;
            cmdTargetDelete.Visible = false;
            cmdTargetDynamic.Visible = false;

            if (locked == true)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }
        }

        /// <summary>
        /// Loads a target's radius (minus 5), angle, range and speed. In PHYSICS mode only the
        /// radius slider, the dynamic button and delete are shown. Otherwise the angle, range and
        /// speed sliders and delete are shown, but not the dynamic button. _selected_target must be
        /// non-null.
        /// </summary>
        public void ShowTargetControls(float radius, float angle, float range, float speed, bool locked)
        {
            LockObject = locked;

            sldTargetSize.CurrentValue = (decimal)(radius - 5);
            sldTargetAngle.CurrentValue = (decimal)angle;
            sldTargetRange.CurrentValue = (decimal)range;
            sldTargetSpeed.CurrentValue = (decimal)speed;

            CurrentlyShowing = "Target";

            // Block
            lblBlockSize.Visible = false;
            sldBlockSize.Visible = false;
            lblBlockAngle.Visible = false;
            sldBlockAngle.Visible = false;
            cmdBlockDelete.Visible = false;
            cmdBlockDynamic.Visible = false;

            // Target
            lblTargetSize.Visible = true;
            sldTargetSize.Visible = true;
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                lblTargetAngle.Visible = false;
                sldTargetAngle.Visible = false;
                lblTargetRange.Visible = false;
                sldTargetRange.Visible = false;
                lblTargetSpeed.Visible = false;
                sldTargetSpeed.Visible = false;
                cmdTargetDynamic.Visible = true;
            }
            else
            {
                lblTargetAngle.Visible = true;
                sldTargetAngle.Visible = true;
                lblTargetRange.Visible = true;
                sldTargetRange.Visible = true;
                lblTargetSpeed.Visible = true;
                sldTargetSpeed.Visible = true;
                cmdTargetDynamic.Visible = false;
            }
            // Delete is shown in both modes; UpdateScreen moves it 40 units lower outside PHYSICS
            // mode.
            cmdTargetDelete.Visible = true;

            if (locked == false)
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/unlocked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/unlocked"];
            }
            else
            {
                cmdLock.UpImage = FenroNia.Resources.Images["images/locked"];
                cmdLock.PressedImage = FenroNia.Resources.Images["images/locked"];
            }

            // The caption is set even outside PHYSICS mode, where the button is hidden, so it is
            // already correct if the mode changes.
            if (Globals.frmDesigner._selected_target.Dynamic == true)
            {
                cmdTargetDynamic.Text = "BOLT IN";
            }
            else
            {
                cmdTargetDynamic.Text = "UNBOLT";
            }
        }

        /// <summary>
        /// Returns the sldBlockSize value plus 25, for example 75 becomes 100. The result depends
        /// on whichever Show method last loaded this slider.
        /// </summary>
        public float GetRopeSize()
        {
            return (float)(sldBlockSize.CurrentValue + 25);
        }
        /// <summary>
        /// The angle slider holds the angle without an offset, so this returns 0 to 180 as stored.
        /// </summary>
        public float GetRopeAngle()
        {
            return (float)sldBlockAngle.CurrentValue;
        }

        /// <summary>
        /// Computes the same value as GetRopeSize from the same slider. After ShowWeightControls it
        /// yields a weight size from 25 to 100.
        /// </summary>
        public float GetBlockSize()
        {
            return (float)(sldBlockSize.CurrentValue + 25);
        }
        /// <summary>
        /// Returns the value that ShowBlockControls, ShowRopeControls or ShowWeightControls put in
        /// sldBlockAngle, or a later slider change.
        /// </summary>
        public float GetBlockAngle()
        {
            return (float)sldBlockAngle.CurrentValue;
        }

        /// <summary>
        /// Adds back the 5 that ShowTargetControls subtracted, mapping 0 to 48 onto radii 5 to 53.
        /// </summary>
        public float GetTargetRadius()
        {
            return (float)(sldTargetSize.CurrentValue + 5);
        }
        /// <summary>
        /// No offset is applied; the result is 0 to 360.
        /// </summary>
        public float GetTargetAngle()
        {
            return (float)sldTargetAngle.CurrentValue;
        }
        public float GetTargetRange()
        {
            // Returned as stored, from 0 to 800.
            return (float)sldTargetRange.CurrentValue;
        }
        public float GetTargetSpeed()
        {
            // Returned as stored, from 0 to 10.
            return (float)sldTargetSpeed.CurrentValue;
        }
    }
}
