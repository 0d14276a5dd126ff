/*
 * Signs up or signs in members and changes their data through the profile, partner, notification,
 * points transfer and sponsorship pages, then checks the alerts, later runs and the server log.
 * The tests' own members come from AccountTests.SignUp with a password made of the first name plus
 * a fixed suffix, so sign-up and the later sign-ins must agree. A count of server log lines covers
 * every test that has run on this class's shared server, so each such count relies on no other
 * test here making the same call. Reading a change back in a second run shows that the service or
 * the device folder kept it.
 */
using System.Linq;
using Xunit;

namespace ObroTra.Tests
{
    /// <summary>
    /// The jobs that change a member's data: profile, partners, notifications, points transfer and
    /// sponsorship. Each test signs up its own member or is the only one here to change a seeded one.
    /// </summary>
    public class ProfileTests : IClassFixture<ServerFixture>
    {
        private const string Anna = "anna.ramdin@example.com";
        private const string AnnaPassword = "Anna2026!";
        private const string Kevin = "kevin.appadoo@homestore.example";
        private const string KevinPassword = "Staff2026!";

        private readonly ServerFixture _server;

        public ProfileTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Runs the shared sign-up form on the given phone; the password built here is the one the
        /// test signs in with later.
        /// </summary>
        private string SignUp(string phone, string firstName, string email)
        {
            return _server.Run(phone, AccountTests.SignUp(firstName, email, firstName + "2026!"));
        }

        [Fact]
        public void ProfileSavesEditedFieldsAndRefusesAnEmptyNid()
        {
            var phone = _server.NewDevice();
            SignUp(phone, "Jade", "jade.profile@example.com");
            // Two taps are refused first, with an empty NID and then a 15-character NID; the
            // 14-character NID, the same length as the sign-up one, saves together with the other
            // edits, and row 26 ends the run.
            var edit = _server.Run(phone, Input.As("jade.profile@example.com", "Jade2026!", "menu", "tap ItemSelectedCommand #6",
                "set NID", "tap SetTermsCommand", "tap UpdateProfileCommand", "set NID J01019000000001", "tap UpdateProfileCommand",
                "set NID J0101900000000", "set Profile.Address 3 Royal Road", "set Profile.Phone 57111111", "set SelectedStore #3",
                "set DOB 1991-02-03", "set PreferredLanguage #2", "tap UpdateProfileCommand", "tap UpdateProfileCommand",
                "menu", "tap ItemSelectedCommand #26"));
            var again = _server.Run(phone, Input.As("jade.profile@example.com", "Jade2026!", "menu", "tap ItemSelectedCommand #6"));

            // Two refusals, an English success, then the restart notice and a success in French:
            // once the new language is saved, later alerts in the same run come in French.
            Assert.Equal(new[] { "ALERT Error: Profile update", "ALERT Error: Profile update", "ALERT Success: Profile update completed successfully.",
                "ALERT Redémarrage nécessaire: Veuillez redémarrer l'application pour appliquer la nouvelle langue.",
                "ALERT Succès: Mise à jour du profil effectuée avec succès." }, Screens.Alerts(edit));
            // Row 26 of the menu ends on the login page.
            Assert.Equal("PAGE LoginPage (LoginViewModel)", Screens.Last(edit));
            // The title of menu row 6 is read from the menu step only and cut at the first ";",
            // because a row line carries further fields after it; the title is now in French.
            Assert.Equal("Mon profil", Screens.Value(Screens.Step(again, "menu"), "#6 Title").Split(';')[0]);
            Assert.Contains("    Address = 3 Royal Road", again);
            Assert.Contains("    Phone = 57111111", again);
            // Store #3 of the picker gives the Shop value GB.
            Assert.Equal("GB", Screens.Value(again, "Shop"));
            Assert.Equal("1991-02-03", Screens.Value(again, "BirthDate"));
            Assert.Equal("fr-FR", Screens.Value(again, "PreferredLanguage"));
        }

        [Fact]
        public void CompanyProfileNeedsAValidBrc()
        {
            // A BRC of "12345" is refused and "C07012345" is accepted.
            var output = _server.Run(_server.NewDevice(), Input.As("purchasing@lagoon-hotel.example.com", "Lagoon2026!", "menu", "tap ItemSelectedCommand #6",
                "tap SetTermsCommand", "set Profile.BRC 12345", "tap UpdateProfileCommand", "set Profile.BRC C07012345", "tap UpdateProfileCommand"));

            Assert.Equal(new[] { "ALERT Error: Profile update", "ALERT Success: Profile update completed successfully." }, Screens.Alerts(output));
            // Exactly one UpdateProfile for this customer reaches the server, so the refused BRC
            // was stopped on the phone.
            Assert.Equal(1, _server.ServerLog.Split('\n').Count(x => x.Contains("UpdateProfile C10001")));
        }

