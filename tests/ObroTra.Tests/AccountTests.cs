/*
 * Drives the app through sign-in, password recovery, sign-up, the privacy notice, the side menu
 * and the password change, then checks the printed screens, the alerts and the server log. Every
 * test types its lines through the class's single ServerFixture, so all tests here talk to one
 * server, and its log holds the calls of every test run so far in the class. Reusing one data
 * folder across runs keeps a phone's settings, so a new account or a remembered sign-in carries
 * into the next run on that phone. SignUp is internal so that ProfileTests can build its members
 * from the same form.
 */
using System.Linq;
using Xunit;

namespace ObroTra.Tests
{
    /// <summary>
    /// Sign-in, password recovery, sign-up, the privacy notice, the side menu and the password
    /// change, as a member types them on the device.
    /// </summary>
    public class AccountTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Screens.Last compares whole page lines, so these constants must match the device's
        /// output exactly, view model name included.
        /// </summary>
        private const string LoginPage = "PAGE LoginPage (LoginViewModel)";
        private const string HomePage = "PAGE MainPage > HomePage (HomeViewModel)";
        /// <summary>
        /// The service refuses a wrong password, wrong recovery answers and a replaced password
        /// with this same alert text.
        /// </summary>
        private const string ServiceError = "ALERT Service error: Your request could not be processed. Please check your details.";

        private readonly ServerFixture _server;

        public AccountTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void SignInShowsHomeWithTheMembersStore()
        {
            // Each member gets a new device, so neither sign-in sees settings stored by the other,
            // and each Shop value comes from that member's own sign-in.
            var vib = _server.Run(_server.NewDevice(), Input.SignIn("anna.ramdin@example.com", "Anna2026!"));
            var vic = _server.Run(_server.NewDevice(), Input.SignIn("purchasing@lagoon-hotel.example.com", "Lagoon2026!"));

            Assert.Equal(HomePage, Screens.Last(vib));
            Assert.Equal("PL", Screens.Value(vib, "Shop"));
            Assert.Equal(HomePage, Screens.Last(vic));
            Assert.Equal("GB", Screens.Value(vic, "Shop"));
        }

        [Fact]
        public void SignInRefusesEmptyFieldsAndAWrongPassword()
        {
            var phone = _server.NewDevice();
            // Tapping with both fields empty is stopped on the phone: the screen shows IsValid as
            // True and no Authentication call appears in the server log.
            var empty = _server.Run(phone, "tap SignInCommand");
            // On the same phone, a password that differs from the seeded one by one character is
            // refused by the service, and the phone stays on the login page.
            var wrong = _server.Run(phone, Input.SignIn("anna.ramdin@example.com", "Anna2025!"));

            Assert.Equal("True", Screens.Value(empty, "IsValid"));
            Assert.DoesNotContain("Authentication  ->", _server.ServerLog);
            Assert.Contains(ServiceError, Screens.Alerts(wrong));
            Assert.Equal(LoginPage, Screens.Last(wrong));
        }

        [Fact]
        public void ForgotPasswordSendsANewOneWhenTheAnswersMatch()
        {
            var phone = _server.NewDevice();
            // The sign-up form sets the answers Rex, Curepipe and Blue; this run's output is not
            // checked.
            _server.Run(phone, SignUp("Fiona", "fiona.forgot@example.com", "Fiona2026!"));

            // Two of the three answers differ, so recovery fails, the password page stays open and
            // IsValid is False.
            var wrong = _server.Run(phone, Recover("fiona.forgot@example.com", "Tom", "Curepipe", "Green"));
            // These answers differ from the stored ones only in letter case and surrounding
            // spaces, for example " rex" against Rex, so the comparison must keep ignoring both.
            var right = _server.Run(phone, Recover("fiona.forgot@example.com", " rex", "CUREPIPE", "  Blue"));
            // After a successful recovery the sign-up password is refused, which shows the
            // password was replaced and not just sent again.
            var old = _server.Run(phone, Input.SignIn("fiona.forgot@example.com", "Fiona2026!"));

            Assert.Contains(ServiceError, Screens.Alerts(wrong));
            Assert.Equal("PAGE PasswordPage (PasswordViewModel)", Screens.Last(wrong));
            Assert.Equal("False", Screens.Value(wrong, "IsValid"));
            Assert.Contains("ALERT Information: Your new password has been sent to your email address.", Screens.Alerts(right));
            Assert.Equal(LoginPage, Screens.Last(right));
            Assert.Contains(ServiceError, Screens.Alerts(old));
            Assert.Equal(LoginPage, Screens.Last(old));
        }

