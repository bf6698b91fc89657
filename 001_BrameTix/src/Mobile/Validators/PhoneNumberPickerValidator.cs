/*
 * Behavior that marks a picker's selected dialling code as valid when that code, joined with the
 * text of a linked phone Entry, parses as a valid phone number. Changing the selection re-runs
 * this check and also the checks of any phone-number validators attached to that Entry, so both
 * halves of the number are judged together.
 */
using Xamarin.Forms;

namespace BrameTix.Mobile.Validators
{
    using System;
    using System.Linq;
    using Helpers;

    using PhoneNumbers;

    using PhoneNumberUtil = PhoneNumbers.PhoneNumberUtil;

    public class PhoneNumberPickerValidator : Behavior<Picker>, IValidatePhoneNumber
    {
        /// <summary>
        /// Defaults to true, so IsValid reads valid until the first selection change runs a check.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(PhoneNumberValidator), true);
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;
        private static PhoneNumberUtil util = PhoneNumberUtil.GetInstance();
        private Picker picker;
        private Entry phoneNumberEntry;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Picker bindable)
        {
            picker = bindable;
            bindable.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        protected override void OnDetachingFrom(Picker bindable)
        {
            bindable.SelectedIndexChanged -= OnSelectedIndexChanged;
            picker = null;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            ValidatePhoneNumber();

            if (PhoneNumberEntry != null && PhoneNumberEntry.Behaviors.Any())
            {
                // Calls ValidatePhoneNumber directly rather than raising events, so the two
                // validators refresh each other without looping.
                foreach (var validator in PhoneNumberEntry.Behaviors.OfType<IValidatePhoneNumber>())
                {
                    validator.ValidatePhoneNumber();
                }
            }
        }

        public Entry PhoneNumberEntry
        {
            get { return phoneNumberEntry; }
            set
            {
                if (phoneNumberEntry == value)
                    return;

                OnPropertyChanging();
                phoneNumberEntry = value;
                OnPropertyChanged();
            }
        }

        public void ValidatePhoneNumber()
        {
            // Before attachment or after detaching there is no picker to read, and IsValid keeps
            // its last value.
            if (picker == null)
                return;

            var number = PhoneNumberEntry?.Text;
            var code = picker.SelectedItem as string;

            try
            {
                // With no default region the joined string must be in international form, for
                // example code "+44" and number "2079460000" give "+442079460000"; input that
                // Parse rejects throws and ends in the catch as invalid.
                var nbr = util.Parse(code + number, null);

                IsValid = !string.IsNullOrWhiteSpace(code) &&
                          !string.IsNullOrWhiteSpace(number) &&
                          util.IsValidNumber(nbr);
            }
            catch (Exception)
            {
                IsValid = false;
            }
        }
    }
}
