<!-- Agenda cloud, web API, ModificaAppuntamento: medical/finalize answer (the booking changed) to APPUNTAMENTI/APPUNTAMENTO. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <APPUNTAMENTI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[id]">
        <APPUNTAMENTO id="{id}" id_agenda="{calendarId}" nota="{note}" />
      </xsl:for-each>
    </APPUNTAMENTI>
  </xsl:template>
</xsl:stylesheet>
