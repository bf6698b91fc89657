/*
 * Defines the enumerations Branch stores for its type, features, modules, application type, report
 * format, sign-in screen and minimiser. AppFeature and Feature give each member its own power of
 * two, so one value can hold several members at once. The rest are single choices with explicit or
 * sequential numbers. In the auto-numbered ones, inserting a member shifts the numbers of every
 * member after it.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


// ReSharper disable InconsistentNaming
namespace BrameTix.Interfaces.Models.Branch
{
    /// <summary>
    /// None = 0 is the empty set. Members double from 1 to 134217728, so a test such as (value
    /// &amp; QRCode) != 0 picks out one feature.
    /// </summary>
    public enum AppFeature {
        None = 0,
        JoinOnline = 1,
        TodaysClasses = 2,
        RegistrationForm = 4,
        ForthcomingBookings = 8,
        WeeklyTimetable = 16,
        SessionTimetable = 32,
        FacilityTimetable = 64,
        TasterSessions = 128,
        HowToFindUs = 256,
        AttendanceLeaderboard = 512,
        MemberMessages = 1024,
        AchievementGallery = 2048,
        FreeText = 4096,
        QRCode = 8192,
        ShareAndInviteAFriend = 16384,
        RenewalPrompt = 32768,
        CurrentCapacity = 65536,
        JoinFriend = 131072,
        MemberPoints = 262144,
        PromoMembership = 524288,
        Shop = 1048576,
        ShowFacebook = 2097152,
        ShowTwitter = 4194304,
        ShowInstagram = 8388608,
        ShowYouTube = 16777216,
        ShowTikTok = 33554432,
        ShowShopify = 67108864,
        AttendanceStreak = 134217728,
    }

    public enum BranchType {
        DebitFinance = 0,
        SmartDebit = 1,
        Standard = 2,
        Root = 3,
        Reseller = 4,
        Referrer = 5,
    }

    /// <summary>
    /// Standard = 1 is a bit like the others, not a zero default. None = 0 holds no features, and
    /// NoExport = 33554432 is the highest bit.
    /// </summary>
    public enum Feature
    {
        None = 0,
        Standard = 1,
        Bookings = 2,
        Rota = 4,
        GoCardless = 8,
        HomeScreen = 16,
        EPos = 32,
        Attendance = 64,
        Sales = 128,
        PaymentCollections = 256,
        MailChimp = 512,
        MultiSite = 1024,
        AccountingDashboard = 2048,
        OtherDashboards = 4096,
        Reports = 8192,
        AdvancedAccounting = 16384,
        MemberLicenseDates = 32768,
        FaceRecognition = 65536,
        MemberAccountCreation = 131072,
        Automation = 262144,
        FacebookMarketing = 524288,
        Grades = 1048576,
        ZoomIntegration = 2097152,
        SalesTargetChart = 4194304,
        CustomApp = 8388608,
        CustomAttributesOnPortal = 16777216,
        NoExport = 33554432
    }

    public enum Module
    {
        Standard = 0,
        Bookings = 1,
    }

    /// <summary>
    /// Only Gym is numbered, and the rest follow in order: Golf is 2 and PersonalTrainer is 18.
    /// Reordering the lines changes their values.
    /// </summary>
    public enum ApplicationType
    {
        Gym = 1,
        Golf,
        Dance,
        Soccer,
        Vanilla,
        Association,
        MartialArts,
        Gymnastics,
        Swimming,
        Nurseries,
        Racquet,
        SubscriptionBox,
        Clinic,
        Wellness,
        HealthAndBeauty,
        Climbing,
        AfterSchoolClub,
        PersonalTrainer
    }

    public enum ReportFormat
    {
        PDF = 1,
        Word,
        Excel,
        PNG,
        XPS,
        CSV,
        Html5,
    }

    public enum SignInScreenFeature
    {
        None = 0,
        SignInNumPad = 1
    }

    public enum BranchMinimiser
    {
        None = 0,
        CMGo = 1,
        BasicPortal = 2,
    }
}
