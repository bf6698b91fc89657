/*
 * Holds the current environment, branch, user and member, with ids and flags derived from them.
 * Reset clears all three objects and cookies but keeps Environment.
 */
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Interfaces.Models.Security;
using BrameTix.Mobile.Utility;
using Xamarin.Forms;

namespace BrameTix.Mobile.Models
{
	public class UserContext
	{
		public string Environment { get; set; }

		/// <summary>
		/// Throws when Branch is null, for example after Reset.
		/// </summary>
		public int BranchId => Branch.BranchId;
		public int? UserId => User?.UserId;
		public int? MemberId => Member?.MemberId;

		public User User { get; set; }
		public Member Member { get; set; }
		public Branch Branch { get; set; }

		public bool IsMember => Member != null;

		public bool IsUser => User != null;

		public void Reset()
		{
			User = null;
			Branch = null;
			Member = null;
			DependencyService.Get<ICookieHelper>().ClearAllCookies();
		}
	}
}
