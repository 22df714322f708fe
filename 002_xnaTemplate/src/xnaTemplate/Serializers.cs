/*
 * Persists the game's save data as XML files in the per-user, per-application isolated store.
 * Every save method first serializes the object into an in-memory string, then overwrites the
 * named file with that text encoded as UTF-16, and every load method reads the same encoding back.
 * Loaders first confirm that the exact file name appears in the store's listing, and they return
 * null (or false) when it does not. Most methods let exceptions escape, while FileExists, SaveFile
 * and the typed LoadFile swallow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;

namespace xnaTemplate
{
    /// <summary>
    /// Holds no state: each call opens and disposes its own store handle, so an instance can be
    /// created wherever it is needed.
    /// </summary>
    public class Serializers
    {
		#region flags
		/// <summary>
		/// Writes a string under a name the caller chooses, and LoadFile(string) is the matching
		/// reader because it deserializes the content as a string. A null data throws on GetType
		/// before the store is touched.
		/// </summary>
		public void SaveFlag (string path, string data)
		{						
			// The serializer is built for the runtime type, which is always string here, so the
			// XML is a single string element that wraps the value.
			var serializer = new XmlSerializer (data.GetType ());
			// Serializing into a StringWriter first means the whole XML is ready before the file
			// is opened. StringWriter reports UTF-16, so the XML declaration says utf-16, which
			// matches the Encoding.Unicode writer below.
			var buf = new StringWriter ();
			serializer.Serialize (buf, data);
		
			using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication ()) 
			{
				// FileMode.Create truncates an existing file, so each save replaces the previous
				// content entirely.
				using (var file = new IsolatedStorageFileStream (path, FileMode.Create, FileAccess.Write ,storeFile)) 
				{
					// Disposing the writer flushes the text as UTF-16 with a byte-order mark, and
					// the loaders read it with the same encoding.
					using (var sr = new StreamWriter (file, Encoding.Unicode)) 
					{
						sr.Write (buf.ToString ());
					}
				}
			}
		}
		
		/// <summary>
		/// Stores the constant string under helpalert.dat. A caller can test for it with FileExists
		/// or read it back with LoadFile(string).
		/// </summary>
		public void SaveAlertUnlockFlag ()
		{
			var path = "helpalert.dat";
			string alert = "val";
			var serializer = new XmlSerializer (alert.GetType ());
			var buf = new StringWriter ();
			serializer.Serialize (buf, alert);
		
			using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication ()) 
			{
				using (var file = new IsolatedStorageFileStream (path, FileMode.Create, FileAccess.Write ,storeFile)) 
				{
					using (var sr = new StreamWriter (file, Encoding.Unicode)) 
					{
						sr.Write (buf.ToString ());
					}
				}
			}
		}
		#endregion
		
		#region ad_info
        /// <summary>
        /// Overwrites adinfo.dat with the XML form of data, and LoadAdInfo and AdInfoExists read
        /// that same fixed name.
        /// </summary>
        public void SaveAdInfo(AdInfo data)
        {
            string path = "adinfo.dat";
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the deserialized AdInfo, or null when adinfo.dat is not in the store. A file
        /// that exists but holds XML the serializer rejects throws instead of returning null.
        /// </summary>
        public AdInfo LoadAdInfo()
        {
            string path = "adinfo.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            // GetFileNames treats its argument as a search pattern. The Contains check below then
            // requires the literal name among the results, so only an exact match counts as
            // present.
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    // This instance only supplies the type for the serializer and is replaced by
                    // the deserialized object two lines down.
                    var data = new AdInfo();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (AdInfo)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads back a value stored by SaveFlag or SaveAlertUnlockFlag. The content is
        /// deserialized as a string, so a file holding any other root type throws here, and an
        /// absent file gives null.
        /// </summary>
        public string LoadFile(string path)
        {
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    string data = "";
                    var serializer = new XmlSerializer(data.GetType());
                    // ToString on the deserialized string returns the string itself, so data ends
                    // up as the stored value, for example "val" for the alert flag.
                    data = serializer.Deserialize(streamReader).ToString();
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when adinfo.dat exists and deserializes as AdInfo. The loaded object
        /// is discarded, so this check costs a full read, and a file the serializer rejects throws
        /// rather than yielding false.
        /// </summary>
        public bool AdInfoExists()
        {
            bool exists = false;
            string path = "adinfo.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new AdInfo();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (AdInfo)serializer.Deserialize(streamReader);
                    exists = true;
                }
            }
            return exists;
        }
		#endregion

		#region Config
        /// <summary>
        /// Overwrites config.dat with the XML form of data, and LoadConfig reads it back.
        /// </summary>
        public void SaveConfig(Config data)
        {
            string path = "config.dat";            
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write ,storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

		/// <summary>
		/// Writes a LevelSet to lset.dat in the same XML and UTF-16 format as the other saves.
		/// Within this class, only the generic LoadFile(path, typeof(LevelSet)) can read it back.
		/// </summary>
		public void SaveConverted(LevelSet data)
		{
			string path = "lset.dat";            
			var serializer = new XmlSerializer(data.GetType());
			var buf = new StringWriter();
			serializer.Serialize(buf, data);

			using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
			{
				using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
				{
					using (var sr = new StreamWriter(file, Encoding.Unicode))
					{
						sr.Write(buf.ToString());
					}
				}
			}
		}
        /// <summary>
        /// Returns null when config.dat is absent, so a caller gets null until the first
        /// SaveConfig.
        /// </summary>
        public Config LoadConfig()
        {
            string path = "config.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new Config();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (Config)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }
		#endregion
		
		#region Scores
		/// <summary>
		/// This is the fixed-name counterpart of SaveUserScores and always writes cscores.dat.
		/// </summary>
		public void SaveCustomScores(CustomScores data)
        {
            string path = "cscores.dat";
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }
		
		public CustomScores LoadCustomScores()
        {
            string path = "cscores.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new CustomScores();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (CustomScores)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same format as SaveCustomScores but under a name the caller chooses, which lets
        /// several CustomScores sets coexist. LoadUserScores with the same path reads it back.
        /// </summary>
        public void SaveUserScores(CustomScores data, string path)
        {
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write ,storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Returns null unless path is an exact file name in the store, and path also serves as the
        /// GetFileNames search pattern.
        /// </summary>
        public CustomScores LoadUserScores(string path)
        {          
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path,FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new CustomScores();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (CustomScores)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }
		#endregion Scores

		#region level_tracker
        /// <summary>
        /// Three files share the LevelTracker type: ltrack.dat, mtrack.dat and ptrack.dat. Each has
        /// its own save/load pair, so mixing the pairs would read one tracker's data as another's
        /// without any error.
        /// </summary>
        public void SaveLevelTracker(LevelTracker data)
        {
            string path = "ltrack.dat";
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

        public void SaveMasterTracker(LevelTracker data)
        {
            string path = "mtrack.dat";
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write ,storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

        public void SavePhysicsTracker(LevelTracker data)
        {
            string path = "ptrack.dat";
            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write,storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Each of the three tracker loaders returns null when its own file is missing and throws
        /// when the file holds XML the serializer rejects.
        /// </summary>
        public LevelTracker LoadLevelTracker()
        {
            string path = "ltrack.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new LevelTracker();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (LevelTracker)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }

        public LevelTracker LoadMasterTracker()
        {
            string path = "mtrack.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new LevelTracker();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (LevelTracker)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }

        public LevelTracker LoadPhysicsTracker()
        {
            string path = "ptrack.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new LevelTracker();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (LevelTracker)serializer.Deserialize(streamReader);
                    return data;
                }
            }
            return null;
        }
		#endregion level_tracker

		#region round_session
        /// <summary>
        /// Saves the round to rndsess.dat, and it changes the caller's object by updating
        /// SecondsRemaining before serializing.
        /// </summary>
        public void SaveGame(RoundSesssion data)
        {
			string path = "rndsess.dat";

			// LoadGame rebuilds time_remaining from this int, so the stored whole seconds are what
			// a loaded round resumes with. The cast truncates, so 90.7 seconds is stored as 90.
			data.SecondsRemaining = (int)data.time_remaining.TotalSeconds;

            var serializer = new XmlSerializer(data.GetType());
            var buf = new StringWriter();
            serializer.Serialize(buf, data);

            using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
                {
                    using (var sr = new StreamWriter(file, Encoding.Unicode))
                    {
                        sr.Write(buf.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no saved round exists, and otherwise returns the round with its
        /// remaining time restored.
        /// </summary>
        public RoundSesssion LoadGame()
        {
			string path = "rndsess.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new RoundSesssion();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (RoundSesssion)serializer.Deserialize(streamReader);
					// Rebuilds the TimeSpan from the stored seconds, so 90 becomes 00:01:30,
					// replacing whatever value deserialization left in time_remaining.
					data.time_remaining = TimeSpan.FromSeconds(data.SecondsRemaining);
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true only when rndsess.dat exists and deserializes. Like AdInfoExists, it reads
        /// the whole file and drops the result, and a file the serializer rejects throws.
        /// </summary>
        public bool SaveGameExists()
        {
			bool exists = false;
			string path = "rndsess.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                {
                    file.Position = 0;
                    var streamReader = new StreamReader(file, Encoding.Unicode);
                    var data = new RoundSesssion();
                    var serializer = new XmlSerializer(data.GetType());
                    data = (RoundSesssion)serializer.Deserialize(streamReader);
                    exists = true;
                }
            }
            return exists;
        }
        /// <summary>
        /// Deletes the saved round if it is present and does nothing otherwise, so calling it twice
        /// has the same effect as calling it once.
        /// </summary>
        public void RemoveSaveGame()
        {
			string path = "rndsess.dat";
            using var store = IsolatedStorageFile.GetUserStoreForApplication();
            var filenames = store.GetFileNames(path);
            var filelist = new List<string>(filenames);
            if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
            {
                store.DeleteFile(path);
            }
        }
		#endregion
		
        /// <summary>
        /// Tests for an exact file name in the store. Any exception from the store, such as one
        /// from an invalid pattern, yields false instead of propagating.
        /// </summary>
        public bool FileExists(string path)
        {
            bool exists = false;
            try
            {
                using var store = IsolatedStorageFile.GetUserStoreForApplication();
                var filenames = store.GetFileNames(path);
                var filelist = new List<string>(filenames);
                if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
                {
                    exists = true;
                }
            }
            catch { }
            return exists;
        }
        
		/// <summary>
		/// Saves any object the XmlSerializer can handle. Every failure, including a null data or a
		/// type the serializer rejects, is swallowed, so the caller gets no sign when nothing was
		/// written.
		/// </summary>
		public void SaveFile(object data, string path)
        {
            try
            {
                // The type comes from the object's runtime type, so a load must pass that same
                // type to LoadFile(path, objectType).
                var serializer = new XmlSerializer(data.GetType());
                var buf = new StringWriter();
                serializer.Serialize(buf, data);

                using (IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var file = new IsolatedStorageFileStream(path, FileMode.Create, FileAccess.Write, storeFile))
                    {
                        using (var sr = new StreamWriter(file, Encoding.Unicode))
                        {
                            sr.Write(buf.ToString());
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// This is the generic counterpart of SaveFile, and it returns the result typed as object,
        /// so callers cast it. It returns null both when the file is missing and when reading or
        /// deserializing fails.
        /// </summary>
        public object LoadFile(string path, Type objectType)
        {
            try
            {
                using var store = IsolatedStorageFile.GetUserStoreForApplication();
                var filenames = store.GetFileNames(path);
                var filelist = new List<string>(filenames);
                if (filenames != null && filenames.Length > 0 && filelist.Contains(path))
                {
                    using (var file = new IsolatedStorageFileStream(path, FileMode.Open, FileAccess.Read, store))
                    {
                        file.Position = 0;
                        var streamReader = new StreamReader(file, Encoding.Unicode);
                        var serializer = new XmlSerializer(objectType);
                        var data = serializer.Deserialize(streamReader);
                        return data;
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
