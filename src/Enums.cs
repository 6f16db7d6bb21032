using EvlaViaCore.Attribute;

namespace rental
{
    /// <summary>
    /// Explicit values start at 1, so a default zero value is not a valid kind.
    /// </summary>
    public enum ChartOfAccountKind : int
    {
        [EnumDescriptions("資産", "Asset")]
        Asset = 1,
        /// <summary>
        /// Liability
        /// </summary>
        [EnumDescriptions("負債", "Liability")]
        Liability = 2,
        /// <summary>
        /// Equity
        /// </summary>
        [EnumDescriptions("純資産", "Equity")]
        Equity = 3,
        /// <summary>
        /// Income
        /// </summary>
        [EnumDescriptions("収入", "Income")]
        Income = 4,
        /// <summary>
        /// Expense
        /// </summary>
        [EnumDescriptions("支出", "Expense")]
        Expense = 5
    }

    /// <summary>
    /// The second description text differs per member and is null for Rental, so code reading it
    /// must handle null.
    /// </summary>
    public enum AccountType : int
    {
        [EnumDescriptions("経費", "諸会費分割払")]
        Expense = 1,
        [EnumDescriptions("前受金", "有")]
        Deposit = 2,
        [EnumDescriptions("賃貸料", null)]
        Rental = 3,
        [EnumDescriptions("管理費", "一時金")]
        Management = 4,
        [EnumDescriptions("修繕積立金", "特別修繕積立金")]
        Maintenance = 5 
    }

    /// <summary>
    /// None is zero, so an unset value means the entry is only created manually.
    /// </summary>
    public enum EventGenerateType : int
    {
        [EnumDescriptions("手動で実行", null)]
        None = 0,
        /// <summary>
        /// Daily
        /// </summary>
        [EnumDescriptions("日次", null)]
        Daily = 1,
        /// <summary>
        /// Monthly
        /// </summary>
        [EnumDescriptions("月次", null)]
        Monthly = 2,
        /// <summary>
        /// Yearly
        /// </summary>
        [EnumDescriptions("年次", null)]
        Yearly = 3,
        /// <summary>
        /// Weekly
        /// </summary>
        [EnumDescriptions("週次", null)]
        Weekly = 4
    }
    public enum EventType : int
    {
        /// <summary>
        /// Flat
        /// </summary>
        Flat = 1,
        /// <summary>
        /// Car
        /// </summary>
        Car = 2
    }

    /// <summary>
    /// No explicit values are given, so members number from zero in declaration order and inserting
    /// one shifts every later value.
    /// </summary>
    public enum COAPaymentType : int
    {
        /// <summary>
        /// 住宅ローン
        /// </summary>
        [EnumDescriptions("住宅ローン返済", null)]
        Mortgage,
        [EnumDescriptions("住宅ローン返済(利息込)", null)]
        MortgageInterest,
        /// <summary>
        /// 借地料
        /// </summary>
        [EnumDescriptions("地代", null)]
        Land,
        [EnumDescriptions("固定資産税", null)]
        Rate,
        [EnumDescriptions("管理費", null)]
        Fee,
        [EnumDescriptions("保険", null)]
        Insurance,
        [EnumDescriptions("水道代", null)]
        Water,
        [EnumDescriptions("電気代", null)]
        Electric
    }

    /// <summary>
    /// Starts at 1, so zero is not a defined expense type.
    /// </summary>
    public enum ExpenseType : int
    {
        Normal = 1,
        Maintenance = 2
    }

    /// <summary>
    /// Standard is zero, so it is also the default for an unset field.
    /// </summary>
    public enum GLKind : int
    {
        Standard = 0,
    }

    /// <summary>
    /// The kind of a Listings row, stored as lst_type, so the numbers must not change. Bank is the
    /// same rows as BankAndCash: a mortgage bank is paid through its ListingsBank account.
    /// </summary>
    public enum ListingType : int
    {
        Area = 1,
        Sales = 2,
        SalesType = 3,
        BankAndCash = 4,
        Bank = BankAndCash,
        COAType = 5,
        CustomerLocationArea = 6,
        SickType = 7,
        SickPeriod = 8,
        Hospital = 9,
        CancerType = 10,
        DonationMethod = 11,
        DonationType = 12,
        CreditCardType = 13,
        /// <summary>
        /// A flat contact's department (FlatContact.flc_depart_auto_id).
        /// </summary>
        Department = 14
    }

}
