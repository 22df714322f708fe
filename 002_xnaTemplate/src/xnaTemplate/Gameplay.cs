/*
 * Runs the play screen of a throwing game on a Farseer physics world: it builds a level or timed
 * round into the world, steps the physics each frame, turns taps into thrown missiles, resolves
 * hits in a collision callback, and draws the scene and HUD. StartGame, BeginFreePlay and
 * ResumeFreePlay each call ClearOldObjects and then create bodies whose UserData points back to
 * the Block, Weight, Target, Rope or Missile objects kept in this class's lists. Update is the
 * per-frame driver: it moves missiles, spawns free-play targets, updates every object and decides
 * when a level or round ends. Collision marks a killed target by blanking its UserData, which
 * Update then uses to disable the body, and the target is removed once it is no longer alive.
 * Level data is in 800 by 480 screen pixels, and ApplyZoom and InvertZoom map between drawn and
 * unzoomed screen positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.DebugViews;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Common;
using FenroNia;

namespace xnaTemplate
{
/// <summary>
/// Holds the whole state of one play screen: the physics world, the object lists, the throw counts,
/// the camera offset and zoom, and the free-play session.
/// </summary>
public class Gameplay
    {
        /// <summary>
        /// Shared by all instances and reseeded from the tick count by every constructor call; used
        /// for free-play board and target picks, power-up rolls and sound pitch variation.
        /// </summary>
        public static System.Random rnd;

        /// <summary>
        /// Created with zero gravity; StartGame sets gravity to (0, -10) for the physics mode and
        /// back to zero otherwise, and the same world is reused across levels after ClearOldObjects
        /// empties it.
        /// </summary>
        private World _world = new World(new Vector2(0, 0));
        public bool Visible;

        /// <summary>
        /// Named throw kinds, although the throw logic below works with the lowercase strings
        /// normal, bomb, split and dart.
        /// </summary>
        public enum TypeOfThrow : int
        {
            NORMAL = 0,
            BOMB = 1,
            SPLIT = 2,
            DART = 3
        }

        private bool renderDebugging = false;
        /// <summary>
        /// Screen Y of the top of the weapon bar. Both the master-mode tap zones in Update and the
        /// icons drawn in Draw are offset by it, so the two stay aligned when it changes.
        /// </summary>
        private int MasterControlTop = 0;
        /// <summary>
        /// Length of a free-play round in seconds, loaded into the session timer by BeginFreePlay.
        /// </summary>
        public static int _RoundSeconds = 45;
        /// <summary>
        /// Kills needed before the free-play timer runs out for the round to count as won; it also
        /// drives the REMAINING counter in Draw.
        /// </summary>
        public static int _RequiredKills = 20;
        /// <summary>
        /// Fraction of the base free-play target radius removed per round: with 0.04, round 5
        /// shrinks a 20 pixel radius to 16, and the shrink stops at 10.
        /// </summary>
        public static float _TargetRadiusReduction = 0.04f;
        
        private readonly DebugViewXNA _debugView;
        private GraphicsDeviceManager graphics;
        
        /// <summary>
        /// Visible width of the level in screen pixels. Zoom is derived as 800 divided by it, so a
        /// width of 1600 gives a half-size view.
        /// </summary>
        private float LevelWidth = 800;
        private float LevelStart;
        /// <summary>
        /// Scale applied to screen drawing and undone for taps by InvertZoom; 1 means unscaled.
        /// </summary>
        private float Zoom = 1f;
        /// <summary>
        /// Horizontal scroll in screen pixels. It is added to the tap X before unzooming and, times
        /// Zoom, subtracted from every object's draw offset.
        /// </summary>
        private float DisplayXOffset;
        private float NinjaXOffset;
        private Character Ninja;
        private readonly List<Missile> Missiles = new List<Missile>();
        public int LevelIDX = -1;
        /// <summary>
        /// The most recent missile while it is still flying. Update drops it once it is stuck or
        /// dead, and while it is set in level mode its position is added to the trajectory trace
        /// each frame.
        /// </summary>
        private Missile LastThrow;
        /// <summary>
        /// Missile followed by the physics-mode zoom; when it stops, the zoom-back delay is
        /// restarted.
        /// </summary>
        private Missile TrackingThrow;
        /// <summary>
        /// HandleZooming does not begin easing the zoom back toward 1 before this time.
        /// </summary>
        private DateTime DelayTrackerUntil;
        private readonly List<Target> Targets = new List<Target>();
        private readonly List<Block> Blocks = new List<Block>();
        private readonly List<Weight> Weights = new List<Weight>();
        private readonly List<Rope> Ropes = new List<Rope>();
        private readonly List<Magnet> Magnets = new List<Magnet>();
        public bool GameOverFlagged = false;
        private DateTime GameOverFlaggedAt = System.DateTime.Now;
        /// <summary>
        /// Draws the dotted trajectory of the last throw; it is cleared on every new throw and on
        /// reset.
        /// </summary>
        private readonly ThrowTracker Tracker = new ThrowTracker();
        private long Score;
        private DateTime GameStarted = System.DateTime.Now;
        /// <summary>
        /// Per-kind throw counts loaded from the level's star list and reduced by one for each
        /// throw of that kind.
        /// </summary>
        private int NormalThrowsRemaining;
        private int BombThrowsRemaining;
        private int SplitThrowsRemaining;
        /// <summary>
        /// A level can end once this is zero and nothing is still in play, and each throw left over
        /// is worth 500 bonus points.
        /// </summary>
        public int TotalThrowsRemaining { get { return NormalThrowsRemaining + BombThrowsRemaining + SplitThrowsRemaining; } }
        private int TotalThrows;
        public bool GameOver = false;
        /// <summary>
        /// Tick count when GameOver was set; the end dialog appears once more than 1000 ms have
        /// passed since then.
        /// </summary>
        public long GameStopped = 0;
        /// <summary>
        /// Throw kinds still available, kept in normal, bomb, split order so that index 0 is the
        /// fallback when the current kind runs out.
        /// </summary>
        private readonly List<string> available_throw_types = new List<string>();
        public bool IsCustomLevel = false;
        public bool IsTestMode = false;
        public bool IsUserDownload = false;
        /// <summary>
        /// Kind of the next throw; in free play it is forced back to normal before each throw.
        /// </summary>
        private string current_throw_type = "normal";
        /// <summary>
        /// While SplitInFlight or BombInFlight is set, the next tap triggers the newest missile in
        /// Missiles instead of throwing. The flags are cleared when that missile splits, explodes,
        /// hits something or leaves the play area.
        /// </summary>
        public bool SplitInFlight = false;
        public bool BombInFlight = false;
        /// <summary>
        /// Scales every physics step, and is 2 in physics mode. Missile speeds are divided by it,
        /// so a missile covers the same distance per frame while gravity and loose bodies move
        /// twice as fast.
        /// </summary>
        public float gameSpeedMultiplier = 1f;

        public ModeOfGame GameMode = ModeOfGame.LEVEL;

        /// <summary>
        /// Seconds that a fast or spread power-up lasts after its target is hit.
        /// </summary>
        private int _PowerUpTime = 10;
        /// <summary>
        /// Upper bound for the power-up roll in AddFreeModeTarget. rnd.Next(1, 30) yields 1 to 29,
        /// where 1 gives spread and 2 gives fast, so each has a 1 in 29 chance per target.
        /// </summary>
        private int _PowerUpRate = 30;
        /// <summary>
        /// Multiplies the per-round free-play target speed increase: speed is 1 + round / 10 * 2,
        /// so round 5 targets move at 2.
        /// </summary>
        private int _DifficultyScalar = 2;

        public RoundSesssion _Session = new RoundSesssion();
        
        /// <summary>
        /// Rope segment length in world units; a rope is cut into pieces of this length, with a
        /// shorter final piece.
        /// </summary>
        public float ropeSegmentLength = 3;
        public float metalDensity = 2f;
        public float woodDensity = 1f;
        public float ropeDensity = 0.25f;
        public float starDensity = 1.75f;
        public float weightDensity = 4f;
        /// <summary>
        /// Physics substeps per frame in physics mode. Initialize sets it to 4, and other modes use
        /// 1.
        /// </summary>
        private int physicsSteps = 10;
        public CustomLevels _SelectedLevels;

        private bool showLevelWarning = false;
        public bool warningAlreadyDisplayed = false;
        private bool mouse_holding = false;
        /// <summary>
        /// Mouse state from the previous frame, used to detect a release. It only advances while
        /// the game menu is hidden.
        /// </summary>
        private MouseState pms;
        private DateTime displayLevelWarningUntil;
        /// <summary>
        /// Lifetime of the newer-version warning in milliseconds, counted from the start of the
        /// level.
        /// </summary>
        private long displayWarningTime = 8000;
        private int debug_num = 0;
        /// <summary>
        /// Set once the player picks a weapon, which hides the hint text on the first master level.
        /// </summary>
        private bool SelectedWeapon = false;
        private bool play_alt_sound = false;
        private float mousePressedAt = -1;
        private bool zoomDragging = false;
        private bool manualZoom = false;
        private bool zoomedOut;

        private float sun_y = 350f;
        private float cloud_x = -200;
        /// <summary>
        /// A tap released inside this 70 by 70 area at (720, 10) does not throw a missile, although
        /// it can still trigger a bomb or split in flight.
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle configBounds = new Microsoft.Xna.Framework.Rectangle(720, 10, 70, 70);

        /// <summary>
        /// Tick count of the last free-play target spawn; spawns are kept at least 1500 ms apart.
        /// </summary>
        private long LastTargetAdded = System.Environment.TickCount;

        private Color bg_color = Color.White;
        private Color sun_color = Color.White;
        private string load_message = "";
        private float cloud_opac = 1f;

        /// <summary>
        /// Reseeds the shared random generator and attaches the debug view to the world. Graphics
        /// content is loaded later by Initialize.
        /// </summary>
        public Gameplay()
        {
            rnd = new Random(System.Environment.TickCount);
            _debugView = new DebugViewXNA(_world);
        }

        /// <summary>
        /// Creates a fresh session, loads the debug view's content and sets the global physics
        /// settings. Continuous physics keeps fast missiles from tunnelling through thin bodies
        /// between steps. These settings are static, so they apply to every world.
        /// </summary>
        public void Initialize(GraphicsDeviceManager _graphics, ContentManager Content)
        {
            _Session = new RoundSesssion();
            graphics = _graphics;
            _debugView.LoadContent(graphics.GraphicsDevice, Content);

            // Some settings that makes it possible to throw items at very high speeds.
            FarseerPhysics.Settings.UseFPECollisionCategories = true;
            FarseerPhysics.Settings.ContinuousPhysics = true;
            FarseerPhysics.Settings.VelocityIterations = 4;
            FarseerPhysics.Settings.PositionIterations = 3;

            // Overrides the field's default of 10, so physics mode runs four substeps per frame.
            physicsSteps = 4;
            FarseerPhysics.Settings.EnableDiagnostics = false;
        }

        /// <summary>
        /// Resets per-game state and empties the world so that the next level can be built into it.
        /// Bodies and the magnets' gravity controllers are removed by hand before the world itself
        /// is cleared, and then the lists are emptied so that no stale object is updated or drawn.
        /// Score and TotalThrows are zeroed here, which is why BeginFreePlay saves and restores the
        /// score around the call.
        /// </summary>
        public void ClearOldObjects()
        {
            SplitInFlight = false;
            BombInFlight = false;
            LastThrow = null;
            TrackingThrow = null;
            DisplayXOffset = 0;
            Zoom = 1;
            Tracker.Clear();
            Score = 0;
            TotalThrows = 0;
            GameOver = false;
            _Session.FreePlayAdvanced = false;
            _Session.PowerUpFast = false;
            _Session.PowerUpSpread = false;

            foreach (Magnet o in Magnets) { _world.RemoveBody(o.Physics); _world.RemoveController(o.gravityController); }
            foreach (xnaTemplate.Target o in Targets) { _world.RemoveBody(o.Physics); }
            foreach (Block o in Blocks) { _world.RemoveBody(o.Physics); }
            foreach (Weight o in Weights) { _world.RemoveBody(o.Physics); }
            foreach (Missile o in Missiles) { _world.RemoveBody(o.Physics); }
            _world.Clear();
            Targets.Clear();
            Blocks.Clear();
            Magnets.Clear();
            Weights.Clear();
            Ropes.Clear();
            Missiles.Clear();
            
        }

        /// <summary>
        /// Compares two version strings as decimal numbers and reports whether the level's version
        /// is greater. An empty or unparsable string counts as 1.0. So 1.2 against 1.1 is newer, an
        /// unparsable level version against 1.1 is not, and 1.10 parses as 1.1.
        /// </summary>
        public bool isNewerVersion(string levelVersion, string gameVersion)
        {
            bool hasNewer = false;
            float toCheck = 1.0f;
            float gameVer = 1.0f;

            // TryParse leaves zero in the out value on failure, so the 1.0 default is written
            // back.
            if (levelVersion != "" && float.TryParse(levelVersion, out toCheck) == false)
                toCheck = 1.0f;
            if (gameVersion != "" && float.TryParse(gameVersion, out gameVer) == false)
                gameVer = 1.0f;

            if (toCheck > gameVer)
                hasNewer = true;
            
            return hasNewer;

        }

        /// <summary>
        /// Builds one level into the world. It picks the level from the custom set or from the list
        /// for the selected mode, places the ninja and counts throws by kind. It then creates
        /// blocks, weights, targets and ropes in that order, because ropes look up the bodies
        /// already lying under their ends. Level coordinates are turned into world units by
        /// centring on (400, 240), flipping Y, dividing by 10 and lowering by 8 units. Each object
        /// kind loads inside its own try block, so a bad entry stops only that kind, and loading
        /// goes on with the next kind.
        /// </summary>
        public void StartGame(int game_idx, bool customLevel)
        {
            showLevelWarning = false;
            // The warning timer starts now even if no warning ends up being shown.
            displayLevelWarningUntil = System.DateTime.Now.AddMilliseconds(displayWarningTime);

            // Physics mode gets gravity and double-speed stepping; the other modes use a flat
            // world with no gravity.
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                gameSpeedMultiplier = 2f;
                _world.Gravity = new Vector2(0, -10);
            }
            else
            {
                gameSpeedMultiplier = 1f;
                _world.Gravity = new Vector2(0, 0);
            }

            // This local width is grown to fit every object's right edge. It is written to the
            // field only at the end, after clamping.
            float LevelWidth = 800;     // this is the width of the current level

            // Level indexes 0, 4, 8 and so on request a new song.
            if (game_idx % 4 == 0)
                Globals.SwitchSong = true;

            if (customLevel)
                IsCustomLevel = true;
            else
            {
                IsTestMode = false;
                IsCustomLevel = false;
                IsUserDownload = false;
            }

            GameMode = ModeOfGame.LEVEL;

            load_message = "";

            GameStarted = System.DateTime.Now;

            _Session.FreePlayKills = 0;
            // Everything from the previous level is removed before new bodies are added to the
            // shared world.
            ClearOldObjects();

            LevelIDX = game_idx;

            Level lvl = null;

            if (customLevel)
            {
                lvl = _SelectedLevels.Collection[game_idx];

                string levelVersion = lvl.Version;
                string gameVersion = Globals.DesignerVersion;
                // The warning is raised for the first newer custom level met.
                // warningAlreadyDisplayed then keeps it from showing again for as long as that
                // flag stays set.
                if (isNewerVersion(levelVersion, gameVersion) == true)
                {
                    if (warningAlreadyDisplayed == false)
                    {
                        showLevelWarning = true;
                        warningAlreadyDisplayed = true;
                    }
                }

            }
            else
            {
                // For built-in levels, the list to read from follows the selected mode.
                if( Globals.SelectedMode == VersionOfGame.CLASSIC )
                    lvl = GameLevels.Collection[game_idx];
                else if (Globals.SelectedMode == VersionOfGame.MASTER)
                    lvl = GameLevels.Master[game_idx];
                else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    lvl = GameLevels.Physics[game_idx];
            }
            
            Ninja = new Character();
            Ninja.X = lvl.NinjaX;
            Ninja.Y = lvl.NinjaY;
            Ninja.Flip = lvl.NinjaFlip;
            // The ninja's X is in screen pixels, so the ninja's position can widen the level.
            LevelWidth = Microsoft.Xna.Framework.MathHelper.Max(LevelWidth, Ninja.X);
            
            available_throw_types.Clear();
            NormalThrowsRemaining = 0;
            BombThrowsRemaining = 0;
            SplitThrowsRemaining = 0;
            // Each entry in the level's star list is one throw, and unknown names are ignored: a
            // list of normal, normal, bomb gives two normal throws and one bomb.
            foreach (string star in lvl.Stars)
            {
                switch (star)
                {
                    case "normal":
                        NormalThrowsRemaining++;
                        break;
                    
                    case "bomb":
                        BombThrowsRemaining++;
                        break;

                    case "split":
                        SplitThrowsRemaining++;
                        break;
                }

            }
            // first add the default 
            if (NormalThrowsRemaining > 0)
                available_throw_types.Add("normal");
            if (BombThrowsRemaining > 0)
                available_throw_types.Add("bomb");
            if (SplitThrowsRemaining > 0)
                available_throw_types.Add("split");

            // The level needs at least one known star kind, because the first available kind is
            // read by index. When both normal and bomb are present, normal is selected first.
            current_throw_type = available_throw_types[0];

            try
            {
                int i = 0;
                // Level data may hold fewer dynamic flags than blocks; the missing flags are
                // filled in as false, which means static.
                while (lvl.BlockDynamics.Count < lvl.Blocks.Count)
                {
                    lvl.BlockDynamics.Add(false);
                }
                foreach (Rectangle rect in lvl.Blocks)
                {
                    float X = rect.X;
                    float Y = rect.Y;
                    float H = rect.Height;
                    float W = rect.Width;

                    // For example, a 100 by 20 pixel block at (300, 300) becomes a 10 by 2 unit
                    // body centred at (-10, -14).
                    X = (X - 400);
                    X = X / 10;

                    Y = -(Y - 240);
                    Y = Y / 10;

                    H = H / 10;
                    W = W / 10;
                    Y -= 8;

                    // Any block type other than METAL uses wood density.
                    string typeBlock = lvl.BlockTypes[i];
                    float blockdensity = 1;
                    if(typeBlock == "METAL")
                        blockdensity = metalDensity;
                    else
                        blockdensity = woodDensity;
                    
                    // A zero or negative height is raised to 0.001 so that the rectangle still has
                    // a non-zero size.
                    if (H <= 0)
                        H = 0.001f;

                    Body body = BodyFactory.CreateRectangle(_world, W, H, blockdensity, new Vector2(X, Y), "block "+ typeBlock);

                    // Only physics mode honours the dynamic flag. Every other block is static,
                    // ignores gravity and joins collision group 99, the same group as non-physics
                    // targets.
                    if (Globals.SelectedMode == VersionOfGame.PHYSICS  && lvl.BlockDynamics[i] )
                    {
                        body.IgnoreGravity = false;
                        body.BodyType = BodyType.Dynamic;
                    }
                    else
                    {
                        body.IgnoreGravity = true;
                        body.BodyType = BodyType.Static;
                        body.CollisionGroup = 99;
                    }
                    if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    {
                        body.Friction = .5f;
                    }
                    // Sleeping is turned off, so the solver never puts these bodies to rest.
                    body.SleepingAllowed = false;
                    
                    // this will convert the angle degrees to radians, and multiply by -1 since it renders clockwise (and not counter-clockwise) in Box2D.  Confused yet?
                    float ang = (((-lvl.BlockAngles[i] * 3.1415927f) / 180));
                    // For example, 90 degrees becomes about -1.5708 radians.
                    body.Rotation = ang;

                    Block newBlock = new Block();
                    newBlock.Dynamic = lvl.BlockDynamics[i];
                    newBlock.Type = typeBlock;
                    newBlock.Height = H;
                    newBlock.Width = W;
                    newBlock.Physics = body;
                    Blocks.Add(newBlock);
                    // UserData links the body back to its Block, so Collision can tell what a
                    // missile has hit.
                    body.UserData = newBlock;

                    // The block is updated once at offset 0 and zoom 1 before its TopCap and
                    // BotCap are read. The rightmost of the two X values plus 25 pixels can widen
                    // the level.
                    newBlock.Update(0f, 1f);
                    int maxX = newBlock.TopCap.X + 25;
                    maxX = Math.Max(maxX, newBlock.BotCap.X + 25);
                    LevelWidth = Microsoft.Xna.Framework.MathHelper.Max(LevelWidth, maxX);
                    i++;
                }

            }
            catch
            {
                // An exception ends block loading for this level, and the blocks already created
                // stay in the world.
                Console.WriteLine( "Error Loading Blocks");
            }
            
            try
            {
                int i = 0;
                foreach (Rectangle rect in lvl.Weights)
                {
                    float X = rect.X;
                    float Y = rect.Y;
                    float H = rect.Height;
                    float W = rect.Width;

                    // The width is measured in screen pixels before conversion, using the weight's
                    // X plus its width.
                    LevelWidth = Microsoft.Xna.Framework.MathHelper.Max(LevelWidth, X + W);
                    X = (X - 400);
                    X = X / 10;
                    Y = -(Y - 240);
                    Y = Y / 10;

                    H = H / 10;
                    W = W / 10;
                    Y -= 8;
                    // Weights are always dynamic and heavier than blocks (density 4), and they
                    // fall when the world has gravity.
                    float norm = weightDensity;
                    Body body = BodyFactory.CreateRectangle(_world, W, H, norm, new Vector2(X, Y), "");

                    body.IgnoreGravity = false;
                    body.BodyType = BodyType.Dynamic;
                    body.Friction = .5f;
                    body.SleepingAllowed = false;

                    // this will convert the angle degrees to radians, and multiply by -1 since it renders clockwise (and not counter-clockwise) in Box2D.  Confused yet?
                    float ang = (((-lvl.WeightAngles[i] * 3.1415927f) / 180));
                    body.Rotation = ang;

                    Weight newWeight = new Weight();
                    newWeight.Height = H;
                    newWeight.Width = W;
                    newWeight.Physics = body;
                    Weights.Add(newWeight);
                    body.UserData = newWeight;

                    i++;
                }

            }
            catch
            {
                Console.WriteLine("Error Loading Weights");
            }
                      
            try
            {
                int i = 0;
                // Missing target types become NORMAL and missing dynamic flags become false, so
                // data with shorter lists still loads.
                while (lvl.TargetTypes.Count < lvl.Targets.Count)
                {
                    lvl.TargetTypes.Add("NORMAL");
                }
                while (lvl.TargetDynamics.Count < lvl.Targets.Count)
                {
                    lvl.TargetDynamics.Add(false);
                }
                foreach (Point pt in lvl.Targets)
                {
                    float X = pt.X;
                    float Y = pt.Y;

                    // The right edge is taken as X plus half of the stored radius value plus a 5
                    // pixel margin.
                    LevelWidth = Microsoft.Xna.Framework.MathHelper.Max(LevelWidth, X + (lvl.TargetRadius[i] /2) + 5);

                    X = (X - 400);
                    X = X / 10;


                    Y = -(Y - 240);
                    Y = Y / 10;
                    Y -= 8;
                    // The radius is stored in pixels, so a stored 20 becomes a 2 unit circle.
                    float radius = lvl.TargetRadius[i] / 10;

                    float angle = lvl.TargetAngles[i];
                    float range = lvl.TargetRanges[i];
                    float speed = lvl.TargetSpeeds[i];

                    string typeTarget = lvl.TargetTypes[i];

                    Body body = BodyFactory.CreateCircle(_world, radius, 1, new Vector2(X, Y), "target");
                    
                    // In physics mode a target is either a dynamic body that falls or a static one
                    // that cannot rotate. In the other modes it is a dynamic sensor with no
                    // gravity, so it does not push missiles aside.
                    if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                    {
                        if (lvl.TargetDynamics[i])
                        {
                            body.BodyType = BodyType.Dynamic;
                            body.IgnoreGravity = false;
                        }
                        else
                        {
                            body.FixedRotation = true;
                            body.BodyType = BodyType.Static;
                            body.IgnoreGravity = true;
                        }
                    }
                    else
                    {
                        body.IsSensor = true;
                        body.BodyType = BodyType.Dynamic;
                        body.IgnoreGravity = true;
                        body.CollisionGroup = 99;
                    }

                    body.SleepingAllowed = false;

                    Target newTarget = new Target();
                    newTarget.TargetType = typeTarget;
                    // Any type other than NORMAL takes two hits and is made solid, so missiles
                    // bounce off it or stick to it instead of passing through.
                    if (newTarget.TargetType != "NORMAL")
                    {
                        newTarget.HitPoints = 2;
                        body.IsSensor = false;
                    }
                    else
                    {
                        newTarget.HitPoints = 1;
                    }
                    newTarget.Radius = radius;
                    // CenterPoint keeps the original screen position, while the body itself is
                    // placed in world units.
                    newTarget.CenterPoint = new Vector2(pt.X, pt.Y);
                    newTarget.Physics = body;


                    // Special properties
                    newTarget.Angle = angle;
                    newTarget.Range = range;
                    newTarget.ShiftDirection = -1;
                    newTarget.Speed = speed;

                    Targets.Add(newTarget);
                    body.UserData = newTarget;
                    i++;
                }
            }
            catch
            {
                Console.WriteLine("Error Loading targets");
            }

            try
            {
                // Each rope is a chain of thin dynamic segments joined end to end. Its first and
                // last segments are then pinned to whatever body lies under its two ends, and when
                // those are two different bodies a rope joint keeps them within the rope's length.
                for (int i = 0; i < lvl.Ropes.Count; i++)
                {
                    Rope r = new Rope();

                    Rectangle rope = lvl.Ropes[i];

                    float X = rope.X;
                    float Y = rope.Y;
                    float H = rope.Height;
                    float W = rope.Width;

                    X = (X - 400);
                    X = X / 10;

                    Y = -(Y - 240);
                    Y = Y / 10;
                    H = H / 10;
                    W = W / 10;
                    Y -= 8;
                    
                    // The angle is converted from degrees to radians and negated, as for blocks;
                    // the rope lies along this angle plus a quarter turn.
                    float xAngle = -(lvl.RopeAngles[i] * 3.1415927f) / 180;

                    // Half the rope's length in world units: a height of 100 pixels gives 5, so
                    // the rope spans 10 units.
                    float length = rope.Height / 20f;


                    Vector2 h1 = new Vector2(X, Y);

                    float pihalf = 3.1415927f/2;

                    // t1 and t2 are the rope's two ends, each half a length from the centre along
                    // the rope direction. With an angle of 0 they lie straight above and below the
                    // centre.
                    Vector2 t1 = new Vector2(h1.X + length * (float)Math.Cos(xAngle + pihalf), h1.Y + length * (float)Math.Sin(xAngle + pihalf));
                    Vector2 t2 = new Vector2(h1.X + -length * (float)Math.Cos(xAngle + pihalf), h1.Y + -length * (float)Math.Sin(xAngle + pihalf));


                    // Unit vector from t2 toward t1; segments are laid out starting from t2.
                    Vector2 dir = Vector2.Normalize(t1 - t2);

                    float segLength = ropeSegmentLength;
                    float bodyWidth = 1;    //  the body size is basically the image size in units (divided by 10)
                    // Total length to cover: a 10 unit rope with 3 unit segments gives pieces of
                    // 3, 3, 3 and 1.
                    float segMax = Vector2.Distance(t1, t2);
                    float done = 0;

                    Vector2 pos = new Vector2();
                    Vector2 newPos = new Vector2();
                    Vector2 ThrowAnchor = new Vector2();

                    List<float> lengths = new List<float>();

                    while (done < segMax)
                    {
                        // The last piece is shortened so that the chain ends exactly at t1.
                        if (done + segLength > segMax)
                        {
                            segLength = segMax - done;
                        }

                        // Each segment is centred halfway along its own stretch; for example, the
                        // second 3 unit piece sits 4.5 units from t2.
                        newPos = t2 + (dir * (done + segLength / 2));
                        // The segment centre is converted back to screen X so that it can widen
                        // the level.
                        float Xvalue = (newPos.X * 10) + 400;
                        LevelWidth = Microsoft.Xna.Framework.MathHelper.Max(LevelWidth, Xvalue);

                        if (r.Bodies.Count == 0)
                        {

                            // the initial end is then the end of that rope segment
                            ThrowAnchor = t2;
                        }

                        // Segments are one unit wide and rotated to the rope's angle. They all
                        // share the Rope as UserData, so Collision can recognise a rope hit.
                        Body snake = BodyFactory.CreateRectangle(_world, bodyWidth, segLength, ropeDensity, newPos);
                        snake.BodyType = BodyType.Dynamic;
                        snake.Rotation = xAngle;

                        snake.UserData = r;

                        snake.Restitution = 0;
                        snake.IgnoreCCD = true;
                        snake.SleepingAllowed = false;
                        r.Bodies.Add(snake);

                        // From the second segment on, each segment is hinged to the one before it,
                        // and the two are set to ignore each other so the hinge does not fight
                        // their overlap.
                        if (r.Bodies.Count > 1)
                        {
                            Body b = r.Bodies[r.Bodies.Count - 2];
                            var axis = new Vector2(0, -(segLength / 2));

                            RevoluteJoint joint = JointFactory.CreateRevoluteJoint(_world, b, snake, axis);
                            joint.UserData = r;
                            joint.CollideConnected = false;
                            snake.IgnoreCollisionWith(b);
                            
                        }

                        lengths.Add(segLength);

                        pos = newPos;
                        done += segLength;

                    }

                    // newPos still holds the centre of the last segment, and that is where the far
                    // end is tested for a body to attach to.
                    Vector2 ThrowEnd = newPos;


                    Body JointToThrow = null;
                    Body JointToRift = null;

                    Vector2 ThrowAnchorTo = ThrowAnchor;
                    Vector2 RiftAnchorTo = Vector2.Zero;
                    Vector2 RiftAnchor = Vector2.Zero;



                    // Every fixture under the start point that belongs to something other than
                    // this rope gets a hinge to the first segment, and the last such body found
                    // becomes JointToThrow.
                    List<Fixture> test = _world.TestPointAll(ThrowAnchorTo);
                    if (test != null)
                    {
                        foreach (Fixture f in test)
                        {
                            if (f.Body.UserData != r)
                            {
                                Body b = r.Bodies[0];
                                
                                Body c = f.Body; // this is the object we want to join
                                Vector2 axis = new Vector2(0, -(segLength / 2));

                                // rear joint
                                RevoluteJoint joint = JointFactory.CreateRevoluteJoint(_world, c, b, axis);
                                joint.UserData = r;
                                joint.CollideConnected = false;
                                r.Joints.Add(joint);
                                // The anchor on the attached body is kept for the rope joint built
                                // below.
                                RiftAnchorTo = joint.LocalAnchorA;
                                JointToThrow = f.Body;

                            }
                        }
                    }

                    ThrowAnchorTo = ThrowEnd;
                    // join at end
                    test = _world.TestPointAll(ThrowAnchorTo);
                    if (test != null)
                    {
                        foreach (Fixture f in test)
                        {
                            if (f.Body.UserData != r)
                            {
                                // The far end is attached the same way as the start, using the
                                // last segment, and the last body found becomes JointToRift.
                                Body b = r.Bodies[r.Bodies.Count - 1];
                                
                                Body c = f.Body;                                            // this is the object we want to join
                                Vector2 axis = new Vector2(0, +(segLength / 2));

                                // rear joint
                                RevoluteJoint joint = JointFactory.CreateRevoluteJoint(_world, c, b, axis);
                                joint.UserData = r;
                                joint.CollideConnected = false;
                                r.Joints.Add(joint);
                                RiftAnchor = joint.LocalAnchorA;
                                JointToRift= f.Body;

                            }
                        }
                    }

                    // lets go through the bodies of the rope one last time and ensure they all ignore eachother (so they pass through freely)
                    foreach (Body b in r.Bodies)
                    {
                        if (JointToThrow != null)
                        {
                            JointToThrow.IgnoreCollisionWith(b);
                            b.IgnoreCollisionWith(JointToThrow);
                        }
                        if (JointToRift != null)
                        {
                            JointToRift.IgnoreCollisionWith(b);
                            b.IgnoreCollisionWith(JointToRift);
                        }
                    }

                    // The rope joint is added only when both ends found a body and the two bodies
                    // differ. It limits the distance between their anchors to the rope's length
                    // plus 0.01, and collisions between the two bodies are restored.
                    if( JointToThrow != null && JointToRift != null && (object)JointToThrow != (object)JointToRift)
                    {
                        RopeJoint joint = new RopeJoint(JointToThrow, JointToRift, RiftAnchorTo, RiftAnchor);
                        joint.MaxLength = (float)segMax + 0.01f;
                        _world.AddJoint(joint);
                        r._RopeJoint = joint;
                        joint.CollideConnected = true;
                        JointToThrow.RestoreCollisionWith(JointToRift);
                    }
                    // Images are set up from the 10 pixel segment width and the list of segment
                    // lengths.
                    r.SetupImages((int)(bodyWidth * 10), lengths);
                    Ropes.Add(r);
                }

            }
            catch 
            { 
                Console.WriteLine("Error Loading Ropes");
            }
            

            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                // Physics levels keep their measured width, up to 1600 pixels; the other modes are
                // fixed at one 800 pixel screen.
                this.LevelWidth = Microsoft.Xna.Framework.MathHelper.Min(LevelWidth, 1600);
            }
            else
            {
                this.LevelWidth = 800;
                LevelStart = 0;
            }

            zoomedOut = true;
            manualZoom = false;
            // A 1200 pixel level gives a zoom of about 0.667, which shows the whole level at once.
            Zoom = 800f / this.LevelWidth;
            
            Gameplay muhself = this;
            //sets the delay for where the zoom in on parts of the level that are passed so it doesn't change the level size instantly (or too quickly)
            muhself.DelayTrackerUntil = System.DateTime.Now.AddSeconds(2);
        }

        /// <summary>
        /// Starts a timed free-play round on one of the free-play boards. Round 1 picks a random
        /// board and zeroes the session score, while later rounds take the next board and wrap to 0
        /// after the last one. Only blocks are built here; targets appear over time through
        /// AddFreeModeTarget, which Update calls.
        /// </summary>
        public void BeginFreePlay(int round)
        {
            LevelWidth = 800;
            IsTestMode = false;
            current_throw_type = "normal";
            GameMode = ModeOfGame.FREE;
            LevelIDX = -999;
            if (round == 1)
            {
                _Session.FreePlayBoard = rnd.Next( 0, GameLevels.FreePlay.Count);
                _Session.Score = 0;
                Score = 0;
            }
            else
            {
                _Session.FreePlayBoard++;
            }

            // Wraps the board index: with 4 boards, board 3 advances to 4 and is reset to 0.
            if( _Session.FreePlayBoard > GameLevels.FreePlay.Count - 1)
            {
                _Session.FreePlayBoard = 0;
            }
            
            _Session.FreePlayKills = 0;

            // The round clock counts down from _RoundSeconds in Update.
            _Session.time_remaining = TimeSpan.FromSeconds(_RoundSeconds);
            _Session.FreePlayRound = round;


            load_message = "";

            GameStarted = System.DateTime.Now;

            // ClearOldObjects zeroes the score, so the score is saved before the call and restored
            // after it, which carries it into later rounds.
            long newScore = Score;
            ClearOldObjects();
            Score = newScore;

            Level lvl = GameLevels.FreePlay[_Session.FreePlayBoard];

            Ninja = new Character();
            Ninja.X = lvl.NinjaX;
            Ninja.Y = lvl.NinjaY;
            Ninja.Flip = lvl.NinjaFlip;

            int i = 0;
            // Blocks are built as in StartGame, but they are always static with density 1, ignore
            // any dynamic flags and do not widen the level.
            foreach (Rectangle rect in lvl.Blocks)
            {
                float X = rect.X;
                float Y = rect.Y;
                float H = rect.Height;
                float W = rect.Width;

                X = (X - 400);
                X = X / 10;

                Y = -(Y - 240);
                Y = Y / 10;

                H = H / 10;
                W = W / 10;
                Y -= 8;

                string typeBlock = lvl.BlockTypes[i];

                Body body = BodyFactory.CreateRectangle(_world, W, H, 1, new Vector2(X, Y),"block "+typeBlock);
                body.IgnoreGravity = true;
                body.BodyType = BodyType.Static;
                body.CollisionGroup = 99;

                float ang = (((-lvl.BlockAngles[i] * 3.1415927f) / 180));
                body.Rotation = ang;

                Block newBlock = new Block();
                newBlock.Type = typeBlock;
                newBlock.Height = H;
                newBlock.Width = W;
                newBlock.Physics = body;
                Blocks.Add(newBlock);
                body.UserData = newBlock;

                i++;
            }

           
        }

        /// <summary>
        /// Rebuilds the current free-play board from the saved session. The score comes back from
        /// the session, while the round, the kills and the timer in _Session are left as they are.
        /// A negative board index is clamped to 0.
        /// </summary>
        public void ResumeFreePlay()
        {
            current_throw_type = "normal";
            GameMode = ModeOfGame.FREE;
            LevelIDX = -999;

            load_message = "";

            GameStarted = System.DateTime.Now;

            ClearOldObjects();

            Score = _Session.Score;

            if (_Session.FreePlayBoard < 0)
                _Session.FreePlayBoard = 0;


            Level lvl = GameLevels.FreePlay[_Session.FreePlayBoard];

            Ninja = new Character();
            Ninja.X = lvl.NinjaX;
            Ninja.Y = lvl.NinjaY;
            Ninja.Flip = lvl.NinjaFlip;

            int i = 0;
            foreach (Rectangle rect in lvl.Blocks)
            {
                float X = rect.X;
                float Y = rect.Y;
                float H = rect.Height;
                float W = rect.Width;

                X = (X - 400);
                X = X / 10;

                Y = -(Y - 240);
                Y = Y / 10;

                H = H / 10;
                W = W / 10;
                Y -= 8;

                string typeBlock = lvl.BlockTypes[i];

                Body body = BodyFactory.CreateRectangle(_world, W, H, 1, new Vector2(X, Y),"block "+typeBlock);
                body.IgnoreGravity = true;
                body.BodyType = BodyType.Static;
                body.CollisionGroup = 99;

                float ang = (((-lvl.BlockAngles[i] * 3.1415927f) / 180));
                body.Rotation = ang;

                Block newBlock = new Block();
                newBlock.Type = typeBlock;
                newBlock.Height = H;
                newBlock.Width = W;
                newBlock.Physics = body;
                Blocks.Add(newBlock);
                body.UserData = newBlock;

                i++;
            }

            
        }

        public void Show()
        {
            Globals.SwitchSong = true;
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        /// <summary>
        /// Runs one frame. It updates the music state and steps the physics. Unless a dialog is
        /// open, it then shows the end dialogs, handles taps, keeps missiles moving, zooms, spawns
        /// free-play targets, counts down power-ups, updates all objects, removes dead targets and
        /// decides whether the level or round is over. The early returns for open dialogs come
        /// after the physics step, so bodies keep moving while a dialog is open.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Gameplay music is marked as stopped when the track reaches its end or the media
            // player is not playing.
            if (Globals.g_sounds != null && Globals.g_sounds.NowPlaying != null)
            {
                if (MediaPlayer.PlayPosition >= Globals.g_sounds.NowPlaying.Duration)
                {
                    Globals.g_sounds.GamePlayPlaying = false;
                }

                if (MediaPlayer.State != MediaState.Playing)
                    Globals.g_sounds.GamePlayPlaying = false;
            }
            
            //Update the physics simulation.
            try
            {
                // Physics mode splits each frame into physicsSteps substeps; the other modes use
                // one step.
                int steps = physicsSteps;
                if (Globals.SelectedMode != VersionOfGame.PHYSICS)
                    steps = 1;
                // Each substep lasts the frame time in seconds divided by the substep count, times
                // the speed multiplier. A 16.67 ms frame with 4 substeps and a multiplier of 2
                // steps 0.0083 s four times, 0.033 s in total.
                float elapsed = (0.001f / steps);
                for (int i = 0; i < steps; i++)
                {
                    try
                    {
                        // An exception from one step is caught and discarded, so the remaining
                        // substeps still run.
                        _world.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * (elapsed * gameSpeedMultiplier));
                    }
                    catch (Exception exception)
                    {
                        string err = exception.Message;
                    }
                }
            }
            catch
            {

            }

            //if a dialog is visible, then don't update or do anything else
            if (Globals.frmEnd.Visible || Globals.frmBelt.Visible)
                return;

            if (Globals.frmFreeEnd.Visible)
                return;

            // After game over, the end dialog is shown once more than one second has passed. Its
            // Visible flag then makes the checks above return early on later frames.
            if (GameOver)
            {
                long curr = System.Environment.TickCount;
                if (curr - GameStopped > 1000)
                {
                    if (GameMode == ModeOfGame.FREE)
                    {
                        // A lost free-play round saves a new best session score, if there is one,
                        // and deletes the saved game.
                        if (Globals.frmFreeEnd.AsWinner == false)
                        {
                            Serializers serial = new Serializers();
                            if (_Session.Score > Globals.g_config.RoundHighScore)
                            {
                                Globals.g_config.RoundHighScore = _Session.Score;

                                serial.SaveConfig(Globals.g_config);
                                Globals.frmFreeEnd.ShowHighScore();
                            }
                            serial.RemoveSaveGame();
                        }


                        Globals.frmFreeEnd.Show();
                    }
                    else
                    {
                        Globals.frmEnd.Show();
                    }
                }
            }
            // Taps are read only while the game menu is hidden.
            if (Globals.frmGameMenu.Visible == false)
            {
                MouseState ms = FenroNia.Internal.Manager.GetTouch();
                // Acting on release means a tap counts on the frame the button goes up after being
                // down the frame before.
                if (ms.LeftButton == ButtonState.Released && pms.LeftButton == ButtonState.Pressed)
                {
                    int MouseX = ms.X;
                    int MouseY = ms.Y;

                    float ranNum = (rnd.Next(-2, 5) / 10f);
                    // Triggering a bomb or split in flight takes priority over every other use of
                    // the tap, and it acts on the newest missile in the list.
                    if (GameOver == false && BombInFlight)
                    {
                        Globals.g_sounds.PlaySound("sfx/explosion", ranNum);
                        Missile m = Missiles[Missiles.Count - 1];
                        m.BlowUp = true;
                        BombInFlight = false;
                    }
                    else
                    if (GameOver == false && SplitInFlight)
                    {
                        ranNum = (rnd.Next(7, 10) / 10f);
                        Globals.g_sounds.PlaySound("sfx/powerup", ranNum);
                        Missile m = Missiles[Missiles.Count - 1];
                        m.SplitNow = true;
                        SplitInFlight = false;
                    }
                    else
                    if (MouseY <= MasterControlTop + 80 && MouseX <= 240 && Globals.SelectedMode == VersionOfGame.MASTER)
                    {
                        // The master-mode weapon bar covers the top-left 240 by 80 pixels in three
                        // 80 pixel slots: normal, bomb and split. Picking a kind that has no
                        // throws left plays a warning and keeps the current choice.
                        if (MouseX <= 80)
                        {
                            if (available_throw_types.Contains("normal"))
                            {
                                SelectedWeapon = true;
                                current_throw_type = "normal";
                                Globals.g_sounds.PlaySound("sfx/powerup", 0.6f);
                            }
                            else
                            {
                                Globals.g_sounds.PlaySound("sfx/warning");
                            }
                        }
                        else
                            if (MouseX < 160)
                            {
                                if (available_throw_types.Contains("bomb"))
                                {
                                    SelectedWeapon = true;
                                    current_throw_type = "bomb";
                                    Globals.g_sounds.PlaySound("sfx/powerup", 0.6f);
                                }
                                else
                                {
                                    Globals.g_sounds.PlaySound("sfx/warning");
                                }
                            }
                            else
                                if (MouseX <= 240)
                                {
                                    if (available_throw_types.Contains("split"))
                                    {
                                        SelectedWeapon = true;
                                        current_throw_type = "split";
                                        Globals.g_sounds.PlaySound("sfx/powerup", 0.6f);
                                    }
                                    else
                                    {
                                        Globals.g_sounds.PlaySound("sfx/warning");
                                    }
                                }
                    }
                    else if (!configBounds.Contains(MouseX, MouseY) && Ninja.Animating == false && GameOver == false)
                    {
                        // Level mode needs at least one throw left; free play has no limit.
                        if (TotalThrowsRemaining > 0 || GameMode == ModeOfGame.FREE)
                        {
                            // The tap is shifted by the scroll and unzoomed before it is mapped to
                            // world units, so it matches what is drawn.
                            float MX = MouseX + DisplayXOffset;
                            float MY = MouseY;
                            InvertZoom(ref MX, ref MY, Zoom);

                            // For example, a tap at (500, 240) maps to world (10, 0).
                            Vector2 dest = new Vector2(MX - 400, -(MY - 240));
                            dest /= 10;

                            {
                                // A new throw starts a new trajectory trace at the tapped point.
                                Tracker.Clear();
                                Tracker.SetTap(new Vector2(MX, MY));
                            }

                            // Throws start 20 pixels left of the ninja's stored position and 70
                            // pixels below it.
                            Vector2 start = new Vector2(Ninja.X - 20 - 400, -((Ninja.Y + 70) - 240));
                            start /= 10;   // map to screen coordinates (divide by 10 to map to Farseer)

                            float MXfinal = MX;
                            float Ninjafin = Ninja.X;
                            bool isDirectionLeft = false;
                            if (MXfinal < Ninjafin)
                                isDirectionLeft = true;

                            // The ninja turns to face the tap, and its animation restarts only
                            // when the facing changes.
                            if (isDirectionLeft != Ninja.Flip)
                            {
                                Ninja.Flip = isDirectionLeft;
                                Ninja.ResetAnimation = true;
                            }

                            Vector2 origin = start;
                            Vector2 direction = Vector2.Normalize(dest - origin);

                            Color NewLookColor = Color.White;
                            List<Vector2> directions = new List<Vector2>();

                            // With the spread power-up, two extra missiles leave 0.1 radians
                            // (about 5.7 degrees) to either side of the aimed line.
                            if (_Session.PowerUpSpread == false)
                            {
                                directions.Add(direction);
                            }
                            else
                            {
                                NewLookColor = Color.LightBlue;
                                directions.Add(direction);
                                directions.Add(Vector2.Transform(direction, Matrix.CreateRotationZ(0.1f)));
                                directions.Add(Vector2.Transform(direction, Matrix.CreateRotationZ(-0.1f)));

                            }

                            if (GameMode == ModeOfGame.FREE)
                                current_throw_type = "normal";

                            Missile missile = null;
                            foreach (Vector2 dir in directions)
                            {
                                // Each missile is a 1 unit circle that bounces fully, has no
                                // friction and uses bullet handling for fast motion; Collision is
                                // hooked onto it.
                                Body star = BodyFactory.CreateCircle(_world, 1f, starDensity, origin);


                                star.IgnoreGravity = true;
                                star.OnCollision += new OnCollisionEventHandler(Collision);
                                star.BodyType = BodyType.Dynamic;
                                star.Restitution = 1.0f;
                                star.Friction = 0.0f;
                                float speed = 40f / gameSpeedMultiplier;
                                star.LinearVelocity = dir * speed;
                                star.IsBullet = true;

                                // Setting these flags makes the next tap trigger this missile.
                                if (current_throw_type == "bomb")
                                    BombInFlight = true;
                                else if (current_throw_type == "split")
                                    SplitInFlight = true;


                                missile = new Missile();
                                missile.Radius = 1f;
                                missile.CollisionsLeft = 5;
                                missile.Physics = star;
                                missile.StarType = current_throw_type;
                                // With spread, LastThrow and TrackingThrow end up pointing at the
                                // last of the three missiles created.
                                LastThrow = missile;
                                TrackingThrow = missile;

                                if (GameMode == ModeOfGame.FREE)
                                {
                                    // The fast power-up marks the missile to fly at 60 instead of
                                    // 40 and tints it red, or yellow when spread is also active.
                                    if (_Session.PowerUpFast)
                                    {
                                        missile.IsFast = true;
                                        if (_Session.PowerUpSpread)
                                            NewLookColor = Color.Yellow;
                                        else
                                            NewLookColor = Color.Red;
                                    }
                                }
                                missile.color = NewLookColor;                                
                                star.UserData = missile;
                                Missiles.Add(missile);
                            }

                            // Each free-play throw costs 100 points, but the score does not go
                            // below zero, and the session copy is kept in step.
                            if(GameMode == ModeOfGame.FREE)
                            {
                                Score -= 100;
                                if (Score < 0)
                                    Score = 0;

                                _Session.Score = Score;
                            }
                            // The ninja animates after the throw, and no new throw is accepted
                            // until it stops animating.
                            Ninja.Animating = true;

                            if (_Session.PowerUpSpread || _Session.PowerUpFast)
                            {
                                Globals.g_sounds.PlaySound("sfx/whipfast");
                            }
                            else
                            {
                                ranNum = (rnd.Next(-2, 5) / 10f);
                                Globals.g_sounds.PlaySound("sfx/whip1", ranNum);
                            }

                            // The throw is counted against its kind. When a kind runs out, it
                            // leaves the available list and the first remaining kind is selected.
                            switch (current_throw_type)
                            {
                                case "normal":
                                    {
                                        // In classic and physics level mode a normal missile is
                                        // tinted by medal: with difficulty 3, throws 1 to 3 are
                                        // gold, throw 4 is silver, throw 5 is sandy brown and
                                        // later throws are slate gray.
                                        if ((GameMode == ModeOfGame.LEVEL && (Globals.SelectedMode == VersionOfGame.CLASSIC || Globals.SelectedMode == VersionOfGame.PHYSICS))
                                                    && missile != null)
                                        {

                                            int sinceTotalThrows = TotalThrows + 1;
                                            int LevelIdxCalled = Globals.scrGame.LevelIDX;
                                            int diff = 0;
                                            if (IsCustomLevel == false)
                                            {
                                                if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                                                    diff = GameLevels.Physics[LevelIdxCalled].Difficulty;
                                                else
                                                    diff = GameLevels.Collection[LevelIdxCalled].Difficulty;
                                            }
                                            else
                                            {
                                                diff = _SelectedLevels.Collection[LevelIdxCalled].Difficulty;
                                            }

                                            if (missile != null)
                                            {
                                                if (sinceTotalThrows <= diff)
                                                    missile.color = Color.Gold;
                                                else if (sinceTotalThrows <= diff + 1)
                                                    missile.color = Color.Silver;
                                                else if (sinceTotalThrows <= diff + 2)
                                                    missile.color = Color.SandyBrown;
                                                else
                                                    missile.color = Color.LightSlateGray;
                                            }
                                        }

                                        NormalThrowsRemaining--;
                                        if (NormalThrowsRemaining <= 0)
                                        {
                                            available_throw_types.Remove("normal");

                                            if (available_throw_types.Count > 0)
                                                current_throw_type = available_throw_types[0];
                                        }
                                    }
                                    break;

                                case "bomb":
                                    {
                                        BombThrowsRemaining--;

                                        if (BombThrowsRemaining <= 0)
                                        {
                                            available_throw_types.Remove("bomb");

                                            if (available_throw_types.Count > 0)
                                                current_throw_type = available_throw_types[0];
                                        }

                                    }
                                    break;
                                case "split":
                                    {
                                        SplitThrowsRemaining--;

                                        if (SplitThrowsRemaining <= 0)
                                        {
                                            available_throw_types.Remove("split");

                                            if (available_throw_types.Count > 0)
                                                current_throw_type = available_throw_types[0];
                                        }

                                    }
                                    break;
                            }

                            TotalThrows++;
                        }

                    }
                }
                pms = ms;
            }
            
            // This stays true while any missile is flying, exploding or is a live bomb; level mode
            // waits for it to clear before ending.
            bool hasMissiles = false;
            for (int i = 0; i < Missiles.Count; i++)
            {
                // The play-area bounds are in world units and widened by twice the missile radius:
                // for radius 1, X runs from -42 to 132 and Y from -26 to 26. A missile outside
                // them is killed, its body is disabled and its kind's in-flight flag is cleared.
                float tooLeft = -40 - (Missiles[i].Radius *2);
                float tooLow = -24 - (Missiles[i].Radius * 2);
                float tooRight = 130 + (Missiles[i].Radius *2);
                float tooHigh = 24 + (Missiles[i].Radius * 2);

                Vector2 pos = Missiles[i].Physics.Position;

                if (pos.X < tooLeft || pos.X > tooRight || pos.Y < tooLow || pos.Y > tooHigh)
                {
                    if (Missiles[i].Alive)
                    {
                        Missiles[i].Alive = false;
                    }
                    if (Missiles[i].Physics.Enabled)
                    {
                        Missiles[i].Physics.Enabled = false;

                        if (Missiles[i].StarType == "bomb")
                            BombInFlight = false;
                        else if (Missiles[i].StarType == "split")
                            SplitInFlight = false;

                    }
                }


                // Flying missiles are reset to a constant speed every frame, so bounces do not
                // slow them from one frame to the next: the speed is 40, or 60 when fast, divided
                // by the multiplier.
                if (Missiles[i].Physics.Enabled && Missiles[i].Stuck == false)
                { hasMissiles = true;

                    Vector2 vel = Vector2.Normalize(Missiles[i].Physics.LinearVelocity);

                    float speed = 40f;
                    if (Missiles[i].IsFast)
                        speed = 60;
                    Missiles[i].Physics.LinearVelocity = vel * (speed / gameSpeedMultiplier);


                    // Missiles spin by 30 degrees per frame, clockwise when moving right and
                    // counterclockwise when moving left.
                    float dir = -1;
                    if (vel.X < 0)
                        dir = 1;

                    Missiles[i].Physics.Rotation += (dir * (3.1415927f / 6));

                }
                else if (Missiles[i].Exploding)
                {
                    // An exploding missile is rebuilt each frame as a larger, stationary sensor
                    // circle with radius ExplodeIdx plus 1.1, so anything it overlaps triggers
                    // Collision. Once that radius reaches 6.5, the body is left as it is.
                    hasMissiles = true;

                    float newRadius = Missiles[i].ExplodeIdx + 1.1f;
                    if (newRadius < 6.5f)
                    {
                        Vector2 pt = Missiles[i].Physics.Position;

                        _world.RemoveBody(Missiles[i].Physics);

                        Body star = BodyFactory.CreateCircle(_world, newRadius, 1f, pt);


                        star.IgnoreGravity = true;
                        star.OnCollision += new OnCollisionEventHandler(Collision);
                        star.BodyType = BodyType.Dynamic;
                        star.IsSensor = true;
                        star.Restitution = 1.0f;
                        star.Friction = 0.0f;
                        star.LinearVelocity = new Vector2(0, 0);
                        star.IsBullet = true;
                        star.FixedRotation = true;
                        Missiles[i].Physics = star;
                        star.UserData = Missiles[i];
                    }
                }
                else
                {
                    // A live bomb that has stopped still counts as in play, so the level does not
                    // end before the bomb explodes.
                    if (Missiles[i].Alive && Missiles[i].StarType == "bomb")
                        hasMissiles = true;

                    // Outside physics mode, stopped missiles are held still. In physics mode they
                    // are turned into sensors once, so they no longer push other bodies.
                    if (Globals.SelectedMode != VersionOfGame.PHYSICS)
                        Missiles[i].Physics.LinearVelocity = new Vector2(0, 0);
                    else
                    {
                        if (Missiles[i].Stopped == false)
                        {
                            Missiles[i].Physics.IsSensor = true;
                            Missiles[i].Stopped = true;
                        }
                    }
                }
            }

            // Once the last missile sticks or dies, trajectory tracking stops, and for the zoom
            // the two-second delay starts again.
            if (LastThrow != null)
            {
                if (LastThrow.Stuck || LastThrow.Alive == false)
                    LastThrow = null;
            }
            if (TrackingThrow != null)
            {
                if (TrackingThrow.Stuck || TrackingThrow.Alive == false)
                {
                    TrackingThrow = null;
                    DelayTrackerUntil = System.DateTime.Now.AddSeconds(2);
                }
                // tracker is cleared as the new missiles are added
            }

            {
                // The missile's world position is turned back into screen pixels for the
                // trajectory trace.
                if (GameMode != ModeOfGame.FREE && LastThrow != null)
                {
                    Vector2 missl = LastThrow.Physics.Position;
                    missl.X = (missl.X * 10) + 400;
                    missl.Y = -(missl.Y * 10) + 240;
                    Tracker.AddDot(missl);
                }

                HandleZooming();

                if (GameMode == ModeOfGame.FREE && GameOver == false)
                {
                    AddFreeModeTarget();
                }

                if (GameMode == ModeOfGame.FREE)
                {

                    // this handles the calls for the special effects of powerups. 
                    if (_Session.PowerUpFast)
                    {
                        play_alt_sound = true;
                        // Power-up timers count down by the frame time, and the flag is cleared on
                        // the first frame after the time reaches zero.
                        if (_Session.FastRemaining.TotalSeconds > 0)
                            _Session.FastRemaining = _Session.FastRemaining.Subtract(gameTime.ElapsedGameTime);
                        else
                            _Session.PowerUpFast = false;
                    }

                    if (_Session.PowerUpSpread)
                    {
                        play_alt_sound = true;
                        if (_Session.SpreadRemaining.TotalSeconds > 0)
                            _Session.SpreadRemaining = _Session.SpreadRemaining.Subtract(gameTime.ElapsedGameTime);
                        else
                            _Session.PowerUpSpread = false;
                    }
                }

                Ninja.ThrowType = current_throw_type;
                Ninja.Update(TotalThrowsRemaining, -DisplayXOffset * Zoom, Zoom);

                {
                    bool hasRemainingTargets = false;
                    bool hasAnimatingTargets = false;

                    List<int> remove_items = new List<int>();
                    bool isOffTheBottom = false;
                    {
                        for (int i = 0; i < Targets.Count; i++)
                        {
                            Targets[i].Update(-DisplayXOffset*Zoom, Zoom);
                            // Collision blanks a killed target's UserData, and the target's body
                            // is disabled here so it stops colliding. The Target object stays in
                            // the list until its Alive flag turns false.
                            if (Targets[i].Physics.UserData + "" == "")
                                Targets[i].Physics.Enabled = false;


                            if (Targets[i].Alive == false)
                            {
                                remove_items.Add(i);
                            }

                            // Only enabled targets count as remaining, so a disabled target no
                            // longer stands in the way of a win.
                            if (Targets[i].Physics.Enabled)
                            {
                                hasRemainingTargets = true;
                            }

                            if (Targets[i].Animating)
                            {
                                hasAnimatingTargets = true;
                            }

                            // Any target flagged as off screen makes the level a loss further
                            // below.
                            if ( Targets[i].IsOffScreen )
                            {
                                isOffTheBottom = true;
                            }
                        }
                    }

                    {
                        // Removal walks backwards so that the remaining indexes stay valid.
                        // Missiles stuck in a removed target die with it unless they are
                        // exploding.
                        for (int i = Targets.Count - 1; i >= 0; i--)
                        {
                            if (remove_items.Contains(i))
                            {
                                foreach (Missile mist in Targets[i].StuckMissiles)
                                {
                                    if (mist.Exploding == false)
                                        mist.Alive = false;
                                }
                                Targets.RemoveAt(i);
                            }
                        }

                        for (int i = 0; i < Blocks.Count; i++)
                        {
                            Blocks[i].Update(-DisplayXOffset*Zoom, Zoom);
                        }

                        for (int i = 0; i < Weights.Count; i++)
                        {
                            Weights[i].Update(-DisplayXOffset * Zoom, Zoom);
                        }

                        for (int i = 0; i < Magnets.Count; i++)
                        {
                            Magnets[i].Update(-DisplayXOffset * Zoom, Zoom);
                        }

                        for (int i = 0; i < Ropes.Count; i++)
                        {
                            Ropes[i].Update(-DisplayXOffset * Zoom, Zoom);
                        }

                        for (int i = 0; i < Missiles.Count; i++)
                        {
                            // A fresh BlowUp starts the explosion by freezing the missile as a
                            // sensor. A BlowUp with ExplodeIdx above zero that is not exploding
                            // means the explosion is over, so the missile is disabled. A split
                            // request disables the missile and spawns four darts, which are
                            // appended to the list and updated later in this same loop.
                            if (Missiles[i].BlowUp && Missiles[i].Alive && Missiles[i].Exploding == false &&  Missiles[i].ExplodeIdx == 0)
                            {
                                Missiles[i].Exploding = true;
                                // do bomb animation
                                Missiles[i].Physics.IsSensor = true;
                                Missiles[i].Stuck = true;
                                Missiles[i].Physics.LinearVelocity = new Vector2(0, 0);
                            }
                            else if (Missiles[i].BlowUp && Missiles[i].Alive && Missiles[i].Exploding == false && Missiles[i].ExplodeIdx > 0)
                            {
                                Missiles[i].Physics.OnCollision -= Collision;
                                Missiles[i].Physics.Enabled = false;
                                Missiles[i].Alive = false;
                            }
                            else if (Missiles[i].SplitNow && Missiles[i].Alive)
                            {
                                Missiles[i].Physics.OnCollision -= Collision;
                                Missiles[i].Physics.Enabled = false;
                                Missiles[i].Alive = false;
                                SplitMissile(Missiles[i]);
                            }
                            Missiles[i].Update(-DisplayXOffset* Zoom, Zoom);
                        }


                        // make the backgrounds in the levels move ever so slightly
                        if (cloud_x >= 1000)
                        {
                            cloud_x = -800;
                        }
                        else
                        {
                            // Clouds drift 0.12 pixels per frame and wrap from 1000 back to -800.
                            cloud_x += .12f;
                        }

                        
                        // From 19:00 local time the sun sinks 0.05 pixels per frame, wrapping from
                        // 450 to -50; at other hours it rises, wrapping from -150 to 450.
                        if (System.DateTime.Now.Hour >= 19)
                        {
                            if (sun_y >= 450)
                            {
                                sun_y = -50;
                            }
                            else
                            {
                                sun_y += .05f;
                            }
                        }
                        else
                        {
                            if (sun_y <= -150)
                            {
                                sun_y = +450;
                            }
                            else
                            {
                                sun_y -= .05f;
                            }
                        }

                        // The round clock runs on frame time, and only in free play.
                        if (GameMode == ModeOfGame.FREE)
                            _Session.time_remaining = _Session.time_remaining.Subtract(gameTime.ElapsedGameTime);

                        if (GameMode == ModeOfGame.FREE)
                        {
                            // When time runs out the round ends at once; reaching _RequiredKills
                            // counts as a win and sets FreePlayAdvanced.
                            if (_Session.time_remaining.TotalSeconds <= 0 && GameOver == false)
                            {

                                GameOver = true;
                                GameStopped = System.Environment.TickCount;
                                if (_Session.FreePlayKills >= _RequiredKills)
                                {
                                    _Session.FreePlayAdvanced = true;
                                    Globals.frmFreeEnd.ShowWinner();
                                }
                                else
                                {
                                    _Session.FreePlayAdvanced = false;
                                    Globals.frmFreeEnd.ShowLoser();
                                }
                                return;
                            }
                        }
                        else if (GameMode == ModeOfGame.LEVEL)
                        {
                            // A target off the bottom ends the level as a loss at once, before the
                            // win check is made.
                            if (isOffTheBottom)
                            {
                                if (GameOver == false)
                                {
                                    Globals.frmEnd.Throws = TotalThrows;
                                    Globals.frmEnd.Points = Score;
                                    // Each unused throw adds 500 bonus points, so three throws
                                    // left give 1500.
                                    Globals.frmEnd.Bonus = TotalThrowsRemaining * 500;
                                    Globals.frmEnd.TimePlayed = System.DateTime.Now.Subtract(GameStarted);
                                    Globals.frmEnd.Winner = false;
                                    Globals.frmEnd.UpdateScreen(IsCustomLevel, IsTestMode);
                                    GameOver = true;
                                    GameStopped = System.Environment.TickCount;
                                    return;
                                }
                            }
                            else
                                if (TotalThrowsRemaining == 0 && hasMissiles == false || hasRemainingTargets == false)
                                {
                                    // The level ends either when all throws are used and nothing
                                    // is in play, or when no target remains, but the end waits
                                    // while any target is still animating. It counts as a win only
                                    // if no targets remain, so destroying the last target with the
                                    // last throw still wins.
                                    if (GameOver == false && hasAnimatingTargets == false)
                                    {
                                        Globals.frmEnd.Throws = TotalThrows;
                                        Globals.frmEnd.Points = Score;
                                        Globals.frmEnd.Bonus = TotalThrowsRemaining * 500;
                                        Globals.frmEnd.TimePlayed = DateTime.Now.Subtract(GameStarted);
                                        if (hasRemainingTargets)
                                            Globals.frmEnd.Winner = false;
                                        else
                                            Globals.frmEnd.Winner = true;
                                        Globals.frmEnd.UpdateScreen(IsCustomLevel, IsTestMode);
                                        GameOver = true;
                                        GameStopped = System.Environment.TickCount;
                                    }

                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts Zoom once per frame. In physics mode, while zoomed in and tracking a missile, it
        /// zooms out as the missile moves right past screen X 500. Otherwise, while zoomed in, it
        /// eases back toward 1 after DelayTrackerUntil, and a manual zoom-out steps down toward the
        /// whole-level zoom of 800 divided by LevelWidth.
        /// </summary>
        private void HandleZooming()
        {
            if (zoomedOut == false && Globals.SelectedMode == VersionOfGame.PHYSICS && TrackingThrow != null)
            {
                Vector2 missl = TrackingThrow.Physics.Position;
                missl.X = (missl.X * 10) + 400;
                missl.Y = -(missl.Y * 10) + 240;

                float minWindow = 800f / LevelWidth;

                if (LevelWidth > 800)
                {
                    if (Zoom > minWindow)
                    {
                        // Zoom becomes 500 divided by the missile's screen X: at X 625 the zoom is
                        // 0.8, and from X 1000 on it is held at 0.5. In this branch the zoom only
                        // ever shrinks.
                        if (missl.X > 500)
                        {
                            float zm = 500f / missl.X;
                            if (zm >= Zoom)
                                zm = Zoom;
                            if (zm < .5f)
                                zm = .5f;
                            Zoom = zm;
                        }

                    }
                }
            }
            else
            {
                // demo into each level needs to zoom into the areas that are passed so it doesn't show empty space
                // this uses the "last throw" variable to track the position of the previously thrown dart to zoom into the level
                if (zoomedOut == false)
                {
                    //the last dart thrown could be off the screen (thus position will be out of view and always zoomed in)
                    //added timer so it's not constantly zooming in and out to keep track of the dart being thrown
                    if (System.DateTime.Now.CompareTo(DelayTrackerUntil) > 0)
                    {
                        // Zoom returns to 1 in steps of 0.05 per frame, so coming back from 0.5
                        // takes 10 frames.
                        float adjust = 0.05f;
                        if (Zoom < 1f)
                        {
                            float newZoom = Zoom + adjust;
                            if (newZoom > 1)
                                newZoom = 1;

                            Zoom = newZoom;
                            return;
                        }
                    }
                }
                else if (manualZoom && zoomedOut == false)
                {
                    float newZoom = Zoom;
                    newZoom += .05f;
                    if (newZoom > 1)
                        newZoom = 1;

                    Zoom = newZoom;
                    return;
                }
                else if (manualZoom && zoomedOut == true)
                {
                    // A manual zoom-out steps down by 0.05 per frame until it reaches the
                    // whole-level zoom, for example 0.5 for a 1600 pixel level.
                    float minZoom = 800f / LevelWidth;
                    float newZoom = Zoom;
                    newZoom -= .05f;
                    if (newZoom < minZoom)
                        newZoom = minZoom;

                    Zoom = newZoom;
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces a split missile with four darts that start one unit up, down, right and left of
        /// its position and move in those directions. They are given a speed of only 1, but because
        /// they are enabled and not stuck, the flight loop in Update raises them to normal throw
        /// speed on the next frame.
        /// </summary>
        private void SplitMissile(Missile m)
        {
            Vector2 center = m.Physics.Position;

            List<Vector2> directions = new List<Vector2>();
            directions.Add(new Vector2(0f, 1f));
            directions.Add(new Vector2(0f, -1f));
            directions.Add(new Vector2(1f, 0f));
            directions.Add(new Vector2(-1f, 0f));

            foreach (Vector2 dir in directions)
            {
                Body star = BodyFactory.CreateCircle(_world, 1f, starDensity, center + dir);


                star.IgnoreGravity = true;
                star.OnCollision += new OnCollisionEventHandler(Collision);
                star.BodyType = BodyType.Dynamic;
                star.Restitution = 1.0f;
                star.Friction = 0.0f;
                star.LinearVelocity = dir;
                star.IsBullet = true;
                
                Missile missile = new Missile();
                missile.Radius = 1f;
                missile.CollisionsLeft = 5;
                missile.Physics = star;
                missile.StarType = "dart";

                missile.color = Color.White;

                star.UserData = missile;
                
                Missiles.Add(missile);
            }
        }

        /// <summary>
        /// Spawns at most one free-play target per call, keeping no more than five targets and at
        /// least 1500 ms between spawns. It picks a random target slot from the board. If a target
        /// from that slot is already present, it returns without resetting the timer, so another
        /// pick is tried on the next frame.
        /// </summary>
        private void AddFreeModeTarget()
        {
            if (Targets.Count < 5)
            {
                if (System.Environment.TickCount - LastTargetAdded > 1500)
                {
                    Level lvl = GameLevels.FreePlay[_Session.FreePlayBoard];

                    int targetId = rnd.Next(0, lvl.Targets.Count);
                    for (int i = 0; i < Targets.Count; i++)
                    {
                        if (Targets[i].id == targetId)
                        {
                            return;
                        }
                    }

                    Point pt = lvl.Targets[targetId];

                    float X = pt.X;
                    float Y = pt.Y;


                    X = (X - 400);
                    X = X / 10;


                    Y = -(Y - 240);
                    Y = Y / 10;
                    Y -= 8;
                    float radius = 20;

                    float angle = lvl.TargetAngles[targetId];
                    float range = lvl.TargetRanges[targetId];
                    // Speed rises by 0.2 per round: round 1 moves at 1.2 and round 10 at 3.
                    float speed = _Session.FreePlayRound;
                    speed = 1 + ((speed / 10) * _DifficultyScalar);

                    // The radius starts at 20 pixels, loses 4 percent per round, is floored at 10
                    // pixels and is then turned into world units: round 5 gives 1.6, and round 13
                    // or later gives 1.0.
                    radius *= (1 - (_TargetRadiusReduction * _Session.FreePlayRound));

                    if (radius < 10)
                        radius = 10;
                    radius /= 10;

                    Body body = BodyFactory.CreateCircle(_world, radius, 1, new Vector2(X, Y), "target");
                    body.IsSensor = true;
                    body.BodyType = BodyType.Dynamic;
                    body.IgnoreGravity = true;
                    body.CollisionGroup = 99;

                    Target newTarget = new Target();
                    // adding power ups
                    int percent = rnd.Next(1, _PowerUpRate);

                    // A roll of 1 makes a spread power-up target and a roll of 2 a fast one; any
                    // other roll leaves the default type.
                    if (percent <= 1)
                        newTarget.Type = PowerUp.SPREAD;
                    else if (percent <= 2 )
                        newTarget.Type = PowerUp.FAST;

                    newTarget.id = targetId;
                    newTarget.Radius = radius;
                    newTarget.CenterPoint = new Vector2(pt.X, pt.Y);
                    newTarget.Physics = body;

                    // Special properties
                    newTarget.Angle = angle;
                    newTarget.Range = range;
                    newTarget.Speed = speed;

                    // A slot with range 0 fades in from full transparency, while a moving target
                    // starts shifting in the positive direction.
                    if (newTarget.Range == 0)
                    {
                        newTarget.Fading = true;
                        newTarget.Opacity = 0;
                        newTarget.FadeDirection = 1;
                    }
                    else if (GameMode == ModeOfGame.FREE)
                    {
                        newTarget.ShiftDirection = 1;
                    }

                    body.UserData = newTarget;

                    Targets.Add(newTarget);

                    LastTargetAdded = System.Environment.TickCount;

                }
            }
        }

        /// <summary>
        /// Accepts every contact.
        /// </summary>
        private bool BeforeCollision(Fixture f1, Fixture f2)
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Collision handler attached to missile bodies: f1 is the missile's fixture and f2 is what
        /// it touched. Returning true lets the engine resolve the contact, so the missile bounces
        /// or pushes; returning false lets it pass through. A hit is handled according to the type
        /// of f2's UserData. A killed target's UserData is an empty string, which matches no
        /// branch, so later touches with it are ignored.
        /// </summary>
        private bool Collision(Fixture f1, Fixture f2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {

            bool result = false;
            if (f2 != null)
            {

                // Every body given this handler here is a missile, so f1's UserData is cast to
                // Missile.
                Missile m = (Missile)f1.Body.UserData;

                if (f2.Body.UserData.GetType() == typeof(Rope))
                {
                    result = false;
                    Rope rope = (Rope)f2.Body.UserData;

                    // On a rope's first hit, the rope joint between its two anchored bodies is
                    // dropped and a sound plays. Then every joint on the struck segment is
                    // removed, which cuts the chain at that point.
                    if (rope._RopeJoint != null && rope._RopeJoint.Enabled)
                    {
                        rope._RopeJoint.Enabled = false;
                        _world.RemoveJoint(rope._RopeJoint);
                        Globals.g_sounds.PlaySound("sfx/target", 0.8f);
                    }

                    JointEdge edge = f2.Body.JointList;
                    while (edge != null)
                    {
                        _world.RemoveJoint(edge.Joint);
                        edge = edge.Next;
                    }

                    // The cut segment becomes a sensor and is sent off at speed 10 opposite the
                    // manifold's local normal while spinning; because the result stays false, the
                    // missile flies on.
                    f2.Body.IsSensor = true;
                    f2.Body.LinearVelocity = contact.Manifold.LocalNormal * -10;
                    f2.Body.AngularVelocity = 20;

                }
                else if (f2.Body.UserData.GetType() == typeof(Missile))
                {
                    // Missiles collide with each other, and a bomb or split missile that touches
                    // another missile goes off.
                    result = true;
                    Missile mBody1 = (Missile)f2.Body.UserData;
                    
                    if (m.StarType == "bomb")
                    {
                        m.BlowUp = true;
                        BombInFlight = false;
                    }
                    else if (m.StarType == "split")
                    {
                        m.SplitNow = true;
                        SplitInFlight = false;
                    }

                }
                else if (f2.Body.UserData.GetType() == typeof(Block))
                {
                    Block b = (Block)f2.Body.UserData;
                    result = true;
                    
                    // Wood catches missiles; other block types keep the contact, so the missile
                    // bounces off with a tink sound.
                    if (b.Type.ToUpper() == "WOOD")
                    {
                        bool playSoft = true;
                        // In physics mode the missile is welded to the block at the contact point,
                        // and it stops reacting to later collisions.
                        if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                        {
                            m.Stuck = true;

                            WeldJoint wd = JointFactory.CreateWeldJoint(_world, m.Physics, b.Physics, contact.Manifold.LocalPoint);
                            wd.CollideConnected = false;

                            m.Physics.OnCollision -= Collision;
                        }
                        else
                        {
                            // In the other modes the missile is recorded as stuck in the block,
                            // once per missile, together with its offset from the block's centre.
                            if (b.StuckMissiles.Contains(m) == false)
                            {
                                b.StuckMissiles.Add(m);

                                m.StuckDirection = m.Physics.Position - b.Physics.Position;
                            }

                            SplitInFlight = false;

                            // Non-bomb missiles stop here: their handler is removed and their body
                            // is disabled.
                            if (m.StarType != "bomb")
                            {
                                m.Physics.OnCollision -= Collision;
                                m.Physics.Enabled = false;
                            }
                            else
                            {
                                if (m.Stuck)
                                    playSoft = true;
                                // A bomb sticks and is frozen as a sensor. If it is already
                                // exploding, the block itself is disabled; otherwise the bomb is
                                // set to blow up.
                                m.Physics.IsSensor = true;
                                m.Stuck = true;
                                m.Physics.LinearVelocity = new Vector2(0, 0);

                                if (m.Exploding)
                                    f2.Body.Enabled = false;
                                else
                                {
                                    m.BlowUp = true;

                                    float sfxVar = (rnd.Next(-2, 5) / 10f);
                                    Globals.g_sounds.PlaySound("sfx/explosion", sfxVar);
                                    BombInFlight = false;
                                }
                            }
                        }

                        if (playSoft)
                        {
                            float sfxVar = (rnd.Next(-2, 5) / 10f);
                            Globals.g_sounds.PlaySound("sfx/thud1", sfxVar);
                        }
                    }
                    else
                    {
                        float sfxVar = (rnd.Next(-2, 5) / 10f);
                        Globals.g_sounds.PlaySound("sfx/tink1", sfxVar);
                    }
                }
                else if (f2.Body.UserData.GetType() == typeof(Weight))
                {
                    // Weights are solid to missiles and have no other effect.
                    result = true;
                }
                else if (f2.Body.UserData.GetType() == typeof(Target))
                {
                    float sfxVar = (rnd.Next(-2, 5) / 10f);
                    Target t = (Target)f2.Body.UserData;
                    result = false;
                    
                    // Targets that are fully transparent, such as a free-play target still fading
                    // in from opacity 0, ignore hits and let the missile through.
                    if (t.Opacity > 0)
                    {
                        // Stone targets are destroyed only by an explosion; a bomb that hits one
                        // detonates, and any other missile bounces off.
                        if (t.TargetType == "STONE")
                        {
                            Globals.g_sounds.PlaySound("sfx/tink1", sfxVar);
                            if (m.Exploding)
                            {
                                int points = 1;
                                int value = 500;

                                // Each kill by the same missile is worth more, 500 times its kill
                                // count: the first kill is 500, the second 1000 and the third
                                // 1500.
                                points = (m.Kills + 1);
                                m.Kills++;

                                t.Text = ((value * points) + "");
                                Score += (value * points);
                                // Blanking UserData marks the target as killed, and Update acts on
                                // that mark.
                                f2.Body.UserData = "";
                            }
                            else if (m.StarType == "bomb")
                            {
                                Globals.g_sounds.PlaySound("sfx/explosion", sfxVar);
                                m.BlowUp = true;
                                BombInFlight = false;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                        else if (t.TargetType == "WOOD")
                        {
                            // Wooden targets lose one hit point per missile, and an explosion
                            // destroys them outright. A bomb that hits one stops dead and is
                            // disabled without exploding, a normal missile is disabled too, and
                            // the missile is then recorded as stuck in the target.
                            Globals.g_sounds.PlaySound("sfx/crack1", sfxVar);
                            bool delete = false;

                            if (m.Exploding)
                            {
                                delete = true;
                            }
                            else
                                if (m.StarType == "bomb")
                                {
                                    t.HitPoints--;
                                    m.Physics.IsSensor = true;
                                    m.Stuck = true;
                                    m.Physics.LinearVelocity = new Vector2(0, 0);
                                    m.Physics.OnCollision -= Collision;
                                    m.Physics.Enabled = false;

                                    if (t.HitPoints == 0)
                                    {
                                        delete = true;
                                    }
                                }
                                else
                                {
                                    SplitInFlight = false;
                                    t.HitPoints--;
                                    m.Physics.OnCollision -= Collision;
                                    m.Physics.Enabled = false;

                                    if (t.HitPoints == 0)
                                    {
                                        delete = true;
                                    }

                                }

                            if (t.StuckMissiles.Contains(m) == false)
                            {
                                t.StuckMissiles.Add(m);

                                m.StuckDirection = m.Physics.Position - t.Physics.Position;
                            }



                            // A destroyed wooden target clears its missile's in-flight flag and
                            // scores like any other kill.
                            if (delete)
                            {
                                if (m.StarType == "bomb")
                                    BombInFlight = false;
                                if (m.StarType == "split")
                                    SplitInFlight = false;


                                int points = 1;
                                int value = 500;
                                points = (m.Kills + 1);
                                m.Kills++;

                                t.Text = ((value * points) + "");
                                Score += (value * points);

                                Globals.g_sounds.PlaySound("sfx/crack2", sfxVar);
                                f2.Body.UserData = "";
                            }
                        }
                        else
                        {
                            // Any other target type dies to a single hit of any kind, scores,
                            // counts toward free-play kills and grants its power-up for
                            // _PowerUpTime seconds, restarting the timer if that power-up is
                            // already active.
                            int points = 1;
                            int value = 500;

                            bool AddSpread = false;
                            bool AddFast = false;

                            points = (m.Kills + 1);
                            m.Kills++;

                            if (t.Type == PowerUp.FAST)
                            {
                                AddFast = true;
                                _Session.PowerUpFast = true;
                                _Session.FastRemaining = TimeSpan.FromSeconds(_PowerUpTime);
                            }
                            else if (t.Type == PowerUp.SPREAD)
                            {
                                AddSpread = true;
                                _Session.PowerUpSpread = true;
                                _Session.SpreadRemaining = TimeSpan.FromSeconds(_PowerUpTime);
                            }

                            t.Text = ((value * points) + "");

                            _Session.FreePlayKills++;

                            Score += (value * points);
                            // The session copy of the score is updated only in free play.
                            if (GameMode == ModeOfGame.FREE)
                                _Session.Score = Score;

                            if (AddSpread)
                            {
                                Globals.g_sounds.PlaySound("sfx/powerup");
                            }
                            else if (AddFast)
                            {
                                Globals.g_sounds.PlaySound("sfx/powerup");
                            }
                            else
                            {
                                Globals.g_sounds.PlaySound("sfx/target", sfxVar);
                            }
                            f2.Body.UserData = "";
                        }                      
                    }


                }
            }

            return result;
        }

        /// <summary>
        /// Draws the frame in one sprite batch scaled for the screen, in this order: background,
        /// level or round number, trajectory, world objects in layers, the ninja and the HUD for
        /// the current mode. Shadows are drawn first and blocks after missiles, so missiles appear
        /// beneath blocks. When enabled, the physics debug view is rendered after the batch ends.
        /// </summary>
        public void Draw( GameTime gameTime, SpriteBatch spriteBatch)
        {

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, FenroNia.Internal.Manager.screenManager.Scale);
            DateTime dt = DateTime.Now;

            //check the current time 
            //if later than 7pm background will have sun set color with dark gray dull overlay
            //   sun will move down the screen a little bit
            if (dt.Hour >= 19)
            {
                // From 19:00 local time the background and sun are tinted blue and the clouds fade
                // to quarter opacity.
                bg_color = Color.CornflowerBlue;
                sun_color = Color.CornflowerBlue;
                cloud_opac = 0.25f;
            }
            else
            {
                bg_color = Color.White;
                sun_color = Color.White;
                cloud_opac = 0.85f;
            }

            // background displays for physics mode
            if (Globals.SelectedMode == VersionOfGame.PHYSICS)
            {
                float drawX = 0;
                float drawY = 0;
                // The backdrop, sun and clouds scroll with the offset but are not zoomed, while
                // the background1 layer and the grass are zoomed.
                spriteBatch.Draw(Resources.Images["images/v2background/backcolor"], new Microsoft.Xna.Framework.Rectangle((int)-DisplayXOffset, (int)0, 1600, 480), bg_color);
                spriteBatch.Draw(Resources.Images["images/v2background/sun"], new Microsoft.Xna.Framework.Rectangle((int)-DisplayXOffset + 300, (int)sun_y, 162, 162), sun_color);
                spriteBatch.Draw(Resources.Images["images/v2background/cloud"], new Microsoft.Xna.Framework.Rectangle((int)-DisplayXOffset + (int)cloud_x, (int)100, 773, 133), new Color(180, 255, 255, cloud_opac));
                drawX = -DisplayXOffset;
                drawY = 0;

                Gameplay.ApplyZoom(ref drawX, ref drawY, Zoom);

                spriteBatch.Draw(Resources.Images["images/v2background/background1"], new Microsoft.Xna.Framework.Rectangle((int)-drawX, (int)drawY, (int)(1600 * Zoom), (int)(480 * Zoom)), bg_color);

                int grassOffset = 0;
                int startX = (int)-DisplayXOffset;
                for (int idx = 0; idx < 8; idx++)
                {
                    // Eight grass tiles 423 pixels wide are placed 420 pixels apart, both scaled
                    // by Zoom, so neighbouring tiles overlap by 3 pixels.
                    drawX = startX * 2 + grassOffset;
                    drawY = 420f;
                    ApplyZoom(ref drawX, ref drawY, Zoom);
                    spriteBatch.Draw(Resources.Images["images/v2background/grass"], new Microsoft.Xna.Framework.Rectangle((int)drawX, (int)drawY, (int)(423 * Zoom), (int)(63 * Zoom)), bg_color);
                    grassOffset += (int)(420f * Zoom);
                }
            }
            else
            {
                // MASTER AND TESTRANGE USE SAME BACKGROUNDS
                if (GameMode == ModeOfGame.FREE)
                {
                    spriteBatch.Draw(Resources.Images["images/challenge_back"], new Microsoft.Xna.Framework.Rectangle(0, 0, 800, 480), Color.White);
                }
                else
                {
                    spriteBatch.Draw(Resources.Images["images/game_wood"], new Microsoft.Xna.Framework.Rectangle(0, 0, 800, 480), Color.White);
                }
            }

            if (GameMode == ModeOfGame.LEVEL)//if campaign
            {
                if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                {
                    // Physics levels show a small "Level n" label in the lower right, drawn twice
                    // 2 pixels apart to form a shadow; the other level modes show a large, faint
                    // number in the middle.
                    string str = "Level " + (LevelIDX + 1);
                    Vector2 size = Resources.Fonts["fonts/JingJing30"].MeasureString(str);
                    Color ShadowColor = new Color(Color.Black.R, Color.Black.G, Color.Black.B, .6f);
                    Color OutlineColor = new Color(Color.Gold.R, Color.Gold.G, Color.Gold.B, .6f);

                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], str, new Vector2(800 - 88 - size.X, 492 - size.Y), ShadowColor);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing30"], str, new Vector2(800 - 90 - size.X, 490 - size.Y), OutlineColor);
                }
                else
                {
                    string str = "" + (LevelIDX + 1);
                    Color color = new Color(Color.Black.R, Color.Black.G, Color.Black.B, 0.3f);
                    Vector2 dim = Resources.Fonts["fonts/JingJing100"].MeasureString(str);
                    spriteBatch.DrawString(Resources.Fonts["fonts/JingJing100"], str, new Vector2(400 - (dim.X / 2), 200 - (dim.Y / 2) + 80), color);
                }

            }
            else if (GameMode == ModeOfGame.FREE)
            {


                // Free play shows the round number the same way, 30 pixels higher.
                string str = _Session.FreePlayRound + "";
                Color color = new Color(Color.Black.R, Color.Black.G, Color.Black.B, 0.3f);
                Vector2 dim = Resources.Fonts["fonts/JingJing100"].MeasureString(str);
                spriteBatch.DrawString(Resources.Fonts["fonts/JingJing100"], str, new Vector2(400 - (dim.X / 2), 200 - (dim.Y / 2) + 50), color);


            }


            // The trajectory trace is hidden in free play.
            if (GameMode != ModeOfGame.FREE)
            {
                Tracker.Draw(spriteBatch, -DisplayXOffset * Zoom, Zoom);
            }

            {
                // The weapon hint appears only on the first master level, until a weapon is
                // picked.
                if (LevelIDX == 0 && Globals.SelectedMode == VersionOfGame.MASTER && SelectedWeapon == false)
                {
                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja10"], "Tap above to change weapons", new Vector2(6, MasterControlTop + 81), Color.Black);

                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja10"], "Tap above to change weapons", new Vector2(5, MasterControlTop + 80), Color.Silver);
                }


                Vector2 se = new Vector2(400, 25);
                Vector2 so = Resources.Fonts["fonts/Message"].MeasureString(load_message);
                se.X = se.X - (so.X / 2);


                foreach (Rope r in Ropes)
                {
                    r.Draw(spriteBatch);
                }

                foreach (Magnet m in Magnets)
                {
                    m.Draw(spriteBatch);
                }

                foreach (Block b in Blocks)
                {
                    b.DrawShadow(spriteBatch);
                }
                foreach (Weight w in Weights)
                {
                    w.DrawShadow(spriteBatch);
                }
                for (int i = 0; i < Targets.Count; i++)
                {
                    Targets[i].Draw(spriteBatch);
                }



                for (int i = 0; i < Missiles.Count; i++)
                {
                    Missiles[i].Draw(spriteBatch);
                }

                foreach (Block b in Blocks)
                {
                    b.Draw(spriteBatch);
                }

                foreach (Weight w in Weights)
                {
                    w.Draw(spriteBatch);
                }


                for (int i = 0; i < Targets.Count; i++)
                {
                    Targets[i].DrawText(spriteBatch);
                }


                Ninja.Draw(spriteBatch);

                if (GameMode == ModeOfGame.LEVEL)
                {
                    {
                        // KUR and KDR place the star column 10 pixels from the left, with the
                        // first star 50 pixels above the bottom and each further star 40 pixels
                        // higher.
                        float KUR = 10;
                        float KDR = 50;

                        // the necessary throws change depending on the game mode
                        int nt = Globals.scrGame.LevelIDX;
                        int difficulty = 0;

                        if (IsCustomLevel == false)
                        {
                            if (Globals.SelectedMode == VersionOfGame.CLASSIC)
                                difficulty = GameLevels.Collection[nt].Difficulty;
                            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                                difficulty = GameLevels.Physics[nt].Difficulty;
                        }
                        else
                        {
                            difficulty = _SelectedLevels.Collection[nt].Difficulty;
                        }

                        int throwsleft = difficulty;

                        Level l;

                        if (IsCustomLevel == true)
                            l = _SelectedLevels.Collection[nt];
                        else
                            if (Globals.SelectedMode == VersionOfGame.CLASSIC)
                            l = GameLevels.Collection[nt];
                        else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                            l = GameLevels.Physics[nt];
                        else
                            l = GameLevels.Master[nt];

                        // The master HUD draws the three weapon slots over the same 80 pixel zones
                        // that Update reads taps from. The selected kind is fully opaque with a
                        // gold count, the others are dimmed, and a frame marks each kind that has
                        // throws left.
                        if (Globals.SelectedMode == VersionOfGame.MASTER)
                        {
                            Color white = Color.White;
                            Color boxColor = new Color(150, 150, 105, 85);

                            if (current_throw_type == "normal")
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)255);
                            else
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)150);

                            spriteBatch.Draw(Resources.Images["images/staricon"], new Rectangle(0, MasterControlTop + 0, 80, 80), white);

                            if (current_throw_type == "normal")
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], NormalThrowsRemaining + "", new Vector2(32, MasterControlTop + 57), Color.Gold);
                            else
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], NormalThrowsRemaining + "", new Vector2(32, MasterControlTop + 57), Color.Gray);

                            if (NormalThrowsRemaining > 0)
                                DrawRectangle(spriteBatch, boxColor, new Rectangle(0 + 5, MasterControlTop + 5, 70, 70), 5);


                            if (current_throw_type == "bomb")
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)255);
                            else
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)150);

                            spriteBatch.Draw(Resources.Images["images/bombicon"], new Rectangle(80, MasterControlTop + 0, 80, 80), white);  // 80 added with normal

                            if (current_throw_type == "bomb")
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], BombThrowsRemaining + "", new Vector2(115, MasterControlTop + 57), Color.Gold);
                            else
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], BombThrowsRemaining + "", new Vector2(115, MasterControlTop + 57), Color.Gray);

                            if (BombThrowsRemaining > 0)
                                DrawRectangle(spriteBatch, boxColor, new Rectangle(0 + 5 + 80, MasterControlTop + 5, 70, 70), 5);


                            if (current_throw_type == "split")
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)255);
                            else
                                white = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)150);

                            spriteBatch.Draw(Resources.Images["images/spliticon"], new Rectangle(160, MasterControlTop + 0, 80, 80), white);  // 160 added with normal

                            if (current_throw_type == "split")
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], SplitThrowsRemaining + "", new Vector2(194, MasterControlTop + 57), Color.Gold);
                            else
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], SplitThrowsRemaining + "", new Vector2(194, MasterControlTop + 57), Color.Gray);

                            if (SplitThrowsRemaining > 0)
                                DrawRectangle(spriteBatch, boxColor, new Rectangle(0 + 5 + 160, MasterControlTop + 5, 70, 70), 5);

                            // A star at the bottom shows how many gold throws remain. After those
                            // are used, it shows a gray 1 when exactly zero are left and a sandy
                            // brown 1 one throw past that, and after that nothing is shown.
                            if (l.Difficulty - TotalThrows > 0)
                            {
                                spriteBatch.Draw(Resources.Images["images/star"], new Rectangle(0 + 5, 435, 40, 40), Color.Gold);
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "" + (l.Difficulty - TotalThrows), new Vector2(50, 450), Color.Gold);
                            }
                            else
                                if (l.Difficulty - TotalThrows == 0)
                            {
                                spriteBatch.Draw(Resources.Images["images/star"], new Rectangle(0 + 5, 435, 40, 40), Color.LightSlateGray);
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "1", new Vector2(50, 450), Color.LightSlateGray);
                            }
                            else
                                    if (l.Difficulty - TotalThrows == -1)
                            {
                                spriteBatch.Draw(Resources.Images["images/star"], new Rectangle(0 + 5, 435, 40, 40), Color.SandyBrown);
                                spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "1", new Vector2(50, 450), Color.SandyBrown);
                            }
                        }
                        else
                        {
                            // The other level modes draw one star per remaining normal throw,
                            // stacked upward. With 6 stars and difficulty 3, beginDraw is 3 and
                            // stars 0 to 5 are gray, sandy brown, silver, gold, gold and gold, so
                            // each throw removes the top star and the star on top shows the medal
                            // of the next throw.
                            int beginDraw = l.Stars.Count - difficulty;
                            for (int i = 0; i < NormalThrowsRemaining; i++)
                            {
                                if (i >= beginDraw)
                                {
                                    spriteBatch.Draw(Resources.Images["images/star"], new Rectangle((int)KUR, 480 - (int)KDR, 32, 32), null, Color.Gold);
                                }
                                else
                                {
                                    if (i == beginDraw - 1)
                                    {
                                        spriteBatch.Draw(Resources.Images["images/star"], new Rectangle((int)KUR, 480 - (int)KDR, 32, 32), null, Color.Silver);
                                    }
                                    else if (i == beginDraw - 2)
                                    {
                                        spriteBatch.Draw(Resources.Images["images/star"], new Rectangle((int)KUR, 480 - (int)KDR, 32, 32), null, Color.SandyBrown);
                                    }
                                    else
                                    {
                                        spriteBatch.Draw(Resources.Images["images/star"], new Rectangle((int)KUR, 480 - (int)KDR, 32, 32), null, Color.LightSlateGray);
                                    }
                                }

                                KDR += 40;
                            }
                        }
                    }
                }
                else if (GameMode == ModeOfGame.FREE)
                {
                    // Free play draws a black bar along the bottom showing the time left (red
                    // under 10 seconds), the kills still needed or BONUS once they are reached,
                    // the score, and icons for active power-ups.
                    spriteBatch.Draw(Manager.Resources.pixel, new Microsoft.Xna.Framework.Rectangle(0, 450, 800, 40), Color.Black);
                    Color cuh = Color.White;



                    if (_Session.time_remaining.TotalSeconds > 0)
                    {

                        if (_Session.time_remaining.TotalSeconds < 10)
                            cuh = Color.Red;

                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], (int)(_Session.time_remaining.TotalSeconds) + " SECONDS",
                            new Vector2(10, 455), cuh);
                    }
                    else
                    {
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "TIME'S UP!",
                            new Vector2(10, 455), cuh);
                    }

                    cuh = Color.White;
                    int cra = _RequiredKills - _Session.FreePlayKills;

                    if (cra > 0)
                    {

                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "REMAINING: " + cra,
                            new Vector2(240, 455), cuh);
                    }
                    else
                    {
                        spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "BONUS!",
                            new Vector2(240 + 60, 455), cuh);

                    }


                    spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "SCORE: " + Score, new Vector2(530, 455), Color.White);

                    if (_Session.PowerUpFast)
                        spriteBatch.Draw(Resources.Images["images/speedpower"], new Microsoft.Xna.Framework.Rectangle(450, 450, 30, 30), Color.White);

                    if (_Session.PowerUpSpread)
                        spriteBatch.Draw(Resources.Images["images/spreadpower"], new Microsoft.Xna.Framework.Rectangle(450 + 40, 450, 30, 30), Color.White);
                }

                {
                    Color butColor ;

                    if (!Globals.frmGameMenu.Visible)
                        butColor = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)150);
                    else
                        butColor = new Color(Color.White.R, Color.White.G, Color.White.B, (byte)0);

                    if (showLevelWarning)
                    {
                        // The warning fades as its time runs out: transparency is the remaining
                        // milliseconds divided by 6000 and capped at 1, so it stays opaque for 2
                        // seconds and is at 0.5 with 3000 ms left. When the time is up, the flag
                        // is cleared.
                        long totalDisplayMilliseconds = (long)(displayLevelWarningUntil - System.DateTime.Now).TotalMilliseconds;
                        if (totalDisplayMilliseconds > 0)
                        {

                            float transparency = (float)totalDisplayMilliseconds / ((float)displayWarningTime * .75f);
                            if (transparency > 1)
                                transparency = 1f;

                            Color Blackout = new Color(0f, 0f, 0f, transparency);
                            spriteBatch.Draw(Manager.Resources.pixel, new Microsoft.Xna.Framework.Rectangle(0, 140 + 200, 800, 140), Blackout);

                            Color yellow = new Color(Color.Gold.R, Color.Gold.G, Color.Gold.B, transparency);
                            spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "This level was created with a newer version,", new Vector2(10, 140 + 210), yellow);
                            spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "so some aspects may not work perfectly.", new Vector2(10, 140 + 240), yellow);
                            spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "Please update your game when the newest.", new Vector2(10, 140 + 270), yellow);
                            spriteBatch.DrawString(Resources.Fonts["fonts/LastNinja14"], "version is available.", new Vector2(10, 140 + 300), yellow);
                        }
                        else
                        {
                            showLevelWarning = false;
                        }
                    }
                }
                // The batch ends before the debug view draws, because the debug view renders on
                // its own.
                spriteBatch.End();

                if (renderDebugging)
                {
                    float height = 48.0f;
                    // The debug view shows a world window 48 units tall centred on the origin,
                    // which is 80 units wide on an 800 by 480 viewport.
                    float width = height * graphics.GraphicsDevice.Viewport.AspectRatio;
                    Matrix projection = Matrix.CreateOrthographic(width, height, 0f, 1f);

                    Matrix view = Matrix.Identity;

                    _debugView.RenderDebugData(ref projection, ref view);
                }
            }
        }

        /// <summary>
        /// Outlines Bounds with four filled strips of the given thickness, drawn from a one-pixel
        /// texture just inside the bounds; each corner is covered twice.
        /// </summary>
        public void DrawRectangle(SpriteBatch spriteBatch, Color color, Rectangle Bounds, int Thickness)
        {
            spriteBatch.Draw(Manager.Resources.pixel, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Thickness), color);
            spriteBatch.Draw(Manager.Resources.pixel, new Rectangle(Bounds.X, (Bounds.Y + Bounds.Height - Thickness), Bounds.Width, Thickness), color);
            spriteBatch.Draw(Manager.Resources.pixel, new Rectangle(Bounds.X, Bounds.Y, Thickness, Bounds.Height), color);
            spriteBatch.Draw(Manager.Resources.pixel, new Rectangle((Bounds.X + Bounds.Width - Thickness), Bounds.Y, Thickness, Bounds.Height), color);
        }




        /// <summary>
        /// Scales a screen point by zoom around the bottom-left corner (0, 480), which keeps the
        /// bottom edge in place: at zoom 0.5, (400, 280) becomes (200, 380). InvertZoom reverses
        /// it.
        /// </summary>
        public static void ApplyZoom( ref float _x, ref float _y, float zoom)
        {
            float x = _x;
            float y = _y;

            x = x * zoom;

            float fy = 480 - y;
            fy = fy * zoom;
            y = 480 - fy;
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Reverses ApplyZoom for taps: at zoom 0.5, (200, 380) maps back to (400, 280). Zoom must
        /// be non-zero, since both coordinates are divided by it.
        /// </summary>
        public static void InvertZoom(ref float _x, ref float _y, float zoom)
        {
            float x = _x;
            float y = _y;

            x = x / zoom;

            float fy = 480 - y;
            fy = fy / zoom;
            y = 480 - fy;
            _x = x;
            _y = y;
        }
    }

}
