/*
 * Holds one member record as a flat set of private fields, each exposed through a public property
 * whose setter raises PropertyChanged only when the new value differs from the stored one. Every
 * setter follows the same sequence: compare with the type's own != operator, assign the field,
 * then call OnPropertyChanged, which fills in the property name through CallerMemberName. Nothing
 * in the class computes, validates or synchronises one property from another, so related values
 * such as names, opt-outs, consent flags and payment totals must each be set by the caller. The
 * only shared state besides the fields is the PropertyChanged delegate, which every setter
 * invokes.
 */
namespace BrameTix.Interfaces.Models.Member
{
    using BrameTix.Interfaces.Models.Message;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// There is no constructor, so a new instance starts with type defaults: null strings and
    /// nullables, zero numbers, false flags, and the zero value of each enum and Guid. Values set
    /// in an object initializer run through the setters, but a handler attached afterwards receives
    /// no events for them.
    /// </summary>
    public class Member : INotifyPropertyChanged
    {
        #region properties

        /// <summary>
        /// Each backing field below is read and written only by its own property in this class, so
        /// anything that assigns a field directly would skip the change notification.
        /// </summary>
        private int _memberId;
        private int _branchId;
        private string _membershipNumber;
        private DateTime? _joinedDate;
        private string _cardNumber;
        private string _companyName;
        /// <summary>
        /// The Gender value and the GenderName text are stored independently, and changing one
        /// leaves the other and its event untouched.
        /// </summary>
        private Gender _gender;
        private string _genderName;
        /// <summary>
        /// FullName is stored rather than built from Title, Forenames and Surname, so editing those
        /// parts does not change it or raise an event for it.
        /// </summary>
        private string _fullName;
        private string _title;
        private string _forenames;
        private string _surname;
        private string _address1;
        private string _address2;
        private string _county;
        private string _city;
        private string _homePhone;
        private string _mobilePhone;
        private string _emailAddress;
        private string _externalReference;
        private string _country;
        /// <summary>
        /// These opt-out flags are separate fields from the Can* flags further down, and no code
        /// here keeps the two sets consistent.
        /// </summary>
        private bool _emailOptOut;
        private bool _smsOptOut;
        private bool _phoneOptOut;
        private bool _letterOptOut;
        private bool _useExternalStatus;
        private ExternalStatus _externalStatus;
        private DateTime? _dateOfBirth;
        private string _postcode;
        private string _notes;
        private DateTime? _startDate;
        private DateTime? _expires;
        /// <summary>
        /// SessionsRemaining is nullable, so "no value" and zero are different states, while
        /// DaysRemaining and the other plain ints can only default to zero.
        /// </summary>
        private int? _sessionsRemaining;
        private DateTime? _contractEndDate;
        private int _daysRemaining;
        private string _membershipType;
        private DateTime? _lastAttendance;
        private int _attendance;
        private MemberType _memberType;
        private int _recurringPayments;
        private int _overduePayments;
        private int _attendanceThisWeek;
        /// <summary>
        /// Decimal fields keep whatever scale was last stored, because their setters compare by
        /// numeric value, as traced at Balance.
        /// </summary>
        private decimal _retentionMetric;
        private decimal _monthlyAttendanceFrequency;
        private decimal _totalProductSpend;
        private string _journalEntry;
        private decimal _balance;
        private decimal _creditLimit;
        /// <summary>
        /// _guid and _memberKey are two independent Guid fields with no link between them in this
        /// class.
        /// </summary>
        private Guid _guid;
        private MembershipState _membershipState;
        private int _bookingsAttended;
        private DateTime? _dateOfLastBooking;
        private DateTime? _photoModifiedDate;
        private DateTime? _createdDate;
        private DateTime? _modifiedDate;
        private DateTime? _deletedDate;
        private Guid _memberKey;
        private int _createdByUserId;
        private int _assignedToUserId;
        private int _deletedByUserId;
        private bool _giftAidPermission;
        private bool _firstAidPermission;
        private bool _photoPermission;
        private string _emergencyContact;
        private int? _wonOrLost;
        private DateTime? _wonOrLostDate;
        private int ? _wonOrLostByUserId;
        private string _licenseReference;
        private DateTime? _licenseStartDate;
        private DateTime? _licenseRenewalDate;
        private DateTime? _agreedToTerms;
        private bool _onlineBookingBanned;
        private int? _childBranchId;
        private string _childBranch;
        private int _prospectingPoints;
        private int _achievementPoints;
        private string _parentForenames;
        private string _parentSurname;
        private int _gradingReadiness;
        private string _directDebitAccountHolder;
        private string _directDebitAccountNumber;
        private string _directDebitSortCode;
        private string _directDebitBankAddress;
        private DateTime? _invitedDate;
        private string _grade;
        private string _colourLeft;
        private string _colourRight;
        private int _sessionsToComplete;
        private string _uniqueId;
        private string _preferenceLink;
        private string _marketingAllLink;
        private string _marketingNoneLink;
        private string _appRegistrationId;
        private string _appRegistrationLink;
        private string _appQrImageLink;
        private string _cardNumberQrImageLink;
        private string _photoThumbnailLink;
        private MessageTemplateContentType _contentTypesOptIn;
        private MessageTemplateType _templateTypesOptIn;
        private bool _canEmail;
        private bool _canDirectMail;
        private bool _canSMS;
        private bool _canTelephone;
        private bool _noMarketingConsent;
        private bool _canSendInvite;
        private Guid _branchKey;
        private string _sageLink;
        private DateTime? _sageLastPaymentDate;
        private DateTime? _sageFirstPaymentDate;
        private decimal? _sageLastPaymentAmount;
        private decimal? _sageFirstPaymentAmount;
        private decimal? _sageTotalPaid;

