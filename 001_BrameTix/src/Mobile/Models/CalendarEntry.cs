using System;

namespace BrameTix.Mobile.Models
{
    /// <summary>
    /// A booking that a page asks to add to the phone's calendar.
    /// </summary>
    public class CalendarEntry
    {
        public string Name { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
