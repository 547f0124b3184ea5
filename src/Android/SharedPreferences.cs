/*
 * Keeps the app's login state, tokens, account profile, admin credentials and feature flags in the
 * Android shared preferences file named after the package, opened in private mode. One shared
 * instance holds both a reader and a single editor. Each setter writes through that editor and
 * calls Apply, so the in-memory value changes at once and the disk write happens in the
 * background. Cleared values are stored as an empty string or zero rather than removed, and the
 * getters treat those as unset: null for tokens, ids and the account, an empty string for admin
 * fields, DateTime.MinValue for the expiry.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Android.Graphics;

namespace CalvaZo.Android
{
    public class SharedPreferences
    {
		/// <summary>
		/// Field initializers run before the constructor body, so this reader already exists when
		/// the constructor asks it for an editor.
		/// </summary>
		ISharedPreferences _sharedPreferences = Application.Context.GetSharedPreferences(Application.Context.PackageName, FileCreationMode.Private);
		/// <summary>
		/// A single editor is reused by every setter; each Put is followed by Apply, so no setter
		/// leaves pending edits for another.
		/// </summary>
		ISharedPreferencesEditor _sharedPreferencesEditor;
        static SharedPreferences _instance;

        public SharedPreferences ()
        {
			_sharedPreferencesEditor = _sharedPreferences.Edit ();
        }

        /// <summary>
        /// Created on first read with no locking. Assigning null makes the next read build a fresh
        /// instance over the same preferences file.
        /// </summary>
        public static SharedPreferences Instance
        {
			get{
				if (_instance == null) {
					_instance = new SharedPreferences ();
				}
				return _instance;
			}
			set{ _instance = value; }
        }

		/// <summary>
		/// Boolean flags like this one read as false until a setter has stored a value.
		/// </summary>
		public bool IsUserLogin {
			get{ return _sharedPreferences.GetBoolean ("IsLogin", false); }
			set { 
				_sharedPreferencesEditor.PutBoolean ("IsLogin", value);
				_sharedPreferencesEditor.Apply ();
			}
		}

        public bool IsAdminLogin
        {
            get { return _sharedPreferences.GetBoolean("IsAdminLogin", false); }
            set
            {
                _sharedPreferencesEditor.PutBoolean("IsAdminLogin", value);
                _sharedPreferencesEditor.Apply();
            }
        }

		public bool IsConnected {
			get{ return _sharedPreferences.GetBoolean ("IsConnected", false); }
			set {
				_sharedPreferencesEditor.PutBoolean("IsConnected", value);
				_sharedPreferencesEditor.Apply ();
			}
		}

		public bool IsSetLocalNotification {
			get{ return _sharedPreferences.GetBoolean ("IsSetLocalNotification", false); }
			set {
				_sharedPreferencesEditor.PutBoolean("IsSetLocalNotification", value);
				_sharedPreferencesEditor.Apply ();
			}
		}

		public string RegistrationId {
            get
            {
                // The key is read twice. A missing or empty value becomes null, so callers never
                // see an empty registration id.
                if (!string.IsNullOrEmpty(_sharedPreferences.GetString("RegistrationId", string.Empty)))
                {
                    return _sharedPreferences.GetString("RegistrationId", string.Empty); ;
                }
                else
                {
                    return null;
                }
            }
            set {
				_sharedPreferencesEditor.PutString ("RegistrationId", value);
				_sharedPreferencesEditor.Apply ();
			}
        }

        public string ApplicationId
        {
            get
            {
                if (!string.IsNullOrEmpty(_sharedPreferences.GetString("ApplicationId", string.Empty)))
                {
                    return _sharedPreferences.GetString("ApplicationId", string.Empty); ;
                }
                else
                {
                    // When nothing is stored, the value from Configuration is returned as text.
                    // The fallback is not written back, so later reads repeat it.
                    return Configuration.ApplicationId.ToString();
                }
            }
            set
            {
                _sharedPreferencesEditor.PutString("ApplicationId", value);
                _sharedPreferencesEditor.Apply();
            }
        }


        public string AdminEmail
        {
            get
            {
                // Returns either the stored non-empty text or string.Empty, so this getter never
                // yields null.
                if (!string.IsNullOrEmpty(_sharedPreferences.GetString("AdminEmail", string.Empty)))
                {
                    return _sharedPreferences.GetString("AdminEmail", string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _sharedPreferencesEditor.PutString("AdminEmail", value);
                _sharedPreferencesEditor.Apply();
            }
        }

        public string AdminPassword
        {
            get
            {
                // Same shape as AdminEmail: the stored text or an empty string.
                if (!string.IsNullOrEmpty(_sharedPreferences.GetString("AdminPassword", string.Empty)))
                {
                    return _sharedPreferences.GetString("AdminPassword", string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _sharedPreferencesEditor.PutString("AdminPassword", value);
                _sharedPreferencesEditor.Apply();
            }
        }

        public string AuthToken
        {
			get {
				if (!string.IsNullOrEmpty (_sharedPreferences.GetString ("AuthToken", string.Empty))) {
					return _sharedPreferences.GetString ("AuthToken", string.Empty); ;
				} else {
					return null;
				}
			}
			set {
				// Null is stored as an empty string, which the getter above turns back into null,
				// so null round-trips.
				if (value != null) {
					_sharedPreferencesEditor.PutString ("AuthToken", value);
				} else {
					_sharedPreferencesEditor.PutString ("AuthToken", string.Empty);
				}
				_sharedPreferencesEditor.Apply ();
			}
        }

        public DateTime TokenExpiryDate
        {
            get
            {
                // An unset expiry reads as DateTime.MinValue, which is earlier than any real date.
                if (string.IsNullOrEmpty(_sharedPreferences.GetString("TokenExpiryDate", string.Empty)))
                {
                    return DateTime.MinValue;
                }
                else
                {
                    // Parsed with the current culture, matching the DateTime.ToString call in the
                    // setter that wrote it.
                    return Convert.ToDateTime(_sharedPreferences.GetString("TokenExpiryDate", string.Empty));
                }
            }
            set
            {
                _sharedPreferencesEditor.PutString("TokenExpiryDate", value.ToString());
                _sharedPreferencesEditor.Apply();
            }
        }

        public Profile Account
        {
			get {
				if (!string.IsNullOrEmpty (_sharedPreferences.GetString ("Account", string.Empty))) {
					// The profile is kept as JSON text, so each read deserializes a new Profile
					// object.
					return JsonConvert.DeserializeObject<Profile> (_sharedPreferences.GetString ("Account", string.Empty));
				} else {
					return null;
				}
			}
			set {
				if (value != null) {
					// Null is written as an empty string, and the getter maps that back to null.
					_sharedPreferencesEditor.PutString ("Account", JsonConvert.SerializeObject (value));
				} else {
					_sharedPreferencesEditor.PutString ("Account", string.Empty);
				}
				_sharedPreferencesEditor.Apply ();
			}
        }

        public int? EventId
        {
            get
            {
                // Zero marks "no event". For example, storing 5 reads back as 5, while storing
                // null or 0 both read back as null.
                if (_sharedPreferences.GetInt("EventId", 0) != 0)
                {
                    return _sharedPreferences.GetInt("EventId", 0);
                }
                else { return null; }
            }
            set
            {
                if (!value.HasValue)
                {
                    _sharedPreferencesEditor.PutInt("EventId", 0);
                }
                else
                {
                    // Reached only when value has a value, so the conversion unwraps a real int.
                    _sharedPreferencesEditor.PutInt("EventId", Convert.ToInt32(value));
                }
                _sharedPreferencesEditor.Apply();
            }
        }

		/// <summary>
		/// Defaults to false when never set, like the other flags.
		/// </summary>
		public bool IsRegisteredUser {
			get{ return _sharedPreferences.GetBoolean ("IsRegisteredUser", false); }
			set {
				_sharedPreferencesEditor.PutBoolean ("IsRegisteredUser", value);
				_sharedPreferencesEditor.Apply ();
			}
		}

        public bool IsAppSelected
        {
            get { return _sharedPreferences.GetBoolean("IsAppSelected", false); }
            set
            {
                _sharedPreferencesEditor.PutBoolean("IsAppSelected", value);
                _sharedPreferencesEditor.Apply();
            }
        }
    }
}
