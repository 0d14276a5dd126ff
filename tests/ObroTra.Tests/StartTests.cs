using System.Linq;
using Xunit;

namespace ObroTra.Tests
{
    /// <summary>
    /// The app's start (App.OnStart -> NavigationService.InitializeAsync): a member who signed in
    /// with "remember me" and whose account the service still accepts starts on the main screen,
    /// anyone else on the login page. Members (stubs/Server/seed.json): each test that changes the
    /// service's data uses a member no other test uses.
    /// </summary>
    public class StartTests : IClassFixture<ServerFixture>
    {
        private const string LoginPage = "PAGE LoginPage (LoginViewModel)";
        private const string HomePage = "PAGE MainPage > HomePage (HomeViewModel)";

        private readonly ServerFixture _server;

        public StartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void NewDeviceStartsOnLoginPage()
        {
            var output = _server.Run(_server.NewDevice());

            AssertPage(LoginPage, Screens.First(output), output);
        }

        [Fact]
        public void RememberedMemberStartsOnMainScreen()
        {
            var phone = _server.NewDevice();
            var signIn = _server.Run(phone, Input.SignIn("anna.ramdin@example.com", "Anna2026!", true));
            AssertPage(HomePage, Screens.Last(signIn), signIn);

            var restart = _server.Run(phone);

            AssertPage(HomePage, Screens.First(restart), restart);
        }

        [Fact]
        public void RememberedMemberWhoseCheckFailsStartsOnLoginPage()
        {
            var phone = _server.NewDevice();
            var signIn = _server.Run(phone, Input.SignIn("kevin.appadoo@homestore.example", "Staff2026!", true));
            AssertPage(HomePage, Screens.Last(signIn), signIn);

            // From another phone, the member gets a new password: the remembered one is refused.
            var recovery = _server.Run(_server.NewDevice(),
                "tap ForgotPwdCommand",
                "set UserName kevin.appadoo@homestore.example",
                "set Question1 Tiger",
                "set Question2 Rose Hill",
                "set Question3 Red",
                "tap RetrievePwdCommand");
            Assert.True(Screens.Pages(recovery).Contains("PAGE PasswordPage (PasswordViewModel)"), recovery);
            AssertPage(LoginPage, Screens.Last(recovery), recovery);

            var restart = _server.Run(phone);

            AssertPage(LoginPage, Screens.First(restart), restart);
        }

        private static void AssertPage(string expected, string actual, string output)
        {
            Assert.True(expected == actual, "expected " + expected + ", shown " + actual + ":\n" + output);
        }
    }
}
