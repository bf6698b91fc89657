/*
 * Wraps a membership type's listing details together with a nested MembershipType object. Each is
 * exposed as a property that raises PropertyChanged only when an assignment changes the stored
 * value. All setters follow one path: compare with the backing field, assign, then notify with the
 * compiler-supplied property name. The nested MembershipType is held by reference, so changes made
 * on it raise its own event, not this object's. A listener that wants both events must subscribe
 * to each instance.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrameTix.Interfaces.Models.MembershipType
{
    public class MembershipTypeHolder : INotifyPropertyChanged
    {
        #region Properties

        private int _membershipTypeId;
        private string _name;
        private string _description;
        private string _definition;
        private int _scheduleId;
        private int _branchId;
        private bool _deleted;
        private bool _demo;
        private bool _public;
        private int _memberLimit;
        private bool _multiSiteAccess;
        private int? _sessionsRemaining;
        private int? _sessionsFrequency;
        private SessionRecurrencePeriod? _sessionsPeriod;
        private int? _classesRemaining;
        private int? _licensesRemaining;
        private int? _sortOrder;
        private bool _special;
        private MembershipType _membershipType;
        private bool _isFree;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers receive this holder as the sender, not any nested object, so one handler
        /// attached to several holders can tell them apart by sender.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int MembershipTypeId
        {
            get { return _membershipTypeId; }
            set
            {
                // New instances start at 0, so assigning 0 before any other value is silent
                // because it matches the default.
                if (_membershipTypeId != value)
                {
                    _membershipTypeId = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal, case-sensitive string comparison: "Gold" to "gold" raises the event,
                // while a new string with identical text does not.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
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
        public int ScheduleId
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
        public bool Deleted
        {
            get { return _deleted; }
            set
            {
                if (_deleted != value)
                {
                    _deleted = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Demo
        {
            get { return _demo; }
            set
            {
                if (_demo != value)
                {
                    _demo = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Public
        {
            get { return _public; }
            set
            {
                if (_public != value)
                {
                    _public = value;
                    OnPropertyChanged();
                }
            }
        }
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
        public int? SessionsRemaining
        {
            get { return _sessionsRemaining; }
            set
            {
                // Null and a number are distinct, so clearing 10 to null raises the event, while
                // assigning null over null does not.
                if (_sessionsRemaining != value)
                {
                    _sessionsRemaining = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? SessionsFrequency
        {
            get { return _sessionsFrequency; }
            set
            {
                // This count and SessionsPeriod are separate fields. Setting one does not alter or
                // validate the other, so callers that need both must set both.
                if (_sessionsFrequency != value)
                {
                    _sessionsFrequency = value;
                    OnPropertyChanged();
                }
            }
        }
        public SessionRecurrencePeriod? SessionsPeriod
        {
            get { return _sessionsPeriod; }
            set
            {
                if (_sessionsPeriod != value)
                {
                    _sessionsPeriod = value;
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
        public int? SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // Setting SortOrder only stores the number and raises the event; nothing here
                // reorders any collection.
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Special
        {
            get => _special;
            set
            {
                if (_special != value)
                {
                    _special = value;
                    OnPropertyChanged();
                }
            }
        }
        public MembershipType MembershipType
        {
            get => _membershipType;
            set
            {
                // Reference check: assigning a different MembershipType object with identical
                // settings still raises the event. Handlers attached to the old object stay
                // attached to it after it is replaced.
                if (_membershipType != value)
                {
                    // Only the reference is stored, so later edits made through the caller's
                    // reference are visible here, because both point to the same object.
                    _membershipType = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool IsFree
        {
            get => _isFree;
            set
            {
                // IsFree is stored independently and is not derived from the nested
                // MembershipType's payments, so keeping the two consistent is up to the caller.
                if (_isFree != value)
                {
                    _isFree = value;
                    OnPropertyChanged();
                }
            }
        }
        
        #endregion
    }
}
