namespace HealthBook
{
	/// <summary>
	/// Contract that store a contract status
	/// </summary>
	public class ContractStatus
	{
		/// <summary>
		/// The status is kept as raw text, so callers compare strings rather than an enum.
		/// </summary>
		private string _value;
		/// <summary>
		/// Identify the contract status value
		/// </summary>
		public string Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}
	}
}
