using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrameTix.Mobile.Models.Security
{
    /// <summary>
    /// What the login form shows; every property notifies, so the error labels update.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        private string userName;
        private string password;
        private string userNameError;
        private string passwordError;

        public event PropertyChangedEventHandler PropertyChanged;

        public string UserName { get => userName; set => Set(ref userName, value); }

        public string Password { get => password; set => Set(ref password, value); }

        public string UserNameError { get => userNameError; set => Set(ref userNameError, value); }

        public string PasswordError { get => passwordError; set => Set(ref passwordError, value); }

        /// <summary>
        /// Raises PropertyChanged on every set, even with an unchanged value; CallerMemberName
        /// supplies the calling property's name.
        /// </summary>
        private void Set(ref string field, string value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            // Raised after the field is written, so handlers read the new value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
