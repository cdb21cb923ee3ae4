<!-- Agenda cloud, FHIR calendar, DistribuzioneAppuntamentiPerAgenda: the month's Appointment/$slotSummary to GIORNI/GIORNO, the days with appointments. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <GIORNI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO/parameter[name='day' and part[name='booked']/valueInteger &gt; 0]">
        <GIORNO data="{part[name='date']/valueDate}" appuntamenti="{part[name='booked']/valueInteger}" />
      </xsl:for-each>
    </GIORNI>
  </xsl:template>
</xsl:stylesheet>
