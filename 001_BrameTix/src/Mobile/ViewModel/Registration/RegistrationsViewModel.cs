/*
 * Supplies the registration picker's title and list: any branch id other than -2, including no id
 * at all, gives the member wording, and each read of the list comes from Settings.
 */
using System.Collections.ObjectModel;

namespace BrameTix.Mobile.ViewModel.Registration
{
    using BrameTix.Interfaces.Models.App;
    using BrameTix.Mobile.Helpers;
    using BrameTix.Mobile.Models;

    public class RegistrationsViewModel
    {
        public string TitleText => GlobalSettings.GetAppBranchId() != -2 ? "Choose a member / club" : "Choose a user / club";

        public ObservableCollection<BrameTix.Interfaces.Models.App.Registration> RegistrationList => Settings.RegistrationList;
    }
}
