/*
 * Holds one member's record as a set of properties. Each setter stores a new value and then raises
 * PropertyChanged, but only when that value differs from the stored one. Every property takes the
 * same path: compare with its backing field, assign, then call OnPropertyChanged, which the
 * compiler-supplied caller name ties to the property being set. No setter reads or changes another
 * property, so they can be set in any order. A new instance holds the language defaults (zero,
 * false, null) until each property is assigned.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrameTix.Interfaces.Models.Membership;

namespace BrameTix.Interfaces.Models.Member
{
    public class AccessControlMember : INotifyPropertyChanged
    {
        #region Properties

        private int _memberId;
        private int? _enrolmentId;
        private int _branchId;
        private MembershipState _membershipState;
        private string _membershipNumber;
        private string _cardNumber;
        private string _forenames;
        private string _surname;
        private bool _multiSiteAccess;
        private bool _useExternalStatus;
        private ExternalStatus _externalStatus;
        private string _membershipTypeName;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private int? _scheduleId;
        private int? _sessionsRemaining;
        private DateTime? _lastAttendance;
        private MemberAccess _memberAccess;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The [CallerMemberName] attribute lets each setter call this with no argument, because
        /// the compiler passes the calling property's name. Setting Surname therefore raises the
        /// event with "Surname", and passing a name explicitly overrides that.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call does nothing when no handler is attached. It reads the
            // event field only once, so a handler removed on another thread between the check and
            // the call cannot cause a null dereference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int MemberId
        {
            get { return _memberId; }
            set
            {
                // Comparing first means that re-assigning an unchanged value raises nothing, so
                // listeners are not told about writes that change nothing.
                if (_memberId != value)
                {
                    // The field is written before the event fires so that a handler reading
                    // MemberId inside its callback sees the new value, not the old one.
                    _memberId = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? EnrolmentId
        {
            get { return _enrolmentId; }
            set
            {
                // Lifted nullable comparison: null against null counts as equal and raises
                // nothing, while null against 5, or 5 against null, counts as a change.
                if (_enrolmentId != value)
                {
                    _enrolmentId = value;
                    OnPropertyChanged();
                }
            }
        }
        public int BranchId
        {
            get { return _branchId; }
            set
            {
                if (_branchId != value)
                {
                    _branchId = value;
                    OnPropertyChanged();
                }
            }
        }
        public MembershipState MembershipState
        {
            get { return _membershipState; }
            set
            {
                if (_membershipState != value)
                {
                    _membershipState = value;
                    OnPropertyChanged();
                }
            }
        }
        public string MembershipNumber
        {
            get { return _membershipNumber; }
            set
            {
                // String inequality compares characters, not references, so assigning a different
                // string instance with the same text raises nothing. The comparison is
                // case-sensitive, so changing "abc" to "ABC" does raise the event.
                if (_membershipNumber != value)
                {
                    _membershipNumber = value;
                    OnPropertyChanged();
                }
            }
        }
        public string CardNumber
        {
            get { return _cardNumber; }
            set
            {
                if (_cardNumber != value)
                {
                    _cardNumber = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Forenames
        {
            get { return _forenames; }
            set
            {
                if (_forenames != value)
                {
                    _forenames = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Surname
        {
            get { return _surname; }
            set
            {
                if (_surname != value)
                {
                    _surname = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool MultiSiteAccess
        {
            get { return _multiSiteAccess; }
            set
            {
                if (_multiSiteAccess != value)
                {
                    _multiSiteAccess = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool UseExternalStatus
        {
            get { return _useExternalStatus; }
            set
            {
                if (_useExternalStatus != value)
                {
                    _useExternalStatus = value;
                    OnPropertyChanged();
                }
            }
        }
        public ExternalStatus ExternalStatus
        {
            get { return _externalStatus; }
            set
            {
                if (_externalStatus != value)
                {
                    _externalStatus = value;
                    OnPropertyChanged();
                }
            }
        }
        public string MembershipTypeName
        {
            get { return _membershipTypeName; }
            set
            {
                if (_membershipTypeName != value)
                {
                    _membershipTypeName = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                // DateTime equality compares only ticks and ignores Kind, so replacing a local
                // time with a UTC time of the same ticks raises no event.
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                // A change only in the time of day, for example 09:00 to 09:01 on the same date,
                // still counts as different and raises the event, because the whole tick count is
                // compared.
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? ScheduleId
        {
            get { return _scheduleId; }
            set
            {
                if (_scheduleId != value)
                {
                    _scheduleId = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? SessionsRemaining
        {
            get { return _sessionsRemaining; }
            set
            {
                // Going from 3 to 0 is a change and raises the event. Going from 0 to null is also
                // a change, because the lifted comparison treats null as distinct from every
                // number.
                if (_sessionsRemaining != value)
                {
                    _sessionsRemaining = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? LastAttendance
        {
            get { return _lastAttendance; }
            set
            {
                if (_lastAttendance != value)
                {
                    _lastAttendance = value;
                    OnPropertyChanged();
                }
            }
        }
        public MemberAccess MemberAccess
        {
            get { return _memberAccess; }
            set
            {
                if (_memberAccess != value)
                {
                    _memberAccess = value;
                    OnPropertyChanged();
                }
            }
        }
        
        #endregion
    }
}
