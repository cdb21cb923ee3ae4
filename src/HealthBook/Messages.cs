/*
 * Italian texts of the permissions window, kept as const strings; a const value is copied into
 * every assembly that uses it, so changing one here needs those assemblies to be rebuilt.
 */
namespace HealthBook
{
    /// <summary>
    /// Texts of the permissions window.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Only two, three and four months have labels here.
        /// </summary>
        public const string S_TXT_PERMESSI_DURATA_2_MESI = "2 mesi";
        public const string S_TXT_PERMESSI_DURATA_3_MESI = "3 mesi";
        public const string S_TXT_PERMESSI_DURATA_4_MESI = "4 mesi";
        public const string S_TXT_PROMPT_SALVA_PERMESSI = "Sono stati modificati i permessi dei pazienti.";
        public const string S_TXT_CONFERMO_SALVATAGGIO_INFORMAZIONI = "Le nuove impostazioni verranno salvate.";
        public const string S_TXT_CONFERMO = "Confermi?";
        public const string S_TXT_NO_PERMESSI_ESTESI = "Selezionare almeno un permesso.";
        public const string S_TXT_ENABLE_ADD_PATIENT_DOCTOR_ALERT_MSG = "I collaboratori abilitati potranno invitare i pazienti del medico.";
        /// <summary>
        /// The save warning and the leave-without-saving warning are a pair.
        /// </summary>
        public const string S_TXT_WARNING_MSG = "Salva i permessi e le impostazioni.";
        public const string S_TXT_WARNING_MSG_OUT = "Esci senza salvare.";
    }
}
