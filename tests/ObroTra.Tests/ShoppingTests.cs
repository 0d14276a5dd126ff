/*
 * Runs a member's shopping flow on a device held by the server fixture and checks the text
 * transcript it produces. Each test creates a device and passes Input.As a script of taps, field
 * sets and back steps after the account details. Run returns one output string for the whole
 * script. Screens helpers then pull out the screen after a given step, the last page line, the
 * alerts or a named value. The assertions compare exact text, so the formats of page paths, row
 * counts and amounts all matter.
 */
using System.Linq;
using Xunit;

namespace ObroTra.Tests
{
    /// <summary>
    /// Home, scan, catalogue, item detail, cart and checkout, as a member taps them on the device.
    /// The cart lives on the phone, so each test has its own device.
    /// </summary>
    public class ShoppingTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The first four tests sign in with this account. The checkout test uses a different
        /// account.
        /// </summary>
        private const string Email = "anna.ramdin@example.com";
        private const string Password = "Anna2026!";

        private readonly ServerFixture _server;

        public ShoppingTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void HomeSearchesShowsCountsAndRefreshesOnReturn()
        {
            // Scans code 1002 on the home screen and opens the first result, then goes back twice.
            // It then searches a second code and finally opens and reads the first notification
            // before going back.
            var output = _server.Run(_server.NewDevice(), Input.As(Email, Password,
                "set Item 1002", "tap OnScanResultCommand", "tap ItemSelectedCommand #1", "back", "back",
                "set Item 10", "tap OnScanResultCommand",
                "tap GoToNotificationCommand", "tap ReadNotificationCommand #1", "back"));

            // The screen recorded right after sign-in shows the home page before any scan or read,
            // with three notifications.
            var home = Screens.Step(output, "tap SignInCommand");
            Assert.Equal("3", Screens.Value(home, "Notifications"));
            Assert.Contains("  Categories: 3 rows", home);
            Assert.Contains("#1 ItemNo = 1002; Description = Oak coffee table; Price = 6490.00;", output);
            Assert.Equal("True", Screens.Value(Screens.Step(output, "tap OnScanResultCommand"), "IsValid"));
            // The scan result stays on the home page as rows instead of opening another page.
            Assert.Equal("PAGE MainPage > HomePage (HomeViewModel)", Screens.Last(Screens.Step(output, "tap OnScanResultCommand")));
            var back = Screens.Step(output, "back");
            Assert.Equal("PAGE MainPage > HomePage (HomeViewModel)", Screens.Last(back));
            // Two is the starting three minus the one notification read before this return, so the
            // home screen reloads its counts when shown again.
            Assert.Equal("2", Screens.Value(back, "Notifications"));
            Assert.Contains("#1 ItemNo = 1002; Description = Oak coffee table; Icon", back);
        }

        [Fact]
        public void ScanOpensAKnownItemAndRefusesAnUnknownCode()
        {
            var output = _server.Run(_server.NewDevice(), Input.As(Email, Password,
                "tap GoToScanCommand", "set Result 6091000099999", "set Result 6091000020016"));

            // Only the unknown code raises an alert. The known code opens the detail page without
            // one.
            Assert.Equal(new[] { "ALERT Error: This item was not found." }, Screens.Alerts(output));
            Assert.Equal("PAGE MainPage > ItemDetailPage (ItemDetailViewModel)", Screens.Last(output));
            Assert.Equal("Non-stick frying pan 28 cm", Screens.Value(output, "Description"));
        }

        [Fact]
        public void CatalogueListsASubCategorysItems()
        {
            var output = _server.Run(_server.NewDevice(), Input.As(Email, Password,
                "menu", "tap ItemSelectedCommand #4", "tap CategorySelectedCommand #3", "tap CategorySelectedCommand #2"));

            var items = Screens.Step(output, "tap CategorySelectedCommand #2");
            Assert.Contains("  Items: 2 rows", items);
            Assert.Contains("#1 ItemNo = 3002; Description = Pruning shears;", items);
            Assert.Contains("#2 ItemNo = 3003; Description = Garden hose 20 m;", items);
        }

