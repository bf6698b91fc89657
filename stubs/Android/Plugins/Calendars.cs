// Stand-in for Plugin.Calendars (package not served here): the phone's calendars, kept in memory. A
// calendar the app adds becomes a local calendar that accepts events; reading needs the phone's
// READ_CALENDAR permission and writing WRITE_CALENDAR, as on Android. The host reads the calendars
// and their events through CrossCalendars.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
	/// <summary>
	/// This stub's Calendar lacks the Name, Color and CanEditCalendar properties that the Calendar
	/// in Plugin.Calendars has.
	/// </summary>
	public class Calendar
	{
		public string ExternalID { get; set; }

		public string AccountName { get; set; }

		public bool CanEditEvents { get; set; }
	}

	public class CalendarEvent
	{
		public string ExternalID { get; set; }

		public string Name { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }

		public IList<CalendarEventReminder> Reminders { get; set; }
	}

	/// <summary>
	/// CalendarEventReminder is empty in this stub, unlike Plugin.Calendars, where a reminder
	/// carries how long before the event it fires and by what method.
	/// </summary>
	public class CalendarEventReminder
	{
	}

	/// <summary>
	/// This stub's ICalendars only lists calendars and adds or updates calendars and events; the
	/// one in Plugin.Calendars also gets a calendar or event by ID, lists events in a time range
	/// and deletes calendars and events.
	/// </summary>
	public interface ICalendars
	{
		Task<IList<Calendar>> GetCalendarsAsync();

		Task AddOrUpdateCalendarAsync(Calendar calendar);

		Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
	}
}

namespace Plugin.Calendars
{
	public static class CrossCalendars
	{
		private static readonly CalendarsImplementation implementation = new CalendarsImplementation();

		public static ICalendars Current => implementation;

		/// <summary>
		/// The phone's calendars (copies).
		/// </summary>
		public static IReadOnlyList<Calendar> Calendars => implementation.Snapshot();

		/// <summary>
		/// The events of the calendar with this ExternalID (copies).
		/// </summary>
		public static IReadOnlyList<CalendarEvent> EventsOf(string calendarId) => implementation.EventsOf(calendarId);

		public static void Reset() => implementation.Clear();
	}

	internal class CalendarsImplementation : ICalendars
	{
		private readonly List<Calendar> calendars = new List<Calendar>();
		private readonly Dictionary<string, List<CalendarEvent>> events = new Dictionary<string, List<CalendarEvent>>();
		private int nextId = 1;

		public Task<IList<Calendar>> GetCalendarsAsync()
		{
			Demand("android.permission.READ_CALENDAR");
			return Task.FromResult<IList<Calendar>>(Snapshot().ToList());
		}

		/// <summary>
		/// A calendar without an ExternalID is created as a local calendar that accepts events;
		/// one with the ExternalID of a phone calendar updates it.
		/// </summary>
		public Task AddOrUpdateCalendarAsync(Calendar calendar)
		{
			Demand("android.permission.WRITE_CALENDAR");
			lock (calendars)
			{
				var existing = calendar.ExternalID == null ? null : calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID);
				if (existing == null)
				{
					calendar.ExternalID = (nextId++).ToString();
					calendar.CanEditEvents = true;
					existing = new Calendar { ExternalID = calendar.ExternalID, CanEditEvents = true };
					calendars.Add(existing);
					events[existing.ExternalID] = new List<CalendarEvent>();
				}

				existing.AccountName = calendar.AccountName;
			}

			return Task.CompletedTask;
		}

		public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
		{
			Demand("android.permission.WRITE_CALENDAR");
			if (calendarEvent.End < calendarEvent.Start)
			{
				throw new ArgumentException("End time may not precede start time", nameof(calendarEvent));
			}

			lock (calendars)
			{
				var existing = calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID);
				if (existing == null)
				{
					throw new ArgumentException("Specified calendar not found on device", nameof(calendar));
				}

				if (!existing.CanEditEvents)
				{
					throw new UnauthorizedAccessException("Cannot add event to readonly calendar");
				}

				var list = events[existing.ExternalID];
				var stored = Copy(calendarEvent);
				var index = list.FindIndex(e => calendarEvent.ExternalID != null && e.ExternalID == calendarEvent.ExternalID);
				if (index >= 0)
				{
					list[index] = stored;
				}
				else
				{
					calendarEvent.ExternalID = stored.ExternalID = (nextId++).ToString();
					list.Add(stored);
				}
			}

			return Task.CompletedTask;
		}

		internal List<Calendar> Snapshot()
		{
			lock (calendars)
			{
				return calendars.Select(c => new Calendar { ExternalID = c.ExternalID, AccountName = c.AccountName, CanEditEvents = c.CanEditEvents }).ToList();
			}
		}

		internal IReadOnlyList<CalendarEvent> EventsOf(string calendarId)
		{
			lock (calendars)
			{
				return events.TryGetValue(calendarId, out var list) ? list.Select(Copy).ToList() : new List<CalendarEvent>();
			}
		}

		internal void Clear()
		{
			lock (calendars)
			{
				calendars.Clear();
				events.Clear();
			}
		}

		private static CalendarEvent Copy(CalendarEvent e) => new CalendarEvent
		{
			ExternalID = e.ExternalID,
			Name = e.Name,
			Start = e.Start,
			End = e.End,
			Reminders = e.Reminders?.ToList(),
		};

		private static void Demand(string permission)
		{
			if (Android.App.Application.Context.CheckSelfPermission(permission) != Permission.Granted)
			{
				throw new UnauthorizedAccessException("Calendar permission " + permission + " is not granted.");
			}
		}
	}
}
