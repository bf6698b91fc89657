/*
 * Groups a list of members, a list of schedules and a branch into one object that raises
 * PropertyChanged when any of those three references is replaced. List<T> inequality compares
 * references, so only assigning a different list instance raises the event. Adding, removing or
 * editing items inside the current list raises nothing here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrameTix.Interfaces.Models.Branch;

namespace BrameTix.Interfaces.Models.Member
{
    public class AccessControlMembers : INotifyPropertyChanged
    {
        #region Properties

        private List<AccessControlMember> _members;
        private List<Schedule> _schedules;
        /// <summary>
        /// Written as Branch.Branch because a bare Branch here resolves to the
        /// BrameTix.Interfaces.Models.Branch namespace, not the type.
        /// </summary>
        private Branch.Branch _branch;
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public List<AccessControlMember> Members
        {
            get { return _members; }
            set
            {
                if (_members != value)
                {
                    _members = value;
                    OnPropertyChanged();
                }
            }
        }
        public List<Schedule> Schedules
        {
            get { return _schedules; }
            set
            {
                if (_schedules != value)
                {
                    _schedules = value;
                    OnPropertyChanged();
                }
            }
        }
        public Branch.Branch Branch
        {
            get { return _branch; }
            set
            {
                // Equality here is whatever Branch.Branch defines for its inequality operator.
                // Without an override that is reference identity, so a different object holding
                // identical data still raises the event.
                if (_branch != value)
                {
                    _branch = value;
                    OnPropertyChanged();
                }
            }
        }
        
        #endregion
    }
}
