using System;

namespace HealthBook
{
	/// <summary>
	/// Storing Millennium licence item
	/// </summary>
	public class Message
	{
		/// <summary>
		/// Id and Value are unchecked strings and may be null.
		/// </summary>
		private string _id;
		private string _value;
		/// <summary>
		/// Message unique id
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
		/// String message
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
