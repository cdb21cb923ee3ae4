/*
 * Adds a name to the clsRetMMGPendenza data, exposed read-only under "Dati Utente" to
 * property-grid style editors through its attributes.
 */
using HealthBook.HealthBook_check;
using System.ComponentModel;
namespace HealthBook
{
	public class Pendenza : clsRetMMGPendenza
	{
		private string nominativo;

		[Category("Dati Utente"), ReadOnly(true), DisplayName("Nominativo"), Description("Nominativo dell'assistito.")]
		public string Nominativo
		{
			get
			{
				return this.nominativo;
			}
			set
			{
				this.nominativo = value;
			}
		}

		public Pendenza()
		{
		}
	}
}
