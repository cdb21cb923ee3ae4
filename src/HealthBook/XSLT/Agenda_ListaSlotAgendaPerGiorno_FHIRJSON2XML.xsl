<!-- Agenda cloud, FHIR calendar, ListaSlotAgendaPerGiorno: Bundle of Appointment (Appointment/$findByGp; proposed = free slot) to SLOTS/SLOT. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <SLOTS>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO/entry/resource[resourceType='Appointment']">
        <SLOT id="{id}" data="{substring(start, 1, 10)}" inizio="{substring(start, 12, 5)}" fine="{substring(end, 12, 5)}" stato="{status}"
              codice_fiscale="{participant/actor/identifier/value}" paziente="{participant/actor[identifier]/display}" nota="{comment}" />
      </xsl:for-each>
    </SLOTS>
  </xsl:template>
</xsl:stylesheet>
