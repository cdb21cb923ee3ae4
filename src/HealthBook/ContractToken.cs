using System.Collections.Generic;
using System;

namespace HealthBook
{
	/// <summary>
	/// Contract that manage Licence Token issued by a License server
	/// </summary>
	public class ContractToken
	{
		/// <summary>
		/// These fields are left null until set. ContractMessages starts null, not empty, so check
		/// before iterating.
		/// </summary>
		private ContractStatus _contractStatus;
		/// <summary>
		/// ExpireDate defaults to DateTime.MinValue when never set. The token has no status check
		/// of its own, unlike CalendarContract and License.
		/// </summary>
		private DateTime _expireDate;
		private List<ContractMessages> _contractMessages;

		/// <summary>
		/// Get license state
		/// </summary>
		public ContractStatus ContractStatus {
			get {
				return _contractStatus;
			}
			set {
				_contractStatus = value;
			}
		}

		/// <summary>
		/// Specify the license expiration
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
		/// List of messages
		/// </summary>
		public List<ContractMessages> ContractMessages {
			get {
				return _contractMessages;
			}
			set {
				_contractMessages = value;
			}
		}

	}
}
