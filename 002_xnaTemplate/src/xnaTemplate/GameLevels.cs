/*
 * Turns level XML files into lists of Level objects and converts or stores them for the game. Load
 * and LoadFree read levels/level.xml and levels/freeplay.xml element by element, building one
 * Level per level element. LoadMaster and LoadPhysics deserialize whole CustomLevels documents
 * into Master and Physics. LoadPhysics then hands its list to ConvertSet, which maps each Level
 * into a LevelDesign and passes the resulting LevelSet to Serializers.SaveConverted. LoadCustom
 * and SaveCustom read and write Globals._CustomLevels in isolated storage, under a file name
 * chosen from Globals.SelectedMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml;
using System.Globalization;
using System.IO;

namespace xnaTemplate
{
    /// <summary>
    /// The four level lists are static, so every GameLevels instance fills and reads the same
    /// lists, while the loaded flags belong to each instance.
    /// </summary>
    public class GameLevels
    {
        /// <summary>
        /// Filled by Load and emptied at the start of each Load call.
        /// </summary>
        public static List<Level> Collection = new List<Level>();
        public static List<Level> Master = new List<Level>();
        public static List<Level> Physics = new List<Level>();
        public static List<Level> FreePlay = new List<Level>();

        /// <summary>
        /// Set to true once LoadFree has finished reading freeplay.xml.
        /// </summary>
        public bool FreeLoaded;
        /// <summary>
        /// Set to true once Load has finished reading level.xml.
        /// </summary>
        public bool Loaded;
        public bool MasterLoaded;

        /// <summary>
        /// Walks level.xml with a forward-only XmlReader. A level start element creates a new
        /// Level, the ninja, star, target and block elements after it fill that Level, and the
        /// level end element appends it to Collection.
        /// </summary>
        public void Load()
        {
            XmlReader reader = XmlReader.Create(Microsoft.Xna.Framework.TitleContainer.OpenStream("levels/level.xml"));
            // Collection is cleared before parsing, so calling Load again replaces the levels
            // instead of appending duplicates.
            Collection.Clear();

            Level newLevel = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Child elements write into newLevel, so each one must appear inside a level
                    // element. Before the first level it is still null.
                    if (reader.Name == "level")
                    {
                        newLevel = new Level();
                        // Convert.ToInt32 returns 0 when the attribute is missing, so a level
                        // without a difficulty gets 0.
                        newLevel.Difficulty = Convert.ToInt32(reader.GetAttribute("difficulty"));
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "ninja")
                    {
                        newLevel.NinjaX = Convert.ToSingle(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        newLevel.NinjaY = Convert.ToSingle(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        // A missing flip attribute converts to false.
                        newLevel.NinjaFlip = Convert.ToBoolean(reader.GetAttribute("flip"));
                    }
                    else if (reader.Name == "star")
                    {
                        string starType = reader.GetAttribute("type");
                        // Star types are stored as raw strings. ConvertSet later counts "bomb" and
                        // "split" and treats every other value as a normal star.
                        newLevel.Stars.Add(starType);
                    }
                    else if (reader.Name == "target")
                    {
                        // Coordinates are parsed as doubles and then truncated toward zero, so
                        // "12.7" becomes 12.
                        int x = (int)Convert.ToDouble(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        int y = (int)Convert.ToDouble(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        int r = (int)Convert.ToDouble(reader.GetAttribute("radius"), CultureInfo.InvariantCulture);
                        float a = (float)Convert.ToDouble(reader.GetAttribute("angle"), CultureInfo.InvariantCulture);
                        float rg = (float)Convert.ToDouble(reader.GetAttribute("range"), CultureInfo.InvariantCulture);
                        float v = (float)Convert.ToDouble(reader.GetAttribute("speed"), CultureInfo.InvariantCulture);
                        // Radius, angle, range and speed go into four parallel lists whose index i
                        // matches Targets[i]. ConvertSet reads them back by that shared index.
                        newLevel.TargetRadius.Add(r);
                        newLevel.TargetAngles.Add(a);
                        newLevel.TargetRanges.Add(rg);
                        newLevel.TargetSpeeds.Add(v);

                        Point target = new Point(x, y);
                        newLevel.Targets.Add(target);
                    }
                    else if (reader.Name == "block")
                    {
                        int x = (int)Convert.ToDouble(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        int y = (int)Convert.ToDouble(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        // The length attribute becomes the rectangle height and width becomes its
                        // width. Block angles are truncated to whole numbers.
                        int l = (int)Convert.ToDouble(reader.GetAttribute("length"), CultureInfo.InvariantCulture);
                        int w = (int)Convert.ToDouble(reader.GetAttribute("width"), CultureInfo.InvariantCulture);
                        int a = (int)Convert.ToDouble(reader.GetAttribute("angle"), CultureInfo.InvariantCulture);
                        string type = reader.GetAttribute("type");
                        
                        // A block with no type, or an empty one, is stored as METAL.
                        if (String.IsNullOrEmpty(type))
                            type = "METAL";

                        // Blocks, BlockAngles and BlockTypes grow together, one entry per block,
                        // so their indexes stay aligned.
                        Rectangle rect = new Rectangle(x, y, w, l);
                        newLevel.Blocks.Add(rect);
                        newLevel.BlockAngles.Add(a);
                        newLevel.BlockTypes.Add(type);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // A self-closing level element produces no EndElement, so such a level is
                    // never added to Collection.
                    if (reader.Name == "level")
                    {
                        Collection.Add(newLevel);
                    }
                }
            }

            reader.Close();

            // Loaded is only set after the whole file has been read.
            Loaded = true;
        }

        /// <summary>
        /// Reads master.xml as text and deserializes it into CustomLevels. It then copies that
        /// object's Collection into the static Master list.
        /// </summary>
        public void LoadMaster()
        {
            GameLevels.Master.Clear();

            using StreamReader reader = new System.IO.StreamReader(TitleContainer.OpenStream("levels/master.xml"));
            string text = reader.ReadToEnd();
            // The text is encoded back to UTF-16 bytes so the XmlSerializer can read it from a
            // stream.
            MemoryStream byteArray = new MemoryStream(Encoding.Unicode.GetBytes(text));
            CustomLevels customLevels = new CustomLevels();
            System.Xml.Serialization.XmlSerializer reader2 = new System.Xml.Serialization.XmlSerializer(customLevels.GetType());
            customLevels = (CustomLevels)reader2.Deserialize(byteArray);

            GameLevels.Master.Clear();

            // Levels are added in file order, after Master has been cleared.
            foreach (Level level in customLevels.Collection)
            {
                GameLevels.Master.Add(level);
            }
        }

        /// <summary>
        /// Deserializes shinto.xml the same way LoadMaster does, fills the Physics list, and then
        /// converts it with ConvertSet.
        /// </summary>
        public void LoadPhysics()
        {
            GameLevels.Physics.Clear();

            using StreamReader reader = new System.IO.StreamReader(TitleContainer.OpenStream("levels/shinto.xml"));
            string text = reader.ReadToEnd();
            MemoryStream byteArray = new MemoryStream(Encoding.Unicode.GetBytes(text));
            CustomLevels customLevels = new CustomLevels();
            System.Xml.Serialization.XmlSerializer reader2 = new System.Xml.Serialization.XmlSerializer(customLevels.GetType());
            customLevels = (CustomLevels)reader2.Deserialize(byteArray);


            float averageWalls = 0; float averageTargets = 0;
            float averageWeights = 0; float averageRopes = 0;

            // General Statistics
            int totalWalls = 0; int totalTargets = 0;
            int totalWeights = 0; int totalRopes = 0;
            int greatestWalls = 0; int greatestTargets = 0;
            int greatestWeights = 0; int greatestRopes = 0;


            GameLevels.Physics.Clear();

            // Each level is added to Physics and its block, target, weight and rope counts are
            // folded into totals and maxima.
            foreach (Level level in customLevels.Collection)
            {
                GameLevels.Physics.Add(level);
                totalWalls += level.Blocks.Count;
                totalTargets += level.Targets.Count;
                totalWeights += level.Weights.Count;
                totalRopes += level.Ropes.Count;

                greatestWalls = (int)MathHelper.Max(greatestWalls, level.Blocks.Count);
                greatestTargets = (int)MathHelper.Max(greatestTargets, level.Targets.Count);
                greatestWeights = (int)MathHelper.Max(greatestWeights, level.Weights.Count);
                greatestRopes = (int)MathHelper.Max(greatestRopes, level.Ropes.Count);
            }

            averageWalls = (float)totalWalls / GameLevels.Physics.Count;
            averageTargets = (float)totalTargets / GameLevels.Physics.Count;
            averageWeights = (float)totalWeights / GameLevels.Physics.Count;
            averageRopes = (float)totalRopes / GameLevels.Physics.Count;

            // Runs after Physics has been filled, so the converted set holds exactly the levels
            // just loaded.
            ConvertSet(Physics);
        }

        /// <summary>
        /// Same element-by-element parse as Load, but for freeplay.xml. Finished levels go into
        /// FreePlay, which is cleared first.
        /// </summary>
        public void LoadFree()
        {
            GameLevels.FreePlay.Clear();

            XmlReader reader = XmlReader.Create(Microsoft.Xna.Framework.TitleContainer.OpenStream("levels/freeplay.xml"));

            Level newLevel = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "level")
                    {
                        newLevel = new Level();
                        newLevel.Difficulty = Convert.ToInt32(reader.GetAttribute("difficulty"));
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.Name == "ninja")
                    {
                        newLevel.NinjaX = Convert.ToSingle(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        newLevel.NinjaY = Convert.ToSingle(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        newLevel.NinjaFlip = Convert.ToBoolean(reader.GetAttribute("flip"));
                    }
                    else if (reader.Name == "star")
                    {
                        string starType = reader.GetAttribute("type");
                        newLevel.Stars.Add(starType);
                    }
                    else if (reader.Name == "target")
                    {
                        int x = (int)Convert.ToDouble(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        int y = (int)Convert.ToDouble(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        int r = (int)Convert.ToDouble(reader.GetAttribute("radius"), CultureInfo.InvariantCulture);
                        float a = (float)Convert.ToDouble(reader.GetAttribute("angle"), CultureInfo.InvariantCulture);
                        float rg = (float)Convert.ToDouble(reader.GetAttribute("range"), CultureInfo.InvariantCulture);
                        float v = (float)Convert.ToDouble(reader.GetAttribute("speed"), CultureInfo.InvariantCulture);
                        newLevel.TargetRadius.Add(r);
                        newLevel.TargetAngles.Add(a);
                        newLevel.TargetRanges.Add(rg);
                        newLevel.TargetSpeeds.Add(v);

                        Point target = new Point(x, y);
                        newLevel.Targets.Add(target);
                    }
                    else if (reader.Name == "block")
                    {
                        int x = (int)Convert.ToDouble(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        int y = (int)Convert.ToDouble(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        int l = (int)Convert.ToDouble(reader.GetAttribute("length"), CultureInfo.InvariantCulture);
                        int w = (int)Convert.ToDouble(reader.GetAttribute("width"), CultureInfo.InvariantCulture);
                        int a = (int)Convert.ToDouble(reader.GetAttribute("angle"), CultureInfo.InvariantCulture);
                        string type = reader.GetAttribute("type");

                        if (String.IsNullOrEmpty(type))
                            type = "METAL";

                        Rectangle rect = new Rectangle(x, y, w, l);
                        newLevel.Blocks.Add(rect);
                        newLevel.BlockAngles.Add(a);
                        newLevel.BlockTypes.Add(type);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.Name == "level")
                    {
                        // A level is only added when its end element is reached, after all of its
                        // children have been parsed.
                        GameLevels.FreePlay.Add(newLevel);
                    }
                }
            }

            reader.Close();

            // FreeLoaded is only set after the whole file has been read.
            FreeLoaded = true;
        }

        /// <summary>
        /// Builds one LevelDesign per Level and collects them in a LevelSet that is saved at the
        /// end. The index-aligned lists for blocks, targets, ropes and weights are read back by
        /// position.
        /// </summary>
        public void ConvertSet(List<Level> levels)
        {
            LevelSet set = new LevelSet();

            foreach (Level level in levels)
            {
                // Difficulty is copied into the design's Optimal field.
                LevelDesign newDesign = new LevelDesign();

                // Create the ninja element
                newDesign.Ninja = new NinjaDesign();
                newDesign.Ninja.X = level.NinjaX;
                newDesign.Ninja.Y = level.NinjaY;

                // Add other metadata
                newDesign.Optimal = level.Difficulty;

                // Create wall elements
                for (int i = 0; i < level.Blocks.Count; i++)
                {
                    // Every list read at index i must have at least as many entries as Blocks,
                    // otherwise the indexer throws.
                    Rectangle block = level.Blocks[i];
                    int angle = level.BlockAngles[i];
                    string type = level.BlockTypes[i];
                    bool dynamic = level.BlockDynamics[i];

                    WallDesign design = new WallDesign();
                    design.Angle = angle;

                    // Only WOOD and METAL set a wall type. Any other string leaves WallType at
                    // whatever WallDesign starts with.
                    switch (type)
                    {
                        case "WOOD":
                            design.WallType = TypeOfWall.WOOD;
                            break;
                        case "METAL":
                            design.WallType = TypeOfWall.METAL;
                            break;
                        default:
                            break;
                    }

                    design.Dynamic = dynamic;
                    design.X = (float)block.X;
                    design.Y = (float)block.Y;
                    design.Width = (float)block.Width;
                    // Height is fixed at 100 and the real height is carried by ScaleY. A block 250
                    // high becomes Height 100 with ScaleY 2.5.
                    design.Height = 100;
                    design.ScaleY = block.Height / 100f;

                    newDesign.Walls.Add(design);
                }

                // Create target elements
                for (int i = 0; i < level.Targets.Count; i++)
                {
                    Point target = level.Targets[i];
                    float angle = level.TargetAngles[i];
                    int radius = level.TargetRadius[i];
                    float range = level.TargetRanges[i];
                    float speed = level.TargetSpeeds[i];
                    bool dynamic = level.TargetDynamics[i];
                    TargetDesign design = new TargetDesign();
                    // TargetTypes may be shorter than Targets. Targets past its end, and
                    // unrecognized type strings, become NORMAL.
                    if (i <= (level.TargetTypes.Count - 1))
                    {
                        switch (level.TargetTypes[i])
                        {
                            case "WOOD":
                                design.Type = TypeOfTarget.WOOD;
                                break;
                            case "STONE":
                                design.Type = TypeOfTarget.STONE;
                                break;
                            default:
                                design.Type = TypeOfTarget.NORMAL;
                                break;
                        }
                    }
                    else
                    {
                        design.Type = TypeOfTarget.NORMAL;
                    }

                    design.Dynamic = dynamic;
                    design.X = (float)target.X;
                    design.Y = (float)target.Y;
                    design.Angle = angle;
                    design.Radius = radius;
                    design.Range = range;
                    design.Speed = speed;

                    newDesign.Targets.Add(design);
                }

                // Create rope elements
                for (int i = 0; i < level.Ropes.Count; i++)
                {
                    Rectangle rope = level.Ropes[i];
                    int angle = level.RopeAngles[i];
                    RopeDesign design = new RopeDesign();
                    design.Angle = angle;
                    design.X = (float)rope.X;
                    design.Y = (float)rope.Y;
                    design.Width = (float)rope.Width;
                    design.Height = (float)rope.Height;
                    // Ropes keep their real Height and also get ScaleY from it. A height of 50
                    // gives ScaleY 0.5.
                    design.ScaleY = rope.Height / 100f;

                    newDesign.Ropes.Add(design);
                }

                // Create weight elements
                for (int i = 0; i < level.Weights.Count; i++)
                {
                    // Weights follow the same pattern as ropes, with Weights[i] paired with
                    // WeightAngles[i].
                    Rectangle weight = level.Weights[i];
                    int angle = level.WeightAngles[i];
                    WeightDesign design = new WeightDesign();
                    design.Angle = angle;
                    design.X = (float)weight.X;
                    design.Y = (float)weight.Y;
                    design.Width = (float)weight.Width;
                    design.Height = (float)weight.Height;
                    design.ScaleY = weight.Height / 100f;

                    newDesign.Weights.Add(design);
                }

                // Let's fill up the stars
                foreach (string star in level.Stars)
                {
                    // Stars are tallied by type, so a level listing bomb, bomb and gold ends with
                    // 2 bomb stars and 1 normal star.
                    switch (star)
                    {
                        case "bomb":
                            newDesign.BombStars++;
                            break;
                        case "split":
                            newDesign.SplitStars++;
                            break;
                        default:
                            newDesign.NormalStars++;
                            break;
                    }
                }

                set.Collection.Add(newDesign);
            }

            // The saving step runs once for the whole set, after every level has been converted.
            Serializers Serializers = new Serializers();
            Serializers.SaveConverted(set);
        }

        /// <summary>
        /// Replaces Globals._CustomLevels with the levels stored in isolated storage for the
        /// current mode. If the file is absent it leaves an empty CustomLevels.
        /// </summary>
        public void LoadCustom()
        {
            
            // custom.dat is the default. MASTER and PHYSICS modes use master.dat and physics.dat,
            // matching SaveCustom.
            string ___filename = "custom.dat";

            if (Globals.SelectedMode == VersionOfGame.MASTER)
                ___filename = "master.dat";
            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                ___filename = "physics.dat";

            using var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication();
            // GetFileNames treats the name as a search pattern. The Contains check then requires
            // an exact match before the file is opened.
            String[] fNames = store.GetFileNames(___filename);
            List<String> fileStrings = new List<string>(fNames);

            // Reset before the lookup, so an absent file leaves an empty collection rather than
            // the previous mode's levels.
            Globals._CustomLevels = new CustomLevels();

            if (fNames != null && fNames.Length > 0 && fileStrings.Contains(___filename))
            {
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream stream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(___filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, store))
                {
                    stream.Position = 0;  // Rewind
                    // The reader uses UTF-16, the same encoding SaveCustom writes with.
                    System.IO.StreamReader reader = new System.IO.StreamReader(stream, Encoding.Unicode);
                    CustomLevels customLevels = new CustomLevels();
                    System.Xml.Serialization.XmlSerializer reader2 = new System.Xml.Serialization.XmlSerializer(customLevels.GetType());
                    customLevels = (CustomLevels)reader2.Deserialize(reader);
                    Globals._CustomLevels = customLevels;
                }
            }
        }

        /// <summary>
        /// Returns true only when a file with exactly this name exists in the application's
        /// isolated store and it can be opened for reading.
        /// </summary>
        public bool FileExists(string file_name)
        {
            bool result = false;

            string ___filename = file_name;

            using var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication();
            String[] fNames = store.GetFileNames(___filename);
            List<String> fileStrings = new List<string>(fNames);

            if (fNames != null && fNames.Length > 0 && fileStrings.Contains(___filename))
            {
                // The stream is opened and closed straight away. Reaching the next line means the
                // open succeeded.
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream stream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(___filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, store))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes Globals._CustomLevels to XML text and writes it to the mode-specific file in
        /// isolated storage.
        /// </summary>
        public void SaveCustom()
        {
            string ___filename = "custom.dat";

            if (Globals.SelectedMode == VersionOfGame.MASTER)
                ___filename = "master.dat";
            else if (Globals.SelectedMode == VersionOfGame.PHYSICS)
                ___filename = "physics.dat";

            // The serializer is built from the runtime type of Globals._CustomLevels, so that
            // field must be set before saving.
            System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(Globals._CustomLevels.GetType());
            StringWriter sWriter = new StringWriter();
            writer.Serialize(sWriter, Globals._CustomLevels);

            using (System.IO.IsolatedStorage.IsolatedStorageFile store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // previous content.
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream stream = new System.IO.IsolatedStorage.IsolatedStorageFileStream(___filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, store))
                {
                    // UTF-16 here matches the encoding LoadCustom expects when reading.
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.Unicode))
                    {
                        string sWriter2 = sWriter.ToString();
                        sw.Write(sWriter2);
                    }
                }
            }
        }
    }
}
