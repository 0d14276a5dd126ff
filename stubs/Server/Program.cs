// Stand-in for the back-office web service (POST /ws/v1/FidEML/<Function>, a CodeUnitRequest in,
// {"return_value": "<text>"} out, errors as {"error":{"message":...}} with HTTP 400/404) and for
// Azure Maps route directions (GET /route/directions/json), on this machine. State lives in
// memory (Data.cs), loaded from seed.json beside the program. One console line per call.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Text.Json;
using ObroTra.Models;
using ObroTra.Server;

// Answers Azure Maps route directions with an estimate, not with a computed road route: the
// distance is a straight-line figure scaled up, the travel time comes from one fixed speed, and no
// traffic is applied.
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var app = builder.Build();

var seedPath = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var db = State.Load(seedPath);
Console.WriteLine($"seed {seedPath}: {db.Members.Count} members, {db.Items.Count} items, {db.SalesDocuments.Count} sales documents");

var inv = CultureInfo.InvariantCulture;
var output = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
string Text(object value) => JsonSerializer.Serialize(value, output);
string Money(decimal value) => value.ToString("0.00", inv);
decimal Dec(string text) => decimal.TryParse(text, NumberStyles.Number, inv, out var d) ? d : 0;
static Exception Fail(int status, string message) => new ServiceError(status, message);
Member Member(string key) => db.Find(key) ?? throw Fail(404, $"Customer '{key}' does not exist.");
bool Same(string a, string b) => string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
string NewPassword() => new string(Enumerable.Range(0, 10).Select(_ => "ABCDEFGHJKMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz23456789"[Random.Shared.Next(54)]).ToArray());
void Mail(string to, string text) => Console.WriteLine($"    [e-mail to {to}] {text}");
DateTime FiscalYearStart() => new(DateTime.Today.Month >= 7 ? DateTime.Today.Year : DateTime.Today.Year - 1, 7, 1);
// A company member's documents: its own and those it is billed for.
IEnumerable<SalesDocument> Company(Member m) => db.SalesDocuments.Where(d => d.CustomerNo == m.CustomerNo || d.BillToCustomer == m.CustomerNo);
void CheckEmail(string email, Member self)
{
    if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) throw Fail(400, "A valid e-mail address is required.");
    if (db.Members.Any(o => o != self && Same(o.Email, email))) throw Fail(400, $"The e-mail address {email} is already used by another account.");
}
void CheckShop(string shop)
{
    if (!string.IsNullOrEmpty(shop) && !Store.GetList().Any(x => x.Code == shop)) throw Fail(400, $"Unknown store '{shop}'.");
}