        [Fact]
        public void SignUpCreatesAMemberWhoCanSignIn()
        {
            var phone = _server.NewDevice();
            var signUp = _server.Run(phone, SignUp("Gina", "gina.new@example.com", "Gina2026!"));
            // Signing in on the same phone right after sign-up reaches the home page with no other
            // step in between.
            var signIn = _server.Run(phone, Input.SignIn("gina.new@example.com", "Gina2026!"));

            Assert.Contains("ALERT Success: Your account has been created. You can now sign in.", Screens.Alerts(signUp));
            Assert.Equal(LoginPage, Screens.Last(signUp));
            Assert.Equal(HomePage, Screens.Last(signIn));
        }

        [Fact]
        public void SignUpRefusesAShortPasswordMissingTermsAndAnInvalidEmail()
        {
            // The form is built without its final tap and without accepting the terms, and with a
            // 7-character password; the appended lines then fix one fault before each tap: the
            // password, then the terms, then the email.
            var form = SignUp("Hugo", "hugo.new@example.com", "Hugo26!").Where(x => x != "tap SignUpCommand" && x != "set Terms True");
            var output = _server.Run(_server.NewDevice(), form.Concat(new[]
            {
                "tap SignUpCommand",
                "set Password Hugo2026!",
                "tap SignUpCommand",
                "set Terms True",
                "set Email hugo.new@example",
                "tap SignUpCommand"
            }).ToArray());

            // Exactly three alerts in this order: the first tap, with both the password and the
            // terms wrong, reports only the password.
            Assert.Equal(new[]
            {
                "ALERT Error: The password must have at least 8 characters.",
                "ALERT Error: Please accept the terms and conditions.",
                "ALERT Error: Please enter a valid email address."
            }, Screens.Alerts(output));
            // None of the three refused taps may reach the server.
            Assert.DoesNotContain("CreateAccount hugo", _server.ServerLog);
            Assert.Equal("PAGE SignUpPage (SignUpViewModel)", Screens.Last(output));
        }

        [Fact]
        public void PrivacyNoticeIsAcceptedOnceThenProfileOpens()
        {
            var phone = _server.NewDevice();
            // The first sign-in of this seeded member shows the privacy notice; tapping
            // GoToProfileCommand accepts it and lands on the profile page.
            var first = _server.Run(phone, Input.SignIn("bruno.lamarque@example.com", "Bruno2026!").Append("tap GoToProfileCommand").ToArray());
            // A new device has no stored settings, so going straight to the home page shows that
            // the acceptance was kept by the server, not by the phone.
            var second = _server.Run(_server.NewDevice(), Input.SignIn("bruno.lamarque@example.com", "Bruno2026!"));

            Assert.Contains("PAGE MainPage > NoticePage (NoticeViewModel)", Screens.Pages(first));
            Assert.Equal("PAGE MainPage > ProfilePage (ProfileViewModel)", Screens.Last(first));
            Assert.Equal(HomePage, Screens.Last(second));
        }