        [Fact]
        public void PartnerIsAddedOnceAndListedAfterARestart()
        {
            var phone = _server.NewDevice();
            SignUp(phone, "Karl", "karl.partner@example.com");
            // Remember-me lets the later run on this phone start signed in, with no sign-in lines.
            var add = _server.Run(phone, Input.SignIn("karl.partner@example.com", "Karl2026!", true).Concat(new[]
            {
                "menu", "tap ItemSelectedCommand #6", "tap AddPartnerCommand",
                "set Profile.Partner Lea Tester", "tap AddPartnerCommand",
                "set Profile.Partner lea tester", "tap AddPartnerCommand"
            }).ToArray());
            var restart = _server.Run(phone, "menu", "tap ItemSelectedCommand #6");

            // The empty tap is refused on the phone, the first name is added without an alert, and
            // the same name in lower case is refused as a duplicate.
            Assert.Equal(new[]
            {
                "ALERT Error: Please enter the partner's card number or email address.",
                "ALERT Error: The partner could not be added."
            }, Screens.Alerts(add));
            // Carriage returns are removed because the expected text spans two output lines.
            Assert.Contains("  PartnerList: 1 rows\n    #1 Lea Tester", restart.Replace("\r", ""));
        }

        [Fact]
        public void ReadNotificationLeavesTheListAndTheService()
        {
            // Row 7 is the staff member's notifications; reading the first one removes it from the
            // list in the same run.
            var read = _server.Run(_server.NewDevice(), Input.As(Kevin, KevinPassword, "menu", "tap ItemSelectedCommand #7", "tap ReadNotificationCommand #1"));
            // A new device no longer lists the notification, so its read state is kept by the
            // service.
            var later = _server.Run(_server.NewDevice(), Input.As(Kevin, KevinPassword, "menu", "tap ItemSelectedCommand #7"));

            Assert.Contains("#1 ID = N0007; Title = Staff brochure;", Screens.Step(read, "tap ItemSelectedCommand #7"));
            Assert.Contains("  Notifications: 0 rows", Screens.Step(read, "tap ReadNotificationCommand"));
            Assert.Equal("PAGE MainPage > NotificationPage (NotificationViewModel)", Screens.Last(later));
            Assert.DoesNotContain("ID = N0007", later);
        }

        [Fact]
        public void TransferMovesPointsAndRefusesTooManyAnUnknownCardAndAnEmptyForm()
        {
            var phone = _server.NewDevice();
            SignUp(phone, "Liam", "liam.points@example.com");
            // Four taps: an empty form, 5000 points against a balance of 1250, an unknown card
            // number, then 50 points to the new member.
            var transfer = _server.Run(_server.NewDevice(), Input.As(Anna, AnnaPassword, "menu", "tap ItemSelectedCommand #11",
                "tap TransferPointsCommand",
                "set UserName liam.points@example.com", "set Points 5000", "tap TransferPointsCommand",
                "set UserName 9100009999", "set Points 50", "tap TransferPointsCommand",
                "set UserName liam.points@example.com", "tap TransferPointsCommand"));
            var received = _server.Run(phone, Input.As("liam.points@example.com", "Liam2026!", "menu", "tap ItemSelectedCommand #10"));

            var taps = Screens.Steps(transfer, "tap TransferPointsCommand");
            // The first two taps are refused on the phone with IsValid shown as True, so only the
            // last two reach the service, as the count of 2 checks.
            Assert.Equal("True", Screens.Value(taps[0], "IsValid"));
            Assert.Equal("True", Screens.Value(taps[1], "IsValid"));
            Assert.Equal(2, _server.ServerLog.Split('\n').Count(x => x.Contains("TransferPoints")));
            Assert.Equal(new[]
            {
                "ALERT Service error: Your request could not be processed. Please check your details.",
                "ALERT Success: Your points have been transferred."
            }, Screens.Alerts(transfer));
            // 1250 − 50 = 1200 points stay with the sender, and the new member's balance is the 50
            // received.
            Assert.Equal("1200", Screens.Value(transfer, "CustomerBalance"));
            Assert.Equal("50", Screens.Value(received, "Balance"));
        }

        [Fact]
        public void SponsorshipSendsAnInvitationAndRefusesAnInvalidAddress()
        {
            // Bruno accepts the privacy notice first (his first sign-in).
            var output = _server.Run(_server.NewDevice(), Input.As("bruno.lamarque@example.com", "Bruno2026!", "tap GoToProfileCommand",
                "menu", "tap ItemSelectedCommand #12",
                "set UserName not-an-address", "tap SendSponsorshipEmailCommand",
                "set UserName new.friend@example.com", "tap SendSponsorshipEmailCommand"));

            // Row 12 shows 5 remaining; the invalid address is refused without an alert and uses
            // none of them, and the valid one leaves 4.
            Assert.Equal("5", Screens.Value(Screens.Step(output, "tap ItemSelectedCommand #12"), "Remaining"));
            Assert.Equal("True", Screens.Value(Screens.Steps(output, "tap SendSponsorshipEmailCommand")[0], "IsValid"));
            Assert.Equal(new[] { "ALERT Success: The invitation has been sent." }, Screens.Alerts(output));
            Assert.Equal("4", Screens.Value(output, "Remaining"));
            // The server log records the invitation e-mail to the valid address.
            Assert.Contains("[e-mail to new.friend@example.com]", _server.ServerLog);
        }
    }
}
