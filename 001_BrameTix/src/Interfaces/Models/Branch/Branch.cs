/*
 * Holds a branch's settings as a flat, bindable object. Every property wraps a private field. Its
 * setter compares the incoming value with the stored one, and only when they differ does it store
 * the value and then raise PropertyChanged with the property's own name. No getter derives a value
 * from another field, and no setter validates, converts or checks one setting against another.
 * Related settings, such as the trial dates and the in-trial flag, or the colour strings and
 * HasColors, therefore change independently. Listeners subscribe to PropertyChanged and get one
 * notification per actual change, in the order the assignments happen.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrameTix.Interfaces.Models.Branch
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that a binding or other listener can follow edits. A
    /// new instance holds the type defaults: strings and nullable values are null, numbers are
    /// zero, flags are false, and each enum holds its zero value.
    /// </summary>
    public class Branch : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for BranchId. It is 0 until assigned, and the class places no rule on its
        /// sign or uniqueness.
        /// </summary>
        private int _branchId;

        /// <summary>
        /// Defaults to BranchType.DebitFinance, the member with value 0, so an unassigned branch
        /// reads as that type rather than as unset.
        /// </summary>
        private BranchType _branchType;

        private string _name;

        private string _prefix;

        private string _companyName;

        private string _companyAddress;

        private string _companyOfficialName;

        private string _directDebitReference;

        private string _fastDDReference;

        private string _fastDDPlatinumRef;

        private string _style;

        private Guid _publicKey;

        private Guid _privateKey;

        /// <summary>
        /// Nullable, so "no date" is kept as null rather than as DateTime.MinValue. A new Branch
        /// starts with null here.
        /// </summary>
        private DateTime? _trialStart;

        private DateTime? _trialEnd;

        private DateTime? _paymentStartDate;

        /// <summary>
        /// Stored on its own and not computed from _trialStart and _trialEnd, so it can disagree
        /// with them unless callers keep all three in step.
        /// </summary>
        private bool _inTrial;

        private bool _useFreeText;

        private string _freeTextTitle;

        private bool _useMembershipTypes;

        private string _ddUserName;

        private string _ddPassword;

        private string _ddServiceUser;

        private string _dfcUserName;

        private string _dfcPassword;

        private string _dfcClubNumber;

        private string _companyEmail;

        private string _smsOriginator;

        private int? _languageId;

        private decimal _vatRate;

        /// <summary>
        /// A plain int rather than an enum, so any integer is accepted and no named set of values
        /// limits it.
        /// </summary>
        private int _swipeAction;

        /// <summary>
        /// Module has Standard = 0, so an unassigned branch reads as Standard.
        /// </summary>
        private Module _modules;

        private bool _useCreditBalance;

        private bool _allowNegativeBalance;

        private decimal _defaultCreditLimit;

        private ApplicationType _applicationType;

        private string _externalProviderWarning;

        private string _domain;

        private string _mobileDomain;

        /// <summary>
        /// A plain int that defaults to 0, unlike _onlineBookingLimit below, which can also be
        /// null.
        /// </summary>
        private int _onlineBookingTimetableLimit;

        private int _onlineBookingCancellationLimit;

        private int? _onlineBookingLimit;

        /// <summary>
        /// Feature members are separate powers of two, so this one field can hold several at once,
        /// combined with |.
        /// </summary>
        private Feature _feature;

        private string _timeZone;

        private string _culture;

        private string _country;

        private Iso3166Country _iso3166Country;

        private string _currencyCulture;

        private bool _showGoCardlessAd;

        private decimal _goCardlessSaving;

        private string _sroAddress;

        private string _mcaClubNo;

        private string _mcaClubRef;

        private string _twilioNumber;

        private string _telephone;

        private bool _transferred;

        private bool _onlineBookingAllowNonActives;

        private int _memberLimit;

        private string _sortCode;

        private string _accountNumber;

        private string _website;

        private bool _sendSMSAppointmentRemindersDefault;

        private bool _sendSMSBookingReminders;

        private bool _giftAid;

        /// <summary>
        /// TimeSpan defaults to zero length. Nothing here requires the start to come before
        /// _globalBookingEndTime.
        /// </summary>
        private TimeSpan _globalBookingStartTime;

        private TimeSpan _globalBookingEndTime;

        private int _bookingMinuteIncrements;

        private string _cancelReason;

        private string _cancelFurther;

        private DateTime? _cancelDate;

        /// <summary>
        /// Money amounts use decimal, which has no NaN or infinity, so every stored fee is a
        /// finite, exact base-ten value.
        /// </summary>
        private decimal _directDebitFee;

        private decimal _creditCardFee;

        private decimal _smsPriceAdjustment;

        private bool _bookingsPayLinkOnTrack;

        private int _accessControlTimeLimit;

        private BranchMinimiser _minimiser;

        private bool _autoGenerateLicenses;

        private string _terms;

        private int _fingerprintThreshold;

        private int _fingerprintMatcherThreshold;

        private bool _autoShutoff;

        /// <summary>
        /// A separate field from _primaryColor. Setting one neither updates the other nor raises a
        /// notification for it.
        /// </summary>
        private string _primaryColors;

        /// <summary>
        /// A stored flag, not derived from the colour strings below, so it keeps whatever value was
        /// last set, whatever those strings hold.
        /// </summary>
        private bool _hasColors;

        private string _primaryColor;

        private string _secondaryColor;

        private string _backgroundColor;

        private string _headerTopColor;

        private string _headerBottomColor;

        private string _sideLeftColor;

        private string _sideRightColor;

        private string _sideFontColor;

        private string _sideFontActiveColor;

        private string _extWebBackgroundColor;

        private string _extWebTextColor;

        private string _extWebTintBackColor;

        private string _extWebHighlightBackColor;

        private string _extWebTabBackColor;

        private string _headingColor;

        /// <summary>
        /// ReportFormat starts at PDF = 1, so a new Branch holds 0 here, which is not a named
        /// format until one is assigned.
        /// </summary>
        private ReportFormat _reportFormat;

        private bool _fixPayments;

        private string _fixPaymentSchedle;

        private AppFeature _appFeature;

        private SignInScreenFeature _signInScreenFeature;

        private string _appOptions;

        private string _companyDescription;

        private int? _capacity;

        private int? _monthlySalesTarget;

        private int _bookingAccessTimeLimit;

        private string _facebook;

        private string _twitter;

        private string _instagram;

        private string _youTube;

        private string _tikTok;

        private string _shopify;

        private int _minimumMemberAge;

        private DateTime? _termsAndConditionsVersionDate;

        private DateTime? _termsAndConditionsAcceptedDate;

        /// <summary>
        /// This flag and the two terms dates above are three independent fields. Setting the flag
        /// does not stamp the accepted date, and setting a date does not set the flag.
        /// </summary>
        private bool _termsAndConditionsAccepted;

        private string _siteUrl;

        private bool _isUsingSmartDebit;

        private bool _isUsingDfc;

        private bool _isSouthAfrica;

        private bool _smartDebitConfigured;

        private bool _dfcConfigured;

        private bool _usingPaymentMethods;

        private string _smsPrefix;

        private string _logo;

        private string _logoThumbnail;

        private string _logoHash;

        private bool _sendMarketingInviteWhenMemberAdded;

        private bool _sendMarketingInviteWhenMemberJoinedOnline;

        private bool _marketingComplianceManagedExternally;

        private bool _onlineBookingAllowWaitingList;

        private bool _onlineMultiSiteEnabled;

        private bool _canBookOnline;

        private int _publicMembershipTypes;

        private int _trustedBranches;

        private bool _isAddingProspects;

        private bool _isSellingMemberships;

        private bool _isCreatingTasks;

        private bool _isCreatingAppointments;

        private bool _isBookingClasses;

        private bool _isRegisteringAttendance;

        private bool _isSellingProducts;

        private bool _isSendingEmails;

        private bool _isSendingSMS;

        private bool _isUsingAutomation;

        private bool _deductSessionsOnBooking;

        private bool _showTrustedBranchBookings;

        private int _score;

        private string _applicationId;

        private string _iOSAppLink;

        private string _androidAppLink;

        /// <summary>
        /// Raised after the new value is already stored, on whichever thread called the setter.
        /// Handlers run synchronously before the setter returns, so a slow handler delays the
        /// caller. A handler that throws ends the caller's sequence of assignments, while leaving
        /// the new value in place.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName makes the compiler pass the calling member's name. A call from the
        /// BranchId setter therefore sends "BranchId", and a renamed property sends its new name
        /// with no edit here. A subclass can pass a name explicitly to announce a property it
        /// computes.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional operator reads the delegate once. With no subscribers nothing
            // is raised, and a subscriber removed on another thread between the check and the call
            // cannot cause a NullReferenceException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigning the value already held raises nothing. Assigning 42 twice to a Branch holding
        /// 0 sends one notification, for the first assignment only.
        /// </summary>
        public int BranchId
        {
            get { return _branchId; }
            set
            {
                // The guard keeps repeated assignments, such as a bulk copy from another Branch,
                // from flooding listeners. Only properties whose values actually differ raise an
                // event.
                if (_branchId != value)
                {
                    // Storing before notifying matters: a handler that reads BranchId back sees
                    // the new value. Swapping the two lines would hand listeners the old one.
                    _branchId = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Enum comparison uses the underlying int, so any cast integer, such as (BranchType)9, is
        /// stored and announced even though no member has that value.
        /// </summary>
        public BranchType BranchType
        {
            get { return _branchType; }
            set
            {
                if (_branchType != value)
                {
                    _branchType = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// String != compares content ordinally and is case-sensitive. Changing "Main" to "main"
        /// stores and raises, while assigning a different string object with identical characters
        /// raises nothing.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // null and the empty string differ here, so going from null to "" or back counts
                // as a change and raises.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// No trimming or normalising is done, so " ABC" and "ABC" are different values, and each
        /// reaches the field exactly as given.
        /// </summary>
        public string Prefix
        {
            get { return _prefix; }
            set
            {
                if (_prefix != value)
                {
                    _prefix = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CompanyName and CompanyOfficialName are separate fields. Nothing copies one into the
        /// other when one is empty.
        /// </summary>
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (_companyName != value)
                {
                    _companyName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CompanyAddress
        {
            get { return _companyAddress; }
            set
            {
                if (_companyAddress != value)
                {
                    _companyAddress = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CompanyOfficialName
        {
            get { return _companyOfficialName; }
            set
            {
                if (_companyOfficialName != value)
                {
                    _companyOfficialName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DirectDebitReference
        {
            get { return _directDebitReference; }
            set
            {
                if (_directDebitReference != value)
                {
                    _directDebitReference = value;
                    OnPropertyChanged();
                }
            }
        }

        public string FastDDReference
        {
            get { return _fastDDReference; }
            set
            {
                if (_fastDDReference != value)
                {
                    _fastDDReference = value;
                    OnPropertyChanged();
                }
            }
        }

        public string FastDDPlatinumRef
        {
            get { return _fastDDPlatinumRef; }
            set
            {
                if (_fastDDPlatinumRef != value)
                {
                    _fastDDPlatinumRef = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    _style = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Guid != compares the full value, so assigning a separately parsed Guid with the same
        /// value raises nothing.
        /// </summary>
        public Guid PublicKey
        {
            get { return _publicKey; }
            set
            {
                if (_publicKey != value)
                {
                    _publicKey = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Held and announced exactly like PublicKey. The notification carries only the name
        /// "PrivateKey", not the value, so listeners read the value from the object themselves.
        /// </summary>
        public Guid PrivateKey
        {
            get { return _privateKey; }
            set
            {
                if (_privateKey != value)
                {
                    _privateKey = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The lifted != on DateTime? treats two nulls as equal and treats null against any date as
        /// different. Setting null over null is silent, while clearing a date raises.
        /// </summary>
        public DateTime? TrialStart
        {
            get { return _trialStart; }
            set
            {
                // When both sides hold dates, only Ticks are compared and DateTimeKind is ignored.
                // A value with the same tick count but a different Kind raises nothing and leaves
                // the stored Kind unchanged.
                if (_trialStart != value)
                {
                    _trialStart = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Independent of TrialStart. The setter accepts an end before the start, and each date
        /// raises only its own notification.
        /// </summary>
        public DateTime? TrialEnd
        {
            get { return _trialEnd; }
            set
            {
                if (_trialEnd != value)
                {
                    _trialEnd = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The time-of-day part is kept as given, so a value that differs by a single tick still
        /// counts as a change and raises.
        /// </summary>
        public DateTime? PaymentStartDate
        {
            get { return _paymentStartDate; }
            set
            {
                if (_paymentStartDate != value)
                {
                    _paymentStartDate = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A listener bound to InTrial is not notified when TrialStart or TrialEnd change, since
        /// nothing here recomputes it.
        /// </summary>
        public bool InTrial
        {
            get { return _inTrial; }
            set
            {
                if (_inTrial != value)
                {
                    _inTrial = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool UseFreeText
        {
            get { return _useFreeText; }
            set
            {
                if (_useFreeText != value)
                {
                    _useFreeText = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Kept whatever UseFreeText holds, so turning that flag off does not clear the title.
        /// </summary>
        public string FreeTextTitle
        {
            get { return _freeTextTitle; }
            set
            {
                if (_freeTextTitle != value)
                {
                    _freeTextTitle = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool UseMembershipTypes
        {
            get { return _useMembershipTypes; }
            set
            {
                if (_useMembershipTypes != value)
                {
                    _useMembershipTypes = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DDUserName
        {
            get { return _ddUserName; }
            set
            {
                if (_ddUserName != value)
                {
                    _ddUserName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DDPassword
        {
            get { return _ddPassword; }
            set
            {
                if (_ddPassword != value)
                {
                    _ddPassword = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DDServiceUser
        {
            get { return _ddServiceUser; }
            set
            {
                if (_ddServiceUser != value)
                {
                    _ddServiceUser = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The three Dfc credentials are separate from the DD ones and from IsUsingDfc and
        /// DfcConfigured further down. None of these setters reads another field.
        /// </summary>
        public string DfcUserName
        {
            get { return _dfcUserName; }
            set
            {
                if (_dfcUserName != value)
                {
                    _dfcUserName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DfcPassword
        {
            get { return _dfcPassword; }
            set
            {
                if (_dfcPassword != value)
                {
                    _dfcPassword = value;
                    OnPropertyChanged();
                }
            }
        }

        public string DfcClubNumber
        {
            get { return _dfcClubNumber; }
            set
            {
                if (_dfcClubNumber != value)
                {
                    _dfcClubNumber = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stored without any check of its form.
        /// </summary>
        public string CompanyEmail
        {
            get { return _companyEmail; }
            set
            {
                if (_companyEmail != value)
                {
                    _companyEmail = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SmsOriginator
        {
            get { return _smsOriginator; }
            set
            {
                if (_smsOriginator != value)
                {
                    _smsOriginator = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// null and 0 are different values here. Going from null to 0 raises a notification, so
        /// consumers must handle the two cases apart.
        /// </summary>
        public int? LanguageId
        {
            get { return _languageId; }
            set
            {
                if (_languageId != value)
                {
                    _languageId = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// decimal == ignores trailing zeros, so 0.2m and 0.20m are equal. Assigning 0.20m over
        /// 0.2m raises nothing, and the field keeps 0.2m, whose ToString gives "0.2".
        /// </summary>
        public decimal VatRate
        {
            get { return _vatRate; }
            set
            {
                if (_vatRate != value)
                {
                    _vatRate = value;
                    OnPropertyChanged();
                }
            }
        }

        public int SwipeAction
        {
            get { return _swipeAction; }
            set
            {
                if (_swipeAction != value)
                {
                    _swipeAction = value;
                    OnPropertyChanged();
                }
            }
        }

        public Module Modules
        {
            get { return _modules; }
            set
            {
                if (_modules != value)
                {
                    _modules = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool UseCreditBalance
        {
            get { return _useCreditBalance; }
            set
            {
                if (_useCreditBalance != value)
                {
                    _useCreditBalance = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool AllowNegativeBalance
        {
            get { return _allowNegativeBalance; }
            set
            {
                if (_allowNegativeBalance != value)
                {
                    _allowNegativeBalance = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Keeps any decimal, negative values included, whatever UseCreditBalance and
        /// AllowNegativeBalance hold. The three balance settings are stored separately.
        /// </summary>
        public decimal DefaultCreditLimit
        {
            get { return _defaultCreditLimit; }
            set
            {
                if (_defaultCreditLimit != value)
                {
                    _defaultCreditLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// ApplicationType starts at Gym = 1 and counts up to PersonalTrainer = 18. Until assigned,
        /// this returns 0, which Enum.IsDefined reports as no member.
        /// </summary>
        public ApplicationType ApplicationType
        {
            get { return _applicationType; }
            set
            {
                if (_applicationType != value)
                {
                    _applicationType = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExternalProviderWarning
        {
            get { return _externalProviderWarning; }
            set
            {
                if (_externalProviderWarning != value)
                {
                    _externalProviderWarning = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Domain, MobileDomain, Website and SiteUrl are four independent strings. Setting one
        /// neither derives nor changes another.
        /// </summary>
        public string Domain
        {
            get { return _domain; }
            set
            {
                if (_domain != value)
                {
                    _domain = value;
                    OnPropertyChanged();
                }
            }
        }

        public string MobileDomain
        {
            get { return _mobileDomain; }
            set
            {
                if (_mobileDomain != value)
                {
                    _mobileDomain = value;
                    OnPropertyChanged();
                }
            }
        }

        public int OnlineBookingTimetableLimit
        {
            get { return _onlineBookingTimetableLimit; }
            set
            {
                if (_onlineBookingTimetableLimit != value)
                {
                    _onlineBookingTimetableLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        public int OnlineBookingCancellationLimit
        {
            get { return _onlineBookingCancellationLimit; }
            set
            {
                if (_onlineBookingCancellationLimit != value)
                {
                    _onlineBookingCancellationLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unlike the two int limits above, this one is nullable. A change from 5 to null, or from
        /// null to 0, raises, while null over null does not.
        /// </summary>
        public int? OnlineBookingLimit
        {
            get { return _onlineBookingLimit; }
            set
            {
                if (_onlineBookingLimit != value)
                {
                    _onlineBookingLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// One notification covers any number of bits changed at once. With Bookings | Rota stored
        /// (2 + 4 = 6), assigning Feature | GoCardless gives 14 and raises a single event for
        /// Feature, not one per bit.
        /// </summary>
        public Feature Feature
        {
            get { return _feature; }
            set
            {
                // Flags are compared as one whole integer, so assigning the same combination
                // written in another order, such as Rota | Bookings, is equal and silent.
                if (_feature != value)
                {
                    _feature = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Held as text. Nothing here parses it, so an unrecognised identifier is stored just like
        /// a valid one.
        /// </summary>
        public string TimeZone
        {
            get { return _timeZone; }
            set
            {
                if (_timeZone != value)
                {
                    _timeZone = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Culture
        {
            get { return _culture; }
            set
            {
                if (_culture != value)
                {
                    _culture = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Independent of Iso3166Country. Setting either one leaves the other as it was.
        /// </summary>
        public string Country
        {
            get { return _country; }
            set
            {
                if (_country != value)
                {
                    _country = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Change is detected with ReferenceEquals rather than with != or Equals. For a class
        /// instance, assigning the object already held raises nothing.
        /// </summary>
        public Iso3166Country Iso3166Country
        {
            get { return _iso3166Country; }
            set
            {
                // Because identity decides and content does not, a freshly loaded copy with the
                // same data is stored and raises a notification. Changing fields inside the held
                // instance raises nothing from this class.
                if (!ReferenceEquals(_iso3166Country, value))
                {
                    _iso3166Country = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CurrencyCulture
        {
            get { return _currencyCulture; }
            set
            {
                if (_currencyCulture != value)
                {
                    _currencyCulture = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ShowGoCardlessAd
        {
            get { return _showGoCardlessAd; }
            set
            {
                if (_showGoCardlessAd != value)
                {
                    _showGoCardlessAd = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// decimal keeps exact base-ten values, so 0.1m + 0.2m equals 0.3m here, which the same sum
        /// in double does not.
        /// </summary>
        public decimal GoCardlessSaving
        {
            get { return _goCardlessSaving; }
            set
            {
                if (_goCardlessSaving != value)
                {
                    _goCardlessSaving = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SROAddress
        {
            get { return _sroAddress; }
            set
            {
                if (_sroAddress != value)
                {
                    _sroAddress = value;
                    OnPropertyChanged();
                }
            }
        }

        public string MCAClubNo
        {
            get { return _mcaClubNo; }
            set
            {
                if (_mcaClubNo != value)
                {
                    _mcaClubNo = value;
                    OnPropertyChanged();
                }
            }
        }

        public string MCAClubRef
        {
            get { return _mcaClubRef; }
            set
            {
                if (_mcaClubRef != value)
                {
                    _mcaClubRef = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Phone numbers are kept as text, so a leading + or 0 is kept exactly. Nothing here
        /// formats or checks them.
        /// </summary>
        public string TwilioNumber
        {
            get { return _twilioNumber; }
            set
            {
                if (_twilioNumber != value)
                {
                    _twilioNumber = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Telephone
        {
            get { return _telephone; }
            set
            {
                if (_telephone != value)
                {
                    _telephone = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool Transferred
        {
            get { return _transferred; }
            set
            {
                if (_transferred != value)
                {
                    _transferred = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool OnlineBookingAllowNonActives
        {
            get { return _onlineBookingAllowNonActives; }
            set
            {
                if (_onlineBookingAllowNonActives != value)
                {
                    _onlineBookingAllowNonActives = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// An int with no bounds check, so 0 and negative values are stored like any other.
        /// </summary>
        public int MemberLimit
        {
            get { return _memberLimit; }
            set
            {
                if (_memberLimit != value)
                {
                    _memberLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Kept as a string, so leading zeros survive. As an int, "0012" would lose its first two
        /// digits.
        /// </summary>
        public string SortCode
        {
            get { return _sortCode; }
            set
            {
                if (_sortCode != value)
                {
                    _sortCode = value;
                    OnPropertyChanged();
                }
            }
        }

        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
                if (_accountNumber != value)
                {
                    _accountNumber = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Website
        {
            get { return _website; }
            set
            {
                if (_website != value)
                {
                    _website = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool SendSMSAppointmentRemindersDefault
        {
            get { return _sendSMSAppointmentRemindersDefault; }
            set
            {
                if (_sendSMSAppointmentRemindersDefault != value)
                {
                    _sendSMSAppointmentRemindersDefault = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool SendSMSBookingReminders
        {
            get { return _sendSMSBookingReminders; }
            set
            {
                if (_sendSMSBookingReminders != value)
                {
                    _sendSMSBookingReminders = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool GiftAid
        {
            get { return _giftAid; }
            set
            {
                if (_giftAid != value)
                {
                    _giftAid = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// TimeSpan equality compares ticks, so assigning TimeSpan.FromMinutes(90) over
        /// TimeSpan.FromHours(1.5) is equal and raises nothing.
        /// </summary>
        public TimeSpan GlobalBookingStartTime
        {
            get { return _globalBookingStartTime; }
            set
            {
                if (_globalBookingStartTime != value)
                {
                    _globalBookingStartTime = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Any TimeSpan is accepted, including one longer than a day or a negative one. No check
        /// ties it to GlobalBookingStartTime.
        /// </summary>
        public TimeSpan GlobalBookingEndTime
        {
            get { return _globalBookingEndTime; }
            set
            {
                if (_globalBookingEndTime != value)
                {
                    _globalBookingEndTime = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stored as given, and 0 is accepted here. Any caller that steps or divides by this value
        /// has to handle that case itself.
        /// </summary>
        public int BookingMinuteIncrements
        {
            get { return _bookingMinuteIncrements; }
            set
            {
                if (_bookingMinuteIncrements != value)
                {
                    _bookingMinuteIncrements = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CancelReason, CancelFurther and CancelDate are three independent fields. Setting a date
        /// neither requires nor fills in a reason.
        /// </summary>
        public string CancelReason
        {
            get { return _cancelReason; }
            set
            {
                if (_cancelReason != value)
                {
                    _cancelReason = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CancelFurther
        {
            get { return _cancelFurther; }
            set
            {
                if (_cancelFurther != value)
                {
                    _cancelFurther = value;
                    OnPropertyChanged();
                }
            }
        }

        public DateTime? CancelDate
        {
            get { return _cancelDate; }
            set
            {
                if (_cancelDate != value)
                {
                    _cancelDate = value;
                    OnPropertyChanged();
                }
            }
        }

        public decimal DirectDebitFee
        {
            get { return _directDebitFee; }
            set
            {
                if (_directDebitFee != value)
                {
                    _directDebitFee = value;
                    OnPropertyChanged();
                }
            }
        }

        public decimal CreditCardFee
        {
            get { return _creditCardFee; }
            set
            {
                if (_creditCardFee != value)
                {
                    _creditCardFee = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Accepts negative decimals as readily as positive ones. How the sign is applied is left
        /// to whoever reads it.
        /// </summary>
        public decimal SMSPriceAdjustment
        {
            get { return _smsPriceAdjustment; }
            set
            {
                if (_smsPriceAdjustment != value)
                {
                    _smsPriceAdjustment = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool BookingsPayLinkOnTrack
        {
            get { return _bookingsPayLinkOnTrack; }
            set
            {
                if (_bookingsPayLinkOnTrack != value)
                {
                    _bookingsPayLinkOnTrack = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A bare int with no unit attached. It is separate from BookingAccessTimeLimit further
        /// down, and neither setter reads the other.
        /// </summary>
        public int AccessControlTimeLimit
        {
            get { return _accessControlTimeLimit; }
            set
            {
                if (_accessControlTimeLimit != value)
                {
                    _accessControlTimeLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// BranchMinimiser.None is 0, so a new Branch reports None until assigned.
        /// </summary>
        public BranchMinimiser Minimiser
        {
            get { return _minimiser; }
            set
            {
                if (_minimiser != value)
                {
                    _minimiser = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool AutoGenerateLicenses
        {
            get { return _autoGenerateLicenses; }
            set
            {
                if (_autoGenerateLicenses != value)
                {
                    _autoGenerateLicenses = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Terms
        {
            get { return _terms; }
            set
            {
                if (_terms != value)
                {
                    _terms = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// FingerprintThreshold and FingerprintMatcherThreshold are separate ints. Neither setter
        /// compares or limits one against the other.
        /// </summary>
        public int FingerprintThreshold
        {
            get { return _fingerprintThreshold; }
            set
            {
                if (_fingerprintThreshold != value)
                {
                    _fingerprintThreshold = value;
                    OnPropertyChanged();
                }
            }
        }

        public int FingerprintMatcherThreshold
        {
            get { return _fingerprintMatcherThreshold; }
            set
            {
                if (_fingerprintMatcherThreshold != value)
                {
                    _fingerprintMatcherThreshold = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool AutoShutoff
        {
            get { return _autoShutoff; }
            set
            {
                if (_autoShutoff != value)
                {
                    _autoShutoff = value;
                    OnPropertyChanged();
                }
            }
        }

        public string PrimaryColors
        {
            get { return _primaryColors; }
            set
            {
                if (_primaryColors != value)
                {
                    _primaryColors = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A binding to HasColors is not notified when any colour string changes, because this flag
        /// is only ever set through its own setter.
        /// </summary>
        public bool HasColors
        {
            get { return _hasColors; }
            set
            {
                if (_hasColors != value)
                {
                    _hasColors = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Colour values are plain strings that nothing here parses. Any text is stored, and
        /// comparison is case-sensitive, so changing "#FFFFFF" to "#ffffff" raises.
        /// </summary>
        public string PrimaryColor
        {
            get { return _primaryColor; }
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SecondaryColor
        {
            get { return _secondaryColor; }
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string HeaderTopColor
        {
            get { return _headerTopColor; }
            set
            {
                if (_headerTopColor != value)
                {
                    _headerTopColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string HeaderBottomColor
        {
            get { return _headerBottomColor; }
            set
            {
                if (_headerBottomColor != value)
                {
                    _headerBottomColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SideLeftColor
        {
            get { return _sideLeftColor; }
            set
            {
                if (_sideLeftColor != value)
                {
                    _sideLeftColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SideRightColor
        {
            get { return _sideRightColor; }
            set
            {
                if (_sideRightColor != value)
                {
                    _sideRightColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SideFontColor
        {
            get { return _sideFontColor; }
            set
            {
                if (_sideFontColor != value)
                {
                    _sideFontColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SideFontActiveColor
        {
            get { return _sideFontActiveColor; }
            set
            {
                if (_sideFontActiveColor != value)
                {
                    _sideFontActiveColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExtWebBackgroundColor
        {
            get { return _extWebBackgroundColor; }
            set
            {
                if (_extWebBackgroundColor != value)
                {
                    _extWebBackgroundColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExtWebTextColor
        {
            get { return _extWebTextColor; }
            set
            {
                if (_extWebTextColor != value)
                {
                    _extWebTextColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExtWebTintBackColor
        {
            get { return _extWebTintBackColor; }
            set
            {
                if (_extWebTintBackColor != value)
                {
                    _extWebTintBackColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExtWebHighlightBackColor
        {
            get { return _extWebHighlightBackColor; }
            set
            {
                if (_extWebHighlightBackColor != value)
                {
                    _extWebHighlightBackColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ExtWebTabBackColor
        {
            get { return _extWebTabBackColor; }
            set
            {
                if (_extWebTabBackColor != value)
                {
                    _extWebTabBackColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public string HeadingColor
        {
            get { return _headingColor; }
            set
            {
                if (_headingColor != value)
                {
                    _headingColor = value;
                    OnPropertyChanged();
                }
            }
        }

        public ReportFormat ReportFormat
        {
            get { return _reportFormat; }
            set
            {
                if (_reportFormat != value)
                {
                    _reportFormat = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool FixPayments
        {
            get { return _fixPayments; }
            set
            {
                if (_fixPayments != value)
                {
                    _fixPayments = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The name sent with its notification is "FixPaymentSchedle", spelled exactly as the
        /// property is, so a listener that matches by name must use that string.
        /// </summary>
        public string FixPaymentSchedle
        {
            get { return _fixPaymentSchedle; }
            set
            {
                if (_fixPaymentSchedle != value)
                {
                    _fixPaymentSchedle = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// AppFeature bits run from JoinOnline = 1 to AttendanceStreak = 134217728 (2 to the 27th).
        /// All 28 set together add up to 268435455, well inside int.
        /// </summary>
        public AppFeature AppFeature
        {
            get { return _appFeature; }
            set
            {
                if (_appFeature != value)
                {
                    _appFeature = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// SignInScreenFeature.None is 0, so the sign-in screen setting reads None until assigned.
        /// </summary>
        public SignInScreenFeature SignInScreenFeature
        {
            get { return _signInScreenFeature; }
            set
            {
                if (_signInScreenFeature != value)
                {
                    _signInScreenFeature = value;
                    OnPropertyChanged();
                }
            }
        }

        public string AppOptions
        {
            get { return _appOptions; }
            set
            {
                if (_appOptions != value)
                {
                    _appOptions = value;
                    OnPropertyChanged();
                }
            }
        }

        public string CompanyDescription
        {
            get { return _companyDescription; }
            set
            {
                if (_companyDescription != value)
                {
                    _companyDescription = value;
                    OnPropertyChanged();
                }
            }
        }

        public int? Capacity
        {
            get { return _capacity; }
            set
            {
                if (_capacity != value)
                {
                    _capacity = value;
                    OnPropertyChanged();
                }
            }
        }

        public int? MonthlySalesTarget
        {
            get { return _monthlySalesTarget; }
            set
            {
                if (_monthlySalesTarget != value)
                {
                    _monthlySalesTarget = value;
                    OnPropertyChanged();
                }
            }
        }

        public int BookingAccessTimeLimit
        {
            get { return _bookingAccessTimeLimit; }
            set
            {
                if (_bookingAccessTimeLimit != value)
                {
                    _bookingAccessTimeLimit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each social link is an independent string. The matching Show bits in AppFeature, such as
        /// ShowFacebook, are not set by filling these in.
        /// </summary>
        public string Facebook
        {
            get { return _facebook; }
            set
            {
                if (_facebook != value)
                {
                    _facebook = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Twitter
        {
            get { return _twitter; }
            set
            {
                if (_twitter != value)
                {
                    _twitter = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Instagram
        {
            get { return _instagram; }
            set
            {
                if (_instagram != value)
                {
                    _instagram = value;
                    OnPropertyChanged();
                }
            }
        }

        public string YouTube
        {
            get { return _youTube; }
            set
            {
                if (_youTube != value)
                {
                    _youTube = value;
                    OnPropertyChanged();
                }
            }
        }

        public string TikTok
        {
            get { return _tikTok; }
            set
            {
                if (_tikTok != value)
                {
                    _tikTok = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Shopify
        {
            get { return _shopify; }
            set
            {
                if (_shopify != value)
                {
                    _shopify = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// An int with no range check. A new Branch holds 0 until one is assigned.
        /// </summary>
        public int MinimumMemberAge
        {
            get { return _minimumMemberAge; }
            set
            {
                if (_minimumMemberAge != value)
                {
                    _minimumMemberAge = value;
                    OnPropertyChanged();
                }
            }
        }

        public DateTime? TermsAndConditionsVersionDate
        {
            get { return _termsAndConditionsVersionDate; }
            set
            {
                if (_termsAndConditionsVersionDate != value)
                {
                    _termsAndConditionsVersionDate = value;
                    OnPropertyChanged();
                }
            }
        }

        public DateTime? TermsAndConditionsAcceptedDate
        {
            get { return _termsAndConditionsAcceptedDate; }
            set
            {
                if (_termsAndConditionsAcceptedDate != value)
                {
                    _termsAndConditionsAcceptedDate = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool TermsAndConditionsAccepted
        {
            get { return _termsAndConditionsAccepted; }
            set
            {
                if (_termsAndConditionsAccepted != value)
                {
                    _termsAndConditionsAccepted = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stored as text, with no check that it is a well-formed URI.
        /// </summary>
        public string SiteUrl
        {
            get { return _siteUrl; }
            set
            {
                if (_siteUrl != value)
                {
                    _siteUrl = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// IsUsingSmartDebit and SmartDebitConfigured, and likewise the Dfc pair, are independent
        /// flags: setting one never sets the other. BranchType.SmartDebit is a third, separate
        /// value that none of them reads.
        /// </summary>
        public bool IsUsingSmartDebit
        {
            get { return _isUsingSmartDebit; }
            set
            {
                if (_isUsingSmartDebit != value)
                {
                    _isUsingSmartDebit = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsUsingDfc
        {
            get { return _isUsingDfc; }
            set
            {
                if (_isUsingDfc != value)
                {
                    _isUsingDfc = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A stored bool, not derived from Country or Iso3166Country, so it can disagree with them
        /// unless callers keep them aligned.
        /// </summary>
        public bool IsSouthAfrica
        {
            get { return _isSouthAfrica; }
            set
            {
                if (_isSouthAfrica != value)
                {
                    _isSouthAfrica = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool SmartDebitConfigured
        {
            get { return _smartDebitConfigured; }
            set
            {
                if (_smartDebitConfigured != value)
                {
                    _smartDebitConfigured = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool DfcConfigured
        {
            get { return _dfcConfigured; }
            set
            {
                if (_dfcConfigured != value)
                {
                    _dfcConfigured = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool UsingPaymentMethods
        {
            get { return _usingPaymentMethods; }
            set
            {
                if (_usingPaymentMethods != value)
                {
                    _usingPaymentMethods = value;
                    OnPropertyChanged();
                }
            }
        }

        public string SmsPrefix
        {
            get { return _smsPrefix; }
            set
            {
                if (_smsPrefix != value)
                {
                    _smsPrefix = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Logo, LogoThumbnail and LogoHash are separate strings. Changing Logo neither recomputes
        /// the hash nor replaces the thumbnail, so each must be assigned on its own.
        /// </summary>
        public string Logo
        {
            get { return _logo; }
            set
            {
                if (_logo != value)
                {
                    _logo = value;
                    OnPropertyChanged();
                }
            }
        }

        public string LogoThumbnail
        {
            get { return _logoThumbnail; }
            set
            {
                if (_logoThumbnail != value)
                {
                    _logoThumbnail = value;
                    OnPropertyChanged();
                }
            }
        }

        public string LogoHash
        {
            get { return _logoHash; }
            set
            {
                if (_logoHash != value)
                {
                    _logoHash = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool SendMarketingInviteWhenMemberAdded
        {
            get { return _sendMarketingInviteWhenMemberAdded; }
            set
            {
                if (_sendMarketingInviteWhenMemberAdded != value)
                {
                    _sendMarketingInviteWhenMemberAdded = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool SendMarketingInviteWhenMemberJoinedOnline
        {
            get { return _sendMarketingInviteWhenMemberJoinedOnline; }
            set
            {
                if (_sendMarketingInviteWhenMemberJoinedOnline != value)
                {
                    _sendMarketingInviteWhenMemberJoinedOnline = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Does not switch off the two invite flags above; all three are stored as set.
        /// </summary>
        public bool MarketingComplianceManagedExternally
        {
            get { return _marketingComplianceManagedExternally; }
            set
            {
                if (_marketingComplianceManagedExternally != value)
                {
                    _marketingComplianceManagedExternally = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool OnlineBookingAllowWaitingList
        {
            get { return _onlineBookingAllowWaitingList; }
            set
            {
                if (_onlineBookingAllowWaitingList != value)
                {
                    _onlineBookingAllowWaitingList = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool OnlineMultiSiteEnabled
        {
            get { return _onlineMultiSiteEnabled; }
            set
            {
                if (_onlineMultiSiteEnabled != value)
                {
                    _onlineMultiSiteEnabled = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stored independently of Feature, Modules and the online booking limits. Nothing here
        /// recomputes it when those change.
        /// </summary>
        public bool CanBookOnline
        {
            get { return _canBookOnline; }
            set
            {
                if (_canBookOnline != value)
                {
                    _canBookOnline = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Held as a plain int. This class does not fix what it counts or encodes, and it stores
        /// any value.
        /// </summary>
        public int PublicMembershipTypes
        {
            get { return _publicMembershipTypes; }
            set
            {
                if (_publicMembershipTypes != value)
                {
                    _publicMembershipTypes = value;
                    OnPropertyChanged();
                }
            }
        }

        public int TrustedBranches
        {
            get { return _trustedBranches; }
            set
            {
                if (_trustedBranches != value)
                {
                    _trustedBranches = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each Is flag from here down to IsUsingAutomation changes only through its own setter.
        /// None of them reads Feature or AppFeature.
        /// </summary>
        public bool IsAddingProspects
        {
            get { return _isAddingProspects; }
            set
            {
                if (_isAddingProspects != value)
                {
                    _isAddingProspects = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSellingMemberships
        {
            get { return _isSellingMemberships; }
            set
            {
                if (_isSellingMemberships != value)
                {
                    _isSellingMemberships = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsCreatingTasks
        {
            get { return _isCreatingTasks; }
            set
            {
                if (_isCreatingTasks != value)
                {
                    _isCreatingTasks = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsCreatingAppointments
        {
            get { return _isCreatingAppointments; }
            set
            {
                if (_isCreatingAppointments != value)
                {
                    _isCreatingAppointments = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsBookingClasses
        {
            get { return _isBookingClasses; }
            set
            {
                if (_isBookingClasses != value)
                {
                    _isBookingClasses = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsRegisteringAttendance
        {
            get { return _isRegisteringAttendance; }
            set
            {
                if (_isRegisteringAttendance != value)
                {
                    _isRegisteringAttendance = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSellingProducts
        {
            get { return _isSellingProducts; }
            set
            {
                if (_isSellingProducts != value)
                {
                    _isSellingProducts = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSendingEmails
        {
            get { return _isSendingEmails; }
            set
            {
                if (_isSendingEmails != value)
                {
                    _isSendingEmails = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSendingSMS
        {
            get { return _isSendingSMS; }
            set
            {
                if (_isSendingSMS != value)
                {
                    _isSendingSMS = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsUsingAutomation
        {
            get { return _isUsingAutomation; }
            set
            {
                if (_isUsingAutomation != value)
                {
                    _isUsingAutomation = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool DeductSessionsOnBooking
        {
            get { return _deductSessionsOnBooking; }
            set
            {
                if (_deductSessionsOnBooking != value)
                {
                    _deductSessionsOnBooking = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ShowTrustedBranchBookings
        {
            get { return _showTrustedBranchBookings; }
            set
            {
                if (_showTrustedBranchBookings != value)
                {
                    _showTrustedBranchBookings = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Because a notification is raised only on change, a recomputed score that equals the
        /// stored one sends nothing.
        /// </summary>
        public int Score
        {
            get { return _score; }
            set
            {
                if (_score != value)
                {
                    _score = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A string unrelated to the ApplicationType enum property. The two are stored and
        /// announced separately.
        /// </summary>
        public string ApplicationId
        {
            get { return _applicationId; }
            set
            {
                if (_applicationId != value)
                {
                    _applicationId = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The lowercase first letter is also part of the name carried in its notification,
        /// "iOSAppLink", so listeners and bindings must match that exact casing.
        /// </summary>
        public string iOSAppLink
        {
            get { return _iOSAppLink; }
            set
            {
                if (_iOSAppLink != value)
                {
                    _iOSAppLink = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A property added after this one needs its own backing field and the same compare, store,
        /// then notify steps. Without them, listeners never hear of its changes.
        /// </summary>
        public string AndroidAppLink
        {
            get { return _androidAppLink; }
            set
            {
                if (_androidAppLink != value)
                {
                    _androidAppLink = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
