<!-- Agenda cloud, web API, DistribuzioneAppuntamentiPerAgenda: medical/summary (bookings per day) to GIORNI/GIORNO. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <GIORNI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO/bookings">
        <GIORNO data="{name}" appuntamenti="{value}" />
      </xsl:for-each>
    </GIORNI>
  </xsl:template>
</xsl:stylesheet>