var functions = new Dictionary<string, Func<CodeUnitRequest, string>>(StringComparer.OrdinalIgnoreCase)
{
    // --- sign-in and passwords (AuthenticationService) ---
    ["Authentication"] = r =>
    {
        var m = db.Find(r.pEmail) ?? throw Fail(404, $"No account for '{r.pEmail}'.");
        if (m.Password != r.pPassword) throw Fail(400, "Wrong password.");
        m.DeviceID = r.pDeviceID;
        return Text(m.ToUser());
    },
    ["Disconnection"] = r => { Member(r.pCustomerNo).DeviceID = null; return "true"; },
    ["CheckConnexion"] = r => (db.Find(r.pCustomerNo) is { } m && m.Password == r.pPassword) ? "true" : "false",
    ["RetrievePassword"] = r =>
    {
        var m = db.Find(r.pEmail) ?? throw Fail(404, $"No account for '{r.pEmail}'.");
        if (!Same(m.Question1, r.pQuestion1) || !Same(m.Question2, r.pQuestion2) || !Same(m.Question3, r.pQuestion3))
            throw Fail(400, "The answers to the security questions do not match.");
        m.Password = NewPassword();
        Mail(m.Email, $"Your new password: {m.Password}");
        return "true";
    },

    // --- catalogue and cart (CartService) ---
    ["GetItemCategory"] = r => Text(db.Categories),
    ["GetItem"] = r =>
    {
        var item = db.Items.FirstOrDefault(i => Same(i.ItemNo, r.pItemNo) || Same(i.EAN, r.pItemNo))
            ?? throw Fail(404, $"Item '{r.pItemNo}' does not exist.");
        return Text(item.ToItem());
    },
    ["GetItems"] = r =>
    {
        IEnumerable<Item> found;
        if (!string.IsNullOrWhiteSpace(r.pCategory))
        {
            var ids = db.CategoryAndBelow(r.pCategory).ToHashSet();
            found = db.Items.Where(i => ids.Contains(i.Category));
        }
        else
        {
            var words = (r.pDescription ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            found = db.Items.Where(i => words.All(w => i.Description.Contains(w, StringComparison.OrdinalIgnoreCase) || Same(i.ItemNo, w) || Same(i.EAN, w)));
        }
        // pKey: the 0-based offset of the first item wanted.
        var key = int.TryParse(r.pKey, out var k) ? k : 0;
        var size = int.TryParse(r.pSize, out var s) && s > 0 ? s : 25;
        return Text(found.Skip(key).Take(size).Select(i => i.ToItem()));
    },
    ["CreateSalesOrder"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var shop = string.IsNullOrWhiteSpace(r.pFavoriteShop) ? m.Shop : r.pFavoriteShop;
        if (string.IsNullOrEmpty(shop)) throw Fail(400, "A pick-up store is required.");
        CheckShop(shop);
        List<JsonElement> cart;
        try { cart = JsonSerializer.Deserialize<List<JsonElement>>(string.IsNullOrWhiteSpace(r.pCart) ? "[]" : r.pCart); }
        catch (JsonException) { throw Fail(400, "The cart is not readable."); }
        if (cart == null || cart.Count == 0) throw Fail(400, "The cart is empty.");
        string Field(JsonElement e, string name) => e.EnumerateObject().FirstOrDefault(p => Same(p.Name, name)).Value is var v
            ? v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Number => v.GetRawText(), _ => null } : null;
        var lines = new List<SalesLine>();
        foreach (var row in cart)
        {
            if (row.ValueKind != JsonValueKind.Object) throw Fail(400, "The cart is not readable.");
            var item = db.Items.FirstOrDefault(i => Same(i.ItemNo, Field(row, "itemNo"))) ?? throw Fail(400, $"Item '{Field(row, "itemNo")}' does not exist.");
            var quantity = (int)Dec(Field(row, "quantity"));
            if (quantity <= 0) throw Fail(400, $"Quantity of item {item.ItemNo} must be at least 1.");
            var price = Dec(item.Price);
            lines.Add(new SalesLine(((lines.Count + 1) * 10000).ToString(inv), item.ItemNo, item.Description, quantity.ToString(inv),
                Money(price * quantity), Money(price), item.URL.FirstOrDefault() ?? item.Icon));
            item.Stock[shop] = Math.Max(0, item.Stock.GetValueOrDefault(shop) - quantity);
        }
        var total = Money(lines.Sum(l => Dec(l.Amount)));
        var order = new SalesDocument
        {
            DocumentNo = State.Next(db.SalesDocuments.Select(d => d.DocumentNo), $"SO-{DateTime.Today:yy}-", 4),
            Date = DateTime.Today.ToString("yyyy-MM-dd", inv), DocumentType = "Order", Amount = total, Remaining = total,
            Description = $"Pick-up at {Store.GetList().First(x => x.Code == shop).Name}", CustomerNo = m.CustomerNo, CustomerName = m.Name, Location = shop,
            DueDate = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd", inv), Open = true, BillToCustomer = m.CustomerNo,
            FinancePermissionNo = "", RegistrationNo = "", Lines = lines
        };
        db.SalesDocuments.Add(order);
        return order.DocumentNo;
    },

    // --- points (MemberPointService) ---
    ["GetMemberPointEntry"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.PointEntries.Where(e => e.CustomerNo == m.CustomerNo).OrderByDescending(e => e.Date).Select(e => e.ToEntry()));
    },
    ["TransferPoints"] = r =>
    {
        var from = Member(r.pCustomerNo);
        var to = db.Find(r.pToCustomerNo) ?? throw Fail(404, $"No member '{r.pToCustomerNo}' to transfer points to.");
        if (to == from) throw Fail(400, "Points cannot be transferred to your own account.");
        if (from.ClubCode != "VIB" || to.ClubCode != "VIB") throw Fail(400, "Points can only be transferred between VIB members.");
        if (r.pPoints <= 0) throw Fail(400, "The number of points must be positive.");
        if (r.pPoints > from.Balance) throw Fail(400, $"Not enough points: the balance is {from.Balance}.");
        var left = r.pPoints; // taken from the entries that expire first
        foreach (var e in db.PointEntries.Where(e => e.CustomerNo == from.CustomerNo && e.Remaining > 0).OrderBy(e => e.ExpirationDate))
        {
            var take = Math.Min(left, e.Remaining);
            e.Remaining -= take;
            left -= take;
            if (left == 0) break;
        }
        var today = DateTime.Today.ToString("yyyy-MM-dd", inv);
        var docNo = State.Next(db.PointEntries.Select(e => e.DocumentNo), $"TR-{DateTime.Today:yy}-", 4);
        db.PointEntries.Add(new PointEntry { CustomerNo = from.CustomerNo, DocumentNo = docNo, Date = today, EntryType = $"Transfer to {to.Name}", Remaining = 0, ExpirationDate = today });
        db.PointEntries.Add(new PointEntry { CustomerNo = to.CustomerNo, DocumentNo = docNo, Date = today, EntryType = $"Transfer from {from.Name}", Remaining = r.pPoints, ExpirationDate = DateTime.Today.AddYears(1).ToString("yyyy-MM-dd", inv) });
        from.Balance -= r.pPoints;
        to.Balance += r.pPoints;
        return from.Balance.ToString(inv);
    },

    // --- settings, events, notice (SettingsService) ---
    ["GetPicturesPath"] = r => Text(db.Paths),
    ["GetEvents"] = r => Text(db.Events
        .Where(e => string.IsNullOrEmpty(e.ClubCode) || Same(e.ClubCode, r.pClubCode))
        .Where(e => string.IsNullOrEmpty(e.Shop) || Same(e.Shop, r.pFavoriteShop) || Same(e.Shop, r.pNearestShop))
        .Select(e => new { e.Title, e.URL, e.HomeItemType })),
    ["GetNoticeControlData"] = r => Member(r.pCustomerNo).NoticeAccepted ? "false" : "true",
    ["AcceptNoticeControlData"] = r => { Member(r.pCustomerNo).NoticeAccepted = true; return "true"; },

    // --- sponsorship (SponsorshipService) ---
    ["GetSponsorship"] = r => Text(Member(r.pCustomerNo).Sponsorship),
    ["SendInvitation"] = r =>
    {
        var m = Member(r.pEmail);
        if (string.IsNullOrWhiteSpace(r.pSponsor) || !r.pSponsor.Contains('@')) throw Fail(400, "A valid e-mail address to invite is required.");
        if (db.Find(r.pSponsor) != null) throw Fail(400, $"{r.pSponsor} is already a member.");
        var remaining = (int)Dec(m.Sponsorship.Remaining);
        if (remaining <= 0) throw Fail(400, "No invitations left.");
        m.Sponsorship.Remaining = (remaining - 1).ToString(inv);
        Mail(r.pSponsor, $"{m.Name} invites you to join the club: sign up with sponsor {m.Email}.");
        return "true";
    },

    // --- vouchers (VoucherService) ---
    ["GetVouchers"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.Vouchers.Where(v => v.CustomerNo == m.CustomerNo).Select(v => new { v.VoucherNo, v.Amount, v.ExpirationDate, B64 = Barcode.Base64(v.VoucherNo) }));
    },

    // --- profile (ProfileService) ---
    ["GetProfile"] = r => Text(Member(r.pCustomerNo).ToUser()),
    ["ChangePassword"] = r =>
    {
        var m = Member(r.pCustomerNo);
        if (m.Password != r.pOldPassword) throw Fail(400, "The current password is wrong.");
        if (string.IsNullOrEmpty(r.pNewPassword) || r.pNewPassword.Length < 8) throw Fail(400, "The new password must have at least 8 characters.");
        m.Password = r.pNewPassword;
        return "true";
    },
    ["UpdateProfile"] = r =>
    {
        var m = Member(r.pCustomerNo);
        if (r.pEmail != null) CheckEmail(r.pEmail, m);
        CheckShop(r.pShop);
        void Set(string value, Action<string> set) { if (value != null) set(value); }
        Set(r.pSalutation, v => m.Salutation = v); Set(r.pName, v => m.Name = v); Set(r.pFirstName, v => m.FirstName = v);
        Set(r.pLastName, v => m.LastName = v); Set(r.pBirthDate, v => m.BirthDate = v); Set(r.pCountry, v => m.Country = v);
        Set(r.pAddress, v => m.Address = v); Set(r.pAddress2, v => m.Address2 = v); Set(r.pCity, v => m.City = v);
        Set(r.pNID, v => m.NID = v); Set(r.pBRC, v => m.BRC = v); Set(r.pPhone, v => m.Phone = v); Set(r.pShop, v => m.Shop = v);
        Set(r.pEmail, v => m.Email = v); Set(r.pPreferredLanguage, v => m.PreferredLanguage = v);
        if (!string.IsNullOrWhiteSpace(r.pQuestion1)) m.Question1 = r.pQuestion1;
        if (!string.IsNullOrWhiteSpace(r.pQuestion2)) m.Question2 = r.pQuestion2;
        if (!string.IsNullOrWhiteSpace(r.pQuestion3)) m.Question3 = r.pQuestion3;
        return "true";
    },
    ["GetPartners"] = r => Text(Member(r.pCustomerNo).Partners),
    ["AddPartner"] = r =>
    {
        var m = Member(r.pCustomerNo);
        if (string.IsNullOrWhiteSpace(r.pPartner)) throw Fail(400, "The partner's name is required.");
        if (m.Partners.Any(p => Same(p, r.pPartner))) throw Fail(400, $"{r.pPartner} is already a partner.");
        m.Partners.Add(r.pPartner.Trim());
        return "true";
    },

    // --- offered items, notifications, sign-up ---
    ["GetOfferedItems"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.OfferedItems.Where(o => o.CustomerNo == m.CustomerNo).Select(o => new { o.Key, o.ItemNo, o.ItemDescription, o.Sales, o.ValidityDate, o.Category }));
    },
    ["GetNotifications"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.Notifications.Where(n => n.CustomerNo == m.CustomerNo).Select(n => new { n.ID, n.Title, n.Description, n.Type }));
    },
    ["ReadNotification"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var n = db.Notifications.FirstOrDefault(x => x.CustomerNo == m.CustomerNo && Same(x.ID, r.pID)) ?? throw Fail(404, $"Notification '{r.pID}' does not exist.");
        db.Notifications.Remove(n);
        return "true";
    },
    ["CreateAccount"] = r =>
    {
        CheckEmail(r.pEmail, null);
        if (string.IsNullOrEmpty(r.pPassword)) throw Fail(400, "A password is required.");
        CheckShop(r.pShop);
        Member sponsor = null;
        if (!string.IsNullOrWhiteSpace(r.pSponsor)) sponsor = db.Find(r.pSponsor) ?? throw Fail(400, $"Sponsor '{r.pSponsor}' is not a member.");
        var m = new Member
        {
            CustomerNo = State.Next(db.Members.Select(x => x.CustomerNo).Concat(db.SalesDocuments.Select(x => x.CustomerNo)), "C0", 4),
            LoyalCardNo = State.Next(db.Members.Select(x => x.LoyalCardNo), "91", 8),
            Email = r.pEmail.Trim(), Password = r.pPassword, ClubCode = "VIB", Balance = 0,
            Salutation = r.pSalutation, FirstName = r.pFirstName, LastName = r.pLastName,
            Name = string.IsNullOrWhiteSpace(r.pName) ? $"{r.pFirstName} {r.pLastName}".Trim() : r.pName,
            BirthDate = r.pBirthDate, NID = r.pNID, BRC = r.pBRC, Address = r.pAddress, Address2 = r.pAddress2, City = r.pCity,
            Country = string.IsNullOrEmpty(r.pCountry) ? "MU" : r.pCountry, Phone = r.pPhone, Shop = string.IsNullOrEmpty(r.pShop) ? "PL" : r.pShop,
            PreferredLanguage = r.pPreferredLanguage ?? r.pLanguage ?? "en-US", Question1 = r.pQuestion1, Question2 = r.pQuestion2, Question3 = r.pQuestion3,
            CATLevel2 = "BRONZE", CATLevel3 = "", CATLevel4 = "", ChequeAllowed = "No", Deposit = "0", CreditLimit = "0", PaymentTerms = "CASH",
            Sponsor = sponsor?.CustomerNo ?? "", DeviceID = r.pDeviceID, NoticeAccepted = true, Sponsorship = new Sponsorship()
        };
        db.Members.Add(m);
        sponsor?.Sponsorship.Sponsors.Add(new Sponsor(m.CustomerNo, m.Name, DateTime.Today.ToString("yyyy-MM-dd", inv), "0"));
        Mail(m.Email, $"Welcome {m.Name}: customer no. {m.CustomerNo}, card no. {m.LoyalCardNo}.");
        return "true";
    },

    // --- purchases, credit, discounts (PurchaseService) ---
    ["GetSalesHeaders"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.SalesDocuments.Where(d => d.CustomerNo == m.CustomerNo && d.DocumentType != "Order").OrderByDescending(d => d.Date).Select(d => d.ToHeader()));
    },
    ["GetSalesLines"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var doc = Company(m).FirstOrDefault(d => Same(d.DocumentNo, r.pDocumentNo) && (string.IsNullOrEmpty(r.pDocumentType) || Same(d.DocumentType, r.pDocumentType)))
            ?? throw Fail(404, $"{r.pDocumentType} {r.pDocumentNo} does not exist.");
        return Text(doc.Lines);
    },
    ["GetSalesHeadersCompany"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(Company(m).Where(d => d.DocumentType != "Order").OrderBy(d => d.CustomerNo).ThenBy(d => d.Date).Select(d => d.ToHeader()));
    },
    ["GetSalesOrders"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.SalesDocuments.Where(d => d.CustomerNo == m.CustomerNo && d.DocumentType == "Order").OrderByDescending(d => d.Date).Select(d => d.ToHeader()));
    },
    ["GetCreditLimit"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var open = Company(m).Where(d => d.DocumentType == "Invoice" && Dec(d.Remaining) > 0).OrderBy(d => d.DueDate).Select(d => d.ToHeader()).ToList();
        return Text(new { Limit = m.CreditLimit ?? "0", PaymentTerms = m.PaymentTerms ?? "CASH", SalesHeaders = open });
    },
    ["GetCreditUpdatedLimit"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var due = Company(m).Where(d => d.DocumentType == "Invoice").Sum(d => Dec(d.Remaining));
        return Text(new Dictionary<string, string> { ["Limit"] = m.CreditLimit ?? "0", ["PaymentTerms"] = m.PaymentTerms ?? "CASH", ["Due Amount"] = Money(due) });
    },
    ["GetDiscounts"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var d = db.Discounts.FirstOrDefault(x => x.CustomerNo == m.CustomerNo) ?? throw Fail(404, $"No discount agreement for customer {m.CustomerNo}.");
        // Sales: invoiced to the company since the start of the fiscal year.
        var sales = Company(m).Where(x => x.DocumentType == "Invoice" && DateTime.Parse(x.Date, inv) >= FiscalYearStart()).Sum(x => Dec(x.Amount));
        return Text(new { d.Type, d.Bracket, d.Discount_Pct, d.Category, d.Mini, d.Maxi, d.Objective, Sales = Money(sales), d.Time, d.Code });
    },
    ["GetFiscalYearStartingDate"] = r => FiscalYearStart().ToString("yyyy-MM-dd", inv),
    ["GetDiscountValue"] = r =>
    {
        var m = Member(r.pCustomerNo);
        var d = db.Discounts.FirstOrDefault(x => x.CustomerNo == m.CustomerNo);
        var sales = Company(m).Where(x => x.DocumentType == "Invoice" && DateTime.Parse(x.Date, inv) >= FiscalYearStart()).Sum(x => Dec(x.Amount));
        return Text(new { DiscountValue = Money(d == null ? 0 : Math.Round(sales * Dec(d.Discount_Pct) / 100, 2)) });
    },
    ["GetSpecificDiscount"] = r =>
    {
        var m = Member(r.pCustomerNo);
        return Text(db.SpecificDiscounts.Where(s => s.CustomerNo == m.CustomerNo).Select(s => new { s.Vendor, s.Bracket, s.Type, s.Sales, s.Discount_Pct, s.Mini, s.Maxi }));
    },
};

