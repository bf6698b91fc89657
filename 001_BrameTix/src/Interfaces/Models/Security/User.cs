/*
 * Holds one user account's identity, contact, login, branch and key settings as properties. Each
 * property raises PropertyChanged only when an assignment changes the stored value. Every setter
 * compares against its backing field, assigns, and then notifies through OnPropertyChanged with
 * the compiler-supplied property name. Strings, bools, dates, the Guid and nullable values compare
 * by value, while the Roles array compares by reference. Setters hold no validation or
 * cross-property logic, so ConfirmPassword is not compared with Password here and call order does
 * not matter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrameTix.Interfaces.Models.Security
{
    public class User : INotifyPropertyChanged
    {
        #region Properties

        private int _userId;
        private string _userName;
        private string _name;
        private string _email;
        private bool _emailConfirmed;
        private string _mobilePhone;
        private bool _mobilePhoneConfirmed;
        private string _confirmPassword;
        private string _password;
        private string _passwordSalt;
        private bool _enabled;
        private bool _training;
        private DateTime? _lastLogin;
        private DateTime _created;
        private int _branchId;
        private int _parentBranchId;
        private int? _memberId;
        private string[] _roles;
        private TrainingCourse _coursesCompleted;
        private bool _displayHomeNotification;
        private bool _twoFactorEnabled;
        private string _branchName;
        private Guid _branchKey;
        private bool _notifications;
        private string _publishableKey;
        private string _secretKey;
        private string _appRegistrationId;
        private string _appRegistrationLink;
        private DateTime? _changePassword;
        private DateTime? _activated;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event args carry only the property name, not the old or new value, so handlers
            // must read the new value back from the property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int UserId
        {
            get => _userId;
            set
            {
                // Comparing first suppresses events for writes that repeat the current value, such
                // as assigning the same UserId again.
                if (_userId != value)
                {
                    _userId = value;
                    OnPropertyChanged();
                }
            }
        }
        public string UserName
        {
            get => _userName;
            set
            {
                // Case-sensitive comparison, so changing only the letter case of the user name
                // raises the event.
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool EmailConfirmed
        {
            get => _emailConfirmed;
            set
            {
                if (_emailConfirmed != value)
                {
                    // False is the default for a new instance, so assigning false first is silent,
                    // while assigning true raises the event.
                    _emailConfirmed = value;
                    OnPropertyChanged();
                }
            }
        }
        public string MobilePhone
        {
            get => _mobilePhone;
            set
            {
                if (_mobilePhone != value)
                {
                    _mobilePhone = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool MobilePhoneConfirmed
        {
            get => _mobilePhoneConfirmed;
            set
            {
                if (_mobilePhoneConfirmed != value)
                {
                    _mobilePhoneConfirmed = value;
                    OnPropertyChanged();
                }
            }
        }
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                if (_confirmPassword != value)
                {
                    _confirmPassword = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    // The string is stored exactly as given, without being transformed before it
                    // is compared or stored.
                    _password = value;
                    OnPropertyChanged();
                }
            }
        }
        public string PasswordSalt
        {
            get => _passwordSalt;
            set
            {
                if (_passwordSalt != value)
                {
                    _passwordSalt = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Training
        {
            get => _training;
            set
            {
                if (_training != value)
                {
                    _training = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? LastLogin
        {
            get => _lastLogin;
            set
            {
                if (_lastLogin != value)
                {
                    _lastLogin = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime Created
        {
            get => _created;
            set
            {
                // This date is non-nullable, so a new instance holds DateTime.MinValue until
                // assigned, and assigning MinValue first is therefore silent.
                if (_created != value)
                {
                    _created = value;
                    OnPropertyChanged();
                }
            }
        }
        public int BranchId
        {
            get => _branchId;
            set
            {
                if (_branchId != value)
                {
                    _branchId = value;
                    OnPropertyChanged();
                }
            }
        }
        public int ParentBranchId
        {
            get => _parentBranchId;
            set
            {
                if (_parentBranchId != value)
                {
                    _parentBranchId = value;
                    OnPropertyChanged();
                }
            }
        }
        public int? MemberId
        {
            get => _memberId;
            set
            {
                // Null against any member number counts as a change, while null to null raises
                // nothing.
                if (_memberId != value)
                {
                    _memberId = value;
                    OnPropertyChanged();
                }
            }
        }
        public string[] Roles
        {
            get => _roles;
            set
            {
                // Array comparison is by reference: assigning a new array with the same roles
                // raises the event, while writing into an element of the current array raises
                // nothing.
                if (_roles != value)
                {
                    // The array itself is stored, not a copy, so the caller and this object share
                    // it after assignment.
                    _roles = value;
                    OnPropertyChanged();
                }
            }
        }
        public TrainingCourse CoursesCompleted
        {
            get => _coursesCompleted;
            set
            {
                if (_coursesCompleted != value)
                {
                    _coursesCompleted = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool DisplayHomeNotification
        {
            get => _displayHomeNotification;
            set
            {
                if (_displayHomeNotification != value)
                {
                    _displayHomeNotification = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool TwoFactorEnabled
        {
            get => _twoFactorEnabled;
            set
            {
                if (_twoFactorEnabled != value)
                {
                    _twoFactorEnabled = value;
                    OnPropertyChanged();
                }
            }
        }
        public string BranchName
        {
            get => _branchName;
            set
            {
                if (_branchName != value)
                {
                    _branchName = value;
                    OnPropertyChanged();
                }
            }
        }
        public Guid BranchKey
        {
            get => _branchKey;
            set
            {
                // Guid comparison is by value. A new instance holds Guid.Empty, so assigning
                // Guid.Empty first is silent.
                if (_branchKey != value)
                {
                    _branchKey = value;
                    OnPropertyChanged();
                }
            }
        }
        public bool Notifications
        {
            get => _notifications;
            set
            {
                if (_notifications != value)
                {
                    _notifications = value;
                    OnPropertyChanged();
                }
            }
        }
        public string PublishableKey
        {
            get => _publishableKey;
            set
            {
                if (_publishableKey != value)
                {
                    _publishableKey = value;
                    OnPropertyChanged();
                }
            }
        }
        public string SecretKey
        {
            get => _secretKey;
            set
            {
                if (_secretKey != value)
                {
                    _secretKey = value;
                    OnPropertyChanged();
                }
            }
        }
        public string AppRegistrationId
        {
            get => _appRegistrationId;
            set
            {
                if (_appRegistrationId != value)
                {
                    _appRegistrationId = value;
                    OnPropertyChanged();
                }
            }
        }
        public string AppRegistrationLink
        {
            get => _appRegistrationLink;
            set
            {
                if (_appRegistrationLink != value)
                {
                    _appRegistrationLink = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? ChangePassword
        {
            get => _changePassword;
            set
            {
                // Nullable date: moving from a set date back to null raises the event, as does any
                // change in ticks, while null to null stays silent.
                if (_changePassword != value)
                {
                    _changePassword = value;
                    OnPropertyChanged();
                }
            }
        }
        public DateTime? Activated
        {
            get => _activated;
            set
            {
                if (_activated != value)
                {
                    _activated = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion
    }
}
