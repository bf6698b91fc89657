/*
 * Carries the settings of one membership type as independent properties, each of which raises
 * PropertyChanged only when an assignment actually changes its stored value. Every setter compares
 * against its backing field, assigns, then notifies through OnPropertyChanged using the
 * compiler-supplied property name. Value-typed and nullable properties compare by value, while the
 * payment list compares by reference, so edits made inside that list raise no event. No setter
 * reads or updates another property, so no call order is required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrameTix.Interfaces.Models.MembershipType
{
    public class MembershipType : INotifyPropertyChanged
    {
        #region Properties

        private int? _branchId;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private int _length;
        private OffsetPeriod _lengthPeriod;
        private List<MembershipPayment> _payments;
        private decimal? _addToBalance;
        private int? _sessionsRemaining;
        private int? _classesRemaining;
        private int? _licensesRemaining;
        private bool _multiSiteAccess;
        private int _memberLimit;
        private string _definition;
        private bool _bookingAccessOnly;
        private MembershipPayment _firstDirectDebitPayment;
        private bool _hasRecurring;
        private bool _hasDeposit;
        private bool _hasMemberPayment;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no argument, the compiler fills propertyName with the calling member, so a write to
        /// Length reaches handlers as "Length".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int? BranchId
        {
            get => _branchId;
            set
            {
                // Null against null is equal and raises nothing. Null against any branch number,
                // or the reverse, raises the event.
                if (_branchId != value)
                {
                    _branchId = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged();
                }
            }
        }
        public int Length
        {
            get => _length;
            set
            {
                // Plain int comparison: setting 12 when 12 is stored is silent, while setting 12
                // when 0 is stored (the default of a new instance) raises the event.
                if (_length != value)
                {
                    // The value is assigned before notifying so that handlers reading Length
                    // inside the callback see the updated number.
                    _length = value;
                    OnPropertyChanged();
                }
            }
        }
        public OffsetPeriod LengthPeriod
        {
            get => _lengthPeriod;
            set
            {
                if (_lengthPeriod != value)
                {
                    _lengthPeriod = value;
                    OnPropertyChanged();
                }
            }
        }
        public List<MembershipPayment> Payments
        {
            get { return _payments; }
            set
            {
                // Reference comparison on the list: assigning a new list with the same payments
                // raises the event, while adding to or removing from the current list raises
                // nothing.
                if (_payments != value)
                {
                    _payments = value;
                    OnPropertyChanged();
                }
            }
        }
        public decimal? AddToBalance
        {
            get => _addToBalance;
            set
            {
                // Decimal equality is numeric and ignores scale, so replacing 10.0m with 10.00m
                // counts as no change, while 10.00m to 10.01m raises the event. Null against any
                // amount counts as a change.
                if (_addToBalance != value)
                {
                    _addToBalance = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? SessionsRemaining
        {
            get { return _sessionsRemaining; }
            set
            {
                if (_sessionsRemaining != value)
                {
                    _sessionsRemaining = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? ClassesRemaining
        {
            get { return _classesRemaining; }
            set
            {
                if (_classesRemaining != value)
                {
                    _classesRemaining = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? LicensesRemaining
        {
            get { return _licensesRemaining; }
            set
            {
                if (_licensesRemaining != value)
                {
                    _licensesRemaining = value;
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
        public int MemberLimit
        {
            get { return _memberLimit; }
            set
            {
                // A new instance starts at 0, so assigning 0 before any other value raises
                // nothing.
                if (_memberLimit != value)
                {
                    _memberLimit = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Definition
        {
            get { return _definition; }
            set
            {
                if (_definition != value)
                {
                    _definition = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool BookingAccessOnly
        {
            get => _bookingAccessOnly;
            set
            {
                if (_bookingAccessOnly != value)
                {
                    _bookingAccessOnly = value;
                    OnPropertyChanged();
                }
            }
        }
        public MembershipPayment FirstDirectDebitPayment
        {
            get => _firstDirectDebitPayment;
            set
            {
                // Compared with whatever inequality MembershipPayment defines. Without an override
                // that is reference identity, so a copy with equal data still raises the event.
                if (_firstDirectDebitPayment != value)
                {
                    _firstDirectDebitPayment = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool HasRecurring
        {
            get => _hasRecurring;
            set
            {
                // Each of these flags is stored separately from Payments and
                // FirstDirectDebitPayment, and setting one neither checks nor changes those
                // properties.
                if (_hasRecurring != value)
                {
                    _hasRecurring = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool HasDeposit
        {
            get => _hasDeposit;
            set
            {
                if (_hasDeposit != value)
                {
                    _hasDeposit = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool HasMemberPayment
        {
            get => _hasMemberPayment;
            set
            {
                if (_hasMemberPayment != value)
                {
                    _hasMemberPayment = value;
                    OnPropertyChanged();
                }
            }
        }
        
        #endregion
    }
}
