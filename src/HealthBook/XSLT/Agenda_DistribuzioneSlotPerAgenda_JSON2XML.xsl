<!-- Agenda cloud, web API, DistribuzioneSlotPerAgenda: medical/slots/agenda?typeView=month to GIORNI/GIORNO. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <GIORNI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[date]">
        <GIORNO data="{date}" totale="{total}" appuntamenti="{booked}" liberi="{free}" />
      </xsl:for-each>
    </GIORNI>
  </xsl:template>
</xsl:stylesheet>
