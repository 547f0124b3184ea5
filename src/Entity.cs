/*
 * Declares enums for gender, user account kinds and event visibility; visibility starts at 1, so 0
 * matches no member.
 */
using Newtonsoft.Json;
namespace CalvaZo
{
    public enum Gender
    {
        Male,
        Female
    }
	public enum UserAccountType
	{
		Twitter,
		Facebook,
		LinkedIn,
		GooglePlus,
		Phone,
		Email,
		Website
	}



    public enum eEventVisibility
    {
        Public = 1,
        PasswordProtected = 2,
        Hidden = 3,
    }
}
