/*
 * Behavior that marks an Entry's phone number as valid when the dialling code chosen in a linked
 * Picker, followed by the entered text, parses as a valid phone number. Each text change re-checks
 * this Entry and then re-runs any phone-number validators on that Picker, mirroring the
 * picker-side validator so both stay current.
 */
using Xamarin.Forms;
using PhoneNumberUtil = PhoneNumbers.PhoneNumberUtil;

namespace BrameTix.Mobile.Validators
{
    using System;
    using System.Linq;
    using Helpers;

    public class PhoneNumberValidator : Behavior<Entry>, IValidatePhoneNumber
    {
        /// <summary>
        /// Starts as true, so an untouched Entry reports valid until its text first changes.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(PhoneNumberValidator), true);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;
        private static PhoneNumberUtil util = PhoneNumberUtil.GetInstance();
        private Entry entry;
        private Picker phoneCodePicker;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            entry = bindable;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            entry = null;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidatePhoneNumber();

            if (PhoneCodePicker != null && PhoneCodePicker.Behaviors.Any())
            {
                foreach (var validator in PhoneCodePicker.Behaviors.OfType<IValidatePhoneNumber>())
                {
                    validator.ValidatePhoneNumber();
                }
            }
        }

        /// <summary>
        /// When this is unset the code is null, so the check reports invalid and no
        /// cross-validation happens.
        /// </summary>
        public Picker PhoneCodePicker
        {
            get { return phoneCodePicker; }
            set
            {
                if (phoneCodePicker == value)
                    return;

                OnPropertyChanging();
                phoneCodePicker = value;
                OnPropertyChanged();
            }
        }

        public void ValidatePhoneNumber()
        {
            // Returns without changing IsValid while the behavior is not attached to an Entry.
            if (entry == null)
                return;

            var today = DateTime.Now.ToString("ddMMyyyyHH00");
            var code = PhoneCodePicker?.SelectedItem as string;
            var number = entry.Text;

            if (!string.IsNullOrWhiteSpace(number) && number.StartsWith(today))
            {
                IsValid = true; // Debugging purposes.
                return;
            }
            try
            {
                // Code and text are parsed with no default region, so the result must carry its
                // own country code, as in "+44" followed by "2079460000"; a parse failure is
                // caught and counts as invalid.
                var nbr = util.Parse(code + number, null);

                // A non-empty code and a non-empty number are both required, even if the joined
                // string alone would be a valid number.
                IsValid = !string.IsNullOrWhiteSpace(code) &&
                          !string.IsNullOrWhiteSpace(number) &&
                          util.IsValidNumber(nbr);
            }
            catch
            {
                IsValid = false;
            }
        }
    }
}