        #endregion


        #region Property Changed (INotifyPropertyChanged)

        /// <summary>
        /// Subscribers are called synchronously from whichever thread runs a setter, after the
        /// backing field already holds the new value, so a handler that reads the property sees the
        /// updated value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling member's name when no argument is
        /// given, so a call from the MemberId setter reports "MemberId". A call from any other
        /// method without an argument reports that method's name instead.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call reads the delegate once and does nothing when there are no
            // subscribers, so setters work on an instance nobody listens to.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The guard skips both the assignment and the event when the value is unchanged. For
        /// example, setting 5 when 0 is stored raises one event, and setting 5 again raises none.
        /// Negative or zero ids are accepted, because there is no range check.
        /// </summary>
        public int MemberId { get { return _memberId; } set { if (_memberId != value) { _memberId = value; OnPropertyChanged(); } } }

        public int BranchId { get { return _branchId; } set { if (_branchId != value) { _branchId = value; OnPropertyChanged(); } } }

        /// <summary>
        /// String != compares contents ordinally and is case-sensitive, so changing "A12" to "a12"
        /// counts as a change and raises the event. Null and a non-null string always compare as
        /// different.
        /// </summary>
        public string MembershipNumber { get { return _membershipNumber; } set { if (_membershipNumber != value) { _membershipNumber = value; OnPropertyChanged(); } } }

        /// <summary>
        /// With DateTime? the lifted != treats two nulls as equal and null against any date as
        /// different. Two dates compare by ticks only, so assigning the same instant with a
        /// different DateTimeKind leaves the old value and its Kind in place and raises nothing.
        /// </summary>
        public DateTime? JoinedDate { get { return _joinedDate; } set { if (_joinedDate != value) { _joinedDate = value; OnPropertyChanged(); } } }

        public string CardNumber { get { return _cardNumber; } set { if (_cardNumber != value) { _cardNumber = value; OnPropertyChanged(); } } }

