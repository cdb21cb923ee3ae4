<!-- Agenda cloud, web API, ListaSlotAgendaPerGiorno: medical/slots/agenda?typeView=day to SLOTS/SLOT. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <SLOTS>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[id]">
        <SLOT id="{id}" data="{date}" inizio="{start}" fine="{end}" stato="{status}"
              codice_fiscale="{code}" paziente="{normalize-space(concat(lastName, ' ', firstName))}" nota="{note}" />
      </xsl:for-each>
    </SLOTS>
  </xsl:template>
</xsl:stylesheet>
