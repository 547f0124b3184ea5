using System;
using Android.App;
using Android.Widget;
using CalvaZo.Android;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// Accounts: sign up from a members-only action, log in, forgotten password, change password,
    /// settings and log out.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        /// <summary>
        /// The server's refusal text, looked for among Platform.Toasts. The address belongs to the
        /// existing account, so any sign-up with it must fail.
        /// </summary>
        const string Taken = "The e-mail address alice@calvazo.example is already registered";
        /// <summary>
        /// Expected both when logging in with a wrong password and when changing the password with
        /// a wrong current one.
        /// </summary>
        const string WrongPassword = "The user name or password is incorrect.";

        static SharedPreferences Prefs => SharedPreferences.Instance;

        /// <summary>
        /// Creates an account through the sign-up screen as the guest prompt opens it; the app
        /// then shows the event list, and the first row opens the current event.
        /// </summary>
        static string SignUp(Device phone, string password)
        {
            var email = "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@calvazo.example";
            phone.Start("SignUpActivity", "AutoRegister=AutoRegister");
            phone.Type("edtFirstName", "Nora");
            phone.Type("edtLastName", "Diaz");
            phone.Type("edtEmail", email);
            phone.Type("edtPassword", password);
            phone.Type("edtConfirmPassword", password);
            phone.Tap("btnSubmit");
            // Returned so the test can log in with it again after logging out or changing the
            // password.
            return email;
        }

        static void OpenSettings(Device phone)
        {
            phone.Item("stickyEventsListView", 1);
            // The status tap is made only when row 1 opened an event's detail screen, as the first
            // test does before it uses the home menu.
            if (phone.Current is EventDetailActivity)
                phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            phone.Tap("txtViewSettings");
            Assert.IsType<SettingsActivity>(phone.Current);
        }

        [Fact]
        public void GuestSignsUpFromAMembersOnlyActionWhichThenOpens()
        {
            var phone = AppFixture.Phone();
            // Kept to prove that registering replaces the guest's token rather than reusing it.
            var guestToken = Prefs.AuthToken;
            phone.Item("stickyEventsListView", 1);
            phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            // For a guest, opening the profile is a members-only action, so the app must offer
            // AutoRegisterSignUpActivity instead of the profile.
            phone.Tap("edtProfileLyt");
            Assert.IsType<AutoRegisterSignUpActivity>(phone.Current);
            phone.Tap("signup_create_account_txt");
            Assert.IsType<SignUpActivity>(phone.Current);
            // When the screen is reached this way it only creates accounts, so it shows no
            // forgotten-password link.
            Assert.Null(phone.Find("txtForgotPassword"));

            var email = "nora" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@calvazo.example";
            phone.Type("edtFirstName", "Nora");
            phone.Type("edtLastName", "Diaz");
            phone.Type("edtEmail", email);
            phone.Type("edtPassword", "nora1234");
            phone.Type("edtConfirmPassword", "nora1234");
            phone.Tap("btnSubmit");
            // A successful sign-up must show everywhere the app keeps the account: the
            // preferences, a new token, the local Users table and Utility.CurrentUser.
            Assert.IsType<EventsActivity>(phone.Current);
            Assert.True(Prefs.IsRegisteredUser);
            Assert.False(string.IsNullOrEmpty(Prefs.AuthToken));
            Assert.NotEqual(guestToken, Prefs.AuthToken);
            Assert.Equal(email, Prefs.Account.Email);
            Assert.Contains(SQLClient<Users>.Instance.GetAll(), u => u.Email == email);
            Assert.Equal(email, Utility.CurrentUser.Email);

            // The same members-only action now goes through: the menu shows the new name and the
            // profile screen opens.
            phone.Item("stickyEventsListView", 1);
            phone.Tap("txtView_eventStatus");
            phone.Menu("home");
            Assert.Equal("Nora Diaz", ((TextView)phone.Find("txtViewUserName")).Text);
            phone.Tap("edtProfileLyt");
            Assert.IsType<UserProfileActivity>(phone.Current);
            Assert.Empty(Platform.Errors);
        }

        [Fact]
        public void SignUpWithAnEmailTheServerHoldsIsRefusedAndNothingIsStored()
        {
            var phone = AppFixture.Phone();
            var guestToken = Prefs.AuthToken;
            phone.Start("SignUpActivity", "AutoRegister=AutoRegister");
            phone.Type("edtFirstName", "Alice");
            phone.Type("edtEmail", "alice@calvazo.example");
            phone.Type("edtPassword", "other123");
            phone.Type("edtConfirmPassword", "other123");
            phone.Tap("btnSubmit");
            // A refusal must change nothing. The screen stays, the guest token is kept, and no
            // Users row with an e-mail is stored, because the guest's own row has none.
            Assert.Contains(Taken, Platform.Toasts);
            Assert.IsType<SignUpActivity>(phone.Current);
            Assert.False(Prefs.IsRegisteredUser);
            Assert.Null(Prefs.Account);
            Assert.Equal(guestToken, Prefs.AuthToken);
            Assert.DoesNotContain(SQLClient<Users>.Instance.GetAll(), u => u.Email != null);
        }

        [Fact]
        public void LogInRefusesAWrongPasswordWithTheServersMessageThenLogsIn()
        {
            var phone = AppFixture.Phone();
            // A wrong password leaves the sign-in screen open with the e-mail still filled in, so
            // below only the password is retyped.
            AppFixture.SignIn(phone, "alice@calvazo.example", "alice999");
            Assert.Contains(WrongPassword, Platform.Toasts);
            Assert.IsType<SignUpActivity>(phone.Current);
            Assert.False(Prefs.IsRegisteredUser);

            phone.Type("edtPassword", "alice123");
            phone.Tap("btnSubmit");
            Assert.IsType<EventsActivity>(phone.Current);
            Assert.True(Prefs.IsRegisteredUser);
            Assert.Equal("Alice", Prefs.Account.FirstName);
            Assert.Equal("alice@calvazo.example", Utility.CurrentUser.Email);
        }

        [Fact]
        public void ForgottenPasswordIsSentForAKnownEmailAndRefusedForAnUnknownOne()
        {
            var phone = AppFixture.Phone();
            phone.Start("SignUpActivity");
            phone.Tap("txtSwitchMode");
            phone.Type("edtEmail", "nobody@calvazo.example");
            phone.Tap("txtForgotPassword");
            Assert.Contains("No account is registered with the e-mail address nobody@calvazo.example", Platform.Toasts);
            // Toasts build up within a test, so the success message must be checked as absent
            // here, before the known address adds it.
            Assert.DoesNotContain("We have sent you an email to reset your password.", Platform.Toasts);

            phone.Type("edtEmail", "alice@calvazo.example");
            phone.Tap("txtForgotPassword");
            Assert.Contains("We have sent you an email to reset your password.", Platform.Toasts);
        }

        [Fact]
        public void ChangePasswordChecksTheOldOneAndTheConfirmationThenOnlyTheNewOneLogsIn()
        {
            var phone = AppFixture.Phone();
            // A fresh account is used so that alice's password stays alice123 for the other tests.
            var email = SignUp(phone, "first123");
            OpenSettings(phone);
            phone.Tap("lytChangePassword");
            Assert.IsType<ChangePasswordActivity>(phone.Current);

            // Each attempt has a single fault: first a wrong current password with matching new
            // ones, then the right current password with a mismatched confirmation.
            phone.Type("edtTxtCurrentPassword", "wrong123");
            phone.Type("edtTxtNewPassword", "second123");
            phone.Type("edtTxtConfirmPassword", "second123");
            phone.Tap("txtViewAction");
            Assert.Contains(WrongPassword, Platform.Toasts);
            Assert.IsType<ChangePasswordActivity>(phone.Current);

            phone.Type("edtTxtCurrentPassword", "first123");
            // The new-password field still holds second123. Like every retry here, this relies on
            // Type replacing a field's text.
            phone.Type("edtTxtConfirmPassword", "second124");
            phone.Tap("txtViewAction");
            Assert.Contains("The password and confirmation password do not match", Platform.Toasts);
            Assert.IsType<ChangePasswordActivity>(phone.Current);

            phone.Type("edtTxtConfirmPassword", "second123");
            phone.Tap("txtViewAction");
            Assert.IsType<SettingsActivity>(phone.Current);

            // Cleared so that the WrongPassword found next comes from logging in with the old
            // password, not from the first change attempt.
            Platform.Toasts.Clear();
            AppFixture.SignIn(phone, email, "first123");
            Assert.Contains(WrongPassword, Platform.Toasts);
            AppFixture.SignIn(phone, email, "second123");
            Assert.IsType<EventsActivity>(phone.Current);
        }

        [Fact]
        public void SettingsAreKeptByTheServerAndLogOutForgetsTheUser()
        {
            var phone = AppFixture.Phone();
            var email = SignUp(phone, "nora1234");
            var userToken = Prefs.AuthToken;
            OpenSettings(phone);
            Assert.True(((CheckBox)phone.Find("switchPush")).Checked);
            phone.Tap("switchPush");
            // Leaving and reopening the settings screen shows that the switch state was saved. The
            // log out and log in below show that the server kept it.
            phone.Back();
            phone.Tap("txtViewSettings");
            Assert.False(((CheckBox)phone.Find("switchPush")).Checked);
            Assert.True(((CheckBox)phone.Find("switchSound")).Checked);

            phone.Tap("lytLogout");
            phone.Tap("\"Yes\"");
            Assert.IsType<EventsActivity>(phone.Current);
            Assert.False(Prefs.IsRegisteredUser);
            Assert.Null(Prefs.Account);
            // Logging out swaps in a new guest token and clears the signed-in account.
            Assert.NotEqual(userToken, Prefs.AuthToken);
            // The current user is now the new guest account.
            Assert.Null(Utility.CurrentUser.Email);
            Assert.DoesNotContain(SQLClient<Users>.Instance.GetAll(), u => u.Email != null);

            AppFixture.SignIn(phone, email, "nora1234");
            // This is read after log out removed the local account, so false here is the value the
            // server kept.
            Assert.False(Prefs.Account.ReceivePush);
            OpenSettings(phone);
            Assert.False(((CheckBox)phone.Find("switchPush")).Checked);
            Assert.True(((CheckBox)phone.Find("switchSound")).Checked);
            Assert.Empty(Platform.Errors);
        }
    }
}
