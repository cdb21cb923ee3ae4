namespace HealthBook.HealthBook_Crud {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetCRUDResult {
        
        private bool resultField;
        
        private int rowsEffectField;
        
        private string informationField;
        
        private string erroreField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int RowsEffect {
            get {
                return this.rowsEffectField;
            }
            set {
                this.rowsEffectField = value;
            }
        }
        
        public string Information {
            get {
                return this.informationField;
            }
            set {
                this.informationField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemPaziente {
        
        private string idField;
        
        private string cognomeField;
        
        private string nomeField;
        
        private System.DateTime dataNascitaField;
        
        private string sessoField;
        
        private string residenzaViaField;
        
        private string residenzaNroField;
        
        private string residenzaCapField;
        
        private string residenzaCittaField;
        
        private string residenzaISTATField;
        
        private string residenzaProvinciaField;
        
        private string domicilioViaField;
        
        private string domicilioNroField;
        
        private string domicilioCapField;
        
        private string domicilioCittaField;
        
        private string domicilioISTATField;
        
        private string domicilioProvinciaField;
        
        private string telefonoField;
        
        private string cellulareField;
        
        private string eMailField;
        
        private string urgenzeField;
        
        private string aSLResidenzaField;
        
        private string aSLAssistenzaField;
        
        private string medicoField;
        
        private bool aggiornatoField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Cognome {
            get {
                return this.cognomeField;
            }
            set {
                this.cognomeField = value;
            }
        }
        
        public string Nome {
            get {
                return this.nomeField;
            }
            set {
                this.nomeField = value;
            }
        }
        
        public System.DateTime DataNascita {
            get {
                return this.dataNascitaField;
            }
            set {
                this.dataNascitaField = value;
            }
        }
        
        public string Sesso {
            get {
                return this.sessoField;
            }
            set {
                this.sessoField = value;
            }
        }
        
        public string ResidenzaVia {
            get {
                return this.residenzaViaField;
            }
            set {
                this.residenzaViaField = value;
            }
        }
        
        public string ResidenzaNro {
            get {
                return this.residenzaNroField;
            }
            set {
                this.residenzaNroField = value;
            }
        }
        
        public string ResidenzaCap {
            get {
                return this.residenzaCapField;
            }
            set {
                this.residenzaCapField = value;
            }
        }
        
        public string ResidenzaCitta {
            get {
                return this.residenzaCittaField;
            }
            set {
                this.residenzaCittaField = value;
            }
        }
        
        public string ResidenzaISTAT {
            get {
                return this.residenzaISTATField;
            }
            set {
                this.residenzaISTATField = value;
            }
        }
        
        public string ResidenzaProvincia {
            get {
                return this.residenzaProvinciaField;
            }
            set {
                this.residenzaProvinciaField = value;
            }
        }
        
        public string DomicilioVia {
            get {
                return this.domicilioViaField;
            }
            set {
                this.domicilioViaField = value;
            }
        }
        
        public string DomicilioNro {
            get {
                return this.domicilioNroField;
            }
            set {
                this.domicilioNroField = value;
            }
        }
        
        public string DomicilioCap {
            get {
                return this.domicilioCapField;
            }
            set {
                this.domicilioCapField = value;
            }
        }
        
        public string DomicilioCitta {
            get {
                return this.domicilioCittaField;
            }
            set {
                this.domicilioCittaField = value;
            }
        }
        
        public string DomicilioISTAT {
            get {
                return this.domicilioISTATField;
            }
            set {
                this.domicilioISTATField = value;
            }
        }
        
        public string DomicilioProvincia {
            get {
                return this.domicilioProvinciaField;
            }
            set {
                this.domicilioProvinciaField = value;
            }
        }
        
        public string Telefono {
            get {
                return this.telefonoField;
            }
            set {
                this.telefonoField = value;
            }
        }
        
        public string Cellulare {
            get {
                return this.cellulareField;
            }
            set {
                this.cellulareField = value;
            }
        }
        
        public string EMail {
            get {
                return this.eMailField;
            }
            set {
                this.eMailField = value;
            }
        }
        
        public string Urgenze {
            get {
                return this.urgenzeField;
            }
            set {
                this.urgenzeField = value;
            }
        }
        
        public string ASLResidenza {
            get {
                return this.aSLResidenzaField;
            }
            set {
                this.aSLResidenzaField = value;
            }
        }
        
        public string ASLAssistenza {
            get {
                return this.aSLAssistenzaField;
            }
            set {
                this.aSLAssistenzaField = value;
            }
        }
        
        public string Medico {
            get {
                return this.medicoField;
            }
            set {
                this.medicoField = value;
            }
        }
        
        public bool Aggiornato {
            get {
                return this.aggiornatoField;
            }
            set {
                this.aggiornatoField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGBustaDatiPaziente {
        
        private bool resultField;
        
        private string erroreField;
        
        private clsItemPaziente pazienteField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemPaziente Paziente {
            get {
                return this.pazienteField;
            }
            set {
                this.pazienteField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemMedico {
        
        private string idField;
        
        private string descrizioneField;
        
        private string specializzazioneField;
        
        private string cellulareField;
        
        private string eMailField;
        
        private string indirizzo1Field;
        
        private string orari1Field;
        
        private string telefono1Field;
        
        private string fax1Field;
        
        private string indirizzo2Field;
        
        private string orari2Field;
        
        private string telefono2Field;
        
        private string fax2Field;
        
        private string cartellaClinicaField;
        
        private string frasiCircostanzaField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Descrizione {
            get {
                return this.descrizioneField;
            }
            set {
                this.descrizioneField = value;
            }
        }
        
        public string Specializzazione {
            get {
                return this.specializzazioneField;
            }
            set {
                this.specializzazioneField = value;
            }
        }
        
        public string Cellulare {
            get {
                return this.cellulareField;
            }
            set {
                this.cellulareField = value;
            }
        }
        
        public string EMail {
            get {
                return this.eMailField;
            }
            set {
                this.eMailField = value;
            }
        }
        
        public string Indirizzo1 {
            get {
                return this.indirizzo1Field;
            }
            set {
                this.indirizzo1Field = value;
            }
        }
        
        public string Orari1 {
            get {
                return this.orari1Field;
            }
            set {
                this.orari1Field = value;
            }
        }
        
        public string Telefono1 {
            get {
                return this.telefono1Field;
            }
            set {
                this.telefono1Field = value;
            }
        }
        
        public string Fax1 {
            get {
                return this.fax1Field;
            }
            set {
                this.fax1Field = value;
            }
        }
        
        public string Indirizzo2 {
            get {
                return this.indirizzo2Field;
            }
            set {
                this.indirizzo2Field = value;
            }
        }
        
        public string Orari2 {
            get {
                return this.orari2Field;
            }
            set {
                this.orari2Field = value;
            }
        }
        
        public string Telefono2 {
            get {
                return this.telefono2Field;
            }
            set {
                this.telefono2Field = value;
            }
        }
        
        public string Fax2 {
            get {
                return this.fax2Field;
            }
            set {
                this.fax2Field = value;
            }
        }
        
        public string CartellaClinica {
            get {
                return this.cartellaClinicaField;
            }
            set {
                this.cartellaClinicaField = value;
            }
        }
        
        public string FrasiCircostanza {
            get {
                return this.frasiCircostanzaField;
            }
            set {
                this.frasiCircostanzaField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGBustaDatiMedico {
        
        private bool resultField;
        
        private string erroreField;
        
        private clsItemMedico medicoField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemMedico Medico {
            get {
                return this.medicoField;
            }
            set {
                this.medicoField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemPAZMUSPHQ {
        
        private string idField;
        
        private string idPazienteField;
        
        private string dataField;
        
        private string inseritoIlField;
        
        private string modificatoIlField;
        
        private string sincronizzatoIlField;
        
        private string risposteField;
        
        private string terapiaAttualeField;
        
        private string noteField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdPaziente {
            get {
                return this.idPazienteField;
            }
            set {
                this.idPazienteField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string InseritoIl {
            get {
                return this.inseritoIlField;
            }
            set {
                this.inseritoIlField = value;
            }
        }
        
        public string ModificatoIl {
            get {
                return this.modificatoIlField;
            }
            set {
                this.modificatoIlField = value;
            }
        }
        
        public string SincronizzatoIl {
            get {
                return this.sincronizzatoIlField;
            }
            set {
                this.sincronizzatoIlField = value;
            }
        }
        
        public string Risposte {
            get {
                return this.risposteField;
            }
            set {
                this.risposteField = value;
            }
        }
        
        public string TerapiaAttuale {
            get {
                return this.terapiaAttualeField;
            }
            set {
                this.terapiaAttualeField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGListaMUSPHQ {
        
        private bool resultField;
        
        private int countField;
        
        private string erroreField;
        
        private clsItemPAZMUSPHQ[] interviste;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemPAZMUSPHQ[] Interviste {
            get {
                return this.interviste;
            }
            set {
                this.interviste = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemPAZMUS {
        
        private string idField;
        
        private string idPazienteField;
        
        private string dataField;
        
        private string inseritoIlField;
        
        private string modificatoIlField;
        
        private string sincronizzatoIlField;
        
        private string risposteField;
        
        private string terapiaAttualeField;
        
        private string noteField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdPaziente {
            get {
                return this.idPazienteField;
            }
            set {
                this.idPazienteField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string InseritoIl {
            get {
                return this.inseritoIlField;
            }
            set {
                this.inseritoIlField = value;
            }
        }
        
        public string ModificatoIl {
            get {
                return this.modificatoIlField;
            }
            set {
                this.modificatoIlField = value;
            }
        }
        
        public string SincronizzatoIl {
            get {
                return this.sincronizzatoIlField;
            }
            set {
                this.sincronizzatoIlField = value;
            }
        }
        
        public string Risposte {
            get {
                return this.risposteField;
            }
            set {
                this.risposteField = value;
            }
        }
        
        public string TerapiaAttuale {
            get {
                return this.terapiaAttualeField;
            }
            set {
                this.terapiaAttualeField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGListaMUS {
        
        private bool resultField;
        
        private int countField;
        
        private string erroreField;
        
        private clsItemPAZMUS[] interviste;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemPAZMUS[] Interviste {
            get {
                return this.interviste;
            }
            set {
                this.interviste = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemSottoEsame {
        
        private string idField;
        
        private string idEsameField;
        
        private string idTabellaField;
        
        private string descrizioneField;
        
        private string dMRField;
        
        private string uMField;
        
        private string rangeDaField;
        
        private string rangeAField;
        
        private string valoreField;
        
        private string noteField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdEsame {
            get {
                return this.idEsameField;
            }
            set {
                this.idEsameField = value;
            }
        }
        
        public string IdTabella {
            get {
                return this.idTabellaField;
            }
            set {
                this.idTabellaField = value;
            }
        }
        
        public string Descrizione {
            get {
                return this.descrizioneField;
            }
            set {
                this.descrizioneField = value;
            }
        }
        
        public string DMR {
            get {
                return this.dMRField;
            }
            set {
                this.dMRField = value;
            }
        }
        
        public string UM {
            get {
                return this.uMField;
            }
            set {
                this.uMField = value;
            }
        }
        
        public string RangeDa {
            get {
                return this.rangeDaField;
            }
            set {
                this.rangeDaField = value;
            }
        }
        
        public string RangeA {
            get {
                return this.rangeAField;
            }
            set {
                this.rangeAField = value;
            }
        }
        
        public string Valore {
            get {
                return this.valoreField;
            }
            set {
                this.valoreField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemEsame {
        
        private string idField;
        
        private string idRefertoField;
        
        private string idTabellaField;
        
        private string descrizioneField;
        
        private string dMRField;
        
        private string uMField;
        
        private string rangeDaField;
        
        private string rangeAField;
        
        private string valoreField;
        
        private string noteField;
        
        private clsItemSottoEsame[] sottoEsamiField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdReferto {
            get {
                return this.idRefertoField;
            }
            set {
                this.idRefertoField = value;
            }
        }
        
        public string IdTabella {
            get {
                return this.idTabellaField;
            }
            set {
                this.idTabellaField = value;
            }
        }
        
        public string Descrizione {
            get {
                return this.descrizioneField;
            }
            set {
                this.descrizioneField = value;
            }
        }
        
        public string DMR {
            get {
                return this.dMRField;
            }
            set {
                this.dMRField = value;
            }
        }
        
        public string UM {
            get {
                return this.uMField;
            }
            set {
                this.uMField = value;
            }
        }
        
        public string RangeDa {
            get {
                return this.rangeDaField;
            }
            set {
                this.rangeDaField = value;
            }
        }
        
        public string RangeA {
            get {
                return this.rangeAField;
            }
            set {
                this.rangeAField = value;
            }
        }
        
        public string Valore {
            get {
                return this.valoreField;
            }
            set {
                this.valoreField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public clsItemSottoEsame[] SottoEsami {
            get {
                return this.sottoEsamiField;
            }
            set {
                this.sottoEsamiField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemReferto {
        
        private string idField;
        
        private string idPazienteField;
        
        private string idRicettaField;
        
        private string dataField;
        
        private string refertoDelField;
        
        private string inseritoIlField;
        
        private string descrizioneField;
        
        private string modificatoIlField;
        
        private string noteField;
        
        private string lettoIlField;
        
        private string sincronizzatoIlField;
        
        private string valutazioneField;
        
        private clsItemEsame[] esamiField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdPaziente {
            get {
                return this.idPazienteField;
            }
            set {
                this.idPazienteField = value;
            }
        }
        
        public string IdRicetta {
            get {
                return this.idRicettaField;
            }
            set {
                this.idRicettaField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string RefertoDel {
            get {
                return this.refertoDelField;
            }
            set {
                this.refertoDelField = value;
            }
        }
        
        public string InseritoIl {
            get {
                return this.inseritoIlField;
            }
            set {
                this.inseritoIlField = value;
            }
        }
        
        public string Descrizione {
            get {
                return this.descrizioneField;
            }
            set {
                this.descrizioneField = value;
            }
        }
        
        public string ModificatoIl {
            get {
                return this.modificatoIlField;
            }
            set {
                this.modificatoIlField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public string LettoIl {
            get {
                return this.lettoIlField;
            }
            set {
                this.lettoIlField = value;
            }
        }
        
        public string SincronizzatoIl {
            get {
                return this.sincronizzatoIlField;
            }
            set {
                this.sincronizzatoIlField = value;
            }
        }
        
        public string Valutazione {
            get {
                return this.valutazioneField;
            }
            set {
                this.valutazioneField = value;
            }
        }
        
        public clsItemEsame[] Esami {
            get {
                return this.esamiField;
            }
            set {
                this.esamiField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGListaReferti {
        
        private bool resultField;
        
        private int countField;
        
        private string erroreField;
        
        private clsItemReferto[] refertiField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemReferto[] Referti {
            get {
                return this.refertiField;
            }
            set {
                this.refertiField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsItemINR {
        
        private string idField;
        
        private string idPazienteField;
        
        private string dataField;
        
        private string inseritoIlField;
        
        private string modificatoIlField;
        
        private bool autoRilevataField;
        
        private float valoreField;
        
        private string mINSANField;
        
        private string farmacoField;
        
        private string dosaggioField;
        
        private string noteField;
        
        private string lettoIlField;
        
        private string sincronizzatoIlField;
        
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string IdPaziente {
            get {
                return this.idPazienteField;
            }
            set {
                this.idPazienteField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public string InseritoIl {
            get {
                return this.inseritoIlField;
            }
            set {
                this.inseritoIlField = value;
            }
        }
        
        public string ModificatoIl {
            get {
                return this.modificatoIlField;
            }
            set {
                this.modificatoIlField = value;
            }
        }
        
        public bool AutoRilevata {
            get {
                return this.autoRilevataField;
            }
            set {
                this.autoRilevataField = value;
            }
        }
        
        public float Valore {
            get {
                return this.valoreField;
            }
            set {
                this.valoreField = value;
            }
        }
        
        public string MINSAN {
            get {
                return this.mINSANField;
            }
            set {
                this.mINSANField = value;
            }
        }
        
        public string Farmaco {
            get {
                return this.farmacoField;
            }
            set {
                this.farmacoField = value;
            }
        }
        
        public string Dosaggio {
            get {
                return this.dosaggioField;
            }
            set {
                this.dosaggioField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public string LettoIl {
            get {
                return this.lettoIlField;
            }
            set {
                this.lettoIlField = value;
            }
        }
        
        public string SincronizzatoIl {
            get {
                return this.sincronizzatoIlField;
            }
            set {
                this.sincronizzatoIlField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2117.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class clsRetMMGListaINR {
        
        private bool resultField;
        
        private int countField;
        
        private string erroreField;
        
        private clsItemINR[] misureField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        public string Errore {
            get {
                return this.erroreField;
            }
            set {
                this.erroreField = value;
            }
        }
        
        public clsItemINR[] Misure {
            get {
                return this.misureField;
            }
            set {
                this.misureField = value;
            }
        }
    }
}
