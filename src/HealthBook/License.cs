using System.Collections.Generic;
using System;

namespace HealthBook
{
	/// <summary>
	/// Store information about Millenium licence
	/// </summary>
	public class License
	{
		private string _code;
		private string _messageKey;
		/// <summary>
		/// The flags are stored on their own. GetStatus reads only ExpireDate, so Free,
		/// ScheduleActivated and ReleasePlanActive never change the result.
		/// </summary>
		private bool _free;
		private bool _practitionerExists;
		private bool _scheduleActivated;
		private bool _releasePlanActive;
		private DateTime _expireDate;
		/// <summary>
		/// Messages is null until assigned. It is a separate type from ContractMessages even though
		/// both pair an id with text.
		/// </summary>
		private List<Message> _messages;

		/// <summary>
		/// Identify the licence code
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
		/// Identify the licence Message key
		/// </summary>
		public string MessageKey {
			get {
				return _messageKey;
			}
			set {
				_messageKey = value;
			}
		}

		/// <summary>
		/// Indicate if the licence is free
		/// </summary>
		public bool Free {
			get {
				return _free;
			}
			set {
				_free = value;
			}
		}

		/// <summary>
		/// Indicate if the practioner exist
		/// </summary>
		public bool PractitionerExists {
			get {
				return _practitionerExists;
			}
			set {
				_practitionerExists = value;
			}
		}

		/// <summary>
		/// Indicate if the schedule is activated
		/// </summary>
		public bool ScheduleActivated {
			get {
				return _scheduleActivated;
			}
			set {
				_scheduleActivated = value;
			}
		}

		/// <summary>
		/// Indicate if the release plan is active
		/// </summary>
		public bool ReleasePlanActive {
			get {
				return _releasePlanActive;
			}
			set {
				_releasePlanActive = value;
			}
		}

		/// <summary>
		/// Specify when the license expire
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
		/// List of licence messages
		/// </summary>
		public List<Message> Messages {
			get {
				return _messages;
			}
			set {
				_messages = value;
			}
		}

		/// <summary>
		/// Get the current license status
		/// </summary>
		/// <returns>Current license Status</returns>
		public LicenseStatus GetStatus()
		{
			// The rule matches CalendarContract.GetStatus, so change both together to keep licence
			// and contract status aligned.
			int gracePeriod = 5;
			// The whole-day truncation means an ExpireDate of DateTime.MinValue, the default when
			// unset, gives a large negative count and so Expired. With 5.5 days left this is 5,
			// which is Expiring.
			int remaining = (int)(ExpireDate - System.DateTime.Now).TotalDays;
			if (remaining < 0)
			{
				/// licence expired
				return LicenseStatus.Expired;
			}
			else
			{
				if (remaining <= gracePeriod)
				{
					/// license in gracing period
					return LicenseStatus.Expiring;
				}
				else
				{
					// license valid
					return LicenseStatus.Valid;
				}
			}
		}
	}
}
