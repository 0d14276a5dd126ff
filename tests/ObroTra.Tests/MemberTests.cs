/*
 * Opens each read-only page for a seeded private member or a seeded company member and checks the
 * values it prints. Every page is reached through Open, which signs in on a new device, opens the
 * side menu and taps one row, so no test depends on settings another test stored. The two members'
 * menus differ in size, so the same page can sit at different row numbers for each. Values are
 * read with Screens.Value, which returns the last match in the whole output unless a test first
 * narrows the output to one step.
 */
using System.Linq;
using Xunit;

namespace ObroTra.Tests
{
    /// <summary>
    /// The pages that show a member's data without changing it: card, purchases and orders, credit
    /// and company totals, discount, vouchers, points, offered items, events, brochure, promotions,
    /// stores, advantages, FAQ and About. Menu rows as the README's walk counts them.
    /// </summary>
    public class MemberTests : IClassFixture<ServerFixture>
    {
        private const string Anna = "anna.ramdin@example.com";
        private const string AnnaPassword = "Anna2026!";
        private const string Lagoon = "purchasing@lagoon-hotel.example.com";
        private const string LagoonPassword = "Lagoon2026!";

        private readonly ServerFixture _server;

        public MemberTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Runs the sign-in lines, "menu", the row tap and then any further lines, on a fresh data
        /// folder at the default GPS position.
        /// </summary>
        private string Open(string email, string password, int menuRow, params string[] then)
        {
            return _server.Run(_server.NewDevice(), Input.As(email, password, new[] { "menu", "tap ItemSelectedCommand #" + menuRow }.Concat(then).ToArray()));
        }

        [Fact]
        public void CardShowsTheNumberBalanceAndForACompanyItsCredit()
        {
            // Row 2 is the card page for both members.
            var vib = Open(Anna, AnnaPassword, 2);
            var vic = Open(Lagoon, LagoonPassword, 2);

            Assert.Equal("PAGE MainPage > CardPage (CardViewModel)", Screens.Last(vib));
            Assert.Equal("9100000001", Screens.Value(vib, "LoyalCardNo"));
            Assert.Equal("1250", Screens.Value(vib, "Balance"));
            // The private member has no credit, so AvailableCredit is printed empty.
            Assert.Equal("", Screens.Value(vib, "AvailableCredit"));
            Assert.Equal("50000", Screens.Value(vic, "CreditLimit"));
            Assert.Equal("29880.00", Screens.Value(vic, "TotalSales"));
            // Available credit is the limit less total sales: 50000 − 29880.00 = 20,120.00,
            // printed with a thousands separator, unlike the two values it comes from.
            Assert.Equal("20,120.00", Screens.Value(vic, "AvailableCredit"));
        }

        [Fact]
        public void PurchaseHistoryAndOrdersListTheMembersDocumentsWithTheirLines()
        {
            // Row 8 lists invoices and row 9 lists orders; the second tap opens the second invoice
            // and the first order.
            var invoices = Open(Anna, AnnaPassword, 8, "tap ItemSelectedCommand #2");
            var orders = Open(Anna, AnnaPassword, 9, "tap ItemSelectedCommand #1");

            // Step keeps only what followed the row-8 tap, so the list's row count and rows are
            // not mixed with the detail page printed after it.
            var list = Screens.Step(invoices, "tap ItemSelectedCommand #8");
            Assert.Contains("  SalesHeaders: 2 rows", list);
            Assert.Contains("#1 DocumentNo = INV-26-0215;", list);
            Assert.Contains("#2 DocumentNo = INV-26-0101;", list);
            var detail = Screens.Step(invoices, "tap ItemSelectedCommand #2");
            Assert.Contains("#1 LineNo = 10000; ItemNo = 2001; Description = Non-stick frying pan 28 cm; Quantity = 2; Amount = 2580.00;", detail);
            Assert.Contains("#2 LineNo = 20000; ItemNo = 2003;", detail);
            // Value skips row lines, which start with "#n" after trimming, so this is the
            // document's own Amount field, not a line's amount.
            Assert.Equal("4470.00", Screens.Value(detail, "Amount"));
            Assert.Contains("#1 DocumentNo = SO-26-0007; Date = 2026-12-01; DocumentType = Order;", orders);
            Assert.Contains("#1 LineNo = 10000; ItemNo = 3001; Description = Teak garden chair; Quantity = 2;", Screens.Step(orders, "tap ItemSelectedCommand #1"));
        }

        [Fact]
        public void CreditLimitAndCompanyTotalsComeFromTheCompanysInvoices()
        {
            // For the company, row 10 is the credit page and row 12 the company totals; for the
            // private member, row 10 is the points history.
            var credit = Open(Lagoon, LagoonPassword, 10);
            var company = Open(Lagoon, LagoonPassword, 12, "tap ItemSelectedCommand #1");

            Assert.Contains("  SalesHeaders: 3 rows", credit);
            Assert.Equal("50,000.00", Screens.Value(credit, "LimitCredit"));
            Assert.Equal("29,880.00", Screens.Value(credit, "CustomerPurchase"));
            // 50,000.00 − 29,880.00 = 20,120.00, the same remaining credit the card page shows.
            Assert.Equal("20,120.00", Screens.Value(credit, "RemainingCredit"));
            Assert.Equal("30 DAYS", Screens.Value(credit, "PaymentTerms"));
            Assert.Contains("#1 DocumentNo = Lagoon Hotel Ltd; Date = 2026-11-12; Amount = 69,900.00;", company);
            Assert.Contains("#2 DocumentNo = Lagoon Hotel Spa; Date = 2026-11-20; Amount = 15,960.00;", company);
            // A company row is a total, not a document: it opens nothing.
            Assert.Equal("PAGE MainPage > PurchasePage (PurchaseViewModel)", Screens.Last(company));
        }

