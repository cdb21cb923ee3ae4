namespace HealthBook
{
	/// <summary>
	/// Contract that store Millennium Organization
	/// </summary>
	public class Organization
	{
		/// <summary>
		/// The lowercase names id, display and alias are kept as they stand. Changing them can
		/// break name-based mapping.
		/// </summary>
		private string _id;
		private string _display;
		/// <summary>
		/// alias may be null or repeat display. Nothing here enforces either.
		/// </summary>
		private string _alias;
		/// <summary>
		/// Organization unique id reference
		/// </summary>
		public string id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}
		/// <summary>
		/// Organization display name
		/// </summary>
		public string display {
			get {
				return _display;
			}
			set {
				_display = value;
			}
		}
		/// <summary>
		/// Organization alias
		/// </summary>
		public string alias {
			get {
				return _alias;
			}
			set {
				_alias = value;
			}
		}
	}
}