        [Fact]
        public void ItemDetailAddsItemsAndQuantitiesToTheCart()
        {
            // The item at code 2004 is opened and left without adding. Then 1002 is added once and
            // 2001 twice, which gives the three success alerts.
            var output = _server.Run(_server.NewDevice(), Input.As(Email, Password,
                "tap GoToScanCommand", "set Result 2004", "back", "set Result 1002", "tap AddToCartCommand", "back",
                "set Result 2001", "tap AddToCartCommand", "tap AddToCartCommand", "tap GoToCartCommand"));

            Assert.Equal("False", Screens.Value(Screens.Step(output, "set Result 2004"), "IsBusy"));
            Assert.Equal(3, Screens.Alerts(output).Count(x => x == "ALERT Success: The item has been added to your cart."));
            var cart = Screens.Step(output, "tap GoToCartCommand");
            Assert.Contains("#1 LineNo = 1; ItemNo = 1002; Description = Oak coffee table; Quantity = 1; Amount = 6,490.00;", cart);
            // 2001 at quantity 2 comes to 2,580.00, so the total is 6,490.00 + 2,580.00 =
            // 9,070.00.
            Assert.Contains("#2 LineNo = 2; ItemNo = 2001; Description = Non-stick frying pan 28 cm; Quantity = 2; Amount = 2,580.00;", cart);
            Assert.Equal("9,070.00", Screens.Value(cart, "Total"));
        }

        [Fact]
        public void CartChangesLinesAndChecksOutToAStore()
        {
            // Both runs share this device because the cart is kept on the phone.
            var phone = _server.NewDevice();
            var edit = _server.Run(phone, Input.As("kevin.appadoo@homestore.example", "Staff2026!",
                "tap GoToScanCommand", "set Result 1002", "tap AddToCartCommand", "back", "set Result 3002", "tap AddToCartCommand",
                "tap GoToCartCommand", "tap PlusQuantityCommand #2", "tap MinusQuantityCommand #1", "tap MinusQuantityCommand #2",
                "tap DeleteLineCommand #1", "tap DeleteCartCommand"));
            var order = _server.Run(phone, Input.As("kevin.appadoo@homestore.example", "Staff2026!",
                "tap GoToScanCommand", "set Result 3002", "tap AddToCartCommand", "tap AddToCartCommand", "tap GoToCartCommand",
                "tap CreateSalesOrderCommand", "set SelectedStore #2", "tap CreateSalesOrderCommand",
                "menu", "tap ItemSelectedCommand #9", "tap ItemSelectedCommand #1"));

            Assert.Equal("7,670.00", Screens.Value(Screens.Step(edit, "tap PlusQuantityCommand #2"), "Total"));
            Assert.Equal("7,670.00", Screens.Value(Screens.Step(edit, "tap MinusQuantityCommand #1"), "Total"));
            Assert.Equal("7,080.00", Screens.Value(Screens.Step(edit, "tap MinusQuantityCommand #2"), "Total"));
            Assert.Equal("590.00", Screens.Value(Screens.Step(edit, "tap DeleteLineCommand"), "Total"));
            Assert.Contains("  SalesLines: 0 rows", Screens.Step(edit, "tap DeleteCartCommand"));
            // The first checkout, made before a store is chosen, shows this error. The second,
            // made after choosing store 2, places the order.
            Assert.Contains("  Error = Choose a pick-up store.", order);
            var placed = Screens.Alerts(order).Single(x => x.StartsWith("ALERT Success: Your order "));
            // The alert splits into "ALERT", "Success:", "Your", "order" and then the number at
            // index 4.
            var number = placed.Split(' ')[4];
            var detail = Screens.Step(order, "tap ItemSelectedCommand #1");
            Assert.Equal(number, Screens.Value(detail, "DocumentNo"));
            Assert.Contains("#1 LineNo = 10000; ItemNo = 3002; Description = Pruning shears; Quantity = 2; Amount = 1180.00;", detail);
            Assert.Equal("Pick-up at Curepipe", Screens.Value(detail, "Description"));
        }
    }
}
