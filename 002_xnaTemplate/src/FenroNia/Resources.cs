/*
 * Loads game content into static dictionaries keyed by asset name, a little on each call. The
 * first call, made while the file list is empty, builds that list and the extension lists. Each
 * call then loads files from loadIdx onward until about 50 milliseconds of loading time are used,
 * and returns. Each file goes into the Images, Sounds, Songs, Fonts or Models dictionary according
 * to its extension. Load returns true only once loadIdx has passed the last file; GameMain resets
 * loadIdx to 0 before loading starts.
 */
namespace FenroNia
{
    public class Resources
    {
        #region Fields
        /// <summary>
        /// Load never sets this flag; GameMain sets it to false before loading begins.
        /// </summary>
        public static bool Loaded = false;
        /// <summary>
        /// Each dictionary is keyed by the path without its extension, e.g. "images/splash", which
        /// is also the name passed to ContentManager.Load.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.SpriteFont> Fonts = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.SpriteFont>();
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.Texture2D> Images = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.Texture2D>();
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Audio.SoundEffect> Sounds = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Audio.SoundEffect>();
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Media.Song> Songs = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Media.Song>();
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.Model> Models = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Graphics.Model>();
        /// <summary>
        /// Full list of content paths, filled once by Load; loadIdx indexes the next file to load.
        /// </summary>
        public static System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
        public static string FileLists = "files.txt";
        /// <summary>
        /// Copies of the *Types arrays, filled when the list is built. Extensions are compared in
        /// upper case, so entries must be upper case with a leading dot.
        /// </summary>
        public static System.Collections.Generic.List<string> FontCheck = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<string> ImageCheck = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<string> EffectCheck = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<string> SongCheck = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<string> ModelCheck = new System.Collections.Generic.List<string>();
        public static string[] FontTypes = new string[] { ".SPRITEFONT" };
        public static string[] ImageTypes = new string[] { ".PNG", ".BMP", ".JPG" };
        public static string[] EffectTypes = new string[] { ".WAV" };
        public static string[] SongTypes = new string[] { ".MP3", ".WMA" };
        public static string[] ModelTypes = new string[] { ".FBX", ".X" };
        /// <summary>
        /// Index into files of the next file to load. It persists between calls and must be reset
        /// to 0 to load again.
        /// </summary>
        public static int loadIdx = 0;
        #endregion

