namespace HealthBook
{
	/// <summary>
	/// Contract that stores a license item
	/// </summary>
	public class ContractMessages
	{
		/// <summary>
		/// Id and Message are both free strings. Neither is checked or required.
		/// </summary>
		private string _id;
		private string _message;

		/// <summary>
		/// Identify licence message id
		/// </summary>
		public string Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		/// <summary>
		/// Stores the licence message
		/// </summary>
		public string Message {
			get {
				return _message;
			}
			set {
				_message = value;
			}
		}

	}
}
