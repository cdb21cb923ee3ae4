using System;

namespace HealthBook
{
	/// <summary>
	/// Class that manage the calendar contract
	/// </summary>
	public class CalendarContract
	{
		/// <summary>
		/// Plain data holder. Nothing here ties Active to the expiry status.
		/// </summary>
		private bool _active;
		private string _code;
		private DateTime _expireDate;

		/// <summary>
		/// Indicate if the contract is active
		/// </summary>
		public bool Active {
			get {
				return _active;
			}
			set {
				_active = value;
			}
		}

		/// <summary>
		/// Identify the contract code
		/// </summary>
		public string Code {
			get {
				return _code;
			}
			set {
				_code = value;
			}
		}

		/// <summary>
		/// Specify when the contract expire
		/// </summary>
		public DateTime ExpireDate {
			get {
				return _expireDate;
			}
			set {
				_expireDate = value;
			}
		}

		/// <summary>
		/// Get the current contract status
		/// </summary>
		/// <returns>Current contract status</returns>
		public LicenseStatus GetStatus()
		{
			// Up to 5 whole days left still counts as Expiring. Past that the status is Valid.
			int gracePeriod = 5;
			// The cast truncates toward zero, so with 0.9 days left this is 0, and with 0.9 days
			// past it is also 0. The status turns Expired only once the date is a full day gone.
			// Uses local time.
			int remaining = (int)(ExpireDate - System.DateTime.Now).TotalDays;
			if (remaining < 0)
			{
				/// contract expired
				return LicenseStatus.Expired;
			}
			else
			{
				if (remaining <= gracePeriod)
				{
					/// contract in gracing period
					return LicenseStatus.Expiring;
				}
				else
				{
					// contratc valid
					return LicenseStatus.Valid;
				}
			}
		}
	}
}
