/*
 * Keeps one shared SQLite connection for the app and manages the tables for a fixed list of model
 * types. The Instance property lazily builds a single DataBase. Its constructor switches SQLitePCL
 * to serialized threading and then opens the file at Utility.DBPath. CreateDB creates a table for
 * each listed type, then finds the newest older versioned file, copies its rows through
 * DataMigration and deletes it once every table it held is copied. Instance creation,
 * RunInTransaction, both delete methods, table creation and CloseConnection all lock on
 * SyncObject. After CloseConnection the next Instance read opens a fresh connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace CalvaZo
{
    public class DataBase
    {
        /// <summary>
        /// Drives table creation, both delete methods and migration. DataMigration copies a type
        /// only through a matching name branch, but its drop of the old table runs for any listed
        /// type, so a type added here also needs a branch there. The delete methods build their SQL
        /// from type.Name, so they reach a table only when its name equals the class name.
        /// </summary>
        private static Type[] DatabaseTypes =
        {
            typeof(ApplicationSettings),
            typeof(Event),
            typeof(EventFeature),
            typeof(Users),
            typeof(Albums),
            typeof(Programs),
            typeof(Information),
            typeof(ApiModifiedDate),
            typeof(Sponsor),
            typeof(Exhibitor),
            typeof(WebViewModel),
            typeof(Speaker),
            typeof(Session),
            typeof(ImageGallery),
            typeof(SocialMedia),
            typeof(MyScheduleDroid),
            typeof(Post),
            typeof(PostFile),
            typeof(PostLike),
            typeof(PostComment),
            typeof(Note),
            typeof(Bookmark),
            typeof(ChatThread),
            typeof(ChatMessage),
            typeof(MySchedule),
            typeof(Dialogue),
            typeof(Testimonial),
            typeof(About),
			typeof(Notification),
			typeof(Participant),
            typeof(Applications)
        };

        /// <summary>
        /// Stays null when the constructor's open fails, and is set to null by CloseConnection; a
        /// method that uses it then throws unless its own try catches the failure.
        /// </summary>
        public SQLiteConnection Conn;
        /// <summary>
        /// Public and static, so callers can take the same lock; it guards both creating the
        /// instance and every locked use of Conn.
        /// </summary>
        public static object SyncObject = new object();
        /// <summary>
        /// Volatile so a thread that skips the lock in Instance sees a fully built object rather
        /// than a stale null.
        /// </summary>
        private static volatile DataBase _instance;

        public DataBase()
        {
            try
            {
				
                // The provider and the serialized threading mode must be set before the connection
                // below is opened; serialized mode lets one connection be shared by several
                // threads.
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                SQLitePCL.raw.sqlite3_config(SQLitePCL.raw.SQLITE_CONFIG_SERIALIZED); // Serialized
                // The false argument stores DateTime values as text rather than as ticks, so the
                // data stays readable by code that uses the same setting.
                Conn = new SQLiteConnection(Utility.DBPath, false);
            }
            catch (Exception ex)
            {
                // Only logged: the instance is still created and cached by Instance, with Conn
                // left null.
                Console.WriteLine("SQlClient Error : " + ex.Message);
            }
        }

        # region Properties

        public static DataBase Instance
        {
            get
            {
                // First check without the lock keeps the common path cheap once the instance
                // exists.
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        // Checked again under the lock because another thread may have built the
                        // instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new DataBase();
                        }
                    }
                }
                return _instance;
            }
        }

        # endregion

        # region Different Database Version Migration 

        /// <summary>
        /// Copies every row of each known table from the older file into the current database. Each
        /// type has its own try, so a table that fails to copy is logged and the rest still are. A
        /// copied table is dropped from the older file; false when a table it holds failed to copy.
        /// </summary>
        public bool DataMigration(int OldDBVersion)
        {
            // Starts true and is only cleared, so one failed table makes the whole result false.
            var copied = true;
            try
            {
                // Older files follow the same naming as CreateDB, e.g. version 3 gives
                // "CalvaZo_3.sqlite" in the personal folder.
                var OldDBPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("CalvaZo_{0}.sqlite", OldDBVersion));

                // Same provider setup as the constructor, repeated before opening the older file.
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                SQLitePCL.raw.sqlite3_config(SQLitePCL.raw.SQLITE_CONFIG_SERIALIZED); // Serialized
                var OldConn = new SQLiteConnection(OldDBPath, false);

                // Each type runs in its own try below, so one bad table doesn't stop the others
                // from copying.
                foreach (Type type in DatabaseTypes)
                {
                    try
                    {
						// The generic SQLClient needs the type at compile time, so the runtime
						// Type is matched by name to pick the typed call; rows are read from
						// OldConn and passed to InsertAll.
						if (type.Name.Equals("ApplicationSettings")){
							var ApplicationSettingsData = SQLClient<ApplicationSettings>.Instance.GetAll(OldConn); 
							SQLClient<ApplicationSettings>.Instance.InsertAll(ApplicationSettingsData);
						}
                        else if (type.Name.Equals("Event"))
                        {
                            List<Event> EventData = SQLClient<Event>.Instance.GetAll(OldConn);
                            SQLClient<Event>.Instance.InsertAll(EventData);
                        }
                        else if (type.Name.Equals("EventFeature"))
                        {
                            List<EventFeature> EventFeatureData = SQLClient<EventFeature>.Instance.GetAll(OldConn);
                            SQLClient<EventFeature>.Instance.InsertAll(EventFeatureData);
                        }

                        else if (type.Name.Equals("Users"))
                        {
                            List<Users> UsersData = SQLClient<Users>.Instance.GetAll(OldConn);
                            SQLClient<Users>.Instance.InsertAll(UsersData);
                        }
                        else if (type.Name.Equals("Albums"))
                        {
                            List<Albums> AlbumsData = SQLClient<Albums>.Instance.GetAll(OldConn);
                            SQLClient<Albums>.Instance.InsertAll(AlbumsData);
                        }
                        else if (type.Name.Equals("Programs"))
                        {
                            List<Programs> ProgramsData = SQLClient<Programs>.Instance.GetAll(OldConn);
                            SQLClient<Programs>.Instance.InsertAll(ProgramsData);
                        }

                        else if (type.Name.Equals("Information"))
                        {
                            List<Information> InformationData = SQLClient<Information>.Instance.GetAll(OldConn);
                            SQLClient<Information>.Instance.InsertAll(InformationData);
                        }

                        else if (type.Name.Equals("ApiModifiedDate"))
                        {
                            List<ApiModifiedDate> ApiModifiedDateData = SQLClient<ApiModifiedDate>.Instance.GetAll(OldConn);
                            SQLClient<ApiModifiedDate>.Instance.InsertAll(ApiModifiedDateData);
                        }
                        else if (type.Name.Equals("Sponsor"))
                        {
                            List<Sponsor> SponsorData = SQLClient<Sponsor>.Instance.GetAll(OldConn);
                            SQLClient<Sponsor>.Instance.InsertAll(SponsorData);
                        }
                        else if (type.Name.Equals("Exhibitor"))
                        {
                            List<Exhibitor> ExhibitorData = SQLClient<Exhibitor>.Instance.GetAll(OldConn);
                            SQLClient<Exhibitor>.Instance.InsertAll(ExhibitorData);
                        }

                        else if (type.Name.Equals("WebViewModel"))
                        {
                            List<WebViewModel> WebViewModelData = SQLClient<WebViewModel>.Instance.GetAll(OldConn);
                            SQLClient<WebViewModel>.Instance.InsertAll(WebViewModelData);
                        }

                        else if (type.Name.Equals("Speaker"))
                        {
                            List<Speaker> SpeakerData = SQLClient<Speaker>.Instance.GetAll(OldConn);
                            SQLClient<Speaker>.Instance.InsertAll(SpeakerData);
                        }
                        else if (type.Name.Equals("Session"))
                        {
                            List<Session> SessionData = SQLClient<Session>.Instance.GetAll(OldConn);
                            SQLClient<Session>.Instance.InsertAll(SessionData);
                        }

                        else if (type.Name.Equals("ImageGallery"))
                        {
                            List<ImageGallery> ImageGalleryData = SQLClient<ImageGallery>.Instance.GetAll(OldConn);
                            SQLClient<ImageGallery>.Instance.InsertAll(ImageGalleryData);
                        }

                        else if (type.Name.Equals("SocialMedia"))
                        {
                            List<SocialMedia> SocialMediaData = SQLClient<SocialMedia>.Instance.GetAll(OldConn);
                            SQLClient<SocialMedia>.Instance.InsertAll(SocialMediaData);
                        }

                        else if (type.Name.Equals("MyScheduleDroid"))
                        {
                            List<MyScheduleDroid> MyScheduleDroidData = SQLClient<MyScheduleDroid>.Instance.GetAll(OldConn);
                            SQLClient<MyScheduleDroid>.Instance.InsertAll(MyScheduleDroidData);
                        }

                        else if (type.Name.Equals("Post"))
                        {
                            List<Post> PostData = SQLClient<Post>.Instance.GetAll(OldConn);
                            SQLClient<Post>.Instance.InsertAll(PostData);
                        }

                        else if (type.Name.Equals("PostFile"))
                        {
                            List<PostFile> PostFileData = SQLClient<PostFile>.Instance.GetAll(OldConn);
                            SQLClient<PostFile>.Instance.InsertAll(PostFileData);
                        }

                        else if (type.Name.Equals("PostLike"))
                        {
                            List<PostLike> PostLikeData = SQLClient<PostLike>.Instance.GetAll(OldConn);
                            SQLClient<PostLike>.Instance.InsertAll(PostLikeData);
                        }

                        else if (type.Name.Equals("PostComment"))
                        {
                            List<PostComment> PostCommentData = SQLClient<PostComment>.Instance.GetAll(OldConn);
                            SQLClient<PostComment>.Instance.InsertAll(PostCommentData);
                        }

                        else if (type.Name.Equals("Note"))
                        {
                            List<Note> NoteData = SQLClient<Note>.Instance.GetAll(OldConn);
                            SQLClient<Note>.Instance.InsertAll(NoteData);
                        }

                        else if (type.Name.Equals("Bookmark"))
                        {
                            List<Bookmark> BookmarkData = SQLClient<Bookmark>.Instance.GetAll(OldConn);
                            SQLClient<Bookmark>.Instance.InsertAll(BookmarkData);
                        }

                        else if (type.Name.Equals("ChatThread"))
                        {
                            List<ChatThread> ChatThreadData = SQLClient<ChatThread>.Instance.GetAll(OldConn);
                            SQLClient<ChatThread>.Instance.InsertAll(ChatThreadData);
                        }

                        else if (type.Name.Equals("ChatMessage"))
                        {
                            List<ChatMessage> ChatMessageData = SQLClient<ChatMessage>.Instance.GetAll(OldConn);
                            SQLClient<ChatMessage>.Instance.InsertAll(ChatMessageData);
                        }

                        else if (type.Name.Equals("MySchedule"))
                        {
                            List<MySchedule> MyScheduleData = SQLClient<MySchedule>.Instance.GetAll(OldConn);
                            SQLClient<MySchedule>.Instance.InsertAll(MyScheduleData);
                        }

                        else if (type.Name.Equals("Dialogue"))
                        {
                            List<Dialogue> DialogueData = SQLClient<Dialogue>.Instance.GetAll(OldConn);
                            SQLClient<Dialogue>.Instance.InsertAll(DialogueData);
                        }

                        else if (type.Name.Equals("Testimonial"))
                        {
                            List<Testimonial> TestimonialData = SQLClient<Testimonial>.Instance.GetAll(OldConn);
                            SQLClient<Testimonial>.Instance.InsertAll(TestimonialData);
                        }

                        else if (type.Name.Equals("About"))
                        {
                            List<About> AboutData = SQLClient<About>.Instance.GetAll(OldConn);
                            SQLClient<About>.Instance.InsertAll(AboutData);
                        }
					
						else if (type.Name.Equals("Notification"))
                        {
                            List<Notification> notificationData = SQLClient<Notification>.Instance.GetAll(OldConn);
                            SQLClient<Notification>.Instance.InsertAll(notificationData);
                        }
					
						else if (type.Name.Equals("Participant"))
                        {
                            List<Participant> participantData = SQLClient<Participant>.Instance.GetAll(OldConn);
                            SQLClient<Participant>.Instance.InsertAll(participantData);
                        }

						else if (type.Name.Equals("Applications"))
                        {
                            List<Applications> applicationsData = SQLClient<Applications>.Instance.GetAll(OldConn);
                            SQLClient<Applications>.Instance.InsertAll(applicationsData);
                        }
                        // Copied rows leave the older file, so a later migration doesn't copy them
                        // over newer ones.
                        OldConn.DropTable(OldConn.GetMapping(type));
                    }
                    catch (Exception ex)
                    {
                        Utility.ExceptionHandler("DataBase", "DataMigration - " + type.Name, ex);
                        // A table the older file doesn't hold has nothing to copy.
                        copied &= OldConn.GetTableInfo(type.Name).Count == 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the older file can't be opened, so the file is kept and CreateDB
                // won't delete it.
                copied = false;
                Utility.ExceptionHandler("DataBase->Constructor", "DataBase()", ex);
            }
            return copied;
        }
        # endregion

        /// <summary>
        /// Holds the shared lock for the whole action, so no other locked method interleaves with
        /// it. The connection commits when the action returns and rolls back and rethrows on an
        /// exception. The lock is reentrant, so the action may call other locked methods of this
        /// class on the same thread.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            lock (SyncObject)
            {
				Conn.RunInTransaction(action);
            }
        }

		#region Creates Database

        /// <summary>
        /// Empties every listed table except ApplicationSettings, keeping the tables themselves and
        /// the stored settings.
        /// </summary>
        public void DeleteDBData()
        {
            lock (SyncObject)
            {
				foreach (var type in DatabaseTypes)
                {
					// Per-table try, so a table that can't be cleared is logged and the loop goes
					// on to the next.
					try
					{
                        if (type != typeof(ApplicationSettings))
                        {
                            // Deletes all rows with no WHERE clause; the table stays and can be
                            // refilled at once.
                            Conn.Execute("Delete from " + type.Name);
                            Console.WriteLine("Delete table : {0}", type);
                        }

					}
					catch (Exception ex)
					{
                        Utility.ExceptionHandler("SQLClient", "DeleteDBData - " + type.Name, ex);
					}
                }
            }
        }



        /// <summary>
        /// Like DeleteDBData but clears ApplicationSettings too, leaving every listed table empty.
        /// </summary>
        public void DeleteAllDbData()
        {
            try
            {
                lock (SyncObject)
                {
                    foreach (var type in DatabaseTypes)
                    {
						// Per-table try, as in DeleteDBData, so one failed table doesn't stop the
						// rest.
						try
						{
                            Conn.Execute("Delete from " + type.Name);
                            Console.WriteLine("Delete table : {0}", type);
							
						}
						catch (Exception ex)
						{
                            Utility.ExceptionHandler("SQLClient", "DeleteAllDbData - " + type.Name, ex);
						}
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("SQLCLIENT", "DeleteAllDbData",ex);
            }
        }

		/// <summary>
		/// Must run after the connection is open; any exception from table creation is not caught
		/// here and reaches the caller.
		/// </summary>
		public void CreateDB()
        {
            lock (SyncObject)
            {
                foreach (var type in DatabaseTypes)
                {
                    // For a table that already exists this call adds only missing columns and
                    // keeps its rows, so CreateDB can run on every start.
                    Conn.CreateTable(type);
                    Console.WriteLine("Created table : {0}", type);
                }
            }

            // Version 1 has no older file to look for.
            if (Utility.DBVersion != 1)
            {
                // Finding the older database version by decrementing the current version
                for (var i = Utility.DBVersion - 1; i > 0; i--)
                {
                    // Example: with DBVersion 4 the loop checks CalvaZo_3, then CalvaZo_2, then
                    // CalvaZo_1 in the personal folder and acts only on the first that exists.
                    var OldDBPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("CalvaZo_{0}.sqlite", i));

                    // Migrate older data and remove the old database
                    if (File.Exists(OldDBPath))
                    {
                        // The old file is deleted only once every table it held is copied; a
                        // table that failed keeps its rows there for a later start.
                        if (this.DataMigration(i))
                            File.Delete(OldDBPath);
                        // Stops after the newest older file even when its migration failed, so
                        // files of lower versions are never looked at in the same run. The
                        // migration itself runs outside the lock.
                        break;
                    }
                }
            }
        }
        # endregion

        /// <summary>
        /// Code holding a reference to this object sees Conn as null afterwards; only a fresh
        /// Instance read reopens the database.
        /// </summary>
        public void CloseConnection()
        {
            lock (SyncObject)
            {
                // Close first, then Dispose, both under the lock so no other locked method is
                // using the connection at that moment.
                Conn.Close();
                Conn.Dispose();
                Conn = null;
            }
            // Cleared after the lock is released, so the next Instance read builds a new DataBase
            // and opens Utility.DBPath again.
            _instance = null;
        }
    }
}