        public string CompanyName { get { return _companyName; } set { if (_companyName != value) { _companyName = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Enum values compare by their underlying number, so any value cast into the enum is
        /// accepted and stored, even one that matches no named member.
        /// </summary>
        public Gender Gender { get { return _gender; } set { if (_gender != value) { _gender = value; OnPropertyChanged(); } } }

        public string GenderName { get { return _genderName; } set { if (_genderName != value) { _genderName = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Setting FullName does not split it into Forenames or Surname. Only this property's event
        /// fires.
        /// </summary>
        public string FullName { get { return _fullName; } set { if (_fullName != value) { _fullName = value; OnPropertyChanged(); } } }

        public string Title { get { return _title; } set { if (_title != value) { _title = value; OnPropertyChanged(); } } }

        public string Forenames { get { return _forenames; } set { if (_forenames != value) { _forenames = value; OnPropertyChanged(); } } }

        public string Surname { get { return _surname; } set { if (_surname != value) { _surname = value; OnPropertyChanged(); } } }

        public string Address1 { get { return _address1; } set { if (_address1 != value) { _address1 = value; OnPropertyChanged(); } } }

        public string Address2 { get { return _address2; } set { if (_address2 != value) { _address2 = value; OnPropertyChanged(); } } }

        public string County { get { return _county; } set { if (_county != value) { _county = value; OnPropertyChanged(); } } }

        public string City { get { return _city; } set { if (_city != value) { _city = value; OnPropertyChanged(); } } }

        public string HomePhone { get { return _homePhone; } set { if (_homePhone != value) { _homePhone = value; OnPropertyChanged(); } } }

        public string MobilePhone { get { return _mobilePhone; } set { if (_mobilePhone != value) { _mobilePhone = value; OnPropertyChanged(); } } }

        public string EmailAddress { get { return _emailAddress; } set { if (_emailAddress != value) { _emailAddress = value; OnPropertyChanged(); } } }

        public string ExternalReference { get { return _externalReference; } set { if (_externalReference != value) { _externalReference = value; OnPropertyChanged(); } } }


        public string Country { get { return _country; } set { if (_country != value) { _country = value; OnPropertyChanged(); } } }


        /// <summary>
        /// Turning EmailOptOut on does not clear CanEmail or any template opt-in. Each flag raises
        /// only its own event.
        /// </summary>
        public bool EmailOptOut { get { return _emailOptOut; } set { if (_emailOptOut != value) { _emailOptOut = value; OnPropertyChanged(); } } }

        public bool SmsOptOut { get { return _smsOptOut; } set { if (_smsOptOut != value) { _smsOptOut = value; OnPropertyChanged(); } } }

        public bool PhoneOptOut { get { return _phoneOptOut; } set { if (_phoneOptOut != value) { _phoneOptOut = value; OnPropertyChanged(); } } }

        public bool LetterOptOut { get { return _letterOptOut; } set { if (_letterOptOut != value) { _letterOptOut = value; OnPropertyChanged(); } } }

        /// <summary>
        /// The UseExternalStatus flag and the ExternalStatus value are stored side by side, and the
        /// class attaches no behaviour to the flag.
        /// </summary>
        public bool UseExternalStatus { get { return _useExternalStatus; } set { if (_useExternalStatus != value) { _useExternalStatus = value; OnPropertyChanged(); } } }

        public ExternalStatus ExternalStatus { get { return _externalStatus; } set { if (_externalStatus != value) { _externalStatus = value; OnPropertyChanged(); } } }

        public DateTime? DateOfBirth { get { return _dateOfBirth; } set { if (_dateOfBirth != value) { _dateOfBirth = value; OnPropertyChanged(); } } }

        public string Postcode { get { return _postcode; } set { if (_postcode != value) { _postcode = value; OnPropertyChanged(); } } }

        public string Notes { get { return _notes; } set { if (_notes != value) { _notes = value; OnPropertyChanged(); } } }

        public DateTime? StartDate { get { return _startDate; } set { if (_startDate != value) { _startDate = value; OnPropertyChanged(); } } }

        public DateTime? Expires { get { return _expires; } set { if (_expires != value) { _expires = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Changing from null to 0 raises the event, because the lifted comparison treats null and
        /// 0 as different. Setting null when null is already stored raises nothing.
        /// </summary>
        public int? SessionsRemaining { get { return _sessionsRemaining; } set { if (_sessionsRemaining != value) { _sessionsRemaining = value; OnPropertyChanged(); } } }

        public DateTime? ContractEndDate { get { return _contractEndDate; } set { if (_contractEndDate != value) { _contractEndDate = value; OnPropertyChanged(); } } }

        /// <summary>
        /// DaysRemaining is stored, not derived from Expires or ContractEndDate, so changing a date
        /// leaves this count as it was.
        /// </summary>
        public int DaysRemaining { get { return _daysRemaining; } set { if (_daysRemaining != value) { _daysRemaining = value; OnPropertyChanged(); } } }

        public string MembershipType { get { return _membershipType; } set { if (_membershipType != value) { _membershipType = value; OnPropertyChanged(); } } }

        public DateTime? LastAttendance { get { return _lastAttendance; } set { if (_lastAttendance != value) { _lastAttendance = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Attendance, AttendanceThisWeek, BookingsAttended and LastAttendance are all independent
        /// stored values, and no setter updates one from another.
        /// </summary>
        public int Attendance { get { return _attendance; } set { if (_attendance != value) { _attendance = value; OnPropertyChanged(); } } }

        public MemberType MemberType { get { return _memberType; } set { if (_memberType != value) { _memberType = value; OnPropertyChanged(); } } }

        public int RecurringPayments { get { return _recurringPayments; } set { if (_recurringPayments != value) { _recurringPayments = value; OnPropertyChanged(); } } }

        public int OverduePayments { get { return _overduePayments; } set { if (_overduePayments != value) { _overduePayments = value; OnPropertyChanged(); } } }

        public int AttendanceThisWeek { get { return _attendanceThisWeek; } set { if (_attendanceThisWeek != value) { _attendanceThisWeek = value; OnPropertyChanged(); } } }

        /// <summary>
        /// The property name is lowercase, and CallerMemberName reports it exactly as declared, so
        /// "retentionMetric" is the name that bindings and handlers must match, including its case.
        /// </summary>
        public decimal retentionMetric { get { return _retentionMetric; } set { if (_retentionMetric != value) { _retentionMetric = value; OnPropertyChanged(); } } }

        public decimal MonthlyAttendanceFrequency { get { return _monthlyAttendanceFrequency; } set { if (_monthlyAttendanceFrequency != value) { _monthlyAttendanceFrequency = value; OnPropertyChanged(); } } }

        public decimal TotalProductSpend { get { return _totalProductSpend; } set { if (_totalProductSpend != value) { _totalProductSpend = value; OnPropertyChanged(); } } }

        public string JournalEntry { get { return _journalEntry; } set { if (_journalEntry != value) { _journalEntry = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Decimal != compares numeric value and ignores scale. If 1.0 is stored and 1.00 is
        /// assigned, the values are equal, so the field keeps 1.0 and no event is raised. A change
        /// from 1.0 to 1.5 assigns and notifies. Negative balances and balances above CreditLimit
        /// are stored as given.
        /// </summary>
        public decimal Balance { get { return _balance; } set { if (_balance != value) { _balance = value; OnPropertyChanged(); } } }

        public decimal CreditLimit { get { return _creditLimit; } set { if (_creditLimit != value) { _creditLimit = value; OnPropertyChanged(); } } }

        /// <summary>
        /// This property is also lowercase, so its change event carries the name "guid", spelled
        /// exactly that way.
        /// </summary>
        public Guid guid { get { return _guid; } set { if (_guid != value) { _guid = value; OnPropertyChanged(); } } }

        public MembershipState MembershipState { get { return _membershipState; } set { if (_membershipState != value) { _membershipState = value; OnPropertyChanged(); } } }

        public int BookingsAttended { get { return _bookingsAttended; } set { if (_bookingsAttended != value) { _bookingsAttended = value; OnPropertyChanged(); } } }

        public DateTime? DateOfLastBooking { get { return _dateOfLastBooking; } set { if (_dateOfLastBooking != value) { _dateOfLastBooking = value; OnPropertyChanged(); } } }

        public DateTime? PhotoModifiedDate { get { return _photoModifiedDate; } set { if (_photoModifiedDate != value) { _photoModifiedDate = value; OnPropertyChanged(); } } }

        public DateTime? CreatedDate { get { return _createdDate; } set { if (_createdDate != value) { _createdDate = value; OnPropertyChanged(); } } }

        public DateTime? ModifiedDate { get { return _modifiedDate; } set { if (_modifiedDate != value) { _modifiedDate = value; OnPropertyChanged(); } } }

        public DateTime? DeletedDate { get { return _deletedDate; } set { if (_deletedDate != value) { _deletedDate = value; OnPropertyChanged(); } } }

        /// <summary>
        /// A Guid compares by all of its bytes, so any differing key replaces the stored one and
        /// raises the event.
        /// </summary>
        public Guid MemberKey { get { return _memberKey; } set { if (_memberKey != value) { _memberKey = value; OnPropertyChanged(); } } }

        /// <summary>
        /// These user ids are plain ints, so an unassigned id cannot be told apart from an id of
        /// zero.
        /// </summary>
        public int CreatedByUserId { get { return _createdByUserId; } set { if (_createdByUserId != value) { _createdByUserId = value; OnPropertyChanged(); } } }

        public int AssignedToUserId { get { return _assignedToUserId; } set { if (_assignedToUserId != value) { _assignedToUserId = value; OnPropertyChanged(); } } }

        public int DeletedByUserId { get { return _deletedByUserId; } set { if (_deletedByUserId != value) { _deletedByUserId = value; OnPropertyChanged(); } } }

        public bool GiftAidPermission { get { return _giftAidPermission; } set { if (_giftAidPermission != value) { _giftAidPermission = value; OnPropertyChanged(); } } }

        public bool FirstAidPermission { get { return _firstAidPermission; } set { if (_firstAidPermission != value) { _firstAidPermission = value; OnPropertyChanged(); } } }

        public bool PhotoPermission { get { return _photoPermission; } set { if (_photoPermission != value) { _photoPermission = value; OnPropertyChanged(); } } }

        public string EmergencyContact { get { return _emergencyContact; } set { if (_emergencyContact != value) { _emergencyContact = value; OnPropertyChanged(); } } }

        /// <summary>
        /// WonOrLost is a nullable int, so null, zero and any other number are three distinct
        /// stored states, and every switch between them raises the event.
        /// </summary>
        public int? WonOrLost { get { return _wonOrLost; } set { if (_wonOrLost != value) { _wonOrLost = value; OnPropertyChanged(); } } }

        public DateTime? WonOrLostDate { get { return _wonOrLostDate; } set { if (_wonOrLostDate != value) { _wonOrLostDate = value; OnPropertyChanged(); } } }

        public int? WonOrLostByUserId { get { return _wonOrLostByUserId; } set { if (_wonOrLostByUserId != value) { _wonOrLostByUserId = value; OnPropertyChanged(); } } }

        public string LicenseReference { get { return _licenseReference; } set { if (_licenseReference != value) { _licenseReference = value; OnPropertyChanged(); } } }

        public DateTime? LicenseStartDate { get { return _licenseStartDate; } set { if (_licenseStartDate != value) { _licenseStartDate = value; OnPropertyChanged(); } } }

        public DateTime? LicenseRenewalDate { get { return _licenseRenewalDate; } set { if (_licenseRenewalDate != value) { _licenseRenewalDate = value; OnPropertyChanged(); } } }

        public DateTime? AgreedToTerms { get { return _agreedToTerms; } set { if (_agreedToTerms != value) { _agreedToTerms = value; OnPropertyChanged(); } } }

        public bool OnlineBookingBanned { get { return _onlineBookingBanned; } set { if (_onlineBookingBanned != value) { _onlineBookingBanned = value; OnPropertyChanged(); } } }

        /// <summary>
        /// ChildBranchId and the ChildBranch text are separate, and setting the id does not look up
        /// or change the text.
        /// </summary>
        public int? ChildBranchId { get { return _childBranchId; } set { if (_childBranchId != value) { _childBranchId = value; OnPropertyChanged(); } } }

        public string ChildBranch { get { return _childBranch; } set { if (_childBranch != value) { _childBranch = value; OnPropertyChanged(); } } }

        public int ProspectingPoints { get { return _prospectingPoints; } set { if (_prospectingPoints != value) { _prospectingPoints = value; OnPropertyChanged(); } } }

        public int AchievementPoints { get { return _achievementPoints; } set { if (_achievementPoints != value) { _achievementPoints = value; OnPropertyChanged(); } } }

        public string ParentForenames { get { return _parentForenames; } set { if (_parentForenames != value) { _parentForenames = value; OnPropertyChanged(); } } }

        public string ParentSurname { get { return _parentSurname; } set { if (_parentSurname != value) { _parentSurname = value; OnPropertyChanged(); } } }

        /// <summary>
        /// GradingReadiness, like the point totals above it, accepts any int, including negative
        /// values.
        /// </summary>
        public int GradingReadiness { get { return _gradingReadiness; } set { if (_gradingReadiness != value) { _gradingReadiness = value; OnPropertyChanged(); } } }

        public string DirectDebitAccountHolder { get { return _directDebitAccountHolder; } set { if (_directDebitAccountHolder != value) { _directDebitAccountHolder = value; OnPropertyChanged(); } } }

        /// <summary>
        /// The direct debit fields are stored as free text with no format or length check, and each
        /// change raises the event with the new value.
        /// </summary>
        public string DirectDebitAccountNumber { get { return _directDebitAccountNumber; } set { if (_directDebitAccountNumber != value) { _directDebitAccountNumber = value; OnPropertyChanged(); } } }

        public string DirectDebitSortCode { get { return _directDebitSortCode; } set { if (_directDebitSortCode != value) { _directDebitSortCode = value; OnPropertyChanged(); } } }

        public string DirectDebitBankAddress { get { return _directDebitBankAddress; } set { if (_directDebitBankAddress != value) { _directDebitBankAddress = value; OnPropertyChanged(); } } }

        public DateTime? InvitedDate { get { return _invitedDate; } set { if (_invitedDate != value) { _invitedDate = value; OnPropertyChanged(); } } }

        public string Grade { get { return _grade; } set { if (_grade != value) { _grade = value; OnPropertyChanged(); } } }

        public string ColourLeft { get { return _colourLeft; } set { if (_colourLeft != value) { _colourLeft = value; OnPropertyChanged(); } } }

        public string ColourRight { get { return _colourRight; } set { if (_colourRight != value) { _colourRight = value; OnPropertyChanged(); } } }

        /// <summary>
        /// SessionsToComplete is a plain int while SessionsRemaining is nullable, and the class
        /// does not relate the two.
        /// </summary>
        public int SessionsToComplete { get { return _sessionsToComplete; } set { if (_sessionsToComplete != value) { _sessionsToComplete = value; OnPropertyChanged(); } } }

        public string UniqueId { get { return _uniqueId; } set { if (_uniqueId != value) { _uniqueId = value; OnPropertyChanged(); } } }

        public string PreferenceLink { get { return _preferenceLink; } set { if (_preferenceLink != value) { _preferenceLink = value; OnPropertyChanged(); } } }

        public string MarketingAllLink { get { return _marketingAllLink; } set { if (_marketingAllLink != value) { _marketingAllLink = value; OnPropertyChanged(); } } }

        public string MarketingNoneLink { get { return _marketingNoneLink; } set { if (_marketingNoneLink != value) { _marketingNoneLink = value; OnPropertyChanged(); } } }

        public string AppRegistrationId { get { return _appRegistrationId; } set { if (_appRegistrationId != value) { _appRegistrationId = value; OnPropertyChanged(); } } }        

        public string AppRegistrationLink { get { return _appRegistrationLink; } set { if (_appRegistrationLink != value) { _appRegistrationLink = value; OnPropertyChanged(); } } }

        public string AppQrImageLink { get { return _appQrImageLink; } set { if (_appQrImageLink != value) { _appQrImageLink = value; OnPropertyChanged(); } } }

        public string CardNumberQrImageLink { get { return _cardNumberQrImageLink; } set { if (_cardNumberQrImageLink != value) { _cardNumberQrImageLink = value; OnPropertyChanged(); } } }

        public string PhotoThumbnailLink { get { return _photoThumbnailLink; } set { if (_photoThumbnailLink != value) { _photoThumbnailLink = value; OnPropertyChanged(); } } }

        /// <summary>
        /// The whole enum value is compared at once. If the type combines several members in one
        /// value, any difference in the combination counts as one change and raises one event.
        /// </summary>
        public MessageTemplateContentType ContentTypesOptIn { get { return _contentTypesOptIn; } set { if (_contentTypesOptIn != value) { _contentTypesOptIn = value; OnPropertyChanged(); } } }

        public MessageTemplateType TemplateTypesOptIn { get { return _templateTypesOptIn; } set { if (_templateTypesOptIn != value) { _templateTypesOptIn = value; OnPropertyChanged(); } } }

        /// <summary>
        /// CanEmail is stored, not derived from EmailOptOut, EmailAddress or NoMarketingConsent, so
        /// callers must set it alongside them.
        /// </summary>
        public bool CanEmail { get { return _canEmail; } set { if (_canEmail != value) { _canEmail = value; OnPropertyChanged(); } } }

        public bool CanDirectMail { get { return _canDirectMail; } set { if (_canDirectMail != value) { _canDirectMail = value; OnPropertyChanged(); } } }

        public bool CanSMS { get { return _canSMS; } set { if (_canSMS != value) { _canSMS = value; OnPropertyChanged(); } } }

        public bool CanTelephone { get { return _canTelephone; } set { if (_canTelephone != value) { _canTelephone = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Setting NoMarketingConsent does not clear CanEmail, CanDirectMail, CanSMS or
        /// CanTelephone.
        /// </summary>
        public bool NoMarketingConsent { get { return _noMarketingConsent; } set { if (_noMarketingConsent != value) { _noMarketingConsent = value; OnPropertyChanged(); } } }

        public bool CanSendInvite { get { return _canSendInvite; } set { if (_canSendInvite != value) { _canSendInvite = value; OnPropertyChanged(); } } }

        /// <summary>
        /// BranchKey is independent of BranchId and ChildBranchId, and no setter keeps them
        /// matched.
        /// </summary>
        public Guid BranchKey { get { return _branchKey; } set { if (_branchKey != value) { _branchKey = value; OnPropertyChanged(); } } }

        public string SageLink { get { return _sageLink; } set { if (_sageLink != value) { _sageLink = value; OnPropertyChanged(); } } }

        public DateTime? SageLastPaymentDate { get { return _sageLastPaymentDate; } set { if (_sageLastPaymentDate != value) { _sageLastPaymentDate = value; OnPropertyChanged(); } } }

        public DateTime? SageFirstPaymentDate { get { return _sageFirstPaymentDate; } set { if (_sageFirstPaymentDate != value) { _sageFirstPaymentDate = value; OnPropertyChanged(); } } }

        /// <summary>
        /// Null and 0 compare as different here, so replacing a missing amount with zero raises the
        /// event.
        /// </summary>
        public decimal? SageLastPaymentAmount { get { return _sageLastPaymentAmount; } set { if (_sageLastPaymentAmount != value) { _sageLastPaymentAmount = value; OnPropertyChanged(); } } }

        public decimal? SageFirstPaymentAmount { get { return _sageFirstPaymentAmount; } set { if (_sageFirstPaymentAmount != value) { _sageFirstPaymentAmount = value; OnPropertyChanged(); } } }

        /// <summary>
        /// SageTotalPaid is stored, not summed from the first and last payment amounts, so it
        /// changes only when it is assigned directly.
        /// </summary>
        public decimal? SageTotalPaid { get { return _sageTotalPaid; } set { if (_sageTotalPaid != value) { _sageTotalPaid = value; OnPropertyChanged(); } } }
        #endregion
    }
}
