/*
 * Defines the belt ranks a player earns with points and stores one belt in isolated storage as
 * Unicode XML. Belts.Initialize fills the shared Collection from textures in Resources.Images, so
 * it must run after those images are loaded and before NewBeltAchieved is called. SaveAcquired and
 * LoadAcquired pass a Belt through XmlSerializer. The textures are XmlIgnore, so a loaded belt has
 * its name, points and colour but no images. Belt also holds one save file name per game version
 * and has helpers that check for, delete or write the file at OriginalSavePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FenroNia;

namespace xnaTemplate
{
    public class Belts
    {
        /// <summary>
        /// Shared by all callers; NewBeltAchieved scans it in list order.
        /// </summary>
        public static List<Belt> Collection = new List<Belt>();

        /// <summary>
        /// Entries are added in ascending RequiredPoints order, which NewBeltAchieved depends on;
        /// the list is never cleared, so a second call adds a second copy of every belt.
        /// </summary>
        public static void Initialize()
        {
            Collection.Add(new Belt("White", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 5, Color.White));
            Collection.Add(new Belt("Gold", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 80, Color.Gold));
            Collection.Add(new Belt("Orange", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 160, Color.Orange));
            Collection.Add(new Belt("Green", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 240, Color.Green));
            Collection.Add(new Belt("Purple", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 320, Color.Purple));
            Collection.Add(new Belt("Blue", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 400, Color.Blue));
            Collection.Add(new Belt("Advanced Blue", Resources.Images["images/belts/advbelt"], Resources.Images["images/belts/ingame_adv"], 480, Color.Blue));
            Collection.Add(new Belt("Red", Resources.Images["images/belts/basicbelt"], Resources.Images["images/belts/ingame_basic"], 560, Color.Red));
            Collection.Add(new Belt("Advanced Red", Resources.Images["images/belts/advbelt"], Resources.Images["images/belts/ingame_adv"], 640, Color.Red));
            Collection.Add(new Belt("Brown", Resources.Images["images/belts/basicbelt"],  Resources.Images["images/belts/ingame_basic"], 720, Color.SaddleBrown));
            Collection.Add(new Belt("Advanced Brown", Resources.Images["images/belts/advbelt"], Resources.Images["images/belts/ingame_adv"], 800, Color.SaddleBrown));
            Collection.Add(new Belt("1st Degree Black", Resources.Images["images/belts/black1"], Resources.Images["images/belts/ingame_black1"], 880, Color.White));
        }

        /// <summary>
        /// Keeps the last entry the points reach that is also above the current belt, which is the
        /// highest such belt because the list is ascending. Example: current Gold (80) and 250
        /// points: Orange (160) and Green (240) qualify, so the result is Green. With 100 points
        /// nothing above 80 qualifies and the result is null. With no current belt and 3 points it
        /// is also null.
        /// </summary>
        public static Belt NewBeltAchieved(Belt current, int pointsAcquired)
        {
            Belt new_belt = null;
            for (int i = 0; i < Collection.Count; i++)
            {
                if (pointsAcquired >= Collection[i].RequiredPoints)
                {
                    if (current == null)
                        
                        new_belt = Collection[i];
                    else if (Collection[i].RequiredPoints > current.RequiredPoints)
                        new_belt = Collection[i];
                }
            }

            return new_belt;
        }

        public static void SaveAcquired(Belt data, string path)
        {
            // The serializer is built from the runtime type of the argument, so data must not be
            // null.
            XmlSerializer saver = new XmlSerializer(data.GetType());

            // The XML is built in memory first; FileMode.Create then replaces any earlier file at
            // path.
            StringWriter textWriter = new StringWriter();
            saver.Serialize(textWriter, data);

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, storage))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.Unicode))
            {
                writer.Write(textWriter.ToString());
            }
        }

        public static Belt LoadAcquired(string path)
        {
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            // GetFileNames treats path as a search pattern, so the Contains check below confirms
            // an exact name match. Exceptions from these calls happen outside the try and are not
            // caught.
            string[] fileNames = storage.GetFileNames(path);
            List<string> filenamesList = new List<string>(fileNames);
            // A missing file and any failure while opening or deserializing both give null.
            try
            {
                if (fileNames != null && fileNames.Length > 0 && filenamesList.Contains(path))
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, storage))
                    {
                        stream.Position = 0L;
                        StreamReader reader = new StreamReader(stream, Encoding.Unicode);

                        // This instance is only used to get the type for the serializer; the
                        // deserialized object replaces it.
                        Belt result = new Belt();
                        XmlSerializer saver = new XmlSerializer(result.GetType());
                        result = (Belt)saver.Deserialize(reader);
                        return result;
                    }
                }
            }
            catch { }

            return null;
        } 
    }


    public class Belt
    {
        /// <summary>
        /// One file name per game version. Only OriginalSavePath is used by the helpers in this
        /// class.
        /// </summary>
        public static string ClassicSavePath = "c_belt.dat";
        public static string MasterSavePath = "m_belt.dat";
        public static string PhysicsSavePath = "p_belt.dat";
        public static string OriginalSavePath = "belt.dat";

        public string Name = "";
        public int RequiredPoints;
        public Color OverlayColor = new Color();

        /// <summary>
        /// Not written to XML, so these are null on any Belt returned by LoadAcquired.
        /// </summary>
        [XmlIgnore]
        public Texture2D gameImage;

        [XmlIgnore]
        public Texture2D menuImage;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create belts while deserializing.
        /// </summary>
        public Belt()
        {
        
        }

        public Belt(string name, Texture2D menuimage, Texture2D gameimage, int points, Color color)
        {
            Name = name;
            menuImage = menuimage;
            gameImage = gameimage;
            RequiredPoints = points;
            OverlayColor = color;
        }

        /// <summary>
        /// Returns true only if the file is listed and can also be opened for reading; any
        /// exception gives false.
        /// </summary>
        public static bool OriginalFileExists()
        {
            bool result = false;
            try
            {
                string path = OriginalSavePath;
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                string[] fileNames = storage.GetFileNames(path);
                List<string> filenamesList = new List<string>(fileNames);
                if (fileNames != null && fileNames.Length > 0 && filenamesList.Contains(path))
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, storage))
                    {
                        result = true;
                    }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Does nothing if the file is missing; errors while deleting are ignored.
        /// </summary>
        public static void RemoveOriginalFile()
        {
            try
            {
                string path = OriginalSavePath;
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                string[] fileNames = storage.GetFileNames(path);
                List<string> filenamesList = new List<string>(fileNames);
                if (fileNames != null && fileNames.Length > 0 && filenamesList.Contains(path))
                {
                    storage.DeleteFile(path);
                }
            }
            catch { }           
        }

        /// <summary>
        /// Writes a Belt named TEST, with zero RequiredPoints and the default colour, to
        /// OriginalSavePath, which makes OriginalFileExists return true afterwards.
        /// </summary>
        public static void CreateTestBeltOriginal()
        {
            string path = OriginalSavePath;
            Belt b = new Belt();
            b.Name = "TEST";

            XmlSerializer saver = new XmlSerializer(b.GetType());

            StringWriter textWriter = new StringWriter();
            saver.Serialize(textWriter, b);

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, storage))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.Unicode))
            {
                writer.Write(textWriter.ToString());
            }
        }        
    }
}
