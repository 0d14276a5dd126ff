// Stand-in for the back-office service's database: the shapes it stores and answers (named by
// the JSON property names of the app's src/Models classes) and the in-memory state, loaded from
// seed.json at start and changed by the calls for the life of the process.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObroTra.Server;

public class Member
{
    public string CustomerNo { get; set; }
    public string LoyalCardNo { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string ClubCode { get; set; }
    public int Balance { get; set; }
    public string Salutation { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string BirthDate { get; set; }
    public string NID { get; set; }
    public string BRC { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string Phone { get; set; }
    public string Shop { get; set; }
    public string PreferredLanguage { get; set; }
    public string Question1 { get; set; }
    public string Question2 { get; set; }
    public string Question3 { get; set; }
    public string CATLevel2 { get; set; }
    public string CATLevel3 { get; set; }
    public string CATLevel4 { get; set; }
    public string ChequeAllowed { get; set; }
    public string Deposit { get; set; }
    public string CreditLimit { get; set; }
    public string PaymentTerms { get; set; }
    public string Sponsor { get; set; }
    public string DeviceID { get; set; }
    public bool NoticeAccepted { get; set; }
    public List<string> Partners { get; set; } = new();
    public Sponsorship Sponsorship { get; set; }

    /// <summary>The app's User (src/Models/User.cs), with the card's barcode.</summary>
    public object ToUser() => new
    {
        CustomerNo, LoyalCardNo, Email, Password, ClubCode,
        Balance = Balance.ToString(CultureInfo.InvariantCulture),
        B64 = Barcode.Base64(LoyalCardNo),
        CATLevel2, CATLevel3, CATLevel4, ChequeAllowed, Deposit, CreditLimit,
        Salutation, Name, FirstName, LastName, BirthDate, NID, BRC, Address, Address2, City, Country,
        Phone, Shop, PreferredLanguage, Question1, Question2, Question3, Sponsor
    };
}

public record Category(string Code, string Description, string ID, string Icon, List<Category> Children);
public record Inventory(string Code, string Quantity);

public class Item
{
    public string ItemNo { get; set; }
    public string EAN { get; set; }
    public string Description { get; set; }
    public string Price { get; set; }
    public string Category { get; set; }
    public string Detail { get; set; }
    public string Icon { get; set; }
    public List<string> URL { get; set; } = new();
    public Dictionary<string, int> Stock { get; set; } = new();

    /// <summary>The app's Item (src/Models/Item.cs): stock as Inventory rows per store code.</summary>
    public object ToItem() => new
    {
        ItemNo, Description, Price, Detail, Icon, URL,
        Inventory = Stock.Select(s => new Inventory(s.Key, s.Value.ToString(CultureInfo.InvariantCulture))).ToList()
    };
}

public class PointEntry
{
    public string CustomerNo { get; set; }
    public string DocumentNo { get; set; }
    public string Date { get; set; }
    public string EntryType { get; set; }
    public int Remaining { get; set; }
    public string ExpirationDate { get; set; }

    public object ToEntry() => new { DocumentNo, Date, EntryType, Remaining = Remaining.ToString(CultureInfo.InvariantCulture), ExpirationDate };
}

public record Voucher(string CustomerNo, string VoucherNo, string Amount, string ExpirationDate);
public record Notification(string CustomerNo, string ID, string Title, string Description, string Type);
public record CarouselItem(string Title, string URL, int HomeItemType, string ClubCode, string Shop);
public record OfferedItem(string CustomerNo, string Key, string ItemNo, string ItemDescription, string Sales, string ValidityDate, string Category);
public record Discount(string CustomerNo, string Type, string Bracket, string Discount_Pct, List<string> Category, string Mini, string Maxi, string Objective, string Sales, string Time, string Code);
public record SpecificDiscount(string CustomerNo, string Vendor, string Bracket, string Type, string Sales, string Discount_Pct, string Mini, string Maxi);
public record PicturePath(string Brochure, string DefaultPicture, string Home, string Promo);
public record Sponsor(string No, string Name, string Date, string Points);

public class Sponsorship
{
    public string Points { get; set; } = "0";
    public string Remaining { get; set; } = "5";
    public List<Sponsor> Sponsors { get; set; } = new();
}

public record SalesLine(string LineNo, string ItemNo, string Description, string Quantity, string Amount, string UnitPrice, string Icon);

public class SalesDocument
{
    public string DocumentNo { get; set; }
    public string Date { get; set; }
    public string DocumentType { get; set; }
    public string Amount { get; set; }
    public string Description { get; set; }
    public string CustomerNo { get; set; }
    public string CustomerName { get; set; }
    public string Location { get; set; }
    public string Remaining { get; set; }
    public string DueDate { get; set; }
    public bool Open { get; set; }
    public string BillToCustomer { get; set; }
    public string FinancePermissionNo { get; set; }
    public string RegistrationNo { get; set; }
    public List<SalesLine> Lines { get; set; } = new();

    /// <summary>The app's SalesHeader (src/Models/SalesHeader.cs), with the document's barcode.</summary>
    public object ToHeader() => new
    {
        DocumentNo, Date, DocumentType, Amount, Description, CustomerNo, CustomerName, Location,
        Barcode = Barcode.Base64(DocumentNo), Remaining, DueDate, Open, BillToCustomer, FinancePermissionNo, RegistrationNo
    };
}

/// <summary>Everything the service knows; every access holds the lock of the State.</summary>
public class State
{
    public List<Member> Members { get; set; } = new();
    public List<Category> Categories { get; set; } = new();
    public List<Item> Items { get; set; } = new();
    public List<PointEntry> PointEntries { get; set; } = new();
    public List<Voucher> Vouchers { get; set; } = new();
    public List<Notification> Notifications { get; set; } = new();
    public List<SalesDocument> SalesDocuments { get; set; } = new();
    public List<CarouselItem> Events { get; set; } = new();
    public List<OfferedItem> OfferedItems { get; set; } = new();
    public List<Discount> Discounts { get; set; } = new();
    public List<SpecificDiscount> SpecificDiscounts { get; set; } = new();
    public PicturePath Paths { get; set; }

    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNameCaseInsensitive = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true
    };

    public static State Load(string path)
    {
        var state = JsonSerializer.Deserialize<State>(File.ReadAllText(path), Json);
        foreach (var member in state.Members) member.Sponsorship ??= new Sponsorship();
        return state;
    }

    /// <summary>A member by customer no., loyalty card no. or e-mail (case ignored).</summary>
    public Member Find(string key) => string.IsNullOrWhiteSpace(key) ? null : Members.FirstOrDefault(m =>
        string.Equals(m.CustomerNo, key.Trim(), StringComparison.OrdinalIgnoreCase) ||
        string.Equals(m.LoyalCardNo, key.Trim(), StringComparison.OrdinalIgnoreCase) ||
        string.Equals(m.Email, key.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>The category with that ID and every category below it.</summary>
    public IEnumerable<string> CategoryAndBelow(string id)
    {
        IEnumerable<Category> Walk(IEnumerable<Category> list) => list.SelectMany(c => new[] { c }.Concat(Walk(c.Children ?? new())));
        var root = Walk(Categories).FirstOrDefault(c => c.ID == id);
        return root == null ? Enumerable.Empty<string>() : Walk(new[] { root }).Select(c => c.ID);
    }

    /// <summary>Next number of a series: prefix plus one more than the highest number used.</summary>
    public static string Next(IEnumerable<string> used, string prefix, int digits)
    {
        var max = used.Where(u => u != null && u.StartsWith(prefix))
            .Select(u => long.TryParse(u.Substring(prefix.Length), out var n) ? n : 0).DefaultIfEmpty(0).Max();
        return prefix + (max + 1).ToString(new string('0', digits), CultureInfo.InvariantCulture);
    }
}
