/*
 * Maps icon names to the glyph strings the UI shows. Each constant's value is its own name, except
 * WIFI, whose value is lower-case, so callers can pass either the constant or a literal name.
 * GetString is an extension on string: it switches on the key and returns the glyph for known
 * names. Otherwise it falls back to the key itself, so an unknown name shows as plain text instead
 * of failing.
 */
namespace CalvaZo
{
    /// <summary>
    /// The class is static so GetString can be declared as an extension method; C# allows extension
    /// methods only in non-generic static classes.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// GetString matches on nameof, the identifier, not on this value. Renaming a constant
        /// therefore changes the key it answers to even if its value is left alone: renamed to
        /// UserIcon, Strings.UserIcon still passes User and misses.
        /// </summary>
        public const string User = "User";
        public const string Camera = "Camera";
        public const string Twitter = "Twitter";
        public const string LinkedIn = "LinkedIn";
        public const string Clock = "Clock";
        public const string NoAlert = "NoAlert";
        public const string PencilWrite = "PencilWrite";
        public const string Location = "Location";
        public const string Search = "Search";
        public const string Exchange = "Exchange";
        public const string CheckCircle = "CheckCircle";
        public const string Facebook = "Facebook";
        public const string GooglePlus = "GooglePlus";
        public const string Phone = "Phone";
        public const string Email = "Email";
        public const string Website = "Website";
        public const string PlusSquare = "PlusSquare";
        public const string CheckedSquare = "CheckedSquare";
        public const string FollowUser = "FollowUser";
        public const string UnFollowUser = "UnFollowUser";
        public const string DownArrow = "DownArrow";
        public const string Blog_RSS = "Blog_RSS";
        public const string Frown = "Frown";
        public const string LongArrow = "LongArrow";
        public const string LikeThumbsUp = "LikeThumbsUp";
        public const string PencilEdit = "PencilEdit";
        public const string Key = "Key";
        public const string Notification = "Notification";
        public const string Message = "Message";
        /// <summary>
        /// Info has no case in GetString, so it falls through to the default and comes back as the
        /// text Info.
        /// </summary>
        public const string Info = "Info";
        public const string Lock = "Lock";
        public const string Comments = "Comments";
        public const string Settings = "Settings";
        public const string DropDownArrow = "DropDownArrow";
        public const string FilledStar = "FilledStar";
        public const string HollowStar = "HollowStar";
        public const string HalfFilledStar = "HalfFilledStar";
        public const string DialogueBarChart = "DialogueBarChart";
        public const string Sound = "Sound";
        public const string Menu = "Menu";
        public const string Calendar = "Calendar";
        public const string MessageFilled = "MessageFilled";
        public const string FilledCircle = "FilledCircle";
        public const string MapIcon = "MapIcon";
        public const string Public = "Public";
        public const string Logout = "Logout";
        public const string Close = "Close";
        public const string AngleRight = "AngleRight";
        public const string Company = "Company";
        public const string Send = "Send";
        public const string CloseEvent = "CloseEvent";
        public const string Play = "Play";
        public const string Pause = "Pause";
        public const string EndTime = "EndTime";
        public const string Check = "Check";
        public const string LeftQuote = "LeftQuote";
        public const string RightQuote = "RightQuote";
        public const string Position = "Position";
        /// <summary>
        /// WIFI is the one constant whose value differs from its name; GetString matches it by
        /// value, so the key wifi works and WIFI does not.
        /// </summary>
        public const string WIFI = "wifi";
        public const string EmailNew = "EmailNew";
        public const string PhoneNew = "PhoneNew";
        public const string Question = "Question";
        public const string MapPin = "MapPin";