        [Fact]
        public void DiscountShowsTypePercentageAndSalesSinceTheFiscalYearStart()
        {
            // Row 11 of the company's menu is the discount page.
            var output = Open(Lagoon, LagoonPassword, 11);

            Assert.Equal("Reseller", Screens.Value(output, "Type"));
            Assert.Equal("7.50", Screens.Value(output, "Discount_Pct"));
            Assert.Equal("35,880.00", Screens.Value(output, "Sales"));
        }

        [Fact]
        public void VouchersAreEachMembersOwnWithABarcode()
        {
            // The vouchers page is row 14 for the private member and row 13 for the company, which
            // has no vouchers.
            var anna = Open(Anna, AnnaPassword, 14);
            var lagoon = Open(Lagoon, LagoonPassword, 13);

            Assert.Contains("  Vouchers: 2 rows", anna);
            // The barcode image is checked only by the start of its base64 text.
            Assert.Contains("#1 VoucherNo = VO-26-0001; Amount = 500.00; ExpirationDate = 2027-01-31; B64 = iVBOR", anna);
            Assert.Contains("#2 VoucherNo = VO-26-0002; Amount = 250.00; ExpirationDate = 2027-03-31; B64 = iVBOR", anna);
            Assert.Contains("  Vouchers: 0 rows", lagoon);
        }

        [Fact]
        public void PointsHistoryListsTheMembersEntriesAndBalance()
        {
            // Row 10 for the private member is the points history; its balance matches the 1250
            // shown on the card.
            var output = Open(Anna, AnnaPassword, 10);

            Assert.Equal("1250", Screens.Value(output, "Balance"));
            Assert.Contains("  MemberPointEntries: 4 rows", output);
            Assert.Contains("#2 DocumentNo = BDAY-26-0001; Date = 2026-04-12; EntryType = Birthday; Remaining = 350;", output);
        }

        [Fact]
        public void OfferedItemsAreTheMembersOwn()
        {
            // Row 13 for the private member; a third offer in the data belongs to someone else and
            // must not appear.
            var output = Open(Anna, AnnaPassword, 13);

            Assert.Contains("  OfferedItems: 2 rows", output);
            Assert.Contains("#1 Key = OF-0001; ItemNo = 3002;", output);
            Assert.Contains("#2 Key = OF-0002; ItemNo = 2001;", output);
            Assert.DoesNotContain("OF-0003", output);
        }

        [Fact]
        public void EventsAreFilteredByClubAndFavouriteStore()
        {
            // Events are row 15 for the private member and row 14 for the company; only the
            // company sees the trade entry and the store-specific one.
            var vib = Open(Anna, AnnaPassword, 15);
            var vic = Open(Lagoon, LagoonPassword, 14);

            Assert.Contains("  Events: 2 rows", vib);
            Assert.Contains("Title = Double points on garden tools until 31 December;", vib);
            Assert.DoesNotContain("Grand Baie opens late", vib);
            Assert.Contains("  Events: 3 rows", vic);
            Assert.Contains("Title = Trade customers: the 2027 catalogue;", vic);
            Assert.Contains("Title = Grand Baie opens late on Fridays;", vic);
        }

        [Fact]
        public void BrochureAndPromotionsShowTheServicesAddresses()
        {
            var brochure = Open(Anna, AnnaPassword, 16);
            // OpenUriCommand on the promotions page opens the shop's sale listing, which is a
            // different address from the page's own URL.
            var promo = Open(Anna, AnnaPassword, 18, "tap OpenUriCommand");

            Assert.Equal("https://www.homestore.example/brochure/december-2026.pdf", Screens.Value(brochure, "URL"));
            Assert.Equal("https://www.homestore.example/promotions", Screens.Value(promo, "URL"));
            Assert.Contains("OPEN https://www.homestore.example/shop?swoof=1&onsales=salesonly", promo);
        }

        [Fact]
        public void StoresShowRouteTimesFromThePhonesPositionAndContacts()
        {
            // Row 19 lists the stores and the second store is opened, then its phone and email are
            // tapped; the same lines then run from two positions.
            var lines = Input.As(Anna, AnnaPassword, "menu", "tap ItemSelectedCommand #19", "tap ItemSelectedCommand #2",
                "tap PhoneSelectedCommand", "tap EmailSelectedCommand");
            // The first position equals Run's default and the second is 1.2 km from the store, so
            // only the route distance and time differ between the two outputs.
            var portLouis = _server.RunAt(_server.NewDevice(), "-20.16,57.50", lines);
            var curepipe = _server.RunAt(_server.NewDevice(), "-20.31,57.52", lines);

            Assert.Contains("Route = 22.9 km - 27 min", portLouis);
            Assert.Contains("Route = 1.2 km - 1 min", curepipe);
            // The store's phone and email open as tel: and mailto: links.
            Assert.Contains("OPEN tel:+2306700002", curepipe);
            Assert.Contains("OPEN mailto:curepipe@homestore.example", curepipe);
        }

        [Fact]
        public void AdvantagesFaqAndAboutOpenWithTheirEntries()
        {
            // Rows 20, 25 and 27 of the private member's 27-row menu; each row count checked below
            // is the number of entries that page lists.
            var advantages = Open(Anna, AnnaPassword, 20);
            var faq = Open(Anna, AnnaPassword, 25);
            var about = Open(Anna, AnnaPassword, 27);

            Assert.Contains("  Items: 8 rows", advantages);
            Assert.Contains("  Items: 12 rows", faq);
            Assert.Equal("2.5.0", Screens.Value(about, "Version"));
        }
    }
}