        #region Constructor
        public Resources()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the next batch of content files; returns true once every file has been processed.
        /// </summary>
        public static bool Load(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            // Stays false on every call that loads files, including the call that loads the last
            // file, so true comes one call later, when nothing is left.
            bool finished = false;
            // The list is built only while it is empty, which is on the first call. After that
            // files keeps its entries, so the check lists are not appended again.
            if (files.Count == 0)
            {
                ImageCheck.AddRange(ImageTypes);
                EffectCheck.AddRange(EffectTypes);
                SongCheck.AddRange(SongTypes);
                FontCheck.AddRange(FontTypes);
                ModelCheck.AddRange(ModelTypes);

                // Content-relative paths with extensions. The extension picks the dictionary and
                // is dropped from the asset name.
                string[] contentFiles = new string[]
                {
                    "images/splash.jpg",
                    "images/splash2.jpg",
                    "fonts/default.spritefont",
                    "fonts/Default2.spritefont",
                    "fonts/LastNinja10.spritefont",
                    "fonts/LastNinja14.spritefont",
                    "fonts/LastNinja18.spritefont",
                    "fonts/LastNinja20.spritefont",
                    "fonts/LastNinja30.spritefont",
                    "fonts/LastNinja50.spritefont",
                    "fonts/JingJing14.spritefont",
                    "fonts/JingJing20.spritefont",
                    "fonts/JingJing30.spritefont",
                    "fonts/JingJing50.spritefont",
                    "fonts/JingJing100.spritefont",
                    "fonts/TimesNewRomanBold18.spritefont",
                    "fonts/Message.spritefont",
                    "images/belts/advbelt.jpg",
                    "images/belts/advblue.png",
                    "images/belts/advbrown.png",
                    "images/belts/advred.png",
                    "images/belts/basicbelt.png",
                    "images/belts/basicblue.png",
                    "images/belts/basicbrown.png",
                    "images/belts/basicgold.png",
                    "images/belts/basicgreen.png",
                    "images/belts/basicorange.png",
                    "images/belts/basicpurple.png",
                    "images/belts/basicred.png",
                    "images/belts/black1.png",
                    "images/belts/ingame_adv.png",
                    "images/belts/ingame_advblue.png",
                    "images/belts/ingame_advbrown.png",
                    "images/belts/ingame_advred.png",
                    "images/belts/ingame_basic.png",
                    "images/belts/ingame_black1.png",
                    "images/belts/ingame_blue.png",
                    "images/belts/ingame_brown.png",
                    "images/belts/ingame_gold.png",
                    "images/belts/ingame_green.png",
                    "images/belts/ingame_orange.png",
                    "images/belts/ingame_purple.png",
                    "images/belts/ingame_red.png",
                    "images/vninja.png",
                    "images/staricon.png",
                    "images/bombicon.png",
                    "images/spliticon.png",
                    "images/magnet.png",
                    "images/rankbutton.png",
                    "music/menu1.mp3",
                    "music/GamePlay1.mp3",
                    "music/GamePlay2.mp3",
                    "music/GamePlay3.mp3",
                    "sfx/crack1.wav",
                    "sfx/crack2.wav",
                    "sfx/explosion.wav",
                    "sfx/gong.wav",
                    "sfx/powerup.wav",
                    "sfx/powerupfast.wav",
                    "sfx/s1.wav",
                    "sfx/s2.wav",
                    "sfx/s3.wav",
                    "sfx/s4.wav",
                    "sfx/target.wav",
                    "sfx/thud1.wav",
                    "sfx/tink1.wav",
                    "sfx/warning.wav",
                    "sfx/whip1.wav",
                    "sfx/whipfast.wav",
                    "images/circle.png",
                    "images/rope.png",
                    "images/shadow.jpg",
                    "images/metalfronttile.jpg",
                    "images/metaltop.jpg",
                    "images/blockfronttile.jpg",
                    "images/blocktop.jpg",
                    "images/unlockblock.jpg",
                    "images/unlockblocktop.jpg",
                    "images/unlockmetal.jpg",
                    "images/unlockmetaltop.jpg",
                    "images/weight.jpg",
                    "images/glass.png",
                    "images/locked.png",
                    "images/unlocked.png",
                    "images/tut1.jpg",
                    "images/tut2.jpg",
                    "images/tut3.jpg",
                    "images/tut4.jpg",
                    "images/btnclassicdown.png",
                    "images/btnclassicup.png",
                    "images/btntargetdown.png",
                    "images/btntargetup.png",
                    "images/btntargetresume.png",
                    "images/btncreatordown.png",
                    "images/btncreatorup.png",
                    "images/btnmasterdown.png",
                    "images/btnmasterup.png",
                    "images/btnshintodown.png",
                    "images/btnshintoup.png",
                    "images/btnuserdown.png",
                    "images/btnuserup.png",
                    "images/buttonup.png",
                    "images/buttondown.png",
                    "images/filled.png",
                    "images/filleddown.png",
                    "images/help.png",
                    "images/helpdown.png",
                    "images/musicoff.png",
                    "images/musicon.png",
                    "images/parchment.png",
                    "images/rate.png",
                    "images/ratedown.png",
                    "images/soundoff.png",
                    "images/soundon.png",
                    "images/star.png",
                    "images/title.png",
                    "images/spreadpower.png",
                    "images/speedpower.png",
                    "images/v2background/backcolor.jpg",
                    "images/v2background/background1.png",
                    "images/v2background/cloud.png",
                    "images/v2background/grass.png",
                    "images/v2background/gridbackground.jpg",
                    "images/v2background/sun.png",
                    "images/download/0star.png",
                    "images/download/1star.png",
                    "images/download/2star.png",
                    "images/download/3star.png",
                    "images/download/4star.png",
                    "images/download/5star.png",
                    "images/download/ios.png",
                    "images/download/pc.png",
                    "images/download/phone.png",
                    "images/download/droid.png",
                    "images/design/button_design_chain.png",
                    "images/design/button_design_star.png",
                    "images/design/button_design_target.png",
                    "images/design/button_design_wall.png",
                    "images/design/button_design_weight.png",
                    "images/design/down.png",
                    "images/design/up.png",
                    "images/design/target.png",
                    "images/design/stonetarget.png",
                    "images/design/woodtarget.png",
                    "images/design/lock.png",
                    "images/design/locked.png",
                    "images/design/bolt.png",
                    "images/button_close_down.png",
                    "images/button_close_up.png",
                    "images/button_config_down.png",
                    "images/button_config_up.png",
                    "images/button_continue_up.png",
                    "images/button_continue_green.png",
                    "images/button_continue_down.png",
                    "images/button_continue_green_down.png",
                    "images/challenge_back.jpg",
                    "images/design_grid.png",
                    "images/game_wood.jpg",
                    "images/menu_grass.jpg",
                    "images/design_grid.jpg",
                    "sprites/bomb/explosion.png",
                    "sprites/bomb/smoke.png",
                    "sprites/target/0.png",
                    "sprites/target/shard.png",
                    "sprites/target/speed0.png",
                    "sprites/target/split0.png",
                    "sprites/target/stone0.png",
                    "sprites/target/wood0.png",
                    "sprites/target/wood1.png"
                };

                string[] throwFiles = new string[]
                {
                    "sprites/throw/bomb.png",
                    "sprites/throw/ninja.png",
                    "sprites/throw/split.png",
                    "images/kunai.png",
                    "images/kunaibomb.png",
                    "images/splitstar.png"
                };

                // The order of files is the load order: the main list first, then the eight throw
                // frames "sprites/throw/0.png" to "sprites/throw/7.png", then the remaining throw
                // sprites.
                files.Clear();
                files.AddRange(contentFiles);
                for (int frame = 0; frame < 8; frame++)
                    files.Add("sprites/throw/" + frame.ToString() + ".png");
                files.AddRange(throwFiles);
            }

            // When loadIdx has already reached the end, no file is loaded and true is returned.
            if (loadIdx < files.Count)
            {
                // load files until the time budget of one batch is used up
                float batchBudget = 50f;
                // Time is summed per file using the wall clock in milliseconds. A batch therefore
                // always loads at least one file and stops after the file that brings the total to
                // 50 or more. For example, files taking 20, 20 and 15 ms are all loaded in one
                // batch, which ends at 55 ms.
                float batchElapsed = 0f;
                while (batchElapsed < batchBudget && loadIdx < files.Count)
                {
                    System.DateTime started = System.DateTime.Now;
                    string file = files[loadIdx].Replace("\\", "/");
                    string extension = System.IO.Path.GetExtension(file).ToUpper();
                    // GetDirectoryName can return the platform's separator, so the directory is
                    // normalised again. For example, "images/belts/advred.png" gives directory
                    // "images/belts", name "advred", asset "images/belts/advred" and extension
                    // ".PNG".
                    string directory = System.IO.Path.GetDirectoryName(file).Replace("\\", "/");
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(file);
                    string assetName = directory + "/" + fileName;
                    try
                    {
                        // Files under any directory whose name contains MATERIALS, in any letter
                        // case, are passed over without loading but still counted.
                        if (!directory.ToUpper().Contains("MATERIALS"))
                        {
                            // A file at the root has an empty directory, so the asset name becomes
                            // the bare file name instead of one starting with a slash.
                            if (string.IsNullOrEmpty(directory.Trim()))
                                assetName = fileName;

                            // The first list containing the extension wins, and an extension found
                            // in none of them loads nothing. Assigning by key replaces an existing
                            // entry, so two files that differ only in extension end up under one
                            // key holding the later file.
                            if (ImageCheck.Contains(extension))
                                Images[assetName] = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(assetName);
                            else if (EffectCheck.Contains(extension))
                                Sounds[assetName] = Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>(assetName);
                            else if (SongCheck.Contains(extension))
                                Songs[assetName] = Content.Load<Microsoft.Xna.Framework.Media.Song>(assetName);
                            else if (FontCheck.Contains(extension))
                                Fonts[assetName] = Content.Load<Microsoft.Xna.Framework.Graphics.SpriteFont>(assetName);
                            else if (ModelCheck.Contains(extension))
                                Models[assetName] = Content.Load<Microsoft.Xna.Framework.Graphics.Model>(assetName);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    // Advanced outside the try, so a file whose load throws is skipped and is not
                    // retried on the next call.
                    loadIdx++;
                    // Measured after the increment, so the time spent on a failed load also counts
                    // toward the batch.
                    batchElapsed += (float)System.DateTime.Now.Subtract(started).TotalMilliseconds;
                }
            }
            else
            {
                finished = true;
            }
            return finished;
        }
        #endregion
    }
}