        /// <summary>
        /// Example: Strings.User.GetString() passes User, matches nameof(User) and returns its
        /// escaped glyph, while a key of Foo returns Foo. A null key matches no case and comes back
        /// as null.
        /// </summary>
        public static string GetString(this string key)
        {
            // The switch compares strings ordinally and case-sensitively, so user or USER fall
            // through to the default.
            switch (key)
            {
                case nameof(User):
                    return "\uf007";
                case nameof(Camera):
                    return "\uf030";
                case nameof(Twitter):
                    return "\uf099";
                case nameof(LinkedIn):
                    return "\uf0e1";
                case nameof(Clock):
                    return "\uf017";
                case nameof(NoAlert):
                    return "\uf05e";
                case nameof(PencilWrite):
                    return "\uf044";
                // Location and MapIcon return the same escape, so both names draw the same glyph.
                case nameof(Location):
                    return "\uf041";
                case nameof(Search):
                    return "\uf002";
                case nameof(Exchange):
                    return "\uf0ec";
                case nameof(CheckCircle):
                    return "\uf05d";
                case nameof(Facebook):
                    return "\uf09a";
                case nameof(GooglePlus):
                    return "\uf0d5";
                case nameof(Phone):
                    return "\uf095";
                // Email returns a plain @ character instead of an escape, unlike the cases around
                // it.
                case nameof(Email):
                    return "@";
                case nameof(Website):
                    return "\uf0ac";
                case nameof(PlusSquare):
                    return "\uf196";
                case nameof(CheckedSquare):
                    return "\uf046";
                case nameof(FollowUser):
                    return "\uf234";
                case nameof(UnFollowUser):
                    return "\uf235";
                case nameof(DownArrow):
                    return "\uf0d7";
                case nameof(Blog_RSS):
                    return "\uf09e";
                case nameof(Frown):
                    return "\uf119";
                case nameof(LongArrow):
                    return "\uf178";
                case nameof(LikeThumbsUp):
                    return "\uf164";
                case nameof(PencilEdit):
                    return "\uf040";
                case nameof(Key):
                    return "\uf084";
                case nameof(Notification):
                    return "\uf0f3";
                case nameof(Message):
                    return "\uf003";
                case nameof(Lock):
                    return "\uf023";
                case nameof(Comments):
                    return "\uf086";
                case nameof(Settings):
                    return "\uf013";
                case nameof(DropDownArrow):
                    return "\uf0dc";
                case nameof(FilledStar):
                    return "\uf005";
                case nameof(HollowStar):
                    return "\uf006";
                case nameof(HalfFilledStar):
                    return "\uf123";
                case nameof(DialogueBarChart):
                    return "\uf080";
                case nameof(Sound):
                    return "\uf028";
                case nameof(Menu):
                    return "\uf0c9";
                case nameof(Calendar):
                    return "\uf073";
                case nameof(MessageFilled):
                    return "\uf0e0";
                case nameof(FilledCircle):
                    return "\uf111";
                // Same value as Location; changing one leaves the other as it is.
                case nameof(MapIcon):
                    return "\uf041";
                case nameof(Public):
                    return "\uf0c0";
                case nameof(Logout):
                    return "\uf08b";
                case nameof(Close):
                    return "\u2715";
                case nameof(AngleRight):
                    return "\uf105";
                case nameof(Company):
                    return "\uf1ad";
                case nameof(Send):
                    return "\uf1d8";
                case nameof(CloseEvent):
                    return "\uf00d";
                // Play and Pause are separate keys, so a toggle has to pick the key that matches
                // its state.
                case nameof(Play):
                    return "\uf04b";
                case nameof(Pause):
                    return "\uf04c";
                case nameof(EndTime):
                    return "\uf190";
                case nameof(Check):
                    return "\uf00c";
                case nameof(LeftQuote):
                    return "\uf10d";
                case nameof(RightQuote):
                    return "\uf10e";
                case nameof(Position):
                    return "\uf0e8";
                // Matches the constant's value wifi, not nameof(WIFI), which would be WIFI.
                case WIFI:
                    return "\uf1eb";
                // EmailNew and PhoneNew are separate keys from Email and Phone and return
                // different values; those keys are unaffected.
                case nameof(EmailNew):
                    return "\uf1fa";
                case nameof(PhoneNew):
                    return "\uf10b";
                case nameof(Question):
                    return "\uf128";
                case nameof(MapPin):
                    return "\uf276";


                // Any name without a case, including Info and any mistyped or differently cased
                // key, is returned unchanged.
                default:
                    return key;
            }
        }



    }
}
