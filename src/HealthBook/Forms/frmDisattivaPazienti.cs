/*
 * Gives the shared static logger its value before any form instance is created.
 */
namespace HealthBook.Forms
{
    public partial class frmDisattivaPazienti
    {
        static frmDisattivaPazienti()
        {
            logger = log4net.LogManager.GetLogger("MMG PC - I.D.N. Esenzioni", "PolicyP");
        }
    }
}