        [Fact]
        public void SideMenuShowsTheClubsEntriesAndSignsOut()
        {
            // Rows are tapped by their number in the printed menu list; for the private member,
            // row 22 opens an external page.
            var vib = _server.Run(_server.NewDevice(), Input.As("anna.ramdin@example.com", "Anna2026!", "menu", "tap ItemSelectedCommand #22"));
            var vic = _server.Run(_server.NewDevice(), Input.As("purchasing@lagoon-hotel.example.com", "Lagoon2026!", "menu"));
            var phone = _server.NewDevice();
            // The staff member signs in with remember-me, then row 20 of the 21-row menu signs
            // out.
            var staff = _server.Run(phone, Input.SignIn("kevin.appadoo@homestore.example", "Staff2026!", true).Concat(new[] { "menu", "tap ItemSelectedCommand #20" }).ToArray());
            // A run with no input on the same phone starts at the login page, so signing out
            // dropped the remembered sign-in.
            var restart = _server.Run(phone);

            // Menu sizes differ by kind of member (27 rows for the private member, 23 for the
            // company, 21 for staff), so a row number used in one test points to a different page
            // for another member.
            Assert.Contains("  MenuItems: 27 rows", vib);
            Assert.Contains("Title = Transfer points;", vib);
            Assert.Contains("OPEN https://www.facebook.com/HomeStoreExample", vib);
            Assert.Contains("  MenuItems: 23 rows", vic);
            Assert.Contains("Title = Credit limit;", vic);
            Assert.DoesNotContain("Title = Transfer points;", vic);
            Assert.Contains("  MenuItems: 21 rows", staff);
            Assert.Contains("Title = Brochure;", staff);
            Assert.Equal(LoginPage, Screens.Last(staff));
            Assert.Equal(LoginPage, Screens.First(restart));
        }

        [Fact]
        public void ChangedPasswordSignsInAndTheOldOneIsRefused()
        {
            var phone = _server.NewDevice();
            _server.Run(phone, SignUp("Ivan", "ivan.change@example.com", "Ivan2026!"));
            // Row 6 holds the password change: a 6-character new password is refused first, then a
            // 9-character one is saved.
            var change = _server.Run(phone, Input.As("ivan.change@example.com", "Ivan2026!", "menu", "tap ItemSelectedCommand #6",
                "set OldPassword Ivan2026!", "set NewPassword Ivan27", "tap ChangePwdCommand",
                "set NewPassword Ivan2027!", "tap ChangePwdCommand"));
            var old = _server.Run(phone, Input.SignIn("ivan.change@example.com", "Ivan2026!"));
            var fresh = _server.Run(phone, Input.SignIn("ivan.change@example.com", "Ivan2027!"));

            // The refusal is a single alert that names both the current-password check and the
            // length rule.
            Assert.Equal(new[]
            {
                "ALERT Invalid password: Check your current password. The new password must have at least 8 characters.",
                "ALERT Success: Your password has been changed."
            }, Screens.Alerts(change));
            Assert.Contains(ServiceError, Screens.Alerts(old));
            Assert.Equal(HomePage, Screens.Last(fresh));
        }

        /// <summary>
        /// The sign-up form of a new member in Mauritius, answers Rex, Curepipe and Blue.
        /// </summary>
        internal static string[] SignUp(string firstName, string email, string password)
        {
            // Salutation, country and store are chosen by their position in each picker, so
            // reordering a list changes what this member gets; Recover must match the three
            // answers set here.
            return new[]
            {
                "tap GoToSignUpCommand",
                "set SelectedSalutation #1",
                "set FirstName " + firstName,
                "set LastName Tester",
                "set Email " + email,
                "set Password " + password,
                "set SelectedCountry #43",
                "set Address 1 Main Road",
                "set City Curepipe",
                "set Phone 57000000",
                "set SelectedStore #1",
                "set NID T0101900000000",
                "set Question1 Rex",
                "set Question2 Curepipe",
                "set Question3 Blue",
                "set Terms True",
                "tap SignUpCommand"
            };
        }

        /// <summary>
        /// Opens recovery from the login page and submits the email with three answers in the order
        /// of the questions.
        /// </summary>
        private static string[] Recover(string email, string answer1, string answer2, string answer3)
        {
            return new[]
            {
                "tap ForgotPwdCommand",
                "set UserName " + email,
                "set Question1 " + answer1,
                "set Question2 " + answer2,
                "set Question3 " + answer3,
                "tap RetrievePwdCommand"
            };
        }
    }
}
