/*
 * Marks a type that validates its phone number on request; the method takes and returns nothing.
 */
using Xamarin.Forms;

namespace BrameTix.Mobile.Validators
{
    public interface IValidatePhoneNumber
    {
        void ValidatePhoneNumber();
    }
}