IResult Error(int status, string message) =>
    Results.Text(Text(new { error = new { message } }), "application/json", statusCode: status);

app.MapPost("/ws/v1/FidEML/{function}", async (string function, HttpRequest http) =>
{
    var stamp = DateTime.Now.ToString("HH:mm:ss", inv);
    if (!functions.TryGetValue(function, out var handler))
    {
        Console.WriteLine($"{stamp} {function} -> 404 unknown function");
        return Error(404, $"Unknown function '{function}'.");
    }
    CodeUnitRequest request;
    try { request = await JsonSerializer.DeserializeAsync<CodeUnitRequest>(http.Body, State.Json) ?? new CodeUnitRequest(); }
    catch (JsonException e)
    {
        Console.WriteLine($"{stamp} {function} -> 400 unreadable request");
        return Error(400, "The request is not a readable CodeUnitRequest: " + e.Message);
    }
    var who = request.pCustomerNo ?? request.pEmail ?? "";
    try
    {
        string value;
        lock (db) value = handler(request);
        Console.WriteLine($"{stamp} {function} {who} -> 200 {(value.Length <= 60 ? value : $"({value.Length} chars)")}");
        return Results.Text(Text(new Dictionary<string, string> { ["return_value"] = value }), "application/json");
    }
    catch (ServiceError e)
    {
        Console.WriteLine($"{stamp} {function} {who} -> {e.Status} {e.Message}");
        return Error(e.Status, e.Message);
    }
    catch (Exception e)
    {
        Console.WriteLine($"{stamp} {function} {who} -> 500 {e.GetType().Name}: {e.Message}");
        return Error(500, e.Message);
    }
});

