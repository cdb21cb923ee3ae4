<!-- Agenda cloud, web API, ListaAgendePerAmbulatorio: medical/calendars/surgery to AGENDE/AGENDA. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <AGENDE>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[id]">
        <AGENDA id="{id}" descrizione="{title}" id_ambulatorio="{surgeryId}" />
      </xsl:for-each>
    </AGENDE>
  </xsl:template>
</xsl:stylesheet>
