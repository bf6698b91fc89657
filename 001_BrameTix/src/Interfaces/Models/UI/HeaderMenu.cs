using System.Collections;
using System.Collections.Generic;
using BrameTix.Mobile.ViewModel.MainMenu;
using Newtonsoft.Json;

namespace BrameTix.Interfaces.Models.UI
{
    public class HeaderMenu
    {
        public List<HeaderMenuItem> HeaderMenuItems { get; set; } = new List<HeaderMenuItem>();
    }

    /// <summary>
    /// A menu group enumerates its items for the grouped menu list, and still travels as a JSON
    /// object.
    /// </summary>
    [JsonObject]
    public class HeaderMenuItem : IMenuItem, IEnumerable<HeaderMenuItem>
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string Image { get; set; }

        public List<HeaderMenuItem> HeaderMenuItems { get; set; } = new List<HeaderMenuItem>();

        public IEnumerator<HeaderMenuItem> GetEnumerator() => HeaderMenuItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