// Azure Maps route directions: a length and travel time from the two positions of the query.
app.MapGet("/route/directions/json", (HttpRequest http) =>
{
    var stamp = DateTime.Now.ToString("HH:mm:ss", inv);
    var query = http.Query["query"].ToString();
    // Only checks that a subscription key is present. The real Azure Maps service also answers 401
    // to a key it does not recognise, while this stub accepts any non-empty value.
    if (string.IsNullOrEmpty(http.Query["subscription-key"]))
    {
        Console.WriteLine($"{stamp} route {query} -> 401 no subscription key");
        return Results.Text(Text(new { error = new { code = "401 Unauthorized", message = "A subscription key is required." } }), "application/json", statusCode: 401);
    }
    // Each query position is split into latitude and longitude. A position counts only if it has
    // exactly two numbers within ±90 and ±180. The real service routes along roads between these
    // positions, while the stub only measures the distance between them.
    var points = query.Split(':').Select(p => p.Split(',')).ToArray();
    double[] Position(string[] p) => p.Length == 2 && double.TryParse(p[0], NumberStyles.Float, inv, out var lat) && double.TryParse(p[1], NumberStyles.Float, inv, out var lon)
        && Math.Abs(lat) <= 90 && Math.Abs(lon) <= 180 ? new[] { lat, lon } : null;
    var positions = points.Select(Position).ToArray();
    if (positions.Length < 2 || positions.Any(p => p == null))
    {
        Console.WriteLine($"{stamp} route {query} -> 400 bad query");
        return Results.Text(Text(new { error = new { code = "400 BadRequest", message = "query must be lat,lon:lat,lon." } }), "application/json", statusCode: 400);
    }
    double Radians(double degrees) => degrees * Math.PI / 180;
    double meters = 0;
    // Adds up the great-circle (haversine) distance of each leg, using a mean Earth radius of
    // 6371008.8 m. For example, two points one degree of latitude apart come to about 111,195 m.
    // The real route directions measure the length along the road network instead.
    for (var i = 1; i < positions.Length; i++)
    {
        double lat1 = Radians(positions[i - 1][0]), lat2 = Radians(positions[i][0]), dLat = lat2 - lat1, dLon = Radians(positions[i][1] - positions[i - 1][1]);
        var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        meters += 2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }
    // Scales the straight-line length by 1.3 and rounds it to whole metres, so 10,000 m straight
    // becomes 13,000 m. The real service returns the actual road length.
    var length = (int)Math.Round(meters * 1.3); // roads are longer than the straight line
    // The travel time is the length divided by 50 km/h, which is about 13.889 m/s. For example,
    // 13,000 m gives 936 s. The real service works this out from road speeds and, on request,
    // traffic, so it reports delays. Here trafficDelayInSeconds is always 0.
    var seconds = (int)Math.Round(length / (50000.0 / 3600)); // at 50 km/h
    var departure = DateTimeOffset.Now;
    Console.WriteLine($"{stamp} route {query} -> 200 {length} m, {seconds} s");
    // Returns only routes[].summary. The real Azure Maps response also carries legs with their
    // points and other route details, which this stub leaves out.
    return Results.Text(Text(new
    {
        formatVersion = "0.0.12",
        routes = new[] { new { summary = new { lengthInMeters = length, travelTimeInSeconds = seconds, trafficDelayInSeconds = 0,
            departureTime = departure.ToString("yyyy-MM-ddTHH:mm:sszzz", inv), arrivalTime = departure.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:sszzz", inv) } } }
    }), "application/json");
});

app.Run();

/// <summary>An error the service answers: HTTP status and message.</summary>
public class ServiceError(int status, string message) : Exception(message)
{
    public int Status { get; } = status;
}
