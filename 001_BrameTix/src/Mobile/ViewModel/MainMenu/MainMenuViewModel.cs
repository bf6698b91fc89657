/*
 * Feeds a menu view the header menu's item list and tracks which item is selected, raising
 * PropertyChanged only for the selection.
 */
using System.Collections.Generic;

namespace BrameTix.Mobile.ViewModel.MainMenu
{
    using System.ComponentModel;
    using BrameTix.Interfaces.Models.UI;

    public class MainMenuViewModel : INotifyPropertyChanged
    {
        private HeaderMenuItem _selectedCategory;
        private Xamarin.Forms.ImageSource _branchLogo;

        public event PropertyChangedEventHandler PropertyChanged;

        public MainMenuViewModel(HeaderMenu headerMenu)
        {
            // Keeps the header menu's own list instance, so later changes to that list show up
            // here, but a bound list view gets no change notice from a plain List.
            this.MenuCategories = headerMenu.HeaderMenuItems;
        }

        public List<HeaderMenuItem> MenuCategories { get; set; }

        public HeaderMenuItem SelectedCategory
        {
            get => this._selectedCategory;
            set
            {
                // Reassigning the current item raises no event.
                if (value == this._selectedCategory) return;
                this._selectedCategory = value;
                this.RaisePropertyChanged(nameof(SelectedCategory));
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
